// Stand-in for the Google Sign-In Unity plug-in's binding to its native library (no native library here): the
// GoogleSignIn_* functions are plain managed code. No Google account exists on this machine: an interactive sign-in ends
// Canceled, a silent one ends ApiNotConnected, and no operation ever has a user.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Google.Impl
{
    internal class GoogleSignInImpl : BaseObject, ISignInImpl
    {
        internal GoogleSignInImpl(GoogleSignInConfiguration configuration)
            : base(GoogleSignIn_Create(IntPtr.Zero))
        {
        }

        public void EnableDebugLogging(bool flag)
        {
        }

        public Future<GoogleSignInUser> SignIn()
        {
            IntPtr nativeFuture = GoogleSignIn_SignIn(SelfPtr());
            return new Future<GoogleSignInUser>(new NativeFuture(nativeFuture));
        }

        public Future<GoogleSignInUser> SignInSilently()
        {
            IntPtr nativeFuture = GoogleSignIn_SignInSilently(SelfPtr());
            return new Future<GoogleSignInUser>(new NativeFuture(nativeFuture));
        }

        public void SignOut()
        {
            GoogleSignIn_SignOut(SelfPtr());
        }

        public void Disconnect()
        {
            GoogleSignIn_Disconnect(SelfPtr());
        }

        // ---- managed stand-ins of the native functions ----

        private static long lastHandle = 0;
        // Status of every live operation handle.
        private static readonly Dictionary<IntPtr, GoogleSignInStatusCode> futures = new Dictionary<IntPtr, GoogleSignInStatusCode>();

        private static IntPtr NewHandle()
        {
            lastHandle++;
            return new IntPtr(lastHandle);
        }

        private static IntPtr NewFuture(GoogleSignInStatusCode status)
        {
            IntPtr handle = NewHandle();
            futures[handle] = status;
            return handle;
        }

        internal static IntPtr GoogleSignIn_Create(IntPtr data)
        {
            return NewHandle();
        }

        /// <summary>No account chooser can be shown: the user is taken to have closed it.</summary>
        internal static IntPtr GoogleSignIn_SignIn(HandleRef self)
        {
            return NewFuture(GoogleSignInStatusCode.Canceled);
        }

        /// <summary>No Google service is reachable, so there is no account to sign in silently.</summary>
        internal static IntPtr GoogleSignIn_SignInSilently(HandleRef self)
        {
            return NewFuture(GoogleSignInStatusCode.ApiNotConnected);
        }

        internal static void GoogleSignIn_SignOut(HandleRef self)
        {
        }

        internal static void GoogleSignIn_Disconnect(HandleRef self)
        {
        }

        internal static void GoogleSignIn_DisposeFuture(HandleRef self)
        {
            futures.Remove(self.Handle);
        }

        /// <summary>Every operation ends at once.</summary>
        internal static bool GoogleSignIn_Pending(HandleRef self)
        {
            return false;
        }

        internal static int GoogleSignIn_Status(HandleRef self)
        {
            GoogleSignInStatusCode status;
            return futures.TryGetValue(self.Handle, out status) ? (int)status : (int)GoogleSignInStatusCode.Error;
        }

        /// <summary>No operation has a user.</summary>
        internal static IntPtr GoogleSignIn_Result(HandleRef self)
        {
            return IntPtr.Zero;
        }

        // The user getters: with no user there is never a string (size 0).
        internal static UIntPtr GoogleSignIn_GetServerAuthCode(HandleRef self, byte[] out_server_auth_code, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetDisplayName(HandleRef self, byte[] out_name, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetEmail(HandleRef self, byte[] out_email, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetFamilyName(HandleRef self, byte[] out_name, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetGivenName(HandleRef self, byte[] out_name, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetIdToken(HandleRef self, byte[] out_idtoken, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetImageUrl(HandleRef self, byte[] out_url, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }

        internal static UIntPtr GoogleSignIn_GetUserId(HandleRef self, byte[] out_buffer, UIntPtr out_size)
        {
            return UIntPtr.Zero;
        }
    }
}
