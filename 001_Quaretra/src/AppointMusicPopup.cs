/*
 * Builds a message popup that can show a weekly requested song, a theme-limited deck of small
 * cards, and a button set chosen by PopupType. OnBuild reads the Param from paramBuffer. It shows
 * the song block only for AlarmPopup and PlayPopup. It then either lays out the card row, shifted
 * by card count, or shows a no-theme label with its background sized to the text. Finally it picks
 * which of the message, OK, shop, play and inventory controls are visible. The three button
 * handlers only raise a TouchEvent through DoEvent.
 */
using Ext.String;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class AppointMusicPopup : MessagePopup
	{	
		/// <summary>
		/// Popup Type.
		/// </summary>
		public enum PopupType {
			AlarmPopup,
			PlayPopup,
			NotChangePopup,
		}
		
		public enum TouchEvent {
			Shop,
			Play,
			Inventory,
		}

		public class Param : MessagePopup.Param {
			//---------------------------------------------------------------------
			// 
			// 멤버 변수
			//
			//---------------------------------------------------------------------
			/// <summary>
			/// Popup Type
			/// </summary>
			public PopupType popupType;
			
			/// <summary>
			/// 주간 신청곡 제목
			/// </summary>
			public string appointMusicTitle;
			
			/// <summary>
			/// 주간 신청곡 곡명
			/// </summary>
			public string appointMusicName;
			
			/// <summary>
			/// 주간 신청곡 이미지 path
			/// </summary>
			public DownloadPath appointMusicImagePath;
			
			/// <summary>
			/// 주간 신청곡 CardParams
			/// </summary>
			public List<CardSmallView.Param> cardParams;
			
			/// <summary>
			/// 주간신청곡 타이틀 텍스트
			/// </summary>
			public string titleText;
			
			/// <summary>
			/// 주간테마 유무
			/// </summary>
			public bool isThemeLimit;
			
			/// <summary>
			/// 주간테마 없을 시 텍스트
			/// </summary>
			public string noThemeText;
			
			/// <summary>
			/// 현재 주간테마
			/// </summary>
			public string appointTheme;
			
			/// <summary>
			/// 버튼 상점으로
			/// </summary>
			public string btnShopText;
			
			/// <summary>
			/// 버튼 플레이
			/// </summary>
			public string btnPlayText;
			
			/// <summary>
			/// 버튼 변경하지 않기
			/// </summary>
			public string btnInventoryText;
		}
		
		[Header("Music")]
		
		[SerializeField]
		private RectTransform weeklyMusic = null;
		
		[SerializeField]
		private Text weeklyMusicTitle = null;
		
		[SerializeField]
		private Text weeklyMusicName = null;
		
		[SerializeField]
		private RawImage weeklyMusicImage = null;
		
		[Header("Deck")]
		
		[SerializeField]
		private RectTransform deck = null;
		
		[SerializeField]
		private RectTransform card = null;
		
		[SerializeField]
		private List<CardSmallView> cards = new List<CardSmallView>();
		
		[SerializeField]
		private Text theme = null;
		
		/// <summary>
		/// These layout constants give the card row's base X and the spacing per card. They are
		/// used only when the card count differs from MaxCardCount.
		/// </summary>
		private readonly int CardBasePosX = 312;
		
		private readonly int CardIntervalPosX = 52;
		
		private readonly int MaxCardCount = 7;

		[Header("No Deck")]
		
		[SerializeField]
		private RectTransform noDeck = null;
		
		[SerializeField]
		private Image noThemeImage = null;
		
		[SerializeField]
		private Text noTheme = null;
		
		[Header("Buttons")]
		
		[SerializeField]
		private ExpandButton btnShop = null;
		
		[SerializeField]
		private ExpandButton btnPlay = null;
		
		[SerializeField]
		private ExpandButton btnInventory = null;

		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Param) paramBuffer;
			
			if(param.popupType == PopupType.AlarmPopup || param.popupType == PopupType.PlayPopup)
			{
				title.text = param.title;
				
				weeklyMusicTitle.text = param.appointMusicTitle;
				weeklyMusicName.text = param.appointMusicName;
				
				URLsControl.SetCdnTexture(weeklyMusicImage, param.appointMusicImagePath);
				
				weeklyMusic.gameObject.SetActive(true);
			}
			else
				weeklyMusic.gameObject.SetActive(false);
				
			// 유무에 따라서 on off
			if(param.isThemeLimit)
			{
				deck.gameObject.SetActive(true);
				noDeck.gameObject.SetActive(false);
				
				// cardParams must be non-null whenever isThemeLimit is set, since Count is read
				// here. With exactly seven cards, the container keeps its scene position.
				if(param.cardParams.Count != MaxCardCount)
				{
					// 카드 갯수에 따라 카드 위치 증감
					var posX = CardBasePosX - CardIntervalPosX * (param.cardParams.Count - 1);
					
					// The container shifts by one interval per card beyond the first. For example,
					// 3 cards give 312 - 52 * 2 = 208 and 1 card gives 312.
					card.SetLocalPositionX(posX);
				}

				// RefreshCard returns at once for an empty list, so the card views keep whatever
				// state they already had.
				RefreshCard(param.cardParams);
				
				theme.text = param.appointTheme;
			}
			else
			{
				noTheme.text = param.noThemeText;
				
				// The background is 84 units wider than the text's preferred width; for example, a
				// 200-wide text gives a 284-wide background.
				noThemeImage.rectTransform.SetSizeDeltaWidth(noTheme.preferredWidth + 84.0f);
				
				deck.gameObject.SetActive(false);
				noDeck.gameObject.SetActive(true);
			}
			
			// Popup Type에 따른처리
			switch(param.popupType) {
			// Each case sets the visibility of all three extra buttons. A value outside these
			// cases leaves the controls as the base popup built them.
			case PopupType.AlarmPopup :
				
				// 확인 버튼만 하단에 위치 해야함
				MessageVisible = false;
				// AlarmPopup keeps only the OK button.
				BtnOkVisible = true;
				
				btnShop.gameObject.SetActive(false);
				btnPlay.gameObject.SetActive(false);
				btnInventory.gameObject.SetActive(false);
				break;
				
			case PopupType.PlayPopup :
				
				// 상점으로/ 플레이 돌아가기 만 가능
				MessageVisible = false;
				// PlayPopup hides both the message and OK, and offers shop and play instead.
				BtnOkVisible = false;
				
				btnShop.Text = param.btnShopText;
				btnPlay.Text = param.btnPlayText;
				
				btnShop.gameObject.SetActive(true);
				btnPlay.gameObject.SetActive(true);
				btnInventory.gameObject.SetActive(false);
				break;
				
			case PopupType.NotChangePopup :
				
				// 상점으로 변경하지않기
				MessageVisible = true;
				// NotChangePopup shows the message and pairs the shop button with the inventory
				// button.
				BtnOkVisible = false;
				
				btnShop.Text = param.btnShopText;
				btnInventory.Text = param.btnInventoryText;
				
				btnShop.gameObject.SetActive(true);
				btnPlay.gameObject.SetActive(false);
				btnInventory.gameObject.SetActive(true);
				break;
			}
		}

		/// <summary>
		/// 상점으로.
		/// </summary>
		public void OnShop() {
			// The events carry no data, so the owner tells the actions apart by the TouchEvent
			// value alone.
			DoEvent(TouchEvent.Shop);
		}

		/// <summary>
		/// 플레이로 돌아가기.
		/// </summary>
		public void OnPlay() {
			DoEvent(TouchEvent.Play);
		}

		/// <summary>
		/// 변경하지 않기.
		/// </summary>
		public void OnInventory() {
			DoEvent(TouchEvent.Inventory);
		}

		/// <summary>
		/// The loop walks the card views, not the params. Params beyond cards.Count are ignored and
		/// cards beyond the params are hidden. A null card or a null param is skipped, which leaves
		/// that view unchanged.
		/// </summary>
		private void RefreshCard(List<CardSmallView.Param> paramList) {
			if(paramList == null || paramList.Count == 0)
				return;
			
			for (int i = 0; i < cards.Count; i++) {
				var card = cards[i];
				
				if(card == null)
					continue;
				
				if(i < paramList.Count) {
					var param = paramList[i];
					
					if(param == null)
						continue;
					
					card.Active();
					card.Refresh(param);
				}
				else
				{
					card.Inactive();
				}
			}
		}
	}
}
