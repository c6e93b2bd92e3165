
namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Word filter row.
    /// </summary>
    public class WordFilterData : IAsset
    {
        public string keyword; //필터링 대상 단어
	}
}
