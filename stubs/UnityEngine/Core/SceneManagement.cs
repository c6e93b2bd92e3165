// Stand-in for the Unity engine's SceneManager, Scene and LoadSceneMode (no Unity here): scenes have no content. The
// first scene, "Application" (build index 0), is loaded at start. A load finishes at the start of a later frame: a
// single load destroys every object not kept by DontDestroyOnLoad, then sceneUnloaded, activeSceneChanged and
// sceneLoaded are raised. Build indices are given to scene names in the order they are first used.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal int handle { get { return m_Handle; } }

        SceneManager.SceneData Data { get { return SceneManager.GetData(m_Handle); } }

        public string name { get { return Data?.name; } }
        /// <summary>
        /// Unity gives the scene's asset path; this stub gives an empty string for any known scene.
        /// </summary>
        public string path { get { return Data == null ? null : ""; } }
        public int buildIndex { get { return Data?.buildIndex ?? -1; } }
        public bool isLoaded { get { return Data != null && Data.loaded; } }

        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.GameObjects)
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && go.m_SceneHandle == m_Handle)
                    roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene scene && Equals(scene); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
            public int requestFrame;
            public Scene unload;
            public bool isUnload;
        }

        const string FirstSceneName = "Application";

        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<string> s_BuildNames = new List<string>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static int s_LastHandle;
        static SceneData s_Active;
        static SceneData s_DontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static SceneData GetData(int handle)
        {
            return s_Scenes.TryGetValue(handle, out SceneData data) ? data : null;
        }

        internal static int ActiveHandle { get { return s_Active.handle; } }
        internal static int DontDestroyOnLoadHandle { get { return s_DontDestroyOnLoad.handle; } }

        static SceneData NewScene(string name, int buildIndex)
        {
            var data = new SceneData { handle = ++s_LastHandle, name = name, buildIndex = buildIndex, loaded = true };
            s_Scenes[data.handle] = data;
            return data;
        }

        static int BuildIndexOf(string name)
        {
            int index = s_BuildNames.IndexOf(name);
            if (index < 0)
            {
                s_BuildNames.Add(name);
                index = s_BuildNames.Count - 1;
            }
            return index;
        }

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_BuildNames.Count ? s_BuildNames[buildIndex] : null;
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_BuildNames.Clear();
            s_BuildNames.Add(FirstSceneName);
            s_DontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
            s_Active = NewScene(FirstSceneName, 0);
            s_Loaded.Add(s_Active);
        }

        public static int sceneCount { get { return s_Loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(s_Active.handle); }

        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index].handle); }

        static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in s_Loaded)
                if (data.name == name)
                    return new Scene(data.handle);
            return new Scene(0);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        /// <summary>
        /// An index with no known name loads a scene named "Scene" plus the index, whereas Unity
        /// rejects an index that is not in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex) ?? ("Scene" + sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            Queue(sceneName, mode, operation);
            return operation;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex) ?? ("Scene" + sceneBuildIndex), mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(NameOf(sceneBuildIndex)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = GetData(scene.handle);
            if (data == null || !s_Loaded.Contains(data) || s_Loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene or a scene that is not loaded is not supported.");
                return null;
            }
            var operation = new AsyncOperation();
            s_Pending.Add(new PendingLoad { isUnload = true, unload = scene, operation = operation, requestFrame = Time.frameCount });
            return operation;
        }

        static void Queue(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogError("Cannot load a scene without a name.");
                return;
            }
            // Any name is accepted here and gets the next free build index, whereas Unity refuses
            // to load a scene that is not in the build settings.
            BuildIndexOf(name);
            s_Pending.Add(new PendingLoad { name = name, mode = mode, operation = operation, requestFrame = Time.frameCount });
        }

        /// <summary>Finishes the loads asked for in an earlier frame, in order; a load held by allowSceneActivation waits at 0.9.</summary>
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                PendingLoad load = s_Pending[0];
                if (load.requestFrame >= Time.frameCount)
                    return;
                if (load.operation != null && !load.isUnload && !load.operation.allowSceneActivation)
                {
                    load.operation.progress = 0.9f;
                    return;
                }
                s_Pending.RemoveAt(0);
                if (load.isUnload)
                    Unload(GetData(load.unload.handle));
                else
                    Load(load.name, load.mode);
                load.operation?.SetDone();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            SceneData scene = NewScene(name, BuildIndexOf(name));
            if (mode == LoadSceneMode.Single)
            {
                Scene oldActive = GetActiveScene();
                SceneData[] olds = s_Loaded.ToArray();
                s_Loaded.Add(scene);
                s_Active = scene;
                foreach (SceneData old in olds)
                    Unload(old);
                EngineLoop.Raise(activeSceneChanged, oldActive, new Scene(scene.handle));
            }
            else
            {
                s_Loaded.Add(scene);
            }
            EngineLoop.Raise(sceneLoaded, new Scene(scene.handle), mode);
        }

        static void Unload(SceneData data)
        {
            if (data == null || !data.loaded)
                return;
            foreach (GameObject root in new Scene(data.handle).GetRootGameObjects())
                EngineLoop.DestroyNow(root);
            data.loaded = false;
            s_Loaded.Remove(data);
            if (s_Active == data && s_Loaded.Count > 0)
                s_Active = s_Loaded[0];
            EngineLoop.Raise(sceneUnloaded, new Scene(data.handle));
        }
    }
}
