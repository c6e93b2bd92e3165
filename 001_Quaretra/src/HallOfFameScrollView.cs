/*
 * Feeds the hall-of-fame list to an EnhancedScroller. SetSlot records how many rows there are and
 * which listener supplies their data, then reloads. GetCellView hands each recycled
 * HallOfFameItemView that listener plus a click callback. A tap on any row is reported through the
 * View's DoEvent as TouchEvent.User with the row's GameObject.
 */
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    public class HallOfFameScrollView : View, IEnhancedScrollerDelegate
    {
        public enum TouchEvent
        {
            User,
        }

        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private float cellViewSize;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;

        private HallOfFameItemView.OnEventListener onEventListener;
        private int maxCount;

        public EnhancedScroller Scroller { get => scroller; }

        void Start()
        {
            // From Start onwards the scroller takes its cell count, sizes and views from this
            // object; before SetSlot the count is 0, so the list is empty.
            scroller.Delegate = this;
        }

        public void SetSlot(int count, HallOfFameItemView.OnEventListener listener)
        {
            maxCount = count;
            onEventListener = listener;

            // ReloadData makes the scroller ask again for the count and the cell views, so a new
            // count or listener shows at once.
            scroller.ReloadData();
        }
        
        public void Refresh()
        {
            scroller.RefreshActiveCellViews();
        }
        
        #region IEnhancedScrollerDelegate

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same size along the scroll axis, taken from the inspector.
            return cellViewSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // If the prefab is not a HallOfFameItemView, the cast yields null and null is
            // returned.
            HallOfFameItemView cellView = scroller.GetCellView(cellViewPrefab) as HallOfFameItemView;

            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;

                cellView.SetItem(onEventListener, (go) =>
                {
                    DoEvent(TouchEvent.User, go.gameObject);
                });
            }
            return cellView;
        }
        #endregion
    }
}
