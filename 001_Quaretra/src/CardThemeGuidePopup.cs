/*
 * Lists a card album's theme guides in an EnhancedScroller. OnBuild sets the album name, registers
 * this popup as the scroller's delegate and reloads. After that the scroller asks for the count,
 * size and view of each cell, and the count and views come from paramBuffer's cellParams.
 */
#region

using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Util.Ext;

using EnhancedUI.EnhancedScroller;

#endregion

namespace Quaretra
{
    public class CardThemeGuidePopup : Popup, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
    {
        public class Param : Popup.Param
        {
            public string albumName;

            public List<CardThemeGuideCellView.Param> cellParams;
        }

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardThemeGuide")]
        [UnityEngine.SerializeField]
        private Text albumName;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardThemeGuide")]
        [UnityEngine.SerializeField]
        private EnhancedScroller enhancedScroller;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardThemeGuide")]
        [UnityEngine.SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;

        /// <summary>
        /// Size returned for every cell, whatever its data index.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardThemeGuide")]
        [UnityEngine.SerializeField]
        private float cellViewSize;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)paramBuffer;

            albumName.text = param.albumName;

            enhancedScroller.Delegate = this;
            enhancedScroller.ReloadData();
        }

        #region IEnhancedScrollerDelegate Impl.

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            var param = (Param)paramBuffer;

            return param.cellParams.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return cellViewSize;
        }

        /// <summary>
        /// Gets a recycled or new view from the scroller. If the prefab's view is not a
        /// CardThemeGuideCellView, the cast yields null and null is returned. Otherwise the view is
        /// named and given its data and cell index before its data is set.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var param = (Param)paramBuffer;

            var cellView = scroller.GetCellView(cellViewPrefab) as CardThemeGuideCellView;
            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;

                cellView.SetData(param.cellParams[dataIndex]);
            }

            return cellView;
        }

        #endregion // IEnhancedScrollerDelegate Impl.
    }
}
