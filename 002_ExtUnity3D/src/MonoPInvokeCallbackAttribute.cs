/*
 * Method attribute whose constructor takes a type and stores it in a private field.
 */
using System;

namespace Ext.Unity3D
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        private Type _type;

        public MonoPInvokeCallbackAttribute(Type t)
        {
            _type = t;
        }
    }
}
