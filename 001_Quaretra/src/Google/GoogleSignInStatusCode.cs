/*
 * Sign-in result codes: SuccessCached is -1 and Success is 0.
 */
namespace Google
{
    public enum GoogleSignInStatusCode
    {
        /// <summary>
        /// All failure codes are positive and run from 1 to 9.
        /// </summary>
        SuccessCached = -1,
        Success = 0,
        ApiNotConnected = 1,
        Canceled = 2,
        Interrupted = 3,
        InvalidAccount = 4,
        Timeout = 5,
        DeveloperError = 6,
        InternalError = 7,
        NetworkError = 8,
        Error = 9,
    }
}
