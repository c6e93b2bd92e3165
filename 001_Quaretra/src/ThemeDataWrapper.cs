/*
 * Builds a static lookup from the Storage key to a read-only view over each stored ThemeData
 * record. Open rebuilds the map from Storage every time and Close drops it. GetData returns null
 * whenever the map is closed or the code is missing.
 */
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Quaretra {
	// 테마 정보 래퍼
	public sealed class ThemeDataWrapper {
		public class Data : IComparable<Data> {
			private ThemeData data;
			public Data(ThemeData data) {
				this.data = data;
			}

			public short Code {
				get { return data.code; }
			}

			public short Index {
				get { return data.index; }
			}

			public string Name {
				get { return LocaleControl.GetString(data.localeName); }
			}

			public string AnalyticsData {
				get { return data.analyticsData; }
			}

			public int CompareTo(Data other) {
				if(null == other) {
					return 1;
				}

				// Subtracting two shorts is done in int, so it cannot overflow. For example, 3 - 7
				// = -4, so code 3 sorts before code 7.
				return Code - other.Code;
			}
		}

		public static bool IsOpened { get; private set; }
		public static Dictionary<short, ThemeDataWrapper.Data> Map { get; private set; }

		// 열기
		public static void Open() {
			Close();

			IsOpened = true;

			ThemeDataWrapper.Map = new Dictionary<short, ThemeDataWrapper.Data>(Storage<short, ThemeData>.Count);
			// The next node is fetched before the body runs. A repeated key would make Map.Add
			// throw ArgumentException.
			for(LinkedListNode<KeyValuePair<short, ThemeData>> node = Storage<short, ThemeData>.First; null != node; ) {
				KeyValuePair<short, ThemeData> pair = node.Value;
				node = node.Next;

				ThemeDataWrapper.Data data = new ThemeDataWrapper.Data(pair.Value);
				ThemeDataWrapper.Map.Add(pair.Key, data);
			}
		}

		// 닫기
		public static void Close() {
			if(!IsOpened) {
				return;
			}
			IsOpened = false;

			ThemeDataWrapper.Map = null;
		}

		// 테마 정보 가져오기
		public static ThemeDataWrapper.Data GetData(short code) {
			if(!IsOpened) {
				return null;
			}

			ThemeDataWrapper.Data data = null;
			if(ThemeDataWrapper.Map.TryGetValue(code, out data)) {
				return data;
			}
			return null;
		}
	}
}
