
namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Game-money store row; effect picks the purchase effect type.
    /// </summary>
    public class HeadphoneStoreData : IStoreGameMoneyAsset
    {
        public short effect; // 이펙트 타입, 스캐일 계수 배열번호 =1
        public string eventCode; // 이벤트 코드
        /// <summary>
        /// Product image per locale; KR and US each get their own field.
        /// </summary>
        public string productImageKR; //구매창에서 상품이미지
        public string productImageUS;
        public string analyticsData;
    }
}
