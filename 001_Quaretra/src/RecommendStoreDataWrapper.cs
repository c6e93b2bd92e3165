/*
 * Builds a static, in-memory catalog of recommended store products from the storage linked list,
 * and keeps it split into a visible list and a hidden list by the current time. Open must run
 * first. It rebuilds Map, fills DisplayList and HideList through UpdateDisplayList, then starts
 * LoadAsync, which compares displayed prices with those cached at STORE_CACHE_PATH to set new
 * marks. SaveAsync writes the displayed prices back to that cache. Close nulls all three
 * collections, after which the methods that check IsOpened return null or do nothing.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Async;
using Ext.Debugging;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Quaretra
{
	public class RecommendStoreDataWrapper
	{
		#region Static Properties

		/// <summary>
		/// Only true between Open and Close; while false, Map, DisplayList and HideList are null.
		/// </summary>
		public static bool IsOpened { get; private set; }

		private static bool isNewMark = false;

		/// <summary>
		/// Every assignment broadcasts "com.quaretra.update.mark" with "Store", even when the value
		/// does not change, so listeners refresh on each write.
		/// </summary>
		public static bool IsNewMark
		{
			get { return isNewMark; }
			set
			{
				isNewMark = value;
				Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", "Store");
			}
		}

		/// <summary>
		/// Keyed by the storage key rather than by Data.Code, and rebuilt only by Open.
		/// </summary>
		public static Dictionary<short, Data> Map { get; private set; }

		public static List<Data> DisplayList { get; private set; }
		/// <summary>
		/// Holds the items whose display term did not contain the time of the last
		/// UpdateDisplayList; IsUpdateDisplayList polls it.
		/// </summary>
		public static List<Data> HideList { get; private set; }

		#endregion


		#region Static Methods

		public static void Open()
		{
			// Clearing first makes a second Open rebuild everything from storage instead of adding
			// to old collections.
			Close();

			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short, RecommendStoreData>.Count);
			LinkedListNode<KeyValuePair<short, RecommendStoreData>> current = Storage<short, RecommendStoreData>.First;
			while (current != null)
			{
				KeyValuePair<short, RecommendStoreData> pair = current.Value;
				// Next is read before the Data is built, so the walk moves on even though the
				// constructor runs asset and JSON work.
				current = current.Next;

				var data = new Data(pair.Value);

				// Cash items are kept only when their TargetDevice equals
				// VersionControl.TargetDevice; non-cash items are kept for every device.
				if (data.IsPayCash)
				{
					if (data.TargetDevice == VersionControl.TargetDevice)
					{
						// Dictionary.Add throws on a duplicate key, which would stop Open part way
						// with IsOpened already true.
						Map.Add(pair.Key, data);
					}
				}
				else
				{
					Map.Add(pair.Key, data);
				}
			}

			// Must run before LoadAsync, because the load callback walks DisplayList.
			UpdateDisplayList();
			LoadAsync();
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;

				Map = null;
				DisplayList = null;
				HideList = null;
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

		/// <summary>
		/// Linear scan that returns the first item whose ProductGroup equals code. Dictionary
		/// enumeration order is not specified, so when several items share a group, which one comes
		/// back is not defined.
		/// </summary>
		public static Data GetDataWithGroup(short code)
		{
			if (IsOpened)
			{
				var enumerator = Map.GetEnumerator();
				
				while (enumerator.MoveNext())
				{
					try
					{
						var data = enumerator.Current.Value;
						if (data == null) continue; // Condition continue

						if (data.ProductGroup == code)
						{
							return data;
						}
					}
					catch (Exception e)
					{
						DebugX.LogWarning(e);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Each item whose IsDisplayed throws is logged and lands in neither list.
		/// </summary>
		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				if (DisplayList == null) { DisplayList = new List<Data>(); }
				if (HideList == null) { HideList = new List<Data>(); }

				DisplayList.Clear();
				HideList.Clear();

				// Read once, so every item is judged against the same instant.
				DateTime now = TimeControl.CurrentTime;

				var enumerator = Map.GetEnumerator();
				
				while (enumerator.MoveNext())
				{
					try
					{
						var data = enumerator.Current.Value;
						if (data.IsDisplayed(now))
						{
							DisplayList.Add(data);
						}
						else
						{
							HideList.Add(data);
						}
					}
					catch (Exception e)
					{
						DebugX.LogWarning(e);
					}
				}

				// Ascending by Index, for example Index 3, 1, 2 becomes 1, 2, 3. List.Sort is not
				// stable, so items with equal Index have no fixed order. HideList is left
				// unsorted.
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
		/// <summary>
		/// True as soon as any hidden item has entered its term, telling the caller that
		/// UpdateDisplayList would change the lists. Displayed items that have expired are not
		/// checked. Returns false before Open because HideList is null.
		/// </summary>
		public static bool IsUpdateDisplayList()
		{
			if (HideList != null)
			{
				DateTime now = TimeControl.CurrentTime;

				for (var i = 0; i < HideList.Count; i++)
				{
					Data data = HideList[i];
					if (data.IsDisplayed(now))
					{
						return true;
					}
				}
			}

			return false;
		}
		public static void CheckNewMark()
		{
			UpdateDisplayList();
			LoadAsync();
		}
        /// <summary>
        /// Clears every item flag and then the global flag, which broadcasts once. Does nothing
        /// when closed.
        /// </summary>
        public static void HideNewMark()
        {
            if (IsOpened)
            {
                var enumerator = Map.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    var data = enumerator.Current.Value;
                    if (data == null) continue; // Condition continue
                    data.IsNewMark = false;
                }
                IsNewMark = false;
            }
        }

        /// <summary>
        /// Call only after Open, since Map is read without the IsOpened check. Codes follow
        /// dictionary enumeration order.
        /// </summary>
        public static List<short> getmember()
        {
            var enumerator = Map.GetEnumerator();
            List<short> arr = new List<short>();
            while (enumerator.MoveNext())
            {
                try
                {
                    var data = enumerator.Current.Value;
                    if (data.IsMembership)
                    {
                        arr.Add(data.Code);
                    }
                }
                catch (Exception e)
                {
                    DebugX.LogWarning(e);
                }
            }

            return arr;
        }
		/// <summary>
		/// Snapshots Code to Price for the displayed items. The CancellableSignal reports cancelled
		/// once IsOpened turns false.
		/// </summary>
		public static void SaveAsync(Action callback = null)
		{
			var map = new Dictionary<short, double>();

			for (int i = 0; i < DisplayList.Count; i++)
			{
				var data = DisplayList[i];
				if (data == null) continue; // Condition continue
				
				map.Add(data.Code, data.Price);
			}

			CoroutineTaskManager.AddTask(FileControl.OnSaveTask(new CancellableSignal(() => !IsOpened, null, 1),
				AssetPathControl.STORE_CACHE_PATH, map, callback));
		}

		/// <summary>
		/// An item is flagged new when there is no cache (map null), its code is missing from the
		/// cache, or its price differs from the cached one. For example, with cache {5: 1.99}, item
		/// 5 priced 2.99 and item 7 are both flagged. Flags are only set here, never cleared;
		/// HideNewMark clears them.
		/// </summary>
		public static void LoadAsync(Action callback = null)
		{
			CoroutineTaskManager.AddTask(FileControl.OnLoadTask<Dictionary<short, double>>(new CancellableSignal(() => !IsOpened, null, 1),
				AssetPathControl.STORE_CACHE_PATH, delegate(Dictionary<short, double> map)
				{
					bool isNewMark = false;

					for (int i = 0; i < DisplayList.Count; i++)
					{
						var data = DisplayList[i];
						if (data == null) continue; // Condition continue
						
						if (map != null)
						{
							double price = 0.0d;

							if (map.TryGetValue(data.Code, out price))
							{
								if (data.Price != price)
								{
									isNewMark = true;
									data.IsNewMark = true;
								}
							}
							else
							{
								isNewMark = true;
								data.IsNewMark = true;
							}
						}
						else
						{
							isNewMark = true;
							data.IsNewMark = true;
						}

						// Assigned inside the loop, so it broadcasts once per displayed item. With
						// an empty DisplayList the global flag keeps its earlier value.
						IsNewMark = isNewMark;
					}

					if (callback != null)
					{
						callback();
					}
				}));
		}

		#endregion


		#region Class Data
		/// <summary>
		/// Wraps one RecommendStoreData record. Most properties read the record on each access.
		/// </summary>
		public class Data
		{
			private RecommendStoreData data;

			public Data(RecommendStoreData data)
			{
				this.data = data;

				PaymentType = AssetControl.GetItemCategory(this.data.paymentType);

				// Both getters run here with the language current at construction, so only that
				// language's paths are cached and registered for download.
				AssetControl.AddDownloadPath(this.ProductImagePath);
				AssetControl.AddDownloadPath(this.ProductSmallImagePath);

				// PackageItems stays null when the array is empty or the result is null; it is
				// created only when at least one entry exists.
				var temp = JsonConvert.DeserializeObject<JArray>(this.data.packageItem);
				if (temp != null)
				{
					if (0 < temp.Count)
					{
						this.PackageItems = new List<PackageItem>();
					}

					for (int i = 0; i < temp.Count; i++)
					{
						JToken item = temp[i];

						PackageItem tempItem = new PackageItem(item);
						this.PackageItems.Add(tempItem);
					}
				}
			}

			public short Code { get { return data.code; } }
			public Term DisplayTerm { get { return data.ToTerm(0, 0); } }
			public int Index { get { return data.index; } }
			public short ProductGroup { get { return data.productGroup; } }
			public string ProductName { get { return LocaleControl.GetString(data.productName); } }
			public string Description { get { return AssetControl.GetReplacedLocaleData(data.description); } }
			public ItemCategory PaymentType { get; private set; }
			public short BuyCount { get { return data.buyCount; } }
			public short TagIcon { get { return data.tagIcon; } }
			public double Price { get { return data.price; } }
			public string CurrencyCode { get { return data.currencyCode; } }
			public string AnalyticsData { get { return data.analyticsData; } }
			public double AnalyticsPrice { get { return data.analyticsPrice; } }
			public int Quantity { get { return data.quantity; } }
			public int BonusQuantity { get { return data.bonusQuantity; } }
			public Device TargetDevice { get { return data.targetDevice; } }
			public bool IsPayCash { get { return data.isPayCash; } }
			public bool IsMembership { get { return data.isMembership; } }
			public string Sku { get { return data.sku; } }
			public ItemSellType SellType { get { return data.sellType; } }
			/// <summary>
			/// A null totalStock reads as 0.
			/// </summary>
			public long TotalStock { get { return (data.totalStock != null) ? (long)data.totalStock : 0; } }

			/// <summary>
			/// Built lazily and cached per language. Korean uses the "_kr_l" suffix; any other
			/// language uses "_us_l".
			/// </summary>
			public DownloadPath ProductImagePath
			{
				get
				{
					if (LocaleControl.LanguageBuiltInType == Language.Korean)
					{
						if (this.productImagePathKR == null)
						{
							this.productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND, this.Code.ToString(), "_kr_l");
						}

						return this.productImagePathKR;
					}
					else
					{
						if (this.productImagePathUS == null)
						{
							this.productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND, this.Code.ToString(), "_us_l");
						}

						return this.productImagePathUS;
					}
				}
			}
			private DownloadPath productImagePathKR;
			private DownloadPath productImagePathUS;

			/// <summary>
			/// Same scheme as ProductImagePath, with the "_kr_s" and "_us_s" suffixes.
			/// </summary>
			public DownloadPath ProductSmallImagePath
			{
				get
				{
					if (LocaleControl.LanguageBuiltInType == Language.Korean)
					{
						if (this.productSmallImagePathKR == null)
						{
							this.productSmallImagePathKR = AssetPathControl.ToImagePath(data.productSmallImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND, this.Code.ToString(), "_kr_s");
						}

						return this.productSmallImagePathKR;
					}
					else
					{
						if (this.productSmallImagePathUS == null)
						{
							this.productSmallImagePathUS = AssetPathControl.ToImagePath(data.productSmallImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND, this.Code.ToString(), "_us_s");
						}

						return this.productSmallImagePathUS;
					}
				}
			}

			private DownloadPath productSmallImagePathKR;
			private DownloadPath productSmallImagePathUS;
			/// <summary>
			/// True whenever the term has an end other than DateTime.MaxValue.
			/// </summary>
			public bool IsTimeLimit
			{
				get
				{
					if(this.DisplayTerm.EndAt != DateTime.MaxValue)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			public bool IsNewMark { get; set; }
			public List<PackageItem> PackageItems { get; private set; }

			public bool IsDisplayed(DateTime now)
			{
				return this.DisplayTerm.Contains(now);
			}
		}
		#endregion
	}
}
