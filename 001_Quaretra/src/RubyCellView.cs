/*
 * Drives one recycled cell of the ruby store list. SetItem stores the listener once and wires the
 * buy button. Each RefreshCellView then asks that listener for the Param of the current dataIndex
 * and hands its item parameter to the RubyStoreItem. OnFree runs the rewarded-ad flow for the
 * CARDPACK2 ad type; once the server grants rewards, it shows them and broadcasts update events.
 * RefreshRemainingTime is a coroutine that counts down to the end of the ad's cool-down and
 * broadcasts the same events when that time passes.
 */
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class RubyCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Supplies the Param for a dataIndex. It is null until the first SetItem call, and
        /// RefreshCellView does nothing while it is null.
        /// </summary>
        private OnEventListener onEventListener;

        [SerializeField]
        private bool isInstantiate;
        [SerializeField]
        private ExpandButton button;
        [SerializeField]
        private RubyStoreItem storeItem;
        
        public delegate Param OnEventListener(RubyCellView view, int dataIndex);

        protected Param paramBuffer;
        /// <summary>
        /// Keeps one Param per cell: the first call creates it, and later calls clear itemParam and
        /// return the same instance, so a caller must not keep an earlier result.
        /// </summary>
        public Param GetParam()
        {
            if (paramBuffer == null)
            {
                return paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public class Param : IDisposable
        {
            public StoreItem.Param itemParam;

            public void Dispose()
            {
                itemParam = null;
            }
        }

        private void Awake()
        {
            // Cleared on wake so that the first SetItem call always does the one-time setup,
            // whatever value was serialized.
            isInstantiate = false;
        }

        public override void RefreshCellView()
        {
            if (onEventListener != null)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }

        private void Refresh(Param p)
        {
            // Only the item whose code equals ConfigControl.GetSafe(601, EMERALD_CODE) gets a
            // non-interactable buy button; all other items stay clickable.
            button.interactable = p.itemParam.code == ConfigControl.GetSafe(601, (short)GameConfig.EMERALD_CODE) ? false : true;
            storeItem.Refresh(p.itemParam);
        }

        public void OnFree()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            ADPresenter.Param param = new ADPresenter.Param();
            param.type = ADType.CARDPACK2;
            // The AD presenter reports the user's choice. Only an OK result goes on to the ad or
            // the reward grant; a cancel just plays the cancel sound.
            PresenterFactory.Open(PresenterFactory.Type.AD, param, (IPresenter.Result result) =>
            {
                // Grants the reward after the ad: it closes the popup, shows the loading
                // indicator, asks ADControl for the reward and then branches on the response code.
                Action callback = () =>
                {
                    result.popup.Abort();
                    LoadingIndicator.Active(87);
                    ADControl.ProvideAdminReward(ADType.CARDPACK2, (int responseCode, List<Network.Model.Entity.RecentProvide> list) =>
                    {
                        LoadingIndicator.Complete();
                        switch (responseCode)
                        {
                            case 1000:
                                var timeBuffer = TimeControl.CurrentTime;
                                // On response 1000, the cool-down start is stamped three seconds
                                // after the current time, the cards are registered, and the reward
                                // popup opens from a freshly cleared reward list.
                                ADControl.GetData(ADType.CARDPACK2).LastOpenTime = timeBuffer.AddSeconds(3);
                                CardBookControl.Regist(list, null);
                                ProvideControl.Clear();
                                ProvideControl.AddRewards(list, "adminReward");
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                ProvidePresenter.Open(null, "adminReward", ProvidePresenter.PopupOpenType.General);
                                if (NotificationControl.IsAvailable)
                                {
                                    // The notification delay is the cool-down in milliseconds. For
                                    // example, coolTimeHour 4 gives 4 × 3600 = 14400 seconds, sent
                                    // as 14,400,000 ms, after any pending notification of this
                                    // type is cancelled.
                                    var remainingTime = timeBuffer.AddSeconds((double)(ADControl.GetData(ADType.CARDPACK2).data.coolTimeHour * 3600)) - timeBuffer;
                                    NotificationControl.CancelNotification(NotificationControl.NotificationType.FREE_NORMAL_CARD_PACK);
                                    NotificationControl.SendLocalNotification(NotificationControl.NotificationType.FREE_NORMAL_CARD_PACK, (long)remainingTime.TotalMilliseconds, LocaleControl.GetString(20403260L), LocaleControl.GetString(20403261L));
                                }
                                break;
                            case -9007:
                                ViewControl.OpenNotice1BtnPopup(6077);
                                break;
                            case -9006:
                                ViewControl.OpenNotice1BtnPopup(6078);
                                break;
                            default:
                                ViewControl.OpenAdErrorPopup(() =>
                                {

                                });
                                break;
                        }

                        // Sent after every response code, so listeners refresh the free and
                        // emerald displays even when the grant did not succeed.
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.emerald", null);
                    });
                };
                if (result.isOk == true)
                {
                    // Only mobile platforms play the reward video, with background music paused
                    // around it; on other platforms the reward is requested directly.
                    if (Application.isMobilePlatform)
                    {
                        Mina.Wrapper.BgmPlayer.PauseAll();
                        ADControl.ShowRewardVideo(ADType.CARDPACK2, (ADControl.AD_ResultType rewardResult) =>
                        {
                            Mina.Wrapper.BgmPlayer.ResumeAll();
                            // Only a finished video grants the reward. NOT_READY shows notice
                            // 6080, and any other result shows the ad error popup, which closes
                            // the presenter popup.
                            if (rewardResult == ADControl.AD_ResultType.END)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            }
                            else if (rewardResult == ADControl.AD_ResultType.NOT_READY)
                            {
                                LoadingIndicator.Complete();
                                ViewControl.OpenNotice1BtnPopup(6080, () =>
                                {

                                });
                            }
                            else
                            {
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
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                }
            });
        }

        /// <summary>
        /// Coroutine that rewrites the countdown text each frame. It stops at once if the cool-down
        /// end has already passed. Otherwise it runs until the current time passes the end, then
        /// broadcasts the update events and exits.
        /// </summary>
        public IEnumerator RefreshRemainingTime(RubyCellView view, int index)
        {
            var wfef = new WaitForEndOfFrame();
            var data = StoreControl.EmeraldList[index];
            var dataTime = ADControl.GetData(ADType.CARDPACK2);
            // The cool-down ends coolTimeHour hours after LastOpenTime; with coolTimeHour 4 and
            // LastOpenTime 10:00:00, it ends at 14:00:00.
            var endTime = dataTime.LastOpenTime.AddSeconds(dataTime.data.coolTimeHour * 3600);
            var now = TimeControl.CurrentTime;

            if (now.CompareTo(endTime) == 1) yield break;
            while (data != null)
            {
                now = TimeControl.CurrentTime;
                var remainingTime = endTime - now;

                // Only the Hours and Minutes components are formatted, so 1:30:15 remaining is
                // shown with 1 and 30.
                string strText = string.Format(LocaleControl.GetString(20403258L), remainingTime.Hours, remainingTime.Minutes);
                storeItem.RefreshRemaniningTime(strText);

				if (DateTime.Compare(now, endTime) > 0)
				{
					Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.free", null);
					Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.emerald", null);
					break;
				}

                yield return wfef;
            }
        }

        /// <summary>
        /// Only the first call after Awake stores the handler and replaces the button listeners.
        /// Later calls just refresh and keep the original handler and callback.
        /// </summary>
        public void SetItem(OnEventListener handler, Action<GameObject> callback = null)
        {
            if (isInstantiate == true)
            {
                RefreshCellView();
                return;
            }
            isInstantiate = true;
            this.onEventListener = handler;
            RefreshCellView();

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (callback != null)
                {
                    callback(gameObject);
                }
            });
        }

    }
}
