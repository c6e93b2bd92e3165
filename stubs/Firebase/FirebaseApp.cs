// Stand-in for the Firebase Unity SDK's app class (no Firebase service here): the dependency check reports Available at
// once; the call is recorded in FirebaseApp.Calls; nothing is sent.
using System.Collections.Generic;
using StandIns;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
    }

    public sealed class FirebaseApp
    {
        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<RecordedCall> Calls = new List<RecordedCall>();

        private FirebaseApp()
        {
        }

        /// <summary>An already completed task with DependencyStatus.Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Calls.Add(new RecordedCall("CheckAndFixDependenciesAsync"));
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
