/*
 * Keeps an in-memory map of background images from Storage<short,BackgroundData> and registers
 * each image path for download. DisplayList holds the entries whose display term contains the
 * current time and is not sorted. GetImagePath and GetImagePathList rebuild DisplayList before
 * choosing, so a term that starts or ends is picked up on the next call. Both then pick at random:
 * one path, or every path that shares the chosen entry's Group.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ext;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Debugging;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra {
	public class BackgroundDataWrapper {
		
		public static bool IsOpened { get; private set; }
		
		public static Dictionary<short,Data> Map { get; private set; }
		
		public static List<Data> DisplayList { get; private set; }

		public static void Open(){
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short,BackgroundData>.Count);
			LinkedListNode<KeyValuePair<short,BackgroundData>> linkedList = Storage<short,BackgroundData>.First;
			while(linkedList != null){
				KeyValuePair<short,BackgroundData> pair = linkedList.Value;
				linkedList = linkedList.Next;
				
				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
			}
			UpdateDisplayList();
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

		public static void UpdateDisplayList(){
			if(IsOpened){
				if(DisplayList == null){
					DisplayList = new List<Data>();
				}else{
					DisplayList.Clear();
				}
				
				DateTime now = TimeControl.CurrentTime;
				// An entry that throws while being checked is logged as a warning and skipped, and
				// the remaining entries are still listed.
				foreach(KeyValuePair<short,Data> pair in Map){
					try{
						Data data = pair.Value;
						if(data.IsDisplayed(now)){
							DisplayList.Add(data);
						}
					}catch(Exception e){
						DebugX.LogWarning(e);
					}
				}
			}
		}


		public static DownloadPath GetImagePath(){
			if(IsOpened){
				// Rebuilding first means the choice always reflects the current time rather than
				// the time of the last Open.
				UpdateDisplayList();
				// Random.Range with ints excludes the upper bound, giving a valid index; with no
				// current background null is returned.
				int index = UnityEngine.Random.Range(0, DisplayList.Count);
				Data data = DisplayList.Count > 0 ? DisplayList[index] : null;
				if(data != null){
					return data.ImagePath;
				}
			}
			return null;
		}

		/// <summary>
		/// Picks one entry at random, then returns the paths of every displayed entry in the same
		/// Group, in DisplayList order. For example, groups A, A, B with an A entry picked return
		/// both A paths. The result is an empty list when nothing is displayed and null when the
		/// wrapper is closed.
		/// </summary>
		public static List<DownloadPath> GetImagePathList(){
			if(IsOpened){
				UpdateDisplayList();
				List<DownloadPath> list = new List<DownloadPath>();
				if(DisplayList.Count == 0){
					return list;
				}
				Data singleData = DisplayList[UnityEngine.Random.Range(0, DisplayList.Count)];
				for(int i=0;i<DisplayList.Count;++i){
					Data data = DisplayList[i];
					if(data == null){
						continue;
					}
					if(data.Group == singleData.Group){
						list.Add(data.ImagePath);
					}
				}
				return list;
			}
			return null;
		}
		
		public class Data{
			private BackgroundData data;
			private DownloadPath imagePath;
			
			public Data(BackgroundData data){
				this.data = data;
				AssetControl.AddDownloadPath(ImagePath);
			}

			public short Code{
				get{
					return data.code;
				}
			}
			public short Group{
				get{
					return data.group;
				}
			}
			/// <summary>
			/// A new Term is built from the record on every read; IsDisplayed relies on it.
			/// </summary>
			public Term DisplayTerm{
				get{
					return data.ToTerm(5, -5);
				}
			}
			public DownloadPath ImagePath
			{
				get{
					if(imagePath == null){
						imagePath = AssetPathControl.ToImagePath(data.image, AssetPathControl.PATH_FOLDER_IMAGE_BACK_GROUND, Code.ToString());
					}
					return imagePath;
				}
			}
			
			public bool IsDisplayed(DateTime now){
				return DisplayTerm.Contains(now);
			}
		}
	}
}
