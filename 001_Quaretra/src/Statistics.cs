/*
 * Builds one statistic from a JSON token holding type, count, updatedAt in milliseconds and an
 * optional target. The header image comes from the StatisticsDataWrapper entry for the type. The
 * target resolves either to a music's name and small album image or to a Card, depending on the
 * type. Preload registers the header plus whichever of those the type uses.
 */
using System;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class Statistics
    {
        public Statistics(JToken token)
        {
            short type = (short)token["type"];
            int count = (int)token["count"];
            long updatedAt = (long)token["updatedAt"];

            // The entry looked up here supplies HeaderPath below.
            StatisticsDataWrapper.Data data = StatisticsDataWrapper.GetData(type);

            this.Type = (StatisticsType)(int)type;
            this.Count = count;
            this.UpdatedTime = updatedAt.MsToDateTime();

            // 헤더 이미지
            this.HeaderPath = data.HeaderImagePath;

            switch(this.Type)
            {
                case StatisticsType.BestScore:
                case StatisticsType.MostPlayedMusic:
                case StatisticsType.HighestComboCount:
                    // An absent or null target, or an unknown music code, leaves AlbumPath and
                    // MusicName null.
                    short? music1 = (short?)token["target"];
                    if (music1 != null)
                    {
                        MusicDataWrapper.Data music = MusicDataWrapper.GetData(music1.Value);
                        if(music != null)
                        {
                            // Uses the small album image, unlike NameCardStatistics, which takes
                            // the large one.
                            this.AlbumPath = music.Album.ImageSmallPath;
                            this.MusicName = music.MusicName;
                        }
                    }
                    break;

                case StatisticsType.HighestCardLevel:
                    CardEntity cardEntity = token["target"].ToObject<CardEntity>();
                    if (null != cardEntity)
                    {
                        this.Card = new Card(cardEntity);
                    }
                    break;
            }
        }

        public StatisticsType Type { get; private set; }
        public WWWFile.DownloadPath HeaderPath { get; private set; }
        public int Count { get; private set; }
        public System.DateTime UpdatedTime { get; private set; }

        public Card Card { get; private set; }
        /// <summary>
        /// ThemeName and ArtistName are empty when no card was parsed, which covers every non-card
        /// type.
        /// </summary>
        public string ThemeName { get { return this.Card != null ? this.Card.ThemeName : string.Empty; } }
        public string ArtistName { get { return this.Card != null ? this.Card.ArtistName : string.Empty; } }
        public WWWFile.DownloadPath AlbumPath { get; private set; }
        public string MusicName { get; private set; }

        /// <summary>
        /// Adds HeaderPath on every call. It then adds AlbumPath for the music types, or hands the
        /// key to the card's own preload for HighestCardLevel.
        /// </summary>
        public void Preload(string key)
        {
            PreloadControl.AddDownloadPath(key, HeaderPath);

            switch(Type)
            {
                case StatisticsType.BestScore:
                case StatisticsType.MostPlayedMusic:
                case StatisticsType.HighestComboCount:
                    PreloadControl.AddDownloadPath(key, AlbumPath);
                    break;
                case StatisticsType.HighestCardLevel:
                    Card.Preload(key, false);

                    break;
            }

        }
    }
}
