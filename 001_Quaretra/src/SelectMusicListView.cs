/*
 * A vertical music list driven by an EnhancedScroller, with this view as the scroller's delegate.
 * It reports maxCount rows, all of height space, and passes the shared listener to each recycled
 * cell. Clicking a row stores that row's dataIndex in SelectedIndex and raises EVENT.Item. SetSlot
 * sets the count and listener and reloads; before it is called the count is 0 and no rows are
 * shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
	public class SelectMusicListView : View, IEnhancedScrollerDelegate
	{
		public enum EVENT {
			Item,
			Unlock
		}

		public EnhancedScroller Scroller
		{
			get
			{
				return scroller;
			}
		}

		public float Space
		{
			get
			{
				return space;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}

			set
			{
				selectedIndex = value;
			}
		}

		[SerializeField] private EnhancedScroller scroller = null;
		[SerializeField] private EnhancedScrollerCellView cellViewPrefab = null;

		[SerializeField] private float space = 0;

		private SelectMusicListCellView.OnEventListener onEventListener = null;
		private int maxCount = 0;
		private int selectedIndex = 0;

		private void Awake()
		{
			scroller.Delegate = this;
		}

		public void SetSlot( int maxCount, SelectMusicListCellView.OnEventListener eventListener )
		{
			this.maxCount = maxCount;
			onEventListener = eventListener;
			scroller.ReloadData();
		}

		public void Refresh()
		{
			scroller.RefreshActiveCellViews();
		}

		public void JumpToDataIndex( int dataIndex, bool isTween )
		{
			// インデックスが負の場合はハマるようなので、弾いている
			if( dataIndex < 0 )
			{
				return;
			}

			// 無理矢理ハマるのを抑えている
			if( dataIndex < ( maxCount - 5 ) )
			{
				float offset = scroller.snapJumpToOffset;
				float centerOffset = scroller.snapCellCenterOffset;
				EnhancedScroller.TweenType snapTweenType = scroller.snapTweenType;
				// With isTween false the tween time is 0, so the jump is instant.
				float snapTweenTime = isTween ? scroller.snapTweenTime : 0.0f;
				scroller.JumpToDataIndex( dataIndex, offset, centerOffset, true, snapTweenType, snapTweenTime );
			}
			else
			{
				// For the last five rows the snap jump is skipped and the scroll position is set
				// straight to the end. Example: maxCount 20, space 100, padding 10 and 10, rect
				// 500 gives 2000 + 20 - 500 = 1520.
				float rectSize = scroller.ScrollRectSize;
				RectOffset padding = scroller.padding;
				scroller.ScrollPosition = ( maxCount * space ) + padding.top + padding.bottom - rectSize;
			}
		}

		public int GetNumberOfCells( EnhancedScroller scroller )
		{
			return maxCount;
		}

		public float GetCellViewSize( EnhancedScroller scroller, int dataIndex )
		{
			return space;
		}

		/// <summary>
		/// Cells come from the scroller's recycling pool. The click lambda reads cellView.dataIndex
		/// when the click happens, so a reused cell reports the row it currently shows.
		/// </summary>
		public EnhancedScrollerCellView GetCellView( EnhancedScroller scroller, int dataIndex, int cellIndex )
		{
			var cellView = this.scroller.GetCellView( cellViewPrefab ) as SelectMusicListCellView;
			if( cellView != null )
			{
				cellView.name = dataIndex.ToString();
				cellView.dataIndex = dataIndex;
				cellView.cellIndex = cellIndex;
				cellView.SetItem( onEventListener,
					( go ) =>
					{
						selectedIndex = cellView.dataIndex;
						DoEvent( EVENT.Item );
					}
				);
			}

			return cellView;
		}
	}
}
