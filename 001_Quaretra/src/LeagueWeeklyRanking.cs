/*
 * One entry of a weekly league leaderboard read from JSON: a user with a rank, an update time,
 * five music codes with their scores, and an appointed music, score and theme.
 */
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra
{
    public class LeagueWeeklyRanking : UserEntity, IUpdatedAt, IRecord
    {
        public LeagueWeeklyRanking(int rank)
        {
            this.rank = rank;
        }

        [JsonProperty(PropertyName = "updatedAt")]
        public long updatedAt { get; set; }

        /// <summary>
        /// True only when both the object id and the nickname match the current user.
        /// </summary>
        public bool isMe
        {
            get { return this.objectId == UserControl.ObjectId && this.nickname == UserControl.Nickname ? true : false; }
        }

        public int rank { get; set; }

        /// <summary>
        /// The JSON names use "ID" casing for the five music fields; the score fields keep their
        /// default names.
        /// </summary>
        [JsonProperty(PropertyName = "music1ID")]
        public short music1Id { get; set; }
        public int score1 { get; set; }

        [JsonProperty(PropertyName = "music2ID")]
        public short music2Id { get; set; }
        public int score2 { get; set; }

        [JsonProperty(PropertyName = "music3ID")]
        public short music3Id { get; set; }
        public int score3 { get; set; }

        [JsonProperty(PropertyName = "music4ID")]
        public short music4Id { get; set; }
        public int score4 { get; set; }

        [JsonProperty(PropertyName = "music5ID")]
        public short music5Id { get; set; }
        public int score5 { get; set; }

        public short appointMusic { get; set; }
        public int appointScore { get; set; }
        public short appointTheme { get; set; }
    }
}
