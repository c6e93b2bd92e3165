/*
 * Starts third-party SDKs from Awake: checks Firebase dependencies asynchronously, starts Adjust
 * in production with logging suppressed, turns off Tapjoy debug output, sets up Repro, tags
 * Crashlytics with the account code and enables Repro push. Once Firebase reports its dependencies
 * available, messaging events are hooked so each new token is handed to Repro. Adjust attribution
 * changes go to ReproControl.SetAdSDKParameter.
 */
using UnityEngine;

using Quaretra;

using Firebase;
using Firebase.Extensions;
using Firebase.Messaging;

public class SdkInit : MonoBehaviour
{
  public SdkInit(){}

  void Awake()
  {
    ConfirmGooglePlayVersion();

    var appToken = "YOUR_ADJUST_APP_TOKEN";
    var environment = com.adjust.sdk.AdjustEnvironment.Production;
    var adjustConfig = new com.adjust.sdk.AdjustConfig(appToken, environment, true);
    adjustConfig.setLogLevel(com.adjust.sdk.AdjustLogLevel.Suppress);
    // Attribution reaching ReproControl is dropped until SetUserObjectId has accepted an id.
    adjustConfig.setAttributionChangedDelegate(attributionChangedDelegate, "Adjust");
    com.adjust.sdk.Adjust.start(adjustConfig);

    TapjoyUnity.Tapjoy.SetDebugEnabled(false);

    Repro.Setup("YOUR_REPRO_SDK_TOKEN");

    Fabric.Crashlytics.Crashlytics.SetUserIdentifier(LoginControl.AccountCode);

    Repro.EnablePushNotification();
  }

  private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
  {
    Repro.SetPushRegistrationID(token.Token);
  }

  private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
  {
  }

  void attributionChangedDelegate(com.adjust.sdk.AdjustAttribution a)
  {
    if(a == null) return;
    ReproControl.SetAdSDKParameter(a.network, a.campaign, a.adgroup, a.creative);
  }

  void ConfirmGooglePlayVersion()
  {
    // The continuation runs on the Unity main thread, so the handlers are registered there, after
    // Awake has already returned.
    FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
      var dependencyStatus = task.Result;
      if (dependencyStatus == Firebase.DependencyStatus.Available)
      {
        SetFirebaseMessaging();
      } else {
        // This shouldn't happen, but so we can keep track of it in Crashlytics
        // when trying to test a new version on Huawei devices. (if it happens)
        Fabric.Crashlytics.Crashlytics.RecordCustomException(
          "FirebaseDependenciesError",
          dependencyStatus.ToString(),
          UnityEngine.StackTraceUtility.ExtractStackTrace());
      }
    });
  }

  void SetFirebaseMessaging()
  {
    FirebaseMessaging.TokenReceived += OnTokenReceived;
    FirebaseMessaging.MessageReceived += OnMessageReceived;
  }
}
