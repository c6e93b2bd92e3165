/*
 * Hosts the comeback user store scroller and acts as its delegate. SetSlot sets the cell count and
 * left padding, keeps the content and per-frame listeners, and reloads the scroller. GetCellView
 * then fetches a recycled ComebackUserStoreCellView and hands it those listeners plus two lambdas
 * that raise Detail with the data index and Buy with the cell GameObject through DoEvent.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;


namespace Quaretra
{
    public class ComebackUserStoreView : View, IEnhancedScrollerDelegate
    {
        public enum EVENT
        {
            Buy,
            Detail
        }

        [SerializeField] EnhancedScroller scroller;
        [SerializeField] EnhancedScrollerCellView cellViewPrefab;
        [SerializeField] private float space;

        public EnhancedScroller Scroller { get { return scroller; } }
        public float Space { get { return space; } }

        private ComebackUserStoreCellView.OnEventListener onEventListener;
        private ComebackUserStoreCellView.OnUpdateEventListener onUpdateEventListener;
        private ComebackUserStoreCellView.OnDetailEventListener onDetailEventListener;
        
        /// <summary>
        /// Number of cells reported to the scroller; it is set by SetSlot.
        /// </summary>
        int maxCount;

        private void Awake()
        {
            // This must be set before SetSlot calls ReloadData, which queries the delegate for
            // counts, sizes and views.
            scroller.Delegate = this;
        }

        readonly int paddingSingle = 290;
        readonly int paddingDouble = 65;

        public void SetSlot(int maxCount, ComebackUserStoreCellView.OnEventListener eventListener, ComebackUserStoreCellView.OnUpdateEventListener updateEventListener)
        {
            this.maxCount = maxCount;

            var padding = 0;
            // maxCount 1 gives a left padding of 290, 2 gives 65, and any other count gives 0.
            switch (maxCount)
            {
                case 1: padding = paddingSingle; break;
                case 2: padding = paddingDouble; break;
            }
            scroller.padding.left = padding;

            onEventListener = eventListener;
            onUpdateEventListener = updateEventListener;

            scroller.ReloadData();
        }

        public void Refresh()
        {
            scroller.RefreshActiveCellViews();
        }

        public void OnDetail(GameObject go)
        {
            DoEvent(EVENT.Detail, go.gameObject);
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return maxCount;
        }

        /// <summary>
        /// Every cell has the same size, the serialized space value.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return space;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The cast yields null if the pooled view is not a ComebackUserStoreCellView; that
            // null is then returned with no setup.
            var view = this.scroller.GetCellView(cellViewPrefab) as ComebackUserStoreCellView;
            if (view != null)
            {
                view.name = dataIndex.ToString();
                view.dataIndex = dataIndex;
                view.cellIndex = cellIndex;

                view.SetItem(onEventListener, onUpdateEventListener, delegate (int index)
                {
                    DoEvent(EVENT.Detail, index);
                },delegate (GameObject go)
                {
					DoEvent(EVENT.Buy, go.gameObject);
				});
            }
            return view;
        }

    }
} //end of namespace
