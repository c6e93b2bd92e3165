
namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// My-store product row; price is set against value.
    /// </summary>
    public class MyStoreData : IAsset
    {
        public short productType; //상품 종류
        public short productIcon; 
        public short grade; //상품 카드 등급
        public short type; //옵션 타입
        public short limited;
        /// <summary>
        /// probability is stored as a double.
        /// </summary>
        public double probability;
        public long paymentType;
        public short icon; //재화 이미지
        public int price; // value 기준으로 가격
        public int value;
        public long descLocale;
        public short bestProduct;
        public short goodsType;
        public short cardID;
        public short cardGrade;
    }
}
