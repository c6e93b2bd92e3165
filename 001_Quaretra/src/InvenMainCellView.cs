using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// One album page of the inventory main view: the position summary and one card slot per
    /// artist of the album.
    /// </summary>
    public class InvenMainCellView : EnhancedScrollerCellView
    {
        public class Param
        {
            public List<string> summary;
            public int itemCount;
            public Func<int, InvenCardView.Param> cardRefreshListener;
        }

        public delegate Param RefreshDelegate(int dataIndex);

        [SerializeField]
        private List<Text> summary;

        [SerializeField]
        private List<InvenCardView> cards;

        private RefreshDelegate refreshListener;

        public override void RefreshCellView()
        {
            if (null == refreshListener)
            {
                return;
            }

            Param p = refreshListener(dataIndex);

            for (int i = 0; i < summary.Count; ++i)
            {
                Text text = summary[i];
                bool isUsed = (i < p.summary.Count);
                text.gameObject.SetActive(isUsed);
                text.text = isUsed ? p.summary[i] : string.Empty;
            }

            // Slots past the album's member count are hidden.
            for (int i = 0; i < cards.Count; ++i)
            {
                cards[i].Refresh(i < p.itemCount ? p.cardRefreshListener(i) : null);
            }
        }

        /// <summary>
        /// Each card slot is named by its artist index, so the click callback's receiver reads the
        /// index from the object name.
        /// </summary>
        public void SetData(RefreshDelegate listener, Action<GameObject> callback)
        {
            refreshListener = listener;

            for (int i = 0; i < cards.Count; ++i)
            {
                InvenCardView card = cards[i];
                card.name = string.Format("{0}", i);
                card.SetClick(callback);
            }

            RefreshCellView();
        }
    }
}
