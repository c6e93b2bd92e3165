/*
 * Runs the store screen. Tab buttons raise events, SetState stores the chosen StoreScene.TYPE, and
 * the view then shows that tab's menu and, in OnShowLayout, its effect. The Refresh*Item methods
 * fill a pooled list of StoreItem objects from an array of parameters. They report the last item's
 * position and height through ref arguments and size the horizontal scroll area from the item
 * count using GetScrollValue and GetContainerValue. Initialize sets the localized button texts,
 * and Show reads one of them to decide whether the transaction button appears.
 * RefreshOfferwallButton moves the probability and transaction buttons and can start a per-frame
 * coroutine that hides the event badge at closeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.UI;
using Mina.Wrapper;

namespace Quaretra
{
	public class StoreView : SceneView
	{
		#region Fields
		public enum EVENT
		{
			TabRecommend,
			TabDiamond,
			TabRuby,
			TabRhythmPoint,
			TabCardPack,
			TabHeadphone,
			BuyRecommend,
			BuyDiamondItem,
			BuyRhythmPoint,
			BuyCardPack,
			BuyHeadphone,
			OpenOfferwall,
			CardDetails,
			Percentage,
			Probability,
			Transaction,
		}

		[SerializeField]
		HeadlineView headlineView;

		[SerializeField]
		ExpandButton btnBack;

		[SerializeField]
		StoreRecommendView recommendView;

		[SerializeField]
		StoreRubyView rubyView;

		[SerializeField]
		StoreCardPackView cardPackView;

		[SerializeField]
		ScrollRect diamondScroll;

		[SerializeField]
		RectTransform diamondContainer;

		[SerializeField]
		ScrollRect rhythmPointScroll;

		[SerializeField]
		RectTransform rhythmPointContainer;

		[SerializeField]
		ScrollRect headphoneScroll;

		[SerializeField]
		RectTransform headphoneContainer;

		[SerializeField]
		GameObject tabs;

		[SerializeField]
		GameObject items;

		[SerializeField]
		Color basicTextColor;

		[SerializeField]
		Color selectTextColor;

		[SerializeField]
		ExpandButton btnOfferwall;

		[SerializeField]
		RectTransform offerwallEvent;

		[SerializeField]
		ExpandButton btnProbability;

		[SerializeField]
		ExpandButton btnTransaction;

		/// <summary>
		/// The current tab. It defaults to the first enum member until SetState runs, and both
		/// SelectedMenu and OnShowLayout read it.
		/// </summary>
		StoreScene.TYPE type;

		/// <summary>
		/// Indexed by (int)StoreScene.TYPE, so the list order must match the enum order.
		/// </summary>
		[SerializeField]
		List<Menu> menus;

		[SerializeField]
		RectTransform recommendEffect;

		[SerializeField]
		RectTransform diamondEffect;

		[SerializeField]
		RectTransform rhythmPointEffect;

		[SerializeField]
		RectTransform cardPackEffect;

		[SerializeField]
		RectTransform headphoneEffect;

		[SerializeField]
		RectTransform rubyEffect;

		/// <summary>
		/// Horizontal offset for each unit returned by GetScrollValue.
		/// </summary>
		private readonly float scrollSpaceValue = 178f;
		/// <summary>
		/// Container width added for each unit returned by GetContainerValue.
		/// </summary>
		private readonly float itemSpaceValue = 355f;
		private readonly float scrollbarSize = 0.15f;
		/// <summary>
		/// Item count used in GetScrollValue; the offset falls as the count approaches this value.
		/// </summary>
		private readonly int maxItemCount = 9;
		/// <summary>
		/// Three x slots for the row of buttons. With the offerwall button shown, probability takes
		/// slot 1 and transaction slot 2; without it, each moves one slot left.
		/// </summary>
		private readonly float[] btnPosX = new float[3] { 476.0f, 293.0f, 162.0f };
		#endregion Fields

		#region Properties

		public StoreRecommendView RecommendView
		{
			get
			{
				return recommendView;
			}
		}

		public StoreRubyView RubyView
		{
			get
			{
				return rubyView;
			}
		}

		public StoreCardPackView CardPackView
		{
			get
			{
				return cardPackView;
			}
		}

		public ScrollRect DiamondScroll
		{
			get
			{
				return diamondScroll;
			}
		}

		public RectTransform DiamondContainer
		{
			get
			{
				return diamondContainer;
			}
		}

		public ScrollRect RhythmPointScroll
		{
			get
			{
				return rhythmPointScroll;
			}
		}

		public RectTransform RhythmPointContainer
		{
			get
			{
				return rhythmPointContainer;
			}
		}

		public ScrollRect HeadphoneScroll
		{
			get
			{
				return headphoneScroll;
			}
		}

		public RectTransform HeadphoneContainer
		{
			get
			{
				return headphoneContainer;
			}
		}

		public override void Hide()
		{
			base.Hide();
			headlineView.Hide();

			tabs.gameObject.SetActive(false);
			items.gameObject.SetActive(false);
			btnBack.gameObject.SetActive(false);
			btnOfferwall.gameObject.SetActive(false);
			btnProbability.gameObject.SetActive(false);
			btnTransaction.gameObject.SetActive(false);
		}

		public override void Show()
		{
			base.Show();
			headlineView.Show();

			tabs.gameObject.SetActive(true);
			items.gameObject.SetActive(true);
			btnBack.gameObject.SetActive(true);
			btnOfferwall.gameObject.SetActive(true);
			btnProbability.gameObject.SetActive(true);
            // The transaction button appears only when its text is non-empty. Initialize fills
            // that text from the locale table.
            if(!string.IsNullOrEmpty(btnTransaction.Text))
            {
                btnTransaction.gameObject.SetActive(true);
            }
            else
            {
                btnTransaction.gameObject.SetActive(false);
            }
		}

		public void SetHeadline(string args)
		{
			headlineView.SetHeadline(args);
		}

		public void SetSceneTitle(params string[] args)
		{
			headlineView.SetSubTitle(args);
		}

		public void Initialize()
		{
			btnBack.Text = ViewControl.GetBackText();
			recommendView.NotExist.text = LocaleControl.GetString(20403116);
			btnOfferwall.Text = 					LocaleControl.GetString(20403206);
			btnProbability.Text = 					LocaleControl.GetString(20403920);
			btnTransaction.Text = LocaleControl.GetString(39990001);
		}

		public void RefreshOfferwallButton(bool isShow, bool isEvent, System.DateTime closeTime)
		{
			btnOfferwall.gameObject.SetActive(isShow);
			offerwallEvent.gameObject.SetActive(isEvent);

			// Example: isShow true puts probability at 293 and transaction at 162; isShow false
			// puts them at 476 and 293.
			btnProbability.CachedRectTransform.SetLocalPositionX(btnPosX[isShow ? 1 : 0]);
			btnTransaction.CachedRectTransform.SetLocalPositionX(btnPosX[isShow ? 2 : 1]);

			if (isEvent)
			{
				// The signal reports cancelled once this view compares equal to null, which for a
				// UnityEngine.Object means it has been destroyed. The coroutine then stops without
				// touching the badge.
				var cancelTokenSource = new Ext.Async.CancellableSignal(() => 
				{
					return this == null;
				});
				CoroutineTaskManager.AddTask(CheckEventTask(cancelTokenSource, closeTime));
			}
		}

		/// <summary>
		/// Waits one end of frame per pass and checks cancellation after each wait. Because this is
		/// a do-while, at least one frame passes even if closeTime has already gone by; after that
		/// the badge is hidden.
		/// </summary>
		IEnumerator CheckEventTask(Ext.Async.CancellableSignal signal, System.DateTime closeTime)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			do
			{
				yield return wfef;
				if (Ext.Async.CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while (TimeControl.CurrentTime < closeTime);

			offerwallEvent.gameObject.SetActive(false);
		}

		public void OnBack(GameObject go)
		{
			DoEvent(SystemEvent.Back, go);
		}

		/// <summary>
		/// 다이아몬드 아이템 갱신
		/// </summary>
		public void RefreshDiamondItem(List<StoreItem> shopItems, DiamondStoreItem.Param[] itemParams, ref float posY, ref float itemHeight)        
		{
			// Every pooled item is deactivated first, and then the first itemParams.Length items
			// are reactivated. Parameters beyond the pool size are ignored. posY and itemHeight
			// end with the values of the last item refreshed, and they stay unchanged if no item
			// was refreshed.
			for (int i = 0; i < shopItems.Count; ++i)
			{
				StoreItem shopItem = shopItems[i];
				shopItem.Inactive();

				if (itemParams != null && 
					i < itemParams.Length)
				{
					shopItem.Active();
					shopItem.Refresh(itemParams[i]);

					posY = shopItem.transform.parent.parent.localPosition.y;
					itemHeight = shopItem.RectTransBox.GetHeight();
				}
			}

			// Layout changes only when there is at least one item. Example: 7 items give an offset
			// of 1 unit (178) and a width of 4 units (1420); 4 items give an offset of 356 and a
			// width of 710.
			if(itemParams != null && itemParams.Length > 0)
			{
				diamondScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
				diamondContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

				// Sets the scroll back to its left edge after the content width changes.
				diamondScroll.horizontalNormalizedPosition = 0.0f;
				diamondScroll.horizontalScrollbar.size = scrollbarSize;
			}

			if(itemParams != null) {
				if(itemParams.Length <= 6)
					SetScrollMovementType(diamondScroll, ScrollRect.MovementType.Clamped);
				else
					SetScrollMovementType(diamondScroll, ScrollRect.MovementType.Clamped);
			}
		}

		/// <summary>
		/// AP 아이템 갱신
		/// </summary>
		public void RefreshRhythmPointItem(List<StoreItem> shopItems, StoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
		{
			// Follows the same pool-fill and sizing steps as RefreshDiamondItem, using the rhythm
			// point scroll and container.
			for (int i = 0; i < shopItems.Count; ++i)
			{
				StoreItem shopItem = shopItems[i];
				shopItem.Inactive();

				if (itemParams != null && i < itemParams.Length)
				{
					shopItem.Active();
					shopItem.Refresh(itemParams[i]);

					posY = shopItem.transform.parent.parent.localPosition.y;
					itemHeight = shopItem.RectTransBox.GetHeight();
				}
			}

			if (itemParams != null && itemParams.Length > 0)
			{
				rhythmPointScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
				RhythmPointContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

				rhythmPointScroll.horizontalNormalizedPosition = 0.0f;
				rhythmPointScroll.horizontalScrollbar.size = scrollbarSize;
			}

			if (itemParams != null)
			{
				if(itemParams.Length <= 6)
					SetScrollMovementType(rhythmPointScroll, ScrollRect.MovementType.Clamped);
				else
					SetScrollMovementType(rhythmPointScroll, ScrollRect.MovementType.Clamped);
			}
		}

		/// <summary>
		/// 헤드폰 아이템 갱신
		/// </summary>
		public void RefreshHeadphoneItem(List<StoreItem> shopItems, StoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
		{
			// Follows the same pool-fill and sizing steps as RefreshDiamondItem, using the
			// headphone scroll and container.
			for (int i = 0; i < shopItems.Count; ++i)
			{
				StoreItem shopItem = shopItems[i];
				shopItem.Inactive();

				if (itemParams != null &&
					i < itemParams.Length)
				{
					shopItem.Active();
					shopItem.Refresh(itemParams[i]);

					posY = shopItem.transform.parent.parent.localPosition.y;
					itemHeight = shopItem.RectTransBox.GetHeight();
				}
			}

			if (itemParams != null && itemParams.Length > 0)
			{
				headphoneScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
				HeadphoneContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

                headphoneScroll.horizontalNormalizedPosition = 0.0f;
				headphoneScroll.horizontalScrollbar.size = scrollbarSize;
			}

			if (itemParams != null) {
				if(itemParams.Length <= 6)
					SetScrollMovementType(headphoneScroll, ScrollRect.MovementType.Clamped);
				else
					SetScrollMovementType(headphoneScroll, ScrollRect.MovementType.Clamped);
			}
		}

        /// <summary>
        /// In double-row mode, a count of 6 or more gives ceil((9 - n) / 2): 6 gives 2, 8 gives 1
        /// and 9 gives 0. A count under 6 gives a fixed 2. In single-row mode the result is 9 - n.
        /// </summary>
        float GetScrollValue(int itemCount, bool doubleRow)
        {
            float value = 0;

            if(doubleRow)
            {
                if (itemCount >= 6)
                    value = (float)System.Math.Ceiling((maxItemCount - itemCount) * 0.5f);
                else
                    value = 2;
            }
            else
            {
                value = maxItemCount - itemCount;
            }

            return value;
        }

        /// <summary>
        /// Returns the number of itemSpaceValue widths added to the container. In double-row mode
        /// an even count gives n/2, so 6 gives 3 and 8 gives 4. An odd count gives
        /// (n+1)/2, so 7 gives 4.
        /// </summary>
        float GetContainerValue(int itemCount, bool doubleRow)
        {
            float value = 0;

            if(doubleRow)
            {
                if (itemCount % 2 == 0)
                    value = (float)System.Math.Truncate(itemCount * 0.5f);
                else
                    value = (float)System.Math.Truncate((itemCount + 1) * 0.5f);
            }
            else
            {
                // In single-row mode the result is one unit less than the count, so 5 items give
                // 4.
                value = itemCount - 1;
            }

            return value;
        }

		public StoreScene.TYPE Type
		{
			get
			{
				return type;
			}
		}

		public List<Menu> Menus
		{
			get
			{
				return menus;
			}
		}

		/// <summary>
		/// The loop starts at index 1, so every entry other than index 0 has its mark hidden after
		/// the Recommend mark is set.
		/// </summary>
		public void SetMark(bool value)
		{
			menus[(int)StoreScene.TYPE.Recommend].mark.gameObject.SetActive(value);
			for (int i = 1; i < menus.Count; ++i)
			{
				menus[i].mark.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// A free badge is only ever hidden here when its configured code is missing from the
		/// display list. When the ruby code is found, both the card pack and ruby badges are set
		/// from ad availability, which applies to the card pack badge regardless of the first
		/// check.
		/// </summary>
		public void SetFree()
		{
			List<CardStoreDataWrapper.Data> cards = CardStoreDataWrapper.DisplayList;
			bool isFree = false;
			for (int i = 0; i < cards.Count; ++i)
			{
				if(cards[i].Code == ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE))
				{
					isFree = true;
					break;
				}
			}

			if(isFree == false)
			{
				menus[(int)StoreScene.TYPE.CardPack].free.gameObject.SetActive(false);
			}

			isFree = false;
			List<RubyStoreDataWrapper.Data> rubies = RubyStoreDataWrapper.DisplayList;
			for (int i = 0; i < rubies.Count; ++i)
			{
				if (rubies[i].Code == ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE))
				{
					isFree = true;
					break;
				}
			}

			if (isFree == false)
			{
				menus[(int)StoreScene.TYPE.Ruby].free.gameObject.SetActive(false);
			}
            else 
			{
				menus[(int)StoreScene.TYPE.CardPack].free.gameObject.SetActive(ADControl.IsADEnable(ADType.CARDPACK1));
				menus[(int)StoreScene.TYPE.Ruby].free.gameObject.SetActive(ADControl.IsADEnable(ADType.CARDPACK2));
			}
		}

		public Menu SelectedMenu
		{
			get
			{
				// Reads type, so the result follows the most recent SetState call.
				return menus[(int)type];
			}
		}
		#endregion Properties

		#region Events
		/// <summary>
		/// Only switches the current tab's effect on; OnHideLayout is empty, so no effect is
		/// switched off in this view.
		/// </summary>
		public override void OnShowLayout()
		{
			switch (type)
			{
				case StoreScene.TYPE.Recommend:
					recommendEffect.gameObject.SetActive(true);
					break;
				case StoreScene.TYPE.Diamond:
					diamondEffect.gameObject.SetActive(true);
					break;
				case StoreScene.TYPE.RhythmPoint:
					rhythmPointEffect.gameObject.SetActive(true);
					break;
				case StoreScene.TYPE.CardPack:
					cardPackEffect.gameObject.SetActive(true);
					break;
				case StoreScene.TYPE.Headphone:
					headphoneEffect.gameObject.SetActive(true);
					break;
				case StoreScene.TYPE.Ruby:
					rubyEffect.gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}

		public override void OnHideLayout()
		{

		}

		/// <summary>
		/// type has to be assigned before the loop, because SelectedMenu reads it. Menus are
		/// compared by reference, so only the entry at index (int)type counts as selected.
		/// </summary>
		public void SetState(StoreScene.TYPE type)
		{
			this.type = type;
			foreach (Menu menu in menus)
			{
				if (SelectedMenu == menu)
				{
					menu.ItemsBase.SetActive(true);

					menu.selected.SetActive(true);
					menu.normal.SetActive(false);

					menu.button.TextColor = selectTextColor;
				}
				else
				{
					menu.ItemsBase.SetActive(false);

					menu.selected.SetActive(false);
					menu.normal.SetActive(true);

					//클릭 컬러를 적용하지 못하도록 한다.
					menu.button.InActiveAlphaPressed();

					menu.button.TextColor = basicTextColor;
				}
			}
		}

		public void SetScrollMovementType(ScrollRect scroll, ScrollRect.MovementType type) {
			scroll.movementType = type;
		}

		public void OnOpenOfferwall()
		{
			DoEvent(EVENT.OpenOfferwall);
		}

		public void OnProbability()
		{
			DoEvent(EVENT.Probability);
		}

		public void OnTransaction()
		{
			DoEvent(EVENT.Transaction);
		}

		public void OnTabRecommend()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			// Each tab handler plays the button sound and sends the update notice with a null
			// payload before raising its own tab event.
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabRecommend);
		}

		public void OnTabDiamond()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabDiamond);
		}

		public void OnTabRuby()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabRuby);
		}

		public void OnTabRhythmPoint()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabRhythmPoint);
		}

		public void OnTabCardPack()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabCardPack);
		}

		public void OnTabHeadphone()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
			DoEvent(EVENT.TabHeadphone);
		}

		/// <summary>
		/// Purchase and detail handlers pass the clicked GameObject as the event argument.
		/// </summary>
		public void OnDiamond(GameObject go)
		{
			DoEvent(EVENT.BuyDiamondItem, go);
		}

		public void OnRhythmPoint(GameObject go)
		{
			DoEvent(EVENT.BuyRhythmPoint, go);
		}

		public void OnHeadphone(GameObject go)
		{
			DoEvent(EVENT.BuyHeadphone, go);
		}

		public void OnCardDetails(GameObject go)
		{
			DoEvent(EVENT.CardDetails, go);
		}

		public void OnPercentage(GameObject go)
		{
			DoEvent(EVENT.Percentage, go);
		}

		#endregion Events

		#region Nested Types
		/// <summary>
		/// One entry for each store tab, holding that tab's button, item root, state objects and
		/// badge images.
		/// </summary>
		[System.Serializable]
		public class Menu
		{
			public ExpandButton button;
			public GameObject ItemsBase;
			public List<StoreItem> Items;
			public GameObject normal;
			public GameObject selected;
			public Image mark;
			public Image free;
			public Text normalText;
			public Text selectedText;
		}
		#endregion Nested Types
	}
}
