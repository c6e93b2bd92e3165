/*
 * Feeds a chat list one entry at a time. After Initialize and SetData, it asks chatListener for a
 * new Param immediately and then every refreshTime seconds of unscaled time, skipping ticks while
 * a popup is shown. Each non-null Param is appended to dataList and the scroller reloaded; the
 * delegate methods give the scroller each entry's stored height and fill recycled cells. The view
 * stays at the bottom if it was there, and otherwise keeps its position.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;


namespace Quaretra
{
	public class MyRoomChatView : View, IEnhancedScrollerDelegate
	{
		public class Param
		{
			public ChatType speechType;
			public string text;
			public float height;

			public Param (ChatType type, string str)
			{
				speechType = type;
				text = str;
				height = 0;
			}
		}

		[SerializeField] private EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
		[SerializeField] private MyRoomChatCellView cellViewPrefab;
		[SerializeField] private Vector2 viewSize;
		private SmallList<Param> dataList;
		private float timeStart;
		private float timeLength;
		

		private void Update ()
		{
			// timeLength is zero until SetData runs, so Refresh is never reached from here before
			// chatListener exists.
			if (timeLength <= 0)
				return;
			
			if (Popup.IsShown)
				return;
			
			float time = Mathf.Clamp01 ((Time.unscaledTime - timeStart) / timeLength);
			
			// Clamp01 pins the ratio at 1 once refreshTime has elapsed; resetting timeStart then
			// schedules the next tick.
			if (time == 1)
			{
				timeStart = Time.unscaledTime;
				Refresh ();
			}
		}

		public void Initialize ()
		{
			scroller.Delegate = this;
			dataList = new SmallList<Param> ();
			timeStart = 0;
			timeLength = 0;
		}
		
		public delegate Param ChatDelegate (MyRoomChatCellView view);
		public ChatDelegate chatListener;
		
		public void SetData(float refreshTime, ChatDelegate listener)
		{
			chatListener = listener;
			timeStart = Time.unscaledTime;
			timeLength = refreshTime;
			
			Refresh ();
		}

		private void Refresh ()
		{
			Param param = chatListener (cellViewPrefab);
			if (param != null)
			{
				dataList.Add (param);
				bool isScrollBottom = false;
				float pos = scroller.ScrollRect.content.anchoredPosition.y;
				float size = scroller.ScrollRect.content.sizeDelta.y;
				// Counts as being at the bottom when within 2 units of the end; for example, with
				// content 500, view 300 and pos 199, 200 <= 201 holds.
				if (size - viewSize.y <= pos + 2)
				{
					isScrollBottom = true;
				}
				scroller.ReloadData ();
				size = scroller.ScrollRect.content.sizeDelta.y;
				if (size > viewSize.y)
				{
					scroller.ScrollPosition = isScrollBottom ? size - viewSize.y : pos;
				}
			}
		}
		

		#region implemented abstract members of EnhancedScrollerDelegate

		public int GetNumberOfCells (EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
		{
			return dataList.Count;
		}

		public float GetCellViewSize (EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
		{
			// The height is whatever the listener left in the Param; the constructor sets it to 0.
			return dataList [dataIndex].height;
		}

		public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView (EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			MyRoomChatCellView cell = scroller.GetCellView (cellViewPrefab) as MyRoomChatCellView;
            if (cell != null)
            {
                Param param = dataList[dataIndex];

                cell.name = dataIndex.ToString();
                cell.dataIndex = dataIndex;
                cell.cellIndex = cellIndex;
                cell.SetData(param.speechType, param.text);
            }
			return cell;
		}

		#endregion
	}
}
