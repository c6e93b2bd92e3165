/*
 * Card upgrade outcome grades GOOD, PERFECT and SUPER_PERFECT, numbered from zero.
 */
namespace Quaretra {
	public enum CardIntensifyType {
		GOOD,
		PERFECT,
		SUPER_PERFECT
	}
}
