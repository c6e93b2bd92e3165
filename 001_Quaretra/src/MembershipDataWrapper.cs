/*
 * Turns each stored MembershipData record into a Data view and keeps the views in a static
 * dictionary keyed by the storage key. Open walks the Storage linked list from First through Next
 * and builds one Data per record. GetData serves lookups from that map until Close drops it. Each
 * Data parses its package item JSON once, at construction, but looks up its icon paths in
 * ExtraResourceDataWrapper on every read. IsOpened is the shared flag that GetData checks before
 * it touches Map.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class MembershipDataWrapper
    {
        public class Data
        {
            private MembershipData data;

            public Data(MembershipData data)
            {
                this.data = data;

                // Parsing happens once per record, here. PackageItems stays null, not empty, when
                // the parsed array is null or has no elements, so readers must check for null
                // before iterating.
                JArray json = JsonConvert.DeserializeObject<JArray>(data.packageItem);
                if (null != json && 0 < json.Count)
                {
                    PackageItems = new List<PackageItem>();
                    for (int i = 0; i < json.Count; ++i)
                    {
                        JToken jtoken = json[i];

                        PackageItem item = new PackageItem(jtoken);
                        PackageItems.Add(item);
                    }
                }
            }

            public short Code
            {
                get { return data.code; }
            }

            public short Days
            {
                get { return data.days; }
            }

            public List<PackageItem> PackageItems
            {
                get;
                private set;
            }


            /// <summary>
            /// Resolved on every read instead of cached, so the result follows whatever
            /// ExtraResourceDataWrapper holds at that moment. It is null when no resource entry
            /// exists for the icon code. The three reward icon properties below work the same way,
            /// each with its own code.
            /// </summary>
            public WWWFile.DownloadPath IconPath
            {
                get
                {
                    var d = ExtraResourceDataWrapper.GetData(data.icon);
                    if (null != d)
                        return d.DownloadPath;
                    else
                        return null;
                }
            }

            public WWWFile.DownloadPath RewardIcon1Path
            {
                get
                {
                    var d = ExtraResourceDataWrapper.GetData(data.rewardIcon1);
                    if (null != d)
                        return d.DownloadPath;
                    else
                        return null;
                }
            }

            public WWWFile.DownloadPath RewardIcon2Path
            {
                get
                {
                    var d = ExtraResourceDataWrapper.GetData(data.rewardIcon2);
                    if (null != d)
                        return d.DownloadPath;
                    else
                        return null;
                }
            }

            public WWWFile.DownloadPath RewardIcon3Path
            {
                get
                {
                    var d = ExtraResourceDataWrapper.GetData(data.rewardIcon3);
                    if (null != d)
                        return d.DownloadPath;
                    else
                        return null;
                }
            }
        }


        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }


        public static void Open()
        {
            // Close runs first, so a repeated Open discards the previous map and rebuilds it.
            // Dictionary.Add would throw if two storage entries shared a key.
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Data>();

            var l = Storage<short, MembershipData>.First;
            for (; null != l; l = l.Next)
            {
                var p = l.Value;
                Data d = new Data(p.Value);
                Map.Add(p.Key, d);
            }
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// Returns null both when the wrapper is closed and when the code is unknown, so a null
        /// result does not tell the two cases apart.
        /// </summary>
        public static Data GetData(short code)
        {
            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(code, out data))
                {
                    return data;
                }
            }

            return null;
        }
    }
}
