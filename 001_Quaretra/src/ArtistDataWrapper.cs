/*
 * Builds a static, in-memory view of the artist records held in Storage<short,ArtistData>. Open
 * discards any earlier state, wraps each stored record in a Data object keyed by its storage key,
 * and builds DisplayList sorted by Index. Map and DisplayList are shared state that can be read
 * only while IsOpened is true; GetData returns null otherwise. Each Data object registers its
 * image download paths with AssetControl as it is built. Its path properties create each
 * DownloadPath on first access and cache it.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ext;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Debugging;
using Quaretra.Network;
using Quaretra.Network.Storage;
using Quaretra.Network.Model.Asset;

namespace Quaretra {
	public sealed class ArtistDataWrapper{

		public static bool IsOpened { get; private set; }

		public static Dictionary<short,Data> Map { get; private set; }

		public static List<Data> DisplayList { get; private set; }

		public static void Open(){
			// Open closes first, so calling Open again drops the old Map and DisplayList and
			// rebuilds both from the current storage contents.
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>();
			DisplayList = new List<Data>();

			LinkedListNode<KeyValuePair<short,ArtistData>> linked = Storage<short,ArtistData>.First;
			while(linked != null){
				KeyValuePair<short,ArtistData> pair = linked.Value;
				linked = linked.Next;

				Data data = new Data(pair.Value);
				// Dictionary.Add throws on a duplicate key, so each storage key must be unique.
				Map.Add(pair.Key, data);
			}
			// This has to run after IsOpened is set, because UpdateDisplayList does nothing while
			// the wrapper is closed.
			UpdateDisplayList();
		}
		public static void Close(){
			if(IsOpened){
				IsOpened = false;

				Map = null;
				DisplayList = null;
			}
		}
		
		/// <summary>
		/// Null means either that the wrapper is closed or that the code is unknown; callers cannot
		/// tell these two cases apart.
		/// </summary>
		public static Data GetData(short code){
			if(IsOpened){
				Data data = null;
				if(Map.TryGetValue(code, out data)){
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// The list is cleared and refilled in place rather than replaced, so anyone holding a
		/// reference to the same list sees the new contents.
		/// </summary>
		public static void UpdateDisplayList(){
			if(IsOpened){
				if(DisplayList == null){
					DisplayList = new List<Data>();
				}else{
					DisplayList.Clear();
				}
				foreach(Data data in Map.Values){
					try{
						DisplayList.Add(data);
					}catch(Exception){
					}
				}

				// Sorts in ascending Index order; for example, Index values 3, 1, 2 come out as 1,
				// 2, 3. Equal Index values compare as 0, and List.Sort is not stable, so tied
				// entries may appear in any order.
				DisplayList.Sort((l,r)=>{
					return (l.Index < r.Index) ? -1 : ((l.Index > r.Index) ? 1 : 0);
				});
			}
		}


		public class Data{
			private ArtistData data;
			private DownloadPath signImageSmallPath;
			private DownloadPath signImageLargePath;
			private DownloadPath emptyImagePath;
			private DownloadPath nameImagePath;
			private DownloadPath nameStrokeImagePath;
			private DownloadPath nameCardSignImagePath;
			private DownloadPath nameCardNameImagePath;
			private DownloadPath bestArtistImagePath;
			private DownloadPath tutorialArtistImagePath;
			private DownloadPath ingameArtistPath;
			private DownloadPath lobbyWeeklyArtistPath;

			/// <summary>
			/// Each getter builds and caches its path before AssetControl receives it, so the
			/// registered objects are the same instances that later property reads return.
			/// </summary>
			public Data(ArtistData data){
				this.data = data;

				AssetControl.AddDownloadPath(EmptyImagePath);
				AssetControl.AddDownloadPath(NameImagePath);
				AssetControl.AddDownloadPath(NameStrokeImagePath);
				AssetControl.AddDownloadPath(NameCardSignImagePath);
				AssetControl.AddDownloadPath(NameCardNameImagePath);
				AssetControl.AddDownloadPath(BestArtistImagePath);
				AssetControl.AddDownloadPath(TutorialArtistImagePath);
				AssetControl.AddDownloadPath(IngameArtistPath);
				AssetControl.AddDownloadPath(LobbyWeeklyArtistPath);
			}

			public short Code{
				get{
					return data.code;
				}
			}
			public int Index{
				get{
					return data.index;
				}
			}

			public short ChartCode{
				get{
					return data.chartCode;
				}
			}
			public PositionType? Position{
				get{
					return data.position;
				}
			}

			/// <summary>
			/// The localized string is looked up through LocaleControl on every read and is not
			/// cached here.
			/// </summary>
			public string Name{
				get{
					return LocaleControl.GetString(data.localeName);
				}
			}
			public string RealName{
				get{
					return LocaleControl.GetString(data.realName);
				}
			}
			/// <summary>
			/// The stored birthday value is converted with MsToDateTime each time the property is
			/// read.
			/// </summary>
			public DateTime Birthday{
				get{
					return data.birthday.MsToDateTime();
				}
			}
			public string BloodType{
				get{
					return LocaleControl.GetString(data.bloodType);
				}
			}
			public int Height{
				get{
					return data.height;
				}
			}
			public int Weight{
				get{
					return data.weight;
				}
			}
			public string AnalyticsData{
				get{
					return data.analyticsData;
				}
			}

			/// <summary>
			/// Every path property below follows the same pattern: it builds the path from the
			/// record's image field, a folder constant and the code as text, then reuses it. If
			/// ToImagePath returns null, the build is retried on the next access.
			/// </summary>
			public DownloadPath EmptyImagePath{
				get{
					if(emptyImagePath == null){
						emptyImagePath = AssetPathControl.ToImagePath(data.emptyImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_EMPTY, Code.ToString());
					}
					return emptyImagePath;
				}
			}
			public DownloadPath NameImagePath{
				get{
					if(nameImagePath == null){
						nameImagePath = AssetPathControl.ToImagePath(data.nameImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_NAME, Code.ToString());
					}
					return nameImagePath;
				}
			}
			public DownloadPath NameStrokeImagePath{
				get{
					if(nameStrokeImagePath == null){
						nameStrokeImagePath = AssetPathControl.ToImagePath(data.nameStrokeImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_NAME_STROKE, Code.ToString());
					}
					return nameStrokeImagePath;
				}
			}
			public DownloadPath NameCardSignImagePath{
				get{
					if(nameCardSignImagePath == null){
						nameCardSignImagePath = AssetPathControl.ToImagePath(data.nameCardSignImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_SIGN_CARDNAME, Code.ToString());
					}
					return nameCardSignImagePath;
				}
			}
			public DownloadPath NameCardNameImagePath{
				get{
					if(nameCardNameImagePath == null){
						nameCardNameImagePath = AssetPathControl.ToImagePath(data.nameCardNameImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_NAME_CARDNAME, Code.ToString());
					}
					return nameCardNameImagePath;
				}
			}
			public DownloadPath BestArtistImagePath{
				get{
					if(bestArtistImagePath == null){
						bestArtistImagePath = AssetPathControl.ToImagePath(data.bestArtistImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_BEST_ARTIST, Code.ToString());
					}
					return bestArtistImagePath;
				}
			}
			public DownloadPath TutorialArtistImagePath{
				get{
					if(tutorialArtistImagePath == null){
						tutorialArtistImagePath = AssetPathControl.ToImagePath(data.tutorialArtistImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_TUTORIAL, Code.ToString());
					}
					return tutorialArtistImagePath;
				}
			}
			public DownloadPath IngameArtistPath{
				get{
					if(ingameArtistPath == null){
						ingameArtistPath = AssetPathControl.ToImagePath(data.ingameArtistImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_INGAME, Code.ToString());
					}
					return ingameArtistPath;
				}
			}
			public DownloadPath LobbyWeeklyArtistPath{
				get{
					if(lobbyWeeklyArtistPath == null){
						lobbyWeeklyArtistPath = AssetPathControl.ToImagePath(data.lobbyWeeklyArtistImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_LOBBY_WEEKLY, Code.ToString());
					}
					return lobbyWeeklyArtistPath;
				}
			}
		}
	}
}
