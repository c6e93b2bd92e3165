/*
 * Hosts the condition store scroller and serves as its delegate. SetSlot stores the cell count,
 * picks a left padding from it, keeps the content and per-frame listeners and reloads the
 * scroller. For each cell GetCellView fetches a pooled ConditionStoreCellView and gives it those
 * listeners plus lambdas that raise Detail with the data index and Buy with the cell GameObject
 * through DoEvent.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;


namespace Quaretra
{
    public class ConditionStoreView : View, IEnhancedScrollerDelegate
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

		private ConditionStoreCellView.OnEventListener onEventListener;
		private ConditionStoreCellView.OnUpdateEventListener onUpdateEventListener;
		private ConditionStoreCellView.OnDetailEventListener onDetailEventListener;

		/// <summary>
		/// Cell count returned to the scroller, written by SetSlot.
		/// </summary>
		int maxCount;

        private void Awake()
        {
            // Must be assigned before SetSlot's ReloadData, which calls back into this delegate.
            scroller.Delegate = this;
        }

        readonly int paddingSingle = 290;
        readonly int paddingDouble = 65;

        public void SetSlot(int maxCount, ConditionStoreCellView.OnEventListener eventListener, ConditionStoreCellView.OnUpdateEventListener updateEventListener)
        {
            this.maxCount = maxCount;

            var padding = 0;
            // A count of 1 pads the left by 290, 2 by 65, and anything else by 0.
            switch (maxCount)
            {
                case 1: padding = paddingSingle; break;
                case 2: padding = paddingDouble; break;
            }
            scroller.padding.left = padding;

            onEventListener = eventListener;
            onUpdateEventListener = updateEventListener;

            // ReloadData rebuilds the cells, so the listeners must be stored before it runs.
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

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // All cells share the serialized space size.
            return space;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // A pooled view of another type casts to null and is returned as is.
            var view = this.scroller.GetCellView(cellViewPrefab) as ConditionStoreCellView;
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
