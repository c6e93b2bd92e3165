/*
 * Feeds an EnhancedScroller of recommended store cells and shows a placeholder text when there are
 * none. SetSlot stores the count and two cell listeners, sets the padding and reloads; the
 * scroller then calls back GetNumberOfCells, GetCellViewSize and GetCellView. Detail and buy
 * actions from cells reach callers as EVENT.Detail and EVENT.Buy from this view.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class StoreRecommendView : View, IEnhancedScrollerDelegate
    {
        [SerializeField]
        private Text notExist;
        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float space;

        private RecommendCellView.OnEventListener onEventListener;
        private RecommendCellView.OnUpdateEventListener onUpdateEventListener;
        private RecommendCellView.OnDetailEventListener onDetailEventListener;

        private int maxCount;

        private readonly int paddingSingle = 366;
        private readonly int paddingDouble = 190;

        public Text NotExist { get { return notExist; } }
        public EnhancedScroller Scroller { get { return scroller; } }
        public float Space { get { return space; } }

        public enum EVENT
        {
            Buy,
            Detail
        }

        private void Awake()
        {
            scroller.Delegate = this;
        }

        public void SetSlot(int maxCount, RecommendCellView.OnEventListener eventListener, RecommendCellView.OnUpdateEventListener updateEventListener)
        {
            this.maxCount = maxCount;
            // The not-exist text shows for a count of zero or less, which also gives the scroller
            // no cells to build.
            notExist.gameObject.SetActive(maxCount <= 0 ? true : false);

            // Padding by count: 366 for one cell, 190 for two and 0 for any other count.
            switch(maxCount)
            {
                case 1:
                    scroller.padding.left = paddingSingle;
                    break;
                case 2:
                    scroller.padding.left = paddingDouble;
                    break;
                default:
                    scroller.padding.left = 0;
                    break;
            }

            this.onEventListener = eventListener;
            this.onUpdateEventListener = updateEventListener;
            scroller.ReloadData();
        }

        public void Refresh()
        {
            scroller.RefreshActiveCellViews();
        }

        /// <summary>
        /// Raises EVENT.Detail with the given object, whereas the detail callback built in
        /// GetCellView raises it with the value the cell passes.
        /// </summary>
        public void OnDetail(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Detail, go.gameObject);
        }
        
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return this.maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return space;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // If a recycled cell is not a RecommendCellView, the cast gives null, and null is
            // returned without any setup.
            var cell = this.scroller.GetCellView(cellViewPrefab) as RecommendCellView;
            if (cell != null)
            {
                cell.name = dataIndex.ToString();
                cell.dataIndex = dataIndex;
                cell.cellIndex = cellIndex;
                // Each cell gets both stored listeners plus callbacks that turn its detail and buy
                // actions into this view's events.
                cell.SetItem(this.onEventListener, this.onUpdateEventListener,
                index => DoEvent<EVENT>(EVENT.Detail, index),
                (go) => DoEvent<EVENT>(EVENT.Buy, go.gameObject)
                );
            }
            return cell;
        }
    }
}
