// Stand-in for the Facebook SDK for Unity (Facebook.Unity; no Facebook here): initialization succeeds, login never does:
// every login ends with an error result and nobody is ever logged in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public class AccessToken
    {
        /// <summary>Null: nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        public const string LoginErrorMessage = "Facebook login is not available here.";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>Initializes at once and calls onInitComplete.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        /// <summary>Answers at once with an error result (not cancelled, no raw result).</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new LoginResult(LoginErrorMessage));
            }
        }

        public static void LogOut()
        {
        }

        private class LoginResult : ILoginResult
        {
            public LoginResult(string error)
            {
                Error = error;
            }

            public string Error { get; private set; }
            public bool Cancelled { get { return false; } }
            public string RawResult { get { return null; } }
        }
    }
}
