
/*
 * IAsset64 record carrying one string per locale: koKR, enUS, esES, ptPT, arAR, trTR, idID.
 */
namespace Quaretra.Network.Model.Asset
{
    public class LocaleData : IAsset64
	{
		public string koKR;
		public string enUS;
		public string esES;
		public string ptPT;
		public string arAR;
		public string trTR;
		public string idID;
	}
}
