
/*
 * Asset holding a min and a max, both kept as strings.
 */
namespace Quaretra.Network.Model.Asset
{
    public class InputCharRangeData : IAsset
    {
        public string min;
        public string max;
    }
}
