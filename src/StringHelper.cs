/*
 * Small string and data helpers. They join array items, compare case-insensitively, truncate to a
 * width where characters above code 255 count double, check input for listed keywords, split off a
 * right-hand part, inflate Deflate data to UTF-8 text and test for an empty table. They share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Data;

namespace BraraVik
{
    /// <summary>
    /// 字符串拼接方法
    /// </summary>
    public static class StringHelper
    {
        public static string Join<T>(string separator, T[] value)
        {
            // A null array gives null. Each item is turned to text with ToString, so a null item
            // throws, and {1, 2, 3} joins to "1,2,3" with the default separator.
            if (value == null)
                return null;
            string[] arr = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                arr[i] = value[i].ToString();
            }
            return string.Join(separator, arr);
        }

        public static string Join<T>(T[] value)
        {
            string separator = "," ;
            return Join<T>(separator, value);
        }

        /// <summary>
        ///  两个字符串比较
        /// </summary>
        /// <param name="strA">A字符串</param>
        /// <param name="strB">B字符串</param> 
        /// <returns>true 相等;false 不等</returns>
        public static bool Compare(string strA, string strB)
        {
            // Case is ignored under the current culture. Two nulls count as equal; null and an
            // empty string do not.
            if (string.Compare(strA, strB, true) == 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 得到限制显示的字符串
        /// </summary>
        /// <param name="length">长度</param>
        public static string GetMinString(object obj, int length)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            string str = obj.ToString();
            if (str == string.Empty)
            {
                return string.Empty;
            }
            const string suffix = "...";

            // Width counts two for any code above 255 and one otherwise, and text within length
            // comes back whole with no suffix. For "abcdefg" with length 5, f pushes the width to
            // 6, so RemoveString drops e, d and c and the result is "ab...", five wide.
            StringBuilder sb = new StringBuilder();
            int len = 0;
            foreach (char ch in str)
            {
                if (ch > 255)//如果是汉字
                {
                    len = len + 2;
                }
                else
                {
                    len = len + 1;//非汉字：英文/数字/等值
                }
                if (len > length)
                {
                    RemoveString(sb, suffix);
                    break;
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }

        static void RemoveString(StringBuilder s, string suffix)
        {
            // Removes characters from the end until their width reaches three, so the suffix takes
            // no more width than was freed, or until none is left.
            int length = suffix.Length;//三个点
            int len = 0;
            for (int i = 1; i <= length; i++)
            {
                char ch = s[s.Length - 1];
                if (ch > 255)
                {
                    len = len + 2;
                }
                else
                {
                    len = len + 1;
                }
                s.Remove(s.Length - 1, 1);
                if (len >= length || s.Length == 0)
                {
                    s.Append(suffix);
                    return;
                }
            }
        }

        /// <summary>
        /// 计算ASCII字符数
        /// </summary>
        public static int GetASCIILength(string mobileMSG)
        {
            if (string.IsNullOrEmpty(mobileMSG)) return 0;
            // Every character from 0x00 to 0xFF is stripped, leaving only the wide ones, whose
            // count is added to the full length. Two ASCII letters and two wide characters give 4
            // + 2 = 6.
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"[\x00-\xFF]+");
            string after = pattern.Replace(mobileMSG, string.Empty);

            return mobileMSG.Length + after.Length;
        }

        #region 检测是否有Sql危险字符
        public static bool ProcessSqlStr(string inputString)
        {
            string SqlStr = @"and|or|exec|execute|insert|select|delete|update|alter|create|drop|count|\*|chr|char|asc|mid|substring" +
                            "|master|truncate|declare|xp_cmdshell|restore|backup|net +user|net +localgroup +administrators";
            try
            {
                if (inputString != null && inputString != string.Empty)
                {
                    // Each listed word must match as a whole word, ignoring case, so "Tom and
                    // Jerry" returns false and "android" returns true. Null or empty input and no
                    // match return true; a regex error returns false.
                    string str_Regex = @"\b(" + SqlStr + @")\b";
                    Regex regex = new Regex(str_Regex, RegexOptions.IgnoreCase);
                    if (regex.IsMatch(inputString))
                        return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 将字符串分为左右两个字符串
        /// </summary>
        /// <param name="val">字符串</param>
        /// <param name="rightNum">右边字符串长度</param>
        /// <param name="leftString">左边字符串</param>
        /// <param name="rightString">右边字符串</param>
        public static void GetStringRight(string val, Int32 rightNum
            , out string leftString, out string rightString)
        {
            leftString = string.Empty;
            rightString = string.Empty;
            // rightNum must lie between 0 and the length of val. "abcdef" with 2 gives "abcd" and
            // "ef"; a larger count gives a negative start and Substring throws.
            int iLenth = val.Length;
            int iSp = iLenth - rightNum;

            leftString = val.Substring(0, iSp);
            rightString = val.Substring(iSp, rightNum);

        }
        /// <summary>
        /// 将Deflate压缩的字节数组解压为UTF8字符串
        /// </summary>
        public static string Decompress(byte[] stream)
        {
            MemoryStream s = new MemoryStream(stream);
            // The data is inflated twice. The first pass only counts the output bytes, and the
            // second reads exactly that many from a fresh stream, looping because Read may return
            // fewer bytes than asked; empty output gives an empty string.
            DeflateStream stre = new DeflateStream(s, CompressionMode.Decompress);
            int len = StreamLength(stre);
            stre.Dispose();
            s = new MemoryStream(stream);
            stre = new DeflateStream(s, CompressionMode.Decompress);
            Byte[] buff = new Byte[len];
            int read, offset = 0;
            while (offset < len && (read = stre.Read(buff, offset, len - offset)) > 0)
                offset += read;
            string res = Encoding.UTF8.GetString(buff);
            stre.Close();
            stre.Dispose();
            return res;
        }



        static int StreamLength(DeflateStream stream)
        {
            int i = 0;
            int alen = 0;
            // Reads in 1000-byte chunks until Read returns 0, which uses up the stream.
            Byte[] buff = new Byte[1000];
            do
            {
                i = stream.Read(buff, 0, 1000);
                alen = alen + i;
            } while (i != 0);
            return alen;
        }

        public static bool DtIsNullOrEmpty(DataTable dt)
        {
            // True for a null table or for one with no rows.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
