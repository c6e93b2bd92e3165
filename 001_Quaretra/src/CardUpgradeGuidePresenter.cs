/*
 * Shows, at most once per calendar day per stored user, a guide to the player's max-level cards of
 * grade S and A. OnOpen calls IsValid, which compares the current time with LastOpenTime, stores
 * the current time, and rebuilds cardMap with S cards under key 0 and A cards under key 1. If at
 * least one card is found, the textures are preloaded and the two-tab popup opens. tabIndex is
 * shared by SetTab and OnCard, so a tapped cell index is looked up in the tab currently shown.
 */
namespace Quaretra
{
	using System;
	using System.Collections.Generic;

	using Ext;
	
	using UnityEngine;
	
	public class CardUpgradeGuidePresenter : IPresenter
	{
		// MARK: - Properties
		private Dictionary<int, List<Card>> cardMap;
		/// <summary>
		/// Key into cardMap for the visible tab: 0 for the S list, 1 for the A list.
		/// </summary>
		private int tabIndex;
		
		// MARK: - Life Cycle
		
		public CardUpgradeGuidePresenter()
		{
		}
		
		// MARK: - IPresenter


        /// <summary>
        /// 마지막에 가이드가 열린 시간
        /// </summary>
        public DateTime LastOpenTime
        {
            get
            {
                // With no opened user, the getter returns DateNone and the setter stores nothing.
                if (UserControl.IsOpened)
                {
                    // The PlayerPrefs key appends UserControl.ObjectId, so each user keeps a
                    // separate time. The value is a Unix millisecond string and defaults to
                    // DateNone when absent.
                    string key = string.Format("5398362846103821_{0}", UserControl.ObjectId);
                    string defaultPrefsValus = SystemExtension.DateNone.DateTimeToUnixTimeMsString();
                    return PlayerPrefs.GetString(key, defaultPrefsValus).MsStringToDateTime();
                }

                return SystemExtension.DateNone;
            }

            set
            {
                if (UserControl.IsOpened)
                {
                    string key = string.Format("5398362846103821_{0}", UserControl.ObjectId);
                    PlayerPrefs.SetString(key, value.DateTimeToUnixTimeMsString());
                }
            }
        }
		
		protected override void OnOpen()
		{
			if(IsValid())
			{
				Dictionary<int, List<Card>>.Enumerator it = cardMap.GetEnumerator();
				while(it.MoveNext())
				{
					List<Card> list = it.Current.Value;
					if(list == null) continue;
					for(int i=0; i<list.Count; i++)
					{
						Card card = list[i];
						if(card == null) continue;
						card.Preload("Card");
					}
				}
				
				// 리소스 로드
				LoadingIndicator.Active(1006);
				PreloadControl.PreloadTexture("Card", ()=> {
					LoadingIndicator.Complete();
					
					// 팝업을 연다.
					tabIndex = 0;
					OpenPopup();
				});
			}
			else
			{
				Close(true);
			}
		}
		
		// MARK: - Valid
		
		private bool IsValid()
		{
			DateTime now = TimeControl.CurrentTime;
			bool sameYear = now.Year == LastOpenTime.Year;
			bool sameDay = now.DayOfYear == LastOpenTime.DayOfYear;
			// The time is saved before the result is known, so a second call on the same day
			// returns false even if the first call found no cards.
			LastOpenTime = now;
			
			// Only year and day-of-year are compared. An open at 23:59 followed by one at 00:01
			// the next day counts as a new day, while two opens on the same date do not.
			if(!sameYear || !sameDay)
			{
				if(cardMap == null) cardMap = new Dictionary<int, List<Card>>();
				cardMap.Clear();
				
				Dictionary<long, Card>.Enumerator it = InventoryControl.CardMap.GetEnumerator();
				while(it.MoveNext())
				{
					Card card = it.Current.Value;
					
					// 카드가 없다.
					if(card == null) continue;
					
					// 최고 레벨이 아니다.
					if(false == card.IsMaxLevel) continue;

					// Cards of any grade other than S or A are left out.
					switch(card.Grade)
					{
						case CardGrade.S: AddCard(0, card); break;
						case CardGrade.A: AddCard(1, card); break;
					}
				}
				
				// True only if at least one max-level S or A card was found.
				return 0 < cardMap.Count;
			}
			
			return false;
		}
		
