/*
 * Turns values read from ADO.NET rows into strings or nullable primitives, and treats both null
 * and DBNull.Value as "no value". Each target type has a pair of overloads: the one-argument form
 * forwards to the two-argument form with the type's null default, and the two-argument form
 * returns the caller's fallback for missing data or else converts with the matching Convert method
 * (a direct unbox for Guid). Conversion errors such as FormatException, OverflowException or
 * InvalidCastException are not caught and reach the caller. The class holds no state.
 */
using System;
using System.Data;

namespace BraraVik
{
    /// <summary>
    /// ADO.NET 返回DBNull.Value Convert时需要判断
    /// 使用方法为
    /// DBTypeHelper.GetGuid( dt.Rows[i]["StoreNum"])
    /// </summary>
    public class DBTypeHelper
    {

        #region GetString
        /// <summary>
        /// 字符String
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static string GetString(object o)
        {
            // A null fallback means a missing column gives null, not an empty string.
            return GetString(o, null);
        }

        public static string GetString(object o, string dv)
        {
            // Any other object, including an empty string, goes through ToString unchanged, so ""
            // comes back as "".
            if (o == null || o is DBNull)
            {
                return dv;
            }
            return o.ToString();
        }

        /// <summary>
        /// The compiler picks this overload when the argument is typed as string, and here an empty
        /// string also counts as missing. For example, GetString("", "n/a") gives "n/a", while
        /// GetString((object)"", "n/a") gives "".
        /// </summary>
        public static string GetString(string o, string dv)
        {
            if (string.IsNullOrEmpty(o))
            {
                return dv;
            }
            return o;
        }

        #endregion


        #region Boolean
        /// <summary>
        /// 布尔Boolean
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static bool? GetBoolean(object o)
        {
            // default(bool?) is null, so a missing value returns null rather than false.
            return GetBoolean(o, default(bool?));
        }

        public static bool? GetBoolean(object o, bool? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Numbers map to true when nonzero; strings must read "True" or "False" (case
            // ignored), or Convert throws FormatException.
            return Convert.ToBoolean(o);
        }

        #endregion

        #region SByte
        /// <summary>
        /// 字节SByte
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static sbyte? GetSByte(object o)
        {
            return GetSByte(o, default(sbyte?));
        }

        public static sbyte? GetSByte(object o, sbyte? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Values outside -128..127 throw OverflowException, e.g. an int 200.
            return Convert.ToSByte(o);
        }
        #endregion

        #region Byte
        /// <summary>
        /// 字节Byte
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static byte? GetByte(object o)
        {
            return GetByte(o, default(byte?));
        }

        public static byte? GetByte(object o, byte? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Values outside 0..255 throw OverflowException, e.g. a short -1.
            return Convert.ToByte(o);
        }
        #endregion

        #region Int16
        /// <summary>
        /// 整型Int16
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static Int16? GetInt16(object o)
        {
            return GetInt16(o, default(Int16?));
        }

        public static Int16? GetInt16(object o, Int16? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // The range is -32768..32767; larger values throw OverflowException.
            return Convert.ToInt16(o);
        }
        #endregion

        #region  UInt16
        /// <summary>
        /// 整型UInt16
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static UInt16? GetUInt16(object o)
        {
            return GetUInt16(o, default(UInt16?));
        }

        public static UInt16? GetUInt16(object o, UInt16? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Negative values throw OverflowException, e.g. an int -1.
            return Convert.ToUInt16(o);
        }
        #endregion

        #region Int32
        /// <summary>
        /// 整型Int32
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static Int32? GetInt32(object o)
        {
            return GetInt32(o, default(Int32?));
        }

        public static Int32? GetInt32(object o, Int32? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // A double or decimal is rounded half to even, so 2.5 gives 2 and 3.5 gives 4.
            return Convert.ToInt32(o);
        }
        #endregion

        #region UInt32
        /// <summary>
        /// 整型UInt32
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static UInt32? GetUInt32(object o)
        {
            return GetUInt32(o, default(UInt32?));
        }

        public static UInt32? GetUInt32(object o, UInt32? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Negative values throw OverflowException.
            return Convert.ToUInt32(o);
        }
        #endregion

        #region Int64
        /// <summary>
        /// 整型Int64
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static Int64? GetInt64(object o)
        {
            return GetInt64(o, default(Int64?));
        }

        public static Int64? GetInt64(object o, Int64? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Fractional input is rounded half to even, as in GetInt32.
            return Convert.ToInt64(o);
        }
        #endregion

        #region UInt64
        /// <summary>
        /// 整型UInt64
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static UInt64? GetUInt64(object o)
        {
            return GetUInt64(o, default(UInt64?));
        }

        public static UInt64? GetUInt64(object o, UInt64? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // Negative values throw OverflowException.
            return Convert.ToUInt64(o);
        }
        #endregion

        #region Decimal
        /// <summary>
        /// 小数Decimal
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static decimal? GetDecimal(object o)
        {
            return GetDecimal(o, default(decimal?));
        }

        public static decimal? GetDecimal(object o, decimal? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // A double outside the decimal range throws OverflowException.
            return Convert.ToDecimal(o);
        }
        #endregion

        #region Double
        /// <summary>
        /// 浮点型Double
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static double? GetDouble(object o)
        {
            return GetDouble(o, default(double?));
        }

        public static double? GetDouble(object o, double? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // A decimal value may lose precision when it becomes a double.
            return Convert.ToDouble(o);
        }
        #endregion

        #region DateTime
        /// <summary>
        /// 日期时间DateTime
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static DateTime? GetDateTime(object o)
        {
            return GetDateTime(o, default(DateTime?));
        }

        public static DateTime? GetDateTime(object o, DateTime? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // A DateTime passes through as is; a string is parsed with the current culture's date
            // format.
            return Convert.ToDateTime(o);
        }
        #endregion

        #region Guid
        /// <summary>
        /// 全局ID Guid
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <returns>数据存在返回值，不存在返回待查询的类型的默认值</returns>
        public static Guid? GetGuid(object o)
        {
            return GetGuid(o, default(Guid?));
        }
        /// <summary>
        /// 全局ID Guid
        /// </summary>
        /// <param name="o">ADO.NET返回值</param>
        /// <param name="dv">如果o为null或DBNull，则返回此值</param>
        /// <returns>数据存在返回值，不存在返回dv</returns>
        public static Guid? GetGuid(object o, Guid? dv)
        {
            if (o == null || o is DBNull)
            {
                return dv;
            }
            // This is a plain unbox, not a Convert call, so only a boxed Guid works; a string
            // holding GUID text throws InvalidCastException.
            return (Guid)o;
        }
        #endregion
    }
}
