
namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// League tier row; degrade and promote hold the relegation and promotion thresholds.
    /// </summary>
    public class LeagueWeeklyInfoData : IAsset
    {
        public long className; //리그 레벨에 따른 이름 번역코드
        public short degrade; //강등권 기준
        public short promote; //승급권 기준
        public string classColor; //리그별, 티어별, 레벨별, 등급별 결정색상
        public short npcCardMingrade; // 리그별 NPC가 사용하는 멤버의 카드의 최소 등급
    }
}
