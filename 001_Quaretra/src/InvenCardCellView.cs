using System;
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// Scroller row of inventory card slots (collection and sell lists); slot i of row dataIndex
    /// shows card index rowCount * dataIndex + i.
    /// </summary>
    public class InvenCardCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Returning null hides the slot, which is how a partly filled last row is drawn.
        /// </summary>
        public delegate InvenCardView.Param RefreshDelegate(int dataIndex, int index);

        [SerializeField]
        private List<InvenCardView> cards;

        private RefreshDelegate refreshListener;
        private int termIndex;

        public override void RefreshCellView()
        {
            if (null == refreshListener)
            {
                return;
            }

            for (int i = 0; i < cards.Count; ++i)
            {
                cards[i].Refresh(refreshListener(dataIndex, i + termIndex));
            }
        }

        /// <summary>
        /// dataIndex must be set before this call. Each slot is named by its card index, so the
        /// click callback's receiver reads the index from the object name.
        /// </summary>
        public void SetData(int rowCount, RefreshDelegate listener, Action<GameObject> callback)
        {
            termIndex = rowCount * dataIndex;
            refreshListener = listener;

            for (int i = 0; i < cards.Count; ++i)
            {
                InvenCardView card = cards[i];
                card.name = string.Format("{0}", i + termIndex);
                card.SetClick(callback);
            }

            RefreshCellView();
        }
    }
}
