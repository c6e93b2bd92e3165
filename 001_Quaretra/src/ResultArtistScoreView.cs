/*
 * Feeds a list of artist score rows to an EnhancedScroller and acts as its delegate. SetData
 * stores the row list and the score listener and reloads the scroller, which then asks for the
 * cell count, a fixed height per row and a cell view for each visible index. Refresh only asks
 * each visible cell for its score again through the listener, leaving the static row content as it
 * is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Ext.String;
namespace Quaretra {
    public class ResultArtistScoreView : View, IEnhancedScrollerDelegate {
        /// <summary>
        /// Called by each cell with itself and its dataIndex; returns the Param whose score that
        /// cell shows.
        /// </summary>
        public delegate ResultArtistScoreItemView.Param OnEventListener(ResultArtistScoreItemView view, int dataIndex);

        [SerializeField]
        private EnhancedScroller enhancedScroller;

        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;

        [SerializeField]
        private float itemHeight;

        private OnEventListener onEventListener;
        private List<ResultArtistScoreItemView.StaticParam> staticParamsList;

        #region QuickiAPI

        /// <summary>
        /// Registers as delegate before any data is set; SetData must come before the scroller asks
        /// for cells, since GetNumberOfCells reads the list directly.
        /// </summary>
        private void Awake()
        {
            this.enhancedScroller.Delegate = this;
        }

        public void SetData(List<ResultArtistScoreItemView.StaticParam> staticParamsList, OnEventListener eventListener)
        {
            this.staticParamsList = staticParamsList;
            this.onEventListener = eventListener;

            this.enhancedScroller.ReloadData();
        }

        public void Refresh()
        {
            this.enhancedScroller.RefreshActiveCellViews();
        }

        #endregion // QuickiAPI  

        #region Implemented

        #region Implement IEnhancedScrollerDelegate

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return this.staticParamsList.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same height.
            return itemHeight;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Takes a recycled or new cell for this prefab from the scroller; if the prefab is not
            // a ResultArtistScoreItemView the cast gives null, and null is returned.
            var cellView = this.enhancedScroller.GetCellView(this.cellViewPrefab) as ResultArtistScoreItemView;

            if (cellView != null)
            {
                // Naming the object after its data index makes each row easy to find in the
                // hierarchy.
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetItem(onEventListener, this.staticParamsList[dataIndex]);
            }

            return cellView;
        }

        #endregion // Implement IEnhancedScrollerDelegate

        #endregion // Implemented
    }
}
