/*
 * Singleton that keeps the last received URL string until Clear; Awake records its GameObject name
 * so other code can find it with GameObject.Find.
 */
namespace Quaretra
{
using UnityEngine;

public class URLSchemeReceiver : SingletonMonoBehaviour<URLSchemeReceiver>
{
  public static string GetGameObjectName()
  {
    return gameObjectName;
  }

  public static string gameObjectName = string.Empty;

  public string received;

  protected override void Awake()
  {
    base.Awake();
    gameObjectName = this.gameObject.name;
  }

  public void Receive(string url)
  {
    received = url;
  }

  public void Clear()
  {
    received = null;
  }
}

}
