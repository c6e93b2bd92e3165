// Stand-in for the Firebase Unity SDK's task extensions (Firebase.Extensions; no Firebase service here): the continuation
// runs on the calling thread when the task has already ended (as every stand-in task has), else on the thread that ends it.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
