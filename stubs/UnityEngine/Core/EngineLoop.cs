// Stand-in for the Unity engine's player loop (no Unity here): the host calls EngineLoop.RunFrame to run one frame
// (scene loads, Start, Update, Invoke, coroutines, LateUpdate, end of frame, destroys) and EngineLoop.Reset to start
// over. It also holds the object registry and calls the scripts' messages (Awake, OnEnable, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>True once Application.Quit was called (the host ends its loop).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every URL given to Application.OpenURL, in order (nothing is opened).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        internal static List<GameObject> GameObjects { get { return s_GameObjects; } }

        /// <summary>
        /// Runs one frame: Time advances by deltaTime, pending scene loads finish, finished web requests raise their
        /// events, Start runs for new scripts, then Update, Invoke calls, coroutines, LateUpdate, the destroy queue,
        /// end-of-frame coroutines and the destroy queue again. An exception in a script is logged and the frame goes on.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            // No FixedUpdate or rendering step runs in this frame. Unity's player loop can call
            // FixedUpdate one or more times before Update.
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManager.ProcessPending();
            Networking.UnityWebRequest.PollAll();

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Destroyed && !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    object result = SendMessage(mb, "Start");
                    if (result is IEnumerator routine && mb.isActiveAndEnabled)
                        mb.StartCoroutine(routine);
                }
            }

            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled)
                {
                    ResolveCalls(mb);
                    if (mb.m_UpdateCall != null)
                        Call(mb.m_UpdateCall, mb);
                }
            }

            InvokeScheduler.Run();
            CoroutineScheduler.RunUpdatePhase();

            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled && mb.m_LateUpdateCall != null)
                    Call(mb.m_LateUpdateCall, mb);
            }

            ProcessDestroyQueue();
            CoroutineScheduler.RunEndOfFramePhase();
            ProcessDestroyQueue();

            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
        }

        /// <summary>
        /// Destroys every object (their OnDisable/OnDestroy run) and clears the engine state: scenes, coroutines, Time,
        /// Input, Screen, the settings read from the environment, OpenedUrls, QuitRequested, running web requests.
        /// PlayerPrefs reloads from its file.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            CoroutineScheduler.Clear();
            InvokeScheduler.Clear();
            Networking.UnityWebRequest.AbortAll();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            QuitRequested = false;
            OpenedUrls.Clear();
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts, as the player does when the app goes to the background.</summary>
        public static void SetApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus(focus) to the scripts.</summary>
        public static void SetApplicationFocus(bool focus) { SendToAll("OnApplicationFocus", focus); }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                    SendMessage(mb, message, arg);
        }

        // ---- registry and life cycle ----

        internal static void Register(GameObject go) { s_GameObjects.Add(go); }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour mb)
                s_Behaviours.Add(mb);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component.m_GameObject.activeInHierarchy)
                Wake(component);
        }

        static void Wake(Component component)
        {
            if (component.m_Destroyed)
                return;
            if (!component.m_Awoken)
            {
                component.m_Awoken = true;
                if (component is MonoBehaviour)
                    SendMessage(component, "Awake");
            }
            if (component is Behaviour b && b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                if (b is MonoBehaviour)
                    SendMessage(b, "OnEnable");
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.m_EnableCalled)
                return;
            b.m_EnableCalled = false;
            if (b is MonoBehaviour)
                SendMessage(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || (object)b.m_GameObject == null || !b.m_Awoken || !b.m_GameObject.activeInHierarchy)
                return;
            if (b.m_Enabled)
                Wake(b);
            else
                Disable(b);
        }

        /// <summary>The object's activeInHierarchy changed: wake or disable its subtree.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            var tree = new List<GameObject>();
            CollectSubtree(go, tree, true);
            foreach (GameObject g in tree)
            {
                if (g.m_Destroyed)
                    continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (active)
                    {
                        if (!g.activeInHierarchy)
                            break;
                        Wake(c);
                    }
                    else
                    {
                        if (c is Behaviour b)
                            Disable(b);
                        if (c is MonoBehaviour mb)
                            CoroutineScheduler.StopAll(mb);
                    }
                }
            }
        }

        static void CollectSubtree(GameObject go, List<GameObject> result, bool activeOnly)
        {
            result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (!activeOnly || child.m_GameObject.m_ActiveSelf)
                    CollectSubtree(child.m_GameObject, result, activeOnly);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void ProcessDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0)
                return;
            float now = Time.time;
            var due = s_DestroyQueue.FindAll(e => e.Value <= now);
            s_DestroyQueue.RemoveAll(e => e.Value <= now);
            foreach (var entry in due)
                DestroyNow(entry.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component component)
                DestroyComponent(component, true);
            else
                obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
                ActivationChanged(go, false);
            var tree = new List<GameObject>();
            CollectSubtree(go, tree, false);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    DestroyComponent(c, false);
            Transform parent = go.m_Transform.m_Parent;
            if ((object)parent != null)
                parent.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in tree)
                g.m_Destroyed = true;
        }

        static void DestroyComponent(Component c, bool detach)
        {
            if (c.m_Destroyed)
                return;
            if (c is Behaviour b)
                Disable(b);
            if (c is MonoBehaviour mb)
            {
                CoroutineScheduler.StopAll(mb);
                InvokeScheduler.Cancel(mb);
                if (mb.m_Awoken)
                    SendMessage(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
            if (detach)
                c.m_GameObject.m_Components.Remove(c);
        }

        // ---- find ----

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c))
                        result.Add(c);
            }
            Array array = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), result.Count);
            for (int i = 0; i < result.Count; i++)
                array.SetValue(result[i], i);
            return (Object[])array;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls the script's message method (any access level) if it has one; exceptions are logged.</summary>
        internal static object SendMessage(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null)
                return null;
            return Invoke(m, target, arg == null ? null : new[] { arg });
        }

        /// <summary>Calls a method by name for Invoke and StartCoroutine(string).</summary>
        internal static object CallByName(MonoBehaviour target, string name, object arg, bool wantResult)
        {
            MethodInfo m = (arg != null ? FindMethod(target.GetType(), name, 1) : null) ?? FindMethod(target.GetType(), name, 0);
            if (m == null)
            {
                if (!wantResult)
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(m, target, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }

        static void ResolveCalls(MonoBehaviour mb)
        {
            if (mb.m_CallsResolved)
                return;
            mb.m_CallsResolved = true;
            mb.m_UpdateCall = MakeCall(mb, "Update");
            mb.m_LateUpdateCall = MakeCall(mb, "LateUpdate");
        }

        static Action MakeCall(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null)
                return null;
            if (m.ReturnType == typeof(void))
                return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
            return () => Invoke(m, mb, null);
        }

        static void Call(Action action, Object context)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
            }
        }

        /// <summary>Calls an event handler; an exception is logged, as the engine does.</summary>
        internal static void Call<T>(Action<T> handler, T arg)
        {
            try
            {
                handler(arg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Raises every handler of an event one by one; an exception is logged and the others still run.</summary>
        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
                return;
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
