/*
 * Numeric resource codes; the explicit numbers, not member order, identify each entry.
 */
namespace Quaretra
{
    public enum ExtraResourceCodes
    {
        AUTO_SYNC = 1004,
        EXIT_POPUP_BANNER_IMAGE_KOR = 1200,
        EXIT_POPUP_BANNER_IMAGE_ENG = 1201
    };
}
