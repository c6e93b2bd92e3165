namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Result of enhancing a card, plus the card after the change.
    /// </summary>
    public class CardIntensify  // 카드 강화 정보
    {
        public int[] intensifyResult; // 강화 결과
        public CardEntity card; //강화된 카드 정보
    }
}
