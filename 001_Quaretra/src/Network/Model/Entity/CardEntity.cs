using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Card record; the JSON keys are objectID and cardID.
    /// </summary>
    public class CardEntity
    {
        [JsonProperty("objectID")]
        public long objectId; // 카드 고유 번호
        [JsonProperty("cardID")]
        public short card; // 카드 종류 코드
        public CardGrade grade; // 등급
        public int level; // 레벨
        public int exp; // 강화 경험치
        /// <summary>
        /// energy, isEquip and isLock are still deserialized even though their comments mark them
        /// unused.
        /// </summary>
        public int energy; // 전투 관련 에너지 = 미사용
        public int score; // 카드 평가 수치
        public bool isEquip; // 서버 미사용
        public bool isLock; // 서버 미사용
    }
}
