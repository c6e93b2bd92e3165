using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// Weekly league ranking list below the first place. A touch on a user's row raises User and on
    /// an NPC's row NPC, with the row's GameObject, named by its data index.
    /// </summary>
    public class LeagueWeeklyRankingListView : View, IEnhancedScrollerDelegate
    {
        public enum EVENT
        {
            User,
            NPC,
        }

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private LeagueWeeklyRankingCellView cellViewPrefab;

        [SerializeField]
        private float cellViewSize;

        private LeagueWeeklyRankingCellView.OnEventListener onEventListener;
        private int maxCount;

        public void SetSlot(int count, LeagueWeeklyRankingCellView.OnEventListener listener)
        {
            // The delegate must be in place before ReloadData asks for the cells.
            scroller.Delegate = this;

            maxCount = count;
            onEventListener = listener;

            scroller.ReloadData();
        }

        /// <summary>
        /// An index before the first row shows the top of the list.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, bool isTween)
        {
            dataIndex = Mathf.Max(0, dataIndex);

            EnhancedScroller.TweenType tweenType = isTween ? scroller.snapTweenType : EnhancedScroller.TweenType.immediate;
            float tweenTime = isTween ? scroller.snapTweenTime : 0f;
            scroller.JumpToDataIndex(dataIndex, scroller.snapJumpToOffset, scroller.snapCellCenterOffset, true, tweenType, tweenTime, null);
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
            LeagueWeeklyRankingCellView cellView = scroller.GetCellView(cellViewPrefab) as LeagueWeeklyRankingCellView;
            if (null != cellView)
            {
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetItem(onEventListener, (go, isUser) =>
                {
                    if (isUser)
                    {
                        DoEvent(EVENT.User, go);
                    }
                    else
                    {
                        DoEvent(EVENT.NPC, go);
                    }
                });
            }
            return cellView;
        }

        #endregion
    }
}