		private void AddCard(int key, Card card)
		{
			if(!cardMap.ContainsKey(key)) cardMap.Add(key, new List<Card>());
			List<Card> list = GetCardList(key);
			
			if(list == null)
			{
				list = new List<Card>();
				cardMap.Add(key, list);
			}
			
			list.Add(card);
		}
		
		private List<Card> GetCardList(int key)
		{
			List<Card> result = null;
			if(cardMap.TryGetValue(key, out result)) return result;
			
			return null;
		}
		
		// MARK: - Popup
		
		private void OpenPopup()
		{
			CardUpgradeGuidePopup.Param args = new CardUpgradeGuidePopup.Param();
			args.title = LocaleControl.GetString(6082, LocaleType.Title, 0);
			args.notice = LocaleControl.GetString(6082, LocaleType.Message, 0);
			args.empty = LocaleControl.GetString(6082, LocaleType.Message, 1);
			args.btnTabText = new List<string>();
			args.btnTabText.Add(LocaleControl.GetString(6082, LocaleType.Button, 0));
			args.btnTabText.Add(LocaleControl.GetString(6082, LocaleType.Button, 1));
			SetTab(args, 0);

			Popup.Open("Popup_Card_Upgrade_Guide", args, (Popup popup, Popup.Result btn)=> {
				// OK closes with false and any other result closes with true. OnSelected reaches
				// the OK path by calling popup.Ok() after the Inventory scene opens.
				Close(!btn.isOk);
			}, (Popup popup)=> {
				CardUpgradeGuidePopup childPopup = (CardUpgradeGuidePopup)popup;
				popup.BindEvent<CardUpgradeGuidePopup.EventType>(CardUpgradeGuidePopup.EventType.Tab, (evt, arg)=> {
					OnTab(childPopup, (GameObject)arg);
				});
				popup.BindEvent<CardUpgradeGuidePopup.EventType>(CardUpgradeGuidePopup.EventType.Card, (evt, arg)=> {
					OnCard(childPopup, (GameObject)arg);
				});
			});
		}
		
		private void OnTab(CardUpgradeGuidePopup popup, GameObject go)
		{
			Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			// The tab button's GameObject name must be its index as an integer, or int.Parse
			// throws.
			int newIndex = int.Parse(go.name);
			
			CardUpgradeGuidePopup.Param param = (CardUpgradeGuidePopup.Param)popup.GetParam();
			SetTab(param, newIndex);
			popup.Refresh();
		}
		
		private void OnCard(CardUpgradeGuidePopup popup, GameObject go)
		{
			// The cell's GameObject name is its index into the current tab's list. The indexes
			// line up because IsValid never adds a null card, so SetTab skips none.
			int index = int.Parse(go.name);
			List<Card> cards = GetCardList(tabIndex);
			Card card = cards[index];
			if(card != null) OnSelected(popup, card);
		}
		
		// MARK: - Convert
		
		private void SetTab(CardUpgradeGuidePopup.Param param, int index)
		{
			tabIndex = index;
			param.tabIndex = index;
			param.cellParams = new List<CardUpgradeGuideCellView.Param>();
			// Tab 0 shows S cards with target grade R; tab 1 shows A cards with target grade S.
			if(tabIndex == 0) { param.gradeBefore = CardGrade.S; param.gradeAfter = CardGrade.R;}
			else { param.gradeBefore = CardGrade.A; param.gradeAfter = CardGrade.S; }
			
			// 카드 정보를 생성한다.
			List<Card> cards = GetCardList(tabIndex);
			if(cards != null)
			{
				for(int i=0; i<cards.Count; i++)
				{
					Card card = cards[i];
					if(card == null) continue;
					CardUpgradeGuideCellView.Param app = new CardUpgradeGuideCellView.Param();
					app.cardParam = ViewControl.GetCardLargeParam(card, true);
					param.cellParams.Add(app);
				}
			}
		}
		
		void OnSelected(CardUpgradeGuidePopup popup, Card card) 
		{
			Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			// ForceSelectCard hands the card to the Inventory scene. The guide popup is confirmed
			// only once that scene's open callback runs.
			InventoryControl.ForceSelectCard = card;
			LoadingIndicator.Active(2017);
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory, ()=> {
				popup.Ok();
			});
		}
	}
}
