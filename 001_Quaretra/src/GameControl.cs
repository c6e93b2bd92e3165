/*
 * Holds process-wide game state as static members. This covers player settings kept in Unity
 * PlayerPrefs, the current album, song and difficulty choice, score and gauge balance values, and
 * a local mirror of per-song records kept in Storage<short, Record>. Song-selection logic reads
 * those records to count stars, decide whether a song is locked and find which earlier song must
 * be cleared first. A play starts with StageStart, and StageComplete sends the Results object
 * created by OpenResults or LoadResults to the server and hands out rewards. Server wrappers
 * answer through callbacks, with 1000 for success and a failure code otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Ext.Event;
using Newtonsoft.Json;
using Quaretra.Network.Storage;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    /// <summary>
    /// Static, so every member is shared by the whole process; values not read from PlayerPrefs
    /// start from their initializers on each launch.
    /// </summary>
    public static class GameControl
    {
        public static short AutoSyncMusic = 0;
        public static short[] AutoSyncCards = new short[] { 0, 3, 6, 9, 12, 15, 18 };

        /// <summary>
        /// Bounds for the calibration offset. The Calibration setter stores any float it is given
        /// without clamping, so a value outside -0.2..0.2 is kept unless the caller limits it
        /// first.
        /// </summary>
        public const float CALI_MIN = -0.2f;
        public const float CALI_MAX = 0.2f;

        /// <summary>
        /// Each PlayerPrefs-backed setting reads the key on every get and writes it on every set,
        /// with no cached copy; the second argument of each Get is what is returned before the key
        /// has ever been written (here 0).
        /// </summary>
        public static int NoteScaleIndex
        {
            get
            {
                return PlayerPrefs.GetInt("setting_note_scale_index", 0);
            }
            set
            {
                PlayerPrefs.SetInt("setting_note_scale_index", value);
            }
        }

        /// <summary>
        /// Default 1.0 when unset. Stored separately from NoteScaleIndex, and nothing in this class
        /// derives one from the other.
        /// </summary>
        public static float NoteScale
        {
            get
            {
                return PlayerPrefs.GetFloat("setting_note_scale", 1.0f);
            }
            set
            {
                PlayerPrefs.SetFloat("setting_note_scale", value);
            }
        }

        public static int NoteSync
        {
            get
            {
                return PlayerPrefs.GetInt("setting_sync", 0);
            }
            set
            {
                PlayerPrefs.SetInt("setting_sync", value);
            }
        }
        /// <summary>
        /// Default 0 when unset; CALI_MIN and CALI_MAX give the range it is checked against
        /// elsewhere, not here.
        /// </summary>
        public static float Calibration
        {
            get
            {
                return PlayerPrefs.GetFloat("setting_cali", 0f);
            }
            set
            {
                PlayerPrefs.SetFloat("setting_cali", value);
            }
        }

        /// <summary>
        /// Stored as an int flag: true writes 1 and false writes 0, and on read any stored value
        /// other than 1 counts as false.
        /// </summary>
        public static bool IsLowQuality
        {
            get
            {
                return PlayerPrefs.GetInt("setting_lowq", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("setting_lowq", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns -1 when the key has never been written, which lets a caller tell an unset
        /// quality from any stored level of 0 or more.
        /// </summary>
        public static int Quality
        {
            get
            {
                return PlayerPrefs.GetInt("setting_quality", -1);
            }
            set
            {
                PlayerPrefs.SetInt("setting_quality", value);
            }
        }

        /// <summary>
        /// The setter writes the flag before broadcasting the update event, so a listener that
        /// reads IsBluetooth in its handler already sees the new value. The event carries a null
        /// payload and is raised on every set, even when the value does not change.
        /// </summary>
        public static bool IsBluetooth
        {
            set
            {
                PlayerPrefs.SetInt("setting_bluetooth", value ? 1 : 0);
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.bluetooth", null);
            }
            get
            {
                return PlayerPrefs.GetInt("setting_bluetooth", 0) == 1;
            }
        }
        /// <summary>
        /// Held in memory only: the setter does not write PlayerPrefs, and Open overwrites this
        /// field from the stored setting_bluetooth_time value (0 when absent), so an in-memory
        /// change lasts only until the next Open.
        /// </summary>
        static float bluetoothDelayTime = 0f;
        public static float BluetoothDelayTime
        {
            set
            {
                bluetoothDelayTime = value;
            }
            get
            {
                return bluetoothDelayTime;
            }
        }

        /// <summary>
        /// True between Open and Close; Close does nothing while this is false.
        /// </summary>
        public static bool IsOpened
        {
            get;
            private set;
        }

        public static void Open()
        {
            // Close runs first so that reopening an already open session still clears the chapter
            // rewards and headphone event state before the flag is raised again.
            Close();

            IsOpened = true;

            BluetoothDelayTime = PlayerPrefs.GetFloat("setting_bluetooth_time", 0);
        }

        public static void Close()
        {
            // Selections stored in PlayerPrefs and the in-memory force-select values are not
            // touched here, so they carry over to the next Open.
            if (IsOpened)
            {
                IsOpened = false;

                // 강제 보상 종료
                OwnChapterRewards = null;

                // With the event flag off, StageStart goes back to charging the song's own
                // per-difficulty headphone cost.
                isHeadphoneEventOpen = false;
                headphoneCount = 0;
            }
        }

        public static bool bDuplLogin = false;

        public static bool IsCheat = true;

        #region Play Category
        /// <summary>
        /// Album choice kept in PlayerPrefs under the key as written, so it survives restarts; -1
        /// means no album has been stored.
        /// </summary>
        public static int SelectedAlbumCode
        {
            get
            {
                return PlayerPrefs.GetInt("qwkiopvngerqsckyu", -1);
            }
            set
            {
                PlayerPrefs.SetInt("qwkiopvngerqsckyu", value);
            }
        }

        /// <summary>
        /// Stored as the enum's underlying int and cast back on read; EASY is returned when the key
        /// is absent.
        /// </summary>
        public static Difficult SelectedDifficult
        {
            get
            {
                return (Difficult)PlayerPrefs.GetInt("cfg_dif", (int)Difficult.EASY);
            }
            set
            {
                PlayerPrefs.SetInt("cfg_dif", (int)value);
            }
        }

        private static short SelectedMusicCode_;

        /// <summary>
        /// Read as an int and narrowed to short, with -1 when the key is absent; SelectedMusic and
        /// StageStart both read this value.
        /// </summary>
        public static short SelectedMusicCode
        {
            get
            {
                return (short)PlayerPrefs.GetInt("fdgsnjrgsergvern", -1);
            }
            set
            {
                PlayerPrefs.SetInt("fdgsnjrgsergvern", value);
            }
        }

        /// <summary>
        /// Resolved through MusicDataWrapper.GetData on every access rather than cached, so it
        /// follows any change to SelectedMusicCode at once. IsHighQualityMusic, IsMultiTempo and
        /// StageStart dereference the result directly, so they need a selected code that resolves
        /// to music data.
        /// </summary>
        public static MusicDataWrapper.Data SelectedMusic
        {
            get
            {
                return MusicDataWrapper.GetData(SelectedMusicCode);
            }
        }

        /// <summary>
        /// 선곡에 사용되는 롤백 키 (캐릭터 선택시 일시 저장)
        /// </summary>
        public static short ForceSelectedMusicCode
        {
            get
            {
                return forceSelectMusicCode_;
            }
            set
            {
                forceSelectMusicCode_ = value;
            }
        }

        /// <summary>
        /// -1 means no rollback code is held. Unlike SelectedMusicCode this lives only in memory,
        /// so it is lost on restart.
        /// </summary>
        static short forceSelectMusicCode_ = -1;

        /// <summary>
        /// PlayMode is an auto-property of this enum, so before any assignment it reads as Game,
        /// the value 0.
        /// </summary>
        public enum PLAYMODE_TYPE
        {
            Game = 0,
            AutoSync = 1,
        }

        public static PLAYMODE_TYPE PlayMode
        {
            get;
            set;
        }

        /// <summary>
        /// When isHeadphoneEventOpen is true, StageStart charges headphoneCount instead of the
        /// song's per-difficulty headphone cost and also sends that count to the server; otherwise
        /// -1 is sent. Close resets both fields.
        /// </summary>
        public static bool isHeadphoneEventOpen = false;
        public static int headphoneCount = 0;

        /// <summary>
        /// Set by StageStart when headphones are used, from whether the collect window is open, and
        /// cleared by StageComplete if the window has closed by the time the stage ends; while it
        /// stays true, StageComplete credits the collected items.
        /// </summary>
        public static bool IsCollectEvent
        {
            get
            {
                return isCollectEvent;
            }
            set
            {
                isCollectEvent = value;
            }
        }
        static bool isCollectEvent = false;

        public static short ForceSelectedAlbumCode
        {
            get
            {
                return forceSelectAlbumCode_;
            }
            set
            {
                forceSelectAlbumCode_ = value;
            }
        }
        /// <summary>
        /// -1 means no forced album; kept in memory only.
        /// </summary>
        static short forceSelectAlbumCode_ = -1;

        public static short ForceSelectDifficult
        {
            get
            {
                return forceSelectDifficult_;
            }
            set
            {
                forceSelectDifficult_ = value;
            }
        }
        /// <summary>
        /// Holds a raw short rather than a Difficult value, with -1 meaning no forced difficulty.
        /// </summary>
        static short forceSelectDifficult_ = -1;

        public static bool IsHighQualityMusic
        {
            get
            {
                return SelectedMusic.IsHighQuality;
            }
        }

        public static bool IsMultiTempo
        {
            get
            {
                return SelectedMusic.IsMultiTempo;
            }
        }

        //------------------------------------------------------
        /* 게임 밸런스 */
        public static int NoteBalanceValue = 10000;

        /// <summary>
        /// MISS : 0, GREAT : 0.5, PERFECT : 1, SPERFECT : 2
        /// </summary>
        public static float JudgementScoreMiss = 0.0f;
        public static float JudgementScoreGood = 0.5f;
        public static float JudgementScorePerfect = 1.0f;
        public static float JudgementScoreSuperPerfect = 2.0f;

        //------------------------------------------------------
        /* 난이도 보너스*/
        public static double DifficultyBonusEasy = 0.8f;
        public static double DifficultyBonusNormal = 0.9f;
        public static double DifficultyBonusHard = 1.0;

        //------------------------------------------------------
        /* 피버 레벨 보너스 관련 */
        public static double FeverLevel_1_Score = 0.1f;
        public static double FeverLevel_2_Score = 0.2f;
        public static double FeverLevel_3_Score = 0.3f;
        public static double FeverLevel_4_Score = 0.4f;

        //------------------------------------------------------
        // 피버 레벨업 조건
        public static int FeverLevelEnterCount = 10;

        // 게이지 Count 1개당 Fever Level당 초당 게이지 충전 ==> 레벨1 부터 시작
        public static float FeverLevel_1_Enter = 10;   // => 10개는 레벨1에 머물러야함. 빨라도 10초
        public static float FeverLevel_2_Enter = 12;   // => 빨라도 12초
        public static float FeverLevel_3_Enter = 14;   // => 빨라도 14초
        public static float FeverLevel_4_Enter = 16;   // => 빨라도 16초
        public static float FeverLevel_5_Enter = 16;   // => 빨라도 16초
        //------------------------------------------------------

        //------------------------------------------------------
        /* 라이프 게이지 */
        public static float LifeGaugeMax = 100;

        /// <summary>
        /// Per-difficulty gauge tuning against a LifeGaugeMax of 100: the penalty rises 10, 20, 30
        /// and the recovery falls 1, 0.5, 0.3334 from Easy to Hard, while the card penalty and card
        /// recovery are 0.05 at every level.
        /// </summary>
        public static float LifeGaugeEasyPenalty = 10;
        public static float LifeGaugeEasyRecover = 1f;
        public static float LifeGaugeEasyCardPenalty = 0.05f;
        public static float LifeGaugeEasyCardRecover = 0.05f;

        public static float LifeGaugeNormalPenalty = 20;
        public static float LifeGaugeNormalRecover = 0.5f;
        public static float LifeGaugeNormalCardPenalty = 0.05f;
        public static float LifeGaugeNormalCardRecover = 0.05f;

        public static float LifeGaugeHardPenalty = 30;
        public static float LifeGaugeHardRecover = 0.3334f;
        public static float LifeGaugeHardCardPenalty = 0.05f;
        public static float LifeGaugeHardCardRecover = 0.05f;

        public static float JudgementLifeGood = 0;
        public static float JudgementLifePerfect = 1f;
        public static float JudgementLifeSuperPerfect = 1f;
        //------------------------------------------------------

        public static int SpecialNoteMax = 7;
        public static int SpecialNoteCountEasy = 15;
        public static int SpecialNoteCountNormal = 20;
        public static int SpecialNoteCountHard = 25;

        //------------------------------------------------------
        /* 카드 */
        public static int CardBalanceValue = 3;

        /* 슈퍼스타 */
        public static readonly float[] NoteScaleConst = { 1f, 0.9f, 0.8f }; // 각 단계에 해당 하는 의 노트 너비 비율

        /* RP */
        public static int RPBonus = 275; // 기본 RP 보상
        public static int RPBonusRevision = 9000;
        public static int RPBonusEasy = 30;
        public static int RPBonusNormal = 75;
        public static int RPBonusHard = 150;

        public static int SelectedMusicCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Computed lazily, with 0 treated as not yet computed, so a player whose records hold no
        /// stars triggers a full recount on every read. Once non-zero the cached total is not
        /// refreshed by SetRecord_ForClient; GetStageStatus recomputes it after a server refresh.
        /// </summary>
        public static int StarCountAll
        {
            get
            {
                if (StarCountAll_ == 0) // 초기화가 안되어있다면 계산
                    CalcStarCountAll();

                return StarCountAll_;
            }
        }
        static int StarCountAll_ = 0;

        /// <summary>
        /// null means no chapter reward is known, which IsAlreadyOwnChapterReward reports as not
        /// owned; Close sets it back to null.
        /// </summary>
        static HashSet<short> OwnChapterRewards = null;

        /// <summary>
        /// Rebuilds StarCountAll_ from scratch over every local record.
        /// </summary>
        static void CalcStarCountAll()
        {
            // The total is reset before summing and stays 0 when record storage is not open, so
            // StarCountAll tries again on its next read.
            StarCountAll_ = 0;

            // Record 별 별갯수 체크
            if (Storage<short, Record>.IsOpened)
            {
                foreach (Record record in Storage<short, Record>.Values)
                {
                    // Each record adds its stars on all three difficulties, as counted by
                    // GetRecordStarCount.
                    StarCountAll_ += GameControl.GetRecordStarCount(record);
                }

            }
        }

        public static bool IsAlreadyOwnChapterReward(short chapterCode)
        {
            if (GameControl.OwnChapterRewards == null)
            {
                return false;
            }

            return GameControl.OwnChapterRewards.Contains(chapterCode);
        }
        #endregion // Play Category

        #region Select Music Category
        /// <summary>
        /// score and code are in/out: the caller seeds score (for example 0), and each easy, normal
        /// or hard high score strictly above the running best and above 0 replaces both. Ties keep
        /// the earlier winner, so with song A at hard 800 met before song B at normal 800, code
        /// stays A. If nothing beats the seed, or storage is not open, both are left as passed in.
        /// </summary>
        public static void BestScoreMusic(ref int score, ref int code)
        {
            if (Storage<short, Record>.IsOpened)
            {

                foreach (Record record in Storage<short, Record>.Values)
                {
                    if (record.easyHighscore > score && record.easyHighscore > 0)
                    {
                        score = record.easyHighscore;
                        code = record.musicID;
                    }

                    if (record.normalHighscore > score && record.normalHighscore > 0)
                    {
                        score = record.normalHighscore;
                        code = record.musicID;
                    }

                    if (record.hardHighscore > score && record.hardHighscore > 0)
                    {
                        score = record.hardHighscore;
                        code = record.musicID;
                    }
                }

            }
        }

        /// <summary>
        /// Same running-maximum pattern as BestScoreMusic over play counts: a record replaces count
        /// and code only when its count is above both the seed and 0, so a store where every count
        /// is 0 leaves the seeds untouched.
        /// </summary>
        public static void MostPlayMusic(ref int count, ref int code)
        {
            if (Storage<short, Record>.IsOpened)
            {
                foreach (Record record in Storage<short, Record>.Values)
                {
                    if (record.count > count && record.count > 0)
                    {
                        count = record.count;
                        code = record.musicID;
                    }
                }

            }
        }

        /// <summary>
        /// Thin lookup in record storage; every caller in this class treats a null result as no
        /// record for that music code.
        /// </summary>
        public static Record GetRecord(short musicCode)
        {
            Record record = Storage<short, Record>.Find(musicCode);

            return record;
        }

        /// <summary>
        /// 선택한 음악의 선행 되는 곡 중 클리어 하지 않은 최초의 곡을 반환한다.
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        public static MusicDataWrapper.Data GetMustClearMusic(MusicDataWrapper.Data md, Difficult difficult)
        {
            // Walks the display list backwards from the entry just before md, so md.Index is taken
            // as its position in SelectMusicControl's display order. Purchased predecessors are
            // skipped; the first with no record, or with a record but zero stars at this
            // difficulty, is returned. A predecessor with stars is passed over and the walk goes
            // on, and index 0 is returned without any check. Example: md at index 3, index 2
            // bought, index 1 at one star, so index 0 is returned. For md.Index 0 the result is
            // null.
            MusicDataWrapper.Data ret = null;

            if (md.Index > 0)
            {
                for (int i = md.Index - 1; i >= 0; --i)
                {
                    var mdTmp = SelectMusicControl.GetDisplayData((short)i);

                    if (i == 0)
                    {
                        ret = MusicDataWrapper.GetData(mdTmp.Code);
                        break;
                    }

                    var recordTmp = Storage<short, Record>.Find(mdTmp.Code);

                    if (recordTmp != null)
                    {
                        if (recordTmp.isBuy)
                        {
                            continue;
                        }

                        if (GetMusicStarCount(mdTmp.Code, difficult) == 0)
                        {
                            ret = MusicDataWrapper.GetData(mdTmp.Code);
                            break;
                        }
                    }
                    else
                    {
                        ret = MusicDataWrapper.GetData(mdTmp.Code);
                        break;
                    }

                }

            } // if (md.Index > 0)

            return ret;
        }
        /// <summary>
        /// Returns true for locked. Index 0 is never locked. With no record, the song is locked
        /// only if its data is flagged IsLocked and CheckPreviousMusic agrees; a purchased record,
        /// or any grade at the requested difficulty, unlocks it, and otherwise the predecessor
        /// check decides. A difficulty outside the three cases leaves the result false.
        /// </summary>
        public static bool isLock(MusicDataWrapper.Data md, Difficult difficult)
        {
            bool bResult = false;

            if (md.Index > 0)
            {
                var rec = Storage<short, Record>.Find(md.Code);
                if (rec == null)
                {
                    if (md.IsLocked)
                        bResult = CheckPreviousMusic(md, difficult);
                    else
                        bResult = false;
                }
                else
                {
                    if (rec.isBuy)
                    {
                        bResult = false;
                    }
                    else
                    {

                        switch (difficult)
                        {
                            case Difficult.EASY:
                                if (rec.easyScoreGrade != null)
                                {
                                    bResult = false;
                                }
                                else
                                {
                                    bResult = CheckPreviousMusic(md, difficult);
                                }
                                break;

                            case Difficult.NORMAL:
                                if (rec.normalScoreGrade != null)
                                {
                                    bResult = false;
                                }
                                else
                                {
                                    bResult = CheckPreviousMusic(md, difficult);
                                }
                                break;

                            case Difficult.HARD:
                                if (rec.hardScoreGrade != null)
                                {
                                    bResult = false;
                                }
                                else
                                {
                                    bResult = CheckPreviousMusic(md, difficult);
                                }
                                break;
                        }
                    }
                }

            }
            else
            {
                // 첫번째 곡은 Locked 되지 않음.
                bResult = false;
            }

            return bResult;
        }

        ///// <summary>
        ///// 이전 곡(따라가는 곡의 Index -1)이 완료되었는지 체크
        ///// 만일 완료된 곡이 아니라면, 그 곡의 Locked 를 따르도록 한다.
        ///// </summary>
        ///// <returns></returns>
        private static bool CheckPreviousMusic(MusicDataWrapper.Data md, Difficult difficult)
        {
            // This first lookup is replaced on the loop's first pass, so only predecessors matter.
            // Walking back from md.Index - 1, purchased entries are skipped and the first
            // unpurchased one decides: a grade of ONE_STAR or better at this difficulty returns
            // false (not locked), while a lower grade, no grade or no record at all returns true.
            // If every predecessor is purchased the loop ends with true. Example: index 2 bought,
            // index 1 easy grade ONE_STAR, so an EASY check on index 3 gives false.
            Record record = Storage<short, Record>.Find(md.Code);
            if (md.Index == 0)
            {
                return true;
            }

            // 반복 체크해서 곡을 찾는다.
            for (int i = md.Index - 1; i >= 0; --i)
            {
                MusicDataWrapper.Data newMd = SelectMusicControl.GetDisplayData((short)i);
                record = Storage<short, Record>.Find(newMd.Code);

                if(record == null)
                {
                    // 현재 곡이 첫곡이면 lock 풀린 것으로 판단한다.
                    if (i <= 0)
                    {
                        return true;
                    }

                    // 첫곡은 아니지만 다 풀려도 해금을 해야해서 synd 최초 등록되는 곡은 무조건 풀려있게 설정
                    return true;
                }
                
                if (record.isBuy)
                {
                    continue;
                }

                switch (difficult)
                {
                    case Difficult.EASY:
                        if (record.easyScoreGrade != null)
                        {
                            if (record.easyScoreGrade >= Quaretra.ScoreGrade.ONE_STAR)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        break;

                    case Difficult.NORMAL:
                        if (record.normalScoreGrade != null)
                        {
                            if (record.normalScoreGrade >= Quaretra.ScoreGrade.ONE_STAR)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        break;

                    case Difficult.HARD:
                        if (record.hardScoreGrade != null)
                        {
                            if (record.hardScoreGrade >= Quaretra.ScoreGrade.ONE_STAR)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }                        
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Returns the stored grade's underlying value plus one for the chosen difficulty, and 0
        /// for a null record or missing grade; any difficulty other than EASY or NORMAL reads the
        /// hard grade. A grade whose underlying value is 2 yields 3.
        /// </summary>
        public static int GetAlbum(Record record, Difficult difficult)
        {
            if (record == null)
                return 0;

            switch (difficult)
            {
                case Difficult.EASY:
                    {
                        if (record.easyScoreGrade != null)
                            return (short)((short)record.easyScoreGrade + 1);
                        else
                            return 0;
                    }
                case Difficult.NORMAL:
                    {
                        if (record.normalScoreGrade != null)
                            return (short)((short)record.normalScoreGrade + 1);
                        else
                            return 0;
                    }
                default:
                    {
                        if (record.hardScoreGrade != null)
                            return (short)((short)record.hardScoreGrade + 1);
                        else
                            return 0;
                    }
            }
        }

        /// <summary>
        /// Maps the grade by name through ParseStar, unlike GetAlbum's numeric offset, so the two
        /// agree only while ONE_STAR, TWO_STAR and THREE_STAR have the underlying values 0, 1 and
        /// 2. Returns 0 with no record or a difficulty outside the three cases.
        /// </summary>
        public static int GetRecordStar(short musicCode, Difficult difficult)
        {
            Record record = Storage<short, Record>.Find(musicCode);
            if (record == null)
                return 0;

            switch (difficult)
            {
                case Difficult.EASY:
                    {
                        if (record != null)
                            return ParseStar(record.easyScoreGrade);
                        else
                            return 0;
                    }
                case Difficult.NORMAL:
                    {
                        if (record != null)
                            return ParseStar(record.normalScoreGrade);

                        else
                            return 0;
                    }
                case Difficult.HARD:
                    {
                        if (record != null)
                            return ParseStar(record.hardScoreGrade);
                        else
                            return 0;
                    }
            }

            return 0;
        }

        /// <summary>
        /// False when no record exists or the difficulty is none of the three; otherwise the stored
        /// all-perfect flag, which SetRecord_ForClient never turns back off.
        /// </summary>
        public static bool GetRecordPerfect(short musicCode, Difficult difficult)
        {
            Record rec = Storage<short, Record>.Find(musicCode);
            if (rec == null)
            {
                return false;
            }

            switch (difficult)
            {
                case Difficult.EASY:
                    return rec.easyAllPerfect;

                case Difficult.NORMAL:
                    return rec.normalAllPerfect;

                case Difficult.HARD:
                    return rec.hardAllPerfect;
            }

            return false;
        }

        /// <summary>
        /// Merges one play into the local record for musicCode and returns whether it counts as a
        /// high score. The difficulty of the play is inferred from which grade argument is
        /// non-null; when several are set the score goes only to the first of easy, normal and
        /// hard, while grades and perfect flags are merged for every non-null grade. count rises by
        /// one on each call.
        /// </summary>
        public static bool SetRecord_ForClient(short musicCode, int score, long timeMs, ScoreGrade? easyGrade, ScoreGrade? normalGrade, ScoreGrade? hardGrade, bool isEasyPerfect, bool isNormalPerfect, bool isHardPerfect)
        {
            Record rec = GetRecord(musicCode);

            bool isHighScore = false;

            // A first play always reports a high score, whatever the score, and starts count at 1.
            if (rec == null)
            {
                rec = new Record();

                rec.musicID = musicCode;

                if (easyGrade != null)
                {
                    rec.easyHighscore = score;
                }
                else if (normalGrade != null)
                {
                    rec.normalHighscore = score;
                }
                else if (hardGrade != null)
                {
                    rec.hardHighscore = score;
                }

                rec.updatedAt = timeMs;

                rec.easyScoreGrade = easyGrade;
                rec.normalScoreGrade = normalGrade;
                rec.hardScoreGrade = hardGrade;

                rec.easyAllPerfect = isEasyPerfect;
                rec.normalAllPerfect = isNormalPerfect;
                rec.hardAllPerfect = isHardPerfect;

                rec.count = 1;

                Storage<short, Record>.Add(musicCode, rec);

                isHighScore = true;
            }
            else
            {
                ++rec.count;

                // The score replaces the stored one only when strictly higher. updatedAt then
                // moves to timeMs if that is later, or else up by one, so every change leaves it
                // strictly larger than before; with a stored 5000 and timeMs 4000 it becomes 5001.
                // A score equal to or below the stored one changes neither and returns false.
                if (easyGrade != null)
                {
                    if (rec.easyHighscore < score)
                    {
                        rec.easyHighscore = score;

                        if (rec.updatedAt < timeMs)
                        {
                            rec.updatedAt = timeMs;
                        }
                        else
                        {
                            ++rec.updatedAt;
                        }

                        isHighScore = true;
                    }
                }
                else if (normalGrade != null)
                {
                    if (rec.normalHighscore < score)
                    {
                        rec.normalHighscore = score;

                        if (rec.updatedAt < timeMs)
                        {
                            rec.updatedAt = timeMs;
                        }
                        else
                        {
                            ++rec.updatedAt;
                        }

                        isHighScore = true;
                    }
                }
                else if (hardGrade != null)
                {
                    if (rec.hardHighscore < score)
                    {
                        rec.hardHighscore = score;

                        if (rec.updatedAt < timeMs)
                        {
                            rec.updatedAt = timeMs;
                        }
                        else
                        {
                            ++rec.updatedAt;
                        }

                        isHighScore = true;
                    }
                }

                // Grades only rise: a stored grade is replaced by a higher one or filled in when
                // missing, never lowered. The all-perfect flags are sticky, so once true a later
                // play without all perfect leaves them set.
                if (easyGrade != null)
                {
                    if (!rec.easyScoreGrade.HasValue || rec.easyScoreGrade.Value < easyGrade.Value)
                    {
                        rec.easyScoreGrade = easyGrade;
                    }

                    if (!rec.easyAllPerfect)
                    {
                        rec.easyAllPerfect = isEasyPerfect;
                    }
                }

                if (normalGrade != null)
                {
                    if (!rec.normalScoreGrade.HasValue || rec.normalScoreGrade.Value < normalGrade.Value)
                    {
                        rec.normalScoreGrade = normalGrade;
                    }

                    if (!rec.normalAllPerfect)
                    {
                        rec.normalAllPerfect = isNormalPerfect;
                    }
                }

                if (hardGrade != null)
                {
                    if (!rec.hardScoreGrade.HasValue || rec.hardScoreGrade.Value < hardGrade.Value)
                    {
                        rec.hardScoreGrade = hardGrade;
                    }

                    if (!rec.hardAllPerfect)
                    {
                        rec.hardAllPerfect = isHardPerfect;
                    }
                }
            }

            return isHighScore;
        }

        

        /// <summary>
        /// Marks the song as purchased in the local record. The timestamp comes from TimeControl
        /// when it is open, else 0. A new record starts with zero scores, no grades, count 0 and
        /// isBuy set; an existing record keeps its scores and grades and only gets isBuy plus the
        /// same strictly increasing updatedAt step as SetRecord_ForClient, so with timeMs 0 and a
        /// non-negative updatedAt it rises by one.
        /// </summary>
        public static void SetForceUnlock_Client(short musicCode)
        {
            Record rec = GetRecord(musicCode);
            long timeMs = 0;
            if (TimeControl.IsOpened)
            {
                timeMs = TimeControl.RealTimeMs;
            }

            if (rec == null)
            {
                rec = new Record();

                rec.musicID = musicCode;
                rec.easyHighscore = 0;
                rec.normalHighscore = 0;
                rec.hardHighscore = 0;

                rec.easyScoreGrade = null;
                rec.normalScoreGrade = null;
                rec.hardScoreGrade = null;
                rec.count = 0;
                rec.isBuy = true;

                rec.updatedAt = timeMs;

                Storage<short, Record>.Add(musicCode, rec);
            }
            else
            {
                if (rec.updatedAt < timeMs)
                {
                    rec.updatedAt = timeMs;
                }
                else
                {
                    ++rec.updatedAt;
                }

                rec.isBuy = true;
            }
        }

        /// <summary>
        /// Maps the three named grades to 1, 2 and 3; null or any other grade value gives 0.
        /// </summary>
        public static int ParseStar(ScoreGrade? grade)
        {
            if (grade != null)
            {
                switch (grade.Value)
                {
                    case ScoreGrade.ONE_STAR:
                        return 1;
                    case ScoreGrade.TWO_STAR:
                        return 2;
                    case ScoreGrade.THREE_STAR:
                        return 3;
                }
            }

            return 0;
        }

        /// <summary>
        /// 0 when there is no record or no easy grade; the Normal and Hard variants below follow
        /// the same rule for their own grade.
        /// </summary>
        public static int GetMusicStarCount_Easy(short musicCode)
        {
            Record record = GetRecord(musicCode);
            if (record != null && record.easyScoreGrade != null)
            {
                return ParseStar(record.easyScoreGrade.Value);
            }

            return 0;
        }

        public static int GetMusicStarCount_Normal(short musicCode)
        {
            Record record = GetRecord(musicCode);
            if (record != null && record.normalScoreGrade != null)
            {
                return ParseStar(record.normalScoreGrade.Value);
            }

            return 0;
        }

        public static int GetMusicStarCount_Hard(short musicCode)
        {
            Record record = GetRecord(musicCode);
            if (record != null && record.hardScoreGrade != null)
            {
                return ParseStar(record.hardScoreGrade.Value);
            }

            return 0;
        }

        /// <summary>
        /// Dispatches to the per-difficulty counter; a difficulty outside the three cases returns
        /// 0.
        /// </summary>
        public static int GetMusicStarCount(short musicCode, Difficult difficult)
        {
            switch (difficult)
            {
                case Difficult.EASY:
                    return GetMusicStarCount_Easy(musicCode);
                case Difficult.NORMAL:
                    return GetMusicStarCount_Normal(musicCode);
                case Difficult.HARD:
                    return GetMusicStarCount_Hard(musicCode);
            }

            return 0;
        }

        /// <summary>
        /// Inverse of ParseStar for 1, 2 and 3, with the same mapping for each of the three
        /// difficulties; any other star count or difficulty returns null, so 0 stars gives null
        /// rather than a grade.
        /// </summary>
        public static ScoreGrade? ToScoreGrade(int starCount, Difficult difficult)
        {
            switch (difficult)
            {
                case Difficult.EASY:
                case Difficult.NORMAL:
                case Difficult.HARD:
                {
                    if (starCount == 1) { return ScoreGrade.ONE_STAR; }
                    else if (starCount == 2) { return ScoreGrade.TWO_STAR; }
                    else if (starCount == 3) { return ScoreGrade.THREE_STAR; }
                } break;
            }
            return null;
        }

        /// <summary>
        /// Lets ExtractStarCount choose which stars to add for each record, for example
        /// GetRecordStarCount for all difficulties together.
        /// </summary>
        public delegate short GetStarCallback(Record record);

        /// <summary>
        /// Sums the callback over the records that exist; codes with no record add nothing and the
        /// callback is not called for them. The total is a short, so in C#'s default unchecked
        /// context a sum past 32767 wraps to a negative number.
        /// </summary>
        public static short ExtractStarCount(List<short> musicCodes, GetStarCallback callback)
        {
            short total = 0;
            for (int i = 0; i < musicCodes.Count; ++i)
            {
                short musicCode = musicCodes[i];
                Record record = GetRecord(musicCode);
                if (record != null)
                {
                    total += callback(record);
                }
            }
            return total;
        }

        /// <summary>
        /// Same sum over music data entries; each entry in the list must be non-null because its
        /// Code is read directly.
        /// </summary>
        public static short ExtractStarCount(List<MusicDataWrapper.Data> musics, GetStarCallback callback)
        {
            short total = 0;
            for (int i = 0; i < musics.Count; ++i)
            {
                short musicCode = musics[i].Code;
                Record record = GetRecord(musicCode);
                if (record != null)
                {
                    total += callback(record);
                }
            }
            return total;
        }

        /// <summary>
        /// Adds the underlying grade value plus one for each difficulty that has a grade. With an
        /// easy grade of value 2, no normal grade and a hard grade of value 0, the result is 3 + 1
        /// = 4. CalcStarCountAll sums this over every record.
        /// </summary>
        public static short GetRecordStarCount(Record record)
        {
            short count = 0;
            if (record != null)
            {
                if (record.easyScoreGrade != null)
                {
                    count += (short)((int)(record.easyScoreGrade) + 1);
                }

                if (record.normalScoreGrade != null)
                {
                    count += (short)((int)(record.normalScoreGrade) + 1);
                }

                if (record.hardScoreGrade != null)
                {
                    count += (short)((int)(record.hardScoreGrade) + 1);
                }
            }
            return count;
        }


        // RecordStarCount 별 별갯수 체크
        public static short GetRecordStarCountByDifficult(Record record, Difficult difficult)
        {
            // Gives the same per-difficulty value as GetAlbum, typed as short; any difficulty
            // other than EASY or NORMAL reads the hard grade.
            if (record == null)
            {
                return 0;
            }

            switch (difficult)
            {
                case Difficult.EASY:
                    {
                        if (record.easyScoreGrade != null)
                            return (short)((short)record.easyScoreGrade + 1);
                        else
                            return 0;
                    }
                case Difficult.NORMAL:
                    {
                        if (record.normalScoreGrade != null)
                            return (short)((short)record.normalScoreGrade + 1);
                        else
                            return 0;
                    }
                default:
                    {
                        if (record.hardScoreGrade != null)
                            return (short)((short)record.hardScoreGrade + 1);
                        else
                            return 0;
                    }
            }
        }

        #endregion // Select Music Category

        #region Result Category
        public static Card CalcLeaderCard(int totalScore, Card leaderCardNew)
        {
            return null;
        }

        /// <summary>
        /// Single slot for the current play's results. StageComplete and ProvideRewardAgain read
        /// its fields directly, so it must be set by OpenResults or LoadResults before either is
        /// called.
        /// </summary>
        public static Results ResultsInstance
        {
            get;
            private set;
        }

        /// <summary>
        /// Drops any previous results and returns a new empty Results, which also becomes
        /// ResultsInstance.
        /// </summary>
        public static Results OpenResults()
        {
            CloseResults();

            return ResultsInstance = new Results();
        }

        public static void CloseResults()
        {
            if (ResultsInstance != null)
            {
                ResultsInstance = null;
            }
        }

        /// <summary>
        /// Serializes the whole Results, including its card-score lists and LeaderCard, as one line
        /// of JSON under the key as written, replacing any earlier save; does nothing when no
        /// results are open.
        /// </summary>
        public static void SaveResults()
        {
            if (ResultsInstance != null)
            {
                string resultStr = JsonConvert.SerializeObject(ResultsInstance, Formatting.None);
                PlayerPrefs.SetString("cvddsgdf", resultStr);
            }
        }

        /// <summary>
        /// CloseResults runs first, so when nothing is stored ResultsInstance ends up null instead
        /// of keeping an earlier object. Json.NET throws if the stored text is not valid JSON for
        /// Results.
        /// </summary>
        public static void LoadResults()
        {
            CloseResults();

            string resultStr = PlayerPrefs.GetString("cvddsgdf", null);
            if (!string.IsNullOrEmpty(resultStr))
            {
                ResultsInstance = JsonConvert.DeserializeObject<Results>(resultStr);
            }
        }

        /// <summary>
        /// Plain data object with public fields so Json.NET can save and restore it as is. The list
        /// capacities of 32 only presize storage and do not limit the count.
        /// </summary>
        public class Results
        {
            public bool IsStageClear;
            public bool IsForceClear;
            public bool IsNewRecord;
            public bool IsMissionCompleted;
            public bool IsChallengeMode;

            public bool IsEasyPerfect;
            public bool IsNormalPerfect;
            public bool IsHardPerfect;

            public int MissCount;
            public int GoodCount;
            public int PerfectCount;
            public int SPerfectCount;
            public int NoneCount;
            public int LongExceptCount;
            public int NoteCount;

            public int IngameScore;
            public int MusicStatScore;
            public int TotalScore;

            public List<CardScore> CardScoresWithOrderIndex = new List<CardScore>(32);
            public List<CardScore> CardScoresWithScore = new List<CardScore>(32);
            public List<CardScore> CardScoresWithExistsCard = new List<CardScore>(32);

            public int MaxCombo;
            public Card LeaderCard;

            public int StarCount;
            public int GameMoney;
            public int GameMoneyLevelBonus;

            /// <summary>
            /// Sent to the server as is by StageComplete, alongside the int counters, which are
            /// cast to short there.
            /// </summary>
            public List<int> SpecialNoteCount = new List<int>(32);

            /// <summary>
            /// Zeroed by StageComplete when the collect window has closed before the stage ends, so
            /// no items are sent or credited.
            /// </summary>
            public int CollectEventItemCount;
        }
        #endregion

        /// <summary>
        /// True only when a record exists and is marked purchased; a song that was cleared but
        /// never bought returns false, as does null music data.
        /// </summary>
        public static bool IsUnlock(Quaretra.MusicDataWrapper.Data musicData)
        {
            if (musicData != null)
            {
                var rec = GetRecord(musicData.Code);
                if (rec != null)
                {
                    return rec.isBuy;
                }
            }
            return false;
        }

        /// <summary>
        /// With clearLowDiffcult, a grade on the requested or any harder difficulty counts: a
        /// record with only a hard grade answers true for EASY, NORMAL and HARD. Without it only
        /// the exact difficulty counts. No record, or a difficulty outside the three cases, gives
        /// false.
        /// </summary>
        public static bool ContainsGradeByDifficult(short musicCode, Difficult difficult, bool clearLowDiffcult)
        {
            var rec = GetRecord(musicCode);
            if (rec != null)
            {
                if (clearLowDiffcult == true)
                {
                    switch (difficult)
                    {
                        case Difficult.EASY:
                            return (rec.easyScoreGrade != null || rec.normalScoreGrade != null || rec.hardScoreGrade != null);
                        case Difficult.NORMAL:
                            return (rec.normalScoreGrade != null || rec.hardScoreGrade != null);
                        case Difficult.HARD:
                            return (rec.hardScoreGrade != null);
                    }
                }
                else
                {
                    switch (difficult)
                    {
                        case Difficult.EASY:
                            return rec.easyScoreGrade != null;
                        case Difficult.NORMAL:
                            return rec.normalScoreGrade != null;
                        case Difficult.HARD:
                            return rec.hardScoreGrade != null;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same answer as ContainsGradeByDifficult with clearLowDiffcult true.
        /// </summary>
        public static bool ContainsGrade(short musicCode, Difficult difficult)
        {
            var rec = GetRecord(musicCode);
            if (rec != null)
            {
                switch (difficult)
                {
                    case Difficult.EASY:
                        return (rec.easyScoreGrade != null || rec.normalScoreGrade != null || rec.hardScoreGrade != null);
                    case Difficult.NORMAL:
                        return (rec.normalScoreGrade != null || rec.hardScoreGrade != null);
                    case Difficult.HARD:
                        return rec.hardScoreGrade != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks in order: the song is not flagged locked, it holds a grade at this or a harder
        /// difficulty, its link is not flagged locked, or the link holds such a grade. Only one
        /// link step is followed. This is separate from isLock, which judges by display-order
        /// predecessors, so the two can disagree for the same song.
        /// </summary>
        public static bool IsCleared(Quaretra.MusicDataWrapper.Data md, Difficult difficult)
        {
            if (!md.IsLocked)
            {
                return true;
            }
            if (ContainsGrade(md.Code, difficult))
            {
                return true;
            }
            var link = md.Link;
            if (link != null)
            {
                if (!link.IsLocked)
                {
                    return true;
                }
                if (ContainsGrade(link.Code, difficult))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsLocked(Quaretra.MusicDataWrapper.Data md, Difficult difficult)
        {
            return !IsCleared(md, difficult);
        }

        /// <summary>
        /// Miss-rate thresholds for stars, 0 until assigned; with all three at 0, a miss rate of 0
        /// gives 3 stars and any positive rate gives 0.
        /// </summary>
        public static float StarRateOne = 0f;
        public static float StarRateTwo = 0f;
        public static float StarRateThree = 0f;

        /// <summary>
        /// Tests three stars first and returns the first tier whose threshold is not below
        /// missPercent. With StarRateThree 5, StarRateTwo 10 and StarRateOne 20, a 7 percent miss
        /// rate fails three and passes two, giving 2; 25 gives 0.
        /// </summary>
        public static int CalcMusicStarCountByMissRate(float missPercent)
        {
            if (StarRateThree >= missPercent)
            {
                return 3;
            }
            else if (StarRateTwo >= missPercent)
            {
                return 2;
            }
            else if (StarRateOne >= missPercent)
            {
                return 1;
            }

            return 0;
        }

        public static int GetGoalsValue(MusicDataWrapper.Data md, Difficult difficult)
        {
            return -1;
        }

        /// <summary>
        /// Keeps a per-song, per-difficulty failure count in PlayerPrefs, keyed by the prefix as
        /// written plus the code and difficulty name. If that exact difficulty already has a grade
        /// the count is reset to 0; otherwise it grows by one, so three failures before any clear
        /// store 1, 2, then 3.
        /// </summary>
        public static void StageFailed(short musicCode, Difficult difficult)
        {
            int cnt;
            if (ContainsGradeByDifficult(musicCode, difficult, false))
            {
                cnt = 0;
            }
            else
            {
                cnt = GetStageFailedCount(musicCode, difficult) + 1;
            }
            PlayerPrefs.SetInt($"fij4tu8grej{musicCode}.{difficult}", cnt);
        }

        /// <summary>
        /// 0 when no failure has been stored for this song and difficulty.
        /// </summary>
        public static int GetStageFailedCount(short musicCode, Difficult difficult)
        {
            return PlayerPrefs.GetInt($"fij4tu8grej{musicCode}.{difficult}", 0);
        }

        /// <summary>
        /// Asks the server to start the selected song at the selected difficulty. The headphone
        /// cost and analytics labels come from the song's per-difficulty data; during a headphone
        /// event the event count replaces the cost and is also sent, otherwise -1 is sent. Local
        /// effects of starting (using headphones, tracking, collect-event and ad setup) run only
        /// after the server reports success and only when useHeaphone is set. The callback gets
        /// 1000 on success and the handler's code on failure.
        /// </summary>
        public static void StageStart(Action<int> callback, bool useHeaphone)
        {
            MusicDataWrapper.Data music = SelectedMusic;
            string valueName = string.Empty;
            string difficult = string.Empty;
            int headphoneCount = 0;
            int sendHeadphoneCount = -1;

            switch (SelectedDifficult)
            {
                case Difficult.EASY:
                    headphoneCount = music.EasyHeadphone;
                    valueName = string.Format("EASY_{0}", music.AnalyticsData);
                    difficult = "Easy";
                    break;

                case Difficult.NORMAL:
                    headphoneCount = music.NormalHeadphone;
                    valueName = string.Format("NORMAL_{0}", music.AnalyticsData);
                    difficult = "Normal";
                    break;

                case Difficult.HARD:
                    headphoneCount = music.HardHeadphone;
                    valueName = string.Format("HARD_{0}", music.AnalyticsData);
                    difficult = "Hard";
                    break;
            }

            if (isHeadphoneEventOpen)
            {
                headphoneCount = GameControl.headphoneCount;
                sendHeadphoneCount = headphoneCount;
            }

            GameCommand.stageStart(delegate (NetworkHandler handle, List<SimpleNotice> notice, int version)
            {
                if (handle.isSucceed)
                {
                    // 공지사항 획득 처리 - 네트워크 패킷 세팅이 완료되면 자동 호출된다.
                    if (notice != null)
                    {
                        if (ServerNoticeControl.ServerNoticeVersion != version || notice != null)
                        {
                            ServerNoticeControl.SetData(notice);
                        }

                        // The version is stored whenever notices arrive, and the current value is
                        // sent as the last argument of each stageStart request.
                        ServerNoticeControl.SetServerNoticeVersion(version);
                    }

                    if (useHeaphone)
                    {
                        // Headphones are deducted locally only here, after the server accepted the
                        // start, using the count chosen above.
                        UserControl.UseHeadphone(true, headphoneCount);

                        TrackingControl.TrackEvent("01_economy", "11_useHeadphone", difficult, music.Album.AnalyticsData, "Quantity", (long)headphoneCount, valueName, (long)headphoneCount, null);

                        TrackingControl.TrackEvent("06_league", "01_music_start", null, null, "Quantity", 1, null, 0, null);

                        CollectEventDataWrapper.UpdateEventList();
                        
                        // The collect state is captured at start; StageComplete checks the window
                        // again before sending item counts. When useHeaphone is false this flag
                        // keeps whatever value it had before.
                        IsCollectEvent = CollectEventControl.IsItemCollectTime();

                        if (IsCollectEvent)
                        {
                            if(CollectEventControl.EventData == null || CollectEventControl.WrapperData == null)
                            {
                                CollectEventControl.ClearData();
                                CollectEventControl.isRequest = true;
                            }
                        }
                        // 게임 보상형 광고
                        ADControl.RequestRewardVideo(ADType.GAME_REWARD);
                    }

                    if (callback != null)
                    {
                        callback(1000);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(handle.code);
                    }
                }

            }, SelectedMusicCode, (short)SelectedDifficult, (short)sendHeadphoneCount, (short)ServerNoticeControl.ServerNoticeVersion);
        }
        /// <summary>
        /// Sends the open Results to the server. Counts are narrowed to short for the request, so
        /// any counter above 32767 wraps. On success the rewards are first registered in the card
        /// book, and only when that returns 1000 are collect items, missions, the reward list,
        /// extra experience and tracking applied. The callback's bool is true when extra experience
        /// arrived while the user-experience event was not already open; a server failure reports
        /// the handler's code and false.
        /// </summary>
        public static void StageComplete(Action<int, bool> callback)
        {
            Results ret = ResultsInstance;

            // If the collect window closed during play, the flag and item count are cleared before
            // the request is built, so the server receives 0 items.
            if (IsCollectEvent == true)
            {
                if (CollectEventControl.IsItemCollectTime() == false)
                {
                    IsCollectEvent = false;
                    ret.CollectEventItemCount = 0;
                }
            }
            GameCommand.stageComplete(delegate (NetworkHandler handle, ProvideWithExtraExp info)
            {
                if (handle.isSucceed)
                {
                    UserControl.IsForcedGetMileage = true;

                    CardBookControl.Regist(info.reward, delegate (int responseCode)
                    {
                        bool isExtraExpEventStart = false;

                        if (responseCode == 1000)
                        {
                            if (IsCollectEvent)
                            {
                                CollectEventControl.AddPremiumBoxItem(ret.CollectEventItemCount);
                            }

                            // 미션 클리어
                            MissionControl.Record();

                            // Clear runs before this stage's rewards are added under the
                            // stageClearReward tag; ProvideRewardAgain later replaces the entries
                            // under that same tag.
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(info.reward, "stageClearReward");

                            if (info.extraExp > 0)
                            {
                                GameEventControl.AddExtraExp(info.extraExp);

                                if (!GameEventControl.IsOpenGameEvent(GameEventType.USER_EXP))
                                {
                                    isExtraExpEventStart = true;
                                }
                            }

                            // Adjust 는 Request list로 보낸다.
                            TrackingBusinessControl.SendProvideList(info.reward, "Normal", "Play", "Play");

                            TrackingControl.TrackEvent("06_league", "02_music_clear", null, null, "Quantity", 1, null, 0, null);

                            TrackingControl.TrackEvent(ADJUST_TOKEN.INGAME_CLEAR, 0, string.Empty);
                        }

                        if (callback != null)
                        {
                            callback(responseCode, isExtraExpEventStart);
                        }
                    });
                }
                else
                {
                    if (callback != null)
                    {
                        callback(handle.code, false);
                    }
                }

            }, ret.TotalScore, (short)ret.MissCount, (short)ret.GoodCount, (short)ret.PerfectCount, (short)ret.SPerfectCount, (short)ret.MaxCombo, ret.SpecialNoteCount, (short)ret.CollectEventItemCount);
        }
        /// <summary>
        /// Refreshes stage status from the server and, on success, recounts StarCountAll from local
        /// records. Failure reports -1000, not the handler's code as most other wrappers here do.
        /// </summary>
        public static void GetStageStatus(Action<int> callback)
        {
            GameCommand.getStageStatus(delegate (NetworkHandler handle)
            {
                if (handle.isSucceed)
                {
                    CalcStarCountAll();
                    if (callback != null) callback(1000);
                }
                else
                {
                    if (callback != null) callback(-1000);
                }
            });
        }
        /// <summary>
        /// The ranking is pushed to the song selection screen only while it is open, then passed to
        /// the callback; failure gives -1000 and null.
        /// </summary>
        public static void GetRankTopNMe(short musicID, Difficult difficult, Action<int, MusicRanking> callback)
        {
            GameCommand.getRankTopNMe(delegate (NetworkHandler handle, MusicRanking top)
            {
                if (handle.isSucceed)
                {
                    if (SelectMusicControl.IsOpened)
                    {
                        SelectMusicControl.SetSelectMusicRanking(top);
                    }

                    if (callback != null)
                    {
                        callback(1000, top);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(-1000, null);
                    }
                }
            }, musicID, difficult);
        }
        /// <summary>
        /// Local payment is chosen once the server succeeds: a pass ticket if the user holds any,
        /// otherwise diamonds at SelectMusicControl.PassTicketCost, which is also tracked. Nothing
        /// is deducted on failure, and the callback gets the handler's code.
        /// </summary>
        public static void UnlockStage(short musicID, Action<int> callback)
        {
            GameCommand.unlockStage(delegate (NetworkHandler handle)
            {
                if (handle.isSucceed)
                {
                    if (UserControl.PassTicket > 0)
                    {
                        UserControl.UseUnlockTicket();
                    }
                    else
                    {
                        int cost = SelectMusicControl.PassTicketCost;
                        UserControl.DecreaseDiamond(cost);
                        TrackingControl.TrackEvent("01_economy", "05_useDiamond", "Normal", "PassTicket", "Quantity", cost, "PassTicket", cost, null);
                    }

                    if (callback != null)
                    {
                        callback(1000);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(handle.code);
                    }
                }
            }, musicID);
        }
        /// <summary>
        /// Requests the stage rewards again with the selected difficulty and the open Results'
        /// StarCount, which is read when the request is built, so ResultsInstance must be set.
        /// After the card book registers the list with 1000, tracking and receiveCallback run, then
        /// entries under stageClearReward are cleared and the new list is added. The callback gets
        /// the card-book response code, or the handler's code on failure.
        /// </summary>
        public static void ProvideRewardAgain(Action<int> callback, Action receiveCallback = null)
        {
            GameCommand.provideRewardAgain(delegate (NetworkHandler handle, List<RecentProvide> list)
            {
                if (handle.isSucceed)
                {
                    CardBookControl.Regist(list, delegate (int responseCode)
                    {
                        if (responseCode == 1000)
                        {
                            TrackingControl.TrackEvent(ADJUST_TOKEN.AD_REWARDVIDEO, 0, string.Empty);

                            if (receiveCallback != null)
                            {
                                receiveCallback();
                            }

                            ProvideControl.ClearRewards(list, "stageClearReward");
                            ProvideControl.AddRewards(list, "stageClearReward");
                        }

                        if (callback != null)
                        {
                            callback(responseCode);
                        }
                    });
                }
                else
                {
                    if (callback != null)
                    {
                        callback(handle.code);
                    }
                }

            }, (short)SelectedDifficult, (short)ResultsInstance.StarCount);
        }
    }
}
