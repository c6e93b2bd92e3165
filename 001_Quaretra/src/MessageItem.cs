/*
 * Shows one mailbox message row inside an EnhancedScroller. SetData fills the labels, chooses
 * between the receive and delete buttons, and decides whether a countdown runs. While the
 * countdown is on, Update rewrites the remaining-time text every frame from
 * TimeControl.CurrentTime. Once expiry passes, the countdown stops and the message is reported
 * through the callback as a Delete. Button clicks go through the same callback, tagged with
 * ObjectId and a BUTTON_TYPE.
 */
using System;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class MessageItem : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
	{
		/// <summary>
		/// Display data for one row; timeFunc supplies the clock used only for the initial
		/// live-or-expired check in SetData.
		/// </summary>
		public class Params
		{
			public long objectId;
			public int type;
			public string daysText;
			public string hoursText;
			public string minutesText;
			public string secondsText;
			public string expiredText;
			public string receiveText;
			public string deleteText;
			public string subject;
			public string sender;
			public bool isReceipt;
			public bool isOdd;
			public DateTime expiredTime;
			public Func<DateTime> timeFunc;
			public Action<long, BUTTON_TYPE> clickedCallback;
		}

		public enum BUTTON_TYPE
		{
			Detail = 0,
			Receipt,
			Delete,
		}

		[SerializeField] private Button btnDetail;
		[SerializeField] private Image imageType;
		[SerializeField] private FlowTitle title;
		[SerializeField] private Text sender;
		[SerializeField] private Text remainingTime;
		[SerializeField] private Text expiredTime;
		[SerializeField] private ExpandButton btnReceipt;
		[SerializeField] private ExpandButton btnDelete;
		[SerializeField] private SpritesComponent typeSprites;
		public long ObjectId { get; private set; }

		private Action<long, BUTTON_TYPE> clickedCallback;
		private DateTime expiredDateTime;
		private bool timeCheck;
		private string daysText;
		private string hoursText;
		private string minutesText;
		private string secondsText;
		private bool isDestroy;

		public void SetData (Params p)
		{
			ObjectId = p.objectId;
			// Birthday messages reuse the notice sprite; every other type indexes typeSprites by
			// its int value.
			imageType.sprite = p.type == (int)MessageType.BIRTHDAY ? typeSprites.GetSprite (MessageType.NOTICE) : typeSprites.GetSprite (p.type);
			title.SetText(p.subject);
			sender.text = p.sender;
			expiredTime.text = p.expiredText;
			btnReceipt.Text = p.receiveText;
			btnDelete.Text = p.deleteText;
			// Both buttons start hidden so a recycled cell never keeps the previous message's
			// button; then exactly one is shown.
			btnReceipt.gameObject.SetActive (false);
			btnDelete.gameObject.SetActive (false);
			
			if(p.isReceipt)
			{
				btnReceipt.gameObject.SetActive (true);
			}
			else
			{
				btnDelete.gameObject.SetActive (true);
			}
			btnDetail.interactable = true;
			expiredDateTime = p.expiredTime;
			daysText = p.daysText;
			hoursText = p.hoursText;
			minutesText = p.minutesText;
			secondsText = p.secondsText;
			DateTime now = p.timeFunc ();

            // While the message is still live the countdown is shown and Update drives it;
            // otherwise the countdown stops and the expired text is shown.
            if (now < p.expiredTime)
			{
				timeCheck = true;
				remainingTime.gameObject.SetActive (true);
				expiredTime.gameObject.SetActive (false);
			}
			else
			{
				timeCheck = false;
				remainingTime.gameObject.SetActive (false);
				expiredTime.gameObject.SetActive (true);
				if(clickedCallback != null)
				clickedCallback (ObjectId, BUTTON_TYPE.Delete);
			}
			
			// The new callback is stored at the end, and from here on clicks and the Update expiry
			// report use p.clickedCallback.
			clickedCallback = p.clickedCallback;
		}

		private void Update ()
		{
			if (timeCheck && !isDestroy)
			{
				DateTime now = TimeControl.CurrentTime;
				TimeSpan time = expiredDateTime - now;
				
				// Shows the two largest units. For example, 1 day 5 h left shows only "1" plus
				// daysText, 2 h 7 m shows "2" hoursText " 7" minutesText, and under a minute shows
				// seconds only.
				if (0 < time.Days)
				{
					remainingTime.text = string.Format ("{0}{1}", time.Days, daysText);
				}
				else if (0 < time.Hours)
				{
					remainingTime.text = string.Format ("{0}{1} {2}{3}", time.Hours, hoursText, time.Minutes, minutesText);
				}
				else if (0 < time.Minutes)
				{
					remainingTime.text = string.Format ("{0}{1} {2}{3}", time.Minutes, minutesText, time.Seconds, secondsText);
				}
				else
				{
					remainingTime.text = string.Format ("{0}{1}", time.Seconds, secondsText);
				}

                // Expiry is reported once, because timeCheck is cleared before the callback and
                // later frames skip this block.
                if (now > expiredDateTime)
				{
					
					timeCheck = false;
					if(clickedCallback != null)
					clickedCallback (ObjectId, BUTTON_TYPE.Delete);
				}
			}
		}

		private void OnDestroy ()
		{
			isDestroy = true;
		}

		public void OnClickedDetail()
		{
			if (clickedCallback != null)
			{
				clickedCallback (ObjectId, BUTTON_TYPE.Detail);
			}
		}

		public void OnClickedReceipt()
		{
			if (clickedCallback != null)
			{
				clickedCallback (ObjectId, BUTTON_TYPE.Receipt);
			}
		}

		public void OnClickedDelete()
		{
			if (clickedCallback != null)
			{
				clickedCallback (ObjectId, BUTTON_TYPE.Delete);
			}
		}
	}
}
