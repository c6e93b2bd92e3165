/*
 * Runs the results screen shown after a song is played. OnPreload queues card and event images.
 * OnOpen binds the view events and fills the music, artist-score, hit-count and collect-event
 * panels from GameControl.ResultsInstance. OnLayout then starts a chain of state methods: report
 * the stage to the server, count up the scores, play the combo, perfect and clear stamps, show the
 * best-artist and new-record popups, the rewards, the weekly league refresh, renewal and reversal
 * popups, the league reward and the condition store, and finally Complete. Each step advances from
 * a server callback, a popup button or a state task that watches an animation. A skip flag shared
 * by those tasks makes them jump to their end.
 */
using System.Collections.Generic;
using UnityEngine;
using Mina.Wrapper;
using Ext.Collection;
using Ext.Collection.AntiGC;
using Ext.String;
using Ext.Unity3D.Cdn;
using static Quaretra.Network.Client;

namespace Quaretra
{
    public class ResultScene : Scene
    {
        /// <summary>
        /// The order of these values matters because the code compares them as numbers. OnBack and
        /// GetStateComplete treat Complete and every value after it as finished. A new value placed
        /// before Complete would still count as "in progress", so back and tab input would be
        /// blocked while it runs.
        /// </summary>
        public enum STATE
        {
            CompleteStage,

            MusicGetRank,
            StarAnim,
            ScoreAnim,
            StageAnim,
            ComboMarkerAnim,
            PerfectMarkerAnim,
            ClearAnim,

            BestArtist,
            NewRecord,
            ResultReward,

            LeagueWeeklyRank,
            LeagueWeeklyRenewal,
            LeagueWeeklyReversal,
            LeagueWeeklyReward,

            ConditionStore,

            Complete,
            Leave,
            NextScene,
            SimpleNotice,
        }

        /// <summary>
        /// Timing for one counting bar. AnimTime is how many seconds the bar takes to reach its
        /// full value, and Progress is the 0..1 share shown so far. IsPlaying stays true until
        /// Progress reaches 1.
        /// </summary>
        private class ScoreAnim
        {
            public float AnimTime;
            public float Progress;
            public bool IsPlaying;

            public ScoreAnim()
            {
                // AnimTime stays 0 until SetStateScoreAnim assigns it, which happens before any
                // state task reads it.
                this.AnimTime = 0.0f;
                this.Progress = 0.0f;
                this.IsPlaying = true;
            }
        }

        /// <summary>
        /// Assigned in OnOpen from SceneViewComponent. Every Init method and state step draws
        /// through it, so nothing here may run before OnOpen.
        /// </summary>
        private ResultView sceneView;

        /// <summary>
        /// One entry per CardScoresWithScore element, in the same order. The view's item delegate
        /// looks up the timer for item index i here.
        /// </summary>
        private List<ScoreAnim> artistScoreAnims;
        /// <summary>
        /// Not assigned anywhere in this code. The artist scores are read straight from the
        /// CardScore entries.
        /// </summary>
        private List<int> artistScores;
        /// <summary>
        /// Four timers, one per hit row, in the order SPerfect, Perfect, Good, Miss. This is the
        /// same order as notes and hitScores.
        /// </summary>
        private List<ScoreAnim> hitScoreAnims;
        /// <summary>
        /// Filled in SetStateScoreAnim with the four counts from notes. RefreshHitScore multiplies
        /// them by the matching Progress values.
        /// </summary>
        private List<int> hitScores;

        /// <summary>
        /// Snapshot of League.MyRanking taken just before LeagueWeeklyControl.GetRank. The renewal
        /// and reversal steps compare it with the refreshed ranking.
        /// </summary>
        private LeagueWeeklyControl.WeeklyRanking PrevRanking;

        private MusicRankingControl.MusicRanking WorldRanker;

        /// <summary>
        /// Holds the four judgement counts in fixed index order. ResultControl.NoteList holds the
        /// same counts sorted largest first. Rows and timers follow this list; only the maximum is
        /// taken from NoteList.
        /// </summary>
        private List<ResultControl.Note> notes;

        /// <summary>
        /// Only ever set to true, by OnAnimationSkip. Each state task checks it on every run, so
        /// once it is set every later animation step jumps to its end.
        /// </summary>
        private bool isAnimationSkip;

        /// <summary>
        /// Fade-out state for the BGM. StopBgmWithFadeOut fills these fields and
        /// UpdateStopBgmVolume reads them on each OnUpdate.
        /// </summary>
        private bool isStopBgmWithFadeOut;
        private float stopBgmWithFadeOutStartSec;
        private float stopBgmWithFadeOutLengthSec;
        private float stopBgmWithFadeOutStartVolume;

        /// <summary>
        /// Headphones a retry would cost for the current music and difficulty. It is recomputed on
        /// open, after event info is refreshed, when a retry is confirmed, and through the view's
        /// SetHeadphoneListener.
        /// </summary>
        private int consumeHeadphoneCount = 0;

        /// <summary>
        /// Queues textures under the "Result" group and calls callback once PreloadTexture
        /// finishes. For each album member it queues the card's images, or the artist's empty image
        /// when there is no card. The loop runs to album.MemberCount and indexes
        /// CardScoresWithScore, so that list must have at least that many entries. Null entries are
        /// skipped. When no album is found, only the event icon, if any, is queued.
        /// </summary>
        protected override void OnPreload(System.Action callback)
        {
            // Server notices stay stopped for the whole results flow. SetStateCompete starts them
            // again.
            ServerNoticeControl.StopServerNotice();

            GameControl.Results data = GameControl.ResultsInstance;

            MusicDataWrapper.Data musicData = GameControl.SelectedMusic;
            Album album = SelectMusicControl.GetAlbumData(musicData.Album, musicData.Code);

            if (album != null)
            {
                for (int i = 0; i < album.MemberCount; i++)
                {
                    CardScore artistData = data.CardScoresWithScore[i];

                    if (artistData == null)
                    {
                        continue;
                    }

                    if (artistData.CardItem != null)
                    {
                        artistData.CardItem.Preload("Result", false);
                    }
                    else
                    {
                        var artist = ArtistDataWrapper.GetData(artistData.ArtistData.Code);
                        PreloadControl.AddDownloadPath("Result", artist.EmptyImagePath);
                    }
                }
            }

            if (GameControl.IsCollectEvent)
            {
                WWWFile.DownloadPath path = CollectEventControl.WrapperData.EventItemImagePath;
                PreloadControl.AddDownloadPath("Result", path);
            }

            // callback is null-checked, so a caller may pass null and still get the preload.
            PreloadControl.PreloadTexture("Result", () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void OnOpen()
        {
            Capabilities.Add("topView", null);

            BgmPlayer.PlaySingle(AssetPathControl.BGM_RESULT, true, 0.7f, true, true);

            this.sceneView = (ResultView)this.SceneViewComponent;

            // Every event bound here is removed by name in OnClose. A new binding needs a matching
            // RemoveEvent there.
            this.sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.HitScore, (evt, arg) =>
            {
                this.OnHitScore();
            });

            this.sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.ArtistScore, (evt, arg) =>
            {
                this.OnArtistScore();
            });

            this.sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Skip, (evt, arg) =>
            {
                this.OnAnimationSkip();
            });

            this.sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Retry, (evt, arg) =>
            {
                this.OnRetry();
            });

