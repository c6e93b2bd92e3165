/*
 * Shows one card pack slot in an EnhancedScroller list and runs the free, ad-rewarded pack flow.
 * SetItem stores a listener once per cell instance. RefreshCellView asks that listener for a Param
 * for the cell's dataIndex, pushes its StoreItem.Param into the StoreItem and disables the button
 * for the pack whose code matches a configured value. OnFree opens the ad presenter, plays a
 * reward video on mobile (or skips it elsewhere), then asks ADControl for the reward and shows the
 * result. RefreshRemainingTime is a coroutine that writes the cooldown countdown each frame and
 * broadcasts update events when the cooldown ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Mina.Wrapper;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    public class CardPackCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Wrapper handed out by GetParam; Dispose only nulls the item param so the same instance
        /// can be refilled.
        /// </summary>
        public class Param : IDisposable
        {
            public StoreItem.Param itemParam;
            public void Dispose()
            {
                itemParam = null;
            }
        }
        
		/// <summary>
		/// Supplies the Param for a dataIndex. It is set only on the first SetItem call, and while
		/// it is null RefreshCellView draws nothing.
		/// </summary>
		private OnEventListener onEventListener;
        
		/// <summary>
		/// Marks that SetItem has already wired this instance. Awake resets it so a value saved in
		/// the prefab cannot skip the first setup.
		/// </summary>
		[SerializeField] bool isInstantiate;
		[SerializeField] private ExpandButton button;
        [SerializeField] StoreItem storeItem;
        protected Param paramBuffer;
        
		public delegate Param OnEventListener(CardPackCellView view, int dataIndex);

		
		/// <summary>
		/// Handler for the free pack button. Everything after the presenter opens runs in
		/// callbacks, so the reward request happens only after the ad flow reports success, or, off
		/// mobile, right after the popup confirms.
		/// </summary>
		public void OnFree()
		{
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Type type = PresenterFactory.Type.AD;
            ADPresenter.Param args = new ADPresenter.Param();
            args.type = ADType.CARDPACK1;

            PresenterFactory.Open(type, args, result =>
            {
                // opFunc closes the ad popup, shows the loading indicator and asks ADControl for
                // the reward; its callback hides the indicator before branching on the response
                // code.
                Action opFunc = () =>
                {
                    //팝업 클로즈
                    result.popup.Abort();


                    LoadingIndicator.Active(87);

                    ADControl.ProvideAdminReward(ADType.CARDPACK1, (responseCode, list) =>
                    {
                        LoadingIndicator.Complete();
                        switch (responseCode)
                        {
                            // Response 1000 is the success branch. The cooldown start is stored
                            // three seconds past now, the cards are registered, the reward list is
                            // queued under the adminReward key, and the provide popup is opened
                            // with that same key.
                            case 1000:
                                DateTime now = TimeControl.CurrentTime;
                                ADControl.GetData(ADType.CARDPACK1).LastOpenTime = now.AddSeconds(3);
                                CardBookControl.Regist(list, null);
                                ProvideControl.Clear();
                                ProvideControl.AddRewards(list, "adminReward");
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                ProvidePresenter.Open(null, "adminReward", ProvidePresenter.PopupOpenType.General);
                                if (NotificationControl.IsAvailable)
                                {
                                    // The delay is now plus coolTimeHour hours minus now, so it is
                                    // the full cooldown; e.g. coolTimeHour 4 gives 14400 s, passed
                                    // as 14,400,000 ms. Any pending notification of the same type
                                    // is cancelled first, so only one stays queued.
                                    TimeSpan delay = now.AddSeconds(ADControl.GetData(ADType.CARDPACK1).data.coolTimeHour * 3600) - now;
                                    NotificationControl.CancelNotification(NotificationControl.NotificationType.FREE_PREMIUM_CARD_PACK);
                                    NotificationControl.SendLocalNotification(NotificationControl.NotificationType.FREE_PREMIUM_CARD_PACK, (long)delay.TotalMilliseconds, LocaleControl.GetString(20403260), LocaleControl.GetString(20403261));
                                }
                                break;
                            case -9007:
                                ViewControl.OpenNotice1BtnPopup(6077, null);
                                break;
                            case -9006:
                                ViewControl.OpenNotice1BtnPopup(6078, null);
                                break;
                            default:
                                ViewControl.OpenAdErrorPopup(() =>
                                {
                                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                                });
                                break;
                        }
                        // Sent after every response code, errors included, so listeners on these
                        // channels refresh the free and card pack displays.
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.cardpack", null);
                    });
                };

                // On mobile the background music is paused for the video and resumed in its
                // callback, whatever the result.
                if (result.isOk)
                {
                    if (Application.isMobilePlatform)
                    {
                        BgmPlayer.PauseAll();
                        ADControl.ShowRewardVideo(ADType.CARDPACK1, rewardResult =>
                        {
                            BgmPlayer.ResumeAll();
                            if (rewardResult == ADControl.AD_ResultType.SUCCESS)
                            {
                                if (opFunc != null)
                                {
                                    opFunc();
                                }
                            }
                            else if (rewardResult == ADControl.AD_ResultType.NOT_READY)
                            {
                                LoadingIndicator.Complete();
                                ViewControl.OpenNotice1BtnPopup(6080, delegate
                                {
                                });
                            }
                            else
                            {
                                // Any result other than SUCCESS or NOT_READY shows the ad error
                                // popup, whose confirm action aborts the presenter popup.
                                LoadingIndicator.Complete();
                                ViewControl.OpenAdErrorPopup(() =>
                                {
                                    result.popup.Abort();
                                });
                            }
                        });
                    }
                    else
                    {
                        // Off mobile no video is shown and the reward is requested directly.
                        if (opFunc != null)
                        {
                            opFunc();
                        }
                    }

                }
                else{
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                }
            });
        }

		/// <summary>
		/// Returns one Param instance reused for every call. The first call creates it and later
		/// calls clear it with Dispose, so a caller must refill it and not keep it across calls.
		/// </summary>
		public Param GetParam()
		{
			if (paramBuffer == null) return paramBuffer = new Param();
			paramBuffer.Dispose();
			return paramBuffer;
		}

        private void Awake()
        {
            isInstantiate = false;
        }

        /// <summary>
        /// Called by the scroller when the cell is shown or reused; it pulls fresh data for the
        /// current dataIndex through the listener.
        /// </summary>
        public override void RefreshCellView()
        {
            if (onEventListener != null)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }

        private void Refresh(Param p)
        {
            // The button is disabled only when the item's code equals the value
            // ConfigControl.GetSafe returns for 600 and GameConfig.CARDPACK_CODE. Both p and
            // p.itemParam must be non-null here.
            button.interactable = p.itemParam.code == ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE) ? false : true;
            storeItem.Refresh(p.itemParam);
        }

        /// <summary>
        /// Coroutine. It reads the pack entry at index in StoreControl.CardPackList and the
        /// CARDPACK1 ad data, whose cooldown ends at LastOpenTime plus coolTimeHour*3600 seconds.
        /// </summary>
        public IEnumerator RefreshRemainingTime(int index)
        {
            // One wait object is reused for every frame of the loop.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            var infoData = StoreControl.CardPackList[index];

            var dataTime = ADControl.GetData(ADType.CARDPACK1);
            var endTime = dataTime.LastOpenTime.AddSeconds(dataTime.data.coolTimeHour * 3600);
            var now = TimeControl.CurrentTime;

            // CompareTo returns 1 when now is later than endTime, so a cooldown that has already
            // ended starts no countdown.
            if (now.CompareTo(endTime) == 1)
                yield break;

            // Without pack info there is nothing to count down for.
            if (infoData == null)
                yield break;

            while (true)
            {
                if (infoData != null)
                {
                    now = TimeControl.CurrentTime;

                    var remainingTime = endTime - now;

                    // Only the Hours and Minutes components of the remaining TimeSpan fill the
                    // locale format; e.g. 1 h 30 min 10 s left shows 1 and 30.
                    var strText = string.Format(LocaleControl.GetString(20403258), remainingTime.Hours, remainingTime.Minutes);
                    storeItem.RefreshRemaniningTime(strText);

                    // Once now passes endTime, the same two update channels that OnFree uses are
                    // notified and the coroutine ends.
                    if (DateTime.Compare(now, endTime) > 0)
                    {
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.cardpack", null);
                        //주기가 되서 종료 됐다 다시 업데이트를 할 수 있도록 하자
                        break;
                    }
                    yield return wfef;
                }
            }
        }

        /// <summary>
        /// Only the first call on an instance stores the handler and wires the button. Later calls,
        /// such as when the scroller recycles the cell, just refresh, so their handler and callback
        /// are ignored.
        /// </summary>
        public void SetItem(OnEventListener handler, Action<GameObject> callback = null)
        {
            if (isInstantiate)
            {
                RefreshCellView();
                return;
            }
            isInstantiate = true;

            onEventListener = handler;
            RefreshCellView();

            // Existing listeners are removed before adding the one that passes this cell's
            // GameObject to callback, so one click fires it once.
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(delegate ()
            {
                if (callback != null)
                {
                    callback(gameObject);
                }
            });
        }
    }
} //end of namespace
