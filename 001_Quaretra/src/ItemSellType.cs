/*
 * Sell types: Normal, the zero default, and Limited.
 */
namespace Quaretra
{
    public enum ItemSellType
    {
        Normal,// common
        Limited,
    }
}
