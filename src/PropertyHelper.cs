/*
 * Reads and writes object properties by name through reflection. CopyObjectValues copies matching
 * public properties between two objects. The SetProperty overloads walk a dotted path and turn
 * text into the property's type, calling TypeHelper.GetValue for array and list items, and
 * GetProperty, GetString and GetArrayValue read values back. Most lookups go through
 * NotExistProperty, so a missing name throws ArgumentException instead of being skipped.
 * TestAllProperty prints a property tree to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Text.RegularExpressions;

namespace BraraVik
{
    /// <summary>
    /// 将源属性值的值赋予目标对象
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// 将源属性值的值赋予目标对象
        /// 只拷贝公开、实例、可写的属性
        /// 不能确定类型的请不要使用
        /// </summary>
        public static void CopyObjectValues(object sourceObj, object targetObj)
        {
            // A null source or target leaves everything unchanged, with no error.
            if (sourceObj == null)
                return;
            if (targetObj == null)
                return;

            Type sourceType = sourceObj.GetType();
            Type targetType = targetObj.GetType();

            PropertyInfo[] pInfos = sourceType.GetProperties();
            foreach (PropertyInfo p in pInfos)
            {
                // The target is searched case-insensitively, so source Name fills target NAME.
                // Unmatched or read-only targets are skipped, and the value is passed unconverted,
                // so the target type must accept it.
                PropertyInfo tP = targetType.GetProperty(p.Name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                if (tP != null)
                {
                    object value = p.GetValue(sourceObj, null);
                    if (tP.CanWrite)
                    {
                        tP.SetValue(targetObj, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// With isSetNull true, an empty value is still applied to a value-type property: a
        /// nullable becomes null, and other value types go to Parse.
        /// </summary>
        public static void SetProperty(object obj, string propertyPath, string value)
        {
            bool isSetNull = true;
            SetProperty(obj, propertyPath, value, isSetNull);
        }
        /// <summary>
        /// 根据属性路径设置对象属性
        /// </summary>
        public static void SetProperty(object obj, string propertyPath, string value, bool isSetNull)
        {
            Type type = obj.GetType();
            object newValue = null;

            // Only the first dot splits, so "Address.City.Name" gives "Address" here and
            // "City.Name" for the recursive call. Each intermediate property must hold a non-null
            // object, because the call reads its type.
            string[] propertyArr = propertyPath.Split(new char[] { '.' }, 2);
            string propertyName = propertyArr[0];
            PropertyInfo pInfo = type.GetProperty(propertyName);

            NotExistProperty(propertyName, type, pInfo);

            if (propertyArr.Length > 1) //说明是属性
            {
                object subObj = pInfo.GetValue(obj, null);
                SetProperty(subObj, propertyArr[1], value, isSetNull);
            }
            else//说明是值类型
            {
                if (!pInfo.CanWrite)
                    return;
                Type pType = pInfo.PropertyType;
                string typeName = pType.Name;
                string fullName = pType.FullName;
                if (pType.IsValueType)
                {
                    // With isSetNull false, an empty value leaves the property untouched.
                    if (!isSetNull && string.IsNullOrEmpty(value))
                        return;

                    Type valueType = pType;
                    // Any generic value type is handled as Nullable<T>: its Value property gives
                    // the underlying type, and empty text becomes null. Other text goes to
                    // Enum.Parse for enums or to the type's static Parse(string), so "7" for an
                    // int? gives 7.
                    if (pType.IsGenericType)//如果是泛型，表示为可空类型
                    {
                        valueType = pType.GetProperty("Value").PropertyType;
                        if (string.IsNullOrEmpty(value))
                            newValue = null;
                        else
                            newValue = valueType.IsEnum ? Enum.Parse(valueType, value) : valueType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { value });
                    }
                    else
                        newValue = valueType.IsEnum ? Enum.Parse(valueType, value) : valueType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { value });

                }
                else if (pType.IsArray)//如果是数组
                {
                    if (string.IsNullOrEmpty(value))
                        return;
                    string[] valueArr = value.Split(new char[] { ',' });
                    // With CreateInstance the array type's constructor runs with the item count,
                    // so "1,x,3" for an int[] property makes a three-slot array.
                    object tempValue = pType.InvokeMember("Set", BindingFlags.CreateInstance, null, null, new object[] { valueArr.Length });
                    for (int i = 0; i < valueArr.Length; i++)
                    {
                        // Stripping "[]" turns Int32[] into Int32 and System.Int32 for
                        // TypeHelper.GetValue. A failed item is swallowed and its slot keeps the
                        // default, so "1,x,3" ends as {1, 0, 3}.
                        string tName = typeName.Replace("[]", "");
                        string tFullName = fullName.Replace("[]", "");
                        try
                        {
                            object tValue = TypeHelper.GetValue(valueArr[i], tName, tFullName);
                            pType.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) }).Invoke(tempValue, new object[] { tValue, i });
                        }
                        catch (Exception)
                        {
                        }
                    }
                    newValue = tempValue;
                }
                else if (pType.IsGenericType)//如果是泛型
                {
                    // Empty text leaves the property untouched; otherwise a new instance is made
                    // through its parameterless constructor.
                    if (string.IsNullOrEmpty(value))
                        return;
                    //暂时只支持list<T>类型
                    newValue = pType.InvokeMember(null,
                                BindingFlags.DeclaredOnly |
                                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, new object[] { });
                    string[] valueArr = value.Split(new char[] { ',' });
                    // GetListItemType pulls the assembly-qualified item type out of the full name,
                    // so List<int> gives System.Int32 with its assembly details, which
                    // Type.GetType resolves.
                    fullName = GetListItemType(fullName);
                    Type itemType = Type.GetType(fullName);
                    // For a reference item type such as string, the method returns before
                    // assignment and the property keeps its old value.
                    if (!itemType.IsValueType)
                        return;
                    //调用方法
                    System.Reflection.MethodInfo addMethod = pType.GetMethod("Add", new Type[] { itemType });
                    foreach (string item in valueArr)
                    {
                        // Empty items are skipped, so "1,,2" fills a List<int> with 1 and 2. A
                        // conversion failure here is not caught and leaves the call.
                        if (string.IsNullOrEmpty(item))
                            continue;
                        object itemValue = TypeHelper.GetValue(item, itemType.Name, itemType.FullName);
                        addMethod.Invoke(newValue, new object[] { itemValue });
                    }
                }
                else
                {
                    //普通类型
                    newValue = value;
                }
                // For any other reference type, newValue is the raw text, so the property must
                // accept a string.
                pInfo.SetValue(obj, newValue, null);
            }
        }

        private static string GetListItemType(string p)
        {
            // The pattern needs a run of non-bracket characters followed by [[ and ]]. The greedy
            // group takes everything between the first [[ and the last ]], and a failed match
            // returns an empty string.
            string pattern = @"[^\[\]]+\[{2}(.+)\]{2}";
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase;
            Regex regex = new Regex(pattern, options);
            Match m = regex.Match(p);
            string result = m.Groups[1].Value;
            return result;
        }
        /// <summary>
        /// 设置属性值
        /// 需要给的对象，属性名（可以多个属性中间以“,”分隔），属性值
        /// </summary>
        public static void SetProperty(object obj, string propertyName, object value)
        {
            // Names are split on commas but not trimmed, so "A, B" looks up " B" and throws. Any
            // names before a missing one have already been set when it throws, and read-only names
            // are skipped.
            string[] propertyNameArr = propertyName.Split(',');
            for (int i = 0; i < propertyNameArr.Length; i++)
            {
                Type type = obj.GetType();
                PropertyInfo pInfo = type.GetProperty(propertyNameArr[i]);

                NotExistProperty(propertyNameArr[i], type, pInfo);
                // 只有可写属性才需要赋值
                if (pInfo.CanWrite)
                {
                    pInfo.SetValue(obj, value, null);
                }
            }
        }
        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <returns>错误时返回null</returns>
        public static object GetProperty(object obj, string propertyName)
        {
            object result = null;

            Type type = obj.GetType();
            PropertyInfo pInfo = type.GetProperty(propertyName);
            // A missing name throws rather than returning null; only a property without a getter
            // yields null.
            NotExistProperty(propertyName, type, pInfo);

            if (!pInfo.CanRead)
            {
                return null;
            }

            result = pInfo.GetValue(obj, null);
            return result;
        }

        public static T GetProperty<T>(object obj, string propertyName)
        {
            // The cast unboxes, so T must match the runtime value exactly. An int property read as
            // long throws, and so does a null read as a non-nullable value type.
            T value = (T)GetProperty(obj, propertyName);
            return value;
        }


        /// <summary>
        /// 获取属性值，如果属性值是日期型可以用format进行格式化
        /// </summary>
        public static string GetString(object obj, string propertyName, string format)
        {
            object propertyValue = GetProperty(obj, propertyName);
            string result = null;
            // The is tests match a boxed DateTime or decimal, never null, so a null value falls to
            // TypeHelper.GetString and becomes an empty string. A decimal 3.5 with format "0.00"
            // gives two decimals such as "3.50", with the separator taken from the current
            // culture.
            if (propertyValue is DateTime?)
            {
                DateTime? value = (DateTime?)propertyValue;
                if (value.HasValue)
                {
                    if (string.IsNullOrEmpty(format))
                        result = value.Value.ToString();
                    else
                        result = value.Value.ToString(format);
                }
            }
            else if (propertyValue is decimal?)
            {
                decimal? value = (decimal?)propertyValue;
                if (value.HasValue)
                {
                    if (string.IsNullOrEmpty(format))
                        result = value.Value.ToString();
                    else
                        result = value.Value.ToString(format);
                }
            }
            else
            {
                result = TypeHelper.GetString(propertyValue);
            }
            return result;
        }


        /// <summary>
        /// 获取属性值
        /// </summary>
        public static string GetString(object obj, string propertyName)
        {
            return GetString(obj, propertyName, null);
        }



        /// <summary>
        ///  获取属性值
        /// </summary>
        /// <returns>用数组包装但属性值传递</returns>
        public static T[] GetArrayValue<T>(object _object, string propertyName)
        {
            if (_object == null)
            {
                return null;
            }

            Type type = _object.GetType();
            PropertyInfo pInfo = type.GetProperty(propertyName);
            NotExistProperty(propertyName, type, pInfo);


            if (pInfo.PropertyType.IsArray)
            {
                //数组类型
                object value = pInfo.GetValue(_object, null);
                // An array of exactly T comes back as is. Otherwise the items are cast one by one,
                // so an int[] read as object[] is boxed into a new array, and a null array gives
                // null.
                T[] o = value as T[] ?? ((IEnumerable)value)?.Cast<T>().ToArray();
                return o;
            }
            else
            {
                //单个元素
                if (pInfo.GetValue(_object, null) != null)
                {
                    List<T> list = new List<T>();
                    list.Add((T)pInfo.GetValue(_object, null));
                    return list.ToArray();
                }
                else
                {
                    return null;
                }




            }

        }



        /// <summary>
        ///  获取属性值
        /// </summary>
        /// <returns>用数组包装的属性值传递</returns>
        public static Array GetArrayValue(object _object, string propertyName)
        {
            Array arr = GetArrayValue<object>(_object, propertyName);
            return arr;
        }


        /// <summary>
        /// 设置属性为数组类型的值
        /// </summary>
        public static void SetArrayValue(object obj, string propertyName, params object[] values)
        {
            if (obj == null)
            {
                return;
            }
            Type type = obj.GetType();
            PropertyInfo pInfo = type.GetProperty(propertyName);

            // The property must be an array. Array.Copy converts each object into the element
            // type, so 1 and 2 passed to an int[] property store {1, 2}, and an incompatible item
            // throws.
            Array arr = Array.CreateInstance(pInfo.PropertyType.GetElementType(), values.Length);
            Array.Copy(values, arr, values.Length);
            pInfo.SetValue(obj, arr, null);
        }


        static void NotExistProperty(string propertyName, Type type, PropertyInfo pInfo)
        {
            if (pInfo == null)
            {
                throw new ArgumentException("属性" + propertyName + "在对象" + type.FullName + "中不存在");
            }
        }

        /// <summary>
        /// Prints each public property of the object's runtime type as an indented tree; a null
        /// object prints a note and stops.
        /// </summary>
        public static void TestAllProperty(object o)
        {
            if (o == null)
            {
                Console.WriteLine("o is null");
                return;
            }
            TestAllProperty(o.GetType(), o);
        }
        public static void TestAllProperty(Type t)
        {
            TestAllProperty(t, null); 
        }
        private static void TestAllProperty(Type t, object o)
        {
            int inden = 0;
            TestAllProperty(t, o, inden);
        }
        private static void TestAllProperty(Type t, object o, int inden)
        {
            inden++;
            // Each level adds four spaces, starting at four for the top level.
            string pad = "".PadLeft(4 * inden);
            var pInfos = t.GetProperties();
            foreach (PropertyInfo p in pInfos)
            {
                string pTypeName = p.PropertyType.Name;
                object pValue = o == null ? null : p.GetValue(o, null);
                if (p.PropertyType.IsArray)
                {
                    IEnumerable arr = pValue as IEnumerable ?? new object[0];
                    Console.WriteLine(pad + p.Name);

                    int i = 0;
                    // The index counts only non-null items, so {a, null, b} prints 0 and 1. Each
                    // item is walked by its runtime type.
                    foreach (var item in arr)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        else
                        {
                            Console.WriteLine(pad+ (i++));
                            TestAllProperty(item.GetType(), item, inden);
                        }
                    }
                }
                else if (p.PropertyType.IsGenericType)
                {
                    // Generic properties, including Nullable<T>, are treated as sequences. A value
                    // that is not IEnumerable walks as empty, so a Nullable<int> prints only its
                    // name, and this name line gets no padding.
                    IEnumerable arr = pValue as IEnumerable ?? new object[0];
                    Console.WriteLine(p.Name + "");

                    int i = 0;
                    foreach (var item in arr)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        else
                        {
                            Console.WriteLine(pad + (i++));
                            TestAllProperty(item.GetType(), item, inden);
                        }
                    }
                }
                else
                {
                    // Only String and Int32 values are printed. A nested object of a class is walked
                    // one level deeper.
                    switch (pTypeName)
                    {
                        case "String":
                        case "Int32":
                            Console.WriteLine(pad + "{0}:{1}", p.Name, pValue);
                            break;
                        default:
                            Console.WriteLine(pad + p.Name);
                            // Recursion follows the declared property type, not the runtime type;
                            // value types such as DateTime print only their name.
                            if (pValue != null && !p.PropertyType.IsValueType)
                                TestAllProperty(p.PropertyType, pValue, inden);
                            break;
                    }
                }
            }
        }
    }
}
