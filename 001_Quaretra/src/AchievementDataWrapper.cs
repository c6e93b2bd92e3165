using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using Ext.String;
using Ext.Unity3D.Cdn;


namespace Quaretra
{
    /// <summary>
    /// Static lookup built from the achievement asset storage, with a display list sorted by Index.
    /// </summary>
    public sealed class AchievementDataWrapper
    {
        /// <summary>
        /// 웹 에셋 데이터가 개방된 상태인지 확인합니다.
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 코드-상품 데이터 사전.
        /// </summary>
        public static Dictionary<long, Data> Map { get; private set; }

        /// <summary>
        /// 표시할 상품 목록.
        /// </summary>
        public static List<Data> DisplayList { get; private set; }

        /// <summary>
        /// 데이터를 개방합니다. 
        /// Storage 클래스 초기화 이후 실행 가능합니다.
        /// </summary>
        public static void Open()
        {
            // Resets first so that a repeated Open rebuilds rather than adds to old maps.
            Close();

            IsOpened = true;
            Map = new Dictionary<long, Data>();
            DisplayList = new List<Data>();
            
            // 데이터 생성
            LinkedListNode<KeyValuePair<long, AchievementData>> node = Storage<long, AchievementData>.First;
            // Advances node before building Data, so the loop keeps going whatever the constructor
            // does.
            while (null != node)
            {
                KeyValuePair<long, AchievementData> item = node.Value;

                node = node.Next;
                
                Data newData = new Data(item.Value);
                // A duplicate key throws and leaves the wrapper half-built with IsOpened true.
                Map.Add(item.Key, newData);
            }

            // 표시 목록 갱신
            UpdateDisplayList();
        }

        /// <summary>
        /// 데이터를 폐기합니다. 데이터를 개방하기 이전으로 초기화합니다.
        /// </summary>
        public static void Close()
        {
            if(IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        /// <summary>
        /// 상품 코드로 해당하는 객체를 가져옵니다.
        /// 범위 밖 값이 비정상적 입니다.
        /// </summary>
        /// <param name="code">상품 코드.</param>
        /// <returns>클라이언트 상품 객체.</returns>
        public static Data GetData(long code)
        {
            // Returns null while closed or for an unknown code.
            if (IsOpened)
            {
                Data item = null;
                if (Map.TryGetValue(code, out item))
                {
                    return item;
                }
            }
            return null;
        }
        
        /// <summary>
        /// 상품 표시 목록을 갱신합니다.
        /// 배열후 실제 유효기간 검사 후 표시목록에 반영합니다.
        /// </summary>
        public static void UpdateDisplayList()
        {
            // Lists every achievement, without a term check, sorted by ascending Index. A closed
            // wrapper leaves the list untouched.
            if(IsOpened)
            {
                if (null == DisplayList)
                {
                    DisplayList = new List<Data>();
                }
                DisplayList.Clear();

                DateTime now = TimeControl.CurrentTime;

                Dictionary<long, Data>.Enumerator enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data item = enumerator.Current.Value;

                        DisplayList.Add(item);

                    }
                    catch (Exception exception)
                    {
                        DebugX.LogWarning(exception);
                    }
                }
                DisplayList.Sort
                (
                    delegate (Data l, Data r)
                    {
                        if (l.Index < r.Index)
                        {
                            return -1;
                        }
                        if (l.Index > r.Index)
                        {
                            return 1;
                        }
                        return 0;
                    }
                );
            }
        }

        /// <summary>
        /// 서버 에셋 상품 데이터.
        /// </summary>
        public class Data : Product
        {
            private AchievementData data;
            
            /// <summary>
            /// 기본 생성자. 원본 데이터를 통해 생성해야 합니다.
            /// </summary>
            /// <param name="data">원본 데이터.</param>
            public Data(AchievementData data) : base(data)
            {
                this.data = data;
                
                // The lookup runs while Map is still being filled, so a link to an entry that is
                // not yet added gives null here and is resolved when NextData is read.
                NextData = AchievementDataWrapper.GetData(this.data.achievementLink);
                
                MissionData = MissionDataWrapper.GetData(this.data.conditionCode);
                
            }
            
            
            // 임시 참조
            /// <summary>
            /// 코드.
            /// </summary>
            public long Code { get { return data.code64; } }
            
            /// <summary>
            /// 인덱스 번호.
            /// </summary>
            public short Index { get { return data.index; } }

            private Data nextData;

            public Data NextData
            {
                get
                {
                    if (null == nextData)
                    {
                        nextData = AchievementDataWrapper.GetData(this.data.achievementLink);
                    }
                    return nextData;
                }
                private set { nextData = value; }
            }
            
            /// <summary>
            /// 실제 이름.
            /// </summary>
            public string Name
            {
                get
                {
                    // Non-NON locale types format the title with achievementIndex as {0}.
                    if(this.data.localeType == (short)SpecialType.NON)
                    {
                        return LocaleControl.GetString(data.titleLocale);
                    }
                    else
                    {
                        return string.Format(LocaleControl.GetString(data.titleLocale), this.data.achievementIndex);
                    }
                   
                }
            }

            /// <summary>
            /// 실제 설명.
            /// </summary>
            public string Description
            {
                get
                {
                    if (this.data.localeType == (short)SpecialType.NON)
                    {
                        return LocaleControl.GetString(data.descLocale);
                    }
                    else
                    {
                        // The value is inserted comma-separated. For example, 12000 becomes
                        // "12,000".
                        return string.Format(LocaleControl.GetString(data.descLocale), this.data.value.ToCommaSeparatedStringL(3));
                    }
                }
            }

            /// <summary>
            /// 타입.
            /// </summary>
            public short Type { get { return data.type; } }

            /// <summary>
            /// 조건.
            /// </summary>
            public MissionDataWrapper.Data MissionData { get; private set; }
            
            /// <summary>
            /// 값.
            /// </summary>
            public long Value { get { return data.value; } }

            /// <summary>
            /// 표시 시간 제한을 확인합니다.
            /// </summary>
            public bool IsTimeLimit { get { return null != this.data.timeStartAt && null != this.data.timeEndAt; } }

            /// <summary>
            /// 유효기간.
            /// </summary>
            public Term DisplayTerm { get { return data.ToTerm(0, 0); } }

            /// <summary>
            /// 보상(아이콘).
            /// </summary>
            public WWWFile.DownloadPath RewardIconPath { get { ExtraResourceDataWrapper.Data data_ = ExtraResourceDataWrapper.GetData(data.rewardIcon); if (data_ != null) { return data_.DownloadPath; } else { return null; } } }

            /// <summary>
            /// 표시되고 있는 상품인지 확인합니다.
            /// </summary>
            /// <param name="now">현재 시간.</param>
            /// <returns>참 또는 거짓.</returns>
            public bool IsDisplayed(DateTime now)
            {               
                return DisplayTerm.Contains(now);
            }
        }
    }
}
