/*
 * Runs one play session. OnOpen sets up the view, input, screen rotation and the network dispose
 * flag, registers handlers for the view's events, and starts loading through SetStateIngame. Each
 * handler sets a STATE value and then reaches NextScene, either directly, through FireLeave's
 * fade-and-poll wait, or through WriteResultData, which builds the results object and then calls
 * its callback. Settings changed in OnOpen are put back in two places: autorotate and the dispose
 * flag in OnClose, and UI touch processing in NextScene.
 */
using Mina.Wrapper;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class IngameScene : Scene
    {
        /// <summary>
        /// Each value is cast to int for SetState, so the numbers follow declaration order starting
        /// at 0.
        /// </summary>
        public enum STATE : int
        {
            Ingame = 0,
            StageClear,
            ForceClear,
            ChallengeClear,
            Leave,
            Lobby,
            Retry,
            SelectMusic,
            GameOver,
            DeprecatedInterface_TutorialClear,
        }

        /// <summary>
        /// Assigned only in OnOpen and used by nearly every other method, so none of them may run
        /// before OnOpen.
        /// </summary>
        private IngameView MainView;

        public static SceneControl.SCENE_TYPE NoneNetworkNextScene;
        /// <summary>
        /// Static, so it outlives the scene. False means a challenge attempt is still running.
        /// OnOpen sets it to false only when missions are enabled and the user is logged in.
        /// SetStateStageClear treats false as challenge mode, and WriteResultData sets it back to
        /// true.
        /// </summary>
        public static bool IsDoneGiveUpChallenge = false;

        /// <summary>
        /// Guards LockAutoRotate so the previous flags are saved only on the first lock. A second
        /// lock would otherwise overwrite the saved values with the locked ones.
        /// </summary>
        private bool isLockAutorotate = false;
        private bool oldAutorotateToLandscapeLeft = false;
        private bool oldAutorotateToLandscapeRight = false;
        private bool oldAutorotateToPortrait = false;
        private bool oldAutorotateToPortraitUpsideDown = false;

        private bool oldDefaultInvisibleScene = false;

        /// <summary>
        /// Holds the dispose flag that was in effect before OnOpen disabled it; OnClose writes it
        /// back.
        /// </summary>
        private bool oldUpdateClientDispose = false;

        // 게임 종료 후 보유 헤드폰이 부족해서 재도전이 되지 않는 경우 상점으로 이동하는 플래그
        private bool isShortageHeadphone = false;

        protected override void OnOpen()
        {
            MainView = MainViewComponent as IngameView;
            MainView.SetLoadingDatas(IngameLoadingScene.Datas);

            // Only EASY, NORMAL and HARD are forwarded; any other difficulty leaves the view's
            // setting untouched.
            switch (GameControl.SelectedDifficult)
            {
                case Difficult.EASY: MainView.SetDifficult(Difficult.EASY); break;
                case Difficult.NORMAL: MainView.SetDifficult(Difficult.NORMAL); break;
                case Difficult.HARD: MainView.SetDifficult(Difficult.HARD); break;
            }

            Ext.Unity3D.SleepTimeoutWrapper.SetNeverSleep();

            Ext.Unity3D.Cdn.WWWFile.StopTasks();

            BgmPlayer.StopAll();

            Ext.Unity3D.ScreenReducer.ResetResolution(GameControl.Quality);

            TopView.Instance.Inactive();
            TopView.Instance.InactiveEffect();
            BackgroundImage.Instance.Inactive();

            // UI touch and other processing stay off during play; NextScene turns them back on
            // only on the logged-in path.
            Input.multiTouchEnabled = true;
            UICamera.EnableProcessTouch = false;
            UICamera.EnableProcessOthers = false;

            // Restricts rotation to the current landscape side for the whole run; see
            // LockAutoRotate.
            LockAutoRotate(true);

            // The previous value is saved before it is cleared so that OnClose can restore it.
            oldUpdateClientDispose = Network.Client.NetworkHandler.updateDisposeEnabled;
            Network.Client.NetworkHandler.updateDisposeEnabled = false;

            MusicDataWrapper.Data music = GameControl.SelectedMusic;

            if (LoginControl.IsLogined == true)
                Popup.Active = false;

            if (IngameView.EnableMission == true && LoginControl.IsLogined == true)
            {
                Popup.Active = false;
                IsDoneGiveUpChallenge = false;
            }
            else
                IsDoneGiveUpChallenge = true;

            isShortageHeadphone = false;

            // Handlers are added before SetStateIngame calls MainView.Load.
            MainView.AddEvent((int)IngameView.EVENT.Clear, (_, __) => SetStateStageClear());
            MainView.AddEvent((int)IngameView.EVENT.Leave, (_, __) => SetStateLeave());
            // Releases the rotation lock, shows the game-over popup with the headphone cost of
            // playing this music and difficulty again, and records the failure.
            MainView.AddEvent((int)IngameView.EVENT.Gameover, (_, __) =>
            {
                LockAutoRotate(false);

                int playHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
                Popup.Active = true;
                MainView.ShowGameOverPopup(playHeadphoneCount);

                StoreControl.ConditionIncrease(PrintSight.None, ActionType.GameOver);

                GameControl.StageFailed(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
            });
            MainView.AddEvent((int)IngameView.EVENT.Retry, (_, __) => SetStateRetry());
            MainView.AddEvent((int)IngameView.EVENT.SelectMusic, (_, __) => SetStateSelectMusic());
            MainView.AddEvent((int)IngameView.EVENT.DeprecatedInterface_SendLeague, (_, __) => IngameView.IsTutorialNext = true);
            // Completes the AutoSync tutorial step with the server only when the user has not yet
            // passed it, then returns to Title. Otherwise it goes straight to Lobby. In both cases
            // the target is stored in the static field first.
            MainView.AddEvent((int)IngameView.EVENT.DeprecatedInterface_ClearTutorial, (_, __) =>
            {
                if (TutorialControl.Step <= TutorialStep.AutoSync)
                {
                    DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Title;

                    LoadingIndicator.Active(108);
                    TutorialControl.TutorialStepComplete(TutorialStep.AutoSync, (ret) =>
                    {
                        LoadingIndicator.Complete();
                        UserControl.TutorialStep = TutorialStep.AutoSync;
                        SetState((int)STATE.DeprecatedInterface_TutorialClear);
                        NextScene(DeprecatedInterface_AutoSyncPrevScene);
                    });
                }
                else
                {
                    DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Lobby;
                    SetState((int)STATE.DeprecatedInterface_TutorialClear);
                    NextScene(DeprecatedInterface_AutoSyncPrevScene);
                }
            });

            // Completes any loading indicator that is still active before gameplay starts.
            if (LoadingIndicator.IsActive == true)
                LoadingIndicator.Complete();

            SetStateIngame();
        }

        protected override void OnClose()
        {
            base.OnClose();

            var startup = Startup.Instance;
            // Multitouch is turned off here only when a Startup instance exists.
            if (startup != null)
                Input.multiTouchEnabled = false;

            // This does nothing if the game-over handler already unlocked rotation, because
            // LockAutoRotate returns early when the state is unchanged.
            LockAutoRotate(false);

            Network.Client.NetworkHandler.updateDisposeEnabled = oldUpdateClientDispose;

            Mina.MiniAudio.Reset();

            SceneControl.IsUpdateGC = true;
        }

        protected override void OnAppSuspend()
        {
            MainView.AppSuspend();
        }

        protected override void OnAppResume()
        {
            MainView.AppResume();
        }

        /// <summary>
        /// Fills GameControl's results with judgement counts, per-member card scores, leader card,
        /// currency, stars and the record flag, then invokes callback. The callback runs
        /// synchronously at the end, so the results are complete when NextScene runs.
        /// </summary>
        private void WriteResultData(bool isCleared, bool isForceClear, bool isChallengeClear, System.Action callback)
        {
            IngameView view = MainView;

            MusicDataWrapper.Data music = GameControl.SelectedMusic;
            AlbumDataWrapper.Data albumNumber = music.Album;

            Album album = SelectMusicControl.GetAlbumData(albumNumber, music.Code);

            GameControl.Results results = GameControl.OpenResults();

            results.IsStageClear = isCleared;
            results.IsForceClear = isForceClear;
            results.IsChallengeMode = isChallengeClear;

            // The judgement array is read by index: 0 miss, 1 good, 2 perfect, 3 super perfect.
            results.MissCount = view.JudgementCount[0];
            results.GoodCount = view.JudgementCount[1];
            results.PerfectCount = view.JudgementCount[2];
            results.SPerfectCount = view.JudgementCount[3];

            results.NoteCount = view.PlayNoteCount;
            // Notes that got no judgement at all. For example, 500 play notes with 480 judged
            // gives 20.
            results.NoneCount = view.PlayNoteCount - (results.MissCount + results.GoodCount + results.PerfectCount + results.SPerfectCount);

            results.MaxCombo = (int)view.ComboCountMax;

            results.LongExceptCount = view.LongExceptCount;

            for (int i = 0; i < view.SpecialNoteMax; i++)
                results.SpecialNoteCount.Add(view.SpecialNoteCount[i]);

            // Regroups the per-member special note counts into seven slots keyed by each artist's
            // ChartCode. Two artists with ChartCode 2 and counts 3 and 4 put 7 in slot 2. A
            // ChartCode outside 0 to 6 throws ArgumentOutOfRangeException.
            List<int> specialNote = new List<int>() { 0, 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < album.Artists.Count; i++)
                specialNote[album.Artists[i].ChartCode] += results.SpecialNoteCount[i];
            results.SpecialNoteCount = specialNote;

            results.CollectEventItemCount = GameControl.IsCollectEvent ? (int)view.CollectEventItemCount : 0;

            int allNoteCount, ingameScore, totalScore;
            view.Score.CalcIngameScore(out allNoteCount, out ingameScore, out totalScore);

            double extra = 0;
            List<int> memberScores = new List<int>(view.Score.MemberScores.Count);

            // Rounds each member score to the nearest integer. The gap between a raw score and its
            // rounded value is added to the next member before that one is rounded. For raw scores
            // 10.4, 10.4, 10.4 the results are 10 (gap 0.4), 11 (gap -0.6) and 10, which sum to
            // 31.
            for (int i = 0; i < view.Score.MemberScores.Count; i++)
            {
                int score = (int)(view.Score.MemberScores[i] + extra + 0.5f);
                extra = view.Score.MemberScores[i] - score;
                memberScores.Add(score);
            }

            int memberScoreSum = 0;

            results.IngameScore = ingameScore;
            results.TotalScore = totalScore;

            // album.Artists and album.Cards are indexed by member position and need at least as
            // many entries as MemberScores. A null card still gets a score but is left out of
            // CardScoresWithExistsCard.
            for (int i = 0; i < memberScores.Count; i++)
            {
                ArtistDataWrapper.Data artistData = album.Artists[i];
                Card cardItem = album.Cards[i];

                results.CardScoresWithOrderIndex.Add(new CardScore(memberScores[i], artistData, cardItem));
                results.CardScoresWithScore.Add(new CardScore(memberScores[i], artistData, cardItem));

                if (cardItem != null)
                    results.CardScoresWithExistsCard.Add(new CardScore(memberScores[i], artistData, cardItem));
            }

            // Orders by artist Index ascending, with artist name breaking ties.
            results.CardScoresWithOrderIndex.Sort((l, r) =>
            {
                if (l.ArtistData.Index < r.ArtistData.Index) return -1;
                if (l.ArtistData.Index > r.ArtistData.Index) return 1;

                return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
            });

            // Orders by score descending. On equal scores, members with a card come first, then
            // higher grade, then higher level, then artist name.
            results.CardScoresWithScore.Sort((l, r) =>
            {
                if (l.Score > r.Score) return -1;
                if (l.Score < r.Score) return 1;

                if (l.CardItem != null && r.CardItem == null) return -1;
                if (l.CardItem == null && r.CardItem != null) return 1;

                if (l.CardItem != null && r.CardItem != null)
                {
                    if (l.CardItem.Grade > r.CardItem.Grade) return -1;
                    if (l.CardItem.Grade < r.CardItem.Grade) return 1;

                    if (l.CardItem.Level > r.CardItem.Level) return -1;
                    if (l.CardItem.Level < r.CardItem.Level) return 1;
                }

                return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
            });

            // Uses the same order without null checks, because this list only receives members
            // whose card is not null.
            results.CardScoresWithExistsCard.Sort((l, r) =>
            {
                if (l.Score > r.Score) return -1;
                if (l.Score < r.Score) return 1;

                if (l.CardItem.Grade > r.CardItem.Grade) return -1;
                if (l.CardItem.Grade < r.CardItem.Grade) return 1;

                if (l.CardItem.Level > r.CardItem.Level) return -1;
                if (l.CardItem.Level < r.CardItem.Level) return 1;

                return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
            });

            // The highest-ranked member with a card supplies the best card; with no cards it is
            // null.
            Card bestCard = (0 < results.CardScoresWithExistsCard.Count) ?
                results.CardScoresWithExistsCard[0].CardItem :
                null;

            results.LeaderCard = GameControl.CalcLeaderCard(results.TotalScore, bestCard);

            // Picks the weight of whichever of super perfect, perfect or good has the largest
            // count, with ties going to the better judgement and misses ignored. For super perfect
            // 100, perfect 120 and good 50, the perfect weight is chosen.
            float judgementScore = GameControl.JudgementScoreSuperPerfect;
            if (results.PerfectCount > results.SPerfectCount)
            {
                if (results.GoodCount > results.PerfectCount) judgementScore = GameControl.JudgementScoreGood;
                else judgementScore = GameControl.JudgementScorePerfect;
            }
            else if (results.GoodCount > results.SPerfectCount) judgementScore = GameControl.JudgementScoreGood;

            int bonusRP = (GameControl.SelectedDifficult == Difficult.HARD) ?
                GameControl.RPBonusHard :
                GameControl.SelectedDifficult == Difficult.NORMAL ?
                    GameControl.RPBonusNormal :
                    GameControl.RPBonusEasy;

            // rpResultBonus equals rpBaseBonus (x), so gameMoney is RoundToInt(2x) minus
            // CeilToInt(x). With x = 12.3 that is 25 - 13 = 12. With x = 12.25 it is 24 - 13 = 11,
            // because RoundToInt sends .5 to the even integer.
            float rpMinus = results.TotalScore / (float)GameControl.RPBonusRevision;
            float rpBaseBonus = rpMinus + GameControl.RPBonus + (bonusRP * judgementScore);
            float rpResultBonus = rpBaseBonus;

            int gameMoneyLevelBonus = Mathf.CeilToInt(rpResultBonus);
            int gameMoney = Mathf.RoundToInt(rpBaseBonus + rpResultBonus) - gameMoneyLevelBonus;

            results.GameMoney = gameMoney;
            results.GameMoneyLevelBonus = gameMoneyLevelBonus;

            // Marks the challenge attempt as used, so a later clear in this session is not treated
            // as challenge mode.
            if (IsDoneGiveUpChallenge == false)
                IsDoneGiveUpChallenge = true;

            ScoreGrade? scoreResultEasy = null;
            ScoreGrade? scoreResultNormal = null;
            ScoreGrade? scoreResultHard = null;

            bool isSuccessStardCompletion_Easy = false;
            bool isSuccessStardCompletion_Normal = false;
            bool isSuccessStardCompletion_Hard = false;

            // Miss percentage of all play notes, for example 5 misses out of 200 notes gives 2.5.
            // Zero misses short-circuits to 0, so a NoteCount of zero cannot yield NaN here.
            float calcout = results.MissCount == 0 ?
                0.0f :
                (float)results.MissCount / (float)results.NoteCount * 100f;

            // A forced clear always gets one star. Otherwise the loosest threshold that still
            // covers the miss rate sets the count; if none match, StarCount keeps whatever value
            // it already had.
            if (results.IsForceClear == true)
                results.StarCount = 1;
            else
            {
                if (music.ThreeStarMaxMiss >= calcout) results.StarCount = 3;
                else if (music.TwoStarMaxMiss >= calcout) results.StarCount = 2;
                else if (music.OneStarMaxMiss >= calcout) results.StarCount = 1;
            }

            // .Value throws InvalidOperationException if ToScoreGrade returns null for this star
            // count and difficulty.
            ScoreGrade scoreResult = GameControl.ToScoreGrade(results.StarCount, GameControl.SelectedDifficult).Value;

            // Only the selected difficulty gets a grade and a completion flag; the other two stay
            // null and false. Completion needs zero misses and zero goods.
            if (GameControl.SelectedDifficult == Difficult.EASY)
            {
                scoreResultEasy = scoreResult;

                if (results.MissCount == 0 && results.GoodCount == 0)
                    isSuccessStardCompletion_Easy = true;
            }
            else if (GameControl.SelectedDifficult == Difficult.NORMAL)
            {
                scoreResultNormal = scoreResult;

                if (results.MissCount == 0 && results.GoodCount == 0)
                    isSuccessStardCompletion_Normal = true;
            }
            else if (GameControl.SelectedDifficult == Difficult.HARD)
            {
                scoreResultHard = scoreResult;

                if (results.MissCount == 0 && results.GoodCount == 0)
                    isSuccessStardCompletion_Hard = true;
            }

            long playTime = 0;
            // playTime stays 0 when TimeControl is not opened.
            if (TimeControl.IsOpened) playTime = TimeControl.RealTimeMs;

            results.IsNewRecord = GameControl.SetRecord_ForClient(
                music.Code, results.TotalScore, playTime,
                scoreResultEasy, scoreResultNormal, scoreResultHard,
                isSuccessStardCompletion_Easy, isSuccessStardCompletion_Normal, isSuccessStardCompletion_Hard);

            if (callback != null) callback();
        }

        /// <summary>
        /// Locking saves the four autorotate flags and allows only the current landscape side.
        /// Unlocking restores the saved flags. Calls that repeat the current state are ignored.
        /// </summary>
        private void LockAutoRotate(bool on)
        {
            if (on == isLockAutorotate) return;

            isLockAutorotate = on;

            if (on == true)
            {
                oldAutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
                oldAutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
                oldAutorotateToPortrait = Screen.autorotateToPortrait;
                oldAutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;

                // If the screen is not in landscape when locking, both landscape flags become
                // false and no rotation is allowed.
                Screen.autorotateToLandscapeLeft = Screen.orientation == ScreenOrientation.LandscapeLeft;
                Screen.autorotateToLandscapeRight = Screen.orientation == ScreenOrientation.LandscapeRight;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            else
            {
                Screen.autorotateToLandscapeLeft = oldAutorotateToLandscapeLeft;
                Screen.autorotateToLandscapeRight = oldAutorotateToLandscapeRight;
                Screen.autorotateToPortrait = oldAutorotateToPortrait;
                Screen.autorotateToPortraitUpsideDown = oldAutorotateToPortraitUpsideDown;
            }
        }

        private void SetStateIngame()
        {
            SetState((int)STATE.Ingame);

            MainView.Load();
        }

        private void SetStateStageClear()
        {
            SetState((int)STATE.StageClear);

            // Derived from the static flag, so only the first clear after OnOpen enabled a
            // challenge counts as challenge mode.
            bool isChallengeMode = false;

            if (IsDoneGiveUpChallenge == false)
                isChallengeMode = true;

            WriteResultData(true, false, isChallengeMode, () => NextScene(SceneControl.SCENE_TYPE.Result));
        }

        private void SetStateChallengeClear()
        {
            SetState((int)STATE.ChallengeClear);

            WriteResultData(true, false, true, () => NextScene(SceneControl.SCENE_TYPE.Result));
        }

        private void SetStateLeave()
        {
            SetState((int)STATE.Leave);

            // After a 0.6 second fade there is a further 1 second wait before the Lobby opens.
            FireLeave(() =>
            {
                Wait.Active(1.0f, true, (_) => NextScene(SceneControl.SCENE_TYPE.Lobby));
            }, 0.6f);
        }

        private void SetStateRetry()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            SetState((int)STATE.Retry);

            GameControl.isHeadphoneEventOpen = GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE);
            GameControl.headphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);

            // When the user lacks enough headphones to retry, this path sets the shortage flag and
            // goes to Lobby, where NextScene offers the headphone store. Otherwise it reloads the
            // game through IngameLoading.
            if (UserControl.Headphone < GameControl.headphoneCount)
            {
                FireLeave(() =>
                {
                    isShortageHeadphone = true;
                    NextScene(SceneControl.SCENE_TYPE.Lobby);
                }, 0.4f);
            }
            else
            {
                FireLeave(() =>
                {
                    NextScene(SceneControl.SCENE_TYPE.IngameLoading);
                }, 0.8f);
            }
        }

        private void SetStateSelectMusic()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            SetState((int)STATE.SelectMusic);

            FireLeave(() =>
            {
                NextScene(SceneControl.SCENE_TYPE.SelectMusic);
            }, 0.8f);
        }

        /// <summary>
        /// A zero or negative fadeOutTime skips the fade and counts as already finished. The Wait
        /// handler is given a very long duration and returns early until the fade callback sets
        /// isFadeOut. It then stops its own wait and runs callback once.
        /// </summary>
        private void FireLeave(System.Action callback, float fadeOutTime)
        {
            bool isFadeOut = false;

            if (0f < fadeOutTime)
                Fade.Out(Color.black, fadeOutTime, () => isFadeOut = true, -150.0f);
            else
                isFadeOut = true;

            MainView.WaitCollider.gameObject.SetActive(true);
            Wait.ActiveWithProgress(999999.0f, false, (h) =>
            {
                if (isFadeOut == false)
                    return;

                Wait.Stop(h);

                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// A user who is not logged in quits the application instead of changing scene. Multitouch
        /// is turned off and the view is unloaded before either path.
        /// </summary>
        private void NextScene(SceneControl.SCENE_TYPE scene)
        {
            Input.multiTouchEnabled = false;

            MainView.Unload();

            if (LoginControl.IsLogined == true)
            {
                Popup.Active = true;

                UICamera.EnableProcessTouch = true;
                UICamera.EnableProcessOthers = true;

                if (scene == SceneControl.SCENE_TYPE.Lobby)
                {
                    // Records that the network is unreachable before the Lobby opens.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                        NetworkControl.CheckNetworkNotReachable = true;

                    SetStateOpenScene(scene, false, () =>
                    {
                        // The shortage flag set by SetStateRetry is checked only after the Lobby
                        // has opened. Accepting the popup opens the Store on its headphone tab;
                        // declining stays in the Lobby.
                        if (isShortageHeadphone == true)
                        {
                            ViewControl.OpenShortageHeadphonePopup((isOk) =>
                            {
                                if (isOk == true)
                                {
                                    LoadingIndicator.Active(2032);
                                    StoreControl.SetStoreTabType(StoreScene.TYPE.Headphone);
                                    SetStateOpenScene(SceneControl.SCENE_TYPE.Store);
                                }
                            });
                        }
                    });
                }
                else
                {
                    // For scenes other than Lobby, the shared loading data is cleared and the
                    // resolution reset inside the open-scene callback.
                    SetStateOpenScene(scene, false, null, () =>
                    {
                        IngameLoadingScene.Datas.Clear();
                        Ext.Unity3D.ScreenReducer.ResetResolution(-1);
                    });
                }
            }
            else
            {
                SystemControl.Quit();
            }
        }

        /// <summary>
        /// Static target scene for the tutorial-clear handler, which sets it to Title or Lobby
        /// right before calling NextScene with it.
        /// </summary>
        public static SceneControl.SCENE_TYPE DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Title;
    }
}
