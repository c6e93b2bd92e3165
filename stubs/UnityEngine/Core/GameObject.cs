// Stand-in for the Unity engine's GameObject (no Unity here): a named node holding components, with the active
// flags, component lookup and Find by name or by "/path". Draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // The scene of a root object; children belong to the scene of their root.
        internal int m_SceneHandle;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name ?? "";
            m_SceneHandle = SceneManagement.SceneManager.ActiveHandle;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = (Transform)Component.Create(rect ? typeof(RectTransform) : typeof(Transform), this);
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
            if (components != null)
                foreach (Type type in components)
                    AddComponent(type);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is kept here. Unity's layer setter rejects values outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag is a plain string compare. Unity
        /// rejects tags that are not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_Transform.root.m_GameObject.m_SceneHandle); } }

        // ---- active state ----

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
                EngineLoop.ActivationChanged(this, !was);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (componentType == typeof(Transform))
                return m_Transform;
            if (componentType == typeof(RectTransform))
                return m_Transform.ToRectTransform();

            // Only the first type named by each RequireComponent is added here. Unity also adds
            // the attribute's second and third types.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);

            Component component = Component.Create(componentType, this);
            m_Components.Add(component);
            EngineLoop.Register(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in m_Components)
                if (c is T found)
                    result.Add(found);
            return result.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_Components.FindAll(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(includeInactive, result, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(includeInactive, result, false);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(includeInactive, result, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var all = new List<Component>();
            Collect(includeInactive, all, false);
            return all.FindAll(type.IsInstanceOfType).ToArray();
        }

        // Depth first, this object first; inactive objects (and their children) only when asked.
        void Collect<T>(bool includeInactive, List<T> result, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            CollectFrom(this, includeInactive, result, firstOnly);
        }

        static bool CollectFrom<T>(GameObject go, bool includeInactive, List<T> result, bool firstOnly)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is T found)
                {
                    result.Add(found);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (!includeInactive && !child.m_GameObject.m_ActiveSelf)
                    continue;
                if (CollectFrom(child.m_GameObject, includeInactive, result, firstOnly))
                    return true;
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                    continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                    result.AddRange(t.m_GameObject.GetComponents<T>());
            return result.ToArray();
        }

        // ---- find ----

        /// <summary>
        /// Finds an active GameObject by name, or by path ("Parent/Child"; a leading '/' requires the first name to
        /// be a root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rooted = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (go.m_Destroyed || go.name != parts[0])
                    continue;
                if (rooted && (object)go.m_Transform.m_Parent != null)
                    continue;
                Transform found = parts.Length == 1 ? go.m_Transform : go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if ((object)found != null && found.m_GameObject.activeInHierarchy)
                    return found.m_GameObject;
            }
            return null;
        }
    }
}
