// Stand-in for the Google Sign-In Unity plug-in's Future<T> (no Google services here): wraps an operation to poll and
// turns its outcome into a task.
using System.Collections;
using System.Threading.Tasks;

namespace Google
{
    public class Future<T>
    {
        private readonly FutureAPIImpl<T> apiImpl;

        internal Future(FutureAPIImpl<T> impl)
        {
            apiImpl = impl;
        }

        public bool Pending { get { return apiImpl.Pending; } }

        public GoogleSignInStatusCode Status { get { return apiImpl.Status; } }

        public T Result { get { return apiImpl.Result; } }

        /// <summary>Polls once per frame until the operation ends, then completes the task from its status.</summary>
        internal IEnumerator WaitForResult(TaskCompletionSource<T> tcs)
        {
            while (Pending)
            {
                yield return null;
            }
            if (Status == GoogleSignInStatusCode.Canceled)
            {
                tcs.SetCanceled();
            }
            else if (Status == GoogleSignInStatusCode.Success || Status == GoogleSignInStatusCode.SuccessCached)
            {
                tcs.SetResult(Result);
            }
            else
            {
                tcs.SetException(new GoogleSignIn.SignInException(Status));
            }
        }
    }
}
