/// <summary>
/// UnityEngine.MonoBehaviourを継承しているSingletonパターンのクラス
/// </summary>
namespace Quaretra
{
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
  private static T instance;

  /// <summary>
  /// Lazily finds an active object of type T with FindObjectOfType and caches it; logs an error and
  /// returns null when none exists.
  /// </summary>
  public static T Instance
  {
    get
    {
      if(instance == null)
      {
        System.Type t = typeof(T);

        instance = (T)FindObjectOfType (t);
        if (instance == null)
        {
          Debug.LogError ("Missing GameObject " + t + "!!");
        }
      }
      return instance;
    }
  }

  protected virtual void Awake()
  {
    // Check if another instance already exists
    if (this != Instance)
    {
      // A second copy is destroyed so only the cached instance survives scene loads.
      Destroy (gameObject);
      return;
    }

    // Make Manager persist
    DontDestroyOnLoad (gameObject);
  }
}

}
