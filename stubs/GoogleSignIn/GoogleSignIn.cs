// Stand-in for the Google Sign-In Unity plug-in's entry class (no Google services here): sign-in never succeeds by itself;
// SignIn reports cancelled and SignInSilently reports a failure (see Impl/GoogleSignInImpl.cs).
using System;
using System.Threading.Tasks;
using Google.Impl;

namespace Google
{
    public class GoogleSignIn
    {
        private static GoogleSignIn theInstance = null;

        private readonly ISignInImpl impl;

        /// <summary>Read when DefaultInstance is first created.</summary>
        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                if (theInstance == null)
                {
                    theInstance = new GoogleSignIn(new GoogleSignInImpl(Configuration));
                }
                return theInstance;
            }
        }

        internal GoogleSignIn(ISignInImpl impl)
        {
            this.impl = impl;
        }

        /// <summary>
        /// The task ends cancelled on Canceled, with the user on success, and faulted with a SignInException on any other
        /// status. The result is polled by a coroutine on a helper object, as in the plug-in.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            var tcs = new TaskCompletionSource<GoogleSignInUser>();
            SignInHelperObject.Instance.StartCoroutine(impl.SignIn().WaitForResult(tcs));
            return tcs.Task;
        }

        public Task<GoogleSignInUser> SignInSilently()
        {
            var tcs = new TaskCompletionSource<GoogleSignInUser>();
            SignInHelperObject.Instance.StartCoroutine(impl.SignInSilently().WaitForResult(tcs));
            return tcs.Task;
        }

        public void SignOut()
        {
            impl.SignOut();
        }

        public void Disconnect()
        {
            impl.Disconnect();
        }

        public class SignInException : Exception
        {
            internal SignInException(GoogleSignInStatusCode status)
                : base("Google sign-in failed: " + status)
            {
                Status = status;
            }

            public GoogleSignInStatusCode Status { get; private set; }
        }
    }
}
