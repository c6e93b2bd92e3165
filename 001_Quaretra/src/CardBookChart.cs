/*
 * Tracks collection progress for one chart: Value counts registered slots and ValueMax the slot
 * capacity, both raised by CardBookArtist, and it exposes the chart's photo and name image paths
 * for preloading.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
    public class CardBookChart
    {
        public CardBookChart(CardBookChartDataWrapper.Data data)
        {
            Data        = data;
            Value       = 0;
            ValueMax    = 0;
        }

        public CardBookChartDataWrapper.Data Data           { get; private set; }

        public int Value                                    { get; set; }
        public int ValueMax                                 { get; set; }

        /// <summary>
        /// short.MinValue when the chart has no data.
        /// </summary>
        public short Code
        {
            get { return Data != null ? Data.Code : short.MinValue; }
        }

        public WWWFile.DownloadPath PhotoPath
        {
            get { return Data != null ? Data.CardBookPhotoPath : null; }
        }

        public WWWFile.DownloadPath NamePath
        {
            get { return Data != null ? Data.CardBookNamePath : null; }
        }

        /// <summary>
        /// True when the card's chart code matches this chart; false for a null card.
        /// </summary>
        public bool IsFocused(Card card)
        {
            if (card == null)
            {
                return false;
            }

            return card.Data.ChartCode == Code;
        }

        public void Preload(string key)
        {
            PreloadControl.AddDownloadPath(key, PhotoPath);
            PreloadControl.AddDownloadPath(key, NamePath);
        }
    }
}
