/*
 * Feeds an EnhancedScroller of ruby store cells. Awake makes this view the scroller's delegate.
 * SetSlot sets the count, padding and cell listener and then reloads, and GetCellView configures
 * each recycled RubyCellView. Buy taps in a cell come back as EVENT.Buy events from this view.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    public class StoreRubyView : View, IEnhancedScrollerDelegate
    {
        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float space;

        private RubyCellView.OnEventListener onEventListener;

        private int maxCount;

        private readonly int paddingSingle = 366;
        private readonly int paddingDouble = 190;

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

        public void SetSlot(int maxCount, RubyCellView.OnEventListener eventListener)
        {
            this.maxCount = maxCount;

            // One cell gets a left padding of 366, two cells get 190, and any other count gets 0.
            switch (maxCount)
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
            scroller.ReloadData();
        }

        public void Refresh()
        {
            // Redraws the visible cells with current data without reloading the cell count.
            scroller.RefreshActiveCellViews();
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
            // The prefab must carry RubyCellView; otherwise the cast yields null and null is
            // handed back to the scroller.
            var cell = this.scroller.GetCellView(cellViewPrefab) as RubyCellView;
            if (cell != null)
            {
                cell.name = dataIndex.ToString();
                cell.dataIndex = dataIndex;
                cell.cellIndex = cellIndex;
                // The name and both indices are set before SetItem because its refresh asks the
                // listener for this cell's dataIndex.
                cell.SetItem(this.onEventListener, (go) =>
                {
                    DoEvent<EVENT>(EVENT.Buy, go.gameObject);
                });
            }
            return cell;
        }

    }
}
