using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// The inventory's card collection: rows of card slots, the held and maximum card count, the
    /// level and grade sort buttons, and the sell, shop and recommend buttons.
    /// </summary>
    public class InvenCollectView : View, IEnhancedScrollerDelegate
    {
        public enum EventType
        {
            Level,
            Grade,
            Number,
            Sell,
            Shop,
            Card,
            Recommend,
        }

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private InvenCardCellView cellViewPrefab;

        [SerializeField]
        private float cellViewSize;

        /// <summary>Slots in one row; the prefab's slot count.</summary>
        [SerializeField]
        private int row = 5;

        [SerializeField]
        private ExpandButton btnLevel;

        [SerializeField]
        private ExpandButton btnGrade;

        [SerializeField]
        private ExpandButton btnSell;

        [SerializeField]
        private ExpandButton btnShop;

        [SerializeField]
        private ExpandButton btnRecommend;

        /// <summary>Sort arrows: pointing up (scale y 1) when ascending, down (-1) otherwise.</summary>
        [SerializeField]
        private RectTransform levelArrow;

        [SerializeField]
        private RectTransform gradeArrow;

        [SerializeField]
        private Text number;

        [SerializeField]
        private Color32 numberColor;

        [SerializeField]
        private Color32 numberCautionColor;

        private InvenCardCellView.RefreshDelegate refreshListener;
        private int maxCount;

        /// <summary>
        /// Whether the recommend (auto equip) button is shown.
        /// </summary>
        public bool IsAutoEquip
        {
            get { return btnRecommend.gameObject.activeSelf; }
            set { btnRecommend.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Whether the sell button is shown.
        /// </summary>
        public bool IsSell
        {
            get { return btnSell.gameObject.activeSelf; }
            set { btnSell.gameObject.SetActive(value); }
        }

        public void Initialize(string levelText, string gradeText, string sellText, string shopText, string recommendText)
        {
            scroller.Delegate = this;

            btnLevel.Text = levelText;
            btnGrade.Text = gradeText;
            btnSell.Text = sellText;
            btnShop.Text = shopText;
            btnRecommend.Text = recommendText;
        }

        public void SetLevel(bool isAscending)
        {
            levelArrow.localScale = new Vector3(1f, isAscending ? 1f : -1f, 1f);
        }

        public void SetGrade(bool isAscending)
        {
            gradeArrow.localScale = new Vector3(1f, isAscending ? 1f : -1f, 1f);
        }

        /// <summary>
        /// Shows "held/max"; isCaution colors it as over the limit.
        /// </summary>
        public void SetNumber(int holdCount, int maxCount, bool isCaution)
        {
            number.text = string.Format("{0}/{1}", holdCount.ToCommaSeparatedStringI(), maxCount.ToCommaSeparatedStringI());
            number.color = isCaution ? numberCautionColor : numberColor;
        }

        /// <summary>
        /// Rebuilds the rows for count cards from the top.
        /// </summary>
        public void SetSlot(int count, InvenCardCellView.RefreshDelegate listener)
        {
            // 12 cards at 5 per row give 3 rows.
            maxCount = Mathf.CeilToInt((float)count / row);
            refreshListener = listener;

            scroller.ReloadData();
        }

        /// <summary>
        /// Redraws the visible rows; the card count must not have changed.
        /// </summary>
        public void RefreshScroller()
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
            InvenCardCellView cellView = scroller.GetCellView(cellViewPrefab) as InvenCardCellView;
            if (null != cellView)
            {
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetData(row, refreshListener, (go) =>
                {
                    DoEvent(EventType.Card, go);
                });
            }
            return cellView;
        }

        #endregion

        public void OnLevel()
        {
            DoEvent(EventType.Level);
        }

        public void OnGrade()
        {
            DoEvent(EventType.Grade);
        }

        public void OnNumber()
        {
            DoEvent(EventType.Number);
        }

        public void OnSell()
        {
            DoEvent(EventType.Sell);
        }

        public void OnShop()
        {
            DoEvent(EventType.Shop);
        }

        public void OnRecommend()
        {
            DoEvent(EventType.Recommend);
        }
    }
}
