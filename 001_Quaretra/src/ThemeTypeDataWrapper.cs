/*
 * Wraps each stored ThemeTypeData in a static map keyed by its Storage key. While the map is
 * built, five grade image download paths per theme type are registered with AssetControl. Open,
 * Close and GetData follow the same rebuild, drop and lookup pattern, and GetData returns null
 * when the map is closed or the code is not found. Image paths are built once per Data object and
 * then reused.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D.Cdn;

namespace Quaretra {
	// 테마 종류 정보 래퍼
	public class ThemeTypeDataWrapper {
		public class Data {
			private ThemeTypeData data;
			public Data(ThemeTypeData data) {
				this.data = data;

				// The constructor calls GetImagePath, so the path list is built here during Open
				// rather than later. The data field must be assigned first because the paths read
				// from it.
				AssetControl.AddDownloadPath(GetImagePath(CardGrade.C));
				AssetControl.AddDownloadPath(GetImagePath(CardGrade.B));
				AssetControl.AddDownloadPath(GetImagePath(CardGrade.A));
				AssetControl.AddDownloadPath(GetImagePath(CardGrade.S));
				AssetControl.AddDownloadPath(GetImagePath(CardGrade.R));
			}

			public short Code {
				get { return data.code; }
			}

			private List<WWWFile.DownloadPath> imagePathList = null;
			public WWWFile.DownloadPath GetImagePath(CardGrade grade) {
				if(null == imagePathList) {
					imagePathList = new List<WWWFile.DownloadPath>();
					// The grade's numeric value is used as the list index, so this C, B, A, S, R
					// order decides which path each CardGrade value maps to.
					imagePathList.Add(AssetPathControl.ToImagePath(data.gradeC, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_c"));
					imagePathList.Add(AssetPathControl.ToImagePath(data.gradeB, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_b"));
					imagePathList.Add(AssetPathControl.ToImagePath(data.gradeA, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_a"));
					imagePathList.Add(AssetPathControl.ToImagePath(data.gradeS, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_s"));
					imagePathList.Add(AssetPathControl.ToImagePath(data.gradeR, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_r"));
				}

				int index = (int)grade;
				// Any grade value outside 0 to 4 yields null instead of throwing.
				if(index < 0 || imagePathList.Count <= index) {
					return null;
				}
				return imagePathList[index];
			}
		}

		public static bool IsOpened { get; private set; }
		public static Dictionary<short, ThemeTypeDataWrapper.Data> Map { get; private set; }

		// 열기
		public static void Open() {
			Close();

			IsOpened = true;

			ThemeTypeDataWrapper.Map = new Dictionary<short, ThemeTypeDataWrapper.Data>(Storage<short, ThemeTypeData>.Count);
			for(var node = Storage<short, ThemeTypeData>.First; null != node; ) {
				var pair = node.Value;
				node = node.Next;

				ThemeTypeDataWrapper.Data data = new ThemeTypeDataWrapper.Data(pair.Value);
				ThemeTypeDataWrapper.Map.Add(pair.Key, data);
			}
		}

		// 닫기
		public static void Close() {
			if(!IsOpened) {
				return;
			}
			IsOpened = false;

			ThemeTypeDataWrapper.Map = null;
		}

		// 테마 종류 정보 가져오기
		public static ThemeTypeDataWrapper.Data GetData(short code) {
			if(!IsOpened) {
				return null;
			}

			ThemeTypeDataWrapper.Data data = null;
			if(ThemeTypeDataWrapper.Map.TryGetValue(code, out data)) {
				return data;
			}
			return null;
		}
	}
}
