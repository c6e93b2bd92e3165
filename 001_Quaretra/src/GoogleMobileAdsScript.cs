using UnityEngine;

/// <summary>
/// Holds a placeholder string that has to be replaced before real ads can use it.
/// </summary>
public static class GoogleMobileAdsScript
{
  /// <summary>
  /// GoogleMobileAds APP Id : iOS version
  /// </summary>
  public static readonly string GoogleMobileAdsIOSAppId = "YOUR_ADMOB_IOS_APP_ID";
}
