/*
 * Builds a static table of card grade settings keyed by code from the Storage list of
 * CardGradeData. GetData(CardGrade) casts the enum to its short code, so grades and codes share
 * one key space. Open resets the table and wraps each record. IsContain maps a numeric grade value
 * to the entry whose range holds it, and CheckRare uses an entry's RareRate to roll whether a
 * grade drops one step.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using Ext.Unity3D;

namespace Quaretra
{
    /// <summary>
    /// 카드 등급 데이터 관리
    /// </summary>
    public static class CardGradeDataWrapper
    {
        /// <summary>
        /// 카드 등급 데이터 맵
        /// </summary>
        public static Dictionary<short, CardGradeDataWrapper.Data> Map
        {
            // Null until Open runs and again after Close.
            get;
            private set;
        }

        /// <summary>
        /// 개봉 여부
        /// </summary>
        public static bool IsOpened
        {
            get;
            private set;
        }

        /// <summary>
        /// 개방.
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            // Sized from Storage.Count up front so the dictionary does not need to grow during the
            // loop.
            Map = new Dictionary<short, Data>(Storage<short, CardGradeData>.Count);

            LinkedListNode<KeyValuePair<short, CardGradeData>> node = Storage<short, CardGradeData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardGradeData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Add throws on a repeated key, which stops Open with IsOpened already true.
                Map.Add(pair.Key, data);
            }
        }

        /// <summary>
        /// 폐쇄.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                Map = null;
            }
        }

        /// <summary>
        /// 데이터 취득
        /// </summary>
        /// <param name="code">코드</param>
        /// <returns>데이터</returns>
        public static Data GetData(short code)
        {
            // Returns null when the table is closed or the code is absent.
            if (IsOpened)
            {
                Data value = null;

                if (Map.TryGetValue(code, out value))
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// 데이터 가져오기.
        /// </summary>
        /// <param name="grade">그레이드.</param>
        /// <returns>데이터.</returns>
        public static Data GetData(CardGrade grade)
        {
            // Casts the enum to short, so this finds the entry whose code equals the enum's
            // underlying number.
            return GetData((short)grade);
        }

        /// <summary>
        /// 해당 등급 확인
        /// </summary>
        /// <param name="gradeValue">등급 값</param>
        public static Data IsContain(double gradeValue)
        {
            // Enumerates Map without checking IsOpened, so it must only be called while the table
            // is open. Otherwise Map is null and the loop throws.
            foreach (KeyValuePair<short, Data> pair in Map)
            {
                Data data = pair.Value;

                // Ranges are open at the bottom and closed at the top. With entries (0, 10] and
                // (10, 20], a value of 10 picks the first, 10.5 picks the second, and 0 matches
                // neither. If ranges overlap, the first match in Dictionary enumeration order
                // wins.
                if (data.MinGradeValue < gradeValue && gradeValue <= data.MaxGradeValue)
                {
                    return data;
                }
            }

            // No range holds the value.
            return null;
        }

        /// <summary>
        /// 레어 여부 적용.
        /// </summary>
        /// <param name="grade">카드 등급.</param>
        /// <returns>변동된 등급 반환.</returns>
        public static CardGrade CheckRare(CardGrade grade)
        {
            // Without an entry for this grade, no roll is made and the grade comes back unchanged.
            Data data = GetData(grade);
            if (data != null)
            {
                int r = UnityExtension.Random(100);
                // The roll is compared with RareRate using less-than. With RareRate 25, a roll of
                // 10 demotes the grade and a roll of 25 does not.
                if (r < data.RareRate)
                {
                    // Each listed grade moves one step: R to S, S to A, A to B and B to C. Any
                    // other grade passes through unchanged even when the roll hits.
                    switch (grade)
                    {
                        case CardGrade.B:
                            return CardGrade.C;
                        case CardGrade.A:
                            return CardGrade.B;
                        case CardGrade.S:
                            return CardGrade.A;
                        case CardGrade.R:
                            return CardGrade.S;
                    }
                }
            }

            return grade;
        }

        /// <summary>
        /// 데이터
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The wrapped record; every property is a direct read of one of its fields.
            /// </summary>
            CardGradeData data;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="data">다운로드 데이터</param>
            public Data(CardGradeData data)
            {
                this.data = data;
            }

            /// <summary>
            /// 코드
            /// </summary>
            public short Code
            {
                get
                {
                    return data.code;
                }
            }

            /// <summary>
            /// 등급 값
            /// </summary>
            public double GradeValue
            {
                get
                {
                    return data.gradeValue;
                }
            }

            /// <summary>
            /// 최소 등급 값
            /// </summary>
            public double MinGradeValue
            {
                get
                {
                    return data.minGradeValue;
                }
            }

            /// <summary>
            /// 최대 등급 값
            /// </summary>
            public double MaxGradeValue
            {
                get
                {
                    return data.maxGradeValue;
                }
            }

            /// <summary>
            /// 최대 레벨.
            /// </summary>
            public short MaxLevel
            {
                get
                {
                    return data.maxLevel;
                }
            }

            /// <summary>
            /// 강화 비용.
            /// </summary>
            public int UpgradePrice
            {
                get
                {
                    return data.upgradePrice;
                }
            }

            /// <summary>
            /// 레어 확률.
            /// </summary>
            public short RareRate
            {
                get
                {
                    return data.rareRate;
                }
            }

            /// <summary>
            /// 노말 하트
            /// </summary>
            public int NormalHeart
            {
                get
                {
                    return data.normalAP;
                }
            }

            /// <summary>
            /// 프리즘 하트
            /// </summary>
            public int PrismHeart
            {
                get
                {
                    return data.prizmAP;
                }
            }

            /// <summary>
            /// 싸인 하트
            /// </summary>
            public int SignatureHeart
            {
                get
                {
                    return data.signAP;
                }
            }
        }
    }
}
