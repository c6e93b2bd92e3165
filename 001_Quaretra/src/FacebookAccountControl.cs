/*
 * Wraps Facebook SDK sign-in behind a single lazily created instance. Init creates the instance
 * and starts SDK initialisation. Every static Requst/Request wrapper goes through Instance, so
 * Init must run first. SignIn stores the caller's callback in a static field. It then either
 * reports the current token at once or starts a read-permission login, and HandleResult turns the
 * outcome into one SignInResult. Sign-in state, user id and token are read live from the SDK's
 * login state and current access token.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Quaretra{
public class FacebookAccountControl : IPlatformAccount {
    public static FacebookAccountControl Instance = null;
    private static System.Action<AccountControl.SignInResult> signInCallback;

    public FacebookAccountControl() {
    }
    
    public static void Init() {
        if(Instance == null){
            Instance = new FacebookAccountControl();
            Instance.Initialize();
        }
    }

    public void Initialize() {
        if (!FB.IsInitialized) {
            // InitCallback runs when SDK init completes and activates the app only if init
            // succeeded. An already initialised SDK is activated directly.
            FB.Init(Instance.InitCallback, Instance.OnHideUnity);
        } else {
            FB.ActivateApp();
        }
    }

    private void InitCallback() {
        if (FB.IsInitialized) {
            FB.ActivateApp();
        } else {
        }
    }

    private void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
        } else {
        }
    }

    public static void RequstSignIn(bool isSilent, System.Action<AccountControl.SignInResult> login) {
        Instance.SignIn(isSilent, login);
    }

    public void SignIn(bool isSlient, System.Action<AccountControl.SignInResult> login) {

        // Only one pending callback is kept. A second SignIn before the first login finishes
        // replaces it, and this code then notifies only the second caller.
        signInCallback = login;
        if(!FB.IsLoggedIn) {
            
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            // Requests the public_profile and email read permissions. HandleResult receives the
            // outcome.
            FB.LogInWithReadPermissions(permissions, HandleResult);
        }
		else
		{
			if( signInCallback != null )
			{
				signInCallback( new AccountControl.SignInResult( true, false, AccessToken.CurrentAccessToken.TokenString ));
				signInCallback = null;
			}
		}
    }
    
    /// <summary>
    /// Each branch calls the stored callback at most once and then clears it, so a repeated result
    /// finds nothing to call. A null result or a non-empty Error reports (false, false). Cancelled
    /// reports (false, true). A non-empty RawResult reports success with the current token.
    /// Anything else reports failure.
    /// </summary>
    protected void HandleResult(IResult result) {
        if (result == null) {
            if( signInCallback != null )
            {
                signInCallback( new AccountControl.SignInResult( false, false ));
                signInCallback = null;
            }
            
            return;
        }
        if (!String.IsNullOrEmpty(result.Error)) {
            if( signInCallback != null )
            {
                signInCallback( new AccountControl.SignInResult( false, false ));
                signInCallback = null;
            }
        }
        else if (result.Cancelled) {
            if( signInCallback != null )
            {
                signInCallback( new AccountControl.SignInResult( false, true ));
                signInCallback = null;
            }
        }
        else if (!String.IsNullOrEmpty(result.RawResult)) {
            if( signInCallback != null )
            {
                signInCallback( new AccountControl.SignInResult( true, false, AccessToken.CurrentAccessToken.TokenString ));
                signInCallback = null;
            }
        }
        else {
            if( signInCallback != null )
            {
                signInCallback( new AccountControl.SignInResult( false, false ));
                signInCallback = null;
            }
        }
    }

    public static void RequstSignOut(){
        Instance.SignOut();
    }

    public void SignOut() {
        FB.LogOut();
    }

    public static string RequestGetUserUniqueID() {
        return Instance.GetUserUniqueID();
    }

    /// <summary>
    /// Returns null, not an empty string, when logged out.
    /// </summary>
    public string GetUserUniqueID() {
        string id = null;
        if(IsSignIn) {
            id = AccessToken.CurrentAccessToken.UserId;
        }
        return id;
    }
    public static string RequestGetToken() {
        return Instance.GetToken();
    }
    
    public string GetToken() {
        string token = null;
        if(IsSignIn) {
            token = AccessToken.CurrentAccessToken.TokenString;
        }
        return token;
    }

    public static bool RequstIsSignIn() {
        return Instance.IsSignIn;
    }

    public bool IsSignIn {
        get { 
            return FB.IsLoggedIn;
        }
    }
}
}
