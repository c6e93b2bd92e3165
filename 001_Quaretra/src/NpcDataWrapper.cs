/*
 * Keeps a static short-keyed cache of NpcData wrappers loaded from storage, giving lookup by code
 * to a localized nickname and a profile value. Open rebuilds the cache after Close, and lookups
 * return null while it is closed or when the code is absent.
 */
using System;
using System.Collections.Generic;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra {
    public class NpcDataWrapper {
        public static bool IsOpened { get; private set; }
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static void Open() {
            Close();
            
            IsOpened = true;
            // Presized to the storage count; Dictionary.Add throws if two entries share a key.
            Map = new Dictionary<short, Data>(Storage<short, NpcData>.Count);
            
            LinkedListNode<KeyValuePair<short, NpcData>> node = Storage<short, NpcData>.First;
            while(node != null) {
                KeyValuePair<short, NpcData> pair = node.Value;
                node = node.Next;
                
                Data data = new Data(pair.Value);
                Map.Add(pair.Key, data);
            }
        }

        public static void Close() {
            if(IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }
        
        public static Data GetData(short code) {
            if(IsOpened) {
                Data data = null;  
                if(Map.TryGetValue(code, out data)) {
                    return data;
                }
            }
            
            return null;
        }

        public class Data {
            private NpcData data;

            public Data(NpcData data) {
                this.data = data;
            }
            
            /// <summary>
            /// Resolved through LocaleControl on every access; only the raw key is stored in the
            /// record.
            /// </summary>
            public string Nickname {
                get {
                    return LocaleControl.GetString(data.nickname);
                }
            }
            
            public short Profile {
                get {
                    return data.profile;
                }
            }
        }
    }
}
