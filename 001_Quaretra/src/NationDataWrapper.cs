/*
 * Loads NationData records from storage into a static short-keyed cache of Data wrappers and
 * copies every cached entry into DisplayList, a FastArray sized to the entry count. Each Data
 * queues its nation icon for download when created and resolves its name through LocaleControl on
 * each read. Close drops Map but leaves DisplayList holding the last built entries.
 */
using System;
using System.Collections.Generic;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

using Ext;
using Ext.Collection.AntiGC;

namespace Quaretra {
    public class NationDataWrapper {
        public static bool IsOpened { get; private set; }
        public static Dictionary<short, Data> Map { get; private set; }
        public static FastArray<Data> DisplayList { get; private set; }
        
        public static void Open() {
            Close();
            
            IsOpened = true;
            // Presized to the storage count so the loop adds without regrowing; Dictionary.Add
            // throws if a key repeats.
            Map = new Dictionary<short, Data>(Storage<short, NationData>.Count);
            
            LinkedListNode<KeyValuePair<short, NationData>> node = Storage<short, NationData>.First;
            while(node != null) {
                KeyValuePair<short, NationData> pair = node.Value;
                node = node.Next;
                
                Data data = new Data(pair.Value);
                Map.Add(pair.Key, data);
            }

            UpdateDisplayList();
        }

        public static void Close() {
            if(IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }
        
        /// <summary>
        /// Returns null when the cache is closed or the code is absent.
        /// </summary>
        public static Data GetData(short code) {
            if(IsOpened) {
                Data data = null;  
                if(Map.TryGetValue(code, out data)) {
                    return data;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Does nothing while closed. Copies all Map values into a list, then into a new FastArray
        /// of exactly that length. Order is Dictionary enumeration order and no sort is applied. An
        /// exception from a single entry is swallowed and that entry is skipped.
        /// </summary>
        public static void UpdateDisplayList() {
            if(IsOpened) {
                List<Data> list = new List<Data>();
                Dictionary<short, NationDataWrapper.Data>.Enumerator e = Map.GetEnumerator();
                while(e.MoveNext()) {
                    try {
                        NationDataWrapper.Data tmp = e.Current.Value;
                        list.Add(tmp);
                    }
                    catch (Exception) {
                    }
                }

                DisplayList = new FastArray<Data>(list.Count);
                for(int i=0; i<list.Count; i++) {
                    try {
                        NationDataWrapper.Data tmp = list[i];
                        DisplayList.Add(tmp);
                    }
                    catch (Exception) {
                    }
                }
            }
        }
        
        public class Data : IComparable<Data> {
            private NationData data;

            public Data(NationData data) {
                this.data = data;
                
                AssetControl.AddDownloadPath (IconImagePath);
            }

            public short Code {
                get {
                    return data.code;
                }
            }
            
            public string Name {
                get {
                    return LocaleControl.GetString(data.name);
                }
            }
            
            /// <summary>
            /// Cached after the first build from the record's image, the nation folder and Code;
            /// the constructor's read is what first fills it.
            /// </summary>
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconImagePath {
                get {
                    if(nationImagePath == null) {
                        nationImagePath = AssetPathControl.ToImagePath(data.nationImage, AssetPathControl.PATH_FOLDER_IMAGE_NATION, Code.ToString());
                    }
                    return nationImagePath;
                }
            }
            
            private Ext.Unity3D.Cdn.WWWFile.DownloadPath nationImagePath;
            
            /// <summary>
            /// Orders by Code ascending, with a null other sorting first; subtracting two shorts
            /// cannot overflow int, so 3 against 10 gives -7.
            /// </summary>
            public int CompareTo(Data other) {
                if (other == null) {
                    return 1;
                }
                
                return Code - other.Code;
            }
        }
    }
}
