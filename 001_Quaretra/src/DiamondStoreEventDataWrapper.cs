using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
	/// <summary>
	/// Static catalog of diamond store events: each one changes the look of a diamond pack for a
	/// time and may be limited to a number of purchases. Open it before DiamondStoreDataWrapper,
	/// which links its packs to these events. Map is null until Open and after Close.
	/// </summary>
	public class DiamondStoreEventDataWrapper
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

			Map = new Dictionary<short, Data>(Storage<short, DiamondStoreEventData>.Count);
			LinkedListNode<KeyValuePair<short, DiamondStoreEventData>> current = Storage<short, DiamondStoreEventData>.First;
			while (current != null)
			{
				KeyValuePair<short, DiamondStoreEventData> pair = current.Value;
				current = current.Next;

				Map.Add(pair.Key, new Data(pair.Value));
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

		/// <summary>
		/// The events of the diamond pack diamondCode, in table order; empty, never null, when
		/// there are none or the wrapper is not open.
		/// </summary>
		public static Data[] FindWithDiamondCode(short diamondCode)
		{
			List<Data> list = new List<Data>();
			if (IsOpened)
			{
				var enumerator = Map.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var data = enumerator.Current.Value;
					if (data.DiamondStoreCode == diamondCode)
					{
						list.Add(data);
					}
				}
			}
			return list.ToArray();
		}

		#endregion


		#region Class Data
		public class Data
		{
			private DiamondStoreEventData data;

			/// <summary>
			/// Queues the locale image for download once, at construction.
			/// </summary>
			public Data(DiamondStoreEventData data)
			{
				this.data = data;

				AssetControl.AddDownloadPath(this.ProductImagePath);
			}

			public short Code { get { return data.code; } }
			public short DiamondStoreCode { get { return data.diamondStoreCode; } }
			public Term DisplayTerm { get { return data.ToTerm(0, 0); } }
			/// <summary>
			/// The most purchases the event allows; 0 or less for no limit.
			/// </summary>
			public short BuyCount { get { return data.buyCount; } }

			/// <summary>
			/// Purchases made during the event, as the server last reported plus those made since.
			/// </summary>
			public int PaymentCount { get; set; }

			public DownloadPath ProductImagePath
			{
				get
				{
					if (LocaleControl.LanguageBuiltInType == Language.Korean)
					{
						if (this.productImagePathKR == null)
						{
							this.productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND_EVENT, this.Code.ToString(), "_kr");
						}

						return this.productImagePathKR;
					}
					else
					{
						if (this.productImagePathUS == null)
						{
							this.productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND_EVENT, this.Code.ToString(), "_us");
						}

						return this.productImagePathUS;
					}
				}
			}
			private DownloadPath productImagePathKR;
			private DownloadPath productImagePathUS;

			/// <summary>
			/// The event applies while its term contains now and its purchase limit is not
			/// reached.
			/// </summary>
			public bool IsValid(DateTime now)
			{
				return this.DisplayTerm.Contains(now) && (this.BuyCount <= 0 || this.PaymentCount < this.BuyCount);
			}
		}
		#endregion
	}
}
