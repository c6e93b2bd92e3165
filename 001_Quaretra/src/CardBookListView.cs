/*
 * Runs the card book album list as the data delegate of an EnhancedScroller. SetData turns a card
 * count into a number of cells holding row slots each, then reloads. GetCellView reuses cell views
 * and gives each one the row size, the caller's refresh listener and a click callback. Clicks
 * become Album events in the CardBook scene and Select events everywhere else.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;


namespace Quaretra
{
	public class CardBookListView : View, IEnhancedScrollerDelegate
	{
		public enum EventType
		{
			Album,
			Select,
		}

		[SerializeField]
		private EnhancedScroller scroller = null;

		[SerializeField]
		private CardBookAlbumCellView cellViewPrefab = null;

        [SerializeField]
        private int row = 2;

        [SerializeField]
        private float cellViewSize = 0f;

        [SerializeField]
        private RectTransform left = null;

        [SerializeField]
        private RectTransform right = null;

		CardBookAlbumCellView. RefreshDelegate refreshListener = null;
        int maxCount = 0;

		//===================================================================

		public void Initialize()
		{
			this.scroller.Delegate = this;
		}

		public void SetData(float count, CardBookAlbumCellView.RefreshDelegate listener)
		{
            // Example: 7 cards with row 2 give CeilToInt(3.5) = 4 cells, and the last cell asks
            // for cards 6 and 7.
            this.maxCount = Mathf.CeilToInt(count / this.row);
			this.refreshListener = listener;

            UnityEngine.Events.UnityAction<Vector2> changeListener = (pos) => 
            {
                // Only the horizontal normalized position is compared: the left arrow hides at
                // exactly x 0 and the right arrow at exactly x 1.
                pos.y = 0f;
                this.left.gameObject.SetActive(pos != Vector2.zero);
                this.right.gameObject.SetActive(pos != Vector2.right);
            };

			this.scroller.ReloadData();
            this.scroller.ScrollRect.onValueChanged.RemoveListener(changeListener);
            this.scroller.ScrollRect.onValueChanged.AddListener(changeListener);
		}

        #region delegate

        public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return this.maxCount;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
            return this.cellViewSize;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var view = scroller.GetCellView(this.cellViewPrefab) as CardBookAlbumCellView;
			if (view != null)
			{
				view.name = dataIndex.ToString();
				// dataIndex is set before SetData because the cell derives its card offset from
				// it.
				view.dataIndex = dataIndex;
				view.cellIndex = cellIndex;

                view.SetData(this.row, this.refreshListener, (go) =>
				{
					if(SceneControl.SceneId == SceneControl.SCENE_TYPE.CardBook)
					{
						this.DoEvent<EventType>(EventType.Album, go);
					}
					else
					{
						this.DoEvent<EventType>(EventType.Select, go);
					}
				});
			}

			return view;
		}

        #endregion

		public void JumpToDataIndex(int dataIndex, bool isTween)
        {
            // Out-of-range indexes wrap: with 4 cells, -1 jumps to cell 3 and 4 jumps to cell 0,
            // and the jump is immediate.
            dataIndex = 0 > dataIndex ? this.scroller.NumberOfCells - 1 : dataIndex < this.scroller.NumberOfCells ? dataIndex : 0;

            float jumpToOffset = this.scroller.pageJumpToOffset;
            float cellCenterOffset = this.scroller.pageCellCenterOffset;
            this.scroller.JumpToDataIndex(dataIndex, jumpToOffset, cellCenterOffset, true, EnhancedScroller.TweenType.immediate, 0, null);
        }
	}
}
