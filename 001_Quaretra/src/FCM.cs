/*
 * Declares FCM, whose constructor and static Open method both do nothing.
 */
namespace Quaretra {
using UnityEngine;

public class FCM
{
  public FCM ()
  {}

  public static void Open()
  {
  }
}

}
