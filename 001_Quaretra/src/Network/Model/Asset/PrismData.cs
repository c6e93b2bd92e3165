
/*
 * Prism asset with a locale string, a serverDataUse flag and two image paths.
 */
namespace Quaretra.Network.Model.Asset
{
    public class PrismData : IAsset
    {
        public string prismLocale;
        public bool serverDataUse;
        public string prismImageLarge;
        public string prismImageSmall;
    }
}
