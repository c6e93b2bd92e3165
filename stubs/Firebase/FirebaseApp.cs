// Stand-in for the Firebase Unity SDK's app class (no Firebase service here): the dependency check reports Available at
// once; the call is recorded in FirebaseApp.Calls; nothing is sent.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
    }

    public sealed class FirebaseApp
    {
        /// <summary>One recorded call: the method name and the arguments as passed.</summary>
        public sealed class Call
        {
            public readonly string Method;
            public readonly object[] Arguments;

            public Call(string method, params object[] arguments)
            {
                Method = method;
                Arguments = arguments;
            }

            public override string ToString()
            {
                return Method + "(" + string.Join(", ", Arguments) + ")";
            }
        }

        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<Call> Calls = new List<Call>();

        private FirebaseApp()
        {
        }

        /// <summary>An already completed task with DependencyStatus.Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Calls.Add(new Call("CheckAndFixDependenciesAsync"));
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
