/*
 * Holds a global streaming-asset switch, on by default and writable at runtime because it is not
 * const.
 */
namespace Quaretra
{
using UnityEngine;


public static class LocalConfig
{
  //----------------------------------------------------------
  // const
  //----------------------------------------------------------

  /// <summary>
  /// ストリーミングアセットを使用するかどうか
  /// </summary>
  public static bool ENABLE_STREAMING_MODE = true;
}

}
