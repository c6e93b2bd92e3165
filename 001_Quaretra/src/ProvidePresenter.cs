/*
 * Shows the reward popups for items the player has just received, one at a time, from a static
 * queue of Info entries. Callers fill the queue with AddParam or AddParamInOrder, then call Open,
 * which may refresh the message list first and then calls OpenPopup. OpenPopup looks at the head
 * entry and hands it to the matching handler, which shows a popup, credits UserControl when it
 * closes, usually removes the head, and calls OpenPopup again. The chain ends when the queue is
 * empty or no data exists for the tag, and then the stored completion callback runs. In General
 * mode a handler shows the whole totals in ProvideControl.Data, while in InOrder mode it shows the
 * quantity carried by each entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Command;
using Quaretra.Network.Model;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
	/// <summary>
	/// All members are static, so only one popup chain can run at a time, and every caller shares
	/// the queue and the completion callback.
	/// </summary>
	public class ProvidePresenter
	{
		/// <summary>
		/// All is never queued or dispatched, because AddParam expands it into one entry per popup
		/// kind. CardPack and CardSheet entries come only from AddParamInOrder, and Card entries
		/// come only from AddParam.
		/// </summary>
		public enum ViewType
		{
			Card = 0,
			CardPack,
			CardSheet,
			Profile,
			Ruby,
			Diamond,
			RhythmPoint,
			Headphone,
			NicknameChanger,
			PassTicket,
			Exp,
			All
		}

		/// <summary>
		/// One queued popup. AddParam leaves category as None and quantity as 0; only
		/// AddParamInOrder fills them in, and the reward handlers read them only in InOrder mode.
		/// </summary>
		public class Info
		{
			public ViewType type;
			public ItemCategory category;
			public bool isAutoEquip;
			public bool isPurchase;
			public int quantity;

			public Info(ViewType type, ItemCategory category = ItemCategory.None, bool isAutoEquip = false, bool isPurchase = false, int quantity = 0)
			{
				this.type = type;
				this.category = category;
				this.isAutoEquip = isAutoEquip;
				this.isPurchase = isPurchase;
				this.quantity = quantity;
			}
		}

		/// <summary>
		/// The head node is the popup being shown. OpenPopup reads it without removing it, so a
		/// handler has to remove it before the chain can move on to the next entry.
		/// </summary>
		static LinkedList<Info> viewList = null;

		public class Param : IPresenter.Param
		{
			public PopupOpenType openType;
		}

		/// <summary>
		/// None matches neither card branch in OpenCard. Passing it sends the call straight to the
		/// post-box flag checks and the final branch.
		/// </summary>
		public enum CardType
		{
			Pack = 0,
			Sheet,
			None,
		}

		/// <summary>
		/// General shows the totals held in ProvideControl.Data for the tag. InOrder shows one
		/// popup per queued entry, using that entry's own quantity.
		/// </summary>
		public enum PopupOpenType
		{
			General = 0,
			InOrder
		}

		/// <summary>
		/// 노출될 팝업 타입 추가
		/// </summary>
		public static void AddParam(ViewType type, bool isAutoEquip = false, bool isPurchase = false, bool isClear = false)
		{
			// The queue is created on first use, so OpenPopup also has to treat a null queue as
			// empty.
			if(viewList == null) viewList = new LinkedList<ProvidePresenter.Info>();
			// With isClear set, entries not yet shown are dropped first. RequestRewardAgain uses
			// this to rebuild the full set after a second reward is granted.
			if(isClear) viewList.Clear();
			// All adds nine entries in a fixed order from Card to Exp. Only Card receives
			// isAutoEquip. Ruby, Diamond, RhythmPoint, Headphone and PassTicket receive
			// isPurchase, while Profile, NicknameChanger and Exp are always queued as
			// non-purchase.
			if(type == ViewType.All)
			{
				viewList.AddLast(new Info(ViewType.Card, ItemCategory.None, isAutoEquip, false, 0));
				viewList.AddLast(new Info(ViewType.Profile, ItemCategory.None, false , false, 0));
				viewList.AddLast(new Info(ViewType.Ruby, ItemCategory.None, false, isPurchase, 0));
				viewList.AddLast(new Info(ViewType.Diamond, ItemCategory.None, false, isPurchase, 0));
				viewList.AddLast(new Info(ViewType.RhythmPoint, ItemCategory.None, false, isPurchase, 0));
				viewList.AddLast(new Info(ViewType.Headphone, ItemCategory.None, false, isPurchase, 0));
				viewList.AddLast(new Info(ViewType.NicknameChanger, ItemCategory.None, false , false, 0));
				viewList.AddLast(new Info(ViewType.PassTicket, ItemCategory.None, false , isPurchase, 0));
				viewList.AddLast(new Info(ViewType.Exp, ItemCategory.None, false , false, 0));
			}
			else
				viewList.AddLast(new Info(type, ItemCategory.None, isAutoEquip, isPurchase, 0));
		}

		/// <summary>
		/// 들어온 순서대로 노출될 팝업 타입 추가
		/// </summary>
		public static void AddParamInOrder(List<RecentProvide> provideList, bool isAutoEquip = false, bool isPurchase = false)
		{
			// Nothing is cleared here, so these entries go after anything already queued.
			if(viewList == null) viewList = new LinkedList<ProvidePresenter.Info>();
			// List order is kept. For example, [FreeRuby 50, CardPackNormal, PaidDiamond 10]
			// queues Ruby with quantity 50, then CardPack, then Diamond with quantity 10.
			for(int i = 0; i < provideList.Count; i++)
			{
				RecentProvide recentProvide = provideList[i];
				// A category with no case here adds no entry, so it gets no popup.
				switch(recentProvide.item)
				{
				case ItemCategory.PaidDiamond:
				case ItemCategory.FreeDiamond:
					// Paid and free kinds share one view type, but the category is kept so that
					// InOrder crediting adds to the matching balance.
					viewList.AddLast(new Info(ViewType.Diamond, recentProvide.item, false, isPurchase, recentProvide.quantity));
					break;
				case ItemCategory.PaidRhythmPoint:
				case ItemCategory.FreeRhythmPoint:
					viewList.AddLast(new Info(ViewType.RhythmPoint, recentProvide.item, false, isPurchase, recentProvide.quantity));
					break;
				case ItemCategory.PaidHeadphone:
				case ItemCategory.FreeHeadphone:
					viewList.AddLast(new Info(ViewType.Headphone, recentProvide.item, false, isPurchase, recentProvide.quantity));
					break;
				case ItemCategory.PaidRuby:
				case ItemCategory.FreeRuby:
					viewList.AddLast(new Info(ViewType.Ruby, recentProvide.item, false, isPurchase, recentProvide.quantity));
					break;
				case ItemCategory.NicknameChanger:
					// Quantity is 0 because the nickname handler shows and credits
					// data.NicknameChanger, not the entry's quantity.
					viewList.AddLast(new Info(ViewType.NicknameChanger, recentProvide.item, false, false, 0));
					break;
				case ItemCategory.PassTicket:
					viewList.AddLast(new Info(ViewType.PassTicket, recentProvide.item, false, isPurchase, recentProvide.quantity));
					break;
				case ItemCategory.Exp:
					// Exp and Profile entries also carry 0, because their handlers read data.Exp
					// and data.Profiles.
					viewList.AddLast(new Info(ViewType.Exp, recentProvide.item, false, false, 0));
					break;
				case ItemCategory.Profile:
					viewList.AddLast(new Info(ViewType.Profile, recentProvide.item, false, false, 0));
					break;
				case ItemCategory.CardPackNormal:
				case ItemCategory.CardPackPremium:
				case ItemCategory.CardPackRuby:
				case ItemCategory.CardPackSign:
				case ItemCategory.CardPackPrism:
					// These pack categories go to the CardPack list in the data. The group below
					// goes to the CardSheet list.
					viewList.AddLast(new Info(ViewType.CardPack, recentProvide.item, isAutoEquip, false, 0));
					break;
				case ItemCategory.CardPackSpecial:
				case ItemCategory.CardPackC:
				case ItemCategory.CardPackB:
				case ItemCategory.CardPackA:
				case ItemCategory.CardPackS:
				case ItemCategory.CardPackR:
				case ItemCategory.CardPackDesign:
					viewList.AddLast(new Info(ViewType.CardSheet, recentProvide.item, isAutoEquip, false, 0));
					break;
				}
			}
		}

		/// <summary>
		/// Overwritten by every Open call and invoked when the chain finishes, including by a
		/// rebuilt chain started from RequestRewardAgain.
		/// </summary>
		static Action completeCallback;
		/// <summary>
		/// The tag selects which ProvideControl data set is read, and it also decides whether ad
		/// and offerwall buttons appear.
		/// </summary>
		public static void Open(Action callback = null, string tag = "all", ProvidePresenter.PopupOpenType openType = ProvidePresenter.PopupOpenType.General)
		{
			completeCallback = callback;

			// When new mail is flagged, the message list is fetched first. Only response code 1000
			// continues into the popups; any other code stops here, leaving the queue as it is and
			// not calling the completion callback.
			if(PostBoxCommand.isNewMessage)
			{
				LoadingIndicator.Active(61);
				MessageControl.GetMessageList(true, (int responseCode) => {
					LoadingIndicator.Complete();
					if(responseCode == 1000)
						OpenPopup(tag, openType);
				});
			}
			else
				OpenPopup(tag, openType);
		}

		private static void OpenPopup(string tag = "all", ProvidePresenter.PopupOpenType openType = ProvidePresenter.PopupOpenType.General)
		{
			// This is the normal end of the chain once the handlers have removed every entry.
			if(viewList == null || viewList.Count <= 0)
			{
				if(completeCallback != null) completeCallback();
				return;
			}

			// The data is looked up again on every step, so counts that earlier handlers decreased
			// or zeroed are seen by the later ones.
			ProvideControl.Data data = ProvideControl.GetData(tag);
			if(data != null)
			{
				// The head is only read here, and the handler decides when to remove it.
				Info info = viewList.First.Value;

				switch(info.type)
				{
				case ViewType.Card:
					OpenCard(data, info, tag);
					break;
				case ViewType.CardPack:
					OpenCard(data, info, tag, CardType.Pack, openType);
					break;
				case ViewType.CardSheet:
					OpenCard(data, info, tag, CardType.Sheet, openType);
					break;
				case ViewType.Profile:
					OpenProfile(data, info, tag, openType);
					break;
				case ViewType.Ruby:
					OpenRuby(data, info, tag, openType);
					break;
				case ViewType.Diamond:
					OpenDiamond(data, info, tag, openType);
					break;
				case ViewType.RhythmPoint:
					OpenRhythmPoint(data, info, tag, openType);
					break;
				case ViewType.Headphone:
					OpenHeadphone(data, info, tag, openType);
					break;
				case ViewType.NicknameChanger:
					OpenNicknameChanger(data, info, tag, openType);
					break;
				case ViewType.PassTicket:
					OpenPassTicket(data, info, tag, openType);
					break;
				case ViewType.Exp:
					OpenExp(data, info, tag, openType);
					break;
				}
			}
			else if(PostBoxCommand.isNewMessage)
			{
				// No data for the tag but new mail flagged: the shortage popup is shown, then the
				// flag is cleared, all remaining entries are dropped and the chain finishes.
				ViewControl.OpenInventoryShortagePopup(() => {
					PostBoxCommand.isNewMessage = false;
					viewList.Clear();
					if(completeCallback != null) completeCallback();
				});
			}
			else if(PostBoxCommand.isInventoryFull)
			{
				// The same handling applies when the inventory-full flag is set instead.
				ViewControl.OpenInventoryShortagePopup(() => {
					PostBoxCommand.isInventoryFull = false;
					viewList.Clear();
					if(completeCallback != null) completeCallback();
				});
			}
			else //지급할 아이템이 없으면
			{
				// No data and neither flag set, so the queue is emptied and the chain finishes at
				// once.
				viewList.Clear();
				if(completeCallback != null) completeCallback();
			}
		}

		/// <summary>
		/// In General mode one queue entry shows every pack, then every sheet, by calling itself
		/// again with the same entry. For example, with 2 packs and 1 sheet it shows pack 1, pack 2
		/// and sheet 1, then reaches None. Only then is the head removed. The recursive calls leave
		/// openType out, so the default General is used.
		/// </summary>
		private static void OpenCard(ProvideControl.Data data, Info info, string tag, CardType type = CardType.Pack, PopupOpenType openType = ProvidePresenter.PopupOpenType.General)
		{
			if(openType == ProvidePresenter.PopupOpenType.General)
			{
				// A null CardPack list does not lead on to the sheets. The call falls to the flag
				// checks and the final branch.
				if(type == CardType.Pack && data.CardPack != null)
				{
					LinkedListNode<ProvideControl.CardRaw> node = data.CardPack.First;
					if(node != null)
					{
						OpenCardPack(node.Value, info, () => {
							// The shown pack is removed only after its popup closes, so the next
							// call picks up the next pack.
							data.CardPack.RemoveFirst();
							OpenCard(data, info, tag, type);
						}, tag);
					}
					else OpenCard(data, info, tag, CardType.Sheet);
				}
				else if(type == CardType.Sheet && data.CardSheet != null)
				{
					LinkedListNode<ProvideControl.CardRaw> node = data.CardSheet.First;
					if(node != null)
					{
						OpenCardPack(node.Value, info, () => {
							data.CardSheet.RemoveFirst();
							OpenCard(data, info, tag, type);
						}, tag);
					}
					else OpenCard(data, info, tag, CardType.None);
				}
				else if(PostBoxCommand.isNewMessage)
				{
					// Reached with None once both lists are used up. Clearing one flag and calling
					// again lets the other flag show its own popup, so at most two shortage popups
					// appear before the head is removed.
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isNewMessage = false;
						OpenCard(data, info, tag, CardType.None);
					});
				}
				else if(PostBoxCommand.isInventoryFull)
				{
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isInventoryFull = false;
						OpenCard(data, info, tag, CardType.None);
					});
				}
				else //유저에게 카드가 없으면
				{
					// This is the only place where General card handling advances the queue.
					viewList.RemoveFirst();
					OpenPopup(tag);
				}
			}
			else if(type == CardType.Pack && data.CardPack != null)
			{
				// InOrder mode shows one pack for each queued CardPack entry. The pack and the
				// entry are removed together, so the next CardPack entry shows the next pack.
				LinkedListNode<ProvideControl.CardRaw> node = data.CardPack.First;
				if(node != null)
				{
					OpenCardPack(node.Value, info, () => {
						data.CardPack.RemoveFirst();
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					}, tag);
				}
				else if(PostBoxCommand.isNewMessage)
				{
					// No pack is left for this entry. A shortage popup is shown if a flag is set,
					// and then only this entry is dropped.
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isNewMessage = false;
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					});
				}
				else if(PostBoxCommand.isInventoryFull)
				{
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isInventoryFull = false;
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					});
				}
				else //보낼 카드가 없으면
				{
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				}
			}
			else if(type == CardType.Sheet && data.CardSheet != null)
			{
				// Sheets follow the same one-sheet-per-entry rule as packs in InOrder mode.
				LinkedListNode<ProvideControl.CardRaw> node = data.CardSheet.First;
				if(node != null)
				{
					OpenCardPack(node.Value, info, () => {
						data.CardSheet.RemoveFirst();
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					}, tag);
				}
				else if(PostBoxCommand.isNewMessage)
				{
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isNewMessage = false;
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					});
				}
				else if(PostBoxCommand.isInventoryFull)
				{
					ViewControl.OpenInventoryShortagePopup(() => {
						PostBoxCommand.isInventoryFull = false;
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					});
				}
				else //유저에게 카드가 없으면
				{
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				}
			}
			else if(PostBoxCommand.isNewMessage)
			{
				// Reached in InOrder mode when the matching list is null. The head stays in place
				// here, so after the flag is cleared OpenPopup dispatches the same entry again,
				// which then reaches the other flag or the last branch.
				ViewControl.OpenInventoryShortagePopup(() => {
					PostBoxCommand.isNewMessage = false;
					OpenPopup(tag, openType);
				});
			}
			else if(PostBoxCommand.isInventoryFull)
			{
				ViewControl.OpenInventoryShortagePopup(() => {
					PostBoxCommand.isInventoryFull = false;
					OpenPopup(tag, openType);
				});
			}
			else //보낼 카드가 없으면
			{
				// Removing the head here ends card handling for this entry.
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		/// <summary>
		/// Two passes over the cards: the first registers their large textures in the "CardPack"
		/// preload group, and the second builds the popup once loading is done. The callback runs
		/// when the popup closes, whatever button was used.
		/// </summary>
		private static void OpenCardPack(ProvideControl.CardRaw raw, Info info, Action callback, string tag)
		{
			for(int i = 0; i < raw.Cards.Count; ++i)
			{
				Card card = raw.Cards[i];
				// Null cards are skipped in both passes, so unitParams can hold fewer items than
				// Cards.
				if(card == null) continue;
				
				card.Preload("CardPack", true);
				PreloadControl.AddDownloadPath("CardPack", card.Data.AlbumData.ImageLargePath);
			}
			
			LoadingIndicator.Active(1026);
			// The popup is built only inside the preload completion, so its images are already
			// loaded when it shows.
			PreloadControl.PreloadTexture("CardPack", () => {
				LoadingIndicator.Complete();
				
				CardGetPopup.Param cardParam = new CardGetPopup.Param();
				cardParam.btnOkText = LocaleControl.GetString(6051L, LocaleType.Button, 0);
				cardParam.btnNextText = LocaleControl.GetString(6051L, LocaleType.Button, 1);
				cardParam.btnInfoText = LocaleControl.GetString(6051L, LocaleType.Button, 2);
				cardParam.btnEquipText = LocaleControl.GetString(6051L, LocaleType.Button, 3);
				cardParam.skipText = LocaleControl.GetString(6051L, LocaleType.Button, 4);
				cardParam.touchPackText = LocaleControl.GetString(6051L, LocaleType.Message, 0);
				cardParam.touchCardText = LocaleControl.GetString(6051L, LocaleType.Message, 1);
				cardParam.itemType = raw.ItemType;
				cardParam.backBtnLock = false;
				cardParam.itemSpriteIndex = raw.PackSpriteIndex;
				cardParam.isAutoEquip = info.isAutoEquip;
				cardParam.unitParams = new List<AppearCardUnitView.Param>();
				// The ad button is turned on only for the "stageClearReward" tag; see
				// GetRewardAdParam.
				cardParam = GetRewardAdParam(cardParam, tag);
				
				for(int i = 0; i < raw.Cards.Count; ++i)
				{
					Card card = raw.Cards[i];
					if(card == null) continue;
					
					AppearCardUnitView.Param param = new AppearCardUnitView.Param();
					param.grade = card.Grade;
					// gradePrev equals the card's grade unless the rule below replaces it.
					param.gradePrev = card.Grade;
					param.cardParam = ViewControl.GetCardLargeParam(card, true);
					param.albumPath = card.Data.AlbumData.ImageLargePath;
					param.themeName = card.ThemeName;
					param.artistName = card.ArtistName;
					// Marks a card the first time it is obtained, as CardBookControl.IsFirstGet
					// decides.
					param.isMark = CardBookControl.IsFirstGet(card);
					
					// Only premium packs with a sprite index other than -1 take their previous
					// grade from CheckRare.
					if(raw.ItemType == ItemCategory.CardPackPremium)
					{
						if(raw.PackSpriteIndex != -1)
						{
							param.gradePrev = CardGradeDataWrapper.CheckRare(card.Grade);
						}
					}
					
					cardParam.unitParams.Add(param);
				}
				
				// The second callback runs while the popup is set up. Each event is removed before
				// it is bound, so a handler is never bound twice.
				Popup.OpenByScene("Popup_Card_Get", cardParam,
				                  (Popup popup, Popup.Result btn) => {
					if(callback != null) callback();
				},
				                  (Popup popup) => {
					// 자동장착
					popup.RemoveEvent(CardGetPopup.EventType.Equip);
					popup.BindEvent(CardGetPopup.EventType.Equip, (int evt, object arg) => {
						// Auto-equip receives the whole Cards list of this pack, unchanged.
						InventoryControl.AutoEquip(raw.Cards);
					});
					// 광고보기
					popup.RemoveEvent(CardGetPopup.EventType.AD);
					popup.BindEvent(CardGetPopup.EventType.AD, (int key, object arg) => {
						// No credit action is passed here, unlike the currency handlers.
						RequestRewardAgain(popup);
					});
				});
			});
		}

		/// <summary>
		/// Each call handles only the first profile group. General mode calls itself until the
		/// groups run out, while InOrder mode shows one group and then moves to the next queue
		/// entry.
		/// </summary>
		private static void OpenProfile(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.Profiles.Count)
			{
				int profileCount = data.Profiles.First.Value.Profiles.Count;
				for(int i = 0; i < profileCount; ++i)
				{
					int profileId = data.Profiles.First.Value.Profiles[i];
					// The icons are loaded into the same "CardPack" group before the popup is
					// built.
					PreloadControl.AddDownloadPath("CardPack", ProfileDataWrapper.GetData(profileId).IconImagePath);
				}

				LoadingIndicator.Active(1027);
				PreloadControl.PreloadTexture("CardPack", () => {
					LoadingIndicator.Complete();
					
					ProfileGetPopup.Param profileParam = new ProfileGetPopup.Param();
					profileParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					profileParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					// isSolo is true only when the group holds exactly one profile.
					if(profileCount > 1) profileParam.isSolo = false;
					else profileParam.isSolo = true;
					
					List<ProfileItemView.Param> param = new List<ProfileItemView.Param>();
					for(int i = 0; i < profileCount; ++i)
					{
						ProfileItemView.Param p = new ProfileItemView.Param();
						Ext.Unity3D.Cdn.WWWFile.DownloadPath image =  ProfileDataWrapper.GetData(data.Profiles.First.Value.Profiles[i]).IconImagePath;
						p.imagePath = image;
						param.Add(p);
					}
					profileParam.profileParam = param;
					
					string message = string.Empty;
					if(profileCount > 1)
					{
						profileParam.isSolo = false;
						// Several profiles get a plain message. A single profile gets a message
						// formatted with the name of its artist.
						message = LocaleControl.GetString(20403182L);
					}
					else
					{
						profileParam.isSolo = true;
						message = string.Format(LocaleControl.GetString(20403183L), ArtistDataWrapper.GetData(ProfileDataWrapper.GetData(data.Profiles.First.Value.Profiles[0]).artistData.Code).Name);
					}
					profileParam.description = message;
					
					Popup.Open("Popup_Profile_Get", profileParam,
					           (Popup popup, Popup.Result btn) => {
						// Profiles are added to the user only after the popup closes, and then the
						// group is removed.
						for(int i = 0; i < profileCount; ++i)
						{
							UserControl.AddPurchasedProfile(data.Profiles.First.Value.Profiles[i]);
						}
						data.Profiles.RemoveFirst();
						if(openType == ProvidePresenter.PopupOpenType.General)
						{
							// This goes back into the same handler; the else branch below removes
							// the head once no groups are left.
							OpenProfile(data, info, tag, openType);
						}
						else
						{
							viewList.RemoveFirst();
							OpenPopup(tag, openType);
						}
					});
				});
			}
			else
			{
				// No profiles are left, so the entry is dropped.
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		/// <summary>
		/// adText is always filled in, but isAd is true only when the tag is "stageClearReward",
		/// ADControl.IsRewardAgain is set and game-reward ads are enabled.
		/// </summary>
		private static CardGetPopup.Param GetRewardAdParam(CardGetPopup.Param param, string tag)
		{
			bool isOpenAD = ADControl.IsADEnable(ADType.GAME_REWARD);
			param.adText = LocaleControl.GetString(20403202L);
			if(tag == "stageClearReward" && ADControl.IsRewardAgain && isOpenAD)
			{
				param.isAd = true;
			}
			else param.isAd = false;
			return param;
		}

		/// <summary>
		/// The reward popup version also decides the offerwall. The offerwall is offered only when
		/// the ad button is off and the tag is "adminReward". The offerwall event flag is checked
		/// only if the offerwall itself is enabled.
		/// </summary>
		private static RewardPopup.Param GetRewardAdParam(RewardPopup.Param param, string tag)
		{
			bool isOpenAD = ADControl.IsADEnable(ADType.GAME_REWARD);
			param.adText = LocaleControl.GetString(20403202L);
			param.offerwallText = LocaleControl.GetString(20403219L);
			if(tag == "stageClearReward" && ADControl.IsRewardAgain && isOpenAD)
			{
				param.isAd = true;
			}
			else
			{
				param.isAd = false;
				if(tag == "adminReward")
				{
					bool isOpenOfferwall = ADControl.IsADEnable(ADType.OFFER_WALL);
					param.isOfferwall = isOpenOfferwall;
					param.isOfferwallEvent = isOpenOfferwall ? GameEventControl.IsOpenGameEvent(GameEventType.OFFERWALL) : false;
				}
				else
				{
					param.isOfferwall = false;
					param.isOfferwallEvent = false;
				}
			}

			return param;
		}

		private static void OpenRuby(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			// When data.Ruby is 0 the entry is skipped with no popup.
			if(0 < data.Ruby)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				// Purchases get their own title and button and an empty message. Other grants use
				// the generic reward title with a reward message.
				if(info.isPurchase)
				{
					rewardParam.title = LocaleControl.GetString(6052L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(6052L, LocaleType.Button, 0);
					rewardParam.message = string.Empty;
				}
				else
				{
					rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					rewardParam.message = LocaleControl.GetString(20403905L);
				}
				rewardParam.type = RewardPopup.TYPE.Ruby;
				// For example, with PaidRuby 30 and FreeRuby 20, an InOrder entry for PaidRuby 30
				// shows 30, while General mode shows data.Ruby.
				rewardParam.quantity = (openType == ProvidePresenter.PopupOpenType.General) ? data.Ruby : info.quantity;
				rewardParam = GetRewardAdParam(rewardParam, tag);

				// The credit is kept as an action so the close handler can run it and it can also
				// be handed to RequestRewardAgain.
				Action r1 = new Action(() => {
					if(openType == ProvidePresenter.PopupOpenType.General)
					{
						// General mode adds both balances from the data, without changing the
						// data.
						UserControl.PaidRuby += data.PaidRuby;
						UserControl.FreeRuby += data.FreeRuby;
					}
					else
					{
						if(info.category == ItemCategory.PaidRuby)
						{
							UserControl.PaidRuby += info.quantity;
							// InOrder subtracts what it credited from the data. In the example
							// above, data.PaidRuby goes from 30 to 0 and data.FreeRuby stays 20
							// for the next entry.
							data.PaidRuby -= info.quantity;
						}
						else if(info.category == ItemCategory.FreeRuby)
						{
							UserControl.FreeRuby += info.quantity;
							data.FreeRuby -= info.quantity;
						}
					}
				});
				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					// The credit runs on close whatever the button, and then the queue moves on.
					if(r1 != null) r1();
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				},
				                  (Popup popup) => {
					// 광고보기
					popup.BindEvent(RewardPopup.TouchEvent.AD, (int key, object arg) => {
						RequestRewardAgain((RewardPopup)popup, r1);
					});

					// 오퍼월 오픈
					popup.BindEvent(RewardPopup.TouchEvent.Offerwall, (int evt, object arg) => {
						OnOpenOfferwall();
					});
				});
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		private static void OnOpenOfferwall()
		{
			ADControl.ShowOfferwall();
		}

		/// <summary>
		/// Diamonds follow the same rules as rubies: General shows and credits the totals, InOrder
		/// the entry's quantity for its paid or free category.
		/// </summary>
		private static void OpenDiamond(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.Diamond)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				if(info.isPurchase)
				{
					rewardParam.title = LocaleControl.GetString(6052L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(6052L, LocaleType.Button, 0);
					rewardParam.message = string.Empty;
				}
				else
				{
					rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					rewardParam.message = LocaleControl.GetString(20403905L);
				}
				rewardParam.type = RewardPopup.TYPE.Diamond;
				rewardParam.quantity = (openType == ProvidePresenter.PopupOpenType.General) ? data.Diamond : info.quantity;
				rewardParam = GetRewardAdParam(rewardParam, tag);

				Action r1 = new Action(() => {
					if(openType == ProvidePresenter.PopupOpenType.General)
					{
						UserControl.PaidDiamond += data.PaidDiamond;
						UserControl.FreeDiamond += data.FreeDiamond;
					}
					else
					{
						if(info.category == ItemCategory.PaidDiamond)
						{
							UserControl.PaidDiamond += info.quantity;
							// Subtracting keeps the data in step, so a later General pass over the
							// same data would not add these diamonds again.
							data.PaidDiamond -= info.quantity;
						}
						else if(info.category == ItemCategory.FreeDiamond)
						{
							UserControl.FreeDiamond += info.quantity;
							data.FreeDiamond -= info.quantity;
						}
					}
				});
				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					if(r1 != null) r1();
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				},
				                  (Popup popup) => {
					// 광고보기
					popup.BindEvent(RewardPopup.TouchEvent.AD, (int key, object arg) => {
						RequestRewardAgain((RewardPopup)popup, r1);
					});

					// 오퍼월 오픈
					popup.BindEvent(RewardPopup.TouchEvent.Offerwall, (int evt, object arg) => {
						OnOpenOfferwall();
					});
				});
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		/// <summary>
		/// Rhythm points use the same layout and crediting as rubies and diamonds.
		/// </summary>
		private static void OpenRhythmPoint(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.RhythmPoint)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				if(info.isPurchase)
				{
					rewardParam.title = LocaleControl.GetString(6052L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(6052L, LocaleType.Button, 0);
					rewardParam.message = string.Empty;
				}
				else
				{
					rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					rewardParam.message = LocaleControl.GetString(20403905L);
				}
				rewardParam.type = RewardPopup.TYPE.RhythmPoint;
				rewardParam.quantity = (openType == ProvidePresenter.PopupOpenType.General) ? data.RhythmPoint : info.quantity;
				rewardParam = GetRewardAdParam(rewardParam, tag);

				Action r1 = new Action(() => {
					if(openType == ProvidePresenter.PopupOpenType.General)
					{
						UserControl.PaidRhythmPoint += data.PaidRhythmPoint;
						UserControl.FreeRhythmPoint += data.FreeRhythmPoint;
					}
					else
					{
						if(info.category == ItemCategory.PaidRhythmPoint)
						{
							UserControl.PaidRhythmPoint += info.quantity;
							// As with the other currencies, only the category of the entry is
							// credited and then taken out of the data.
							data.PaidRhythmPoint -= info.quantity;
						}
						else if(info.category == ItemCategory.FreeRhythmPoint)
						{
							UserControl.FreeRhythmPoint += info.quantity;
							data.FreeRhythmPoint -= info.quantity;
						}
					}
				});
				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					if(r1 != null) r1();
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				},
				                  (Popup popup) => {
					// 광고보기
					popup.BindEvent(RewardPopup.TouchEvent.AD, (int key, object arg) => {
						RequestRewardAgain((RewardPopup)popup, r1);
					});

					// 오퍼월 오픈
					popup.BindEvent(RewardPopup.TouchEvent.Offerwall, (int evt, object arg) => {
						OnOpenOfferwall();
					});
				});
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		/// <summary>
		/// Headphones use the same reward popup and crediting rules as the other currencies.
		/// </summary>
		private static void OpenHeadphone(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.Headphone)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				if(info.isPurchase)
				{
					rewardParam.title = LocaleControl.GetString(6052L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(6052L, LocaleType.Button, 0);
					rewardParam.message = string.Empty;
				}
				else
				{
					rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					rewardParam.message = LocaleControl.GetString(20403905L);
				}
				rewardParam.type = RewardPopup.TYPE.Headphone;
				rewardParam.quantity = (openType == ProvidePresenter.PopupOpenType.General) ? data.Headphone : info.quantity;
				rewardParam = GetRewardAdParam(rewardParam, tag);

				Action r1 = new Action(() => {
					if(openType == ProvidePresenter.PopupOpenType.General)
					{
						UserControl.PaidHeadphone += data.PaidHeadphone;
						UserControl.FreeHeadphone += data.FreeHeadphone;
					}
					else
					{
						if(info.category == ItemCategory.PaidHeadphone)
						{
							UserControl.PaidHeadphone += info.quantity;
							// Paid and free headphones are kept apart by the category stored in
							// the entry.
							data.PaidHeadphone -= info.quantity;
						}
						else if(info.category == ItemCategory.FreeHeadphone)
						{
							UserControl.FreeHeadphone += info.quantity;
							data.FreeHeadphone -= info.quantity;
						}
					}
				});
				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					if(r1 != null) r1();
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				},
				                  (Popup popup) => {
					// 광고보기
					popup.BindEvent(RewardPopup.TouchEvent.AD, (int key, object arg) => {
						RequestRewardAgain((RewardPopup)popup, r1);
					});

					// 오퍼월 오픈
					popup.BindEvent(RewardPopup.TouchEvent.Offerwall, (int evt, object arg) => {
						OnOpenOfferwall();
					});
				});
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		/// <summary>
		/// Always shows and credits the full data total, even in InOrder mode, and has no ad
		/// button.
		/// </summary>
		private static void OpenNicknameChanger(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.NicknameChanger)
			{
				MessagePopup.Param messngeParam = new MessagePopup.Param();
				messngeParam.title = LocaleControl.GetString(4501L, LocaleType.Title, 0);
				messngeParam.message = string.Format(LocaleControl.GetString(4501L, LocaleType.Message, 0), data.NicknameChanger);
				messngeParam.btnOkText = LocaleControl.GetString(4501L, LocaleType.Button, 0);
				Popup.Open("Popup_Notice_1Btn", messngeParam,
				           (Popup popup, Popup.Result btn) => {
					UserControl.NicknameChanger += data.NicknameChanger;
					// Zeroing the count means any later NicknameChanger entry finds 0 and is
					// skipped without a popup.
					data.NicknameChanger = 0;
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				});
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}

		private static void OpenPassTicket(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.PassTicket)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				if(info.isPurchase)
				{
					rewardParam.title = LocaleControl.GetString(6052L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(6052L, LocaleType.Button, 0);
					rewardParam.message = string.Empty;
				}
				else
				{
					rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
					rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
					rewardParam.message = LocaleControl.GetString(20403905L);
				}
				rewardParam.type = RewardPopup.TYPE.PassTicket;
				// Pass tickets show and credit the full data total once, even in InOrder mode,
				// and get no ad or offerwall button.
				rewardParam.quantity = data.PassTicket;

				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					UserControl.PassTicket += data.PassTicket;
					// Zeroing the count means a second PassTicket entry in InOrder mode finds 0
					// and is skipped.
					data.PassTicket = 0;
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				}, null);
			}
			else
			{
				viewList.RemoveFirst();
				OpenPopup(tag, openType);
			}
		}
		
		/// <summary>
		/// The shown quantity leaves out the event bonus, which is shown on its own. For example,
		/// Exp 120 with ExtraExp 20 shows 100 plus 20. Both branches clear the bonus and go on to
		/// OpenLevelup, which credits the experience and removes the head.
		/// </summary>
		private static void OpenExp(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < data.Exp)
			{
				RewardPopup.Param rewardParam = new RewardPopup.Param();
				rewardParam.title = LocaleControl.GetString(4500L, LocaleType.Title, 0);
				rewardParam.btnOkText = LocaleControl.GetString(4500L, LocaleType.Button, 0);
				rewardParam.type = RewardPopup.TYPE.Exp;
				// This is computed before ClearExtraExp runs on close, so both fields use the same
				// bonus.
				rewardParam.quantity = data.Exp - GameEventControl.ExtraExp;
				rewardParam.isAd = false;
				rewardParam.extraExp = GameEventControl.ExtraExp;

				Popup.OpenByScene("Popup_Reward", rewardParam,
				                  (Popup popup, Popup.Result btn) => {
					GameEventControl.ClearExtraExp();

					OpenLevelup(data, info, tag, openType);
				}, null);
			}
			else
			{
				GameEventControl.ClearExtraExp();
				
				OpenLevelup(data, info, tag, openType);
			}
		}

		/// <summary>
		/// A level above 0 in AccountCommand marks a pending level-up. The popup shows the
		/// difference between the current level data and the new level data; for example,
		/// HeadphoneMax going from 50 to 55 shows 5.
		/// </summary>
		private static void OpenLevelup(ProvideControl.Data data, Info info, string tag, PopupOpenType openType)
		{
			if(0 < AccountCommand.userLevel)
			{
				UserLevelDataWrapper.Data param1 = UserControl.LevelData;
				UserLevelDataWrapper.Data param2 = UserLevelDataWrapper.GetData(AccountCommand.userLevel);

				int levelPlus = param2.Level - param1.Level;
				int headphoneMax = param2.HeadphoneMax - param1.HeadphoneMax;
				int inventoryMax = param2.InventoryMax - param1.InventoryMax;
				int scheduleMax = param2.ScheduleMax - param1.ScheduleMax;
				
				UserLevelupPopup.Param levelupParam = new UserLevelupPopup.Param();
				levelupParam.title = LocaleControl.GetString(4502L, LocaleType.Title, 0);
				levelupParam.btnOkText = LocaleControl.GetString(4502L, LocaleType.Button, 0);
				levelupParam.beforeParam = GetUserLevelupStatusParam(param1);
				levelupParam.afterParam = GetUserLevelupStatusParam(param2);
				levelupParam.headphonePlus = headphoneMax;
				levelupParam.inventoryPlus = inventoryMax;
				levelupParam.schedulePlus = scheduleMax;
				
				Popup.Open("Popup_User_Levelup", levelupParam,
				           (Popup popup, Popup.Result btn) => {
					// The advancement flag is moved from AccountCommand to UserControl, so it is
					// acted on once.
					if(AccountCommand.canAdvancement)
					{
						AccountCommand.canAdvancement = false;
						UserControl.CanAdvancement = true;
					}

					// Inventory capacity grows by the level difference before the expansion is
					// tracked, so the tracking call receives the new maximum.
					UserControl.CardInvenMaxCount += inventoryMax;
					UserControl.LastHeadphoneChargeMs = AccountCommand.lastHeadphoneCharge + UserControl.HeadphoneChargeSyncTime;
					// The received experience is added to the accrued total, and data.Exp is
					// zeroed so a later Exp entry does not add it again.
					UserControl.SetExp(UserControl.AccrueExp + data.Exp, UserControl.CanAdvancement, false);
					data.Exp = 0;
					MissionControl.UserLevelup(levelPlus);

					TrackingBusinessControl.SendBuyInvenExpand("Levelup", UserControl.CardInvenMaxCount);

					// Resetting these values stops the same level-up from showing again.
					AccountCommand.userLevel = 0;
					AccountCommand.lastHeadphoneCharge = 0;

					// The queue moves on only after the advancement check calls back.
					AdvancementControl.CheckAdvancement(UserControl.CanAdvancement, () => {
						viewList.RemoveFirst();
						OpenPopup(tag, openType);
					});
				});
			}
			else
			{
				// Without a level-up, the advancement flag and the experience are still carried
				// over before the queue moves on.
				if(AccountCommand.canAdvancement)
				{
					AccountCommand.canAdvancement = false;
					UserControl.CanAdvancement = true;
				}
				UserControl.SetExp(UserControl.AccrueExp + data.Exp, UserControl.CanAdvancement, false);
				data.Exp = 0;

				AdvancementControl.CheckAdvancement(UserControl.CanAdvancement, () => {
					viewList.RemoveFirst();
					OpenPopup(tag, openType);
				});
			}
		}
		
		/// <summary>
		/// Copies one level's values and the localized headers into a status view parameter, once
		/// for before and once for after.
		/// </summary>
		private static UserLevelupStatusView.Param GetUserLevelupStatusParam(UserLevelDataWrapper.Data data)
		{
			UserLevelupStatusView.Param param = new UserLevelupStatusView.Param();
			param.starType = data.StarType;
			param.level = data.Level;
			param.title = data.Title;
			param.headphoneHeader = LocaleControl.GetString(4502L, LocaleType.Message, 0);
			param.headphone = data.HeadphoneMax;
			param.inventoryHeader = LocaleControl.GetString(4502L, LocaleType.Message, 1);
			param.inventory = data.InventoryMax;
			param.scheduleHeader = LocaleControl.GetString(4502L, LocaleType.Message, 2);
			param.schedule = data.ScheduleMax;
			return param;
		}

		/// <summary>
		/// Hides the current reward popup and opens the ad presenter. If the player confirms, a
		/// video plays (on mobile only), the server is asked to grant the reward again, and on
		/// success the whole reward set is rebuilt and shown. Cancelling shows the hidden popup
		/// again.
		/// </summary>
		private static void RequestRewardAgain(Popup popup, Action receiveCallback = null)
		{
			TrackingControl.TrackEvent(TrackingControl.TrackEventCategoryVideoAds, TrackingControl.TrackEventNameVideoAdsMusicEnd, 1);
			popup.Hide();

			PresenterFactory.Open(PresenterFactory.Type.AD, new ADPresenter.Param() { type = ADType.GAME_REWARD },
			                      (IPresenter.Result result) => {
				// Closes the ad presenter popup, then makes the server request. The optional
				// receiveCallback is passed on to ProvideRewardAgain.
				Action nextAction = () => {
					result.popup.Abort();
					GameControl.ProvideRewardAgain((int responseCode) => {
						LoadingIndicator.Complete();
						switch(responseCode)
						{
						case 1000:
							popup.Abort();
							ADControl.IsRewardAgain = false;
							// The queue is cleared and refilled with every view type. OpenPopup is
							// called directly, so the completion callback from the first Open call
							// is kept, and the default General mode is used.
							AddParam(ViewType.All, false, false, true);
							OpenPopup("stageClearReward");
							break;
						// Codes -9007 and -9006 are handled the same way: a notice is shown,
						// IsRewardAgain is turned off, and the original popup is shown again.
						case -9007:
							popup.Hide();

							ViewControl.OpenNotice1BtnPopup(6077, () => {
								ADControl.IsRewardAgain = false;
								popup.Show();
							});
							break;
						case -9006:
							popup.Hide();

							ViewControl.OpenNotice1BtnPopup(6077, () => {
								ADControl.IsRewardAgain = false;
								popup.Show();
							});
							break;
						// Any other code leaves the popups hidden without a further message.
						default:
							break;
						}
						
						// Runs after every response code, including the ones with no case.
						HomeBarControl.Hide();
					}, receiveCallback);
				};

				if(result.isOk)
				{
					// 광고 준비 체크는 팝업에서 시청버튼 노출시 하기 때문에 프로세스 진행 중에 불가능한 경우는 에러팝업으로 처리
					LoadingIndicator.Active(5005);
					// On non-mobile platforms the video is skipped and the server request is made
					// at once.
					if(Application.isMobilePlatform)
					{
						// Background music is paused during the video and resumed whatever the
						// result.
						Mina.Wrapper.BgmPlayer.PauseAll();
						ADControl.ShowRewardVideo(ADType.GAME_REWARD, (ADControl.AD_ResultType rewardResult) => {
							Mina.Wrapper.BgmPlayer.ResumeAll();
							if(rewardResult == ADControl.AD_ResultType.SUCCESS)
							{
								if(nextAction != null) nextAction();
							}
							else if(rewardResult == ADControl.AD_ResultType.NOT_READY)
							{
								// The ad was not ready, so the loading indicator is closed and a
								// notice is shown before the original popup comes back.
								LoadingIndicator.Complete();
								popup.Hide();
								ViewControl.OpenNotice1BtnPopup(6080, () => {
									popup.Show();
								});
							}
							else
							{
								// For any other failure, an error popup is shown. When it closes,
								// the ad load info and error are sent to Crashlytics, the ad
								// presenter popup is closed, and the reward popup is shown again.
								LoadingIndicator.Complete();
								popup.Hide();
								ViewControl.OpenAdErrorPopup(() => {
									Fabric.Crashlytics.Crashlytics.Log(VAMPScript.LoadInfo);
									Fabric.Crashlytics.Crashlytics.RecordCustomException("AdError", VAMPScript.ErrorMessage, UnityEngine.StackTraceUtility.ExtractStackTrace());
									result.popup.Abort();
									popup.Show();
								});
							}
						});
					}
					else if(nextAction != null) nextAction();
				}
				else popup.Show();
			});
		}
	}
}
