/*
 * Ranking wraps one ranked user: a User built from an IUser entity, a score and rank, an optional
 * per-music record and an optional update time. The record and time values are read through
 * interfaces and fall back to null or -1 when absent. Compare sorts rankings by score, then
 * recency, then user id. RecordInfo stores one music's score and theme.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// 랭킹 정보.
    /// </summary>
    public class Ranking
    {
        /// <summary>
        /// 기본 생성자.
        /// </summary>
        public Ranking() { }

        /// <summary>
        /// 사용자 엔티티를 수용하는 생성자.
        /// </summary>
        /// <param name="user">사용자 엔티티.</param>
        public Ranking(IUser user)
        {
            // Goes through UpdateUser, so User is created here. After the parameterless
            // constructor, User stays null until UpdateUser or the setter assigns it.
            UpdateUser(user);
        }

        /// <summary>
        /// 랭킹 사용자.
        /// </summary>
        public User User { get; set; }
        /// <summary>
        /// True only when someone is logged in and both the object id and the nickname match the
        /// current user. An entry carrying an older nickname for the same id therefore yields
        /// false.
        /// </summary>
        public bool IsMe 
        {
            get 
            {
                if(!LoginControl.IsLogined || User == null) 
                {
                    return false;
                }

                if(User.ObjectId == UserControl.ObjectId && this.Name == UserControl.Nickname)
                {
                    return true;
                }

                return false;
            }
        }

        // 임시 참조 
        /// <summary>
        /// 사용자 닉네임.
        /// </summary>
        public string Name { get { return User != null ? User.Name : string.Empty; } }

        /// <summary>
        /// 프로필 아이콘 번호.
        /// </summary>
        public long ProfileCode { get { return User != null ? User.ProfileCode : -1; } }

        /// <summary>
        /// 사용자가 선택한 국가.
        /// </summary>
        public long NationCode { get { return User != null ? User.NationCode : -1; } }

        /// <summary>
        /// 랭킹.
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// 점수.
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 기록.
        /// </summary>
        public IRankingRecord Record { get; set; }
        
        /// <summary>
        /// 최상위 기록
        /// </summary>
        public RecordInfo TopRecord { get { return Record != null ? Record.TopRecord : null; } }

        /// <summary>
        /// 상위 5곡 기록.
        /// </summary>
        public List<RecordInfo> RecordList { get { return Record != null ? Record.List : null; } }
        
        /// <summary>
        /// 지정곡 기록.
        /// </summary>
        public RecordInfo AppointRecord { get { return Record != null ? Record.AppointRecord : null; } }

        /// <summary>
        /// 갱신 시간.
        /// </summary>
        public IRankingTime UpdatedAt { get; set; }

        /// <summary>
        /// 갱신 시간(밀리초).
        /// </summary>
        public long UpdatedTimeMs { get { return UpdatedAt != null ? UpdatedAt.UpdatedTimeMs : -1; } }

        /// <summary>
        /// 갱신 시간. UTC.
        /// </summary>
        public DateTime UpdatedTime { get { return UpdatedAt != null ? UpdatedAt.UpdatedTime : SystemExtension.DateNone; } }

        /// <summary>
        /// 랭킹을 정렬합니다.
        /// </summary>
        /// <param name="l">정렬 대상.</param>
        /// <param name="r">정렬 대상.</param>
        /// <returns>비교 값(int).</returns>
        public static int Compare(Ranking l, Ranking r)
        {
            // Returns negative when l should come first. Higher Score comes first; at equal score
            // the larger UpdatedTimeMs wins, and a ranking without UpdatedAt reads as -1, so it
            // goes after any dated one. For example, scores 500 and 400 return -1 for l=500. User
            // is dereferenced only when score and time tie.
            if(l.Score < r.Score)
            {
                return 1;
            }
            if(l.Score > r.Score)
            {
                return -1;
            }
            if(l.UpdatedTimeMs < r.UpdatedTimeMs)
            {
                return 1;
            }
            if(l.UpdatedTimeMs > r.UpdatedTimeMs)
            {
                return -1;
            }
            if(l.User.ObjectId < r.User.ObjectId)
            {
                return 1;
            }
            if(l.User.ObjectId > r.User.ObjectId)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Reuses an existing User object instead of replacing it, so anything holding that User
        /// sees the new entity.
        /// </summary>
        public void UpdateUser(IUser user)
        { 
            if(null == User)
            {
                User = new User();                
            }
            User.SetEntity(user);
        }

        public void Preload(string key)
        {
            User.Preload(key);
        }

        /// <summary>
        /// Returns -1 when there is no record list or the index is outside it. For example, a
        /// five-entry list with index 5 gives -1.
        /// </summary>
        public int GetRecordScore(int index)
        {
            if(null == RecordList || index < 0 || RecordList.Count <= index)
            {
                return -1;
            }

            return RecordList[index].Score;
        }

        /// <summary>
        /// Uses the same bounds rule as GetRecordScore, with -1 as the out-of-range result.
        /// </summary>
        public short GetRecordMusic(int index)
        {
            if(null == RecordList || index < 0 || RecordList.Count <= index)
            {
                return -1;
            }

            return RecordList[index].MusicID;
        }
    }

    public class RecordInfo
    {
        public short MusicID;
        public int Score;
        public short Theme;          

        public RecordInfo(short id, int score, short theme)
        {
            this.MusicID = id;
            this.Score = score;
            this.Theme = theme;
        }
    }
}
