using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Debugging;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
	/// <summary>
	/// Static catalog of help entries. Entries are grouped into tabs by Group; DisplayList holds
	/// the entries of the group last passed to UpdateDisplayList, ordered by Index. Map and
	/// DisplayList are null until Open and after Close.
	/// </summary>
	public class HelpDataWrapper
	{
		#region Static Properties

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		public static List<Data> DisplayList { get; private set; }

		#endregion


		#region Static Methods

		public static void Open()
		{
			Close();

			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short, HelpData>.Count);
			LinkedListNode<KeyValuePair<short, HelpData>> current = Storage<short, HelpData>.First;
			while (current != null)
			{
				KeyValuePair<short, HelpData> pair = current.Value;
				current = current.Next;

				Map.Add(pair.Key, new Data(pair.Value));
			}

			DisplayList = new List<Data>();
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
		/// Fills DisplayList with the entries of group, ordered by Index ascending.
		/// </summary>
		public static void UpdateDisplayList(short group)
		{
			if (IsOpened)
			{
				DisplayList.Clear();

				var enumerator = Map.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var data = enumerator.Current.Value;
					if (data.Group == group)
					{
						DisplayList.Add(data);
					}
				}

				DisplayList.Sort(delegate(Data l, Data r)
				{
					return l.Index.CompareTo(r.Index);
				});
			}
		}

		#endregion


		#region Class Data
		public class Data
		{
			/// <summary>
			/// One page of an entry: an image and the locale code of its text.
			/// </summary>
			public class Content
			{
				public string image;
				public long description;
			}

			private HelpData data;

			public Data(HelpData data)
			{
				this.data = data;
			}

			public short Code { get { return data.code; } }
			public short Index { get { return data.index; } }
			public short Group { get { return data.group; } }
			public string GroupName { get { return LocaleControl.GetString(data.groupName); } }
			public string TabTitle { get { return LocaleControl.GetString(data.tabTitle); } }
			public string ContentTitle { get { return LocaleControl.GetString(data.contentTitle); } }

			public int ContentsCount { get { return ContentsList.Count; } }

			/// <summary>
			/// The pages of the current language. The contents are JSON arrays of
			/// {"image": url, "description": locale code}, one per language; an entry that cannot
			/// be read has no pages.
			/// </summary>
			public List<Content> ContentsList
			{
				get
				{
					bool isKorean = Language.Korean == LocaleControl.LanguageBuiltInType;
					if (isKorean != this.isKoreanContents || this.contentsList == null)
					{
						this.isKoreanContents = isKorean;
						this.contentsList = ParseContents(isKorean ? data.contentsKR : data.contentsUS);
						this.contentsImagePath = null;
					}

					return this.contentsList;
				}
			}

			/// <summary>
			/// The image of each page, null for a page without one.
			/// </summary>
			public DownloadPath[] ContentsImagePath
			{
				get
				{
					List<Content> contents = this.ContentsList;
					if (this.contentsImagePath == null)
					{
						string suffix = this.isKoreanContents ? "_kr" : "_us";
						this.contentsImagePath = new DownloadPath[contents.Count];
						for (int i = 0; i < contents.Count; i++)
						{
							if (!string.IsNullOrEmpty(contents[i].image))
							{
								this.contentsImagePath[i] = AssetPathControl.ToImagePath(contents[i].image, AssetPathControl.PATH_FOLDER_IMAGE_HELP, string.Concat(this.Code.ToString(), "_", i.ToString()), suffix);
							}
						}
					}

					return this.contentsImagePath;
				}
			}

			private bool isKoreanContents;
			private List<Content> contentsList;
			private DownloadPath[] contentsImagePath;

			private static List<Content> ParseContents(string contents)
			{
				List<Content> list = new List<Content>();
				if (string.IsNullOrEmpty(contents))
				{
					return list;
				}

				try
				{
					JArray json = JsonConvert.DeserializeObject<JArray>(contents);
					if (json != null)
					{
						for (int i = 0; i < json.Count; i++)
						{
							list.Add(json[i].ToObject<Content>());
						}
					}
				}
				catch (Exception e)
				{
					DebugX.LogWarning(e);
				}

				return list;
			}
		}
		#endregion
	}
}
