/*
 * Shows a store of condition-based products when StoreControl marks it available or
 * force-available and the product list is non-empty; otherwise it closes at once. OnOpen first
 * fills List_Remaining with the unit suffixes used for countdowns, then loads products, which
 * GetSpecialParams, OnUpdate and every button callback index into. OpenConditionStorePopup
 * preloads every product image under one group, tracks an open event per product, and builds the
 * popup. OnUpdate draws each row's countdown and, when it reaches zero, reloads products and
 * refreshes the popup. Closing increments each product's DayCount, saves the Today choice, clears
 * the bought-item map, then closes the presenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quaretra;
using Quaretra.Network.Model.Entity;
using Mina.Wrapper;
using Ext;

namespace Quaretra
{
    public class ConditionStorePresenter : IPresenter
    {
        private bool isTodayCheck;
        /// <summary>
        /// Current product list; it is replaced in OnUpdate when a countdown ends, so the callbacks
        /// read it by index at call time rather than keeping a copy.
        /// </summary>
        List<ConditionStoreDataWrapper.Data> products = new List<ConditionStoreDataWrapper.Data>();

        /// <summary>
        /// Suffixes for days, hours, minutes and seconds, in that order, since OnUpdate reads them
        /// by position 0 to 3.
        /// </summary>
        string[] strJapanRemainingTime = { "日", "時間", "分", "秒" };
        string[] strTaiwanRemainingTime = { "天", "小時", "分", "秒" };


        /// <summary>
        /// Filled fresh on each open; it is cleared first so reopening does not append a second set
        /// of four.
        /// </summary>
        List<string> List_Remaining = new List<string>();

        protected override void OnOpen()
        {
            #region 시간 형태 설정
            List_Remaining.Clear();

            // The English setting selects strTaiwanRemainingTime; any other language selects
            // strJapanRemainingTime.
            if (LocaleControl.LanguageBuiltInType == Language.English)
                foreach (var item in strTaiwanRemainingTime)
                    List_Remaining.Add(item);
            else
                foreach (var item in strJapanRemainingTime)
                    List_Remaining.Add(item);
            #endregion

            // The store opens if either availability flag is set; it closes only when both are
            // false.
            if (!StoreControl.IsAvailableConditionStore && !StoreControl.IsForceAvailableConditionStore)
            {
                Close();
                return;
            }

            products = StoreControl.GetConditionStoreItemList();
            // A null or empty list also closes the presenter, so later code can rely on at least
            // one product at open time.
            if (products == null || products.Count <= 0)
            {
                Close();
                return;
            }

            OpenConditionStorePopup(() =>
            {
                Close();
            });
        }

        /// <summary>
        /// Builds cell data for products[index]; it returns null only when the list is empty, and a
        /// null entry yields an empty item Param.
        /// </summary>
        private ConditionStoreCellView.Param GetSpecialParams(int index)
        {
            var itemCount = products.Count;
            if (itemCount <= 0)
                return null;

            var param = new ConditionStoreCellView.Param();
            var itemParam = new ConditionStoreItem.Param();

            var target = products[index];

            if (target != null)
            {
                var currentItemParam = new ConditionStoreItem.Param();
                currentItemParam.imagePath = target.ProductImagePath;

                // With a limit the cell shows "bought / limit", e.g. 1 of 3 shows "1 / 3" and is
                // not sold out, while 3 of 3 is sold out; a limit of 0 leaves count unset and
                // never sells out.
                if (target.LimitedCount != 0)
                {
                    var itemCount2 = StoreControl.FindConditionCount(target.Code);
                    currentItemParam.count = string.Format("{0} / {1}", itemCount2, target.LimitedCount);
                    if (itemCount2 >= target.LimitedCount)
                        currentItemParam.isSoldOut = true;
                    else
                        currentItemParam.isSoldOut = false;
                    currentItemParam.isCouting = true;
                }
                else
                {
                    currentItemParam.isCouting = false;
                    currentItemParam.isSoldOut = false;
                }
                //남은 시간이 없는 상품은 표시안함.
                currentItemParam.isTimeLimit = (target.IsTimeLimit || target.LimitedDay > 0) ? true : false;

                StoreControl.GetLocalizedPriceString(target.Sku, target.Price, out currentItemParam.priceSymbol, out currentItemParam.price);

              
                itemParam = currentItemParam;
            }

            param.itemParam = itemParam;
            param.isSoldout = itemParam.isSoldOut ? true : false;
            return param;
        }

        /// <summary>
        /// Called per row to redraw its countdown; an index at or past the current product count is
        /// ignored.
        /// </summary>
        private void OnUpdate(ConditionStorePopup popup, ConditionStoreCellView view, int index)
        {
            var currentTime = TimeControl.CurrentTime;
            var listConditionStoreData = products;
            if (index < listConditionStoreData.Count)
            {
                var data = listConditionStoreData[index];
                if (data != null)
                {
                    TimeSpan timeSpan;

                    // With LimitedDay set, the deadline is the account creation time plus
                    // LimitedDay days; when IsTimeLimit is also set, the earlier of that and
                    // DisplayTerm.EndAt wins. Without LimitedDay only DisplayTerm.EndAt counts,
                    // e.g. created on day 0 with LimitedDay 3 and EndAt on day 5 gives day 3.
                    if (data.LimitedDay > 0)
                    {
                        DateTime temp_timespan = TimeExtension.MsToDateTime(UserControl.CreatedAt).AddDays(data.LimitedDay);
                        if (!data.IsTimeLimit || temp_timespan < data.DisplayTerm.EndAt)
                            timeSpan = TimeExtension.MsToDateTime(UserControl.CreatedAt).AddDays(data.LimitedDay) - currentTime;
                        else
                            timeSpan = data.DisplayTerm.EndAt - currentTime;
                    }
                    else
                        timeSpan = data.DisplayTerm.EndAt - currentTime;

                    string time = string.Empty;
                    // Each part is zero-padded to at least two digits and followed by its suffix,
                    // e.g. 1 day 2 h 3 min 4 s gives 01, 02, 03 and 04, each followed by
                    // List_Remaining[0] to [3].
                    time = string.Format("{0:D2}{1}{2:D2}{3}{4:D2}{5}{6:D2}{7}", timeSpan.Days, List_Remaining[0], timeSpan.Hours, List_Remaining[1], timeSpan.Minutes, List_Remaining[2], timeSpan.Seconds, List_Remaining[3]);

                    view.RefreshRemainingTime(time);

                    // Once the deadline passes, the wrapper's display list is rebuilt and products
                    // is reloaded from StoreControl, then the popup and its scroll view are
                    // refreshed so the rows are drawn from the new list.
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        ConditionStoreDataWrapper.UpdateDisplayList();
                        products = StoreControl.GetConditionStoreItemList();

                        popup.Refresh();
                        popup.ScrollViewRefresh();
                    }
                }
            }
        }

        private void OpenConditionStorePopup(System.Action callback)
        {
            // Each product image is queued under the "ConditionStore" group for one PreloadTexture
            // call, and an open event carrying the product's AnalyticsData is tracked per product.
            for (int i = 0; i < products.Count; i++)
            {
                var target = products[i];
                PreloadControl.AddDownloadPath("ConditionStore", target.ProductImagePath);
                TrackingControl.TrackEvent("03_store", "07_popupStore", null, null, target.AnalyticsData + "_Open", 1);
            }

            LoadingIndicator.Active(1010);
            PreloadControl.PreloadTexture("ConditionStore", () =>
            {
                LoadingIndicator.Complete();

                var param = new ConditionStorePopup.Param();
                param.title = LocaleControl.GetString(6046, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
                param.messages = new string[] {
                    LocaleControl.GetString(6046, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0),
                    LocaleControl.GetString(6046, LocaleControl.LanguageBuiltInType, LocaleType.Message, 1),
                };

                // The count is a delegate rather than a fixed number, so the popup sees the new
                // length after OnUpdate replaces products.
                param.itemCount = () =>
                {
                    return products.Count;
                };
                param.itemUpdateCallback = OnUpdate;
                param.getItemDataCallback = (view, index) =>
                {

                    return GetSpecialParams(index);
                };

                param.detailClickedCallback = (storePopup, index) =>
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    var conditonStoreData = ConditionStoreDataWrapper.GetData(products[index].Code);

                    storePopup.Hide();
                    ViewControl.OpenStoreDetailPopup(conditonStoreData.DetailDescription, () =>
                    {
                        storePopup.Show();
                    });
                };

                param.buyClickedCallback = (storePopup, index) =>
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    var target = products[index];
                    LoadingIndicator.Active(32);

                    // The loading indicator is completed whatever the result and DoBuyIAPResult
                    // always runs; tracking, counting and refreshing happen only on success.
                    StoreControl.BuySpecial(target, (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) =>
                    {
                        LoadingIndicator.Complete();
                        if (result == StoreControl.IAP_RESULT.Ok)
                        {
                            TrackingBusinessControl.SendProvideList(provideList, "Event", "PopupStore", target.AnalyticsData);
                            TrackingControl.TrackEvent("03_store", "07_popupStore", null, null, target.AnalyticsData + "_Buy", 1);
                            TrackingControl.TrackPurchase(
                                                target.Sku, 
                                                target.AnalyticsData,
                                                target.CurrencyCode, 
                                                target.AnalyticsPrice, 
                                                1,
                                                transactionId,
                                                skuDetail,
                                                purchaseData,
                                                dataSignature,
                                                TrackingControl.AdjustEvent.Popup_Store);
                            ReproControl.TrackPurchase(ReproControl.Event.ShopBuyInPopupStoreFinished, target.Sku, target.AnalyticsPrice, target.CurrencyCode, target.AnalyticsData, string.Empty);

                            // Bumps the bought count for this Code, adding the key at 0 first when
                            // it is absent, so the first purchase stores 1 and a second makes 2.
                            if (StoreControl.ConditionCountMap.ContainsKey(target.Code) == true)
                                StoreControl.ConditionCountMap[target.Code]++;
                            else
                            {
                                StoreControl.ConditionCountMap.Add(target.Code, 0);
                                StoreControl.ConditionCountMap[target.Code]++;
                            }

                            // Also records the code in the bought-item map, which is cleared when
                            // the popup closes.
                            StoreControl.AddBuyConditionItemMap(target.Code);

                            storePopup.Refresh();
                        }

                        DoBuyIAPResult(storePopup, result, responseCode, provideList);
                    });
                };

                Popup.Open("Popup_Store_Condition", param, (pop, btn) =>
                {
                    // Every product in the list gets its DayCount raised by one each time the
                    // popup closes.
                    for (int i = 0; i < products.Count; i++)
                        products[i].DayCount++;

                    // When Today was checked, only the date part of the local clock is saved.
                    if (isTodayCheck)
                        StoreControl.CheckConditionStoreTime = DateTime.Now.Date;
                    StoreControl.ClearBuyConditionItemMap();



                    if (callback != null)
                        callback.Invoke();
                }, (popup) =>
                {
                    popup.BindEvent(ConditionStorePopup.EVENT.Today, (key, arg) => { OnToday(popup as ConditionStorePopup, (bool)arg); });
                    popup.BindEvent(ConditionStorePopup.EVENT.CardDetails, (key, arg) => { OnCardDetails(); });
                    popup.BindEvent(ConditionStorePopup.EVENT.Percentage, (key, arg) => { onPercentage(); });
                });
            });
        }

        private void OnToday(ConditionStorePopup popup, bool isTodayCheck)
        {
            this.isTodayCheck = isTodayCheck;
        }

        /// <summary>
        /// Both link handlers resolve a localized key through URLsControl.FindUrl and open the
        /// result in the in-app web view; they differ only in the key.
        /// </summary>
        private void OnCardDetails()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            var url = URLsControl.FindUrl(LocaleControl.GetString(39990003L));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic, 1, true);
        }

        private void onPercentage()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            var url = URLsControl.FindUrl(LocaleControl.GetString(39990004L));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic, 1, true);
        }

        /// <summary>
        /// Hides the store popup, plays the purchase-done presentation for provideList, then shows
        /// notice 6000 on success or the result popup otherwise; dismissing either brings the store
        /// popup back.
        /// </summary>
        private void DoBuyIAPResult(Popup popup, StoreControl.IAP_RESULT result, int responseCode, List<Quaretra.Network.Model.Entity.RecentProvide> provideList)
        {
            popup.Hide();
            ViewControl.PlayPurchaseDonePopup(
                provideList, 
                () => { 
                    
                    if (result == StoreControl.IAP_RESULT.Ok)
                    {
                        ViewControl.OpenNotice1BtnPopup(6000, () =>
                        {
                            popup.Show();
                        });
                    }
                    else
                    {
                        ViewControl.OpenInAppPurchaseResultPopup(result, responseCode, () => { popup.Show(); });
                    }
                }, 
                true);
        }


    }
}
