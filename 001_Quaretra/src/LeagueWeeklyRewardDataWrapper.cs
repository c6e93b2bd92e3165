using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
	/// <summary>
	/// Static catalog of the weekly league rewards: per league class, one row per grade with up to
	/// three rewards whose icons are extra resources. Only rows whose term contains the current
	/// time are listed.
	/// </summary>
	public class LeagueWeeklyRewardDataWrapper
	{
		#region Static Properties

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		/// <summary>
		/// The reward icons of every listed row, each once, for preloading.
		/// </summary>
		public static List<DownloadPath> ProductPathList
		{
			get
			{
				List<DownloadPath> list = new List<DownloadPath>();
				if (IsOpened)
				{
					DateTime now = TimeControl.CurrentTime;
					var enumerator = Map.GetEnumerator();
					while (enumerator.MoveNext())
					{
						var data = enumerator.Current.Value;
						if (!data.IsDisplayed(now))
						{
							continue;
						}

						DownloadPath[] paths = data.IconDownloadPaths;
						for (int i = 0; i < paths.Length; i++)
						{
							if (paths[i] != null && !list.Contains(paths[i]))
							{
								list.Add(paths[i]);
							}
						}
					}
				}
				return list;
			}
		}

		#endregion


		#region Static Methods

		public static void Open()
		{
			Close();

			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short, LeagueWeeklyRewardData>.Count);
			LinkedListNode<KeyValuePair<short, LeagueWeeklyRewardData>> current = Storage<short, LeagueWeeklyRewardData>.First;
			while (current != null)
			{
				KeyValuePair<short, LeagueWeeklyRewardData> pair = current.Value;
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
		/// The listed rows of leagueClass, by Grade ascending; empty when none.
		/// </summary>
		public static List<Data> GetClassList(short leagueClass)
		{
			List<Data> list = new List<Data>();
			if (IsOpened)
			{
				DateTime now = TimeControl.CurrentTime;
				var enumerator = Map.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var data = enumerator.Current.Value;
					if (data.LeagueClass == leagueClass && data.IsDisplayed(now))
					{
						list.Add(data);
					}
				}

				list.Sort(delegate(Data l, Data r)
				{
					return l.Grade.CompareTo(r.Grade);
				});
			}
			return list;
		}

		#endregion


		#region Class Data
		public class Data
		{
			private LeagueWeeklyRewardData data;

			public Data(LeagueWeeklyRewardData data)
			{
				this.data = data;

				// Rewards are listed in their slot order and end at the first empty slot.
				short[] icons = { data.icon1, data.icon2, data.icon3 };
				int[] counts = { data.rewardCount1, data.rewardCount2, data.rewardCount3 };
				int itemCount = 0;
				while (itemCount < counts.Length && 0 < counts[itemCount])
				{
					itemCount++;
				}

				this.IconDownloadPaths = new DownloadPath[itemCount];
				this.RewardCounts = new int[itemCount];
				for (int i = 0; i < itemCount; i++)
				{
					ExtraResourceDataWrapper.Data icon = ExtraResourceDataWrapper.GetData(icons[i]);
					this.IconDownloadPaths[i] = icon != null ? icon.DownloadPath : null;
					this.RewardCounts[i] = counts[i];
				}
			}

			public short Code { get { return data.code; } }
			public short LeagueClass { get { return data.leagueClass; } }
			public int Grade { get { return data.grade; } }
			public Term DisplayTerm { get { return data.ToTerm(0, 0); } }

			public int ItemCount { get { return this.RewardCounts.Length; } }
			/// <summary>
			/// The icon of each reward; null when its extra resource is missing.
			/// </summary>
			public DownloadPath[] IconDownloadPaths { get; private set; }
			public int[] RewardCounts { get; private set; }

			public bool IsDisplayed(DateTime now)
			{
				return this.DisplayTerm.Contains(now);
			}
		}
		#endregion
	}
}
