using System;
using System.Collections.Generic;
using Ext;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    /// <summary>
    /// Game events run by the operators (Promotion.getGMEventInfo): extra experience, card
    /// upgrade chance and discount, headphone discount, offerwall. An event is open while it is
    /// enabled and the current time is in its term. The same answer carries the short server
    /// notices, which go to ServerNoticeControl. ExtraExp holds the extra experience of the last
    /// reward so the reward popup can show it apart.
    /// </summary>
    public static class GameEventControl
    {
        private static List<GameEventInfo> events = new List<GameEventInfo>();

        /// <summary>
        /// Extra experience granted since the last ClearExtraExp.
        /// </summary>
        public static int ExtraExp { get; private set; }

        public static void AddExtraExp(int exp)
        {
            ExtraExp += exp;
        }

        public static void ClearExtraExp()
        {
            ExtraExp = 0;
        }

        /// <summary>
        /// Reads the game events from the server; callback gets the response code.
        /// </summary>
        public static void GetGameEventInfo(Action<int> callback)
        {
            PromotionCommand.getGameEventInfo((handle, info) =>
            {
                if (handle.isSucceed && null != info)
                {
                    events = null != info.gmEventList ? info.gmEventList : new List<GameEventInfo>();

                    // The notices come only when their version changed.
                    if (null != info.simpleNotice)
                    {
                        ServerNoticeControl.SetServerNoticeVersion(info.version);
                        ServerNoticeControl.SetData(info.simpleNotice);
                    }
                }

                if (null != callback)
                {
                    callback(handle.code);
                }
            }, ServerNoticeControl.ServerNoticeVersion);
        }

        public static bool IsOpenGameEvent(GameEventType type)
        {
            return null != FindOpenEvent(type);
        }

        /// <summary>
        /// The value of the open event of type (a percentage, a price...), 0 when none is open.
        /// </summary>
        public static int GetGameEventValue(GameEventType type)
        {
            GameEventInfo info = FindOpenEvent(type);
            return null != info ? info.value : 0;
        }

        /// <summary>
        /// When the open event of type ends, DateNone when none is open.
        /// </summary>
        public static DateTime GetEventCloseTime(GameEventType type)
        {
            GameEventInfo info = FindOpenEvent(type);
            return null != info ? info.ToTerm().EndAt : SystemExtension.DateNone;
        }

        private static GameEventInfo FindOpenEvent(GameEventType type)
        {
            DateTime now = TimeControl.CurrentTime;
            for (int i = 0; i < events.Count; ++i)
            {
                GameEventInfo info = events[i];
                if (null != info && (int)type == info.type && info.isEnable && info.ToTerm().Contains(now))
                {
                    return info;
                }
            }
            return null;
        }
    }
}
