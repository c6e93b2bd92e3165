/*
 * IAsset64 pairing an ItemCategory with a selectedCode.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    public class ProvidableItemData : IAsset64
    {
        public ItemCategory category;
        public short selectedCode;
    }
}
