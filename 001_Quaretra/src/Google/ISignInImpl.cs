/*
 * Platform sign-in backend: interactive and silent sign-in return futures, plus sign-out,
 * disconnect and logging.
 */
namespace Google
{
    internal interface ISignInImpl
    {
        Future<GoogleSignInUser> SignIn();
        Future<GoogleSignInUser> SignInSilently();
        void EnableDebugLogging(bool flag);
        void SignOut();
        void Disconnect();
    }
}
