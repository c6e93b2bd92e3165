using System.Collections.Generic;

namespace Quaretra
{
	/// <summary>
	/// Sizes of the help menu, read from HelpDataWrapper, which must be open first: the number of
	/// groups (tabs 0 to menuCount - 1) and the largest number of entries in one group.
	/// </summary>
	public static class HelpControl
	{
		private static bool isOpened;

		public static short menuCount { get; private set; }

		public static int GetMaxChildCount { get; private set; }

		public static void Open()
		{
			Close();

			isOpened = true;

			Dictionary<short, int> childCounts = new Dictionary<short, int>();
			if (HelpDataWrapper.Map != null)
			{
				foreach (HelpDataWrapper.Data data in HelpDataWrapper.Map.Values)
				{
					int count;
					childCounts.TryGetValue(data.Group, out count);
					childCounts[data.Group] = count + 1;
				}
			}

			menuCount = (short)childCounts.Count;
			foreach (int count in childCounts.Values)
			{
				if (GetMaxChildCount < count)
				{
					GetMaxChildCount = count;
				}
			}
		}

		public static void Close()
		{
			if (isOpened)
			{
				isOpened = false;

				menuCount = 0;
				GetMaxChildCount = 0;
			}
		}
	}
}
