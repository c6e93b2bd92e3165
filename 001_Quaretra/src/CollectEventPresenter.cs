/*
 * Shows the collect-event popup, in which the player spends collected event items or diamonds to
 * open a General or Premium box for rewards. OnOpen first refreshes event info from the server
 * when the day has changed or CollectEventControl.isRequest is set, then preloads the event
 * textures, builds the popup parameters and binds the box touch events. Each open button goes
 * through a confirmation notice and then PlayGotcha, which calls the server and, on success, shows
 * the reward presenter. CollectEventControl holds the shared state: WrapperData for event
 * settings, EventData for open counts, CollectEventItem for holdings, and popupOpenTime and
 * LastRequestTime for day-change checks. The event popup is hidden while any notice is up and
 * shown again from that notice's callback.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using Mina.Wrapper;
using System;
using System.Text;
using UnityEngine;

namespace Quaretra
{
	public class CollectEventPresenter : IPresenter
	{
		public enum BoxType : int
		{
			General = 0,
			Premium = 1,
		}

		public class Param : IPresenter.Param
		{
		}

		protected override void OnOpen()
		{
			// Everything after the data is current goes in this callback, so it can run either
			// right away or only after a successful GetCollectEventInfo response further down. It
			// queues both event images under the "CollectEvent" group and builds the popup only
			// once PreloadTexture has finished.
			var callback = new Action(() =>
			{
				var eventItemImagePath = CollectEventControl.WrapperData.EventItemImagePath;
				var eventBgImagePath = CollectEventControl.WrapperData.EventBgImagePath;
				PreloadControl.AddDownloadPath("CollectEvent", eventItemImagePath);
				PreloadControl.AddDownloadPath("CollectEvent", eventBgImagePath);

				LoadingIndicator.Active(LoadingIndicator.STYLE.HIDE);
				PreloadControl.PreloadTexture("CollectEvent", () =>
				{
					LoadingIndicator.Complete();

					var param = new CollectEventPopup.Param();
					param.title = LocaleControl.GetString(6087, LocaleType.Title);
					param.btnOkText = string.Empty;
					param.message = string.Empty;

					var wrapperData = CollectEventControl.WrapperData;
					if (wrapperData != null)
					{
						param.eventDescription = wrapperData.EventDescription;
						// Kept as a function so the count is read each time the popup asks for it.
						// The shown value is capped at
						// ViewControl.CollectEventItemDisplayMaxCount: with 12000 items and a cap
						// of 9999, min becomes 9999 before it is formatted with
						// ToCommaSeparatedStringI.
						param.eventItemCount = () =>
						{
							var min = CollectEventControl.CollectEventItem;
							if(CollectEventControl.CollectEventItem > ViewControl.CollectEventItemDisplayMaxCount)
							{
								min = ViewControl.CollectEventItemDisplayMaxCount;
							}
							return min.ToCommaSeparatedStringI();
						};											
						param.backgroundPath = wrapperData.EventBgImagePath;
						param.itmeIconPath = wrapperData.EventItemImagePath;
					}

					var now = TimeControl.CurrentTime;
					// When the last request's day of month differs from now, the event list is
					// rebuilt, and during an active event the date and open counts are reset.
					if (CollectEventControl.LastRequestTime.Day != now.Day)
					{
						CollectEventDataWrapper.UpdateEventList();
						if (CollectEventControl.IsEvent() == true)
						{
							CollectEventControl.ResetDateAndOpenCount();
						}
					}	

					param.itemName = string.Format(LocaleControl.GetString(20403303), CollectEventControl.WrapperData.ItemName);

					param.generalBoxParam = GetGeneralBoxParam();
					param.premiumBoxParam = GetPremiumBoxParam();

					// The first callback restores the lobby dissolve background. The second
					// receives the created popup, hides that background and wires the box views.
					// The General box gets only Detail and Open, while the Premium box also gets
					// PayOpen and DiamondOpen.
					Popup.Open("Popup_CollectEvent", param, (pop, btn) =>
					{
						ShowDissolveBackgound();
					}, popup =>
					{
						HideDissolveBackground();

						var customPopup = popup as CollectEventPopup;
						customPopup.GeneralBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.Detail, (evt, arg) => OnDetail(popup, BoxType.General));
						customPopup.PremiumBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.Detail, (evt, arg) => OnDetail(popup, BoxType.Premium));

						customPopup.GeneralBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.Open, (evt, arg) => OnOpen(popup, BoxType.General));
						customPopup.PremiumBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.Open, (evt, arg) => OnOpen(popup, BoxType.Premium));
						customPopup.PremiumBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.PayOpen, (evt, arg) => OnPayOpen(popup));
						customPopup.PremiumBox.BindEvent<CollectEventBoxView.TouchEvent>(CollectEventBoxView.TouchEvent.DiamondOpen, (evt, arg) => OnDiamondOpen(popup));
					});
				});
			});

			// Stored so PlayGotcha can tell whether the day rolled over while this popup stayed
			// open.
			CollectEventControl.popupOpenTime = TimeControl.CurrentTime;
			// A server round trip is needed when the day of month differs from the last request or
			// when isRequest is still set. A 1000 response clears the flag and continues; any
			// other code shows the error notice and then closes this presenter.
			if (CollectEventControl.LastRequestTime.Day != TimeControl.CurrentTime.Day || CollectEventControl.isRequest == true)
			{
				LoadingIndicator.Active(LoadingIndicator.STYLE.GET);
				CollectEventControl.GetCollectEventInfo(responseCode =>
				{
					LoadingIndicator.Complete();
					switch (responseCode)
					{
						case 1000:
							CollectEventControl.isRequest = false;
							if (callback != null)
							{
								callback();
							}
							break;
						default:
							OpenResponseErrorPopup(() =>
							{
								Close(true);
							});
							break;
					}
				});
			}
			else
			{
				if (callback != null)
				{
					callback();
				}
			}
		}

		/// <summary>
		/// The dissolve background is touched only in the Lobby scene; in other scenes both helpers
		/// do nothing.
		/// </summary>
		private void HideDissolveBackground()
		{
			if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby)
			{
				BackgroundImage.Instance.HideDissolveLayout();
			}
		}

		private void ShowDissolveBackgound()
		{
			if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby)
			{
				BackgroundImage.Instance.DissolveLayout(ViewControl.BackgroundRefreshTime, BackgroundImage.Instance.Index);
			}
		}

		/// <summary>
		/// Picks the General or Premium description from WrapperData. It returns without a sound or
		/// popup when WrapperData is null or the chosen text is empty. Otherwise it hides the event
		/// popup while the detail popup is open and shows it again when that popup's button is
		/// pressed.
		/// </summary>
		private void OnDetail(Popup popup, BoxType type)
		{
			var detailText = string.Empty;
			var wrapper = CollectEventControl.WrapperData;
			if (wrapper == null)
				return;

			switch (type)
			{
				case BoxType.General:
					detailText = wrapper.GeneralBoxDescription;
					break;
				case BoxType.Premium:
					detailText = wrapper.PremiumBoxDescription;
					break;
			}

			if (string.IsNullOrEmpty(detailText) == true)
				return;

			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			popup.Hide();
			OpenBoxDetailPopup(detailText, () =>
			{
				popup.Show();
			});
		}

		/// <summary>
		/// Spends event items on the Premium box. The open-count limit is checked first, before any
		/// confirmation. The confirmation message is formatted with the item name, the Premium item
		/// cost, the Premium box title and the current item count.
		/// </summary>
		private void OnPayOpen(Popup popup)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			if (CollectEventControl.CheckExceedBoxOpenCount() == true)
			{
				popup.Hide();
				OpenExceedBoxOpenCountPopup(() =>
				{
					popup.Show();
				});
			}
			else
			{
				var param = new MessagePopup.Param();
				param.title = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Title);
				var wrapperData = CollectEventControl.WrapperData;
				param.message = string.Format(LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Message), wrapperData.ItemName, wrapperData.PremiumBoxOpenItemValue, LocaleControl.GetString(20403301), CollectEventControl.CollectEventItem);
				param.btnOkText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
				param.btnCancelText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);

				popup.Hide();
				Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
				{
					if (btn.isOk)
					{
						// When CheckEnoughItemCount returns true, the shortage notice is shown and
						// nothing is opened; otherwise the event popup returns and PlayGotcha runs
						// with PremiumBoxUseItem.
						if (CollectEventControl.CheckEnoughItemCount(BoxType.Premium) == true)
						{
							OpenShortageItemCountPopup(() =>
							{
								popup.Show();
							});
						}
						else
						{
							popup.Show();
							PlayGotcha(popup, CollectEventBoxOpenType.PremiumBoxUseItem, BoxType.Premium);
						}
					}
					else
					{
						popup.Show();
					}
				});
			}
		}

		/// <summary>
		/// Same flow as OnPayOpen, but the cost is PremiumBoxOpenDiamondValue and it is compared
		/// directly with UserControl.Diamond. For example, with 50 diamonds and a cost of 100, the
		/// shortage-diamond popup appears.
		/// </summary>
		private void OnDiamondOpen(Popup popup)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			if (CollectEventControl.CheckExceedBoxOpenCount() == true)
			{
				popup.Hide();
				OpenExceedBoxOpenCountPopup(() =>
				{
					popup.Show();
				});
			}
			else
			{
				var param = new MessagePopup.Param();
				param.title = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Title);
				var data = CollectEventControl.WrapperData;
				param.message = string.Format(LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Message), LocaleControl.GetString(21000013), data.PremiumBoxOpenDiamondValue, LocaleControl.GetString(20403301), UserControl.Diamond.ToCommaSeparatedStringI());
				param.btnOkText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
				param.btnCancelText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);

				popup.Hide();
				Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
				{
					if (btn.isOk)
					{
						if (UserControl.Diamond < data.PremiumBoxOpenDiamondValue)
						{
							// 다이아몬드가 없는 경우에는 다이아몬드 구매창으로 이동
							ViewControl.OpenShortageDiamondPopup(isOK =>
							{
								if (isOK == true)
								{
									popup.Abort();	// 이벤트 팝업 Close
									LoadingIndicator.Active(LoadingIndicator.STYLE.POPUP_WAIT);	// 상점 로딩 Indicator 실행
									StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
									SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
								}
								else
								{
									popup.Show();
								}
							});
						}
						else
						{
							popup.Show();
							PlayGotcha(popup, CollectEventBoxOpenType.PremiumBoxUseDiamond, BoxType.Premium);
						}
					}
					else
					{
						popup.Show();
					}
				});
			}
		}

		/// <summary>
		/// Handles the plain Open button for either box. The open-count limit applies only to the
		/// Premium box. A Premium open maps to PremiumBoxFree and goes straight to PlayGotcha with
		/// no confirmation. A General open asks first and then checks the item count, in the same
		/// way as OnPayOpen.
		/// </summary>
		private void OnOpen(Popup popup, BoxType boxType)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			if (boxType == BoxType.Premium && CollectEventControl.CheckExceedBoxOpenCount() == true)
			{
				popup.Hide();
				OpenExceedBoxOpenCountPopup(() =>
				{
					popup.Show();
				});
			}
			else
			{
				var openType = CollectEventBoxOpenType.GeneralBox;
				switch (boxType)
				{
					case BoxType.General:
						openType = CollectEventBoxOpenType.GeneralBox;
						break;
					case BoxType.Premium:
						openType = CollectEventBoxOpenType.PremiumBoxFree;
						break;
				}

				if (openType == CollectEventBoxOpenType.PremiumBoxFree)
				{
					PlayGotcha(popup, openType, boxType);
				}
				else
				{
					var param = new MessagePopup.Param();
					param.title = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Title);
					var wrapperData = CollectEventControl.WrapperData;
					if (openType == CollectEventBoxOpenType.GeneralBox)
					{
						param.message = string.Format(LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Message), wrapperData.ItemName, wrapperData.GeneralBoxOpenItemValue, LocaleControl.GetString(20403300), CollectEventControl.CollectEventItem);
					}
					param.btnOkText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
					param.btnCancelText = LocaleControl.GetString(6088, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);

					popup.Hide();
					Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
					{
						if (btn.isOk)
						{
							if (CollectEventControl.CheckEnoughItemCount(boxType) == true)
							{
								OpenShortageItemCountPopup(() =>
								{
									popup.Show();
								});
							}
							else
							{
								popup.Show();
								PlayGotcha(popup, openType, boxType);
							}
						}
						else
						{
							popup.Show();
						}
					});
				}
			}
		}

		/// <summary>
		/// Sends the open request and branches on the response code. On 1000 the open popup plays
		/// first; its button loads the returned rewards into ProvideControl and opens
		/// ProvidePresenter with the event popup hidden. After the rewards are dismissed, event
		/// info is fetched again only if the day changed since popupOpenTime; then the popup is
		/// refreshed and shown.
		/// </summary>
		private void PlayGotcha(Popup popup, CollectEventBoxOpenType openType, BoxType boxType)
		{
			LoadingIndicator.Active(LoadingIndicator.STYLE.PURCHARSE);
			CollectEventControl.PlayGotcha(openType, (responseCode, list) => 
			{
				LoadingIndicator.Complete();
				switch (responseCode)
				{
					case 1000:
						var param = new CollectEventOpenPopup.Param();
						param.boxType = boxType == BoxType.General ? CollectEventOpenPopup.BoxType.Normal : CollectEventOpenPopup.BoxType.Premium;
						param.touchText = LocaleControl.GetString(20403304);
						Popup.Open("Popup_CollectEvent_Open", param, (pop, btn) =>
						{
							ProvideControl.Clear();
							ProvideControl.AddRewards(list, "all");
							ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
							popup.Hide();
							ProvidePresenter.Open(() =>
							{
								// 로컬라인이 지난날인 경우에는 이벤트 데이터를 받아오기
								// + 위에서 matainencne인 밤 12시 넘는 경우에는 처리하지 못했기 때문.
								if (CollectEventControl.popupOpenTime.Day != TimeControl.CurrentTime.Day)
								{
									CollectEventControl.GetCollectEventInfo(code =>
									{
										switch (code)
										{
											case 1000:	// 성공
												popup.Refresh();
												popup.Show();
												break;
											default:						// 실패
												OpenResponseErrorPopup(() =>
												{
													popup.Abort();
													Close(true);
												});
												break;
										}
									});
								}
								else
								{
									popup.Refresh();
									popup.Show();
								}
							}, "all", ProvidePresenter.PopupOpenType.General);
						});
						break;
					// 시즌이 끝난경우(오류)
					case -9008:
						// For a season-over response the event popup is closed after the notice,
						// not shown again.
						popup.Hide();
						OpenTimeOverPopup(() =>
						{
							popup.Close();
						});
						break;
					// 시즌 중이지만 재고 부족(오류)
					case -9009:
						popup.Hide();
						OpenItemShortageServerErrorPopup(() =>
						{
							popup.Show();
						});
						break;
					// 오픈 후 쿨타임이 지나지 않은 경우
					case -9010:
						popup.Hide();
						OpenCoolTimeServerErrorPopup(() =>
						{
							popup.Show();
						});
						break;

					// Any other unrecognized code closes the event popup with no message.
					default:
						popup.Close();
						break;
				}
			});
		}

		/// <summary>
		/// Cost and button text are fixed strings built once, while boxTitle and isSoldOut are
		/// functions. isSoldOut always returns false for this box.
		/// </summary>
		private GeneralBoxView.Param GetGeneralBoxParam()
		{
			var param = new GeneralBoxView.Param();
			var wrapperData = CollectEventControl.WrapperData;
			param.itemPath = wrapperData.EventItemImagePath;
			param.boxTitle = () => LocaleControl.GetString(20403300);
			param.btnText = LocaleControl.GetString(20403305);
			param.cost = wrapperData.GeneralBoxOpenItemValue.ToCommaSeparatedStringI();
			param.isSoldOut = () => false;
			return param;
		}

		/// <summary>
		/// Most fields are functions that read CollectEventControl each time they are called, so
		/// popup.Refresh after an open shows the new count and timer without rebuilding the
		/// parameters.
		/// </summary>
		private PremiumBoxView.Param GetPremiumBoxParam()
		{
			var param = new PremiumBoxView.Param();
			var wrapperData = CollectEventControl.WrapperData;
			param.timeFunc = () => TimeControl.CurrentTime;
			param.nextOpenTime = () => CollectEventControl.GetPremiumBoxNextOpenTime();
			// Before nextOpenTime the box costs items (PremiumBoxUseItem); at or after it, the box
			// is free. isRemainingTime below uses this result, so the timer is shown only in the
			// item-cost state.
			param.openType = () =>
			{
				//남은 시간이 0인 경우 무료 상태
				var now = TimeControl.CurrentTime;
				return now < param.nextOpenTime() ? CollectEventBoxOpenType.PremiumBoxUseItem : CollectEventBoxOpenType.PremiumBoxFree;
			};
			param.itemPath = wrapperData.EventItemImagePath;
			// Appends the open progress to the title; for example, 2 opens out of a maximum of 5
			// gives the title followed by " (2/5)".
			param.boxTitle = () =>
			{
				var sb = new StringBuilder(LocaleControl.GetString(20403301));
				sb.Append(string.Format(" ({0}/{1})", CollectEventControl.EventData.premiumBoxOpenCount, CollectEventControl.WrapperData.PremiunBoxOpenMaxCount));
				return sb.ToString();
			};
			param.btnText = LocaleControl.GetString(20403305);
			param.btnImmediatelyText = LocaleControl.GetString(20403311);
			param.cost = wrapperData.PremiumBoxOpenItemValue.ToCommaSeparatedStringI();
			param.dimaondValue = wrapperData.PremiumBoxOpenDiamondValue.ToCommaSeparatedStringI();
			param.remainingTimeTitle = LocaleControl.GetString(20403306);
			param.remainingTime = string.Empty;
			param.soldOut = LocaleControl.GetString(20403312);
			// Sold out once premiumBoxOpenCount reaches the maximum; for example, 3 opens with a
			// maximum of 3 returns true.
			param.isSoldOut = () =>
			{
				var data = CollectEventControl.EventData;
				return data.premiumBoxOpenCount >= CollectEventControl.WrapperData.PremiunBoxOpenMaxCount ? true : false;
			};
			param.isRemainingTime = () =>
			{
				return param.openType() == CollectEventBoxOpenType.PremiumBoxUseItem ? true : false;
			};
			return param;
		}

		/// <summary>
		/// Each notice helper below builds a MessagePopup.Param from a single locale id and invokes
		/// the optional callback when the button is pressed. This one uses the store detail layout
		/// and passes the description text through as the message.
		/// </summary>
		private Popup OpenBoxDetailPopup(string text, Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6096, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = text;
			param.btnOkText = LocaleControl.GetString(6096, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Store_Detail", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		private Popup OpenExceedBoxOpenCountPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6090, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6090, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6090, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// The message is formatted with the item name and the player's current CollectEventItem
		/// count.
		/// </summary>
		private Popup OpenShortageItemCountPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6089, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = string.Format(LocaleControl.GetString(6089, LocaleControl.LanguageBuiltInType, LocaleType.Message), CollectEventControl.WrapperData.ItemName, CollectEventControl.CollectEventItem);
			param.btnOkText = LocaleControl.GetString(6089, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Used when the event info request fails; callers close the presenter from the callback.
		/// </summary>
		private Popup OpenResponseErrorPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6095, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6095, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6095, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Shown for the season-over code -9008; after it, PlayGotcha closes the event popup.
		/// </summary>
		private Popup OpenTimeOverPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6091, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6091, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6091, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Shown for the stock-shortage code -9009; after it, the event popup is shown again.
		/// </summary>
		private Popup OpenItemShortageServerErrorPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6094, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6094, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6094, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Shown for the cooldown code -9010; after it, the event popup is shown again.
		/// </summary>
		private Popup OpenCoolTimeServerErrorPopup(Action callback = null)
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6092, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6092, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6092, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			return Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
	}
}
