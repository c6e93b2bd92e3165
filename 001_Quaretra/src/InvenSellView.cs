/*
 * Shows the cards chosen for sale as scroller rows of row slots each, along with how many there
 * are and the rhythm points they sell for. Initialize must run first so this view is the
 * scroller's delegate; SetSlot then turns a card count into a row count and reloads, and each row
 * built by GetCellView fills its slots through the shared refreshListener. Refresh updates the
 * totals, the empty notice and the execute button. A card touch raises Card with the slot's
 * GameObject, and the execute button raises Execute.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// Inventory sell panel: the chosen cards in rows of slots, how many there are and the rhythm
    /// points they sell for.
    /// </summary>
    public class InvenSellView : View, IEnhancedScrollerDelegate
    {
        public enum TouchEvent
        {
            Card,
            Execute,
        }

        public class Param
        {
            public int number;
            public int rhythmPoint;
        }

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private InvenCardCellView cellViewPrefab;

        /// <summary>
        /// Size of one row, returned for every row the scroller lays out.
        /// </summary>
        [SerializeField]
        private float cellViewSize;

        /// <summary>Slots in one row; the prefab's slot count.</summary>
        [SerializeField]
        private int row = 5;

        [SerializeField]
        private Text header;

        [SerializeField]
        private Text emptyMessage;

        [SerializeField]
        private Text number;

        [SerializeField]
        private Text rhythmPoint;

        [SerializeField]
        private ExpandButton btnExecute;

        private InvenCardCellView.RefreshDelegate refreshListener;
        /// <summary>
        /// Counts rows, not cards; GetNumberOfCells returns it.
        /// </summary>
        private int maxCount;

        public void Initialize(string headerText, string emptyMessageText, string executeText)
        {
            scroller.Delegate = this;

            header.text = headerText;
            emptyMessage.text = emptyMessageText;
            btnExecute.Text = executeText;
        }

        public void Refresh(Param p)
        {
            number.text = p.number.ToCommaSeparatedStringI();
            rhythmPoint.text = p.rhythmPoint.ToCommaSeparatedStringI();

            // Nothing chosen: the notice shows and selling is off.
            emptyMessage.gameObject.SetActive(0 == p.number);
            // Any number of 0 or below disables selling.
            btnExecute.interactable = (0 < p.number);
        }

        public void SetSlot(int count, InvenCardCellView.RefreshDelegate listener)
        {
            // Rows hold row slots each, so 30 slots at 5 per row give 6 rows.
            maxCount = Mathf.CeilToInt((float)count / row);
            refreshListener = listener;

            // ReloadData asks the delegate for the new row count: 31 cards round up to 7 rows, the
            // last one holding a single card, and 0 cards give no rows.
            scroller.ReloadData();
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
                // The recycled view gets its indexes before SetData, which is handed the same
                // listener for every row.
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                // row is passed so the cell knows how many slots it holds; it has to match the
                // slots in cellViewPrefab.
                cellView.SetData(row, refreshListener, (go) =>
                {
                    DoEvent(TouchEvent.Card, go);
                });
            }
            return cellView;
        }

        #endregion

        public void OnExecute()
        {
            DoEvent(TouchEvent.Execute);
        }
    }
}
