/*
 * Builds the headphone store catalog from the HeadphoneStoreData table. Open wraps each stored row
 * in a Data keyed by its code, which also queues that row's store image for download, and then
 * filters the shown list. UpdateDisplayList can be called again later to refilter against the
 * current time without rebuilding Map. Map, DisplayList and IsOpened are shared static state:
 * UpdateDisplayList does nothing before Open, and Close drops both collections.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using static Ext.Unity3D.Cdn.WWWFile;


namespace Quaretra
{
	/// <summary>
	/// Static catalog of headphone bundles bought with game money; Map and DisplayList are null
	/// until Open and after Close.
	/// </summary>
	public class HeadphoneStoreDataWrapper
	{
		#region Static Properties

		public static bool IsOpened { get; private set; }


		public static Dictionary<short, Data> Map { get; private set; }

		public static List<Data> DisplayList { get; private set; }

		#endregion


		#region Static Methods

		public static void Open()
		{
			// Reset first so reopening rebuilds from the table instead of duplicating keys in Map.
			Close();

			IsOpened = true;

			// Capacity is the table's row count; Map.Add throws if two rows share a key.
			Map = new Dictionary<short, Data>(Storage<short, HeadphoneStoreData>.Count);
			LinkedListNode<KeyValuePair<short, HeadphoneStoreData>> current = Storage<short, HeadphoneStoreData>.First;
			while (current != null)
			{
				KeyValuePair<short, HeadphoneStoreData> pair = current.Value;
				current = current.Next;

				var data = new Data(pair.Value);

				Map.Add(pair.Key, data);
			}

			UpdateDisplayList();
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;

				Map = null;
				DisplayList = null;
			}
		}

		/// <summary>
		/// Keeps only bundles whose display term contains the current time, ordered by Index
		/// ascending.
		/// </summary>
		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				// The list is reused across calls; it is null only right after Open, because
				// Open's Close cleared it.
				if (DisplayList == null) { DisplayList = new List<Data>(); }

				DisplayList.Clear();

				DateTime now = TimeControl.CurrentTime;

				var enumerator = Map.GetEnumerator();
				
				while (enumerator.MoveNext())
				{
					// A row that throws while its term is checked is logged and left out, so one
					// bad row does not empty the list.
					try
					{
						var data = enumerator.Current.Value;
						if (data.IsDisplayed(now))
						{
							DisplayList.Add(data);
						}
					}
					catch (Exception e)
					{
						DebugX.LogWarning(e);
					}
				}

				// List.Sort is not stable, so bundles with equal Index may come out in any order.
				DisplayList.Sort(delegate(Data l, Data r)
				{
					if (l.Index < r.Index)
					{
						return -1;
					}
					else if (l.Index > r.Index)
					{
						return 1;
					}

					return 0;
				});
			}
		}

		#endregion


		#region Class Data
		public class Data
		{
			private HeadphoneStoreData data;

			/// <summary>
			/// Queues the locale image for download once, at construction.
			/// </summary>
			public Data(HeadphoneStoreData data)
			{
				this.data = data;

				// Reading ProductImagePath here queues only the image of the language active at
				// construction.
				AssetControl.AddDownloadPath(this.ProductImagePath);
			}

			public short Code { get { return data.code; } }
			public Term DisplayTerm { get { return data.ToTerm(5, -5); } }
			public int Index { get { return data.index; } }
			public int Price { get { return data.price; } }
			public short TagIcon { get { return data.tagIcon; } }
			public short EffectIndex { get { return data.effect; } }
			public string EventCode { get { return data.eventCode; } }
			public string AnalyticsData { get { return data.analyticsData; } }

			public DownloadPath ProductImagePath
			{
				get
				{
					// Each language's path is built on first read and then cached, so switching
					// language builds the other path once and keeps the first.
					if (LocaleControl.LanguageBuiltInType == Language.Korean)
					{
						if (this.productImagePathKR == null)
						{
							this.productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_HEADPHONE, this.Code.ToString(), "_kr");
						}

						return this.productImagePathKR;
					}
					else
					{
						if (this.productImagePathUS == null)
						{
							this.productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_HEADPHONE, this.Code.ToString(), "_us");
						}

						return this.productImagePathUS;
					}
				}
			}
			private DownloadPath productImagePathKR;
			private DownloadPath productImagePathUS;

			public bool IsDisplayed(DateTime now)
			{
				// DisplayTerm is rebuilt from the row on each call, so nothing stale is cached
				// between checks.
				return this.DisplayTerm.Contains(now);
			}
		}
		#endregion
	}
}
