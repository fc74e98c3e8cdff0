/*
 * Calls public methods by name through reflection. Overloads without a type list take each
 * parameter type from the argument's runtime type; overloads with a type list fill only the null
 * slots from the matching argument. All paths end in InternalInvoke, which looks up a public
 * method with Type.GetMethod and invokes it on obj, or on null for static calls. The generic
 * overloads cast the result to T. TestAllMethod calls every public parameterless method and prints
 * the results to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BraraVik
{
    public class MethodHelper
    {
        public static object Invoke(object obj, string methodName, params object[] paramList)
        {
            // Types are read with GetType, so a null element in paramList throws
            // NullReferenceException here; to pass null, use the overload with a type list and
            // give that slot's type.
            Type[] typeList = GetParamTypeList(paramList);
            return Invoke(obj, methodName, paramList, typeList);
        }
        public static T Invoke<T>(object obj, string methodName, params object[] paramList)
        {
            object o = Invoke(obj, methodName, paramList);
            // The cast throws InvalidCastException if the result is not a T, and
            // NullReferenceException for a null result when T is a value type.
            return (T)o;
        }

        /// <summary>
        /// The method is looked up on the given type and invoked with a null target, so it must be
        /// static.
        /// </summary>
        public static object Invoke(Type type, string methodName, params object[] paramList)
        {
            Type[] typeList = GetParamTypeList(paramList);
            return Invoke(type, methodName, paramList, typeList);
        }
        public static T Invoke<T>(Type type, string methodName, params object[] paramList)
        {
            object o = Invoke(type, methodName, paramList);
            return (T)o;
        }



        public static object Invoke(object obj, string methodName, object[] paramList, Type[] typeList)
        {
            // The runtime type of obj is used, so public methods declared on a derived class are
            // found. A null obj throws NullReferenceException here.
            Type type = obj.GetType();
            return InternalInvoke(obj, methodName, paramList, typeList, type);
        }
        public static T Invoke<T>(object obj, string methodName, object[] paramList, Type[] typeList)
        {
            object o = Invoke(obj, methodName, paramList, typeList);
            return (T)o;
        }

        public static object Invoke(Type type, string methodName, object[] paramList, Type[] typeList)
        {
            return InternalInvoke(null, methodName, paramList, typeList, type);
        }

        public static T Invoke<T>(Type type, string methodName, object[] paramList, Type[] typeList)
        {
            return (T)InternalInvoke(null, methodName, paramList, typeList, type);
        }







        private static object InternalInvoke(object obj, string methodName, object[] paramList, Type[] typeList, Type type)
        {
            // Only the Type overloads can reach this with null, since the object overloads read
            // the type from obj.
            if (type == null)
            {
                throw new ArgumentException("类型不能为null,调用方法名为" + methodName + ",对象为" + obj);
            }

            // Null slots are filled in place, so the caller's typeList array is changed. typeList
            // must not be longer than paramList.
            GetParamTypeList(paramList, typeList);
            // Only public methods are searched. GetMethod returns null when no overload fits the
            // given types, and that case becomes the ArgumentException below.
            MethodInfo methodInfo = type.GetMethod(methodName, typeList);

            if (methodInfo == null)
            {
                throw new ArgumentException("方法" + methodName + "在" + type.FullName + "中不存在");
            }

            // An exception thrown by the target method arrives wrapped in
            // TargetInvocationException.
            object o = methodInfo.Invoke(obj, paramList);
            return o;
        }

        private static void GetParamTypeList(object[] paramList, Type[] typeList)
        {
            // Slots already set keep their type, so a caller can pick an overload, e.g.
            // typeof(object) for an argument that is null.
            for (int i = 0; i < typeList.Length; i++)
            {
                if (typeList[i] == null)
                {
                    if (paramList[i] == null)
                    {
                        throw new Exception("无法识别类型");
                    }
                    typeList[i] = paramList[i].GetType();
                }
            }
        }

        private static Type[] GetParamTypeList(object[] paramList)
        {
            List<Type> typeList = new List<Type>();
            // A null paramList gives an empty type list, which matches a parameterless method.
            if (paramList != null)
            {
                foreach (object obj in paramList)
                {
                    typeList.Add(obj.GetType());
                }
            }
            Type[] rtn = typeList.ToArray();
            return rtn;
        }



        public static void TestAllMethod(object o)
        {
            if (o == null)
                return;

            TestAllMethod(o.GetType(), o);
        }
        public static void TestAllMethod(Type t)
        {
            TestAllMethod(t, null);
        }

        private static void TestAllMethod(Type t, object o)
        {
            // GetMethods returns public instance and static methods, including inherited ones and
            // property getters. With a null instance, instance methods throw TargetException,
            // which is caught and printed.
            MethodInfo[] ms = t.GetMethods();
            foreach (var item in ms)
            {

                ParameterInfo[] pars = item.GetParameters();
                if (pars.Length != 0)
                {
                    continue;
                }

                try
                {
                    Console.WriteLine("Invoke Method " + item.Name + " start");
                    // Red is set after the start line, so the return value or the exception prints
                    // in red. finally then switches to white, not to the colour the console had
                    // before.
                    Console.ForegroundColor = ConsoleColor.Red;
                    object obj = item.Invoke(o, null);
                    Console.WriteLine(obj);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                finally
                {
                    Console.ForegroundColor = ConsoleColor.White;
                    Console.WriteLine("Invoke Method " + item.Name + " end");
                    Console.WriteLine();
                }
            }
        }
    }
}
