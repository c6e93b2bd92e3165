/*
 * Shows a scrolling list of achievement cells and calls the owner's update listener once per frame
 * while the popup exists. OnBuild makes the popup the EnhancedScroller's delegate and starts that
 * per-frame loop. The scroller then pulls the row count, a fixed row size and recycled cell views
 * from the Param in paramBuffer. Refresh swaps in a new list, reloads the scroller and starts
 * another loop. Cell button presses come back as Button events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using Ext.Async;
using Ext.String;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Unity3D.UI;

namespace Quaretra
{
	public class AchievementPopup : Popup, IEnhancedScrollerDelegate
	{	
		public enum EventType
		{
			Button,
			Expire,
		}
		
		public delegate void OnUpdateEventListener(AchievementPopup popup);
		
		public class Param : Popup.Param
		{
			public List<AchievementCellView.Param> cellParams = null;

			public OnUpdateEventListener onUpdateEventListener = null;
			
			public Func<DateTime> timeFunc = null;
		}
		
		[SerializeField]
		private EnhancedScroller enhancedScroller = null;
		
		[SerializeField]
		private EnhancedScrollerCellView cellViewPrefab = null;
		
		[SerializeField]
		private Single cellViewSize = 0f;
		
		// Use this for initialization
		protected override void OnBuild()
		{			
			base.OnBuild();
			
			var param = (Param) paramBuffer;
			
			enhancedScroller.Delegate = this;
			
			// The predicate uses Unity's overloaded equality, so `this == null` becomes true once
			// the popup object is destroyed; UpdateTask checks this signal to end its loop.
			var refreshTaskSignal = new CancellableSignal(delegate() { return this == null; }, null);
						
			CoroutineTaskManager.AddTask(UpdateTask(refreshTaskSignal, param));
		}
		
		protected override void OnRefresh()
		{
			base.OnRefresh();
			
			enhancedScroller.ReloadData();
		}
		
		public void Refresh(List<AchievementCellView.Param> cellParams)
		{
			var param = (Param) paramBuffer;
			
			// The new list must be stored before Refresh(), because OnRefresh reloads the
			// scroller, which reads param.cellParams straight away.
			param.cellParams = cellParams;
			
			Refresh();
			
			var refreshTaskSignal = new CancellableSignal(delegate() { return this == null; }, null);
						
			CoroutineTaskManager.AddTask(UpdateTask(refreshTaskSignal, param));
		}
		
		private IEnumerator UpdateTask(CancellableSignal signal, Param param)
		{
			var wfef = new WaitForEndOfFrame();
			
			while(true)
			{
				// The listener is called before the first wait and before any cancel check, so it
				// runs at least once and must be set.
				param.onUpdateEventListener(this);

				yield return wfef;
				
				if(CancellableSignal.IsCanceled(signal))
					yield break;
			}
		}

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			var param = (Param) paramBuffer;
			
			// The count fixes the range of data indexes that GetCellView receives, 0 to Count-1;
			// for example, 4 entries give indexes 0 through 3.
			return param.cellParams.Count;
		}
		
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return cellViewSize;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var param = (Param) paramBuffer;
			
			// If the recycled or instantiated view is not an AchievementCellView, the `as` cast
			// yields null and null is returned with no data bound.
			var cellView = scroller.GetCellView(cellViewPrefab) as AchievementCellView;
						
			if(cellView != null)
			{
				cellView.gameObject.name = dataIndex.ToString();
				
				cellView.dataIndex = dataIndex;
				cellView.cellIndex = cellIndex;
				
				// A press forwards the pressed GameObject to DoEvent as EventType.Button.
				cellView.SetData(param.cellParams[dataIndex], delegate (GameObject go) { DoEvent(EventType.Button, go); });
			}

			return cellView;
		}
	}
}
