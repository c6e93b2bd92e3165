/*
 * Builds a player's card collection from a JSON token and static data tables, placing every known
 * card into a tree of albums, themes, artists and per-type grade slots, and tallying a collected
 * and a maximum count per chart. The constructor reads the heart total and reward code. It then
 * builds the chart list, then the album tree from CardDataWrapper.Map (which adds each slot
 * group's size to its chart's maximum), and then marks the cards in the token's card array as
 * registered. Cards gained later come through AddSlot, which registers a slot and adds that
 * grade's heart to Heart only the first time the slot fills. Save, load, preload, new-flag and
 * count calls walk down the album tree to the slots.
 */
using Ext.Unity3D.Cdn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class CardBook
    {
        /// <summary>
        /// Order matters: CreateAlbum looks up charts by code, so ChartList must exist first, and
        /// AddSlot needs both the charts and the album tree to place registered cards. Cards loaded
        /// here take the private JArray path, which discards the heart each slot returns, so Heart
        /// stays at the server's albumPoint.
        /// </summary>
        public CardBook(JToken token)
        {
            int heartValue  = token["albumPoint"].Value<int>();
            short rewardC   = token["rewardCode"].Value<short>();
            JArray cardArray= token["card"].ToObject<JArray>();

            Heart = heartValue;

            Data = CardBookRewardDataWrapper.GetData(rewardC);

            CreateChart  ();
            CreateAlbum  ();
            AddSlot      (cardArray);
        }

        public CardBookRewardDataWrapper.Data Data                      { get; private set; }
        public List<CardBookChart> ChartList                            { get; private set; }
        public List<CardBookAlbum> AlbumList                            { get; private set; }

        public int Heart                                                { get; private set; }

        /// <summary>
        /// True while a reward tier is loaded; the three properties below fall back to minimum
        /// sentinel values when it is not.
        /// </summary>
        public bool IsNext
        {
            get { return Data != null; }
        }

        public short RewardCode
        {
            get { return IsNext ? Data.Code : short.MinValue; }
        }

        public bool IsReceive
        {
            // The current tier can be claimed once the accumulated heart reaches its target, e.g.
            // Heart 120 against HeartValue 100 gives true.
            get { return IsNext ? Heart >= Data.HeartValue : false; }
        }

        public long HeartTargetValue
        {
            get { return IsNext ? Data.HeartValue : long.MinValue; }
        }
        
        /// <summary>
        /// Sums collected slots over all charts; a chart's Value is incremented by
        /// CardBookArtist.AddSlot when one of its slots is first filled.
        /// </summary>
        public int GetCardCount()
        {
            int result = 0;

            for (int i = 0; i < ChartList.Count; i++)
            {
                CardBookChart chart = ChartList[i];

                if (chart == null)
                {
                    continue;
                }

                result += chart.Value;
            }

            return result;
        }

        /// <summary>
        /// Sums slot capacity over all charts; CardBookArtist.CreateSlot raised each chart's
        /// ValueMax by 5 for every Normal slot group and by 4 for every other type.
        /// </summary>
        public int GetCardMaxCount()
        {
            int result = 0;

            for (int i = 0; i < ChartList.Count; i++)
            {
                CardBookChart chart = ChartList[i];

                if (chart == null)
                {
                    continue;
                }

                result += chart.ValueMax;
            }

            return result;
        }

        /// <summary>
        /// Linear search by album data code, returning the first match or null, including while
        /// AlbumList is not yet built.
        /// </summary>
        public CardBookAlbum GetAlbum(short code)
        {
            if (AlbumList != null)
            {
                for (int i = 0; i < AlbumList.Count; i++)
                {
                    CardBookAlbum album = AlbumList[i];

                    if (album == null)
                    {
                        continue;
                    }

                    if (album.Data.Code == code)
                    {
                        return album;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks album, theme, artist and card-type slot group for the card and reports whether the
        /// slot for its grade is registered. Grades R, S, A, B, C map to indices 0 to 4, the order
        /// CardBookArtist.CreateSlot builds them in. A null card or any missing level yields true.
        /// </summary>
        public bool IsContains(Card card)
        {
            if (card == null)   return true;

            int gradeIndex = -1;

            switch (card.Grade)
            {
                case CardGrade.R: { gradeIndex = 0; } break;
                case CardGrade.S: { gradeIndex = 1; } break;
                case CardGrade.A: { gradeIndex = 2; } break;
                case CardGrade.B: { gradeIndex = 3; } break;
                case CardGrade.C: { gradeIndex = 4; } break;
            }

            CardBookAlbum   album   = GetAlbum(card.Data.AlbumCode);
            if (album == null)      return true;

            CardBookTheme   theme   = album.GetTheme(card.Data.ThemeCode);
            if (theme == null)      return true;

            CardBookArtist  artist  = theme.GetArtist(card.Data.ArtistCode);
            if (artist == null)     return true;

            List<CardBookSlot> slots= artist.GetSlotList(card.Data.Type);
            if (slots == null)      return true;

            CardBookSlot    slot    = slots[gradeIndex];
            if (slot == null)       return true;

            return slot.IsRegistered;
        }

        /// <summary>
        /// Same walk as IsContains but returns the slot's IsNew flag, which is set for newly added
        /// cards and by LoadSync, and cleared by HideNew.
        /// </summary>
        public bool IsFirstGet(Card card)
        {
            if (card == null)   return true;

            int gradeIndex = -1;

            switch (card.Grade)
            {
                case CardGrade.R: { gradeIndex = 0; } break;
                case CardGrade.S: { gradeIndex = 1; } break;
                case CardGrade.A: { gradeIndex = 2; } break;
                case CardGrade.B: { gradeIndex = 3; } break;
                case CardGrade.C: { gradeIndex = 4; } break;
            }

            CardBookAlbum   album   = GetAlbum(card.Data.AlbumCode);
            if (album == null)      return true;

            CardBookTheme   theme   = album.GetTheme(card.Data.ThemeCode);
            if (theme == null)      return true;

            CardBookArtist  artist  = theme.GetArtist(card.Data.ArtistCode);
            if (artist == null)     return true;

            List<CardBookSlot> slots= artist.GetSlotList(card.Data.Type);
            if (slots == null)      return true;

            CardBookSlot    slot    = slots[gradeIndex];
            if (slot == null)       return true;

            return slot.IsNew;
        }

        public void AddSlot(List<Card> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                Card card = list[i];

                if (card == null)
                {
                    continue;
                }

                AddSlot(card);
            }
        }

        /// <summary>
        /// Wraps the card in a registered slot that is also flagged new. Heart is added only when
        /// the slot was empty before, so a duplicate card of an already collected grade adds
        /// nothing.
        /// </summary>
        public void AddSlot(Card card)
        {
            if (card == null)
            {
                return;
            }

            int heart = AddSlot(new CardBookSlot(card.Data, card.Grade, true));

            if (heart > 0)
            {
                Heart += heart;
            }
        }

        /// <summary>
        /// Moves to the tier whose code is one above the current one, e.g. 3 to 4, so IsReceive and
        /// HeartTargetValue then refer to that tier.
        /// </summary>
        public void NextData()
        {
            Data = CardBookRewardDataWrapper.GetData((short)(RewardCode + 1));
        }

        /// <summary>
        /// Appends a code_grade string for every registered slot in the book to array, the format
        /// that LoadSync compares against.
        /// </summary>
        public void SaveSync(List<string> array)
        {
            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                album.SaveSync(array);
            }
        }

        /// <summary>
        /// Flags registered slots missing from array as new. The callback is passed down and
        /// invoked once per artist with that artist's result, not once for the whole book.
        /// </summary>
        public void LoadSync(List<string> array, System.Action<bool> callback)
        {
            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                album.LoadSync(array, callback);
            }
        }

        /// <summary>
        /// Queues chart images and each album's large image under key; with isContainChildren the
        /// small image of every slot, registered or not, is queued as well.
        /// </summary>
        public void Preload(string key, bool isContainChildren = false)
        {
            for (int i = 0; i < ChartList.Count; i++)
            {
                CardBookChart chart = ChartList[i];

                if (chart == null)
                {
                    continue;
                }

                chart.Preload(key);
            }

            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                if (isContainChildren)
                {
                    album.Preload(key);
                }

                PreloadControl.AddDownloadPath(key, album.Data.ImageLargePath);
            }
        }

        public void HideNew()
        {
            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                album.HideNew();
            }
        }

        public bool IsNew()
        {
            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                if (album.IsNew())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds charts from the chart display list, skipping null entries; Value and ValueMax
        /// start at zero and are filled later by CreateAlbum and AddSlot.
        /// </summary>
        private void CreateChart()
        {
            if (ChartList == null)
            {
                ChartList = new List<CardBookChart>();
            }

            ChartList.Clear();

            for (int i = 0; i < CardBookChartDataWrapper.DisplayList.Count; i++)
            {
                CardBookChartDataWrapper.Data data = CardBookChartDataWrapper.DisplayList[i];

                if (data == null)
                {
                    continue;
                }

                ChartList.Add(new CardBookChart(data));
            }
        }

        /// <summary>
        /// Groups every card definition under its album, creating an album the first time its code
        /// appears and delegating theme, artist and slot creation downward.
        /// </summary>
        private void CreateAlbum()
        {
            AlbumList = new List<CardBookAlbum>();

            foreach (var kv in CardDataWrapper.Map)
            {
                CardDataWrapper.Data data = kv.Value;

                if (data == null)
                {
                    continue;
                }

                CardBookChart chart = GetChart(data.ChartCode);
                CardBookAlbum album = GetAlbum(data.AlbumCode);

                if (album == null)
                {
                    album = new CardBookAlbum(data.AlbumData);
                    AlbumList.Add(album);
                }

                album.CreateSlot(data, chart);
            }

            // Sorting runs once after all cards are placed, so the lists follow the data Index
            // rather than the map's enumeration order.
            Sort();
        }

        private CardBookChart GetChart(short code)
        {
            if (ChartList != null)
            {
                for (int i = 0; i < ChartList.Count; i++)
                {
                    CardBookChart chart = ChartList[i];

                    if (chart == null)
                    {
                        continue;
                    }

                    if (chart.Code == code)
                    {
                        return chart;
                    }
                }
            }

            return null;
        }

        private void Sort()
        {
            if (AlbumList == null || AlbumList.Count <= 0)
            {
                return;
            }

            // Ascending by album data Index; List.Sort is not stable, so albums with equal indices
            // keep no guaranteed order.
            AlbumList.Sort((l, r) => { return l.Data.Index < r.Data.Index ? -1 : l.Data.Index > r.Data.Index ? 1 : 0; });

            for (int i = 0; i < AlbumList.Count; i++)
            {
                CardBookAlbum album = AlbumList[i];

                if (album == null)
                {
                    continue;
                }

                album.Sort();
            }
        }

        /// <summary>
        /// Each element must carry cardID and grade; slots built here are registered but not new,
        /// and the heart returned for them is ignored.
        /// </summary>
        private void AddSlot(JArray jArray)
        {
            for (JToken t = jArray.First; t != null; t = t.Next)
            {
                AddSlot(new CardBookSlot(t));
            }
        }

        /// <summary>
        /// Returns 0 when the card's chart or album is not found; otherwise returns the heart the
        /// artist level gives for a newly filled slot.
        /// </summary>
        private int AddSlot(CardBookSlot slot)
        {
            if (slot == null)
            {
                return 0;
            }

            CardBookChart chart = GetChart(slot.Data.ChartCode);
            if (chart == null)
            {
                return 0;
            }

            CardBookAlbum album = GetAlbum(slot.Data.AlbumCode);
            if (album == null)
            {
                return 0;
            }

            return album.AddSlot(chart, slot);
        }
    }
}
