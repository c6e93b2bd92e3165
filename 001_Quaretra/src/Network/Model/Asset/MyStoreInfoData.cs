using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// My-store setup row; the window comes from eventStartAt and eventEndAt, not startAt and
    /// endAt.
    /// </summary>
    public class MyStoreInfoData : IAsset, Ext.ITiming
    {
        [JsonProperty("eventStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("eventEndAt")]
        public long? timeEndAt { get; set; }
        public short goodsValue1; //해당 상품의 출력 순서.
        public short goodsValue2;
        public short goodsValue3;
        /// <summary>
        /// There are five refresh price slots, each a payment type, an icon and a price sharing one
        /// number.
        /// </summary>
        public short resetPaymentType1; //새로고침 결제 종류
        public short icon1; //재화 종류 이미지
        public int resetPrice1; //새로고침 가격
        public short resetPaymentType2;
        public short icon2;
        public int resetPrice2;
        public short resetPaymentType3;
        public short icon3;
        public int resetPrice3;
        public short resetPaymentType4;
        public short icon4;
        public int resetPrice4;
        public short resetPaymentType5;
        public short icon5;
        public int resetPrice5;
        public long titleLocale; //상점 리스트에서 나타나는 타이틀 명
        public long descLocale1; //상점 리스트에서 타이틀에 따른 설명
        public long descLocale2;
        public string eventBgImage;
        
        

    }
}
