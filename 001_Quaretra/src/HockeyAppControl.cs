/*
 * Offers static Open and Close methods whose bodies are empty, so calling either has no effect.
 */
namespace Quaretra
{
using UnityEngine;

// HockeyAppをクラス化して整理
public static class HockeyAppControl
{
  //----------------------------------------------------------
  // function
  //----------------------------------------------------------
  public static void Open()
  {
  }

  public static void Close()
  {
  }
}

}
