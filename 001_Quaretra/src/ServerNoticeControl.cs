/*
 * Holds server notices keyed by code and picks the next notice text to show for the current
 * locale, spacing each notice by its own repeat interval. Open must come first. SetData fills the
 * map from network notices and rebuilds the Korean and English lists, which GetServerNotice then
 * reads. Each Data object is shared between the map and both lists, so the last-shown time it
 * records applies whichever list it was picked from.
 */
namespace Quaretra
{
    using Ext;
    using System.Collections.Generic;
	using Ext.Debugging;
    using System;

    public class ServerNoticeControl
    {
        public static bool IsOpened { get; private set; }
        public static int ServerNoticeVersion { get; private set; }
        public static Dictionary<long, Data> Map { get; private set; }
        public static List<Data> ServerNoticeListKR { get; private set; }
        public static List<Data> ServerNoticeListEN { get; private set; }

        public static void Open()
        {
            Close();
            IsOpened = true;
        }

        /// <summary>
        /// Resets everything only while open. After that, GetServerNotice returns an empty string
        /// until the next SetData.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                ServerNoticeVersion = 0;
                Map = null;
                ServerNoticeListKR = null;
                ServerNoticeListEN = null;
            }
        }

        /// <summary>
        /// Ignored while closed; an equal version leaves the state unchanged.
        /// </summary>
        public static void SetServerNoticeVersion(int version)
        {
            if (IsOpened)
            {
                if (ServerNoticeVersion == version)
                {
                    return;
                }
                ServerNoticeVersion = version;
            }
        }

        /// <summary>
        /// Returns the first notice in list order whose display term contains the current time and
        /// whose interval has passed since it was last shown, then stamps that notice with the
        /// current time. With a 30-minute interval and a last showing at 10:00, the notice is
        /// skipped at 10:20 and picked at 10:31. The Korean locale reads the Korean list and any
        /// other locale reads the English one. No match gives an empty string.
        /// </summary>
        public static string GetServerNotice()
        {
            if (ServerNoticeListKR == null)
            {
                return string.Empty;
            }

            if (ServerNoticeListEN == null)
            {
                return string.Empty;
            }

            string comment = string.Empty;
            DateTime now = TimeControl.CurrentTime;
            if (LocaleControl.LanguageBuiltInType == Language.Korean)
            {
                for (int i = 0; i < ServerNoticeListKR.Count; i++)
                {
                    Data data = ServerNoticeListKR[i];
                    if (data.IsDisplayed(now))
                    {
                        if (now > data.LastShowTime.AddMinutes(data.IntervalTime))
                        {
                            comment = data.CommentKR;
                            data.LastShowTime = now;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < ServerNoticeListEN.Count; i++)
                {
                    Data data = ServerNoticeListEN[i];
                    if (data.IsDisplayed(now))
                    {
                        if (now > data.LastShowTime.AddMinutes(data.IntervalTime))
                        {
                            comment = data.CommentEN;
                            data.LastShowTime = now;
                            break;
                        }
                    }
                }
            }

            return comment;
        }

        /// <summary>
        /// Replaces the map's contents and rebuilds the display lists; does nothing while closed.
        /// Dictionary.Add throws on a repeated code, which stops the load part way through and
        /// leaves the lists unrebuilt.
        /// </summary>
        public static void SetData(List<Quaretra.Network.Model.Entity.SimpleNotice> list)
        {
            if (IsOpened)
            {
                if (Map == null)
                {
                    Map = new Dictionary<long, Data>(list.Count);
                }
                else
                {
                    Map.Clear();
                }

                for (int i = 0; i < list.Count; i++)
                {
                    Data data = new Data(list[i]);
                    Map.Add(list[i].code, data);
                }

                UpdateDisplayList();
            }
        }

        /// <summary>
        /// Expects Map to be set by SetData. An enabled notice goes into each list whose language
        /// it has text for, so a notice with both texts sits in both lists. Display terms are not
        /// checked here but later, when a notice is picked.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                if (ServerNoticeListKR == null)
                {
                    ServerNoticeListKR = new List<Data>();
                }

                if (ServerNoticeListEN == null)
                {
                    ServerNoticeListEN = new List<Data>();
                }

                ServerNoticeListKR.Clear();
                ServerNoticeListEN.Clear();
                var now = TimeControl.CurrentTime;
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data data = enumerator.Current.Value;
                        if (!string.IsNullOrEmpty(data.CommentKR) && data.IsEnable)
                        {
                            ServerNoticeListKR.Add(data);
                        }

                        if (!string.IsNullOrEmpty(data.CommentEN) && data.IsEnable)
                        {
                            ServerNoticeListEN.Add(data);
                        }
                    }
                    catch (Exception e)
                    {
                        DebugX.LogWarning(e);
                    }
                }
            }
        }

        public static void StartServerNotice()
        {
            ServerNotice.SwitchNotice(true);
        }

        public static void StopServerNotice()
        {
            ServerNotice.SwitchNotice(false);
        }

        /// <summary>
        /// Wraps one network notice and adds the last time it was shown, which starts at
        /// SystemExtension.DateNone.
        /// </summary>
        public class Data
        {
            private Quaretra.Network.Model.Entity.SimpleNotice data;
            private DateTime lastShowTime = SystemExtension.DateNone;

            public Data(Quaretra.Network.Model.Entity.SimpleNotice data)
            {
                this.data = data;
            }

            public short Code
            {
                get { return data.code; }
            }

            public Term DisplayTerm
            {
                // Built anew from the notice's fields on every read.
                get { return TimeExtension.ToTerm(data, 0, 0); }
            }

            public string CommentKR
            {
                get { return data.commentKR; }
            }

            public string CommentEN
            {
                get { return data.commentEN; }
            }

            public short IntervalTime
            {
                get { return data.intervalTime; }
            }

            public bool IsEnable
            {
                get { return data.isEnable; }
            }

            public DateTime LastShowTime
            {
                get { return lastShowTime; }
                set { lastShowTime = value; }
            }

            public bool IsDisplayed(DateTime now)
            {
                return DisplayTerm.Contains(now);
            }
        }
    }
}
