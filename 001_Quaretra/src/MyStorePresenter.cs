/*
 * Drives the my-store popup. OnOpen registers the open event's background and five icon paths
 * under the "MyShop" preload key, preloads them, then opens the popup and binds each popup event
 * to a handler here. The popup field is set in the same callback, just before the bindings, and
 * the later handlers use it to refresh or close the store popup. Reset and purchase both call
 * MyStoreControl and get back an int result code. Purchase results go through DoBuyResult, which
 * first shows the granted items, then a popup chosen by OpenBuyResultPopup, then acts on the
 * user's answer.
 */
namespace Quaretra
{
	using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Mina.Wrapper;
    using Ext.String;

    public class MyStorePresenter : IPresenter
    {
        /// <summary>
        /// Assigned when the store popup finishes opening. OnReset's result handling,
        /// OnSelectItem's refreshes, DoBuyResult and OnEventEnd all read it.
        /// </summary>
        private MyStorePopup popup;

		protected override void OnOpen()
		{
            // Read once and captured for the background path. Title and description are read again
            // from MyStoreControl inside the preload callback.
            var data = MyStoreControl.GetOpenEventData();

            // All six paths are registered under the "MyShop" key, which is the key later given to
            // PreloadTexture.
            PreloadControl.AddDownloadPath("MyShop", data.EventBgImagePath);
            PreloadControl.AddDownloadPath("MyShop", data.IconPath1);
            PreloadControl.AddDownloadPath("MyShop", data.IconPath2);
            PreloadControl.AddDownloadPath("MyShop", data.IconPath3);
            PreloadControl.AddDownloadPath("MyShop", data.IconPath4);
            PreloadControl.AddDownloadPath("MyShop", data.IconPath5);

            // Completed as the first step of the preload callback.
            LoadingIndicator.Active(108);

            PreloadControl.PreloadTexture("MyShop", () =>
            {
                LoadingIndicator.Complete();

                MyStorePopup.Param param = new MyStorePopup.Param();
                param.title = LocaleControl.GetString(MyStoreControl.GetOpenEventData().TitleLocale);
                // The array has two slots, and only the first is filled here.
                param.messages = new string[2];
                param.messages[0] = LocaleControl.GetString(MyStoreControl.GetOpenEventData().DescLocale1);
                param.backgroundPath = data.EventBgImagePath;
                param.allRenewText = LocaleControl.GetString(20404107);
                param.freeRenewText = LocaleControl.GetString(20404105);
                param.timeText = LocaleControl.GetString(20404110);
                // Icon and price are requested with true as the second argument, while the
                // purchase path in OnReset passes false. The price is shown with comma grouping.
                param.iconPath = MyStoreControl.GetResetIcon(true);
                param.valueText = MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, true).ToCommaSeparatedStringI();

                // This second indicator covers the popup opening. It is completed in the open-done
                // callback below.
                LoadingIndicator.Active(2056);

                // The first callback runs when the popup is left and only plays the cancel sound.
                // The second callback receives the opened instance.
                Popup.Open("Popup_MyShop", param, (pop, btn) => // 팝업 나갈 때
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                },
                
                (popup) =>
                {
                    LoadingIndicator.Complete();
                    // Stored before any BindEvent call, so this.popup is already set when a bound
                    // handler runs.
                    this.popup = popup as MyStorePopup;

                    // Reset gets the instance passed in directly, while the other handlers reach
                    // it through the field.
                    popup.BindEvent(MyStorePopup.EVENT.Reset, ((evt, arg) =>
                    {
                        OnReset((MyStorePopup)popup);
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.Help, ((evt, arg) =>
                    {
                        OnHelp();
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.RhythmPoint, ((evt, arg) =>
                    {
                        OnMoveStore(StoreScene.TYPE.RhythmPoint);
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.Diamond, ((evt, arg) =>
                    {
                        OnMoveStore(StoreScene.TYPE.Diamond);
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.Ruby, ((evt, arg) =>
                    {
                        OnMoveStore(StoreScene.TYPE.Ruby);
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.SelectItem, ((evt, arg) =>
                    {
                        // The event argument is unboxed as a row index into
                        // MyStoreControl.StoreData. A non-int argument throws
                        // InvalidCastException.
                        OnSelectItem((int)arg);
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.EventEnd, ((evt, arg) =>
                    {
                        OnEventEnd();
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.Probability, ((evt, arg) =>
                    {
                        OnProbability();
                    }));

                    popup.BindEvent(MyStorePopup.EVENT.Transaction, ((evt, arg) =>
                    {
                        OnTransaction();
                    }));
                });
            });
		}

        /// <summary>
        /// Asks for confirmation with the reset price in the message. On OK it renews the store
        /// list first. Inside the renewal callback it calls MyStoreControl.BuyCheck, and on result
        /// 1000 it lowers the local balance of the currency that matches the payment type.
        /// </summary>
        private void OnReset(MyStorePopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6205, LocaleType.Title);
            // Slot {0} of the localized message gets the reset price as a plain number, unlike the
            // comma-formatted value on the store popup.
            param.message = string.Format(LocaleControl.GetString(6205, LocaleType.Message), MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, true));
            param.btnOkText = LocaleControl.GetString(6205, LocaleType.Button, 1);
            param.btnCancelText = LocaleControl.GetString(6205, LocaleType.Button, 0);
            // Completed by this confirmation popup's open-done callback, not by its button
            // callback.
            LoadingIndicator.Active(2057);
            Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
            {
                if (btn.isOk)
                {
                    // The list is renewed before BuyCheck is called, so the renewal has already
                    // been requested by the time a result code arrives.
                    popup.RenewStoreList(true, () =>
                    {
                        // The payment type comes back as an int and is cast to ItemCategory. Both
                        // values are read with false here.
                        var paymentType = (ItemCategory)MyStoreControl.GetReset(MyStoreControl.RenewType.PaymentType, false);
                        var price = MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, false);
                        MyStoreControl.BuyCheck(paymentType, price, (result) =>
                        {
                            switch (result)
                            {
                                case 1000:
                                    // Each Paid/Free pair maps to one currency. For example, a
                                    // FreeRuby payment with price 30 calls DecreaseRuby(30) and
                                    // then OnUpdateEmerald. Any category outside these six changes
                                    // no balance and refreshes nothing.
                                    switch ((ItemCategory)MyStoreControl.GetReset(MyStoreControl.RenewType.PaymentType, false))
                                    {
                                        case ItemCategory.PaidDiamond:
                                        case ItemCategory.FreeDiamond:
                                            UserControl.DecreaseDiamond(MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, false));
                                            this.popup.OnUpdateDiamond();
                                            break;

                                        case ItemCategory.PaidHeadphone:
                                        case ItemCategory.FreeHeadphone:
                                            UserControl.DecreaseHeadphone(MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, false));
                                            this.popup.OnUpdateRhythmPoint();
                                            break;

                                        case ItemCategory.PaidRuby:
                                        case ItemCategory.FreeRuby:
                                            UserControl.DecreaseRuby(MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice, false));
                                            this.popup.OnUpdateEmerald();
                                            break;
                                    }
                                    break;

                                // -6038 opens notice 6209, the same notice OnEventEnd uses. Any
                                // other code is ignored here.
                                case -6038:
                                    ViewControl.OpenNotice1BtnPopup(6209, null);
                                    break;
                            }
                        });
                    });
                }
                // Runs for every button, so on OK it runs right after RenewStoreList has been
                // started.
                pop.Close();
            },

            (popup2) => // 팝업 나갈 때
            {
                LoadingIndicator.Complete();
            });
        }

        /// <summary>
        /// This method does not close the store popup before opening the help presenter.
        /// </summary>
        private void OnHelp()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PresenterFactory.Open(PresenterFactory.Type.MyStoreHelp);
        }

        /// <summary>
        /// If the store scene is already current, it only redraws that scene's items for the chosen
        /// currency. Otherwise it shows an indicator, stores the tab type and then opens the store
        /// scene.
        /// </summary>
        private void OnMoveStore(StoreScene.TYPE type)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            if (SceneControl.IsCurrentScene(SceneControl.SCENE_TYPE.Store))
            {
                // 같은 씬이면
                StoreScene storeScene = (StoreScene)SceneControl.SceneInstance;
                // A null SceneInstance casts to null and is skipped here without any error.
                if (storeScene != null)
                {
                    //선택된 화폐에 대해서만 그리도록
                    storeScene.SetItems(type);
                }
            }
            else
            {
                LoadingIndicator.Active(2009);

                // 씬을 변경해달라고 스토어틭 해주어야 한다. 
                StoreControl.SetStoreTabType(type);
                SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
            }
        }

        /// <summary>
        /// Records the chosen row in MyStoreControl.SelectItem and preloads its product and value
        /// icons under the "MyShopSelect" key. It then opens the buy popup. On OK it calls
        /// BuyMyStore and handles the response by its code and by the row's goodsType.
        /// </summary>
        private void OnSelectItem(int index)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            var data = MyStoreControl.StoreData[index];
            // SelectItem pairs the row's item and data with its index and is set before the buy
            // popup opens.
            MyStoreControl.SelectItem = new MyStoreControl.Data(data.item, data.data, index);
            Popup.Param param = new Popup.Param();
            param.title = LocaleControl.GetString(6206, LocaleType.Title);
            param.btnCancelText = LocaleControl.GetString(6206, LocaleType.Button);
            param.btnOkText = LocaleControl.GetString(6206, LocaleType.Button, 1);
            DateTime time = MyStoreControl.CheckTime();
            
            PreloadControl.AddDownloadPath("MyShopSelect", data.item.ProductIconPath);
            PreloadControl.AddDownloadPath("MyShopSelect", data.item.ValueIconPath);

            LoadingIndicator.Active(2059);

            PreloadControl.PreloadTexture("MyShopSelect", () =>
            {
                Popup.Open("Popup_MyShop_Buy", param, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                        // This indicator is completed as the first step of the BuyMyStore
                        // callback, before any branch.
                        LoadingIndicator.Active(0);

                        // The item is looked up in StoreData again by index at OK time, not taken
                        // from the captured data.
                        MyStoreControl.BuyMyStore(MyStoreControl.StoreData[index].item, (responseCode, provideList) =>
                        {
                            LoadingIndicator.Complete();

                            // -6042 and -6038 each show their own notice, close the buy popup and
                            // return without calling DoBuyResult.
                            if (responseCode == -6042)
                            {
                                ViewControl.OpenNotice1BtnPopup(6210, null);
                                pop.Close();
                                return;
                            }
                            else if (responseCode == -6038)
                            {
                                ViewControl.OpenNotice1BtnPopup(6209, null);
                                pop.Close();
                                return;
                            }

                            // For a row with goodsType 2 and result 1000, the box-opening popup is
                            // shown first. The count decrement, DoBuyResult and the refreshes run
                            // only when that popup is left. With any other code, DoBuyResult runs
                            // and the count is left unchanged.
                            if (data.data.goodsType == 2)
                            {
                                if (responseCode == 1000)
                                {
                                    CollectEventOpenPopup.Param boxParam = new CollectEventOpenPopup.Param();
                                    boxParam.boxType = CollectEventOpenPopup.BoxType.MysteryBox;
                                    boxParam.touchText = LocaleControl.GetString(20403304);

                                    LoadingIndicator.Active(2060);

                                    Popup.Open("Popup_CollectEvent_Open", boxParam, (pop2, btn2) =>
                                    {
                                        // availableCount drops locally, for example from 3 to 2,
                                        // and ItemRefresh then redraws only that row.
                                        MyStoreControl.StoreData[index].data.availableCount--;
                                        DoBuyResult(responseCode, provideList, false);
                                        this.popup.ItemRefresh(index);
                                        this.popup.OnUpdateDiamond();
                                        this.popup.OnUpdateRhythmPoint();
                                        this.popup.OnUpdateEmerald();
                                    }, 
                                    
                                    (popup) =>
                                    {
                                        LoadingIndicator.Complete();
                                    });
                                }
                                else
                                {
                                    DoBuyResult(responseCode, provideList, false);
                                }
                            }
                            else
                            {
                                // For other goods types DoBuyResult starts first. The count change
                                // and the refreshes follow only on result 1000.
                                DoBuyResult(responseCode, provideList, false);
                                if (responseCode == 1000)
                                {
                                    MyStoreControl.StoreData[index].data.availableCount--;
                                    this.popup.ItemRefresh(index);
                                    this.popup.OnUpdateDiamond();
                                    this.popup.OnUpdateRhythmPoint();
                                    this.popup.OnUpdateEmerald();
                                }
                            }
                        });
                    }
                    else
                    {
                        SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                    }

                    // Runs for both buttons. On OK it runs after BuyMyStore has been called.
                    pop.Close();

                }, (popup) => // 팝업 나갈 때
                {
                    LoadingIndicator.Complete();
                });
            });
        }

