using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D;
using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// Static catalog of the weekly league classes, keyed by league class. Map is null until Open
	/// and after Close; it keeps the table order.
	/// </summary>
	public class LeagueWeeklyInfoDataWrapper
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

			Map = new Dictionary<short, Data>(Storage<short, LeagueWeeklyInfoData>.Count);
			LinkedListNode<KeyValuePair<short, LeagueWeeklyInfoData>> current = Storage<short, LeagueWeeklyInfoData>.First;
			while (current != null)
			{
				KeyValuePair<short, LeagueWeeklyInfoData> pair = current.Value;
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

		#endregion


		#region Class Data
		public class Data
		{
			private LeagueWeeklyInfoData data;

			public Data(LeagueWeeklyInfoData data)
			{
				this.data = data;
			}

			public short Code { get { return data.code; } }
			public string ClassName { get { return LocaleControl.GetString(data.className); } }
			/// <summary>
			/// The table gives the colour as hex text.
			/// </summary>
			public Color32 ClassColor { get { return data.classColor.ToColor32(); } }
			/// <summary>
			/// Number of top ranks promoted; 0 for the highest class.
			/// </summary>
			public short Promote { get { return data.promote; } }
			/// <summary>
			/// Number of bottom ranks relegated; 0 for the lowest class.
			/// </summary>
			public short Degrade { get { return data.degrade; } }
			public short NpcCardMinGrade { get { return data.npcCardMingrade; } }
		}
		#endregion
	}
}
