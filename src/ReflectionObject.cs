/*
 * Wraps one non-null object and forwards property access by name to PropertyHelper and method
 * calls by name to MethodHelper, so callers can work on the same instance repeatedly. Method calls
 * take parameter types from the arguments' runtime types, so a null argument cannot be passed.
 */
using System;
using System.Reflection;

namespace BraraVik
{
    public class ReflectionObject
    {
        object _Obj;
        public ReflectionObject(object obj)
        {
            if (obj == null)
            {
                // Rejecting null here means every later call has a target.
                throw new ArgumentNullException();
            }
            _Obj = obj;
        }

        public void SetProperty(string propertyName, object value)
        {
            PropertyHelper.SetProperty(_Obj, propertyName, value);
        }
        public object GetProperty(string propertyName)
        {
            return PropertyHelper.GetProperty(_Obj, propertyName);
        }
        public T GetProperty<T>(string propertyName)
        {
            return PropertyHelper.GetProperty<T>(_Obj, propertyName);
        }


        public object InvokeMethod(string methodName, params object[] paramList)
        {
            return MethodHelper.Invoke(_Obj, methodName, paramList);
        }
        public T InvokeMethod<T>(string methodName, params object[] paramList)
        {
            return MethodHelper.Invoke<T>(_Obj, methodName, paramList);
        }
    }
}
