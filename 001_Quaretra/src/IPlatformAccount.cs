/*
 * Platform account contract: initialize, sign in with a result callback, sign out and read a
 * unique user ID.
 */
using System;

namespace Quaretra
{
    public interface IPlatformAccount
    {
        bool IsSignIn { get; }
        void Initialize();
        void SignIn(bool isSlient, Action<AccountControl.SignInResult> login);
        void SignOut();
        string GetUserUniqueID();
    }
}
