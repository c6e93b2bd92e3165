namespace Quaretra {
using UnityEngine;
using Firebase.Messaging;

public class FCM
{
  public FCM ()
  {}

  /// <summary>
  /// Empty; no messaging setup happens here.
  /// </summary>
  public static void Open()
  {
  }
}

}
