/*
 * Runs only on the first Awake of any instance. It installs the Android API binding, then forwards
 * scene load, unload and active-scene events and scene queries to UnityDependency, wrapping each
 * Scene as a SceneCompat.
 */
using UnityEngine;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
public sealed class TapjoyUnityInit : MonoBehaviour
{
    private static bool initialized = false;
    void Awake()
    {
        // The static flag keeps later instances from subscribing the scene handlers a second time.
        if (initialized) return;
        initialized = true;
        
        ApiBindingAndroid.Install();

        SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
        SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
        SceneManager.sceneUnloaded += scene => UnityDependency.OnSceneUnloaded(Wrap(scene));

        UnityDependency.sceneCount = () => SceneManager.sceneCount;
        UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
        UnityDependency.GetSceneAt = index => Wrap(SceneManager.GetSceneAt(index));
        UnityDependency.ToJson = JsonUtility.ToJson;
    }

    static private SceneCompat Wrap(Scene scene) {
        return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
    }
};

}
