/*
 * Shows the comeback-user store popup only to a comeback user while that store is available, and
 * otherwise closes the presenter at once. After the entry check in OnOpen,
 * OpenComebackUserStorePopup queues each displayed product image for preload and waits for the
 * download behind a loading indicator. It then builds the popup with callbacks that read
 * ComebackUserStoreDataWrapper.DisplayList by index. GetComebackUsetStoreParams turns one list
 * entry into cell data, including sold-out state from StoreControl's purchase counts. A purchase
 * runs through StoreControl.BuyComebackUser, with tracking and count updates on success, and then
 * DoBuyIAPResult for the follow-up popups. Closing the popup saves the Today choice and then
 * closes the presenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quaretra;
using Quaretra.Network.Model.Entity;
using Mina.Wrapper;


namespace Quaretra
{
    public class ComebackUserStorePresenter : IPresenter
    {
        /// <summary>
        /// Last value reported by the popup's Today event; it is read only when the popup closes,
        /// to decide whether to record today's date.
        /// </summary>
        private bool isTodayCheck;

        protected override void OnOpen()
        {
            // Both conditions must hold; if either fails the presenter closes without opening
            // anything.
            if (!AttendanceControl.IsComebackUser || !StoreControl.IsAvailableComebackUserStore)
            {
                Close();
                return;
            }

            OpenComebackUserStorePopup(() =>
            {
                Close();
            });
        }

        /// <summary>
        /// Builds the cell data for row index of DisplayList; a null entry yields an empty item
        /// Param, so the cell gets default values.
        /// </summary>
        private ComebackUserStoreCellView.Param GetComebackUsetStoreParams(int index)
        {
            var param = new ComebackUserStoreCellView.Param();
            var itemParam = new ComebackUserStoreItem.Param();

            var target = ComebackUserStoreDataWrapper.DisplayList[index];
            if (target != null)
            {
                var currentItemParam = new ComebackUserStoreItem.Param();
                currentItemParam.imagePath = target.ProductImagePath;
                // A LimitedCount of 0 turns purchase counting off and the item is never sold out;
                // otherwise it is sold out once the bought count reaches the limit, e.g. limit 3
                // with 3 bought gives isSoldOut true, with 2 bought false.
                if (0 != target.LimitedCount)
                {
                    var itemCount = StoreControl.FindComebackUserCount(target.Code);
                    if (itemCount >= target.LimitedCount)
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

                // Days left in the comeback period, e.g. 7 attendance days with ComebackDay 2
                // gives 5, which is inserted into the localized format string.
                int remainCount = AttendanceControl.ComebackAttendanceDayCount - AttendanceControl.ComebackUserData.ComebackDay;
                currentItemParam.remainingDay = string.Format(LocaleControl.GetString(20403902L), remainCount);
                // Fills priceSymbol and price through out parameters from the product's Sku and
                // Price.
                StoreControl.GetLocalizedPriceString(target.Sku, target.Price, out currentItemParam.priceSymbol, out currentItemParam.price);
                itemParam = currentItemParam;
            }

            param.itemParam = itemParam;
            param.isSoldout = itemParam.isSoldOut ? true : false;
            return param;
        }



        private void OpenComebackUserStorePopup(System.Action callback)
        {
            // Every displayed image is registered under the same "ComebackUserStore" group, so one
            // PreloadTexture call fetches them all before the popup is built.
            var listComebackUserStoreData = ComebackUserStoreDataWrapper.DisplayList;
            for (int i = 0; i < ComebackUserStoreDataWrapper.DisplayList.Count; i++)
            {
                var target = listComebackUserStoreData[i];
                PreloadControl.AddDownloadPath("ComebackUserStore", target.ProductImagePath);
            }

            LoadingIndicator.Active(1009);
            PreloadControl.PreloadTexture("ComebackUserStore", () =>
            {
                LoadingIndicator.Complete();

                var param = new ComebackUserStorePopup.Param();
                param.title = LocaleControl.GetString(6112, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
                param.messages = new string[] {
                    LocaleControl.GetString(6112, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0),
                    LocaleControl.GetString(6112, LocaleControl.LanguageBuiltInType, LocaleType.Message, 1),
                };

                // The row count is fixed when the popup opens, taken from the list captured above.
                param.itemCount = listComebackUserStoreData.Count;
                param.getItemDataCallback = (view, index) =>
                {
                    return GetComebackUsetStoreParams(index);
                };

                param.detailClickedCallback = (storePopup, index) =>
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    // Details are looked up by the row's Code; the store popup is hidden while the
                    // detail popup is up and shown again when it closes.
                    var comebackUserStoreData = ComebackUserStoreDataWrapper.GetData(ComebackUserStoreDataWrapper.DisplayList[index].Code);
                    storePopup.Hide();
                    ViewControl.OpenStoreDetailPopup(comebackUserStoreData.DetailDescription, () =>
                    {
                        storePopup.Show();
                    });
                };

                param.buyClickedCallback = (storePopup, index) =>
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    var target = ComebackUserStoreDataWrapper.DisplayList[index];
                    LoadingIndicator.Active(31);

                    // The loading indicator raised just before is completed in this callback
                    // whatever the result, and DoBuyIAPResult runs for every result, success or
                    // not.
                    StoreControl.BuyComebackUser(target, (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) =>
                    {
                        LoadingIndicator.Complete();
                        if (result == StoreControl.IAP_RESULT.Ok)
                        {
                            TrackingControl.TrackEvent("03_store", "08_comebackUserStore", null, null, target.AnalyticsData + "_Buy", 1);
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
                                                TrackingControl.AdjustEvent.Comeback_Store);
                            ReproControl.TrackPurchase(ReproControl.Event.ShopBuyInComebackStoreFinished, target.Sku, target.AnalyticsPrice, target.CurrencyCode, target.AnalyticsData, string.Empty);

                            // Records the purchase so the next GetComebackUsetStoreParams call
                            // sees the higher count; Refresh then redraws the cells, which can
                            // flip an item to sold out.
                            StoreControl.AddComebackUserCountMap(target);
                            storePopup.Refresh();
                        }

                        DoBuyIAPResult(storePopup, result, responseCode, provideList);
                    });
                };

                // The first callback runs when the popup closes; the second binds the popup's
                // Today, CardDetails and Percentage events to the handlers in this class.
                Popup.Open("Popup_Store_Comeback_User", param, (pop, btn) =>
                {
                    // Only the date part of the local clock is stored, and only when the Today box
                    // was left checked.
                    if (isTodayCheck)
                        StoreControl.CheckComebackUserStoreTime = DateTime.Now.Date;

                    if (callback != null)
                        callback.Invoke();
                }, (popup) =>
                {
                    popup.BindEvent(ComebackUserStorePopup.EVENT.Today, (key, arg) => { OnToday(popup as ComebackUserStorePopup, (bool)arg); });
                    popup.BindEvent(ComebackUserStorePopup.EVENT.CardDetails, (key, arg) => { OnCardDetails(); });
                    popup.BindEvent(ComebackUserStorePopup.EVENT.Percentage, (key, arg) => { onPercentage(); });
                });
            });
        }

        private void OnToday(ComebackUserStorePopup popup, bool isTodayCheck)
        {
            this.isTodayCheck = isTodayCheck;
        }

        /// <summary>
        /// Resolves a localized key through URLsControl.FindUrl and opens the result in the in-app
        /// web view; onPercentage does the same with a different key.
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
        /// Hides the store popup and plays the purchase-done presentation for provideList. It then
        /// shows notice 6000 on success or the purchase-result popup for any other result. The
        /// store popup is shown again once either is dismissed.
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
