namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// One my-store slot; cardID is null for products that are not cards.
    /// </summary>
    public class MyStore //마이상점
    {
        public long objectID; //고유번호ID
        public short? cardID; // 카드 코드 (nullable)
        public short availableCount; //남은 구매 수량
        public short goodsType; //상품 종류
        public short myStoreDataCode; // 이 항목이 어떤 상품과 연결되어있는지를 나타낸다.
    }
}
