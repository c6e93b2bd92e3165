/*
 * Builds one name-card statistic from a JSON token holding type, count, updatedAt in milliseconds
 * and an optional target. The meaning of target depends on the type: a music code resolves to a
 * music name and its album's large image, while a card entity becomes a Card. Preload then
 * registers only the album image path.
 */
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class NameCardStatistics
    {
        public NameCardStatistics(JToken token)
        {
            short type = (short)token["type"];
            int count = (int)token["count"];
            long updatedAt = (long)token["updatedAt"];
            
            Type = (StatisticsType)(int)type;
            Count = count;
            UpdatedTime = updatedAt.MsToDateTime();
            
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
                            this.AlbumPath = music.Album.ImageLargePath;
                            this.MusicName = music.MusicName;
                        }
                    }
                    break;

                case StatisticsType.HighestCardLevel:
                    // Only HighestCardLevel fills Card; for every other type it stays null.
                    CardEntity cardEntity = token["target"].ToObject<CardEntity>();
                    if (null != cardEntity)
                    {
                        this.Card = new Card(cardEntity);
                    }
                    break;

            }

        }

        public StatisticsType Type { get; private set; }
        public int Count { get; private set; }
        public System.DateTime UpdatedTime { get; private set; }

        public Card Card { get; private set; }
        public WWWFile.DownloadPath AlbumPath { get; private set; }
        public string MusicName { get; private set; }

        public void Preload(string key)
        {
            // For card-level statistics AlbumPath was never set, so the path passed here is null.
            PreloadControl.AddDownloadPath(key, AlbumPath);
        }
    }
}
