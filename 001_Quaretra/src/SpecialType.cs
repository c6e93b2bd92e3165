namespace Quaretra
{
	/// <summary>
	/// Achievement locale type: NON uses the title and description texts as they are; any other
	/// value formats them with the achievement's index or value.
	/// </summary>
	public enum SpecialType
	{
		NON = 0,
	}
}