        /// <summary>
        /// When the notice is dismissed the store popup is closed. Unlike the other handlers, this
        /// one plays no button sound.
        /// </summary>
        private void OnEventEnd()
        {
            ViewControl.OpenNotice1BtnPopup(6209, () =>
            {
                popup.Close();
            });
        }

        /// <summary>
        /// OnProbability and OnTransaction differ only in the locale key. FindUrl turns that key's
        /// string into the address opened in the basic web view.
        /// </summary>
        private void OnProbability()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            string url = URLsControl.FindUrl(LocaleControl.GetString(39990004));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic, 1f, true);
        }

        private void OnTransaction()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            string url = URLsControl.FindUrl(LocaleControl.GetString(39990003));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic, 1f, true);
        }

        /// <summary>
        /// Runs three steps in a chain: the purchase-done display for provideList, then the popup
        /// from OpenBuyResultPopup, then a reaction to the answer. On -6001 or -6004 with OK, it
        /// goes to the Diamond or RhythmPoint store tab and closes the store popup. On 1000 it
        /// refreshes the three currency displays. Every call in this file passes false for
        /// isInOrder.
        /// </summary>
        private void DoBuyResult(int result, List<Network.Model.Entity.RecentProvide> provideList, bool isInOrder)
        {
            // 지급할 리스트를 지급한다.
            ViewControl.PlayPurchaseDonePopup(provideList, () =>
            {
                // 적당한 성공, 실패 팝업을 연다
                OpenBuyResultPopup(result, (isOk) =>
                {
                    switch (result)
                    {
                        case -6001:
                            if (isOk)
                            {
                                OnMoveStore(StoreScene.TYPE.Diamond);
                                popup.Close();
                            }
                            break;

                        case -6004:
                            if (isOk)
                            {
                                OnMoveStore(StoreScene.TYPE.RhythmPoint);
                                popup.Close();
                            }
                            break;

                        case 1000:
                            popup.OnUpdateDiamond();
                            popup.OnUpdateEmerald();
                            popup.OnUpdateRhythmPoint();
                            break;
                    }
                });
            }, isInOrder);
        }

        /// <summary>
        /// Picks a popup for the result code and forwards the user's answer to callback. The three
        /// shortage popups receive callback itself. The notice popups pass true once they are
        /// dismissed, and only when callback is not null. Any code that is not listed gets notice
        /// 6002.
        /// </summary>
        private void OpenBuyResultPopup(int result, Action<bool> callback)
        {
            switch (result)
            {
                case 1000:
                    {
                        ViewControl.OpenNotice1BtnPopup(6000, () =>
                        {
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }
                    break;

                case -6001:
                    {
                        ViewControl.OpenShortageDiamondPopup(callback);
                    }
                    break;

                case -6004:
                    {
                        ViewControl.OpenShortageRhythmPointPopup(callback);
                    }
                    break;

                case -6035:
                    {
                        ViewControl.OpenShortageRubyPopup(callback);
                    }
                    break;

                case -6007:
                    {
                        // 캐쉬 구매 제한 오버
                        ViewControl.OpenNotice1BtnPopup(6001, () =>
                        {
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }
                    break;

                case -6018:
                    {
                        // 구매 가능 갯수 보다 보유 갯수가 더 많다
                        ViewControl.OpenNotice1BtnPopup(6022, () =>
                        {
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }
                    break;

                default:
                    {
                        // 구매 실패입니다.
                        ViewControl.OpenNotice1BtnPopup(6002, () =>
                        {
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }
                    break;
            }
        }
    }
}
