/*
 * One album node of the card book: it holds the themes whose cards belong to this album and
 * forwards slot creation, registration, sync, new flags, preloading and counting to them. Themes
 * are created on demand by CreateSlot, ordered by Sort, and found by code for AddSlot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class CardBookAlbum
    {
        public CardBookAlbum(AlbumDataWrapper.Data data)
        {
            Data        = data;
            ThemeList   = new List<CardBookTheme>();
        }

        public AlbumDataWrapper.Data Data               { get; private set; }

        public List<CardBookTheme> ThemeList            { get; private set; }

        /// <summary>
        /// Finds or creates the theme for the card's theme code, so all cards of one theme share
        /// one node, then passes the card down to build artist slots.
        /// </summary>
        public void CreateSlot(CardDataWrapper.Data data, CardBookChart chart)
        {
            CardBookTheme theme = GetTheme(data.ThemeCode);

            if (theme == null)
            {
                theme = new CardBookTheme(data.ThemeData);
                ThemeList.Add(theme);
            }

            theme.CreateSlot(data, chart);
        }

        /// <summary>
        /// Linear search by theme data code; returns the first match or null.
        /// </summary>
        public CardBookTheme GetTheme(short code)
        {
            if (ThemeList != null)
            {
                for (int i = 0; i < ThemeList.Count; i++)
                {
                    CardBookTheme theme = ThemeList[i];

                    if (theme == null)
                    {
                        continue;
                    }

                    if (theme.Data.Code == code)
                    {
                        return theme;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when the slot's theme is absent, because only cards placed by CreateSlot have
        /// a theme node; otherwise returns the theme's heart result.
        /// </summary>
        public int AddSlot(CardBookChart chart, CardBookSlot slot)
        {
            CardBookTheme theme = GetTheme(slot.Data.ThemeCode);
            if (theme == null)
            {
                return 0;
            }

            return theme.AddSlot(chart, slot);
        }

        /// <summary>
        /// Orders themes by data Index, then sorts each theme's artists; CardBook.Sort calls this
        /// after the tree is built.
        /// </summary>
        public void Sort()
        {
            if (ThemeList == null || ThemeList.Count <= 0)
            {
                return;
            }

            ThemeList.Sort((l, r) => { return l.Data.Index < r.Data.Index ? -1 : l.Data.Index > r.Data.Index ? 1 : 0; });

            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                theme.Sort();
            }
        }

        public void SaveSync(List<string> array)
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                theme.SaveSync(array);
            }
        }

        /// <summary>
        /// The callback is forwarded unchanged, so it fires once for each artist under this album.
        /// </summary>
        public void LoadSync(List<string> array, Action<bool> callback)
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                theme.LoadSync(array, callback);
            }
        }

        public void HideNew()
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                theme.HideNew();
            }
        }

        public bool IsNew()
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                if (theme.IsNew())
                {
                    return true;
                }
            }

            return false;
        }

        public void Preload(string key)
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                theme.Preload(key);
            }
        }

        /// <summary>
        /// Registered slot count across themes; paired with GetMaxCount it gives per-album
        /// progress, e.g. 7 of 27.
        /// </summary>
        public int GetCount()
        {
            int result = 0;

            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                result += theme.GetCount();
            }

            return result;
        }

        public int GetMaxCount()
        {
            int result = 0;

            for (int i = 0; i < ThemeList.Count; i++)
            {
                CardBookTheme theme = ThemeList[i];

                if (theme == null)
                {
                    continue;
                }

                result += theme.GetMaxCount();
            }

            return result;
        }
    }
}
