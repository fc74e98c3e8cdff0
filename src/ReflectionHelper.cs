/*
 * Runs both the method test and the property test on an object or a type, printing to the console.
 * A null object returns with no output. The Type overload tests with no instance, so instance
 * members fail and are reported as exceptions.
 */
using System;

namespace BraraVik
{
    /// <summary>
    /// 反射的相关方法
    /// </summary>
    public class ReflectionHelper
    {

        public static void TestAll(object o)
        {
            if (o == null)
                return;

            MethodHelper.TestAllMethod(o);
            PropertyHelper.TestAllProperty(o);
        }
        public static void TestAll(Type t)
        {
            MethodHelper.TestAllMethod(t);
            PropertyHelper.TestAllProperty(t);
        }
    }
}
