using System;
using System.Collections.Generic;
using UnityEngine;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// Lobby news banner: a horizontal pager with one page per news image that, while IsPlaying,
    /// moves on to the next page every refreshTime frames. A touch on a page raises Item with the
    /// page's GameObject, named by its news index.
    /// </summary>
    public class LobbyNewsView : View, IEnhancedScrollerDelegate
    {
        public enum TouchEvent
        {
            Item,
        }

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private LobbyNewsCellView cellViewPrefab;

        [SerializeField]
        private float cellViewSize;

        [SerializeField]
        private PageIndicatorView pageIndicator;

        private List<WWWFile.DownloadPath> newsPaths = new List<WWWFile.DownloadPath>();
        private int refreshTime;
        private int frameCount;
        private int currentPage;
        private bool isTurning;

        /// <summary>
        /// While true the pages turn by themselves; the lobby stops it before leaving.
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// Raised with the new page index when the pager is scrolled onto another page; the
        /// automatic turns do not raise it.
        /// </summary>
        public event Action<int> PageJumpListener;

        public void Initialize()
        {
            scroller.Delegate = this;
        }

        /// <summary>
        /// Shows the news from the first page and starts turning the pages.
        /// </summary>
        public void SetNews(List<WWWFile.DownloadPath> paths, int refreshTime)
        {
            newsPaths = paths;
            this.refreshTime = refreshTime;
            frameCount = 0;
            currentPage = 0;
            isTurning = false;

            scroller.ReloadData();
            pageIndicator.CreateDots(newsPaths.Count);
            pageIndicator.SetIndex(currentPage);

            IsPlaying = true;
        }

        private void Update()
        {
            int count = newsPaths.Count;
            if (0 >= count)
            {
                return;
            }

            // The page position is not followed while a turn moves the pager.
            if (isTurning)
            {
                return;
            }

            if (IsPlaying && 1 < count && refreshTime <= ++frameCount)
            {
                frameCount = 0;
                // After the last page the pager goes back to the first.
                currentPage = (currentPage + 1) % count;
                pageIndicator.SetIndex(currentPage);

                isTurning = true;
                scroller.JumpToDataIndex(currentPage, scroller.pageJumpToOffset, scroller.pageCellCenterOffset, true, scroller.snapTweenType, scroller.pageTime, () =>
                {
                    isTurning = false;
                });
                return;
            }

            // The page is the one whose jump position is nearest to the scroll position.
            float pageSize = cellViewSize + scroller.spacing;
            float offset = scroller.pageJumpToOffset * scroller.ScrollRectSize - scroller.pageCellCenterOffset * pageSize;
            int page = Mathf.Clamp(Mathf.RoundToInt((scroller.ScrollPosition + offset) / pageSize), 0, count - 1);
            if (page != currentPage)
            {
                currentPage = page;
                // A page turned by hand starts a new wait before the next automatic turn.
                frameCount = 0;
                pageIndicator.SetIndex(currentPage);

                if (null != PageJumpListener)
                {
                    PageJumpListener(page);
                }
            }
        }

        #region IEnhancedScrollerDelegate

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return newsPaths.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return cellViewSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            LobbyNewsCellView cellView = scroller.GetCellView(cellViewPrefab) as LobbyNewsCellView;
            if (null != cellView)
            {
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetData(newsPaths[dataIndex], (go) =>
                {
                    DoEvent(TouchEvent.Item, go);
                });
            }
            return cellView;
        }

        #endregion
    }
}
