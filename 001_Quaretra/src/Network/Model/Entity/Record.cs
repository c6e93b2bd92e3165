
namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Per-song record with score, grade and all-perfect flags for each difficulty.
    /// </summary>
    public class Record
    {
        public short musicID;
        public int easyHighscore;//이지 곡 최고 점수
        public int normalHighscore;//보통 곡 최고 점수
        public int hardHighscore;//어려움 곡 최고 점수
        /// <summary>
        /// A null grade means the difficulty was never cleared.
        /// </summary>
        public ScoreGrade? easyScoreGrade; //이지 곡 베스트퀄리티
        public ScoreGrade? normalScoreGrade; //노멀 곡 베스트퀄리티
        public ScoreGrade? hardScoreGrade; // 하드 곡 베스트퀄리티
        public long updatedAt; // 갱신된 시간
        public bool isBuy; // 해금 여부
        public int count; //게임 플레이한 횟수
        public bool easyAllPerfect; // 이지 미스 0인 플레이 여부
        public bool normalAllPerfect; // 보통 미스 0인 플레이 여부
        public bool hardAllPerfect; // 어려움 미스 0인 플레이 여부
    }
}
