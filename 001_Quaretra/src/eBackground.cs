namespace Quaretra
{
	/// <summary>
	/// Slots of BackgroundImage's background objects, the index NormalLayout takes (Title 0,
	/// Inventory and CardBook 1).
	/// </summary>
	public enum eBackground
	{
		Basic = 0,
		Dark = 1,
	}
}
