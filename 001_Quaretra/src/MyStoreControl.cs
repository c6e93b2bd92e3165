/*
 * Drives the personal store screen. It holds the server's store slots in StoreData, counts the
 * user's paid resets in RenewValue, and picks per-reset prices and icons from the first open event
 * in MyStoreInfoDataWrapper. Open must run before any server fetch, because SetData fills
 * StoreData in place and only Open creates that list. RefreshList is the main entry: it either
 * fetches the slots (GetMyStoreInfo) or pays for a reset (ResetMyStoreInfo), then reorders
 * StoreData and attaches catalogue data before calling back. BuyMyStore buys the slot in
 * SelectItem and BuyCheck checks balances locally, while CheckNewMark and CheckTime feed the badge
 * and the countdown; CheckNewMark compares only the day-of-month of LastOpenTime and the current
 * time.
 */
namespace Quaretra
{
    public static class MyStoreControl
    {
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Null until the first Open. SetData clears and refills it in place and RefreshList
        /// reorders it in place, so any view holding this reference sees those changes.
        /// </summary>
        public static System.Collections.Generic.List<Data> StoreData = null;
        /// <summary>
        /// The slot the user picked; BuyMyStore reads its data.objectID, so it must be set before a
        /// purchase.
        /// </summary>
        public static Data SelectItem = null;

        /// <summary>
        /// Stored per logged-in account in PlayerPrefs as 1 or 0, under a key built from
        /// LoginControl.LastLoginedObjectId, so each account on the device keeps its own flag; a
        /// key that was never written reads as 0, which is false.
        /// </summary>
        public static bool IsNewMark
        {
            get
            {
                return (1 == UnityEngine.PlayerPrefs.GetInt(string.Format("mystore_open_{0}", LoginControl.LastLoginedObjectId)));
            }

            set
            {
                UnityEngine.PlayerPrefs.SetInt(string.Format("mystore_open_{0}", LoginControl.LastLoginedObjectId), value == true ? 1 : 0);
                // Every write notifies listeners of "com.quaretra.update.mark" with "MyShop", even
                // when the stored value does not change, so mark indicators can refresh.
                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", new object[] { "MyShop" });
            }
        }

        /// <summary>
        /// Starts as new DateTime(), the same as DateTime.MinValue, which is earlier than any
        /// current time.
        /// </summary>
        public static System.DateTime LastOpenTime = new System.DateTime();
        /// <summary>
        /// Count of paid resets. It is loaded from the server's resetCount on a plain fetch, raised
        /// by one after each successful reset, and sent as the argument of resetMyStoreList.
        /// GetReset and GetResetIcon turn it into a 0-based tier index.
        /// </summary>
        public static int RenewValue = 0;
        public const int MAX_RENEW_VALUE = 4;

        /// <summary>
        /// Selects which per-tier table GetReset reads; GetReset does not handle Icon and returns
        /// -1 for it, because icons come from GetResetIcon.
        /// </summary>
        public enum RenewType
        {
            PaymentType = 0,
            Icon,
            ResetPrice
        }


        /// <summary>
        /// Replaces StoreData's contents with one Data per server slot, keeping the slot's position
        /// as index and leaving item null for RefreshList to fill. A null response leaves StoreData
        /// and RenewValue unchanged.
        /// </summary>
        private static void SetData(Quaretra.Network.Model.Entity.MyStoreInfo data, bool isRenew)
        {
            if (data != null)
            {
                StoreData.Clear();
                for (int i = 0; i < data.storeList.Count; i++)
                {
                    StoreData.Add(new Data(null, data.storeList[i], i));
                }
                // ResetMyStoreInfo has already raised the local count by the time a reset's data
                // arrives here, so the server's resetCount is taken only on a plain fetch.
                if (!isRenew) RenewValue = data.resetCount;
            }
        }

