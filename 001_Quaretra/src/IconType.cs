/*
 * None is -1, so Normal is zero and Profile is six.
 */
namespace Quaretra {
	public enum IconType {
		None = -1,
		Normal,
		Card,
		CardPack,
		Package,
		Birthday,
		Anniversary,
		Profile
	}
}
