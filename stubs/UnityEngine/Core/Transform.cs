// Stand-in for the Unity engine's Transform and RectTransform (no Unity here): the parent/child hierarchy, local and
// world position/rotation/scale, sibling order, Find by path, and the UI rectangle layout values. Draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        // ---- local pose ----

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        // ---- world pose ----

        public Vector3 position
        {
            get { return (object)m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Inverse(m_LocalRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        }

        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        static float Divide(float value, float scale) { return scale == 0f ? 0f : value / scale; }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.m_Destroyed)
                p = null;
            if (ReferenceEquals(p, m_Parent))
                return;
            if ((object)p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to one of its own children.");
                return;
            }

            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            int sceneHandle = root.m_GameObject.m_SceneHandle;
            bool wasActive = m_GameObject.activeInHierarchy;

            if ((object)m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if ((object)p != null)
                p.m_Children.Add(this);
            else
                m_GameObject.m_SceneHandle = sceneHandle;

            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = (object)p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                position = worldPosition;
            }

            bool isActive = m_GameObject.activeInHierarchy;
            if (wasActive != isActive)
                EngineLoop.ActivationChanged(m_GameObject, isActive);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
                if (ReferenceEquals(t, parent))
                    return true;
            return false;
        }

        /// <summary>Finds a descendant by a relative path of child names ("A/B/C"), active or not.</summary>
        public Transform Find(string n)
        {
            if (n == null)
                return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                    return null;
                current = next;
            }
            return current;
        }

        List<Transform> Siblings { get { return (object)m_Parent != null ? m_Parent.m_Children : null; } }

        public int GetSiblingIndex()
        {
            if (Siblings != null)
                return Siblings.IndexOf(this);
            // Root objects are counted here in the engine loop's order across every scene, whereas
            // Unity counts only the roots of the object's own scene.
            int index = 0;
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (ReferenceEquals(go, m_GameObject))
                    return index;
                if ((object)go.m_Transform.m_Parent == null)
                    index++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            // A root object keeps its place here, whereas Unity reorders it among the root objects
            // of its scene.
            if (siblings == null)
                return;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        // ---- engine side ----

        internal virtual void CopyPoseFrom(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }

        // Adding a RectTransform to an object with a plain Transform replaces it in place, as in the engine.
        internal RectTransform ToRectTransform()
        {
            if (this is RectTransform rect)
                return rect;
            GameObject go = m_GameObject;
            rect = (RectTransform)Create(typeof(RectTransform), go);
            rect.m_Parent = m_Parent;
            if ((object)m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rect;
            rect.m_Children.AddRange(m_Children);
            foreach (Transform child in m_Children)
                child.m_Parent = rect;
            m_Children.Clear();
            rect.m_LocalRotation = m_LocalRotation;
            rect.m_LocalScale = m_LocalScale;
            go.m_Components[go.m_Components.IndexOf(this)] = rect;
            go.m_Transform = rect;
            rect.SetLocalPosition(m_LocalPosition);
            m_Destroyed = true;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        float m_PositionZ;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_PositionZ); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_PositionZ = value.z; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>The rectangle in local space: the parent's size between the anchors plus sizeDelta, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size(ParentRect());
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Rect ParentRect()
        {
            // Under a parent that is not a RectTransform, or under no parent, the parent rectangle
            // is zero-sized here, so rect is sizeDelta alone. In Unity, a root Canvas sets its
            // RectTransform to the screen size.
            return m_Parent is RectTransform parentRect ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
        }

        Vector2 Size(Rect parentRect)
        {
            Vector2 p = parentRect.size;
            return new Vector2(p.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, p.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        // localPosition = the anchor reference point in the parent's rectangle + anchoredPosition.
        Vector2 AnchorReference()
        {
            Rect parentRect = ParentRect();
            float x = parentRect.xMin + parentRect.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x);
            float y = parentRect.yMin + parentRect.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
            return new Vector2(x, y);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 reference = AnchorReference();
            return new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, m_PositionZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 reference = AnchorReference();
            m_AnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
            m_PositionZ = value.z;
        }

        internal override void CopyPoseFrom(Transform source)
        {
            base.CopyPoseFrom(source);
            if (source is RectTransform other)
            {
                m_AnchorMin = other.m_AnchorMin;
                m_AnchorMax = other.m_AnchorMax;
                m_AnchoredPosition = other.m_AnchoredPosition;
                m_SizeDelta = other.m_SizeDelta;
                m_Pivot = other.m_Pivot;
                m_PositionZ = other.m_PositionZ;
            }
        }
    }
}
