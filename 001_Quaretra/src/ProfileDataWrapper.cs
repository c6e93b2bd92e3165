/*
 * Loads ProfileData records from storage into a static long-keyed cache, plus a separate map and
 * list of tutorial entries with Code below 7. UpdateDisplayList fills DisplayList with every
 * profile for a negative code, or only those whose artist chart code matches, then sorts it by
 * Index; Open calls it with -1. Each Data resolves its artist, theme and payment category once and
 * queues its icon for download. Sale window and new-badge state are computed on each read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Quaretra.Network.Storage;
using Quaretra.Network.Model.Asset;

using Ext;
using Ext.Collection.AntiGC;


namespace Quaretra {
	public class ProfileDataWrapper {
		public static bool IsOpened { get; private set; }
		public static Dictionary<long, Data> Map { get; private set; }
		public static List<Data> DisplayList { get; private set; }
		
		public static Dictionary<long, Data> TutorialMap { get; private set; }
		public static List<Data> TutorialDisplayList { get; private set; }

		public static void Open() {
			Close();
			
			IsOpened = true;
			Map = new Dictionary<long, Data>(Storage<long, ProfileData>.Count);
			TutorialMap = new Dictionary<long, Data>();
			
			LinkedListNode<KeyValuePair<long, ProfileData>> node = Storage<long, ProfileData>.First;
			while(node != null) {
				KeyValuePair<long, ProfileData> pair = node.Value;
				node = node.Next;
				
				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
				
				// Codes below 7, including any negative code, count as tutorial entries and share
				// the same key in both maps.
				if (data.Code < 7) {
					TutorialMap.Add(pair.Key, data);
				}
			}
			
			UpdateDisplayList(-1);
		}

		public static void Close() {
			if(IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}
		
		public static Data GetData(long code) {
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
		/// Indexes DisplayList by position in the Index-sorted list, not by profile Code; a
		/// position outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public static Data GetDisplayData(short code) {
			if(IsOpened) {
				Data data = null;
				data = DisplayList[code];
				return data;
			}
			
			return null;
		}

		/// <summary>
		/// Rebuilds both display lists from Map in Dictionary order, skipping entries that throw.
		/// For example, code 3 keeps only profiles whose artist ChartCode is 3, while -1 keeps all.
		/// TutorialDisplayList is neither filtered by code nor sorted.
		/// </summary>
		public static void UpdateDisplayList(short code) {
			if(IsOpened) {
				if (DisplayList == null) {
					DisplayList = new List<Data>();
				}
                DisplayList.Clear();
				
				if (TutorialDisplayList == null) {
					TutorialDisplayList = new List<Data>();
				}
				TutorialDisplayList.Clear();
				
				DateTime now = TimeControl.CurrentTime;
				
				Dictionary<long, Data>.Enumerator e = Map.GetEnumerator();
				while(e.MoveNext()) {
					try {
						Data tmp = e.Current.Value;
						// A profile with no artist data is left out of the chart-filtered
						// display list.
						if (code < 0) {
							DisplayList.Add(tmp);
						} else if (tmp.artistData != null && code == tmp.artistData.ChartCode) {
							DisplayList.Add(tmp);
						}
						
						if (tmp.Code < 7) {
							TutorialDisplayList.Add(tmp);
						}
					}
					catch (Exception) {
					}
				}
				// Ascending by Index; List.Sort is not stable, so profiles with equal Index come
				// out in no fixed order.
				DisplayList.Sort((l, r) => {
					return l.Index < r.Index ? -1 : l.Index > r.Index ? 1 : 0;
				});
			}
		}
		
		public class Data : IComparable<Data> {
			private ProfileData data;

			/// <summary>
			/// Artist, theme and payment category are resolved once here and kept, not looked up
			/// again on access.
			/// </summary>
			public Data(ProfileData data) {
				this.data = data;
				
				artistData = ArtistDataWrapper.GetData(ArtistCode);
				ThemeData = ThemeDataWrapper.GetData(this.data.theme);
				// A missing paymentType gives ItemCategory.None.
				PaymentType = this.data.paymentType.HasValue ? AssetControl.GetItemCategory(this.data.paymentType.Value) : ItemCategory.None;
				
				AssetControl.AddDownloadPath (IconImagePath);
			}
			
			public long Code {
				get {
					return data.code64;
				}
			}
			
			public short UserLevel {
				get {
					return data.userLevel;
				}
			}
			
			public short AchievementCode {
				get {
					return data.achievementCode;
				}
			}
			
			public short AchievementLevel {
				get {
					return data.achievementLevel;
				}
			}
			
			public bool Sell {
				get {
					return data.sell;
				}
			}
			
			public bool NewBadge {
				get {
					return data.newBadge;
				}
			}
			
			public ItemCategory PaymentType {
				get;
				private set;
			}
			
			public int Price {
				get {
					return data.price;
				}
			}
			
			public short ArtistCode {
				get {
					return data.artist;
				}
			}
			
			public short Index {
				get {
					return data.index;
				}
			}
			
			public bool IsOnlyReward {
				get {
					return data.onlyReward;
				}
			}
			
			public string Desc {
				get {
					return LocaleControl.GetString(data.desc);
				}
			}
			
			public string Desc2 {
				get {
					return LocaleControl.GetString(data.desc2);
				}
			}
			
			public string Desc3 {
				get {
					return LocaleControl.GetString(data.desc3);
				}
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
			
			public ArtistDataWrapper.Data artistData {
				get;
				private set;
			}
			
			public ThemeDataWrapper.Data ThemeData {
				get;
				private set;
			}
			
			// 판매 기간 체크.
			public bool WithinPeriod {
				get {
					bool isSell = false;
					//종료일이 0일 경우 무기한 판매임.
					if (EndAt == 0) {
						isSell = true;
					} else {
						// Both bounds are strict: with a start of 1000 ms and an end of 5000 ms, a
						// time of 3000 ms gives 2000 and 2000, so true, while exactly 5000 ms
						// gives 0 at the end, so false.
						DateTime curDT = TimeControl.CurrentTime;
						DateTime stimeStartAt = StartAt.MsToDateTime();
						TimeSpan curToStartTime = curDT - stimeStartAt;
						double curToStartMsTime = curToStartTime.TotalMilliseconds;
						
						DateTime stimeEndAt = EndAt.MsToDateTime();
						TimeSpan endToCurTime = stimeEndAt - curDT;
						double endToCurTimeMsTime = endToCurTime.TotalMilliseconds;
								
						if(curToStartMsTime > 0 && endToCurTimeMsTime > 0) {
							isSell = true;
						}
					}
					
					return isSell;
				}
			}
			
			/// <summary>
			/// True only when the badge flag is set and the cached new mark for this code is not 1;
			/// the long code is cast to int for that lookup.
			/// </summary>
			public bool IsNew {
				get {
					if (NewBadge)
					{
					    if (ProfileControl.GetCacheNewMark((int)data.code64) == 1)
					    {
						    return false;
					    }
					    else
						    return true;
					}
					return false;
				}
			}
			
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath IconImagePath {
				get {
					if(iconImagePath == null) {
						iconImagePath = AssetPathControl.ToImagePath(data.profileImage, AssetPathControl.PATH_FOLDER_IMAGE_PROFILE, Code.ToString());
					}
					return iconImagePath;
				}
			}
			
			private Ext.Unity3D.Cdn.WWWFile.DownloadPath iconImagePath;
			
			/// <summary>
			/// Matches the DisplayList sort: Index ascending, with a null other first; two shorts
			/// subtract without overflow.
			/// </summary>
			public int CompareTo(Data other) {
				if (other == null) {
					return 1;
				}
				
				return Index - other.Index;
			}
		}
	}
}
