// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (no Unity here): the scripts' base classes,
// with component lookup, the enabled flag, coroutines and Invoke, driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        // The GameObject being given a new component; picked up by the constructor so that field initializers and
        // constructors already see their GameObject, as in the engine.
        [ThreadStatic] static GameObject s_Constructing;

        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public Component()
        {
            m_GameObject = s_Constructing;
            s_Constructing = null;
        }

        internal static Component Create(Type type, GameObject owner)
        {
            s_Constructing = owner;
            try
            {
                Component component = (Component)Activator.CreateInstance(type, true);
                component.m_GameObject = owner;
                return component;
            }
            finally
            {
                s_Constructing = null;
            }
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }
        // Not Unity API: the studio framework's CachedGameObject, read on RectTransform, Text, views and buttons alike.
        public GameObject CachedGameObject { get { return m_GameObject; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if ((object)m_GameObject != null)
                m_GameObject.name = value;
            else
                base.SetName(value);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren(includeInactive, result); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        // OnEnable has run and OnDisable has not yet.
        internal bool m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && (object)m_GameObject != null && !m_GameObject.m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }

    /// <summary>
    /// Only one-shot Invoke is offered here. Unity's MonoBehaviour also has InvokeRepeating,
    /// CancelInvoke and IsInvoking.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal Action m_UpdateCall;
        internal Action m_LateUpdateCall;
        internal bool m_CallsResolved;

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            return StartCoroutineManaged(routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object routine = EngineLoop.CallByName(this, methodName, value, true);
            if (!(routine is IEnumerator enumerator))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutineManaged(enumerator, methodName);
        }

        Coroutine StartCoroutineManaged(IEnumerator routine, string methodName)
        {
            if ((object)m_GameObject == null || m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { CoroutineScheduler.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { CoroutineScheduler.Stop(this, routine); }
        public void StopCoroutine(string methodName) { CoroutineScheduler.Stop(this, methodName); }
        public void StopAllCoroutines() { CoroutineScheduler.StopAll(this); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { InvokeScheduler.Add(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Pending Invoke calls, run by the frame loop after Update.</summary>
    static class InvokeScheduler
    {
        sealed class Entry
        {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public bool cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string methodName, float time)
        {
            s_Entries.Add(new Entry { target = target, methodName = methodName, time = Time.time + time });
        }

        public static void Cancel(MonoBehaviour target)
        {
            foreach (Entry e in s_Entries)
                if (ReferenceEquals(e.target, target))
                    e.cancelled = true;
        }

        public static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.cancelled || e.time > Time.time)
                    continue;
                e.cancelled = true;
                if (!e.target.m_Destroyed && e.target.m_GameObject.activeInHierarchy)
                    EngineLoop.CallByName(e.target, e.methodName, null, false);
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }

        public static void Clear() { s_Entries.Clear(); }
    }
}
