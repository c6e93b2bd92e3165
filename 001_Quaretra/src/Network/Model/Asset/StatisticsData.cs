
/*
 * Statistics asset that holds only a long title value.
 */
namespace Quaretra.Network.Model.Asset
{
    public class StatisticsData : IAsset
    {
        public long title;
    }
}
