/*
 * Keeps an in-memory map of badge records from Storage<short,BadgeData>, keyed by storage key,
 * with no display list. Each Data object registers a small and a large image path for download.
 * Both paths are built in the badge folder, with "_s" or "_l" passed to ToImagePath, and cached
 * after the first build. Data objects order themselves by Code.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ext;
using static Ext.Unity3D.Cdn.WWWFile;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra {
	public static class BadgeDataWrapper {

		public static bool IsOpened { get; private set; }
		
		public static Dictionary<short,Data> Map { get; private set; }

		public static void Open(){
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>();
			
			LinkedListNode<KeyValuePair<short,BadgeData>> linkedList = Storage<short,BadgeData>.First;
			while(linkedList != null){
				KeyValuePair<short,BadgeData> pair = linkedList.Value;
				linkedList = linkedList.Next;
				
				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
			}
		}
		public static void Close(){
			if(IsOpened){
				IsOpened = false;
				
				Map = null;
			}
		}
		
		public static Data GetData(short code){
			if(IsOpened){
				Data data = null;
				if(Map.TryGetValue(code, out data)){
					return data;
				}
			}
			return null;
		}
		
		public class Data : IComparable<Data>{
			private BadgeData data;
			private DownloadPath smallImagePath;
			private DownloadPath largeImagePath;

			public Data(BadgeData data){
				this.data = data;

				// Calling the getters here builds and caches both paths, so the instances
				// registered are the same ones later reads return.
				AssetControl.AddDownloadPath(BadgeImageSmallPath);
				AssetControl.AddDownloadPath(BadgeImageLargePath);
			}

			public short Code{
				get{
					return data.code;
				}
			}
			public string BadgeLocale{
				get{
					return data.badgeLocale;
				}
			}
			public bool ServerDataUse{
				get{
					return data.serverDataUse;
				}
			}

			public DownloadPath BadgeImageSmallPath{
				get{
					if(smallImagePath == null){
						smallImagePath = AssetPathControl.ToImagePath(data.badgeImageSmall, AssetPathControl.PATH_FOLDER_IMAGE_BADGE, Code.ToString(), "_s");
					}
					return smallImagePath;
				}
			}
			public DownloadPath BadgeImageLargePath{
				get{
					if(largeImagePath == null){
						largeImagePath = AssetPathControl.ToImagePath(data.badgeImageLarge, AssetPathControl.PATH_FOLDER_IMAGE_BADGE, Code.ToString(), "_l");
					}
					return largeImagePath;
				}
			}

			/// <summary>
			/// Any badge sorts after null. The short codes are promoted to int before the
			/// subtraction, so the difference cannot overflow; for example, codes 3 and 7 give -4.
			/// </summary>
			public int CompareTo(Data other){
				if(other == null){
					return 1;
				}
				return Code - other.Code;
			}
		}
	}
}
