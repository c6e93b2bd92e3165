using System;
using System.Collections;
using System.Collections.Generic;
using Ext;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using UnityEngine;

using TJPlacement = TapjoyUnity.TJPlacement;

namespace Quaretra
{
    /// <summary>
    /// Rewarded ads. The server tells which ad types are on and their cool time
    /// (Promotion.getAdminInfo) and grants the reward (Promotion.provideAdminReward). Reward
    /// videos and the offerwall are ad-network placements: a placement is requested, and shown
    /// once its content is ready.
    /// </summary>
    public static class ADControl
    {
        /// <summary>
        /// How a reward video ended. The callers name a video watched to the end SUCCESS,
        /// FINISHED or END; the three are the same value.
        /// </summary>
        public enum AD_ResultType
        {
            SUCCESS,
            FINISHED = SUCCESS,
            END = SUCCESS,
            NOT_READY,
            FAILED,
        }

        /// <summary>
        /// The server state of one ad type, and when the player last opened it on this device.
        /// </summary>
        public class Data
        {
            private readonly ADType type;
            private DateTime lastOpenTime;

            public Data(ADType type, ADInfo data)
            {
                this.type = type;
                this.data = data;

                string saved = PlayerPrefs.GetString(LastOpenTimeKey, string.Empty);
                long ticks;
                lastOpenTime = long.TryParse(saved, out ticks) ? new DateTime(ticks) : DateTime.MinValue;
            }

            public ADInfo data;

            /// <summary>
            /// Kept on the device, so that the cool time also holds after a restart.
            /// </summary>
            public DateTime LastOpenTime
            {
                get { return lastOpenTime; }
                set
                {
                    lastOpenTime = value;
                    PlayerPrefs.SetString(LastOpenTimeKey, value.Ticks.ToString());
                }
            }

            private string LastOpenTimeKey
            {
                get { return "ad_last_open_time_" + (int)type; }
            }
        }

        public const string OfferwallName = "offerwall";

        /// <summary>
        /// The server state per ad type; null until GetAdminInfo has succeeded.
        /// </summary>
        public static Dictionary<ADType, Data> adInfoMap { get; private set; }

        /// <summary>
        /// Whether the stage reward may still be doubled by watching an ad.
        /// </summary>
        public static bool IsRewardAgain { get; set; }

        /// <summary>
        /// The name of the offerwall placement set by SetPlacement.
        /// </summary>
        public static string OfferwallPlacementName { get; private set; }

        /// <summary>
        /// Whether the offerwall has content to show.
        /// </summary>
        public static bool IsOfferwallLoadingComplete { get; set; }

        private static bool isOpened;
        private static TJPlacement offerwallPlacement;
        private static Action<bool> offerwallCallback;
        private static readonly Dictionary<ADType, TJPlacement> videoPlacements = new Dictionary<ADType, TJPlacement>();
        private static readonly Dictionary<string, Action<bool>> videoRequests = new Dictionary<string, Action<bool>>();
        private static readonly Dictionary<string, Action<AD_ResultType>> videoShows = new Dictionary<string, Action<AD_ResultType>>();

        public static void Open()
        {
            Close();
            isOpened = true;

            TJPlacement.OnRequestSuccess += OnRequestSuccess;
            TJPlacement.OnRequestFailure += OnRequestFailure;
            TJPlacement.OnContentDismiss += OnContentDismiss;
        }

        public static void Close()
        {
            if (isOpened)
            {
                isOpened = false;

                TJPlacement.OnRequestSuccess -= OnRequestSuccess;
                TJPlacement.OnRequestFailure -= OnRequestFailure;
                TJPlacement.OnContentDismiss -= OnContentDismiss;

                adInfoMap = null;
                IsRewardAgain = false;
                IsOfferwallLoadingComplete = false;
                offerwallPlacement = null;
                offerwallCallback = null;
                videoPlacements.Clear();
                videoRequests.Clear();
                videoShows.Clear();
            }
        }

        public static Data GetData(ADType type)
        {
            Data data = null;
            if (null != adInfoMap)
            {
                adInfoMap.TryGetValue(type, out data);
            }
            return data;
        }

        /// <summary>
        /// An ad type can be used when the server has it on and both its server cool time and the
        /// cool time since the player last opened it are over.
        /// </summary>
        public static bool IsADEnable(ADType type)
        {
            Data data = GetData(type);
            if (null == data || null == data.data || !data.data.isEnable)
            {
                return false;
            }

            DateTime now = TimeControl.CurrentTime;
            DateTime nextOpenTime = data.data.dateTime.MsToDateTime().AddSeconds(data.data.coolTimeHour * 3600);
            DateTime lastOpenTime = data.LastOpenTime.AddSeconds(data.data.coolTimeHour * 3600);

            return nextOpenTime < now && lastOpenTime <= now;
        }

        /// <summary>
        /// Reads the ad state from the server; callback gets the response code.
        /// </summary>
        public static void GetAdminInfo(Action<int> callback)
        {
            PromotionCommand.getAdminInfo((handle, list) =>
            {
                if (handle.isSucceed && null != list)
                {
                    Dictionary<ADType, Data> map = new Dictionary<ADType, Data>(list.Count);
                    for (int i = 0; i < list.Count; ++i)
                    {
                        ADInfo info = list[i];
                        if (null == info)
                        {
                            continue;
                        }
                        ADType type = (ADType)info.code;
                        map[type] = new Data(type, info);
                    }
                    adInfoMap = map;
                }

                if (null != callback)
                {
                    callback(handle.code);
                }
            });
        }

