/*
 * Drives the inventory's album pager and the album header above it. Initialize must run first,
 * because it makes this view the scroller's delegate, and SetSlot's ReloadData then asks it for
 * maxCount pages, each built by GetCellView with the shared refreshListener. The current page is
 * tracked two ways. JumpToDataIndex sets it directly and blocks Update with isJumping until its
 * tween completes; otherwise Update derives it from the scroll position each frame and reports
 * changes through PageJumpListener. Refresh redraws the header for whatever album the caller
 * passes, and button and card touches leave through DoEvent with a TouchEvent value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// Inventory main panel: the selected album's header (name, image, grade, theme, bonus) above a
    /// horizontal pager with one page per album.
    /// </summary>
    public class InvenMainView : View, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Values passed to DoEvent: List and SelectAlbum come from the two buttons, and Card comes
        /// from a card slot together with that slot's GameObject, whose name is its artist index
        /// within the page.
        /// </summary>
        public enum TouchEvent
        {
            List,
            Card,
            SelectAlbum,
        }

        public class Param
        {
            public string albumName;
            public WWWFile.DownloadPath albumPath;
            public string gradeEmpty;
            public CardGrade grade;
            public string themeLevel;
            public string themeName;
            public int score;
            public string rave;
        }

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private InvenMainCellView cellViewPrefab;

        /// <summary>
        /// Returned for every page by GetCellViewSize and also used by Update to turn the scroll
        /// position back into a page index, so both agree on the page stride.
        /// </summary>
        [SerializeField]
        private float cellViewSize;

        [SerializeField]
        private PageIndicatorView pageIndicator;

        [SerializeField]
        private ExpandButton btnList;

        [SerializeField]
        private ExpandButton btnSelectAlbum;

        [SerializeField]
        private Text albumHeader;

        [SerializeField]
        private Text themeHeader;

        [SerializeField]
        private Text scoreHeader;

        [SerializeField]
        private Text raveHeader;

        [SerializeField]
        private Text albumName;

        [SerializeField]
        private RawImage album;

        [SerializeField]
        private Image grade;

        [SerializeField]
        private SpritesComponent gradeSprites;

        [SerializeField]
        private Text gradeEmpty;

        [SerializeField]
        private Text themeLevel;

        [SerializeField]
        private Text themeName;

        [SerializeField]
        private Text score;

        [SerializeField]
        private Text rave;

        private InvenMainCellView.RefreshDelegate refreshListener;
        /// <summary>
        /// Number of album pages; while it is 0, Update computes no page.
        /// </summary>
        private int maxCount;
        /// <summary>
        /// Page the indicator shows; Update compares against it so PageJumpListener fires only on a
        /// change.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// True from JumpToDataIndex until that jump's completion callback; SetSlot also clears it.
        /// </summary>
        private bool isJumping;

        /// <summary>
        /// Raised with the new page index when the pager is scrolled onto another album. Jumps made
        /// through JumpToDataIndex do not raise it.
        /// </summary>
        public event Action<int> PageJumpListener;

        public void Initialize(int albumCount, string listText, string albumHeaderText, string themeHeaderText, string scoreHeaderText, string raveHeaderText, string selectAlbumText)
        {
            scroller.Delegate = this;
            // One dot per album; SetSlot, JumpToDataIndex and Update later only set the index
            // among these dots.
            pageIndicator.CreateDots(albumCount);

            btnList.Text = listText;
            albumHeader.text = albumHeaderText;
            themeHeader.text = themeHeaderText;
            scoreHeader.text = scoreHeaderText;
            raveHeader.text = raveHeaderText;
            btnSelectAlbum.Text = selectAlbumText;
        }

        public void Refresh(Param p)
        {
            albumName.text = p.albumName;
            URLsControl.SetCdnTexture(album, p.albumPath);

            // N is the grade of an album without a full set; it shows the empty text instead.
            bool hasGrade = (CardGrade.N != p.grade);
            grade.gameObject.SetActive(hasGrade);
            if (hasGrade)
            {
                grade.sprite = gradeSprites.GetSprite((int)p.grade);
            }
            gradeEmpty.gameObject.SetActive(!hasGrade);
            gradeEmpty.text = p.gradeEmpty;

            themeLevel.text = p.themeLevel;
            themeName.text = p.themeName;
            score.text = p.score.ToCommaSeparatedStringI();
            rave.text = p.rave;
        }

        /// <summary>
        /// Rebuilds the pages from the first one.
        /// </summary>
        public void SetSlot(int count, InvenMainCellView.RefreshDelegate listener)
        {
            maxCount = count;
            refreshListener = listener;
            // Both are reset before ReloadData so Update follows the new pages from the first one
            // instead of staying paused by an earlier jump.
            currentPage = 0;
            isJumping = false;

            scroller.ReloadData();
            pageIndicator.SetIndex(currentPage);
        }

        /// <summary>
        /// Redraws the visible pages without changing the page count.
        /// </summary>
        public void RefreshScroller()
        {
            scroller.RefreshActiveCellViews();
        }

        public void JumpToDataIndex(int dataIndex, bool isTween)
        {
            // A negative index wraps to the last page and one past the end to the first.
            dataIndex = 0 > dataIndex ? maxCount - 1 : dataIndex < maxCount ? dataIndex : 0;

            // With maxCount 5, -1 becomes 4 and 5 becomes 0, so paging past either end comes round
            // to the other end.
            currentPage = dataIndex;
            pageIndicator.SetIndex(currentPage);

            // A tweened jump uses the scroller's snap tween type and page time; otherwise it moves
            // at once with zero time.
            EnhancedScroller.TweenType tweenType = isTween ? scroller.snapTweenType : EnhancedScroller.TweenType.immediate;
            float tweenTime = isTween ? scroller.pageTime : 0f;
            // Set before the call so Update does not read intermediate positions during the move
            // and raise PageJumpListener for pages passed on the way.
            isJumping = true;
            // The same page offsets are read back by Update, so when the jump ends Update computes
            // this same page and stays silent.
            scroller.JumpToDataIndex(dataIndex, scroller.pageJumpToOffset, scroller.pageCellCenterOffset, true, tweenType, tweenTime, () =>
            {
                isJumping = false;
            });
        }

        private void Update()
        {
            // The page position is not followed while a jump moves the pager.
            if (0 >= maxCount || isJumping)
            {
                return;
            }

            // The page is the one whose jump position (as JumpToDataIndex places it) is nearest.
            float pageSize = cellViewSize + scroller.spacing;
            // Example: cellViewSize 600 and spacing 20 give pageSize 620; with pageJumpToOffset
            // 0.5, ScrollRectSize 720 and pageCellCenterOffset 0.5, offset is 360 - 310 = 50, so
            // ScrollPosition 1200 gives round(1250 / 620) = round(2.02) = page 2.
            float offset = scroller.pageJumpToOffset * scroller.ScrollRectSize - scroller.pageCellCenterOffset * pageSize;
            // Clamping keeps positions past either end, such as overscroll, on the first or last
            // page.
            int page = Mathf.Clamp(Mathf.RoundToInt((scroller.ScrollPosition + offset) / pageSize), 0, maxCount - 1);
            if (page != currentPage)
            {
                currentPage = page;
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
            // 0 until SetSlot gives a count, so the pager stays empty before then.
            return maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return cellViewSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller may hand back a recycled view, so every field below is set again for
            // the new data index.
            InvenMainCellView cellView = scroller.GetCellView(cellViewPrefab) as InvenMainCellView;
            if (null != cellView)
            {
                // The page is named by its data index, while the card slots inside it are named by
                // artist index; a Card event carries a slot's GameObject.
                cellView.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                // SetData stores the listener and redraws the cell at once, so dataIndex must
                // already be set on the cell when this is called.
                cellView.SetData(refreshListener, (go) =>
                {
                    DoEvent(TouchEvent.Card, go);
                });
            }
            return cellView;
        }

        #endregion

        public void OnList()
        {
            DoEvent(TouchEvent.List);
        }

        public void OnSelectAlbum()
        {
            DoEvent(TouchEvent.SelectAlbum);
        }
    }
}
