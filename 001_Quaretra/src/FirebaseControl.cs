using UnityEngine;

public class FirebaseControl
{
  public FirebaseControl ()
  {}

  /// <summary>
  /// Empty, like the tracking methods below; none of them sends data to Firebase.
  /// </summary>
  public static void CheckAppOpenByNotification()
  {
  }

  /// <summary>
  /// Purchase
  /// </summary>
  /// <param name="productID">Product identifier.</param>
  /// <param name="productName">Product name.</param>
  /// <param name="price">Price.</param>
  /// <param name="quantity">Quantity.</param>
  /// <param name="currency">Currency.</param>
  public static void Purchase(string productID, string productName, double price, int quantity, string currency)
  {
  }

  /// <summary>
  /// ゲーム開始通知。
  /// </summary>
  public static void StartSession()
  {
    // 仕様書に記されている内容では、CustomUserPropertyをセットする内容が無いから何もしなくてよい。
  }

  /// <summary>
  /// ゲーム終了通知。
  /// </summary>
  public static void EndSession()
  {
    // 仕様書に記されている内容では、CustomUserPropertyをセットする内容が無いから何もしなくてよい。
  }

  /// <summary>
  /// Sets the targeting data.
  /// </summary>
  /// <param name="userGroup">User group.</param>
  /// <param name="userData">User data.</param>
  public static void SetTargetingData(string userGroup, int userData)
  {
  }

  public static void SetUserID(string userID)
  {
  }

  public static void SendFCMToken(bool isForced = false)
  {
  }

  /// <summary>
  /// Fcms the initialize.
  /// </summary>
  public static void Initialize()
  {
    // 駆動しないと内部でIDがまわらない
    Quaretra.NotificationControl.Open();
  }
}