        /// <summary>
        /// 오픈!
        /// #BT_MYSTORE
        /// </summary>
        public static void Open()
        {
            // Close only clears the flag, so reopening always starts from a new, empty StoreData;
            // references to the old list keep the old entries.
            Close();
            IsOpened = true;
            StoreData = new System.Collections.Generic.List<Data>();
        }
        /// <summary>
        /// 닫긤
        /// #BT_MYSTORE
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
            }
        }

        /// <summary>
        /// 진행중인 이벤트의 스토어 정보
        /// </summary>
        public static Quaretra.MyStoreInfoDataWrapper.Data GetOpenEventData()
        {
            // Returns the first entry of OpenEventList, or null when the list is null, empty or
            // starts with null; later entries are never considered.
            if (MyStoreInfoDataWrapper.OpenEventList != null
                && MyStoreInfoDataWrapper.OpenEventList.Count > 0
                && MyStoreInfoDataWrapper.OpenEventList[0] != null)
            {
                return MyStoreInfoDataWrapper.OpenEventList[0];
            }
            return null;
        }
        /// <summary>
        /// 대기중인 이벤트의 스토어 정보
        /// </summary>
        public static Quaretra.MyStoreInfoDataWrapper.Data GetWaitingEventData()
        {
            if (MyStoreInfoDataWrapper.WaitingEventList != null
                && MyStoreInfoDataWrapper.WaitingEventList.Count > 0
                && MyStoreInfoDataWrapper.WaitingEventList[0] != null)
            {
                return MyStoreInfoDataWrapper.WaitingEventList[0];
            }
            return null;
        }

        /// <summary>
        /// New 마크 체크
        /// </summary>
        public static void CheckNewMark()
        {
            // 아직 들어오지 않았고
            if (!IsNewMark)
            {
                // 날짜가 오늘이 아니라면
                if(!(LastOpenTime.Day == TimeControl.CurrentTime.Day))
                {
                    // 현재 시간보다 낮다면 켜져있는 배지를 꺼준다
                    IsNewMark = System.DateTime.Compare(LastOpenTime, TimeControl.CurrentTime) < 0;
                }
            }
        }

        /// <summary>
        /// NEW 및 타이머를 위해 이벤트 정보 가져오기
        /// </summary>
        public static System.DateTime CheckTime()
        {
            // 현재 이벤트가 진행 중이라면
            if(IsEvent())
            {
                // 타이머에 해당 데이터의 종료 시간을 써준다.
                System.DateTime now = TimeControl.CurrentTime;

                // The countdown target depends on state. With an open event it is the event's end
                // if that falls on today's calendar date, otherwise the next midnight. With only a
                // waiting event it is that event's start, and with neither it is
                // DateTime.MinValue. EndAt and StartAt are millisecond values converted by
                // MsToDateTime.
                System.DateTime endAt;

                // 이벤트 종료 시간
                System.DateTime openEndAt = Ext.TimeExtension.MsToDateTime(GetOpenEventData().EndAt);
                // 종료일이 오늘이라면
                if (now.Year == openEndAt.Year && now.Month == openEndAt.Month && now.Day == openEndAt.Day)
                {
                    // Example: it is 14:00 on the 10th. An event ending at 23:00 on the 10th gives
                    // that time, while one ending on the 20th gives 00:00 on the 11th, so the
                    // timer runs to the daily rollover.
                    endAt = openEndAt;
                }
                else
                {
                    // 지나서 강제로 갱신했을 때는 다음 날자로 넘겨놔준다.
                    endAt = (new System.DateTime(now.Year, now.Month, now.Day)).AddDays(1);
                }
                // 해당 시간으로 잡기
                return endAt;
            }
            else
            {
                // 다가오는 이벤트가 있다면
                if(GetWaitingEventData() != null)
                {
                    // 해당 시간을 잡낟.
                    System.DateTime startAt = Ext.TimeExtension.MsToDateTime(GetWaitingEventData().StartAt);
                    return startAt;
                }
            }
            // 기본값
            return System.DateTime.MinValue;
        }


        /// <summary>
        /// 가격 확인
        /// </summary>
        public static int GetReset(RenewType type, bool isRenew = false)
        {
            // 다음 시도 가격
            int resetCount = RenewValue - 1;
            // By default the tier index is the last completed reset (RenewValue - 1); with isRenew
            // it is the upcoming one (RenewValue). Example: with RenewValue 2, the default reads
            // index 1 (ResetPrice2) and isRenew reads index 2 (ResetPrice3).
            if (isRenew) resetCount = RenewValue;

            // With no open event this shows notice 6209 as a side effect and returns 0, so a price
            // lookup can open a popup.
            if (!IsEvent())
            {
                // OpenPopup
                ViewControl.OpenNotice1BtnPopup(6209, null);
                return 0;
            }

            MyStoreInfoDataWrapper.Data eventData = GetOpenEventData();
            // Indexes 0 to 4 map to the five event fields, and anything above 4 stays on the fifth
            // tier. A negative index, such as -1 from RenewValue 0 without isRenew, falls through
            // default and ends at return -1.
            switch (type)
            {
                case RenewType.PaymentType:
                    // 비용
                    switch (resetCount)
                    {
                        case 0: return eventData.ResetPaymentType1;
                        case 1: return eventData.ResetPaymentType2;
                        case 2: return eventData.ResetPaymentType3;
                        case 3: return eventData.ResetPaymentType4;
                        case 4: return eventData.ResetPaymentType5;
                        default:
                            if (resetCount > 4) return eventData.ResetPaymentType5;
                            break;
                    }
                    break;
                case RenewType.ResetPrice:
                    // 비용
                    switch (resetCount)
                    {
                        case 0: return eventData.ResetPrice1;
                        case 1: return eventData.ResetPrice2;
                        case 2: return eventData.ResetPrice3;
                        case 3: return eventData.ResetPrice4;
                        case 4: return eventData.ResetPrice5;
                        default:
                            if (resetCount > 4) return eventData.ResetPrice5;
                            break;
                    }
                    break;
            }
            // Reached for a negative tier index or for RenewType.Icon.
            return -1;
        }
        /// <summary>
        /// 아이콘 체크
        /// </summary>
        public static Ext.Unity3D.Cdn.WWWFile.DownloadPath GetResetIcon(bool isRenew = false)
        {
            // This does not check IsEvent first. With no open event, eventData is null and null
            // is returned.
            Quaretra.MyStoreInfoDataWrapper.Data eventData = GetOpenEventData();
            // Unlike GetReset, this shows no popup; it returns null when there is no open event or
            // the tier index is negative.
            if (eventData == null) return null;
            int resetCount = 0;
            if (isRenew) resetCount = RenewValue;
            else resetCount = RenewValue - 1;

            // Same tier mapping as GetReset: indexes 0 to 4 pick IconPath1 to IconPath5, and
            // anything above 4 stays on IconPath5.
            switch (resetCount)
            {
                case 0: return eventData.IconPath1;
                case 1: return eventData.IconPath2;
                case 2: return eventData.IconPath3;
                case 3: return eventData.IconPath4;
                case 4: return eventData.IconPath5;
                default:
                    if (resetCount > 4) return eventData.IconPath5;
                    break;
            }
            return null;
        }



        /// <summary>
        /// 마이 스토어 이벤트 정보 업데이트
        /// </summary>
        public static bool IsUpdateCheckMyStoreEventList()
        {
            // 진행 중인 이벤트 리스트 갱신 체크
            if(MyStoreInfoDataWrapper.IsUpdateOpenEventList() 
                || MyStoreInfoDataWrapper.IsUpdateWaitingEventList())
            {
                // 갱신을 했다면 
                return true;
            }
            // 갱신 할 게 없다면
            return false;
        }

        /// <summary>
        /// 진행 중인 이벤트 가져오기
        /// </summary>
        public static bool IsEvent()
        {
            // True when OpenEventList has a non-null first entry. Unlike GetOpenEventData, this
            // reads Count directly, so it expects the list to exist.
            if(MyStoreInfoDataWrapper.OpenEventList.Count > 0 
                && MyStoreInfoDataWrapper.OpenEventList[0] != null)
            {
                return true;
            }
            return false;
        }

        #region Refresh List
        /// <summary>
        /// 목록 갱신
        /// </summary>
        public static void RefreshList(bool isRenew, System.Action callback)
        {
            // Runs only after an OK response, so the callback is invoked only on success; every
            // other response code shows a popup or does nothing, and never calls back.
            System.Action RefreshAction = () =>
            {
                // Holds the first slot with goodsType 2, if any, so it can be moved to the end
                // after sorting; only that first one is moved, and later ones are sorted with the
                // rest.
                Data last = null;
                // packageList is the same list object as StoreData, so the removal, the sort and
                // the append all happen in StoreData itself.
                System.Collections.Generic.List<Data> packageList = StoreData;
                for (int i = 0; i < packageList.Count; i++)
                {
                    if (packageList[i].data.goodsType == 2)
                    {
                        // A new Data wraps the same server slot, with its position before removal
                        // as index, and takes the place of the removed entry.
                        last = new Data(null, packageList[i].data, i);
                        packageList.RemoveAt(i);
                        break;
                    }
                }

                // Sort
                packageList.Sort(
                delegate (Data l, Data r)
                {
                    // Sorts ascending by objectID. Equal ids compare as 0, and List.Sort is not
                    // stable, so their relative order may change.
                    if (l.data.objectID < r.data.objectID)
                        return -1;
                    else if (l.data.objectID == r.data.objectID)
                        return 0;
                    else
                        return 1;
                }
                );

                // Example: slots with objectIDs 7, 3 (goodsType 2) and 5 end up ordered 5, 7, 3.
                if (last != null) packageList.Add(last);

                for (int i = 0; i < packageList.Count; i++)
                {
                    // The catalogue lookup by myStoreDataCode runs after reordering, so every
                    // entry, including the moved one, gets its item set.
                    StoreData[i].item = MyStoreDataWrapper.GetData(packageList[i].data.myStoreDataCode);
                }

                if (callback != null)
                    callback();
            };

            // A renew pays for a server-side reset of the slots; otherwise the current slots are
            // only fetched.
            if(isRenew)
            {
                // 강제 초기화
                ResetMyStoreInfo((int responseCode) =>
                {
                    // The loading indicator is completed here for every response code, not only
                    // for OK.
                    if (LoadingIndicator.IsActive) LoadingIndicator.Complete();
                    switch (responseCode)
                    {
                        // IsNewMark is set before the refresh, and that setter also broadcasts the
                        // mark update.
                        case ResponseCode.OK:

                            // new  끄기 처리
                            IsNewMark = true;

                            if (RefreshAction != null)
                                RefreshAction();
                            break;

                        case ResponseCode.RENEW_IMPOSSIBLE:
                            // OpenPopup
                            ViewControl.OpenNotice1BtnPopup(6204, null);
                            break;

                        case ResponseCode.RENEW_TERM_PASS:  // 마이 스토어 닫힘.
                            ViewControl.OpenNotice1BtnPopup(6209, null);
                            break;

                        // Once notice 6207 is dismissed, all popups are closed.
                        case -6041:
                            ViewControl.OpenNotice1BtnPopup(6207, () =>
                            {
                                // 팝업 닫기
                                Popup.CloseAll(false);
                            });
                            break;

                        // If the user accepts the shortage popup, the loading indicator starts
                        // first, then the store tab is set to the matching currency, the store
                        // scene opens and all popups close; the rhythm-point case below follows
                        // the same order.
                        case ResponseCode.NOT_ENOUGH_DIAMOND:
                            ViewControl.OpenShortageDiamondPopup((bool isOk) =>
                            {
                                if (isOk)
                                {
                                    // 로딩 먼저
                                    LoadingIndicator.Active(2061);
                                    // 상점으로 이동
                                    StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
                                    // 상점 열기
                                    SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
                                    // 팝업 닫기
                                    Popup.CloseAll(true);
                                }
                            });
                            break;

                        case ResponseCode.NOT_ENOUGH_RHYTHM_POINT:
                            ViewControl.OpenShortageRhythmPointPopup((bool isOk) =>
                            {
                                if (isOk)
                                {
                                    // 로딩 먼저
                                    LoadingIndicator.Active(2062);
                                    // 상점으로 이동
                                    StoreControl.SetStoreTabType(StoreScene.TYPE.RhythmPoint);
                                    // 상점 열기
                                    SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
                                    // 팝업 닫기
                                    Popup.CloseAll(true);
                                }
                            });
                            break;

                        // The ruby shortage popup gets an empty handler, so accepting it does
                        // nothing more here.
                        case ResponseCode.NOT_ENOUGH_RUBY:
                            ViewControl.OpenShortageRubyPopup((bool isOk) =>
                            {
                            });
                            break;
                    }
                });
            }
            else
            {
                // 마이 스토어 정보 가져오기
                GetMyStoreInfo((int responseCode) =>
                {
                    // 응답이 정상일 경우
                    switch (responseCode)
                    {
                        // Unlike the renew path, a plain fetch does not change IsNewMark or
                        // complete a loading indicator.
                        case ResponseCode.OK:

                            if (RefreshAction != null)
                                RefreshAction();
                            break;
                        // Once the closed-store notice is dismissed, "com.quaretra.update.myshop"
                        // is broadcast with no payload.
                        case ResponseCode.RENEW_TERM_PASS:  // 마이 스토어 닫힘.
                            ViewControl.OpenNotice1BtnPopup(6209, () => {
                                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.myshop", null);
                            });
                            break;
                    }
                });
            }
        }
        #endregion

        #region Transaction
        /// <summary>
        /// Buys the slot in SelectItem. The object id comes from SelectItem.data, while price and
        /// currency come from the catalogue entry passed in, with its PaymentType cast through int
        /// to ItemCategory.
        /// </summary>
        public static void BuyMyStore(Quaretra.MyStoreDataWrapper.Data data,
            System.Action<int, System.Collections.Generic.List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
        {
            // 오브덱트 아이디
            Quaretra.Network.Model.Entity.MyStore openStoreData = SelectItem.data;
            Buy(Quaretra.Network.Command.StoreCommand.buyMyStore,
                openStoreData.objectID,
                data.Price,
                (ItemCategory)(int)data.PaymentType, callback);
        }



        /// <summary>
        /// 가격 체크.
        /// </summary>
        /// <param name="paymentType">결제 재화</param>
        /// <param name="price">가격</param>
        /// <param name="callback">결과 코드</param>
        public static void BuyCheck(ItemCategory paymentType, int price, System.Action<int> callback = null)
        {
            // 재화 체크
            if (paymentType == ItemCategory.PaidDiamond || paymentType == ItemCategory.FreeDiamond)
            {
                // Paid and free variants of a currency are checked against the same balance on
                // UserControl. Example: a price of 100 with 80 diamonds reports NOT_ENOUGH_DIAMOND
                // and stops. Any other payment type skips the checks and reports OK. The callback
                // runs synchronously, before BuyCheck returns.
                if (UserControl.Diamond < price)
                {
                    if (callback != null)
                        callback(ResponseCode.NOT_ENOUGH_DIAMOND);
                    return;
                }
            }
            else if (paymentType == ItemCategory.PaidRhythmPoint || paymentType == ItemCategory.FreeRhythmPoint)
            {
                if (UserControl.RhythmPoint < price)
                {
                    if (callback != null)
                        callback(ResponseCode.NOT_ENOUGH_RHYTHM_POINT);
                    return;
                }
            }
            else if (paymentType == ItemCategory.PaidRuby || paymentType == ItemCategory.FreeRuby)
            {
                if (UserControl.Ruby < price)
                {
                    if (callback != null)
                        callback(ResponseCode.NOT_ENOUGH_RUBY);
                    return;
                }
            }
            // 클리어
            if (callback != null)
                callback(ResponseCode.OK);
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Shape of the StoreCommand request methods that Buy can call: each takes a result
        /// callback and an id, and returns the NetworkHandler whose timer Buy sets.
        /// </summary>
        private delegate Quaretra.Network.Client.NetworkHandler buyFunc(System.Action<Network.Client.NetworkHandler, System.Collections.Generic.List<Network.Model.Entity.RecentProvide>> callback, long code);
        /// <summary>
        /// Sends the purchase and sets the request's timer (60 by default). On success it updates
        /// local balances, then hands the received items to CardBookControl.
        /// </summary>
        private static void Buy(buyFunc func, long code, int price, ItemCategory paymentType,
            System.Action<int, System.Collections.Generic.List<Quaretra.Network.Model.Entity.RecentProvide>> callback, float timer = 60f)
        {
            func((Quaretra.Network.Client.NetworkHandler handle, System.Collections.Generic.List<Network.Model.Entity.RecentProvide> list) =>
            {
                switch (handle.code)
                {
                    // Balances are lowered locally by the price rather than re-read from the
                    // server. The currency is chosen from paymentType, and rhythm-point spending
                    // is also reported to MissionControl.
                    case ResponseCode.OK:
                        if (paymentType == ItemCategory.PaidDiamond || paymentType == ItemCategory.FreeDiamond)
                        {
                            // 결제 가격 차감
                            UserControl.DecreaseDiamond(price);

                        }
                        else if (paymentType == ItemCategory.PaidRhythmPoint || paymentType == ItemCategory.FreeRhythmPoint || paymentType == ItemCategory.FreeDiamond)
                        {
                            // 결제 가격 차감
                            UserControl.DecreaseRhythmPoint(price);

                            // 리듬포인트 소비 미션 처리
                            MissionControl.UseRhythmPoint(price);
                        }
                        else if (paymentType == ItemCategory.PaidRuby || paymentType == ItemCategory.FreeRuby)
                        {
                            // 결제 가격 차감
                            UserControl.DecreaseRuby(price);
                        }

                        // 카드 등록
                        Quaretra.CardBookControl.Regist(list,
                            (int responseCode) =>
                            {
                                // On success the callback gets CardBookControl.Regist's response
                                // code, not the server's, together with the received list.
                                if (callback != null)
                                    callback(responseCode, list);
                            });
                        break;

                    // Error codes are passed on with a null list; the named cases behave the same
                    // as the default.
                    case ResponseCode.NOT_ENOUGH_DIAMOND:
                        if (callback != null)
                            callback(ResponseCode.NOT_ENOUGH_DIAMOND, null);
                        break;
                    case -6002:
                        if (callback != null)
                            callback(-6002, null);
                        break;
                    case ResponseCode.NOT_ENOUGH_RUBY:
                        if (callback != null)
                            callback(ResponseCode.NOT_ENOUGH_RUBY, null);
                        break;
                    default:
                        if (callback != null)
                            callback(handle.code, null);
                        break;
                }
            }, code).setTimer(timer);
        }
        #endregion

        #region Request
        /// <summary>
        /// 마이 스토어 정보 가져오기
        /// </summary>
        public static void GetMyStoreInfo(System.Action<int> callback)
        {
            // On OK, SetData replaces StoreData and RenewValue before the callback runs; other
            // codes go to the callback without touching any state.
            Quaretra.Network.Command.StoreCommand.getMyStoreInfo((Network.Client.NetworkHandler handle, Quaretra.Network.Model.Entity.MyStoreInfo data) =>
            {
                switch (handle.code)
                {
                    case ResponseCode.OK:
                        // 데이터
                        SetData(data, false);
                        if (callback != null)
                            callback(ResponseCode.OK);
                        break;
                    default:
                        if (callback != null)
                            callback(handle.code);
                        break;
                }
            });
        }


        /// <summary>
        /// 강제 갱신
        /// </summary>
        public static void ResetMyStoreInfo(System.Action<int> callback)
        {
            // The current RenewValue is sent with the request and, on OK, raised before SetData,
            // so the next default GetReset lookup points at the reset just paid for. Example:
            // RenewValue 1 is sent and becomes 2, and GetReset without isRenew then reads tier
            // index 1.
            Quaretra.Network.Command.StoreCommand.resetMyStoreList((Network.Client.NetworkHandler handle, Quaretra.Network.Model.Entity.MyStoreInfo data) =>
            {
                switch (handle.code)
                {
                    case ResponseCode.OK:
                        // 다시뽑기
                        RenewValue++;
                        // 데이터
                        SetData(data, true);
                        if (callback != null)
                            callback(ResponseCode.OK);
                        break;
                    default:
                        if (callback != null)
                            callback(handle.code);
                        break;
                }
            }, RenewValue);
        }
        #endregion

        #region Class
        /// <summary>
        /// One store slot: the server record plus the catalogue entry that RefreshList finds for
        /// it.
        /// </summary>
        public class Data
        {
            // 데이터 스크립트 쓴 경우의 저장용
            public MyStoreDataWrapper.Data item;
            // 서버 데이터
            public Quaretra.Network.Model.Entity.MyStore data;
            /// <summary>
            /// The position the slot had when this entry was built; it stays the same when
            /// RefreshList reorders the list.
            /// </summary>
            public int index;
            public Data(MyStoreDataWrapper.Data item, Quaretra.Network.Model.Entity.MyStore data, int index)
            {
                this.item = item;
                this.data = data;
                this.index = index;
            }
        }
        #endregion
    }
}
