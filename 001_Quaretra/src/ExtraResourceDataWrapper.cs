using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
	/// <summary>
	/// Static catalog of extra images (reward icons, banners, the auto sync picture) that other
	/// tables refer to by code. Map is null until Open and after Close.
	/// </summary>
	public class ExtraResourceDataWrapper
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

			Map = new Dictionary<short, Data>(Storage<short, ExtraResourceData>.Count);
			LinkedListNode<KeyValuePair<short, ExtraResourceData>> current = Storage<short, ExtraResourceData>.First;
			while (current != null)
			{
				KeyValuePair<short, ExtraResourceData> pair = current.Value;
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

		/// <summary>
		/// Null when the wrapper is not open or the code is unknown.
		/// </summary>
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

		public static Data GetData(ExtraResourceCodes code)
		{
			return GetData((short)code);
		}

		#endregion


		#region Class Data
		public class Data
		{
			private ExtraResourceData data;

			/// <summary>
			/// Queues the image for download once, at construction.
			/// </summary>
			public Data(ExtraResourceData data)
			{
				this.data = data;

				AssetControl.AddDownloadPath(this.DownloadPath);
			}

			public short Code { get { return data.code; } }

			public DownloadPath DownloadPath
			{
				get
				{
					if (this.downloadPath == null)
					{
						this.downloadPath = AssetPathControl.ToImagePath(data.url, AssetPathControl.PATH_FOLDER_IMAGE_ICON, this.Code.ToString());
					}

					return this.downloadPath;
				}
			}
			private DownloadPath downloadPath;
		}
		#endregion
	}
}
