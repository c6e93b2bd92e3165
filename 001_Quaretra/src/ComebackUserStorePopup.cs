/*
 * Comeback user store popup. It fills localized labels, hands the item count and the per-item data
 * callback to its store view, and forwards the view's Buy and Detail events to the caller's
 * callbacks with the item index. The today toggle, card details and percentage buttons raise their
 * own events, and a checked toggle also closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class ComebackUserStorePopup : MessagePopup
	{
		public class Param : MessagePopup.Param
		{
			public int itemCount;
			public ComebackUserStoreCellView.OnEventListener getItemDataCallback;
			public Action<ComebackUserStorePopup, int> detailClickedCallback;
			public Action<ComebackUserStorePopup, int> buyClickedCallback;
		}

		public enum EVENT
		{
			Today,
			CardDetails,
			Percentage,
		}

		[SerializeField] ComebackUserStoreView storeView;

		public ComebackUserStoreView StoreView { get { return storeView; } }

		static ComebackUserStoreCellView.OnUpdateEventListener bsv;
		
		protected override void OnBuild()
		{
			base.OnBuild();

			Param p = (Param)paramBuffer;

			exchangeButtonText.text = LocaleControl.GetString(39990001L);
			percentageButtonText.text = LocaleControl.GetString(39990002L);
			todayConditionText.text = LocaleControl.GetString(30900002L);

			// The exchange button's parent is shown only when its localized text is not empty.
			if (!string.IsNullOrEmpty(this.exchangeButtonText.text))
			{
				this.exchangeButtonText.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				this.exchangeButtonText.transform.parent.gameObject.SetActive(false);
			}

			storeView.BindEvent<ComebackUserStoreView.EVENT>(ComebackUserStoreView.EVENT.Buy,
				(evt, arg) =>
				{
					if (p.buyClickedCallback != null)
					{
						// The item index is read from the sender GameObject's name. That name must
						// parse as an integer, or int.Parse throws.
						int selectIndex = int.Parse(((GameObject)arg).name);
						p.buyClickedCallback(this, selectIndex);
					}
				}
			);

			storeView.BindEvent<ComebackUserStoreView.EVENT>(ComebackUserStoreView.EVENT.Detail,
				(evt, arg) =>
				{
					if (p.detailClickedCallback != null)
					{
						// Detail events carry the index itself as a boxed int.
						p.detailClickedCallback(this, (Int32)arg);
					}
				}
			);

		}

		protected override void OnRefresh()
		{
			base.OnRefresh();

			Param p = (Param) paramBuffer;

			// An empty callback is passed, so a slot update does nothing here.
			storeView.SetSlot(p.itemCount, p.getItemDataCallback, (popup, view, index) => { } );
		}

		protected override void OnClose()
		{
			base.OnClose();
			Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
		}

		protected override bool OnClickOverride(GameObject go)
		{
			return false;
		}

		[SerializeField] Toggle todayToggle;
		[SerializeField] Text exchangeButtonText;
		[SerializeField] Text percentageButtonText;
		[SerializeField] Text todayConditionText;

		/// <summary>
		/// 오늘 더 이상 알리지 않음
		/// </summary>
		public void OnTodayCheck()
		{
			// The toggle state is sent before closing, so the handler receives it even when the
			// popup closes right after.
			DoEvent<EVENT>(EVENT.Today, todayToggle.isOn);
			if (todayToggle.isOn)
				Close ();
		}

		public void ScrollViewRefresh()
		{
			storeView.Refresh();
		}

		/// <summary>
		/// CardDetailsをタッチした時にコールされる
		/// </summary>
		public void OnCardDetails(GameObject go)
		{
			DoEvent<EVENT>(EVENT.CardDetails, null);
		}

		/// <summary>
		/// Percentageをタッチした時にコールされる
		/// </summary>
		public void OnPercentage(GameObject go)
		{
			DoEvent<EVENT>(EVENT.Percentage, null);
		}

	}
}
