
/*
 * Asset record that carries a single url string.
 */
namespace Quaretra.Network.Model.Asset
{
    public class ExtraResourceData : IAsset
	{
        public string url;
	}
}
