/*
 * Comeback attendance popup that lists one reward cell per day in an EnhancedScroller. The
 * caller's delegate supplies the cell data for each index. After binding itself as the scroller's
 * delegate and loading the data, the popup jumps to the focus index. Tapping a cell or going back
 * raises the Reward event.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Quaretra;

namespace Quaretra
{
	public class ComebackAttendancePopup : MessagePopup, IEnhancedScrollerDelegate
	{
		/// <summary>
		/// Called for each requested cell with its data index and view. Returns the param to
		/// display.
		/// </summary>
		public delegate ComebackRewardItemView.Param ComebackRewardItemListener(int index, ComebackRewardItemView cellView);

		public enum EVENT
		{
			Reward,
		}
		
		public class Param : MessagePopup.Param
		{
			public ComebackRewardItemListener cellParams;
			public int dayCount;

			public int focusIndex;
		}
		
		[SerializeField] EnhancedScroller enhancedScroller;
		[SerializeField] EnhancedScrollerCellView cellViewPrefab;
		[SerializeField] float cellViewSize;
			
		protected override void OnBuild()
		{
			base.OnBuild();

			Param p = (Param)paramBuffer;

			enhancedScroller.Delegate = this;
			enhancedScroller.ReloadData();
			
			// Must follow ReloadData, because the index clamp reads the scroller's cell count.
			this.JumpToDataIndex(p.focusIndex, false);
		}
			
		public override void OnBack()
		{
			// Raised with a null argument, whereas cell taps pass the cell's GameObject.
			this.DoEvent<EVENT>(EVENT.Reward, null);

			base.OnBack();
		}

		#region EnhancedScorller Delegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			Param param = (Param)paramBuffer;

			return param.dayCount;
		}
		
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return cellViewSize;
		}
		
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			Param param = (Param)paramBuffer;

			ComebackRewardItemView cellView = scroller.GetCellView(cellViewPrefab) as ComebackRewardItemView;
			
			if (cellView != null)
			{
				cellView.name = dataIndex.ToString();
				cellView.dataIndex = dataIndex;
				cellView.cellIndex = cellIndex;
				
				ComebackRewardItemView.Param p = param.cellParams(dataIndex, cellView);
				
				cellView.SetData(p,
					() =>
					{
				   		DoEvent<EVENT>(EVENT.Reward, cellView.gameObject);
					});
			}
			return cellView;
		}
		#endregion
		
		public void JumpToDataIndex(int dataIndex, bool isTween)
		{
			// Negative indices go to the last cell, in-range indices stay, and anything past the
			// end becomes 1. With 7 days, -1 gives 6, 3 stays 3 and 9 gives 1.
			dataIndex = dataIndex < 0 ? enhancedScroller.NumberOfCells-1 : (dataIndex < enhancedScroller.NumberOfCells) ? dataIndex : 1;
			
			float normalizedOffset = enhancedScroller.pageJumpToOffset;
			float jumpToOffset = enhancedScroller.pageCellCenterOffset;
			EnhancedScroller.TweenType tweenType = enhancedScroller.snapTweenType;
			float tweenTime = (isTween) ? enhancedScroller.pageTime : 0f;
			
			// Moves immediately with zero tween time, using the scroller's page jump and cell
			// centre offsets.
			enhancedScroller.JumpToDataIndex(dataIndex, normalizedOffset, jumpToOffset, true, EnhancedScroller.TweenType.immediate, 0f, null);
		}
	}
}
