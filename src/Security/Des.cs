/*
 * Encrypts and decrypts strings with DES in ECB mode with PKCS7 padding, using the UTF-8 bytes of
 * the key string as the key. DesEncrypt and DesDecrypt convert between text and Base64 and call
 * DESEncryptData, which pushes the bytes through a CryptoStream in 100-byte chunks in either
 * direction. No exception is caught, so a bad key, bad Base64 or a wrong key on decryption reaches
 * the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BraraVik.Security
{
    public class DES
    {
        /// <summary>
        /// des加密
        /// </summary>
        /// <param name="data">待加密的字符串</param>
        /// <param name="desKeyStr">加密密钥,区分大小写,长度8位或64位 </param>
        /// <returns></returns>
        public static string DesEncrypt(string data, string desKeyStr)
        {
            Encoding encoding = Encoding.UTF8;
            // The key must encode to exactly 8 bytes, the DES key size; any other length makes the
            // provider throw.
            byte[] key = encoding.GetBytes(desKeyStr);
            byte[] bytein = encoding.GetBytes(data);
            byte[] output = DESEncryptData(bytein, true, key);
            // InsertLineBreaks adds a line break every 76 characters; Convert.FromBase64String
            // ignores that whitespace, so DesDecrypt accepts this output.
            return Convert.ToBase64String(output, Base64FormattingOptions.InsertLineBreaks);
        }


        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="data">待解密的Base64字符串</param>
        /// <param name="desKeyStr">解密密钥,区分大小写,长度8位或64位 </param>
        /// <returns></returns>
        public static string DesDecrypt(string data, string desKeyStr)
        {
            Encoding encoding = Encoding.UTF8;
            byte[] key = encoding.GetBytes(desKeyStr);
            byte[] bytein = Convert.FromBase64String(data);
            byte[] byteout = DESEncryptData(bytein, false, key);
            // The decrypted bytes are read back as UTF-8, the encoding DesEncrypt used.
            return encoding.GetString(byteout);
        }



        /// <summary>
        /// DES加密或解密
        /// </summary>
        /// <param name="bytein">待加密或解密的数据</param>
        /// <param name="isEncrypt">true:加密,false:解密</param>
        /// <param name="desKey">密钥,长度8位或64位 </param>
        /// <returns>返回加密或解密数据</returns>
        public static byte[] DESEncryptData(byte[] bytein, bool isEncrypt, byte[] desKey)
        {
            MemoryStream mStreamin = new MemoryStream(bytein);
            // The output stream starts with the input length as its capacity and grows as needed;
            // when encrypting, PKCS7 adds 1 to 8 bytes.
            MemoryStream mStreamout = new MemoryStream(bytein.Length);
            byte[] buffer = new Byte[100];
            long lTmpsize = 0;
            long lsize = mStreamin.Length;
            int ln;
            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
       
            desProvider.Mode = CipherMode.ECB;
            desProvider.Padding = PaddingMode.PKCS7;
        
            ICryptoTransform cryptoTransform = null;
            if (isEncrypt)
            {
                cryptoTransform = desProvider.CreateEncryptor(desKey, null);
            }
            else
            {
                cryptoTransform = desProvider.CreateDecryptor(desKey, null);
            }
            CryptoStream csEncrypted = new CryptoStream(mStreamout, cryptoTransform,
               CryptoStreamMode.Write);

            // The input is copied in 100-byte chunks until all lsize bytes have passed through;
            // for example, 250 bytes take reads of 100, 100 and 50.
            while (lTmpsize < lsize)
            {
                ln = mStreamin.Read(buffer, 0, 100);
                csEncrypted.Write(buffer, 0, ln);
                lTmpsize = lTmpsize + ln;
            }
            // Closing the CryptoStream writes the final padded block and also closes mStreamout;
            // MemoryStream.ToArray still works after closing, so the result is complete.
            csEncrypted.Close();
            mStreamin.Close();
            byte[] result = mStreamout.ToArray();
            mStreamout.Close();
            return result;

        }

    }
}
