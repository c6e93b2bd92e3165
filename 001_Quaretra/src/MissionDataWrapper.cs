/*
 * Builds a view of each stored MissionData record and keeps the views in a static dictionary keyed
 * by the storage key, filled by Open and emptied by Close. Each Data decodes its condition script,
 * a JSON object, into a name-to-integer dictionary once, at construction.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class MissionDataWrapper
    {
        public class Data
        {
            private MissionData data;

            public Data(MissionData data)
            {
                this.data = data;

                // Created before the script check, so Conditions is never null. An empty or null
                // script leaves it empty and IsCondition false.
                Conditions = new Dictionary<string, int>();

                if (false == string.IsNullOrEmpty(this.data.conditionScript))
                {
                    var jsonData = JsonConvert.DeserializeObject<JObject>(this.data.conditionScript);
                    foreach (KeyValuePair<string, JToken> pair in jsonData)
                    {
                        // Each property value is converted to int, so a script such as {"a":3}
                        // yields Conditions["a"] equal to 3. A value that cannot be converted
                        // throws here and aborts the whole Open.
                        var value = pair.Value.Value<int>();
                        Conditions.Add(pair.Key, value);
                    }
                }
            }

            public short Code
            {
                get { return data.code; }
            }

            public MissionType Type
            {
                get { return data.type; }
            }

            public Dictionary<string, int> Conditions
            {
                get;
                private set;
            }


            public bool IsCondition
            {
                get
                {
                    return 0 < Conditions.Count;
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
            // Clears any earlier map before rebuilding from the Storage linked list.
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Data>();

            var l = Storage<short, MissionData>.First;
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
        /// Null when the wrapper is closed or when the code has no entry.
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
