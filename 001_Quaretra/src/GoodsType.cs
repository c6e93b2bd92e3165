/*
 * None is -1, so Card is zero and RandomBox is two.
 */
namespace Quaretra {
    public enum GoodsType {
        None = -1, Card, CardPack, RandomBox
    }
}
