namespace Quaretra
{
	public static class HelpInfoContent
	{
		/// <summary>
		/// Help-table codes that screens open the help popup at.
		/// </summary>
		public enum ContentType
		{
			MissionLevelUp = 1,
			CardBook = 2,
		}
	}
}
