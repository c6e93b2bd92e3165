/*
 * Loads schedule entries from storage into a static map and a list sorted by Index. Unlike a time
 * filter, UpdateDisplayList puts every entry into the list. Each entry links to its mission data
 * and parses its uri when built, so MissionDataWrapper is read during Open. Close nulls the map
 * and the list.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using UnityEngine;


namespace Quaretra
{
	public class ScheduleDataWrapper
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

			Map = new Dictionary<short, Data>();
			// Created here, and UpdateDisplayList refills it anyway.
			DisplayList = new List<Data>();

			LinkedListNode<KeyValuePair<short, ScheduleData>> current = Storage<short, ScheduleData>.First;
			while (current != null)
			{
				KeyValuePair<short, ScheduleData> pair = current.Value;
				current = current.Next;

				var data = new Data(pair.Value);

				// A duplicate storage key makes Dictionary.Add throw and stops Open.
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
		/// Every map entry is added with no time check. The list is then sorted ascending by Index,
		/// with no fixed order among equal values.
		/// </summary>
		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				if (DisplayList == null) { DisplayList = new List<Data>(); }

				DisplayList.Clear();

				DateTime now = TimeControl.CurrentTime;

				var enumerator = Map.GetEnumerator();
				
				while (enumerator.MoveNext())
				{
					try
					{
						var data = enumerator.Current.Value;
						DisplayList.Add(data);
					}
					catch (Exception e)
					{
						DebugX.LogWarning(e);
					}
				}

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

		public class Data : Product
		{
			private ScheduleData data;

			public Data(ScheduleData data) : base(data)
			{
				this.data = data;

				// Looked up once here, so the result depends on MissionDataWrapper's state when
				// this Open runs.
				this.MissionData = MissionDataWrapper.GetData(this.data.conditionCode);

				// A null or malformed uri leaves Uri null instead of stopping Open for the whole
				// catalog.
				System.Uri uri;
				this.Uri = System.Uri.TryCreate(this.data.uri, UriKind.Absolute, out uri) ? uri : null;
			}

			public short Code { get { return data.code; } }
			public int Index { get { return data.index; } }
			public string Name { get { return LocaleControl.GetString(data.titleLocale); } }
			public string Description { get { return LocaleControl.GetString(data.descLocale); } }
			public Int16 Type { get { return data.type;} }
			public MissionDataWrapper.Data MissionData { get; private set; }
			public short Value { get { return data.value; } }
			public int Exp { get { return data.exp; } }
			public Int16 IconType { get { return data.iconType;} }
			/// <summary>
			/// Looked up on every access with no caching, and null when ExtraResourceDataWrapper
			/// has no entry for rewardIcon.
			/// </summary>
			public DownloadPath RewardIconPath
			{
				get
				{
					var extraResourceData = ExtraResourceDataWrapper.GetData(this.data.rewardIcon);
					if (extraResourceData != null)
					{
						return extraResourceData.DownloadPath;
					}

					return null;
				}
			}
			public Uri Uri { get; private set; }
		}

		#endregion
	}
}
