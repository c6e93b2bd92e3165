
namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Ruby store row.
    /// </summary>
    public class RubyStoreData : IStoreGameMoneyAsset
    {
        public string eventCode; // 이벤트 코드
        public string productImageKR; //구매창에서 상품이미지
        public string productImageUS;
        public short bgType; // 현재는 사용하진 않음
        public string analyticsData;
        public bool inventoryMax;
    }
}
