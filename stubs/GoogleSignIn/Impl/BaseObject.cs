// Stand-in for the Google Sign-In Unity plug-in's base of native handles (no native library here): keeps a handle and
// reads strings from the library's out-parameter getters.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Google.Impl
{
    internal class BaseObject : IDisposable
    {
        private HandleRef selfHandleRef;

        public BaseObject(IntPtr intPtr)
        {
            selfHandleRef = new HandleRef(this, intPtr);
        }

        public virtual void Dispose()
        {
            selfHandleRef = new HandleRef(this, IntPtr.Zero);
        }

        public HandleRef SelfPtr()
        {
            return selfHandleRef;
        }

        /// <summary>A getter called with no buffer returns the size the string needs, terminating zero included.</summary>
        internal delegate UIntPtr OutStringMethod(byte[] out_bytes, UIntPtr out_size);

        /// <summary>Empty when the getter has no string.</summary>
        internal static string OutParamsToString(OutStringMethod outStringMethod)
        {
            UIntPtr requiredSize = outStringMethod(null, UIntPtr.Zero);
            if (requiredSize == UIntPtr.Zero)
            {
                return string.Empty;
            }
            byte[] bytes = new byte[(int)requiredSize];
            outStringMethod(bytes, requiredSize);
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length - 1);
        }
    }
}
