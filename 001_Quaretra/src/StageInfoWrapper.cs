namespace Quaretra
{
	/// <summary>
	/// Stage information; only its difficulty names are used, as the slot indexes of the
	/// difficulty views (the same order as Difficult).
	/// </summary>
	public class StageInfoWrapper
	{
		public class Data
		{
			public enum DIFFICULT
			{
				EASY,
				NORMAL,
				HARD,
			}
		}
	}
}
