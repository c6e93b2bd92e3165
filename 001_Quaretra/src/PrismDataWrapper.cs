/*
 * Keeps a static short-keyed cache of PrismData wrappers built from storage, each of which queues
 * a small and a large image for download when created. Open clears and refills the cache, and
 * GetData returns null while closed or for an unknown code. Data compares by Code, so lists of it
 * sort in code order.
 */
using System;
using System.Collections.Generic;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

using Ext.Unity3D.Cdn;
using Ext;

namespace Quaretra {
	public static class PrismDataWrapper {

        public static bool IsOpened { get; private set; }
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static void Open() {
            Close();
            
            IsOpened = true;
            // Not presized; Dictionary.Add below throws if two storage entries share a key.
            Map = new Dictionary<short, Data>();
            
            LinkedListNode<KeyValuePair<short, PrismData>> node = Storage<short, PrismData>.First;
            while(node != null) {
                KeyValuePair<short, PrismData> pair = node.Value;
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
        
        public class Data : IComparable<Data> {
            private PrismData data;

            public Data(PrismData data) {
                this.data = data;
                
                // Reading each path property here builds and caches it before it is handed to
                // AssetControl.
                AssetControl.AddDownloadPath (PrismImageSmallPath);
                AssetControl.AddDownloadPath (PrismImageLargePath);
            }
            
            public short Code {
                get {
                    return data.code;
                }
            }
            
            /// <summary>
            /// Returns the stored string as is, without passing it through LocaleControl as the
            /// other text fields in these wrappers do.
            /// </summary>
            public string Locale {
                get {
                    return data.prismLocale;
                }
            }
            
            public bool ServerDataUse {
                get {
                    return data.serverDataUse;
                }
            }
            
            /// <summary>
            /// Both images share the prism folder and Code and differ only by the _s and _l
            /// suffixes passed to ToImagePath; each result is cached once non-null.
            /// </summary>
            public WWWFile.DownloadPath PrismImageSmallPath {
                get {
                    if(smallImagePath == null) {          
                        smallImagePath = AssetPathControl.ToImagePath(data.prismImageSmall, AssetPathControl.PATH_FOLDER_IMAGE_PRISM, Code.ToString(), "_s");
                    }
                    return smallImagePath;
                }
            }
            
            public WWWFile.DownloadPath PrismImageLargePath {
                get {
                    if(largeImagePath == null) {
                        largeImagePath = AssetPathControl.ToImagePath(data.prismImageLarge, AssetPathControl.PATH_FOLDER_IMAGE_PRISM, Code.ToString(), "_l");
                    }
                    return largeImagePath;
                }
            }
            
            private WWWFile.DownloadPath smallImagePath;
            private WWWFile.DownloadPath largeImagePath;
            
            /// <summary>
            /// Code ascending, with a null other first; a short minus a short fits in int, so 12
            /// against 5 gives 7.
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
