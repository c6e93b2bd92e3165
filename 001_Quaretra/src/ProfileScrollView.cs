/*
 * Lays out profile pictures in rows inside an EnhancedScroller, where each scroller cell is a
 * ProfileCellView holding up to row items. SetSlot turns the total item count into a cell count
 * and stores two listeners. One returns the selected profile index, and the other builds each
 * item's Param. GetCellView asks for the selected index on every cell it hands out. It passes this
 * GameObject as the mask area, whose ToggleGroup the items join.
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
    public class ProfileScrollView : View, IEnhancedScrollerDelegate
    {
        public delegate int GetSelectedProfileDelegate();
        public enum TouchEvent
        {
            Profile,
        }

        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private float cellViewSize;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        /// <summary>
        /// Items per scroller cell. ProfileCellView numbers its items from row * dataIndex, so with
        /// 7 the cell at dataIndex 2 shows items 14 to 20.
        /// </summary>
        [SerializeField]
        int row = 7;
        private int maxCount;
        private ProfileCellView.ProfileChangedDelegate profileChangedListener;
        private GetSelectedProfileDelegate getSelectedProfileListener;

        public EnhancedScroller Scroller { get => scroller; }

        void Start()
        {
            scroller.Delegate = this;
        }

        public void SetSlot(float count, GetSelectedProfileDelegate selectedListner, ProfileCellView.ProfileChangedDelegate listener)
        {
            getSelectedProfileListener = selectedListner;
            // count is a float, so the division keeps its fraction. 15 items at 7 per row gives
            // 2.14, rounded up to 3 cells with the last partly filled; 14 gives exactly 2.
            maxCount = Mathf.CeilToInt(count / row);
            profileChangedListener = listener;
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
            return cellViewSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            ProfileCellView cellView = scroller.GetCellView(cellViewPrefab) as ProfileCellView;

            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                // Called without a null check; SetSlot sets it before the ReloadData that first
                // produces cells.
                int selectindex = getSelectedProfileListener();
                // Passing this GameObject means the ToggleGroup used by every item must sit on the
                // scroll view itself.
                cellView.SetData(row, profileChangedListener, this.gameObject, selectindex, (go) => {
                    // ProfileCellView calls this only when a toggle turns on, raising
                    // TouchEvent.Profile with that toggle's GameObject.
                    DoEvent(TouchEvent.Profile, go.gameObject);
                });
            }
            return cellView;
        }
        #endregion
    }
}
