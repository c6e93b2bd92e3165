/*
 * The middle level of the card book tree, between album and artist: it owns the artists of one
 * theme, creates them on demand from card definitions, and forwards registration, sync, new flags,
 * preloading and counts to them. Sort orders the artists by their data Index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class CardBookTheme
    {
        public CardBookTheme(ThemeDataWrapper.Data data)
        {
            Data        = data;
            ArtistList  = new List<CardBookArtist>();
        }

        public ThemeDataWrapper.Data Data               { get; private set; }

        public List<CardBookArtist> ArtistList          { get; private set; }

        /// <summary>
        /// Finds or creates the artist node for the card's artist code, then lets the artist build
        /// its grade slots and raise the chart maximum.
        /// </summary>
        public void CreateSlot(CardDataWrapper.Data data, CardBookChart chart)
        {
            CardBookArtist artist = GetArtist(data.ArtistCode);

            if (artist == null)
            {
                artist = new CardBookArtist(data.ArtistData);
                ArtistList.Add(artist);
            }

            artist.CreateSlot(data, chart);
        }

        /// <summary>
        /// First artist whose data code matches, or null.
        /// </summary>
        public CardBookArtist GetArtist(short code)
        {
            if (ArtistList != null)
            {
                for (int i = 0; i < ArtistList.Count; i++)
                {
                    CardBookArtist artist = ArtistList[i];

                    if (artist == null)
                    {
                        continue;
                    }

                    if (artist.Data.Code == code)
                    {
                        return artist;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when the artist is absent; otherwise returns the heart the artist gives.
        /// </summary>
        public int AddSlot(CardBookChart chart, CardBookSlot slot)
        {
            CardBookArtist artist = GetArtist(slot.Data.ArtistCode);
            if (artist == null)
            {
                return 0;
            }

            return artist.AddSlot(chart, slot);
        }

        public void Sort()
        {
            if (ArtistList == null || ArtistList.Count <= 0)
            {
                return;
            }

            // Ascending by artist data Index; this is the deepest level sorted, and slot lists
            // keep their grade order.
            ArtistList.Sort((l, r) => { return l.Data.Index < r.Data.Index ? -1 : l.Data.Index > r.Data.Index ? 1 : 0; });
        }

        public void SaveSync(List<string> array)
        {
            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                artist.SaveSync(array);
            }
        }

        /// <summary>
        /// Each artist invokes the callback itself, so it may fire several times for one theme.
        /// </summary>
        public void LoadSync(List<string> array, Action<bool> callback)
        {
            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                artist.LoadSync(array, callback);
            }
        }

        public void HideNew()
        {
            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                artist.HideNew();
            }
        }

        public bool IsNew()
        {
            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                if (artist.IsNew())
                {
                    return true;
                }
            }

            return false;
        }

        public void Preload(string key)
        {
            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                artist.Preload(key);
            }
        }

        public int GetCount()
        {
            int result = 0;

            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                result += artist.GetCount();
            }

            return result;
        }

        /// <summary>
        /// Sum of slot list lengths across artists.
        /// </summary>
        public int GetMaxCount()
        {
            int result = 0;

            for (int i = 0; i < ArtistList.Count; i++)
            {
                CardBookArtist artist = ArtistList[i];

                if (artist == null)
                {
                    continue;
                }

                result += artist.GetMaxCount();
            }

            return result;
        }
    }
}
