/*
 * Sortable, timed profile asset. The JSON keys orderIndex, artistID, themeID, isLocked, startAt
 * and endAt fill index, artist, theme, onlyReward, timeStartAt and timeEndAt. Those properties let
 * it serve as ISorted and Ext.ITiming.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    public class ProfileData : IAsset64, ISorted, Ext.ITiming
    {
        [JsonProperty("orderIndex")]
        public short index { get; set; } //정렬 순서
        [JsonProperty("artistID")]
        public short artist; //제작자 고유 번호
        [JsonProperty("themeID")]
        public short theme; //설정테마 고유 번호
        /// <summary>
        /// The wire key is isLocked, so server data using that name lands in onlyReward.
        /// </summary>
        [JsonProperty("isLocked")]
        public bool onlyReward { get; set; }
        public bool newBadge;
        public long desc; //한줄소개
        public long desc2;
        public long desc3;
        public string profileImage;
        public short userLevel;
        public short achievementCode;
        public short achievementLevel; //업적 카테고리 대표 level
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; }
        public bool sell;
        public long? paymentType;
        public int price;
    }
}
