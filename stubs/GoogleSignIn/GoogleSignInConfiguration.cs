// Stand-in for the Google Sign-In Unity plug-in's configuration (no Google services here): the options the game sets.
namespace Google
{
    public class GoogleSignInConfiguration
    {
        public bool UseGameSignIn = false;
        public string WebClientId = null;
        public bool RequestEmail = false;
        public bool RequestIdToken = false;
    }
}
