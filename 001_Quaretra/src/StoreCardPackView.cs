/*
 * Feeds an EnhancedScroller of card pack cells. Awake registers this view as the scroller's
 * delegate. SetSlot sets the cell count, padding and event listener and then reloads, after which
 * the scroller calls the delegate methods to size and fill each cell. Buy taps in a cell come back
 * as EVENT.Buy events from this view.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    public class StoreCardPackView : View, IEnhancedScrollerDelegate
    {

        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float space;

        private CardPackCellView.OnEventListener onEventListener;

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

        public void SetSlot(int maxCount, CardPackCellView.OnEventListener eventListener)
        {
            this.maxCount = maxCount;

            // One cell gets a left padding of 366 and two cells get 190; a count of zero, or of
            // three or more, gets no padding.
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

            // The listener is stored before ReloadData so that cells built for the reload are
            // handed this listener in GetCellView.
            this.onEventListener = eventListener;
            scroller.ReloadData();
        }

        /// <summary>
        /// Redraws the visible cells with current data without changing the cell count.
        /// </summary>
        public void Refresh()
        {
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
            // The recycled cell is cast to CardPackCellView. If the prefab is another type, the
            // cast gives null and null is returned.
            var cell = this.scroller.GetCellView(cellViewPrefab) as CardPackCellView;
            if (cell != null)
            {
                cell.name = dataIndex.ToString();
                cell.dataIndex = dataIndex;
                cell.cellIndex = cellIndex;
                cell.SetItem(this.onEventListener, (go) =>
                {
                    DoEvent<EVENT>(EVENT.Buy, go.gameObject);
                });
            }
            return cell;
        }
    }
}
