// Stand-in for the EnhancedScroller SDK's scroller component (no Unity here): a virtualized list that asks its
// IEnhancedScrollerDelegate for the cell count, sizes and views, keeps the active and recycled cell views, its scroll
// position (mirrored on ScrollRect.content) and the content size. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// Imitates EnhancedScroller's virtualized list with fewer features: the delegate sizes every
    /// cell once per reload, only the cells that overlap the view get views, and views are recycled
    /// per prefab. There is no looping, tweens are only immediate or linear, and nothing reads the
    /// snap or page settings.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum
        {
            Vertical,
            Horizontal
        }

        /// <summary>How a jump moves to its target: at once, or linearly over the tween time.</summary>
        public enum TweenType
        {
            /// <summary>
            /// Only these two values exist here, and every tween is linear; EnhancedScroller's
            /// TweenType also offers spring and many easing curves.
            /// </summary>
            immediate,
            linear
        }

        public ScrollDirectionEnum scrollDirection = ScrollDirectionEnum.Vertical;
        public float spacing;
        public RectOffset padding = new RectOffset();

        /// <summary>
        /// Nothing in this stub reads the snap or page fields, and it has no snapping switch. So
        /// the list never settles on a cell after a drag, as EnhancedScroller does when snapping is
        /// on.
        /// </summary>
        public float snapJumpToOffset;
        public float snapCellCenterOffset;
        public TweenType snapTweenType = TweenType.immediate;
        public float snapTweenTime;

        public float pageJumpToOffset;
        public float pageCellCenterOffset;
        public float pageTime;

        private ScrollRect scrollRect;
        private IEnhancedScrollerDelegate cellDelegate;
        private float scrollPosition;

        // Per data index: the size the delegate gave and the start of the cell within the content.
        private readonly List<float> cellSizes = new List<float>();
        private readonly List<float> cellOffsets = new List<float>();
        private float contentSize;

        private readonly List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> recycledCellViews = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOfCellView = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        private bool isTweening;
        private float tweenFrom;
        private float tweenTo;
        private float tweenTime;
        private float tweenElapsed;
        private Action tweenComplete;

        public IEnhancedScrollerDelegate Delegate
        {
            get { return cellDelegate; }
            set { cellDelegate = value; }
        }

        /// <summary>The scroller's ScrollRect; its content is created as a "Container" child when it has none.</summary>
        public ScrollRect ScrollRect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                    if (scrollRect == null)
                    {
                        scrollRect = gameObject.AddComponent<ScrollRect>();
                    }
                }
                if (scrollRect.content == null)
                {
                    GameObject container = new GameObject("Container", typeof(RectTransform));
                    RectTransform content = (RectTransform)container.transform;
                    content.SetParent(transform, false);
                    if (scrollDirection == ScrollDirectionEnum.Vertical)
                    {
                        content.anchorMin = new Vector2(0f, 1f);
                        content.anchorMax = new Vector2(1f, 1f);
                        content.pivot = new Vector2(0.5f, 1f);
                        content.sizeDelta = new Vector2(0f, contentSize);
                    }
                    else
                    {
                        content.anchorMin = new Vector2(0f, 0f);
                        content.anchorMax = new Vector2(0f, 1f);
                        content.pivot = new Vector2(0f, 0.5f);
                        content.sizeDelta = new Vector2(contentSize, 0f);
                    }
                    content.anchoredPosition = Vector2.zero;
                    scrollRect.content = content;
                    scrollRect.vertical = scrollDirection == ScrollDirectionEnum.Vertical;
                    scrollRect.horizontal = scrollDirection == ScrollDirectionEnum.Horizontal;
                }
                return scrollRect;
            }
        }

        /// <summary>Size of the visible area along the scroll direction.</summary>
        public float ScrollRectSize
        {
            get
            {
                ScrollRect rect = ScrollRect;
                RectTransform view = rect.viewport != null ? rect.viewport : rect.transform as RectTransform;
                if (view == null)
                {
                    return 0f;
                }
                return scrollDirection == ScrollDirectionEnum.Vertical ? view.rect.height : view.rect.width;
            }
        }

        /// <summary>How far the content can scroll: its size beyond the visible area.</summary>
        public float ScrollSize
        {
            get { return Mathf.Max(0f, contentSize - ScrollRectSize); }
        }

        public int NumberOfCells
        {
            get { return (cellDelegate != null) ? cellDelegate.GetNumberOfCells(this) : 0; }
        }

        /// <summary>
        /// Distance scrolled from the start (top or left). Setting it clamps it to the content, moves the content and
        /// brings the cell views of the cells now in view.
        /// </summary>
        public float ScrollPosition
        {
            get { return scrollPosition; }
            set
            {
                scrollPosition = Mathf.Clamp(value, 0f, ScrollSize);
                ApplyContentPosition();
                RefreshActive();
            }
        }

        /// <summary>
        /// Recycles every active cell view, asks the delegate again for the count and sizes, then for the views of the
        /// cells in view at the given scroll position.
        /// </summary>
        public void ReloadData(float scrollPosition = 0f)
        {
            // The argument is an absolute distance here, clamped by the ScrollPosition setter.
            // EnhancedScroller's ReloadData takes a 0..1 factor of the scroll size instead, so
            // ReloadData(0.5f) moves half a unit here rather than halfway down.
            isTweening = false;

            for (int i = activeCellViews.Count - 1; i >= 0; --i)
            {
                Recycle(activeCellViews[i]);
            }
            activeCellViews.Clear();

            cellSizes.Clear();
            cellOffsets.Clear();

            int count = NumberOfCells;
            bool vertical = scrollDirection == ScrollDirectionEnum.Vertical;
            float offset = vertical ? padding.top : padding.left;
            for (int i = 0; i < count; ++i)
            {
                float size = cellDelegate.GetCellViewSize(this, i);
                cellOffsets.Add(offset);
                cellSizes.Add(size);
                offset += size;
                if (i < count - 1)
                {
                    offset += spacing;
                }
            }
            contentSize = offset + (vertical ? padding.bottom : padding.right);

            RectTransform content = ScrollRect.content;
            Vector2 sizeDelta = content.sizeDelta;
            if (vertical)
            {
                sizeDelta.y = contentSize;
            }
            else
            {
                sizeDelta.x = contentSize;
            }
            content.sizeDelta = sizeDelta;

            ScrollPosition = scrollPosition;
        }

        /// <summary>Calls RefreshCellView on every active cell view.</summary>
        public void RefreshActiveCellViews()
        {
            for (int i = 0; i < activeCellViews.Count; ++i)
            {
                activeCellViews[i].RefreshCellView();
            }
        }

        /// <summary>
        /// Hands a cell view made from the prefab: a recycled one when there is one, otherwise a new instance placed
        /// under the content.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            // Recycled views are matched by the prefab reference they were made from.
            // EnhancedScroller matches them by their cellIdentifier string, which this stub's cell
            // view does not have.
            EnhancedScrollerCellView cellView = null;
            for (int i = 0; i < recycledCellViews.Count; ++i)
            {
                EnhancedScrollerCellView recycled = recycledCellViews[i];
                EnhancedScrollerCellView prefab;
                if (prefabOfCellView.TryGetValue(recycled, out prefab) && prefab == cellPrefab)
                {
                    cellView = recycled;
                    recycledCellViews.RemoveAt(i);
                    break;
                }
            }

            if (cellView == null)
            {
                GameObject go = Instantiate(cellPrefab.gameObject, ScrollRect.content);
                cellView = go.GetComponent<EnhancedScrollerCellView>();
                prefabOfCellView[cellView] = cellPrefab;
            }

            cellView.gameObject.SetActive(true);
            return cellView;
        }

        /// <summary>
        /// Scrolls so that the cell of dataIndex starts at scrollerOffset (0..1 of the visible size) from the view's
        /// start, shifted by cellOffset (0..1) of the cell's size (with spacing when useSpacing).
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (dataIndex < 0 || dataIndex >= cellOffsets.Count)
            {
                return;
            }

            float cellSize = cellSizes[dataIndex];
            if (useSpacing)
            {
                cellSize += spacing;
            }

            float target = cellOffsets[dataIndex] - (scrollerOffset * ScrollRectSize) + (cellOffset * cellSize);
            target = Mathf.Clamp(target, 0f, ScrollSize);

            if (tweenType == TweenType.immediate || tweenTime <= 0f)
            {
                isTweening = false;
                ScrollPosition = target;
                if (jumpComplete != null)
                {
                    jumpComplete();
                }
                return;
            }

            isTweening = true;
            tweenFrom = scrollPosition;
            tweenTo = target;
            this.tweenTime = tweenTime;
            tweenElapsed = 0f;
            tweenComplete = jumpComplete;
        }

        private void Update()
        {
            if (isTweening)
            {
                tweenElapsed += Time.unscaledDeltaTime;
                float t = Mathf.Clamp01(tweenElapsed / tweenTime);
                ScrollPosition = Mathf.Lerp(tweenFrom, tweenTo, t);
                if (1f <= t)
                {
                    isTweening = false;
                    Action complete = tweenComplete;
                    tweenComplete = null;
                    if (complete != null)
                    {
                        complete();
                    }
                }
                return;
            }

            // The content may have been moved from outside (ScrollRect positions): follow it.
            if (scrollRect != null && scrollRect.content != null)
            {
                Vector2 position = scrollRect.content.anchoredPosition;
                float moved = scrollDirection == ScrollDirectionEnum.Vertical ? position.y : -position.x;
                if (moved != scrollPosition)
                {
                    ScrollPosition = moved;
                }
            }
        }

        private void ApplyContentPosition()
        {
            RectTransform content = ScrollRect.content;
            Vector2 position = content.anchoredPosition;
            if (scrollDirection == ScrollDirectionEnum.Vertical)
            {
                position.y = scrollPosition;
            }
            else
            {
                position.x = -scrollPosition;
            }
            content.anchoredPosition = position;
        }

        /// <summary>
        /// Keeps active exactly the cells that overlap the view (every cell when the view has no size), recycling the
        /// others and asking the delegate for the views of the new ones.
        /// </summary>
        private void RefreshActive()
        {
            int count = cellOffsets.Count;
            int first = 0;
            int last = count - 1;

            float viewSize = ScrollRectSize;
            if (0f < viewSize && 0 < count)
            {
                float start = scrollPosition;
                float end = scrollPosition + viewSize;
                first = count;
                last = -1;
                for (int i = 0; i < count; ++i)
                {
                    float cellStart = cellOffsets[i];
                    float cellEnd = cellStart + cellSizes[i];
                    if (cellEnd >= start && cellStart <= end)
                    {
                        if (i < first)
                        {
                            first = i;
                        }
                        last = i;
                    }
                }
            }

            for (int i = activeCellViews.Count - 1; i >= 0; --i)
            {
                EnhancedScrollerCellView cellView = activeCellViews[i];
                if (cellView.dataIndex < first || cellView.dataIndex > last)
                {
                    activeCellViews.RemoveAt(i);
                    Recycle(cellView);
                }
            }

            if (cellDelegate == null)
            {
                return;
            }

            for (int dataIndex = first; dataIndex <= last; ++dataIndex)
            {
                if (IsActive(dataIndex))
                {
                    continue;
                }

                EnhancedScrollerCellView cellView = cellDelegate.GetCellView(this, dataIndex, dataIndex);
                if (cellView == null)
                {
                    continue;
                }

                cellView.dataIndex = dataIndex;
                cellView.cellIndex = dataIndex;
                cellView.active = true;
                PlaceCellView(cellView, dataIndex);

                int insertAt = 0;
                while (insertAt < activeCellViews.Count && activeCellViews[insertAt].dataIndex < dataIndex)
                {
                    ++insertAt;
                }
                activeCellViews.Insert(insertAt, cellView);
            }
        }

        private bool IsActive(int dataIndex)
        {
            for (int i = 0; i < activeCellViews.Count; ++i)
            {
                if (activeCellViews[i].dataIndex == dataIndex)
                {
                    return true;
                }
            }
            return false;
        }

        private void PlaceCellView(EnhancedScrollerCellView cellView, int dataIndex)
        {
            RectTransform content = ScrollRect.content;
            Transform cellTransform = cellView.transform;
            if (cellTransform.parent != content)
            {
                cellTransform.SetParent(content, false);
            }

            RectTransform rectTransform = cellTransform as RectTransform;
            if (rectTransform != null)
            {
                Vector2 position = rectTransform.anchoredPosition;
                Vector2 size = rectTransform.sizeDelta;
                if (scrollDirection == ScrollDirectionEnum.Vertical)
                {
                    position.y = -cellOffsets[dataIndex];
                    size.y = cellSizes[dataIndex];
                }
                else
                {
                    position.x = cellOffsets[dataIndex];
                    size.x = cellSizes[dataIndex];
                }
                rectTransform.anchoredPosition = position;
                rectTransform.sizeDelta = size;
            }
        }

        private void Recycle(EnhancedScrollerCellView cellView)
        {
            if (cellView == null)
            {
                return;
            }

            cellView.active = false;
            cellView.dataIndex = 0;
            cellView.cellIndex = 0;
            cellView.gameObject.SetActive(false);

            // Only views this scroller made can be handed out again.
            if (prefabOfCellView.ContainsKey(cellView) && !recycledCellViews.Contains(cellView))
            {
                recycledCellViews.Add(cellView);
            }
        }
    }
}
