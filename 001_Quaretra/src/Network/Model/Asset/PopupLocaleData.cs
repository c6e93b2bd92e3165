
/*
 * IAsset64 popup text record: icon and title keys, plus arrays of message and button keys.
 */
namespace Quaretra.Network.Model.Asset
{
    public class PopupLocaleData : IAsset64
    {
        public long icon;
        public long title;
        public long[] msgs;
        public long[] btns;
    }
}
