using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

using Ext;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Quaretra;

namespace Quaretra
{
	public class HelpListView : View, IEnhancedScrollerDelegate {
		public class Data
		{
			public HelpListItemView.Param param;
			public float cellSize;

		}

		HelpListItemView.OnEventListener onEventListener;
		HelpPopup.HelpTextHeightListener onEvenHeightListener;

		[SerializeField]
		EnhancedScroller scroller;
		[SerializeField]
		EnhancedScrollerCellView cellViewPrefab;
		[SerializeField]
		float space;

		int maxCount;
		List<Data> _data;

      
		public EnhancedScroller Scroller
		{
			get
			{
				return this.scroller; 
			}
		}
		public float Space
		{
			get
			{
				return this.space;
			}
		}
		void Awake()
		{
			this.scroller.Delegate = this;
		}
		/// <summary>
		/// Reloads at once, then arms LateUpdate to reload twice more two frames later, once the
		/// cell sizes have settled.
		/// </summary>
		public void SetSlot(int maxCount, HelpListItemView.OnEventListener listener, HelpPopup.HelpTextHeightListener heightListener)
		{
			this.maxCount = maxCount;
			this.onEventListener = listener;
			this.onEvenHeightListener = heightListener;
			this.scroller.ReloadData();
			_reloadScrollerFrameCountLeft = 1;
		}
		public void Refresh()
		{
			this.scroller.RefreshActiveCellViews();
		}

		#region IEnhancedScrollerDelegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return this.maxCount;
		}

		/// <summary>
		/// Cell height comes from the popup's height listener, indexed by data index cast to short,
		/// so more than 32767 cells would wrap.
		/// </summary>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return this.onEvenHeightListener(null, 0 , (short)dataIndex);
		}

		int _reloadScrollerFrameCountLeft = -1;
		/// <summary>
		/// The counter goes 1, then 0 on the next frame (double reload), then -1, which stops the
		/// reloads until SetSlot arms them again.
		/// </summary>
		void LateUpdate()
		{
			if (_reloadScrollerFrameCountLeft != -1)
			{
				if (_reloadScrollerFrameCountLeft < 1)
				{
					scroller.ReloadData();
					scroller.ReloadData();
					//스크롤러를 한 번만 리로드할 경우, 원하는 크기대로 셀 위치가 나타나지 않습니다.
					//프레임마다 리로드한 다음 그려지지만, 눈에 보이지 않는 부분을 상쇄하기 때문에
					//다른 스크롤러 레이아웃보다 약간 느립니다.
					//이 문제를 해결하려면, _reloadScrollerFrameCount를 더 높은 값
					//(예: 2)로 설정할 수 있지만 눈에 띄는 딜레이가 발생합니다.
					//대신, 2번 사이클 동안 두번 리로드를 하는게, 딱 좋습니다(올바른 레이아웃과 뷰포트 사이즈)
				}
				_reloadScrollerFrameCountLeft--;
			}
		}

		/// <summary>
		/// Shared no-op callback, so getting a cell never allocates a lambda and the measured
		/// height is ignored here.
		/// </summary>
		static System.Action<HelpListItemView, float> ignoreHeight =
			(HelpListItemView view, float height) =>
			{
			};
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			HelpListItemView view = this.scroller.GetCellView(this.cellViewPrefab)
				as HelpListItemView;
			
					
			if (view != null)
			{
				view.name = dataIndex.ToString();
				view.dataIndex = dataIndex;
				view.cellIndex = cellIndex;

				
				view.SetItem(this.onEventListener, ignoreHeight);
			}

			return view;
		}
		#endregion

	}
}
