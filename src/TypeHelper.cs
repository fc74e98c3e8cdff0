/*
 * Turns strings and boxed values into nullable value types. Each GetX wrapper calls
 * GetValueFromStr or GetValueFromObj, which parse or unbox and let failures throw. Each TryGetX
 * wrapper calls TryGetValueFromStr or TryGetValueFromObj, which use TryParse and return null on
 * failure. GetValue picks a wrapper from a type name for PropertyHelper's array and list filling
 * and for GetArr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace BraraVik
{
    public static class TypeHelper
    {


        /// <summary>
        /// 若 int.Parse(string)失败会抛出异常，为了避免频繁使用异常带来的性能消耗，可以尝试GetInt()等方法
        /// GetInt() = GetValueFromStr(string)
        /// </summary>
        public static T? GetValueFromStr<T>(string value) where T : struct
        {
            T? result = null;

            // Null, empty and the literal text "undefined" give null. Anything else goes to T's
            // static Parse(string), found by reflection, so T must have one, and bad text comes
            // out as a TargetInvocationException wrapping the parse error.
            if (string.IsNullOrEmpty(value) || value == "undefined")
                return result;
            else
            {
                Type type = typeof(T);
                return (T?)type.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { value });
            }
        }

        /// <summary>
        /// 若 int.Parse(string)失败会抛出异常，为了避免频繁使用异常带来的性能消耗，可以尝试GetInt()等方法
        /// GetInt() = GetValueFromStr(string)
        /// </summary>
        public static T? TryGetValueFromStr<T>(string value) where T : struct
        {
            T? result = null;

            if (string.IsNullOrEmpty(value))
                return result;
            else
            {
                Type type = typeof(T);
                // A default T is boxed into the argument array, and reflection writes TryParse's
                // out value back into pValue[1]; that slot holds the result on success.
                object v = Activator.CreateInstance(type);
                var mInfo = type.GetMethod("TryParse", new Type[] { typeof(string), type.MakeByRefType() });
                object[] pValue = new object[] { value, v };
                bool success = (bool)mInfo.Invoke(null, pValue);

                if (success)
                {
                    return new T?((T)pValue[1]);
                }
                else
                    return result;
            }


        }
        public static T? GetValueFromObj<T>(object value) where T : struct
        {
            // DBNull gives null, and any other value is unboxed, so it must be a boxed T or null:
            // a boxed long passed to GetInt throws InvalidCastException.
            if (value is DBNull)
                return null;
            else return (T?)value;
        }
        public static T? TryGetValueFromObj<T>(object value) where T : struct
        {
            if (value is DBNull)
                return null;
            else if (value == null)
                return null;
            else
            {
                // The value goes through ToString and then TryParse, so a boxed long 5 still gives
                // int 5, and anything unparsable gives null.
                string temp = value.ToString();

                return TryGetValueFromStr<T>(temp);
            }
        }

        /// <summary>
        /// These Get wrappers and the TryGet wrappers further down differ only in the helper they
        /// call: text that fails to parse throws in the first group and gives null in the second.
        /// GetInt and GetInt32 are the same.
        /// </summary>
        public static int? GetInt(string value)
        {
            return GetValueFromStr<int>(value);
        }

        public static int? GetInt32(string value)
        {
            return GetValueFromStr<int>(value);
        }
        public static long? GetInt64(string value)
        {
            return GetValueFromStr<long>(value);
        }
        public static short? GetInt16(string value)
        {
            return GetValueFromStr<short>(value);
        }
        public static byte? GetByte(string value)
        {
            return GetValueFromStr<byte>(value);
        }
        public static Guid? GetGuid(string value)
        {
            return GetValueFromStr<Guid>(value);
        }
        public static int? GetInt(object value)
        {
            return GetValueFromObj<int>(value);
        }

        public static int? GetInt32(object value)
        {
            return GetValueFromObj<int>(value);
        }

        public static string GetString(object value)
        {
            // Convert.ToString turns a null object into an empty string.
            return Convert.ToString(value);
        }

        public static string GetString(DateTime? value, string format)
        {
            // A null date is passed to Convert.ToString as a null object and so also gives an
            // empty string.
            return value.HasValue ? value.Value.ToString(format) : Convert.ToString(value);
        }

        public static bool? GetBool(string value)
        {
            return GetValueFromStr<bool>(value);
        }

        public static bool? GetBool(object value)
        {
            return GetValueFromObj<bool>(value);
        }

        public static bool? GetBoolean(string value)
        {
            return GetValueFromStr<bool>(value);
        }

        public static bool? GetBoolean(object value)
        {
            return GetValueFromObj<bool>(value);
        }

        public static DateTime? GetDateTime(string value)
        {
            return GetValueFromStr<DateTime>(value);
        }

        public static DateTime? GetDateTime(object value)
        {
            return GetValueFromObj<DateTime>(value);
        }

        public static decimal? GetDecimal(string value)
        {
            return GetValueFromStr<decimal>(value);
        }

        public static decimal? GetDecimal(object value)
        {
            return GetValueFromObj<decimal>(value);
        }

        public static long? GetLong(string value)
        {
            return GetValueFromStr<long>(value);
        }

        public static double? GetDouble(string value)
        {
            return GetValueFromStr<double>(value);
        }

        public static long? GetLong(object value)
        {
            return GetValueFromObj<long>(value);
        }


        public static int? TryGetInt(string value)
        {
            return TryGetValueFromStr<int>(value);
        }
        public static long? TryGetInt64(string value)
        {
            return TryGetValueFromStr<long>(value);
        }

        public static int? TryGetInt32(string value)
        {
            return TryGetValueFromStr<Int32>(value);
        }
        public static short? TryGetInt16(string value)
        {
            return TryGetValueFromStr<Int16>(value);
        }
        public static byte? TryGetByte(string value)
        {
            return TryGetValueFromStr<byte>(value);
        }
        public static Guid? TryGetGuid(string value)
        {
            return TryGetValueFromStr<Guid>(value);
        }
        public static int? TryGetInt(object value)
        {
            return TryGetValueFromObj<int>(value);
        }

        public static int? TryGetInt32(object value)
        {
            return TryGetValueFromObj<int>(value);
        }

        public static string TryGetString(object value)
        {
            return Convert.ToString(value);
        }

        public static string TryGetString(DateTime? value, string format)
        {
            return value.HasValue ? value.Value.ToString(format) : Convert.ToString(value);
        }

        public static bool? TryGetBoolean(string value)
        {
            return TryGetValueFromStr<bool>(value);
        }

        public static bool? TryGetBoolean(object value)
        {
            return TryGetValueFromObj<bool>(value);
        }

        public static DateTime? TryGetDateTime(string value)
        {
            return TryGetValueFromStr<DateTime>(value);
        }

        public static DateTime? TryGetDateTime(object value)
        {
            return TryGetValueFromObj<DateTime>(value);
        }

        public static decimal? TryGetDecimal(string value)
        {
            return TryGetValueFromStr<decimal>(value);
        }

        public static decimal? TryGetDecimal(object value)
        {
            return TryGetValueFromObj<decimal>(value);
        }

        public static long? TryGetLong(string value)
        {
            return TryGetValueFromStr<long>(value);
        }

        public static double? TryGetDouble(string value)
        {
            return TryGetValueFromStr<double>(value);
        }

        public static long? TryGetLong(object value)
        {
            return TryGetValueFromObj<long>(value);
        }

        public static object GetValue(string value, string typeName, string fullName)
        {
            object result = null;
            // The name is matched in lower case, so "Int32" and "int32" both reach GetInt. The
            // result is boxed from a nullable, so "5" gives a boxed 5 and empty text gives null
            // for every type but string; an unlisted name such as Single throws.
            typeName = typeName.ToLower();
            switch (typeName)
            {
                case "boolean": result = GetBoolean(value); break;
                case "byte": result = GetByte(value); break;
                case "guid": result = GetGuid(value); break;
                case "int16": result = GetInt16(value); break;
                case "int32": result = GetInt(value); break;//Int32
                case "int64": result = GetLong(value); break;
                case "double": result = GetDouble(value); break;
                case "string": result = value; break;

                case "datetime": result = GetDateTime(value); break;
                case "decimal": result = GetDecimal(value); break;
                // Nullable types depend on the full name to find the underlying type.
                case "nullable`1": result = GetNullable(fullName, value, result); break;

                default: throw new Exception("不识别的类型");
            }
            return result;
        }

        public static T[] GetArr<T>(string value)
        {
            string[] valueArr = value.Split(',');
            var type = typeof(T[]);
            List<T> list = new List<T>();
            for(int i=0;i<valueArr.Length;i++)
            {
                // typeof(T[]).Name without "[]" is T's own name, such as Int32, or Nullable`1 for
                // int?. The full name keeps its inner [[...]], because only the final [] matches.
                var typeName=type.Name.Replace("[]","");
                var fullName=type.FullName.Replace("[]","");
                // A failed conversion or cast drops the item rather than leaving a default, so
                // GetArr<int>("1,x,,3") returns {1, 3}. The empty item fails because null cannot
                // be cast to int.
                try
                {
                    object tValue = TypeHelper.GetValue(valueArr[i], typeName, fullName);
                    list.Add((T)tValue);
                }
                catch (Exception)
                {
                }
            }
            return list.ToArray();
        }
        private static object GetNullable(string p, string value, object tempValue)
        {
            // The lookbehind skips "System.Nullable`1", the two characters "[[" and "System.",
            // then the match takes text up to the first comma, so int? gives Int32. An underlying
            // type outside the System namespace matches nothing, and GetValue then throws on the
            // empty name.
            string pattern = @"(?<=System.Nullable`1..System.).+?(?=,)";
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase;
            Regex regex = new Regex(pattern, options);
            Match m = regex.Match(p);
            string result = m.Value;

            return GetValue(value, result, result);
        }

        private static object GetGenericList(string p, string value, object tempValue)
        {
            // Uses the same extraction on a List`1 full name and converts value as one item of the
            // list's type.
            string pattern = @"(?<=System.Collections.Generic.List`1..System.).+?(?=,)";
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase;
            Regex regex = new Regex(pattern, options);
            Match m = regex.Match(p);
            string result = m.Value;

            return GetValue(value, result, result);
        }
    }
}
