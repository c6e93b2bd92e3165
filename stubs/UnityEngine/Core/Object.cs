// Stand-in for the Unity engine's Object and ScriptableObject (no Unity here): names, instance ids, Destroy,
// Instantiate, the find calls, and the engine's rule that a destroyed object equals null and tests false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_LastInstanceID;
        int m_InstanceID = Interlocked.Increment(ref s_LastInstanceID);
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public int GetInstanceID() { return m_InstanceID; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, (Object)other);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }
        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }

        // A null reference and a destroyed object are equal; two live references compare by identity.
        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
                return true;
            if (rhsNull)
                return lhs.m_Destroyed;
            if (lhsNull)
                return rhs.m_Destroyed;
            return ReferenceEquals(lhs, rhs);
        }

        // ---- destroy ----

        /// <summary>Destroys the object after the current frame's update (or after t seconds).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so assets are destroyed whatever it says;
        /// Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component component)
                go = component.m_GameObject;
            if ((object)go == null || go.m_Destroyed)
                return;
            if ((object)go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_SceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original) { return CloneObject(original, null, false, true); }
        public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, parent, false, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return CloneObject(original, parent, instantiateInWorldSpace, false); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object clone = CloneObject(original, parent, false, false);
            Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
            if ((object)t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        static Object CloneObject(Object original, Transform parent, bool worldSpace, bool keepWorldPose)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject;
            if ((object)sourceGo == null && original is Component sourceComponent)
                sourceGo = sourceComponent.m_GameObject;

            // Assets (ScriptableObject, skins, textures...) are copied field by field.
            if ((object)sourceGo == null)
                return GameObjectCloner.CloneAsset(original);

            GameObjectCloner.Clone(sourceGo, parent, worldSpace, keepWorldPose, out Dictionary<Object, Object> map);
            return map[original];
        }

        // A copy made by MemberwiseClone gets its own id and is alive.
        internal void ResetIdentity()
        {
            m_InstanceID = Interlocked.Increment(ref s_LastInstanceID);
            m_Destroyed = false;
        }

        // ---- find ----

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>Objects of the type on active GameObjects; the array's element type is the given type.</summary>
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindObjects(type, false); }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])EngineLoop.FindObjects(typeof(T), false); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.SendMessage(so, "Awake");
            EngineLoop.SendMessage(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    /// <summary>
    /// The copying behind Instantiate. A GameObject is copied with its children and components; the components' fields
    /// are copied (the game's scripts: only their serialized fields, as in the engine), references to objects inside
    /// the copied hierarchy point at their copies, and nested serializable data (arrays, lists, [Serializable] and the
    /// engine's own classes) is copied too; other references are shared. Event listeners are not copied.
    /// </summary>
    static class GameObjectCloner
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object CloneAsset(Object original)
        {
            var map = new Dictionary<Object, Object>();
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
            copy.ResetIdentity();
            map[original] = copy;
            CopyAllFields(original, copy, typeof(Object), map, copies);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static GameObject Clone(GameObject source, Transform parent, bool worldSpace, bool keepWorldPose, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();

            // The copy is built inactive so that no callback runs before every field is in place.
            GameObject root = CopyTree(source, null, map, pairs);
            root.name = source.name + "(Clone)";

            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map, copies);

            Transform rootTransform = root.m_Transform;
            if (keepWorldPose || worldSpace)
            {
                rootTransform.localPosition = source.m_Transform.position;
                rootTransform.localRotation = source.m_Transform.rotation;
            }
            if ((object)parent != null)
                rootTransform.SetParent(parent, worldSpace);

            root.SetActive(source.m_ActiveSelf);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            bool rect = source.m_Transform is RectTransform;
            GameObject copy = new GameObject(source.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            // A child keeps its own active flag; the root is activated by the caller at the end.
            copy.m_ActiveSelf = (object)parent == null ? false : source.m_ActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            copy.m_Transform.CopyPoseFrom(source.m_Transform);
            if ((object)parent != null)
            {
                copy.m_Transform.m_Parent = parent;
                parent.m_Children.Add(copy.m_Transform);
            }

            foreach (Component component in source.m_Components.ToArray())
            {
                if (component is Transform || component.m_Destroyed)
                    continue;
                Component c = Component.Create(component.GetType(), copy);
                if (component is Behaviour b)
                    ((Behaviour)c).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(c);
                map[component] = c;
                pairs.Add(new KeyValuePair<Component, Component>(component, c));
            }
            foreach (Transform child in source.m_Transform.m_Children.ToArray())
                CopyTree(child.m_GameObject, copy.m_Transform, map, pairs);
            // The components join the engine only now; the activation at the end wakes them.
            foreach (Component c in copy.m_Components)
                EngineLoop.Register(c);
            return copy;
        }

        static bool IsEngineType(Type type) { return type.Assembly == typeof(Object).Assembly; }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            for (Type type = source.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
            {
                bool engineType = IsEngineType(type);
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                {
                    if (field.IsLiteral || (!engineType && !IsSerialized(field)))
                        continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map, copies));
                }
            }
        }

        static void CopyAllFields(object source, object target, Type stopAt, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            for (Type type = source.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                    if (!field.IsLiteral)
                        field.SetValue(target, CopyValue(field.GetValue(source), map, copies));
        }

        static bool IsEngineBase(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || type == typeof(Object);
        }

        // The engine's rule: public or [SerializeField], not [NonSerialized]/readonly, of a type it can keep.
        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsNotSerialized)
                return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                return false;
            Type t = field.FieldType;
            // Any struct and any array passes this test in this stub. Unity serializes only
            // primitives, enums, its own value types and structs marked [Serializable], and it
            // skips multidimensional arrays. So a field that Unity would leave at its default in
            // the clone gets copied here.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || t.IsArray || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return true;
            return IsCopiedClass(t);
        }

        // Data classes that a copy gets its own instance of: the engine's and the game's [Serializable] ones.
        static bool IsCopiedClass(Type t)
        {
            if (!t.IsClass || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t) || t == typeof(string))
                return false;
            if (IsEngineType(t))
                return !typeof(YieldInstruction).IsAssignableFrom(t) && !typeof(IEnumerator).IsAssignableFrom(t) && !typeof(IDisposable).IsAssignableFrom(t);
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            if (value == null)
                return null;
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            // The clone keeps the source's sharing: a data object reached through two fields, or
            // through a cycle, gets one copy. Unity's plain serialization, without
            // [SerializeReference], writes each reference inline, so after Instantiate such fields
            // point at separate copies.
            if (copies.TryGetValue(value, out object done))
                return done;
            // The copy is a new instance made by the parameterless constructor and is not filled
            // from the source, so no listener comes across, persistent ones included. Unity's
            // Instantiate keeps the persistent listeners, because they are serialized data.
            if (value is Events.UnityEventBase)
                return copies[value] = Activator.CreateInstance(type);
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                copies[value] = copy;
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(copy.GetValue(i), map, copies), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                copies[value] = list;
                foreach (object element in (IList)value)
                    list.Add(CopyValue(element, map, copies));
                return list;
            }
            if (IsCopiedClass(type))
            {
                object copy = s_MemberwiseClone.Invoke(value, null);
                copies[value] = copy;
                CopyAllFields(value, copy, typeof(object), map, copies);
                return copy;
            }
            return value;
        }
    }
}
