/*
 * Runs Google sign-in through one lazily created instance that the static Requst/Request wrappers
 * use, so Init must run before them. Initialize builds a configuration that asks for an ID token,
 * and starts with an empty user. OnSignIn and OnSignInSilently store the caller's callback and
 * start an SDK sign-in task. OnAuthenticationFinished keeps the returned user on success and
 * reports a SignInResult. The user id and ID token are later read from that kept user, with empty
 * strings when signed out.
 */
using System;
using System.Threading.Tasks;
using Google;
using UnityEngine;

namespace Quaretra{
/// <summary>
/// Google sign-in wrapper. Sign-in state is taken from the cached user and not from the SDK, and
/// SignOut and OnDisconnect replace the cached user with an empty one.
/// </summary>
public class GoogleAccountControl : IPlatformAccount {
    public static GoogleAccountControl Instance = null;
    protected string webClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";
    private GoogleSignInConfiguration configuration;

    private System.Action<AccountControl.SignInResult> loginResult;
    private GoogleSignInUser user;
    
    public GoogleAccountControl() {
    }

    public static void Init() {
        if (Instance == null) {
            Instance = new GoogleAccountControl();
            Instance.Initialize();
        }
    }
    
    public void Initialize() {
        // The web client id and the ID-token request are set here. Each sign-in entry point
        // assigns this configuration to GoogleSignIn.Configuration before calling the SDK.
        configuration = new GoogleSignInConfiguration { WebClientId = webClientId, RequestIdToken = true };
        user = new GoogleSignInUser();
        loginResult = null;
    }

    public static void RequstSignIn(bool isSilent, System.Action<AccountControl.SignInResult> login) {
        Instance.SignIn(isSilent, login);
    }
    
    /// <summary>
    /// isSilent chooses SignInSilently over the interactive SignIn.
    /// </summary>
    public void SignIn(bool isSilent, System.Action<AccountControl.SignInResult> login) {
        if (isSilent) {
            OnSignInSilently(login);
        }
        else {
            OnSignIn(login);
        }
    }
    
    public static void RequstSignOut(){
        Instance.SignOut();
    }
    
    public void SignOut() {
        GoogleSignIn.DefaultInstance.SignOut();
        user = new GoogleSignInUser();
    }

    public static string RequstGetUserUniqueID() {
        return Instance.GetUserUniqueID();
    }
    
    public string GetUserUniqueID() {
        string id = string.Empty;
        // Returns an empty string, not null, when signed out.
        if (IsSignIn && null != user) {
            id = user.UserId;
        }
        return id;
    }
    
    public static string RequestGetToken() {
        return Instance.GetIDToken();
    }

    public string GetIDToken() {
        string id = string.Empty;
        if (IsSignIn && null != user) {
            id = user.IdToken;
        }
        return id;
    }

    public static bool RequstIsSignIn() {
        return Instance.IsSignIn;
    }

    public bool IsSignIn {
        get { 
            // Signed in means the kept user has a non-empty UserId.
            if (null != user) {
                return (string.IsNullOrEmpty(user.UserId)) ? false : true;
            }
            else {
                return false;                
            }
        }
    }

    public void OnSignIn(System.Action<AccountControl.SignInResult> login) {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        // All three flags are set on every call because OnGamesSignIn changes UseGameSignIn and
        // RequestIdToken.
        GoogleSignIn.Configuration.RequestIdToken = true;
        GoogleSignIn.Configuration.RequestEmail = true;
        
        // loginResult is not cleared after it is called, so it stays set until the next OnSignIn
        // or OnSignInSilently.
        loginResult = login;
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished);
    }

    /// <summary>
    /// Unlike SignOut, this keeps the cached user, so IsSignIn and the getters still report the
    /// previous account.
    /// </summary>
    public void OnSignOut() {
        GoogleSignIn.DefaultInstance.SignOut();
    }
    
    public void OnDisconnect() {
        GoogleSignIn.DefaultInstance.Disconnect();
        user = new GoogleSignInUser();
    }
    
    internal void OnAuthenticationFinished(Task<GoogleSignInUser> task) {
        // On a fault the failure callback runs once. The loop returns on the first inner
        // exception, and the check after the loop covers a fault with no inner exceptions.
        if (task.IsFaulted) {
            foreach (var e in task.Exception.InnerExceptions) {
                var error = (GoogleSignIn.SignInException) e;
                if (null != Instance.loginResult) {
                    Instance.loginResult(new AccountControl.SignInResult(false, false));
                }
                return;
            }
            if (null != Instance.loginResult) {
                Instance.loginResult(new AccountControl.SignInResult(false, false));
            }
        }
        else if (task.IsCanceled) {
            if (null != Instance.loginResult) {
                Instance.loginResult(new AccountControl.SignInResult(false, true));
            }
        }
        else {
            // Only a successful task replaces the kept user. Faults and cancellations leave the
            // previous user in place.
            user = task.Result;
            if (null != Instance.loginResult) {
                Instance.loginResult(new AccountControl.SignInResult(true, false, task.Result.IdToken));
            }
        }
    }

    public void OnSignInSilently(System.Action<AccountControl.SignInResult> login) {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestIdToken = true;
        GoogleSignIn.Configuration.RequestEmail = true;

        loginResult = login;
        GoogleSignIn.DefaultInstance.SignInSilently().ContinueWith(OnAuthenticationFinished);
    }

    /// <summary>
    /// No callback is stored here, so the result goes to whatever callback the last OnSignIn or
    /// OnSignInSilently left in loginResult, if any. RequestEmail keeps whatever an earlier call
    /// set.
    /// </summary>
    public void OnGamesSignIn() {
        GoogleSignIn.Configuration = configuration;       
        GoogleSignIn.Configuration.UseGameSignIn = true;
        GoogleSignIn.Configuration.RequestIdToken = false;

        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished);
    }
}


} // Quaretra namespace