        /// <summary>
        /// Asks the server for the reward of an ad; callback gets the response code and what was
        /// granted.
        /// </summary>
        public static void ProvideAdminReward(ADType type, Action<int, List<RecentProvide>> callback)
        {
            PromotionCommand.provideAdminReward((handle, list) =>
            {
                if (null != callback)
                {
                    callback(handle.code, list);
                }
            }, type);
        }

        /// <summary>
        /// Loads a reward video; callback tells whether one is ready.
        /// </summary>
        public static void RequestRewardVideo(ADType type, Action<bool> callback = null)
        {
            TJPlacement placement = GetVideoPlacement(type);
            if (placement.IsContentAvailable())
            {
                if (null != callback)
                {
                    callback(true);
                }
                return;
            }

            videoRequests[placement.GetName()] = callback;
            placement.RequestContent();
        }

        public static bool IsLoadedRewardVideo(ADType type)
        {
            TJPlacement placement;
            return videoPlacements.TryGetValue(type, out placement) && placement.IsContentAvailable();
        }

        /// <summary>
        /// Plays the loaded reward video; callback gets SUCCESS once it has been watched and
        /// closed, NOT_READY when no video is loaded.
        /// </summary>
        public static void ShowRewardVideo(ADType type, Action<AD_ResultType> callback)
        {
            if (!IsLoadedRewardVideo(type))
            {
                if (null != callback)
                {
                    callback(AD_ResultType.NOT_READY);
                }
                return;
            }

            TJPlacement placement = videoPlacements[type];
            videoShows[placement.GetName()] = callback;
            placement.ShowContent();
        }

        /// <summary>
        /// Turns the screen to orientation after an ad played in another one.
        /// </summary>
        public static IEnumerator ChangeRotationScreen(ScreenOrientation orientation)
        {
            yield return null;

            Screen.orientation = orientation;
        }

        /// <summary>
        /// Creates the placement name for serverCode and requests its content; callback tells
        /// whether content is ready.
        /// </summary>
        public static void SetPlacement(string serverCode, string name, Action<bool> callback)
        {
            OfferwallPlacementName = string.Concat(serverCode, "_", name);
            offerwallPlacement = TJPlacement.CreatePlacement(OfferwallPlacementName);
            IsOfferwallLoadingComplete = false;

            offerwallCallback = callback;
            offerwallPlacement.RequestContent();
        }

        public static void SetOfferwallPlacement()
        {
            SetPlacement(VersionControl.ServerCode, OfferwallName, null);
        }

        /// <summary>
        /// Requests the offerwall content again, for example after the user id changed.
        /// </summary>
        public static void RequestOfferwall()
        {
            if (null == offerwallPlacement)
            {
                SetOfferwallPlacement();
                return;
            }

            IsOfferwallLoadingComplete = false;
            offerwallPlacement.RequestContent();
        }

        /// <summary>
        /// Shows the offerwall when its content is ready; otherwise requests it for next time.
        /// </summary>
        public static void ShowOfferwall()
        {
            if (null != offerwallPlacement && offerwallPlacement.IsContentAvailable())
            {
                IsOfferwallLoadingComplete = false;
                offerwallPlacement.ShowContent();
            }
            else
            {
                RequestOfferwall();
            }
        }

        public static void SetTapjoyUserId()
        {
            TrackingControl.SetUserID(UserControl.ObjectId.ToString());
        }

        private static TJPlacement GetVideoPlacement(ADType type)
        {
            TJPlacement placement;
            if (!videoPlacements.TryGetValue(type, out placement))
            {
                placement = TJPlacement.CreatePlacement(string.Concat(VersionControl.ServerCode, "_", type.ToString()));
                videoPlacements.Add(type, placement);
            }
            return placement;
        }

        private static void OnRequestSuccess(TJPlacement placement)
        {
            OnRequestEnd(placement, placement.IsContentAvailable());
        }

        private static void OnRequestFailure(TJPlacement placement, string error)
        {
            OnRequestEnd(placement, false);
        }

        private static void OnRequestEnd(TJPlacement placement, bool isReady)
        {
            string name = placement.GetName();

            if (name == OfferwallPlacementName)
            {
                if (isReady)
                {
                    IsOfferwallLoadingComplete = true;
                }

                Action<bool> callback = offerwallCallback;
                offerwallCallback = null;
                if (null != callback)
                {
                    callback(isReady);
                }
                return;
            }

            Action<bool> request;
            if (videoRequests.TryGetValue(name, out request))
            {
                videoRequests.Remove(name);
                if (null != request)
                {
                    request(isReady);
                }
            }
        }

        private static void OnContentDismiss(TJPlacement placement)
        {
            string name = placement.GetName();

            if (name == OfferwallPlacementName)
            {
                // The shown content is used up; the next one is requested right away.
                RequestOfferwall();
                return;
            }

            Action<AD_ResultType> show;
            if (videoShows.TryGetValue(name, out show))
            {
                videoShows.Remove(name);
                if (null != show)
                {
                    show(AD_ResultType.SUCCESS);
                }
            }
        }
    }
}
