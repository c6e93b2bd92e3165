// Stand-in for the Unity engine's UI layout and scrolling (no Unity here): ScrollRect, ContentSizeFitter, LayoutElement,
// LayoutGroup and GridLayoutGroup. They keep their settings; there is no automatic layout pass. ContentSizeFitter resizes
// its rect when told to (SetLayoutHorizontal/Vertical), from the preferred sizes of the text, image or layout element
// beside it. ScrollRect positions follow its content's anchored position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2,
        }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;

        public virtual void SetLayoutHorizontal() => Fit(0, horizontalFit);
        public virtual void SetLayoutVertical() => Fit(1, verticalFit);

        void Fit(int axis, FitMode mode)
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (mode == FitMode.Unconstrained || rt == null)
                return;
            float size = mode == FitMode.MinSize ? MinSize(axis) : PreferredSize(axis);
            Vector2 sizeDelta = rt.sizeDelta;
            // Writes the size straight into sizeDelta, which equals the rect's size only when its
            // anchors meet on this axis. Unity's fitter sets the size with
            // SetSizeWithCurrentAnchors, so stretched anchors come out differently here.
            sizeDelta[axis] = size;
            rt.sizeDelta = sizeDelta;
        }

        float MinSize(int axis)
        {
            LayoutElement element = GetComponent<LayoutElement>();
            if (element != null && element.enabled && !element.ignoreLayout)
            {
                float min = axis == 0 ? element.minWidth : element.minHeight;
                if (min >= 0f)
                    return min;
            }
            return 0f;
        }

        // As the engine: the largest preferred size among the layout elements on this object, and at least the minimum.
        float PreferredSize(int axis)
        {
            // Only a Text, an Image and a LayoutElement on this object count here. In Unity every
            // layout element component feeds the preferred size, including a layout group, which
            // this stub's LayoutGroup does not provide.
            float size = MinSize(axis);
            Text text = GetComponent<Text>();
            if (text != null && text.enabled)
                size = Math.Max(size, axis == 0 ? text.preferredWidth : text.preferredHeight);
            Image image = GetComponent<Image>();
            if (image != null && image.enabled)
                size = Math.Max(size, axis == 0 ? image.preferredWidth : image.preferredHeight);
            LayoutElement element = GetComponent<LayoutElement>();
            if (element != null && element.enabled && !element.ignoreLayout)
            {
                float preferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                if (preferred >= 0f)
                    size = Math.Max(MinSize(axis), preferred);
            }
            return size;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        int m_ConstraintCount = 2;
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null)
                    m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null)
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        RectTransform ViewRect => viewport != null ? viewport : GetComponent<RectTransform>();

        // How far the content can move along an axis: its size beyond the view's.
        float ScrollExtent(int axis)
        {
            RectTransform view = ViewRect;
            if (content == null || view == null)
                return 0f;
            float contentSize = axis == 0 ? content.rect.width : content.rect.height;
            float viewSize = axis == 0 ? view.rect.width : view.rect.height;
            return Math.Max(0f, contentSize - viewSize);
        }

        // The content is taken as anchored at the view's top left: x = 0 shows the left end, y = 0 shows the top.
        float GetNormalizedPosition(int axis)
        {
            float extent = ScrollExtent(axis);
            // When the content fits inside the view, this stub returns the last value set,
            // starting at (0, 1). Unity instead returns 1 or 0, depending on whether the view's
            // lower edge lies beyond the content's.
            if (extent <= 0f)
                return m_NormalizedPosition[axis];
            Vector2 position = content.anchoredPosition;
            return axis == 0 ? -position.x / extent : 1f - position.y / extent;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            float extent = ScrollExtent(axis);
            float old = GetNormalizedPosition(axis);
            // Velocity is left as it is here, whereas Unity's ScrollRect zeroes the velocity on
            // the axis being set.
            m_NormalizedPosition[axis] = value;
            if (content != null && extent > 0f)
            {
                Vector2 position = content.anchoredPosition;
                position[axis] = axis == 0 ? -value * extent : (1f - value) * extent;
                content.anchoredPosition = position;
            }
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null)
                bar.SetValueWithoutNotify(value);
            // The event fires at once from the setter here; Unity's ScrollRect raises
            // onValueChanged from its LateUpdate, after the content has moved.
            if (old != value)
                onValueChanged.Invoke(normalizedPosition);
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        void SetHorizontalNormalizedPosition(float value) => SetNormalizedPosition(value, 0);
        void SetVerticalNormalizedPosition(float value) => SetNormalizedPosition(value, 1);

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }
    }
}
