/*
 * Box opening modes carry explicit codes 5 to 8, so integer casts must use those numbers.
 */
namespace Quaretra {
    public enum CollectEventBoxOpenType {
        GeneralBox = 5,
        PremiumBoxFree = 6,
        PremiumBoxUseItem = 7,
        PremiumBoxUseDiamond = 8
    }
}
