/*
 * Builds a static, code-keyed cache of store event entries from MyStoreInfoData storage. It then
 * sorts those entries by the current time into events showing now and events yet to start. Open
 * rebuilds Map by wrapping each storage record in Data, then calls UpdateEventList. The Data
 * constructor queues the background image for download and resolves five icon paths through
 * ExtraResourceDataWrapper. Callers poll IsUpdateOpenEventList and IsUpdateWaitingEventList to
 * learn when time has moved an entry across a boundary, then call UpdateEventList again. Close
 * drops only Map; the two event lists keep their last contents.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Quaretra.Network.Storage;
using Quaretra.Network.Model.Asset;

using Ext;
using Ext.Collection.AntiGC;


namespace Quaretra {
	public sealed class MyStoreInfoDataWrapper {
#region variables
		public static bool IsOpened { get; private set; }
		public static Dictionary<short, Data> Map { get; private set; }
		public static List<Data> OpenEventList { get; private set; }
		public static List<Data> WaitingEventList { get; private set; }
#endregion

#region Initialize methods
		public static void Open() {
			// Closing first lets Open be called again to rebuild the cache from the current
			// storage.
			Close();
			
			IsOpened = true;
			Map = new Dictionary<short, Data>();
			
			// The next node is read before the body runs; Dictionary.Add throws ArgumentException
			// if two storage entries share a key.
			LinkedListNode<KeyValuePair<short, MyStoreInfoData>> node = Storage<short, MyStoreInfoData>.First;
			while(node != null) {
				KeyValuePair<short, MyStoreInfoData> pair = node.Value;
				node = node.Next;
				
				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
			}
			
			UpdateEventList();
		}

		public static void Close() {
			if(IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}
#endregion
#region Interface methods
		/// <summary>
		/// Returns null both while the cache is closed and when the code is absent, so the two
		/// cases look the same to callers.
		/// </summary>
		public static Data GetData(short code) {
			if(IsOpened) {
				Data data = null;		
				if(Map.TryGetValue(code, out data))
				{
					return data;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// True as soon as any waiting event's display term contains the current time, meaning
		/// UpdateEventList should move it to OpenEventList; false when the list was never built.
		/// </summary>
		public static bool IsUpdateWaitingEventList() {
			if(WaitingEventList != null) {
				DateTime now = TimeControl.CurrentTime;
				for(int i=0; i<WaitingEventList.Count; i++) {
					Data tmp = WaitingEventList[i];
					if(tmp.IsDisplayed(now)) {
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Looks only at the first open event: true when it is no longer displayed, false when it
		/// still shows or the list is null or empty.
		/// </summary>
		public static bool IsUpdateOpenEventList() {
			if(OpenEventList != null && OpenEventList.Count > 0) {
				DateTime now = TimeControl.CurrentTime;
				Data tmp = OpenEventList[0];
				if(tmp.IsDisplayed(now)) {
					return false;
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Rebuilds both lists from Map, testing display against one snapshot of the time. An entry
		/// goes to OpenEventList when its term contains now, otherwise to WaitingEventList when
		/// StartAt in milliseconds is later than the current millisecond time. An entry that is
		/// neither lands in neither list. An exception from one entry is swallowed and that entry
		/// is skipped.
		/// </summary>
		public static void UpdateEventList() {
			if(IsOpened) {
				if(OpenEventList == null) {
					OpenEventList = new List<Data>();
				}
				OpenEventList.Clear();
				
				if(WaitingEventList == null) {
					WaitingEventList = new List<Data>();
				}
				WaitingEventList.Clear();
			}
			
			DateTime now = TimeControl.CurrentTime;
			
			Dictionary<short, Data>.Enumerator e = Map.GetEnumerator();
			while(e.MoveNext()) {
				try {
					Data tmp = e.Current.Value;
					if(tmp.IsDisplayed(now)) {						
						OpenEventList.Add(tmp);
					} else if (tmp.StartAt > TimeControl.CurrentTimeMs) {
		                WaitingEventList.Add(tmp);
		            }
				}
				catch (Exception) {
				}
			}
		}
#endregion
#region Data
		/// <summary>
		/// Wraps one MyStoreInfoData record; goods values, payment types, icon codes and reset
		/// prices are read straight from it on every access.
		/// </summary>
		public class Data {
			private MyStoreInfoData data;

			public Data(MyStoreInfoData data) {
				this.data = data;
				
				// Reading EventBgImagePath here builds and caches the path before it is queued
				// with AssetControl.
				AssetControl.AddDownloadPath(EventBgImagePath);
				
				// Each icon code is looked up in ExtraResourceDataWrapper; when no entry comes
				// back, the matching IconPath stays null, so each slot must be checked before use.
				ExtraResourceDataWrapper.Data tmp = ExtraResourceDataWrapper.GetData(Icon1);
				if(tmp != null) {
					IconPath1 = tmp.DownloadPath;
				}
				
				tmp = ExtraResourceDataWrapper.GetData(Icon2);
				if(tmp != null) {
					IconPath2 = tmp.DownloadPath;
				}
				
				tmp = ExtraResourceDataWrapper.GetData(Icon3);
				if(tmp != null) {
					IconPath3 = tmp.DownloadPath;
				}
				
				tmp = ExtraResourceDataWrapper.GetData(Icon4);
				if(tmp != null) {
					IconPath4 = tmp.DownloadPath;
				}
				
				tmp = ExtraResourceDataWrapper.GetData(Icon5);
				if(tmp != null) {
					IconPath5 = tmp.DownloadPath;
				}
			}
			
			public long Code {
				get {
					return data.code;
				}
			}
			
			public short GoodsValue1 {
				get {
					return data.goodsValue1;
				}
			}
			
			public short GoodsValue2 {
				get {
					return data.goodsValue2;
				}
			}
			
			public short GoodsValue3 {
				get {
					return data.goodsValue3;
				}
			}
			
			public short ResetPaymentType1 {
				get {
					return data.resetPaymentType1;
				}
			}
			
			public short Icon1 {
				get {
					return data.icon1;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconPath1 {
				get;
				private set;
			}
			
			public int ResetPrice1 {
				get {
					return data.resetPrice1;
				}
			}
			
			public short ResetPaymentType2 {
				get {
					return data.resetPaymentType2;
				}
			}
			
			public short Icon2 {
				get {
					return data.icon2;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconPath2 {
				get;
				private set;
			}
			
			public int ResetPrice2 {
				get {
					return data.resetPrice2;
				}
			}
			
			public short ResetPaymentType3 {
				get {
					return data.resetPaymentType3;
				}
			}
			
			public short Icon3 {
				get {
					return data.icon3;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconPath3 {
				get;
				private set;
			}
			
			public int ResetPrice3 {
				get {
					return data.resetPrice3;
				}
			}
			
			public short ResetPaymentType4 {
				get {
					return data.resetPaymentType4;
				}
			}
			
			public short Icon4 {
				get {
					return data.icon4;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconPath4 {
				get;
				private set;
			}
			
			public int ResetPrice4 {
				get {
					return data.resetPrice4;
				}
			}
			
			public short ResetPaymentType5 {
				get {
					return data.resetPaymentType5;
				}
			}
			
			public short Icon5 {
				get {
					return data.icon5;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconPath5 {
				get;
				private set;
			}
			
			public int ResetPrice5 {
				get {
					return data.resetPrice5;
				}
			}
			
			public long TitleLocale {
				get {
					return data.titleLocale;
				}
			}
			
			public long DescLocale1 {
				get {
					return data.descLocale1;
				}
			}
			
			public long DescLocale2 {
				get {
					return data.descLocale2;
				}
			}
			
			/// <summary>
			/// Built on first access from the record's image, the store background folder and the
			/// event Code, then cached; a null result is rebuilt on the next access.
			/// </summary>
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath EventBgImagePath {
				get {
					if(eventBgImagePath == null) {
						eventBgImagePath = AssetPathControl.ToImagePath(data.eventBgImage, AssetPathControl.PATH_FOLDER_IMAGE_MYSTORE_BG, Code.ToString());
					}
					return eventBgImagePath;
				}
			}
						
			private Ext.Unity3D.Cdn.WWWFile.DownloadPath eventBgImagePath;
			
			/// <summary>
			/// Built anew on every access from the record's start and end fields, so each
			/// IsDisplayed call rebuilds it.
			/// </summary>
			public Term DisplayTerm {
				get {
					return TimeExtension.ToTerm(data, TimeExtension.StartAt.AfterOrEqual, TimeExtension.EndAt.BeforeOrEqual);
				}
			}
			
			public bool IsDisplayed(DateTime now) {
				return DisplayTerm.Contains(now);
			}
			
			public long StartAt {
				get {
					//공개일자는 시간정보가 없을때는 0L로 주면 됨.
		            return data.timeStartAt.HasValue ? data.timeStartAt.Value : 0L;
		        }
		    }

		    public long EndAt {
		        get {
					//종료일자는 시간정보가 없을때는 0L로 주면 됨.
		            return data.timeEndAt.HasValue ? data.timeEndAt.Value : 0L;
		        }
		    }
		}
#endregion
	}
}