            this.sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Exit, (evt, arg) =>
            {
                this.OnExit();
            });

            this.sceneView.MusicView.BindEvent<ResultMusicView.EVENT>(ResultMusicView.EVENT.StarSound, (evt, arg) =>
            {
                this.OnStarSound((string)arg);
            });

            this.sceneView.ScoreView.BindEvent<ResultScoreView.EVENT>(ResultScoreView.EVENT.StampSound, (evt, arg) =>
            {
                this.OnStampSound((string)arg);
            });

            GameControl.Results data = GameControl.ResultsInstance;
            // memberCount comes from the list's own Count, not from the album as in OnPreload.
            // InitContents reads entry 0, so the list must not be empty.
            int memberCount = data.CardScoresWithScore.Count;

            // The panels and the lists notes, hitScoreAnims and artistScoreAnims are all built
            // here, before OnLayout starts the state chain. The score step depends on them.
            this.InitMusic();
            this.InitContents(memberCount);
            this.InitNote();
            this.InitScore();
            this.InitCollectEvent();

            // The cost is fetched before InitView so the headphone-event display below starts with
            // the current value.
            this.consumeHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);

            this.sceneView.InitView();
            this.sceneView.RefreshHeadphoneEvent(GetResultViewParam());

            this.SetSceneTitle();
        }

        /// <summary>
        /// Unbinds exactly the seven events bound in OnOpen and sets SceneControl.IsUpdateGC before
        /// the scene goes away.
        /// </summary>
        protected override void OnClose()
        {
            SceneControl.IsUpdateGC = true;

            this.sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.HitScore);
            this.sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.ArtistScore);
            this.sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Skip);
            this.sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Retry);
            this.sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Exit);
            this.sceneView.MusicView.RemoveEvent<ResultMusicView.EVENT>(ResultMusicView.EVENT.StarSound);
            this.sceneView.ScoreView.RemoveEvent<ResultScoreView.EVENT>(ResultScoreView.EVENT.StampSound);
        }

        /// <summary>
        /// Shows the top view's touch lock and makes a tap on it call OnAnimationSkip. The lock is
        /// removed by OnAnimationSkip or by SetStateCompete. The fade then closes and the state
        /// chain starts with the stage report.
        /// </summary>
        protected override void OnLayout()
        {
            TopView.Instance.Active();

            TopView.Instance.ShowTouchLock();
            TopView.Instance.AddFunctionTouchLock(() =>
            {
                this.OnAnimationSkip();
            });

            Fade.Close();
            BackgroundImage.Instance.CoverLayout();

            this.SetStateCompleteStage();
        }

        /// <summary>
        /// Back input is ignored until the state reaches Complete or later. After that it behaves
        /// like the Exit button.
        /// </summary>
        protected override void OnBack()
        {
            if (this.State < (int)STATE.Complete)
            {
                return;
            }

            this.OnExit();
        }

        /// <summary>
        /// Re-applies the sleep-timeout setting and moves any running BGM fade one step on each
        /// update.
        /// </summary>
        protected override void OnUpdate()
        {
            Ext.Unity3D.SleepTimeoutWrapper.UpdateSystemSetting();
            this.UpdateStopBgmVolume();
        }

        private void SetSceneTitle()
        {
            string sceneTitle = LocaleControl.GetString(20102008);

            this.sceneView.SetSceneTitle(sceneTitle);
        }

        /// <summary>
        /// Fades the volume linearly from the start volume to zero over the fade length. Example:
        /// length 0.4s and 0.1s elapsed gives percent 0.25 and volume 1.0 × 0.75 = 0.75. Once 0.4s
        /// have passed, percent reaches 1 and StopBgm ends the music. When BGM is turned off in
        /// SoundControl, the volume is forced to 0 but the timing still runs to its end.
        /// </summary>
        private void UpdateStopBgmVolume()
        {
            if (this.isStopBgmWithFadeOut == false)
            {
                return;
            }

            float diffSec = Time.time - this.stopBgmWithFadeOutStartSec;
            float percent = diffSec / this.stopBgmWithFadeOutLengthSec;
            if (1.0f <= percent)
            {
                this.StopBgm();
                return;
            }

            float volumeDiv = 1.0f - percent;
            float volume = this.stopBgmWithFadeOutStartVolume * volumeDiv;

            if (SoundControl.isBGM == false)
            {
                volume = 0;
            }

            Mina.Wrapper.BgmPlayer.SetVolume(volume, false);
        }

        /// <summary>
        /// Records the start time and length. The fade itself happens in UpdateStopBgmVolume, so it
        /// only progresses while OnUpdate keeps being called.
        /// </summary>
        private void StopBgmWithFadeOut(float length)
        {
            this.isStopBgmWithFadeOut = true;
            this.stopBgmWithFadeOutStartSec = Time.time;
            this.stopBgmWithFadeOutLengthSec = length;
            this.stopBgmWithFadeOutStartVolume = 1.0f;

            if (0.0f >= this.stopBgmWithFadeOutStartVolume)
            {
                this.StopBgm();
            }
        }

        /// <summary>
        /// Clearing the flag stops UpdateStopBgmVolume from touching the volume after the music has
        /// been stopped.
        /// </summary>
        private void StopBgm()
        {
            Mina.Wrapper.BgmPlayer.StopAll();
            this.isStopBgmWithFadeOut = false;
        }

        /// <summary>
        /// Fills the music panel with the small album image, the title, the star count and the
        /// difficulty.
        /// </summary>
        private void InitMusic()
        {
            var music = GameControl.SelectedMusic;
            var data = GameControl.ResultsInstance;
            var param = new ResultMusicView.Param();

            param.albumPath = AlbumDataWrapper.GetData(music.AlbumCode).ImageSmallPath;
            param.musicTitle = music.MusicName;
            param.starCount = data.StarCount;
            param.difficult = (int)GameControl.SelectedDifficult;

            this.sceneView.MusicView.Refresh(param);
        }

        /// <summary>
        /// Builds one static item and one ScoreAnim per member. It then gives the artist score view
        /// a delegate that the view calls for each item. The delegate returns the score scaled by
        /// that item's current Progress, so a Refresh call redraws the counting numbers. Entry 0 is
        /// treated as the best card here and in the later score and best-artist steps, so the list
        /// order matters.
        /// </summary>
        private void InitContents(int memberCount)
        {
            GameControl.Results data = GameControl.ResultsInstance;
            List<CardScore> cardScoreList = data.CardScoresWithScore;

            this.artistScoreAnims = new List<ScoreAnim>(memberCount);
            List<ResultArtistScoreItemView.StaticParam> itemParams = new List<ResultArtistScoreItemView.StaticParam>(memberCount);

            for (int index = 0; index < memberCount; index++)
            {
                this.artistScoreAnims.Add(new ScoreAnim());
                // The best marker goes only to the first entry, and only when that entry has a
                // card.
                itemParams.Add(this.GetCardScoreItemStaticData(cardScoreList[index], (0 == index && null != cardScoreList[index].CardItem) ? true : false));
            }

            int bestScore = cardScoreList[0].Score;

            // The delegate writes into the view's own param, taken from view.GetParam(), instead
            // of allocating a new one each refresh.
            this.sceneView.ScoreView.ArtistScoreView.SetData(itemParams, (view, index) =>
            {
                CardScore cardScore = cardScoreList[index];
                ScoreAnim scoreAnim = this.artistScoreAnims[index];

                return this.GetCardScoreItemDynamicData(cardScore, bestScore, scoreAnim.Progress, view.GetParam());
            });
        }

        /// <summary>
        /// Resets ResultControl's note list and makes a Note for each of the four judgements,
        /// copying IsBest and Count. It then overwrites the counts in both lists with this play's
        /// SPerfect, Perfect, Good and Miss counts. Finally it sorts NoteList largest first, so
        /// NoteList[0] holds the maximum count while notes keeps index order. Example: counts
        /// 500/120/10/3 leave NoteList[0].Count at 500.
        /// </summary>
        private void InitNote()
        {
            GameControl.Results data = GameControl.ResultsInstance;

            ResultControl.ClearNoteList();

            this.notes = new List<ResultControl.Note>();
            for (int i = 0; i < 4; i++)
            {
                ResultControl.Note note = new ResultControl.Note(i);
                    note.IsBest = ResultControl.NoteList[i].IsBest;
                    note.Count = ResultControl.NoteList[i].Count;
                this.notes.Add( note );
            }

            FastArray<ResultControl.Note> noteList = ResultControl.NoteList;
                                          noteList[0].Count = this.notes[0].Count = data.SPerfectCount;
                                          noteList[1].Count = this.notes[1].Count = data.PerfectCount;
                                          noteList[2].Count = this.notes[2].Count = data.GoodCount;
                                          noteList[3].Count = this.notes[3].Count = data.MissCount;
                // The comparison returns 1 when l is smaller, so larger counts come first.
                noteList.Sort((l, r) => l.Count < r.Count ? 1 : l.Count > r.Count ? -1 : 0);

            // Labels each hit row by the note's Index. Because notes is not sorted, row i always
            // shows judgement i.
            for (int index = 0; index < notes.Count; index++)
            {
                var note = notes[index];
                string text = string.Empty;
                
                switch(note.Index)
                {
                case 0: text = LocaleControl.GetString(30210001); break;
                case 1: text = LocaleControl.GetString(30210002); break;
                case 2: text = LocaleControl.GetString(30210003); break;
                case 3: text = LocaleControl.GetString(30210000); break;
                }

                sceneView.ScoreView.HitScoreItem[index].SetHitName(text);
            }
            
            // Exactly four timers, matching the four HitScoreItem rows that RefreshHitScore walks.
            this.hitScoreAnims = new List<ScoreAnim>(4);
            for (int i = 0; i < 4; i++)
            {
                this.hitScoreAnims.Add(new ScoreAnim());
            }
        }

        /// <summary>
        /// All combo only needs the miss count to be zero. Good hits do not break it here.
        /// </summary>
        private bool IsAllCombo()
        {
            bool isAllCombo = false;
            GameControl.Results data = GameControl.ResultsInstance;

            if (data.MissCount > 0)
            {
                isAllCombo = false;
            }
            else
            {
                isAllCombo = true;
            }

            return isAllCombo;
        }

        /// <summary>
        /// All perfect needs both the miss and good counts to be zero. Every all-perfect play is
        /// therefore also all-combo, so both stamps play one after the other.
        /// </summary>
        private bool IsAllPerfect()
        {
            bool isAllPerfect = false;
            GameControl.Results data = GameControl.ResultsInstance;

            if (data.MissCount < 1 && data.GoodCount < 1)
            {
                isAllPerfect = true;
            }
            else
            {
                isAllPerfect = false;
            }

            return isAllPerfect;
        }

        /// <summary>
        /// Sets the labels of the artist-score and hit-score tabs on the score view.
        /// </summary>
        private void InitScore()
        {
            ResultScoreView.Param param = new ResultScoreView.Param();
            param.artistScoreText = LocaleControl.GetString(20404042);
            param.hitScoreText = LocaleControl.GetString(20404043);
            sceneView.ScoreView.Init(param);
        }

        private void InitCollectEvent()
        {
            ResultCollectEventView.Param param = new ResultCollectEventView.Param();

            //추가로 서버와 체크
            if (GameControl.IsCollectEvent)
            {
                // The local event flag is turned off and the item count zeroed once the collection
                // time has ended, so the event panel is hidden and StageComplete sends no items.
                if (false == CollectEventControl.IsItemCollectTime())
                {
                     GameControl.IsCollectEvent = false;
                     GameControl.ResultsInstance.CollectEventItemCount = 0;
                }
                 
            }

            // The panel is shown only if the flag survived the time check above. The count is
            // formatted by ToCommaSeparatedStringI(3) after a "+ " prefix.
            param.isShow = GameControl.IsCollectEvent;
            if(GameControl.IsCollectEvent)
            {
                param.itemIconPath = CollectEventControl.WrapperData.EventItemImagePath;
                param.itemCount = string.Format("+ {0}", GameControl.ResultsInstance.CollectEventItemCount.ToCommaSeparatedStringI(3));
            }

            sceneView.CollectEventView.Init(param);
        }

        /// <summary>
        /// Reports the stage to the server. On OK it records the clear and raises the store
        /// conditions for result entry and game clear. When eventCheck is true, it first reloads
        /// game event info and the headphone cost so the retry display matches, then moves on. Any
        /// response other than OK passes the last error code to ApiExceptControl, and this code
        /// does not advance the state.
        /// </summary>
        private void SetStateCompleteStage()
        {
            this.SetState((int)STATE.CompleteStage);

            GameControl.Results data = GameControl.ResultsInstance;
            MusicDataWrapper.Data musicData = GameControl.SelectedMusic;

            LoadingIndicator.Active(91);

            GameControl.StageComplete((response, eventCheck) =>
            {
                LoadingIndicator.Complete();

                switch (response)
                {
                    case ResponseCode.OK:
                        {
                            ReproControl.TrackClear(GameControl.SelectedDifficult);
                            StoreControl.ConditionIncrease(PrintSight.Result, ActionType.Entry);
                            StoreControl.ConditionIncrease(PrintSight.None, ActionType.GameClear);

                            if (eventCheck)
                            {
                                GameEventControl.GetGameEventInfo(responseCode =>
                                {
                                    switch (responseCode)
                                    {
                                        case ResponseCode.OK:
                                            {
                                                this.consumeHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
                                                this.sceneView.RefreshHeadphoneEvent(GetResultViewParam());
                                                this.SetStateMusicGetRank();
                                            }
                                            break;

                                        default:
                                            ApiExceptControl.Except(NetworkHandler.lastErrorCode);
                                            break;
                                    }
                                });
                            }
                            else
                            {
                                this.SetStateMusicGetRank();
                            }
                        }
                        break;

                    default:
                        ApiExceptControl.Except(NetworkHandler.lastErrorCode);
                        break;
                }
            });
        }

        /// <summary>
        /// MusicGetRank and StarAnim are set and left in the same call, so these states never wait.
        /// </summary>
        private void SetStateMusicGetRank()
        {
            this.SetState((int)STATE.MusicGetRank);

            this.PlayStarAnim();
        }

        /// <summary>
        /// The star animation starts and the score count-up begins in the same call, so both run
        /// together. The score task calls SkipAnim on the music view when skip is requested.
        /// </summary>
        private void PlayStarAnim()
        {
            this.SetState((int)STATE.StarAnim);

            GameControl.Results data = GameControl.ResultsInstance;
            this.sceneView.MusicView.StartAnim();

            this.SetStateScoreAnim();
        }

        /// <summary>
        /// Gives each artist bar a duration scaled by its score against the first card's score.
        /// Example: ScoreAnimTime 2s, first score 10,000 and a card with 2,500 gives AnimTime 2 ×
        /// 0.25 = 0.5s. A zero score takes the full ScoreAnimTime instead of a zero length.
        /// </summary>
        private void SetStateScoreAnim()
        {
            this.SetState((int)STATE.ScoreAnim);

            SoundFx.Play(AssetPathControl.SOUND_RESULTSCORE2S);

            GameControl.Results data = GameControl.ResultsInstance;

            List<CardScore> cardScores = data.CardScoresWithScore;
            float maxScore = cardScores[0].Score;

            for (int index = 0; index < cardScores.Count; index++)
            {
                CardScore cardScore = cardScores[index];
                this.artistScoreAnims[index].AnimTime = 0 < cardScore.Score ? (this.sceneView.ScoreAnimTime * (cardScore.Score / maxScore)) : this.sceneView.ScoreAnimTime;
            }

            this.hitScores = new List<int>();
            // NoteList was sorted largest first in InitNote, so this is the highest of the four
            // counts.
            float maxCount = ResultControl.NoteList[0].Count;

            for (int index = 0; index < hitScoreAnims.Count; index++)
            {
                int scoreCount = this.notes[index].Count;
                this.hitScores.Add(scoreCount);
                // scoreCount is an int and maxCount a float, so the ratio is a float division.
                // Example: 120 of 500 with ScoreAnimTime 2s gives 0.48s. A count of 0 gets the
                // full time, and if every count is 0 the divisor is never used.
                this.hitScoreAnims[index].AnimTime = 0 < scoreCount ? (this.sceneView.ScoreAnimTime * (scoreCount / maxCount)) : this.sceneView.ScoreAnimTime;
            }

            this.sceneView.ScoreView.SetTotalScoreActive();

            // These locals are captured by the task, so their values carry over between runs of
            // it.
            float totalScoreProgress = 0.0f;
            bool isIngameScoreDone = false;
            bool isTotalScoreDone = false;
            bool isHitScoreDone = false;

            float startTime = Time.time;
            // The task measures time from startTime on each run and keeps the three done flags. A
            // finished part is not recomputed, and the chain moves on only when the artist bars,
            // the hit bars and the total score are all done.
            this.AddStateTask(() =>
            {
                float time = Time.time - startTime;

                if (this.isAnimationSkip)
                {
                    // Skip sets the elapsed time to 5 seconds. Every bar and the total therefore
                    // reach progress 1 in this run, as long as ScoreAnimTime and TotalAnimTime are
                    // at most 5 seconds.
                    time = 5.0f;
                    this.sceneView.MusicView.SkipAnim();
                }

                if (false == isIngameScoreDone)
                {
                    isIngameScoreDone = this.IngameArtistScoreAnim(time);
                }

                if (false == isHitScoreDone)
                {
                    isHitScoreDone = this.IngameHitScoreAnim(time);
                }

                if (false == isTotalScoreDone)
                {
                    isTotalScoreDone = this.TotalScoreAnim(out totalScoreProgress, time);
                }

                if (isIngameScoreDone && isHitScoreDone && isTotalScoreDone)
                {
                    this.PlayAllCombo();
                }

            });
        }

        /// <summary>
        /// For an all-combo play, starts the stamp and its sound, then waits in a task until the
        /// AllComboAni animation stops. Otherwise it goes straight to the all-perfect check.
        /// </summary>
        private void PlayAllCombo()
        {
            this.SetState((int)STATE.ComboMarkerAnim);

            bool isAllCombo = IsAllCombo();
            if(isAllCombo)
            {
                this.sceneView.ScoreView.PlayAllCombo();
                SoundFx.Play(AssetPathControl.SOUND_STAMP_INGAME);

                this.AddStateTask(() =>
                {
                    if (this.isAnimationSkip)
                    {
                        // Setting the clip state's normalizedTime to 1 puts the legacy Animation
                        // at its last frame, so isPlaying turns false and the task moves on.
                        sceneView.ScoreView.AllComboAni[sceneView.ScoreView.AllComboAni.clip.name].normalizedTime = 1.0f;
                    }

                    if (false == sceneView.ScoreView.AllComboAni.isPlaying)
                    {
                        this.PlayAllPerfect();
                    }

                });
            }
            else
            {
                this.PlayAllPerfect();
            }
        }

        /// <summary>
        /// Same pattern as PlayAllCombo with the AllPerfectAni animation. It always ends in
        /// PlayCleared, whether or not the stamp plays.
        /// </summary>
        private void PlayAllPerfect()
        {
            this.SetState((int)STATE.PerfectMarkerAnim);

            bool isAllPerfect = IsAllPerfect();
            if(isAllPerfect)
            {
                this.sceneView.ScoreView.PlayAllPerfect();
                SoundFx.Play(AssetPathControl.SOUND_STAMP_INGAME);

                this.AddStateTask(() =>
                {
                    if (this.isAnimationSkip)
                    {
                        sceneView.ScoreView.AllPerfectAni[sceneView.ScoreView.AllPerfectAni.clip.name].normalizedTime = 1.0f;
                    }

                    if (false == sceneView.ScoreView.AllPerfectAni.isPlaying)
                    {
                        this.PlayCleared();
                    }

                });
            }
            else
            {
                this.PlayCleared();
            }
        }

        /// <summary>
        /// The cleared stamp always plays. On skip, every sound effect is stopped as well as the
        /// clip being moved to its end. When the animation has stopped, the first canvas's
        /// sortingOrder is set to 1 and the marker particles are hidden before the best-artist
        /// step.
        /// </summary>
        private void PlayCleared()
        {
            this.SetState((int)STATE.ClearAnim);

            this.sceneView.ScoreView.PlayCleared();

            this.AddStateTask(() =>
            {
                if(this.isAnimationSkip)
                {
                    SoundFx.StopAll();
                    sceneView.ScoreView.ClearedAni[sceneView.ScoreView.ClearedAni.clip.name].normalizedTime = 1.0f;
                }

                if (false == sceneView.ScoreView.ClearedAni.isPlaying)
                {
                    this.sceneView.Canvases[0].sortingOrder = 1;
                    this.sceneView.HideMarkerParticles();

                    this.ShowBestArtist();
                }

            });
        }

        /// <summary>
        /// Sets each bar's Progress to time / AnimTime clamped to 0..1 and marks bars that reached
        /// 1 as stopped. It returns true only when no bar is still playing; with an empty list it
        /// returns false. The Refresh call makes the view pull the scaled scores through the
        /// delegate set in InitContents.
        /// </summary>
        private bool IngameArtistScoreAnim(float time)
        {
            bool isFinish = false;
            
            foreach (ScoreAnim anim in this.artistScoreAnims)
            {
                anim.Progress = Mathf.Clamp01(time / anim.AnimTime);

                if (1.0f <= anim.Progress)
                {
                    anim.IsPlaying = false;
                }
            }
            
            foreach (ScoreAnim anim in this.artistScoreAnims)
            {
                if (anim.IsPlaying)
                {
                    isFinish = false;
                    break;
                }
                else
                {
                    isFinish = true;
                }
            }

            this.sceneView.ScoreView.ArtistScoreView.Refresh();
            
            return isFinish;
        }

        /// <summary>
        /// Same progress rule as the artist bars. It also collects the four progress values in row
        /// order, so RefreshHitScore can pair them with hitScores by index.
        /// </summary>
        private bool IngameHitScoreAnim(float time)
        {
            bool isFinish = false;
            List<float> progress = new List<float>();
            
            foreach (ScoreAnim anim in this.hitScoreAnims)
            {
                anim.Progress = Mathf.Clamp01(time / anim.AnimTime);
                progress.Add(anim.Progress);
                
                if (1.0f <= anim.Progress)
                {
                    anim.IsPlaying = false;
                }
            }
            
            foreach (ScoreAnim anim in this.hitScoreAnims)
            {
                if (anim.IsPlaying)
                {
                    isFinish = false;
                    break;
                }
                else
                {
                    isFinish = true;
                }
            }

            RefreshHitScore(hitScores, progress);
            
            return isFinish;
        }

        /// <summary>
        /// Walks every HitScoreItem, so scores and progress must each have at least that many
        /// entries. Each row shows its count times its progress, cut to an int. Example: 120 at
        /// progress 0.5 shows 60 formatted with separators. A result of zero or less shows "0".
        /// </summary>
        private void RefreshHitScore(List<int> scores, List<float> progress)
        {
            for (int i = 0; i < sceneView.ScoreView.HitScoreItem.Length; ++i)
            {
                var score = (int)(scores[i] * progress[i]);
                if (score > 0)
                {
                    sceneView.ScoreView.HitScoreItem[i].SetHitScore(score.ToCommaSeparatedStringI(3));
                }
	            else
	            {
                    sceneView.ScoreView.HitScoreItem[i].SetHitScore("0");
                }
            }
        }

        /// <summary>
        /// Progress is the elapsed time over TotalAnimTime, clamped to 0..1. The view draws the
        /// partial total from data.TotalScore and that fraction. It is done once progress reaches
        /// 1.
        /// </summary>
        private bool TotalScoreAnim(out float progress, float time)
        {
            bool isFinish = false;
            GameControl.Results data = GameControl.ResultsInstance;

            progress = Mathf.Clamp01(time / this.sceneView.TotalAnimTime);
            this.sceneView.ScoreView.SetTotalScore(data.TotalScore, progress);

            if (1.0f <= progress)
            {
                isFinish = true;
            }

            return isFinish;
        }

        /// <summary>
        /// Shown only when the first, best, entry has a card. The card's large image is preloaded,
        /// then the popup opens. Any button moves on to the new-record step, and the popup's open
        /// callback clears the loading indicator. Without a card it goes straight on.
        /// </summary>
        private void ShowBestArtist()
        {
            this.SetState((int)STATE.BestArtist);

            GameControl.Results param = GameControl.ResultsInstance;
            CardScore bestArtistInfo = param.CardScoresWithScore[0];

            if (bestArtistInfo.CardItem != null)
            {
                LoadingIndicator.Active(1038);
                PreloadControl.PreloadTexture(bestArtistInfo.CardItem.Data.LargeImagePath, () =>
                {
                    BestArtistPopup.Param popupParam = new BestArtistPopup.Param();
                    popupParam.icon = LocaleControl.GetString(300, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
                    popupParam.title = LocaleControl.GetString(300, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                    popupParam.btnOkText = LocaleControl.GetString(300, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                    popupParam.useBtnClose = false;
                    popupParam.cardParam = ViewControl.GetCardLargeParam(bestArtistInfo.CardItem, true);
                    popupParam.bestArtistPath = ArtistDataWrapper.GetData(bestArtistInfo.ArtistData.Code).BestArtistImagePath;
                    popupParam.score = bestArtistInfo.Score;

                    Popup.OpenByScene("Popup_Best_Artist", popupParam, (pop, btn) =>
                    {
                        this.SetStateNewRecord();
                    }, popup =>
                    {
                        LoadingIndicator.Complete();
                    });
                });
            }
            else
            {
                SetStateNewRecord();
            }
        }

        /// <summary>
        /// Shown only when the result is a new record and a music entry exists. The title and
        /// world-record flag depend on whether TotalScore is at least the stored top score for the
        /// music, so a tie counts. Example: stored top 900,000 and total 900,000 gives the
        /// world-record title. Any button leads to the reward step.
        /// </summary>
        private void SetStateNewRecord()
        {
            this.SetState((int)STATE.NewRecord);

            GameControl.Results gameResult = GameControl.ResultsInstance;
            MusicDataWrapper.Data musicData = GameControl.SelectedMusic;

            if (gameResult.IsNewRecord && musicData != null)
            {
                AlbumDataWrapper.Data album = AlbumDataWrapper.GetData(musicData.AlbumCode);

                LoadingIndicator.Active(1039);
                PreloadControl.PreloadTexture(album.ImageLargePath, () =>
                {
                    NewRecordPopup.Param popupParam = new NewRecordPopup.Param();
                    popupParam.icon = LocaleControl.GetString(301, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
                    popupParam.btnOkText = LocaleControl.GetString(301, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                    popupParam.albumPath = album.ImageLargePath;
                    popupParam.albumTitle = musicData.MusicName;
                    popupParam.score = gameResult.TotalScore.ToCommaSeparatedStringI(3);
                    popupParam.useBtnClose = false;

                    if (gameResult.TotalScore >= MusicRankingControl.GetPlayMusicTopScore(musicData.Code))
                    {
                        popupParam.title = LocaleControl.GetString(20102009);
                        popupParam.isWorldRecord = true;
                    }
                    else
                    {
                        popupParam.title = LocaleControl.GetString(20102010);
                        popupParam.isWorldRecord = false;
                    }
                    Popup.OpenByScene("Popup_New_Record", popupParam, (pop, btn) =>
                    {
                        SetStateResultReward();
                    }, popup =>
                    {
                        LoadingIndicator.Complete();
                    });
                });
            }
            else
            {
                SetStateResultReward();
            }
        }

        /// <summary>
        /// ADControl.IsRewardAgain is true while the reward presenter is open and is cleared in its
        /// close callback, before the league step runs.
        /// </summary>
        private void SetStateResultReward()
        {
            this.SetState((int)STATE.ResultReward);

            ADControl.IsRewardAgain = true;

            ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
            ProvidePresenter.Open(() =>
            {
                ADControl.IsRewardAgain = false;

                this.SetStateLeagueWeeklyRank();
            }, "stageClearReward");
        }

        /// <summary>
        /// League.MyRanking is read into PrevRanking before GetRank runs. The renewal step can then
        /// compare the old ranking with the one GetRank returns.
        /// </summary>
        public void SetStateLeagueWeeklyRank()
        {
            this.SetState((int)STATE.LeagueWeeklyRank);

            //랭킹을 변동사항을 감지하기 위해서 이전 랭킹을 저장
            PrevRanking = LeagueWeeklyControl.League.MyRanking;

            LoadingIndicator.Active(92);

            LeagueWeeklyControl.GetRank(response =>
            {
                LoadingIndicator.Complete();

                // Only OK moves on. Any other response is reported, as the stage-complete step does.
                switch (response)
                {
                    case ResponseCode.OK:
                        {
                            this.SetStateLeagueRankingRenewal();
                        }
                        break;

                    default:
                        ApiExceptControl.Except(NetworkHandler.lastErrorCode);
                        break;
                }
            });
        }

        /// <summary>
        /// Compares the five record slots, first by music ID and then by score, and also compares
        /// the appointed record. Both lists must hold at least five entries. A change to the
        /// appointed record makes the popup show the appointed entries, even when slots also
        /// changed. Without any change the popup is skipped and the reversal step follows.
        /// </summary>
        private void SetStateLeagueRankingRenewal()
        {
            this.SetState((int)STATE.LeagueWeeklyRenewal);

            bool isChanged = false;
            bool isAppoint = false;

            //오늘 플레이버츠 데이터를 5개가 있다.
            //이전 버츠  데이터와 5개 곡별 고유번호 비교해서 다를시 버츠 변경되었다는 정보출력하고 리스트만 갱신
            for (int i = 0; i < 5; i++)
            {
                if (PrevRanking.RecordList[i].MusicID != LeagueWeeklyControl.League.MyRanking.RecordList[i].MusicID)
                {
                    isChanged = true;
                }
                else if(PrevRanking.RecordList[i].Score != LeagueWeeklyControl.League.MyRanking.RecordList[i].Score)
                {
                    isChanged = true;
                }
            }

            //버츠가 변경 되지않았더라도 지정곡이 변경되었다면 팝업에 제출
            if (PrevRanking.Record.AppointRecord.MusicID != LeagueWeeklyControl.League.MyRanking.Record.AppointRecord.MusicID)
            {
                isChanged = true;
                isAppoint = true;
            }
            else if(PrevRanking.Record.AppointRecord.Score != LeagueWeeklyControl.League.MyRanking.Record.AppointRecord.Score)
            {
                isChanged = true;
                isAppoint = true;
            }

            if(isChanged)
            {
                LeagueWeeklyRenewalPopup.Param param = new LeagueWeeklyRenewalPopup.Param();
                param.title = LocaleControl.GetString(6074,LocaleType.Title);
                param.btnOkText = LocaleControl.GetString(6074,LocaleType.Button);
                param.message = LocaleControl.GetString(6074,LocaleType.Message);

                // Finds the slot of the music just played before and after the refresh. If it is
                // not found, slot 0 is used. Example: the music in slot index 2 before and index 0
                // after shows "3" on top and "1" below.
                if(false == isAppoint)
                {
                    int prevIndex = 0;

                    for(int i = 0; i < 5; i++)
                    {
                        if(this.PrevRanking.RecordList[i].MusicID == GameControl.SelectedMusicCode)
                        {
                            prevIndex = i;
                            break;
                        }
                    }

                    int afterIndex = 0;

                    for(int i = 0; i < 5; i++)
                    {
                        if(LeagueWeeklyControl.League.MyRanking.RecordList[i].MusicID == GameControl.SelectedMusicCode)
                        {
                            afterIndex = i;
                            break;
                        }
                    }

                    param.topParam = this.GetRankingRenewalItemViewParam(this.PrevRanking, prevIndex);
                    param.bottomParam = this.GetRankingRenewalItemViewParam(LeagueWeeklyControl.League.MyRanking, afterIndex);
                }
                else
                {
                    param.topParam = this.GetRankingAppointRenewalItemViewParam(this.PrevRanking);
                    param.bottomParam = this.GetRankingAppointRenewalItemViewParam(LeagueWeeklyControl.League.MyRanking);
                }

                param.totalScoreTitle = LocaleControl.GetString(32020001L);
                param.totalScore = this.PrevRanking.Score;
                // Shows the old total and the gain. Example: 1,000,000 before and 1,050,000 after
                // gives an addition of 50,000.
                param.addTotalScore = LeagueWeeklyControl.League.MyRanking.Score - this.PrevRanking.Score;

                Popup.Open("Popup_League_Weekly_Renewal", param, (pop, btn) =>
                {
                    this.SetStateLeagueRankingReversal();
                });
            }
            else
            {
                this.SetStateLeagueRankingReversal();
            }
        }

        /// <summary>
        /// Shows the reversal popup only when the player's rank changed, an opposing entry was
        /// found and the tutorial is complete. Rank is zero-based here, as the popup shows Rank +
        /// 1, and RankingList is indexed by it. After moving up, the opponent is the entry at Rank
        /// + 1, just below the player. After moving down, it is the entry at Rank - 1, now above.
        /// </summary>
        private void SetStateLeagueRankingReversal()
        {
            this.SetState((int)STATE.LeagueWeeklyReversal);

            LeagueWeeklyControl.WeeklyRanking PlayerRanking = LeagueWeeklyControl.League.MyRanking;
            LeagueWeeklyControl.WeeklyRanking enemyRanking = null;

            LeagueWeeklyControl.RankState state = LeagueWeeklyControl.RankState.Freeze;

            //내랭킹이 변경됬다면
            if (PlayerRanking.Rank != this.PrevRanking.Rank)
            {
                //내랭킹이 올라갔다
                if (PlayerRanking.Rank < this.PrevRanking.Rank)
                {
                    state = LeagueWeeklyControl.RankState.Up;
                    enemyRanking = LeagueWeeklyControl.League.RankingList[(PlayerRanking.Rank + 1)];
                }
                //내랭킹이 내려갔다.
                else
                {
                    state = LeagueWeeklyControl.RankState.Down;
                    enemyRanking = LeagueWeeklyControl.League.RankingList[(PlayerRanking.Rank - 1)];
                }
            }

            if (null != enemyRanking && TutorialControl.IsCompleted)
            {
                PlayerRanking.Preload("Ranking");
                enemyRanking.Preload("Ranking");

                LoadingIndicator.Active(1040);

                // Both rankings queue their images under the "Ranking" group before the popup
                // opens, so it can show them.
                PreloadControl.PreloadTexture("Ranking", () =>
                {
                    LoadingIndicator.Complete();

                    LeagueWeeklyReversalPopup.Param param = new LeagueWeeklyReversalPopup.Param();

                    param.title = LocaleControl.GetString(6063, LocaleType.Title);
                    param.btnOkText = LocaleControl.GetString(6063, LocaleType.Button);

                    // The entry that is now higher goes on top: the opponent after a drop, the
                    // player after a rise. Message variant 1 is used for a rise.
                    if(state == LeagueWeeklyControl.RankState.Down)
                    {
                        param.message = LocaleControl.GetString(6063, LocaleType.Message);
                        param.topParam = GetRankingReversalItemViewParam(enemyRanking, LeagueWeeklyControl.RankState.Down);
                        param.bottomParam = GetRankingReversalItemViewParam(PlayerRanking, state);

                    }
                    else
                    {
                        param.message = LocaleControl.GetString(6063, LocaleType.Message, 1);
                        param.topParam = GetRankingReversalItemViewParam(PlayerRanking, state);
                        param.bottomParam = GetRankingReversalItemViewParam(enemyRanking, LeagueWeeklyControl.RankState.Up);
                    }

                    TrackingControl.TrackEvent("06_league", "05_league_result", null, null, "Quantity", 1L);
                    Popup.Open("Popup_League_Weekly_Reversal", param, (pop, btn) =>
                    {
                        this.SetStateLeagueWeeklyReward();
                    });
                });
            }
            else
            {
                SetStateLeagueWeeklyReward();
            }
        }

        /// <summary>
        /// Opens the weekly league reward presenter. Its result is not read, and its close always
        /// leads to the condition store.
        /// </summary>
        private void SetStateLeagueWeeklyReward()
        {
            this.SetState((int)STATE.LeagueWeeklyReward);

            PresenterFactory.Open(PresenterFactory.Type.LeagueWeeklyReward, null, result =>
            {
                this.SetStateConditionStore();
            });
        }

        /// <summary>
        /// The displayed rank is Rank + 1, cast to short. A negative profile or nation code gives a
        /// null icon path instead of a data lookup.
        /// </summary>
        private LeagueWeeklyReversalItemView.Param GetRankingReversalItemViewParam(LeagueWeeklyControl.WeeklyRanking ranking, LeagueWeeklyControl.RankState state)
        {
            return new LeagueWeeklyReversalItemView.Param()
            {
                ranking = (short)(ranking.Rank + 1),
                nickname = ranking.Name,
                isMe = ranking.IsMe,
                isSetRankingImage = true,
                score = ranking.Score.ToCommaSeparatedStringI(3),
                profilePath =  ranking.ProfileCode < 0 ? null : ProfileDataWrapper.GetData(ranking.ProfileCode).IconImagePath,
                nationPath = ranking.NationCode < 0 ? null : NationDataWrapper.GetData((short)ranking.NationCode).IconImagePath,
                cardParam = ViewControl.GetCardSmallParam(ranking.User.FavoriteCard, false),
                state = state,
            };
        }

        /// <summary>
        /// Builds one row for the slot at index. A music ID of -1 means an empty slot and shows
        /// dashes. Otherwise afterRanking compares this ranking's album at index with the album in
        /// the current MyRanking at the same index. A different album shows the next position,
        /// index + 2, unless index is the last slot (4). Example: index 1 with different albums
        /// shows ranking "2" and afterRanking "3".
        /// </summary>
        private LeagueWeeklyRenewalItemView.Param GetRankingRenewalItemViewParam(LeagueWeeklyControl.WeeklyRanking ranking, int index)
        {
            LeagueWeeklyRenewalItemView.Param itemParam = new LeagueWeeklyRenewalItemView.Param();

            //[Ranking] 현재 지금 하고 있는 5곡 중 플레이 한 곡의 랭킹 숫자
            //[AlbumArt] 현재 지금 하고 있는 5곡 중 플레이 한 곡의 앨범 자켓 아트
            //[MusicTitle] 현재 지금 하고 있는 5곡 중 플레이 한 곡의 음악의 이름
            //[Score] 현재 지금 하고 있는 5곡 중 플레이 한 곡의 점수

            short musicCode = ranking.RecordList[index].MusicID;

            itemParam.ranking = (index + 1).ToCommaSeparatedStringI(3);
            itemParam.isEmpty = musicCode == -1 ? true : false;

            if (itemParam.isEmpty)
            {
                itemParam.ranking = "-";
                itemParam.score = "-";
                itemParam.afterRanking = "-";
            }
            else
            {
                itemParam.ranking = (index + 1).ToCommaSeparatedStringI(3);

                short currentAlbumCode = MusicDataWrapper.GetData(musicCode).Album.Code;
                short beforeAlbumCode = MusicDataWrapper.GetData(LeagueWeeklyControl.League.MyRanking.RecordList[index].MusicID).Album.Code;

                if (currentAlbumCode == beforeAlbumCode)
                {
                    itemParam.afterRanking =  "-";
                }
                else
                {
                    if (index >= (5 - 1))
                    {
                        itemParam.afterRanking = "-";
                    }
                    else
                    {
                        itemParam.afterRanking = (index + 2).ToCommaSeparatedStringI(3);
                    }
                }

                itemParam.albumPath = MusicDataWrapper.GetData(musicCode).Album.ImageSmallPath;
                itemParam.musicTitle = MusicDataWrapper.GetData(musicCode).MusicName;
                itemParam.score = ranking.RecordList[index].Score.ToCommaSeparatedStringI(3);
            }

            return itemParam;
        }

        /// <summary>
        /// Builds the row for the appointed record. Its rank columns stay empty strings, and a
        /// music ID of -1 shows only a dash score.
        /// </summary>
        private LeagueWeeklyRenewalItemView.Param GetRankingAppointRenewalItemViewParam(LeagueWeeklyControl.WeeklyRanking ranking)
        {
            LeagueWeeklyRenewalItemView.Param itemParam = new LeagueWeeklyRenewalItemView.Param();

            short musicCode = ranking.Record.AppointRecord.MusicID;
            itemParam.ranking = string.Empty;
            itemParam.afterRanking = string.Empty;
            itemParam.isEmpty = musicCode == -1 ? true : false;

            if (itemParam.isEmpty)
            {
                itemParam.score = "-";
            }
            else
            {
                itemParam.albumPath = MusicDataWrapper.GetData(musicCode).Album.ImageSmallPath;
                itemParam.musicTitle = MusicDataWrapper.GetData(musicCode).MusicName;
                itemParam.score = ranking.Record.AppointRecord.Score.ToCommaSeparatedStringI(3);
            }
            return itemParam;
        }

        /// <summary>
        /// Opens the condition store presenter and completes the flow when it closes, whatever its
        /// result.
        /// </summary>
        private void SetStateConditionStore()
        {
            this.SetState((int)STATE.ConditionStore);

            PresenterFactory.Open(PresenterFactory.Type.ConditionStore, null, result =>
            {
                this.SetStateCompete();
            });
        }

        /// <summary>
        /// Reaching Complete turns on back input and the score-tab buttons through the state
        /// comparisons. It also hides the skip controls, restores the sleep setting and restarts
        /// the server notices stopped in OnPreload.
        /// </summary>
        private void SetStateCompete()
        {
            this.SetState((int)STATE.Complete);

            this.sceneView.HideSkipBtn();
            TopView.Instance.HideTouchLock();
            this.sceneView.ChangeRetryCountColor();

            Ext.Unity3D.SleepTimeoutWrapper.SetSystemSetting();

            ServerNoticeControl.StartServerNotice();
        }

        /// <summary>
        /// Shows a loading indicator, then opens the target scene through SetStateOpenScene.
        /// </summary>
        private void SetStateLeave(SceneControl.SCENE_TYPE sceneType)
        {
            this.SetState((int)STATE.Leave);

            LoadingIndicator.Active(2044);
            this.SetStateOpenScene(sceneType);
        }

        /// <summary>
        /// Switching score tabs only works once the results flow is Complete or later.
        /// </summary>
        private void OnHitScore()
        {
            if (this.GetStateComplete())
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                ResultScoreView.ShowScore showScore = ResultScoreView.ShowScore.HitScore;
                this.sceneView.ScoreView.SetShowScore(showScore);
            }
        }

        private void OnArtistScore()
        {
            if (this.GetStateComplete())
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                ResultScoreView.ShowScore showScore = ResultScoreView.ShowScore.ArtistScore;
                this.sceneView.ScoreView.SetShowScore(showScore);
            }
        }

        /// <summary>
        /// True for Complete and for every state value after it (Leave, NextScene, SimpleNotice).
        /// </summary>
        private bool GetStateComplete()
        {
            bool isFinish = false;
            if (STATE.Complete <= (STATE)this.State)
            {
                isFinish = true;
            }
            return isFinish;
        }

        /// <summary>
        /// Taps are ignored while a loading indicator is up, so a tap during a server call or
        /// preload does not set skip. Otherwise it sets the shared flag and removes the skip button
        /// and touch lock at once.
        /// </summary>
        private void OnAnimationSkip()
        {
            if (LoadingIndicator.IsActive == true)
            {
                return;
            }

            this.isAnimationSkip = true;

            this.sceneView.HideSkipBtn();
            TopView.Instance.HideTouchLock();
        }

        /// <summary>
        /// Stores the current scene id in SelectMusicScene.prevSceneId before leaving for music
        /// selection.
        /// </summary>
        private void OnExit()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            SelectMusicScene.prevSceneId = SceneControl.SceneId;

            this.SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
            return;
        }

        /// <summary>
        /// Asks for confirmation. On OK it refreshes the cost and passes the cost and
        /// discount-event flag to GameControl for the next play. With enough headphones, for
        /// example 5 against a cost of 3, it loads the top ranking and starts the game. Otherwise
        /// the shortage popup can lead to the store's headphone tab. A zero headphone count always
        /// counts as shortage, even at a cost of 0.
        /// </summary>
        private void OnRetry()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6069, LocaleType.Title);
            param.message = LocaleControl.GetString(6069, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(6069, LocaleType.Button);
            param.btnCancelText = LocaleControl.GetString(6069, LocaleType.Button, 1);

            Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
            {
                if (btn.isOk)
                {
                    consumeHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
                    GameControl.isHeadphoneEventOpen = GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE);
                    GameControl.headphoneCount = consumeHeadphoneCount;

                    if (UserControl.Headphone != 0 && UserControl.Headphone >= consumeHeadphoneCount)
                    {
                        LoadingIndicator.Active(93);

                        GameControl.GetRankTopNMe(
                           GameControl.SelectedMusicCode,
                           GameControl.SelectedDifficult,
                           (result, rankingInfo) =>
                           {
                               LoadingIndicator.Complete();

                               // When the response is not OK, the indicator is closed and nothing
                               // else happens, so the player stays on this screen.
                               if (ResponseCode.OK == result)
                               {
                                   // The stored top score for the music is updated from the first
                                   // ranking entry. A null entry stores 0 and an empty name, and
                                   // an empty array leaves the stored value as it was.
                                   if (rankingInfo.rankingUserInfo.Length > 0)
                                   {
                                       Quaretra.Network.Model.Entity.RankingUserInfo topUser = rankingInfo.rankingUserInfo[0];
                                       if (null != topUser)
                                       {
                                           MusicRankingControl.SetPlayMusicTopRank(GameControl.SelectedMusicCode, topUser.score, topUser.nickname);
                                       }
                                       else
                                       {
                                           MusicRankingControl.SetPlayMusicTopRank(GameControl.SelectedMusicCode, 0, string.Empty);
                                       }
                                   }

                                   // The BGM fades over 0.4s while the ticket animation plays.
                                   this.StopBgmWithFadeOut(0.4f);

                                   // Headphones left after paying, shown by the ticket animation.
                                   // Example: 5 held minus a cost of 3 shows 2.
                                   int headphone = UserControl.Headphone - consumeHeadphoneCount;

                                   SceneControl.TouchLock(true);

                                   // Touch stays locked from the line above until the 0.5s fade to
                                   // black ends. The first callback then sets Game mode and opens
                                   // the ingame loading scene; the second plays the start sound.
                                   TopView.Instance.PlayConsumeTicket(headphone,
                                          () => Fade.Out(Color.black, 0.5f, () =>
                                          {
                                              SceneControl.TouchLock(false);

                                              GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
                                              SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
                                          }),
                                          () =>
                                          {
                                              SoundFx.Play(AssetPathControl.SOUND_START_MUSICSELECT);
                                          });
                               }
                           });
                    }
                    else
                    {
                        ViewControl.OpenShortageHeadphonePopup(isOk =>
                        {
                            if (isOk)
                            {
                                LoadingIndicator.Active(2045);
                                StoreControl.SetStoreTabType(StoreScene.TYPE.Headphone);
                                SetStateOpenScene(SceneControl.SCENE_TYPE.Store);
                            }
                        });
                    }
                }
            });
        }

        private void OnStarSound(string star)
        {
            // Plays the star sound at volume 1.0 for each star event from the music view.
            SoundFx.Play(AssetPathControl.SOUND_STAR_INGAME, 1.0f);
        }

        private void OnStampSound(string stamp)
        {
            // Plays the stamp sound for each stamp event from the score view.
            SoundFx.Play(AssetPathControl.SOUND_STAMP_INGAME);
        }

        //results retry headphone event
        private ResultView.Param GetResultViewParam()
        {
            // isHeadphoneEvent is false at difficulty 0 whether or not the discount event is open.
            // The funcs are stored unevaluated, so the view reads current time, close time and
            // cost each time it calls them. SetHeadphoneListener lets the view update
            // consumeHeadphoneCount here.
            return new ResultView.Param()
            {
                isHeadphoneEvent = GameControl.SelectedDifficult == 0 ? false : GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE),
                nowFunc = () => TimeControl.CurrentTime,
                closeTimeFunc = () => GameEventControl.GetEventCloseTime(GameEventType.DISCOUNT_HEADPHONE),
                headphoneEventText = LocaleControl.GetString(20403600),
                headphoneCount = () => SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult),
                SetHeadphoneListener = () =>
                {
                    this.consumeHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
                }
            };
        }

        /// <summary>
        /// A null cardScore yields an empty param. The card visuals come from GetSmallCardViewData,
        /// and the name is set only when ArtistData exists.
        /// </summary>
        private ResultArtistScoreItemView.StaticParam GetCardScoreItemStaticData(CardScore cardScore, bool isBest)
        {
            ResultArtistScoreItemView.StaticParam param = new ResultArtistScoreItemView.StaticParam();

            if (cardScore != null)
            {
                param.cardParams = this.GetSmallCardViewData(cardScore.CardItem, cardScore.ArtistData.Code);

                if (cardScore.ArtistData != null)
                {
                    param.artistName = cardScore.ArtistData.Name;
                }

                param.isBest = isBest;
            }

            return param;
        }

        /// <summary>
        /// Without a card, the placeholder uses the artist's empty image, grade N and level 0, with
        /// no sign, prism or grade path. With a card, the shared small-card param is used.
        /// </summary>
        private CardSmallView.Param GetSmallCardViewData(Card card, short atristCode)
        {
            if (null == card)
            {
                CardSmallView.Param cardParam = new CardSmallView.Param();
                ArtistDataWrapper.Data artistData = ArtistDataWrapper.GetData(atristCode);

                cardParam.photoPath = artistData.EmptyImagePath;
                cardParam.signPath = null;
                cardParam.prismPath = null;
                cardParam.gradePath = null;
                cardParam.useGrade = true;
                cardParam.grade = CardGrade.N;
                cardParam.level = 0;
                cardParam.isPrism = false;
                cardParam.isCover = false;

                return cardParam;
            }
            else
            {
                return ViewControl.GetCardSmallParam(card, false);
            }
        }

        /// <summary>
        /// Writes into shared when given, so each refresh during the count-up does not allocate.
        /// Below progress 1 the score is scaled and cut to an int; at 1 the exact score is used.
        /// Example: 8,000 at progress 0.3 shows 2,400. A null cardScore leaves the param's score
        /// unchanged.
        /// </summary>
        private ResultArtistScoreItemView.Param GetCardScoreItemDynamicData(CardScore cardScore, float bestScore, float progress, ResultArtistScoreItemView.Param shared = null)
        {
            ResultArtistScoreItemView.Param param = (null != shared) ? shared : new ResultArtistScoreItemView.Param();
            
            if (cardScore != null)
            {
                if (progress < 1.0f)
                {
                    param.score = (int)(cardScore.Score * progress);
                }
                else
                {
                    param.score = cardScore.Score;
                }
            }

            return param;
        }
    }
}
