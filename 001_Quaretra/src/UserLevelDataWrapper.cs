/*
 * Wraps stored UserLevelData records as level entries keyed by their Storage key. In the same
 * pass, it groups levels by star type into ranges that hold the lowest and highest level seen.
 * GetData finds a level directly, GetDataWithAccrueExp scans for the first entry whose accumulated
 * plus own experience covers a total, and GetRange finds a star type's range. Every lookup returns
 * null while the wrapper is closed; Open rebuilds everything and Close drops it.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D.Cdn;

namespace Quaretra {
	// 유저 레벨 정보 래퍼
	public class UserLevelDataWrapper {
		public class Data : Product {
			private UserLevelData data;
			public Data(UserLevelData data) : base(data) {
				this.data = data;

				// The payment category is resolved once at construction, not on each read.
				PaymentType = AssetControl.GetItemCategory(this.data.missionPaymentType);
			}

			public short Level {
				get { return data.code; }
			}

			public int Exp {
				get { return data.exp; }
			}

			public int AccrueExp {
				get { return data.expAccrue; }
			}

			public short HeadphoneMax {
				get { return data.headphoneMax; }
			}

			public short InventoryMax {
				get { return data.inventoryMax; }
			}

			public short ScheduleMax {
				get { return data.scheduleMax; }
			}

			public ItemCategory PaymentType { get; private set; }

			public int Price {
				get { return data.missionPrice; }
			}

			public short StarType {
				get { return data.starType; }
			}

			public string Title {
				get { return LocaleControl.GetString(data.titleLocale); }
			}

			/** 보상 아이콘 경로 */
			public WWWFile.DownloadPath RewardIconPath {
				get {
					// The icon is looked up through the extra-resource table on every read of this
					// property; a missing entry gives null.
					ExtraResourceDataWrapper.Data extraResource = ExtraResourceDataWrapper.GetData(data.rewardIcon);
					if(null != extraResource) {
						return extraResource.DownloadPath;
					}
					return null;
				}
			}

			/// <summary>
			/// 미션 정보를 가져온다
			/// </summary>
			/// <param name="index">인덱스</param>
			/// <returns>미션 정보</returns>
			public MissionDataWrapper.Data GetMissionData(int index) {
				// Only indexes 0 to 2 map to the three mission slots; any other index returns
				// null.
				switch(index) {
				case 0: return MissionDataWrapper.GetData(data.mission1);
				case 1: return MissionDataWrapper.GetData(data.mission2);
				case 2: return MissionDataWrapper.GetData(data.mission3);
				}

				return null;
			}

			/// <summary>
			/// 미션 설명을 가져온다
			/// </summary>
			/// <param name="index">인덱스</param>
			/// <returns>미션 설명</returns>
			public string GetMissionDescription(int index) {
				// An out-of-range index yields an empty string rather than null.
				switch(index) {
				case 0: return LocaleControl.GetString(data.missionName1);
				case 1: return LocaleControl.GetString(data.missionName2);
				case 2: return LocaleControl.GetString(data.missionName3);
				}

				return string.Empty;
			}

			/// <summary>
			/// 미션 값을 가져온다
			/// </summary>
			/// <param name="index">인덱스</param>
			/// <returns>미션 값</returns>
			public long GetMissionValue(int index) {
				// An out-of-range index yields 0, which cannot be told apart from a slot whose
				// value is 0.
				switch(index) {
				case 0: return data.missionValue1;
				case 1: return data.missionValue2;
				case 2: return data.missionValue3;
				}

				return 0;
			}
		}

		/// <summary>
		/// Starts with Min and Max both set to the first level seen; Open widens them as more
		/// levels with the same star type arrive.
		/// </summary>
		public class Range {
			public Range(short starType, short level) {
				StarType = starType;
				Min = level;
				Max = level;
			}

			public short StarType { get; private set; }
			public short Min { get; set; }
			public short Max { get; set; }
		}

		public static bool IsOpened { get; private set; }
		public static Dictionary<short, UserLevelDataWrapper.Data> Map { get; private set; }
		public static List<UserLevelDataWrapper.Range> RangeList { get; private set; }

		// 열기
		public static void Open() {
			Close();

			IsOpened = true;

			UserLevelDataWrapper.Map = new Dictionary<short, UserLevelDataWrapper.Data>();
			UserLevelDataWrapper.RangeList = new List<UserLevelDataWrapper.Range>();

			for(var node = Storage<short, UserLevelData>.First; null != node; ) {
				var pair = node.Value;
				node = node.Next;

				UserLevelDataWrapper.Data data = new UserLevelDataWrapper.Data(pair.Value);

				// 이미 동일한 종류 스타 타입 있는지 확인
				UserLevelDataWrapper.Range range = UserLevelDataWrapper.GetRange(data.StarType);
				// Example: levels 5, 3 and 8 of one star type produce a range of 3 to 8. Level 5
				// creates the range 5 to 5, level 3 lowers Min, and level 8 raises Max.
				if(null != range) {
					range.Min = data.Level < range.Min ? data.Level : range.Min;
					range.Max = data.Level > range.Max ? data.Level : range.Max;
				}
				else {
					// 없으면 추가
					UserLevelDataWrapper.RangeList.Add(new UserLevelDataWrapper.Range(data.StarType, data.Level));
				}

				UserLevelDataWrapper.Map.Add(pair.Key, data);
			}

			// 정렬
			UserLevelDataWrapper.RangeList.Sort((UserLevelDataWrapper.Range l, UserLevelDataWrapper.Range r) => {
				return l.StarType < r.StarType ? -1 : l.StarType > r.StarType ? 1 : 0;
			});
		}

		// 닫기
		public static void Close() {
			if(!IsOpened) {
				return;
			}
			IsOpened = false;

			UserLevelDataWrapper.Map = null;
			UserLevelDataWrapper.RangeList = null;
		}

		// 유저 레벨 정보 가져오기
		public static UserLevelDataWrapper.Data GetData(short level) {
			if(!IsOpened) {
				return null;
			}

			UserLevelDataWrapper.Data data = null;
			if(UserLevelDataWrapper.Map.TryGetValue(level, out data)) {
				return data;
			}
			return null;
		}

		// 레벨에 대한 누적 경험치로 유저 레벨 정보 가져오기
		public static UserLevelDataWrapper.Data GetDataWithAccrueExp(int accrueExp, bool canAdvancement) {
			if(!IsOpened) {
				return null;
			}

			// The scan follows Dictionary enumeration order, which is not guaranteed to be sorted
			// by level; the first entry that matches is returned.
			using(var it = UserLevelDataWrapper.Map.GetEnumerator()) {
				while(it.MoveNext()) {
					UserLevelDataWrapper.Data data = it.Current.Value;

					// Entries with zero Exp, or any entry when canAdvancement is true, accept a
					// total equal to AccrueExp + Exp; otherwise the total must be strictly below
					// it. Example: with AccrueExp 100 and Exp 50, a total of 150 matches only
					// under the inclusive test.
					if(0 == data.Exp || canAdvancement) {
						if(accrueExp <= (data.AccrueExp + data.Exp)) {
							return data;
						}
					}
					else {
						if(accrueExp < (data.AccrueExp + data.Exp)) {
							return data;
						}
					}
				}
			}

			// Reached when no entry's threshold covers accrueExp.
			return null;
		}

		// 스타 타입으로 유저 레벨 정보 가져오기
		public static UserLevelDataWrapper.Range GetRange(short starType) {
			if(!IsOpened) {
				return null;
			}

			// Open calls this while RangeList is still being built; that works because IsOpened is
			// already true by then.
			for(int i = 0; i < UserLevelDataWrapper.RangeList.Count; ++i) {
				UserLevelDataWrapper.Range range = UserLevelDataWrapper.RangeList[i];
				if(range.StarType == starType) {
					return range;
				}
			}
			return null;
		}
	}
}
