// Shared by the tracking and ad stand-ins (Adjust, Tapjoy, Repro, Firebase, Crashlytics): one call they recorded in
// place of sending it anywhere.
namespace StandIns
{
    /// <summary>One recorded call: the method name and the arguments as passed.</summary>
    public sealed class RecordedCall
    {
        public readonly string Method;
        public readonly object[] Arguments;

        public RecordedCall(string method, params object[] arguments)
        {
            Method = method;
            Arguments = arguments;
        }

        public override string ToString()
        {
            return Method + "(" + string.Join(", ", Arguments) + ")";
        }
    }
}
