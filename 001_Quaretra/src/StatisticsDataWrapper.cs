/*
 * Loads statistics entries from storage into a static map keyed by storage key. It registers each
 * entry's header image for download, and GetData returns null when closed or when the code is
 * missing.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using UnityEngine;


namespace Quaretra
{
	public class StatisticsDataWrapper
	{
		#region Static Properties

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }


		#endregion


		#region Static Methods

		public static void Open()
		{
			Close();

			IsOpened = true;

			Map = new Dictionary<short, Data>();

			LinkedListNode<KeyValuePair<short, StatisticsData>> current = Storage<short, StatisticsData>.First;
			while (current != null)
			{
				KeyValuePair<short, StatisticsData> pair = current.Value;
				current = current.Next;

				var data = new Data(pair.Value);

				// A duplicate key makes Dictionary.Add throw and stops Open with IsOpened already
				// true.
				Map.Add(pair.Key, data);
			}
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;

				Map = null;
                
			}
		}

		public static Data GetData(short code)
		{
			if (IsOpened)
			{
				Data data = null;

				if (Map.TryGetValue(code, out data))
				{
					return data;
				}
			}

			return null;
		}
		#endregion


		#region Class Data

		public class Data
		{
			private Quaretra.Network.Model.Asset.StatisticsData data;

			public Data(Quaretra.Network.Model.Asset.StatisticsData data)
			{
				this.data = data;

				// Only the header path for the language current at construction is cached and
				// registered.
				AssetControl.AddDownloadPath(this.HeaderImagePath);
			}

			public short Code { get { return data.code; } }
			/// <summary>
			/// The image name comes from the title localized explicitly in Korean or English,
			/// whichever the current language selects, with the "_kr" or "_us" suffix. Each result
			/// is cached per language.
			/// </summary>
			public DownloadPath HeaderImagePath
			{
				get
				{
					if (LocaleControl.LanguageBuiltInType == Language.Korean)
					{
						if (this.headerImagePathKR == null)
						{
							this.headerImagePathKR = AssetPathControl.ToImagePath(LocaleControl.GetString(data.title, Language.Korean), AssetPathControl.PATH_FOLDER_IMAGE_STATISTICS_HEADER, this.Code.ToString(), "_kr");
						}

						return this.headerImagePathKR;
					}
					else
					{
						if (this.headerImagePathUS == null)
						{
							this.headerImagePathUS = AssetPathControl.ToImagePath(LocaleControl.GetString(data.title, Language.English), AssetPathControl.PATH_FOLDER_IMAGE_STATISTICS_HEADER, this.Code.ToString(), "_us");
						}

						return this.headerImagePathUS;
					}
				}
			}
			private DownloadPath headerImagePathKR;
			private DownloadPath headerImagePathUS;
		}
		#endregion
	}
}
