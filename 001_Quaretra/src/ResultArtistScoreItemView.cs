/*
 * A result-list cell whose fixed content (card, artist name, best marker and score colour) comes
 * once from SetItem, while its score is fetched from the owning view's listener each time the cell
 * refreshes. The listener receives this cell and its dataIndex and returns a Param, which GetParam
 * can supply as a reused buffer.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Ext.String;
namespace Quaretra
{
    public class ResultArtistScoreItemView : EnhancedScrollerCellView
    {
        public class StaticParam {
            public string artistName;
            public CardSmallView.Param cardParams;
            public bool isBest;
        }

        public class Param : IDisposable {
            public int score;

            public void Dispose() {
                score = 0;
            }
        }

        private Param paramBuffer;

        [SerializeField]
        private CardSmallView card;

        [SerializeField]
        private Text textArtistName;

        [SerializeField]
        private Text textScore;

        [SerializeField]
        private Image best;

        [SerializeField]
        private Color bestColor;
        [SerializeField]
        private Color basicColor;

        private ResultArtistScoreView.OnEventListener onEventListener;

        /// <summary>
        /// Creates the buffer once, then clears and returns that same object on every call.
        /// </summary>
        public Param GetParam()
        {
            if(paramBuffer == null)
            {
                this.paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public void SetItem(ResultArtistScoreView.OnEventListener handler, StaticParam p)
        {
            // Stored before the null check, so a later RefreshCellView still fetches a score even
            // when p is null.
            this.onEventListener = handler;

            if (p == null)
            {
                return;
            }
            
            this.card.Refresh(p.cardParams);
            this.textArtistName.text = p.artistName;
            this.best.gameObject.SetActive(p.isBest);

            // Best rows show the score in bestColor, others in basicColor.
            this.textScore.color = p.isBest ? this.bestColor : this.basicColor;
            // Fills the score right away instead of waiting for the scroller's next refresh.
            this.RefreshCellView();
        }

        public override void RefreshCellView()
        {
            // Without a listener the score text is left unchanged.
            if (this.onEventListener != null)
            {
                this.Refresh(this.onEventListener(this, this.dataIndex));
            }
        }

        private void Refresh(Param p)
        {
            // The integer score is written through the Ext.String extension
            // ToCommaSeparatedStringI.
            this.textScore.text = p.score.ToCommaSeparatedStringI();
        }
    }
}
