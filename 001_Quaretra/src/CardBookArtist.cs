/*
 * The leaf level of the card book tree: for one artist it keeps, per card type, a fixed list of
 * grade slots, five for Normal cards (R, S, A, B, C) and four for other types (R to B). The lists
 * are built once from card definitions as unregistered placeholders. AddSlot replaces a
 * placeholder with a registered slot, raises the chart's collected count and returns the heart for
 * that type and grade. Save and load turn registered slots into code_grade strings to decide which
 * ones are new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class CardBookArtist
    {
        public CardBookArtist(ArtistDataWrapper.Data data)
        {
            Data        = data;
            SlotList    = new Dictionary<CardType, List<CardBookSlot>>();
        }

        public ArtistDataWrapper.Data Data                                  { get; private set; }

        /// <summary>
        /// Keyed by card type; each list is indexed by grade, R at 0 through C at 4.
        /// </summary>
        public Dictionary<CardType, List<CardBookSlot>> SlotList            { get; private set; }

        /// <summary>
        /// Only the first card definition of a type creates its list, and its data fills the
        /// placeholders; later definitions of that type add nothing, so the chart maximum grows by
        /// 5 or 4 once per artist and type.
        /// </summary>
        public void CreateSlot(CardDataWrapper.Data data, CardBookChart chart)
        {
            List<CardBookSlot> list = GetSlotList(data.Type);

            if (list == null)
            {
                if (data.Type == CardType.Normal)
                {
                    list = new List<CardBookSlot>();
                    list.Add(new CardBookSlot(data, CardGrade.R, false));
                    list.Add(new CardBookSlot(data, CardGrade.S, false));
                    list.Add(new CardBookSlot(data, CardGrade.A, false));
                    list.Add(new CardBookSlot(data, CardGrade.B, false));
                    list.Add(new CardBookSlot(data, CardGrade.C, false));
                }
                else
                {
                    list = new List<CardBookSlot>();
                    list.Add(new CardBookSlot(data, CardGrade.R, false));
                    list.Add(new CardBookSlot(data, CardGrade.S, false));
                    list.Add(new CardBookSlot(data, CardGrade.A, false));
                    list.Add(new CardBookSlot(data, CardGrade.B, false));
                }

                SlotList.Add(data.Type, list);

                chart.ValueMax  += list.Count;
            }
        }

        public List<CardBookSlot> GetSlotList(CardType type)
        {
            List<CardBookSlot> result = null;

            if (SlotList.TryGetValue(type, out result))
            {
                return result;
            }

            return null;
        }

        public int AddSlot(CardBookChart chart, CardBookSlot slot)
        {
            List<CardBookSlot> list = GetSlotList(slot.Data.Type);
            if (list == null)
            {
                return 0;
            }

            // Heart comes from the grade table for the card's type; types other than Normal, Sign
            // and Prism give 0.
            int heart = 0;
            switch (slot.Data.Type)
            {
                case CardType.Normal:       { heart             += CardGradeDataWrapper.GetData(slot.Grade).NormalHeart;    } break;
                case CardType.Sign:         { heart             += CardGradeDataWrapper.GetData(slot.Grade).SignatureHeart; } break;
                case CardType.Prism:        { heart             += CardGradeDataWrapper.GetData(slot.Grade).PrismHeart;     } break;
            }

            // Maps the grade to its list position in the order CreateSlot adds placeholders; C
            // exists only in Normal lists, which have 5 entries.
            int gradeIndex = -1;

            switch (slot.Grade)
            {
                case CardGrade.R: { gradeIndex                  = 0; } break;
                case CardGrade.S: { gradeIndex                  = 1; } break;
                case CardGrade.A: { gradeIndex                  = 2; } break;
                case CardGrade.B: { gradeIndex                  = 3; } break;
                case CardGrade.C: { gradeIndex                  = 4; } break;
            }

            CardBookSlot target = list[gradeIndex];

            if (target == null)
            {
                return 0;
            }

            // A registered slot is kept and gives no heart, so repeated copies count once;
            // otherwise the new slot replaces the placeholder and the chart's Value rises by 1.
            if (target.IsRegistered)
            {
                return 0;
            }
            else
            {
                list[gradeIndex]    = slot;
                chart.Value         += 1;

                return heart;
            }
        }

        /// <summary>
        /// Each registered slot adds its card code and grade name, e.g. code 1203 with grade S
        /// gives "1203_S".
        /// </summary>
        public void SaveSync(List<string> array)
        {
            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    if (slot.IsRegistered)
                    {
                        array.Add(string.Format("{0}_{1}", slot.Data.Code, slot.Grade));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same code_grade string as SaveSync and marks registered slots absent from
        /// array as new; a null array marks every registered slot new. Slots that are already new
        /// stay new, and isResult is true if this artist flagged any slot.
        /// </summary>
        public void LoadSync(List<string> array, Action<bool> callback)
        {
            bool isResult = false;

            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    if (slot.IsRegistered)
                    {
                        string temp = string.Format("{0}_{1}", slot.Data.Code, slot.Grade);

                        if (array != null)
                        {
                            if (!array.Contains(temp))
                            {
                                slot.IsNew  = true;
                                isResult    = true;
                            }
                        }
                        else
                        {
                            slot.IsNew  = true;
                            isResult    = true;
                        }
                    }
                }
            }

            if (callback != null)
            {
                callback(isResult);
            }
        }

        public bool IsNew()
        {
            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    if (slot.IsNew)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the new flag on all slots, registered or not.
        /// </summary>
        public void HideNew()
        {
            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    slot.IsNew = false;
                }
            }
        }

        /// <summary>
        /// Queues the small image of every slot, including unregistered placeholders.
        /// </summary>
        public void Preload(string key)
        {
            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    slot.Data.PreloadSmall(key, slot.Grade);
                }
            }
        }

        public int GetCount()
        {
            int result = 0;

            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                for (int i = 0; i < list.Count; i++)
                {
                    CardBookSlot slot = list[i];

                    if (slot == null)
                    {
                        continue;
                    }

                    if (slot.IsRegistered)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Capacity is the total length of the lists, e.g. Normal plus Sign gives 5 + 4 = 9.
        /// </summary>
        public int GetMaxCount()
        {
            int result = 0;

            foreach (var kv in SlotList)
            {
                List<CardBookSlot> list = kv.Value;

                result += list.Count;
            }

            return result;
        }
    }
}
