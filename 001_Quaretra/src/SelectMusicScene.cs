/*
 * Runs the music selection screen. It preloads album art, binds view and broadcast events, and
 * steps through a small state machine that is switched with SetState and read back through State.
 * After OnOpen, OnLayout fetches stage status once per process and then shows the league weekly
 * reward presenter; when that closes, InitData and SetStateMain restore the selected album, music
 * and difficulty, with one-shot forced values taking priority. Scrolling or changing difficulty
 * rebuilds the song list through UpdateMusicList, and tapping a song fetches rankings before the
 * Info panel opens with a preview. Start checks headphones and card space, plays the ticket
 * animation, fades out and opens the loading scene after writing the selection back to
 * GameControl.
 */
namespace Quaretra
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Ext.Unity3D;
    using Ext.String;
    using Ext.Event;
    /// <summary>
    /// Scene subclass. State, SetState, AddStateTask, SetStateOpenScene and SceneViewComponent are
    /// members of the base class, since they are used here unqualified.
    /// </summary>
    public class SelectMusicScene : Scene
    {
        public static SceneControl.SCENE_TYPE prevSceneId = SceneControl.SCENE_TYPE.Lobby;

        /// <summary>
        /// Values are cast to int and compared with the base State. SetSceneTitle shows the
        /// subtitle only for Info, InstallCheck and GoToIngame.
        /// </summary>
        public enum StateType
        {
            Main,
            Info,
            InstallCheck,
            GoToIngame,
            LeagueWeeklyReward,
            SimpleNotice,
        }

        protected SelectMusicView sceneView;
        protected MusicPreviewAssist preview;

        /// <summary>
        /// Static, so it outlives this scene instance. Once OnLayout sets it to true, later
        /// openings skip the stage status request and go straight to the reward state.
        /// </summary>
        public static bool isRequestStageStatus = false;

        protected string sceneTitleText;
        protected string sceneSubTitleText1;

        /// <summary>
        /// Current selection. SetStateMain fills it, UpdateMusicList changes the album, and
        /// SetDifficult changes the difficulty. SetStateGoToIngame writes album and difficulty back
        /// to GameControl so the next SetStateMain can restore them.
        /// </summary>
        private short selectAlbumCode;
        /// <summary>
        /// Assigned only from GameControl.ForceSelectedMusicCode. It is used only on the
        /// forced-info path, where it becomes GameControl.SelectedMusicCode.
        /// </summary>
        private short selectMusicCode;
        private Difficult selectDiffcult;

        /// <summary>
        /// Set in OnStart and read in SetStateInstallCheck to show the remaining headphones. If the
        /// tutorial is not completed, OnStart skips the assignment and the field keeps its earlier
        /// value, which starts at 0.
        /// </summary>
        private int consumeHeadphoneCount;

        // 미리듣기에 사용된 마지막 곡
        private MusicDataWrapper.Data lastPreviewPlayMusicData;

        /// <summary>
        /// Queues two groups of textures under the "SelectMusic" group: the large image of every
        /// non-null displayed album, and whatever each inventory album preloads. It then loads the
        /// group and calls the callback, if any, when loading finishes.
        /// </summary>
        protected override void OnPreload(Action callback)
        {
            // The server notice stops for the whole preload and setup. InitData restarts it once
            // the screen is visible.
            ServerNoticeControl.StopServerNotice();

            if (0 < AlbumDataWrapper.DisplayList.Count)
            {
                for(int i = 0; i < AlbumDataWrapper.DisplayList.Count; i++)
                {
                    AlbumDataWrapper.Data data = AlbumDataWrapper.DisplayList[i];
                    if(data == null)
                        continue;

                    PreloadControl.AddDownloadPath("SelectMusic", data.ImageLargePath);
                }
            }

            // The loop is bounded by InventoryControl.AlbumCount but indexes DisplayAlbumList, so
            // that list must hold at least AlbumCount entries.
            for (int i = 0; i < InventoryControl.AlbumCount; ++i)
            {
                Album data = InventoryControl.DisplayAlbumList[i];
                if (data == null) continue;
                data.Preload("SelectMusic");
            }

            PreloadControl.PreloadTexture("SelectMusic", () =>
            {
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Registers the top view capability, starts the looping select BGM, creates the preview
        /// helper, then binds every view event before deciding which panel starts active.
        /// </summary>
        protected override void OnOpen()
        {
            Capabilities.Add("topView", null);
            Mina.Wrapper.BgmPlayer.PlaySingle(AssetPathControl.BGM_SELECT_MUSIC, true, 0.7f, true, true);
            preview = new MusicPreviewAssist();

            // These three listeners are added before sceneView is assigned below. That is why each
            // handler returns early while sceneView is null. OnClose removes the same three.
            BroadcastTunnel<string, object[]>.Add("com.quaretra.unlockticket.update", OnUpdateUnlockTicket);
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.bluetooth", OnUpdateBluetooth);

            // The cast throws if the scene's view component is not a SelectMusicView.
            sceneView = (SelectMusicView)SceneViewComponent;

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Left, (int evt, object arg) =>
            {
                OnLeft();
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Right, (int evt, object arg) =>
            {
                OnRight();
            });

            // The Difficult event's argument is the tapped button's GameObject. OnDifficult reads
            // the difficulty index from that object's name.
            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Difficult, (int evt, object arg) =>
            {
                OnDifficult((GameObject)arg);
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Start, (int evt, object arg) =>
            {
                OnStart();
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Unlock, (int evt, object arg) =>
            {
                OnUnlock();
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Ranking, (int evt, object arg) =>
            {
                OnMusicRanking();
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Inventory, (int evt, object arg) =>
            {
                OnInventory();
            });

            sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.LeagueWeekly, (int evt, object arg) => {
                OnLeagueWeekly();
            });

            sceneView.SelectMusicMain.MusicListView.BindEvent<SelectMusicListView.EVENT>(SelectMusicListView.EVENT.Item, (int evt, object arg) => {
                SelectMusic();
            });

            // The list's Unlock event passes the tapped cell view, so OpenUnlockTicket can map it
            // back to music data and animate that same cell.
            sceneView.SelectMusicMain.MusicListView.BindEvent<SelectMusicListView.EVENT>(SelectMusicListView.EVENT.Unlock, (int evt, object arg) => {
                OpenUnlockTicket((SelectMusicListCellView)arg);
            });

            sceneView.SelectMusicInfo.BindEvent<SelectMusicInfoView.TouchEvent>(SelectMusicInfoView.TouchEvent.Cards, (int evt, object arg) => {
                OnInfoViewCard();
            });

            // The whole view stays hidden until InitData shows it. On the forced-info path both
            // panels start inactive, so the main list does not appear before SelectMusic(isData:
            // true) opens the Info panel.
            sceneView.Hide();
            if (SelectMusicControl.ForcedSelectMusicInfo)
            {
                sceneView.SelectMusicMain.Inactive();
                sceneView.SelectMusicInfo.Inactive();
            }
            else
            {
                sceneView.SelectMusicMain.Active();
                sceneView.SelectMusicInfo.Inactive();
            }

            sceneView.SelectMusicMain.ExtraExpView.Refresh(GetExtraExpParam());

            // Fills the league button rank right away instead of waiting for the next league
            // weekly broadcast.
            OnUpdateLeagueWeekly();

            ReproControl.Track(ReproControl.Event.SceneReady);

            SelectMusicControl.Open();
        }

        /// <summary>
        /// Removes every listener and view event that OnOpen bound, so handlers on this closed
        /// scene cannot fire. It then sets SceneControl.IsUpdateGC.
        /// </summary>
        protected override void OnClose()
        {
            BroadcastTunnel<string, object[]>.Remove("com.quaretra.unlockticket.update", OnUpdateUnlockTicket);
            BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);
            BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.bluetooth", OnUpdateBluetooth);

            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Difficult);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Left);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Right);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.LeagueWeekly);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Start);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Unlock);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Ranking);
            sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Inventory);

            sceneView.SelectMusicMain.MusicListView.RemoveEvent<SelectMusicListView.EVENT>(SelectMusicListView.EVENT.Item);
            sceneView.SelectMusicMain.MusicListView.RemoveEvent<SelectMusicListView.EVENT>(SelectMusicListView.EVENT.Unlock);

            sceneView.SelectMusicInfo.RemoveEvent<SelectMusicInfoView.TouchEvent>(SelectMusicInfoView.TouchEvent.Cards);

            SceneControl.IsUpdateGC = true;
        }

        /// <summary>
        /// First opening: requests stage status, and only on response code 1000 marks the request
        /// done, broadcasts the bluetooth update (which reaches OnUpdateBluetooth registered in
        /// OnOpen) and moves on. Any other code leaves the scene hidden without entering the reward
        /// state. Later openings go straight to the reward state.
        /// </summary>
        protected override void OnLayout()
        {
            if (!isRequestStageStatus)
            {
                GameControl.GetStageStatus(((int responseCode) => {
                    if (responseCode == 1000)
                    {
                        isRequestStageStatus = true;
                        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.bluetooth", null);
                        SetStateLeagueWeeklyReward();
                    }
                }));
            }
            else
            {
                SetStateLeagueWeeklyReward();
            }
        }

        /// <summary>
        /// InitData runs when the reward presenter closes, whatever its result. This is the only
        /// way shown to reach SetStateMain during normal opening.
        /// </summary>
        void SetStateLeagueWeeklyReward()
        {
            SetState(StateType.LeagueWeeklyReward);
            PresenterFactory.Open(PresenterFactory.Type.LeagueWeeklyReward, null, (IPresenter.Result result) =>
            {
                InitData();
            });
        }

        /// <summary>
        /// Ignored while the view's touch lock is active. Main leaves the scene for the previous
        /// scene, except that a previous Ingame scene is replaced by Lobby. Info and InstallCheck
        /// stop the preview, restart the select BGM and return to the list. In any other state only
        /// the cancel sound plays.
        /// </summary>
        protected override void OnBack()
        {
            if (sceneView.IsTouchLockActive)
                return;

            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

            if (State == (int)StateType.Main)
            {
                LoadingIndicator.Active(2046);
                if (SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Ingame)
                {
                    SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, true);
                }
                else
                {
                    SetStateOpenScene(SceneControl.PrevSceneId, true);
                }
            }
            else if (State == (int)StateType.Info || State == (int)StateType.InstallCheck)
            {
                preview.StopPreview();
                Mina.Wrapper.BgmPlayer.PlaySingle(AssetPathControl.BGM_SELECT_MUSIC, true, 0.7f, true, true);
                BackSelectMusic();
            }
        }

        /// <summary>
        /// Runs per update tick. It refreshes the sleep timeout setting and lets the preview helper
        /// adjust the volume of a preview that is stopping.
        /// </summary>
        protected override void OnUpdate()
        {
            SleepTimeoutWrapper.UpdateSystemSetting();
            preview.UpdateStopPreviewVolume();
        }

        /// <summary>
        /// Returns to the list like OnBack does from Info, but does not restart the select BGM.
        /// Callers can use PlayBGM for that.
        /// </summary>
        public void SetBack()
        {
            preview.StopPreview();
            BackSelectMusic();
        }

        public void PlayBGM()
        {
            Mina.Wrapper.BgmPlayer.PlaySingle(AssetPathControl.BGM_SELECT_MUSIC, true, 0.7f, true, true);
        }

        public void StopPreview()
        {
            preview.StopPreview();
        }

        /// <summary>
        /// Replays the last song previewed in SelectMusicNextStep. Does nothing if no song has been
        /// previewed yet.
        /// </summary>
        public void PlayPreview()
        {
            if (lastPreviewPlayMusicData != null)
            {
                preview.PlayPreview(lastPreviewPlayMusicData);
            }
        }

        /// <summary>
        /// Converts the album code to its position in the display list and scrolls there with the
        /// scroll sound muted. OnScrollSound turns the sound back on.
        /// </summary>
        public void OnSelectAlbum(int albumCode)
        {
            int index = AlbumDataWrapper.GetData((short)albumCode).Index;
            sceneView.SelectMusicMain.ScrollView.SetScrollSound(false);
            sceneView.SelectMusicMain.ScrollView.SelectAlbum(index);
        }

        public void OnScrollSound()
        {
            sceneView.SelectMusicMain.ScrollView.SetScrollSound(true);
        }

        #region InitData

        /// <summary>
        /// The scroll view's listener is wired to RefreshMusicView before SetStateMain positions
        /// the albums, so the album changes made during setup also rebuild the music list.
        /// </summary>
        void InitData()
        {
            sceneView.SelectMusicMain.ScrollView.SetIsShow(true);
            sceneView.SelectMusicMain.ScrollView.onEventListener = RefreshMusicView;

            LoadingIndicator.Complete();
            Fade.Close();

            TopView.Instance.Active();
            BackgroundImage.Instance.CoverLayout();

            sceneView.Show();

            SetStateMain();

            ServerNoticeControl.StartServerNotice();
        }

        /// <summary>
        /// Restores the selection and builds the main panel. The wrapper's display list is
        /// refreshed after the scroll view receives it and before DisplayList[0] and the GetData
        /// index lookups below read it.
        /// </summary>
        void SetStateMain()
        {
            SetState(StateType.Main);

            SleepTimeoutWrapper.SetSystemSetting();

            sceneView.SelectMusicMain.ScrollView.UpdateData(AlbumDataWrapper.DisplayList);

            AlbumDataWrapper.UpdateDisplayList();

            #region 화면 갱신 스펙에 따른 타이틀 처리
            // Forced values are one-shot: each one is used and then reset to -1. Example: with
            // ForceSelectedAlbumCode 5, the album is 5 now and the next call falls back to
            // SelectedAlbumCode. A SelectedAlbumCode of -1 falls back to the first displayed
            // album, which needs a non-empty DisplayList.
            if (GameControl.ForceSelectedAlbumCode >= 0)
            {
                selectAlbumCode = GameControl.ForceSelectedAlbumCode;
                GameControl.ForceSelectedAlbumCode = -1;
            }
            else
            {
                selectAlbumCode = (short)GameControl.SelectedAlbumCode;

                if (selectAlbumCode == -1)
                {
                    selectAlbumCode = AlbumDataWrapper.DisplayList[0].Code;
                }
            }

            if (GameControl.ForceSelectDifficult >= 0)
            {
                selectDiffcult = (Difficult)GameControl.ForceSelectDifficult;
                GameControl.ForceSelectDifficult = -1;
            }
            else
            {
                selectDiffcult = GameControl.SelectedDifficult;
            }

            // There is no fallback for the music code. Without a forced value, selectMusicCode
            // keeps whatever it held before.
            if (GameControl.ForceSelectedMusicCode >= 0)
            {
                selectMusicCode = GameControl.ForceSelectedMusicCode;
                GameControl.ForceSelectedMusicCode = -1;
            }
            #endregion

            // The music display list for this album and difficulty must exist before the scroll
            // view and the list are positioned below.
            SelectMusicControl.UpdateDisplayList(selectAlbumCode, selectDiffcult);

            sceneView.SelectMusicMain.ScrollView.currentPosition = AlbumDataWrapper.GetData(selectAlbumCode).Index;

            #region Header
            sceneTitleText = LocaleControl.GetString(30100001L);
            sceneSubTitleText1 = LocaleControl.GetString(30100014L);

            sceneView.SetHeadline(sceneTitleText);
            SetSceneTitle();
            #endregion

            // currentPosition and InitAlbum both take the album's Index in the display list, not
            // its code.
            sceneView.SelectMusicMain.ScrollView.InitAlbum(AlbumDataWrapper.GetData(selectAlbumCode).Index);

            // Turning the scroll view off and on makes Unity run OnDisable and OnEnable on its
            // components after the data and position above have been set.
            sceneView.SelectMusicMain.ScrollView.gameObject.SetActive(false);
            sceneView.SelectMusicMain.ScrollView.gameObject.SetActive(true);

            sceneView.Initialize();
            // Runs after sceneView.Initialize so the difficulty buttons reflect the restored
            // difficulty.
            SetDifficult(selectDiffcult);

            // Forced-info path: goes straight to the Info panel for selectMusicCode and clears the
            // flag so the next opening starts on the list. SelectMusic(isData: true) uses
            // GameControl.SelectedMusicCode instead of the list's selected index.
            if (SelectMusicControl.ForcedSelectMusicInfo)
            {
                sceneView.SelectMusicInfo.transform.ShowTransform();

                GameControl.SelectedMusicCode = selectMusicCode;
                SelectMusicControl.ForcedSelectMusicInfo = false;

                OnScrollSound();

                SelectMusic(isData: true);
            }
            else
            {
                sceneView.SelectMusicMain.transform.ShowTransform();

                // On the task's first run idleFrame is 0, so the scroll sound stays off. On every
                // later run OnScrollSound is called, so the positioning done during setup stays
                // silent.
                int idleFrame = 0;

                AddStateTask(() =>
                {
                    if (0 < idleFrame)
                    {
                        OnScrollSound();
                    }

                    ++idleFrame;
                });
            }
        }

        /// <summary>
        /// Fills the Info panel from ranking entries: index 0 is the top record and index 1 the
        /// player's own. Missing or null entries become no-entry records. A null top entry also
        /// clears the stored top rank through SetPlayMusicTopRank(-1, 0, ""), but an empty array
        /// leaves the stored top rank unchanged. The panels are swapped only after the card photos
        /// load.
        /// </summary>
        void SelectMusicNextStep(Network.Model.Entity.RankingUserInfo[] rankingUserInfo)
        {
            SetState(StateType.Info);

            MusicDataWrapper.Data data = MusicDataWrapper.GetData(GameControl.SelectedMusicCode);

            SelectMusicInfoView.Param infoParam = new SelectMusicInfoView.Param();

            infoParam.albumPath = data.Album.ImageLargePath;
            infoParam.name = data.MusicName;
            infoParam.difficult = (int)selectDiffcult;
            infoParam.star = GameControl.GetRecordStar(data.Code, selectDiffcult);

            infoParam.topRecordParam = new RecordView.Param();
            infoParam.myRecordParam = new RecordView.Param();

            if (0 < rankingUserInfo.Length)
            {
                if (rankingUserInfo[0] != null)
                {
                    Network.Model.Entity.RankingUserInfo rankInfo = rankingUserInfo[0];

                    infoParam.topRecordParam.isEntry = true;
                    // Profile and nation codes are optional. A missing code gives a null icon path
                    // rather than a lookup.
                    infoParam.topRecordParam.profilePath = rankInfo.profileCode.HasValue ? ProfileDataWrapper.GetData(rankInfo.profileCode.Value).IconImagePath : null;
                    infoParam.topRecordParam.nationPath = rankInfo.nationCode.HasValue ? NationDataWrapper.GetData(rankInfo.nationCode.Value).IconImagePath : null;
                    infoParam.topRecordParam.nickname = rankInfo.nickname;
                    infoParam.topRecordParam.score = rankInfo.score;

                    MusicRankingControl.SetPlayMusicTopRank(data.Code, rankInfo.score, rankInfo.nickname);
                }
                else
                {
                    infoParam.topRecordParam.isEntry = false;
                    infoParam.topRecordParam.noEntryHeader = LocaleControl.GetString(30100017L);

                    MusicRankingControl.SetPlayMusicTopRank(-1, 0, string.Empty);
                }
            }
            else
            {
                infoParam.topRecordParam.isEntry = false;
                infoParam.topRecordParam.noEntryHeader = LocaleControl.GetString(30100017L);
            }

            if (1 < rankingUserInfo.Length)
            {
                if (rankingUserInfo[1] != null)
                {
                    Network.Model.Entity.RankingUserInfo rankInfo = rankingUserInfo[1];

                    infoParam.myRecordParam.isEntry = true;
                    infoParam.myRecordParam.profilePath = rankInfo.profileCode.HasValue ? ProfileDataWrapper.GetData(rankInfo.profileCode.Value).IconImagePath : null;
                    infoParam.myRecordParam.nationPath = rankInfo.nationCode.HasValue ? NationDataWrapper.GetData(rankInfo.nationCode.Value).IconImagePath : null;
                    infoParam.myRecordParam.nickname = rankInfo.nickname;
                    infoParam.myRecordParam.score = rankInfo.score;
                }
                else
                {
                    infoParam.myRecordParam.isEntry = false;
                    infoParam.myRecordParam.noEntryHeader = LocaleControl.GetString(30100017L);
                }
            }
            else
            {
                infoParam.myRecordParam.isEntry = false;
                infoParam.myRecordParam.noEntryHeader = LocaleControl.GetString(30100017L);
            }

            Album album = SelectMusicControl.GetAlbumData(data.Album, GameControl.SelectedMusicCode);

            // A bonus score is shown only when it is positive. Theme levels 1 to 3 each pick their
            // own text, and any other level leaves themeBonus unset.
            if (0 < album.Bonus)
            {
                infoParam.bonusScore = album.Bonus.ToCommaSeparatedStringI();
            }

            switch (album.ThemeLevel)
            {
                case 1: infoParam.themeBonus = LocaleControl.GetString(30100018L); break;
                case 2: infoParam.themeBonus = LocaleControl.GetString(30100019L); break;
                case 3: infoParam.themeBonus = LocaleControl.GetString(30100020L); break;
            }

            // EASY never shows the headphone discount. Other difficulties show it while the
            // DISCOUNT_HEADPHONE event is open.
            infoParam.isHeadphoneEvent = ((int)selectDiffcult == (int)Difficult.EASY) ? false : GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE);
            // A delegate, so the view reads the cost when it needs it. It reads the selectDiffcult
            // field at call time, not the value it had here.
            infoParam.headphoneCount = () => {
                return SelectMusicControl.GetPlayHeadphoneCount(data.Code, selectDiffcult);
            };
            // Locked only when the data is flagged locked and GameControl.isLock also reports it
            // locked at this difficulty.
            infoParam.isLock = data.IsLocked && GameControl.isLock(data, selectDiffcult);
            infoParam.isLeagueWeeklyPlayed = LeagueWeeklyControl.IsLeagueWeeklyPlayedAsMusicCode(GameControl.SelectedMusicCode);
            // A song counts as the appointed song only if its code matches AppointMusicID and
            // IsAppointMusicLimitTheme is true.
            infoParam.isAppointMusic = data.Code == LeagueWeeklyControl.AppointMusicID && LeagueWeeklyControl.IsAppointMusicLimitTheme ? true : false;
            infoParam.cardParams = GetCardViewData(album);
            // The current time and the event close time are passed as delegates so the view can
            // recompute a countdown whenever it redraws.
            infoParam.nowFunc = () => { return TimeControl.CurrentTime; };

            infoParam.closeTimeFunc = () => {
                return GameEventControl.GetEventCloseTime(GameEventType.DISCOUNT_HEADPHONE); };

            infoParam.headphoneEventText = LocaleControl.GetString(20403600L);

            //ui - > 블루투스 보이기 설정
            infoParam.isBluetooth = GameControl.IsBluetooth;

            sceneView.SelectMusicInfo.Refresh(infoParam);

            album.Preload("CardPhoto");
            LoadingIndicator.Active(1041);

            // Once the card photos are loaded: sets the Info subtitle (the state is already Info),
            // records the song for PlayPreview, starts its preview, and swaps the main panel for
            // the Info panel.
            PreloadControl.PreloadTexture("CardPhoto", () =>
            {
                SetSceneTitle();
                LoadingIndicator.Complete();

                lastPreviewPlayMusicData = data;
                preview.PlayPreview(data);

                sceneView.SelectMusicMain.Inactive();
                sceneView.SelectMusicInfo.Active();
                sceneView.SelectMusicInfo.SetRankingButtonText(LocaleControl.GetString(20404054L));
            });
        }

        /// <summary>
        /// With isData false the tap comes from the list: it plays a sound and takes the song from
        /// the list's selected index. With isData true, GameControl.SelectedMusicCode is already
        /// set and only a visible Info panel is hidden. BGM stops before the ranking request, and a
        /// result other than 1000 returns without entering Info.
        /// </summary>
        void SelectMusic(bool isData = false)
        {
            if (isData == false)
            {
                Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

                MusicDataWrapper.Data data = SelectMusicControl.GetDisplayData((short)sceneView.SelectMusicMain.MusicListView.SelectedIndex);
                GameControl.SelectedMusicCode = data.Code;
            }
            else
            {
                if (sceneView.SelectMusicInfo.gameObject.activeInHierarchy == true)
                {
                    sceneView.SelectMusicInfo.Inactive();
                }
            }

            Mina.Wrapper.BgmPlayer.StopAll();

            LoadingIndicator.Active(94);

            GameControl.GetRankTopNMe(GameControl.SelectedMusicCode, selectDiffcult, (int result, Network.Model.Entity.MusicRanking rankingInfo) =>
            {
                LoadingIndicator.Complete();

                if (result != 1000)
                    return;

                SelectMusicNextStep(rankingInfo.rankingUserInfo);
            });
        }

        /// <summary>
        /// Redraws the unlock ticket count in the main panel, using the localized format applied to
        /// UserControl.PassTicket.
        /// </summary>
        void OnUpdateUnlockTicket(params object[] args)
        {
            if (sceneView == null)
            {
                return;
            }

            string unlockTicketText = string.Format(LocaleControl.GetString(30100021L), UserControl.PassTicket);
            sceneView.SelectMusicMain.UpdateUnlcokTicket(unlockTicketText);
        }

        void OnUpdateLeagueWeekly(params object[] args)
        {
            if (sceneView == null)
            {
                return;
            }

            // Reads the rank through League.MyRanking, so both must be non-null when a league
            // weekly update arrives.
            int rank = LeagueWeeklyControl.League.MyRanking.Rank;
            sceneView.LeagueButtonView.SetRank(rank);
        }

        void OnUpdateBluetooth(params object[] args)
        {
            if (sceneView == null)
            {
                return;
            }


            sceneView.SelectMusicInfo.OnBluetooth();
        }

        /// <summary>
        /// Maps the tapped cell's dataIndex back to its music and opens the unlock presenter.
        /// Whatever the result, it rebuilds the album info without moving the list selection, then
        /// locks touches until the cell's animation callback unlocks them.
        /// </summary>
        void OpenUnlockTicket(SelectMusicListCellView view)
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            MusicDataWrapper.Data data = SelectMusicControl.GetDisplayData((short)view.dataIndex);

            MusicUnlockPresenter.Param param = new MusicUnlockPresenter.Param();
            param.selectedCode = data.Code;

            PresenterFactory.Open(PresenterFactory.Type.MusicUnlock, param, (IPresenter.Result result) =>
            {
                UpdateMusicList(AlbumDataWrapper.GetData(selectAlbumCode).Index, false);

                SceneControl.TouchLock(true);

                view.PlayAnim(() =>
                {
                    SceneControl.TouchLock(false);
                });
            });
        }
        #endregion

        #region Button Event Func
        void OnLeft()
        {
            sceneView.SelectMusicMain.ScrollView.PreviousAlbum();
        }

        void OnRight()
        {
            sceneView.SelectMusicMain.ScrollView.NextAlbum();
        }

        /// <summary>
        /// After the tutorial, the start is blocked when headphones fall short (example: 3 owned,
        /// cost 5 opens the shortage popup) or when the card inventory is full (count at or above
        /// the maximum). Each popup can lead to a store tab. Before the tutorial is completed, both
        /// checks are skipped.
        /// </summary>
        void OnStart()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            if (TutorialControl.IsCompleted == true)
            {
                consumeHeadphoneCount = SelectMusicControl.GetPlayHeadphoneCount(GameControl.SelectedMusicCode, selectDiffcult);

                // The event flag and the cost are stored in GameControl before the shortage check,
                // so they are set even when the start is blocked.
                GameControl.isHeadphoneEventOpen = GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE);
                GameControl.headphoneCount = consumeHeadphoneCount;
                if (UserControl.Headphone < consumeHeadphoneCount)
                {
                    ViewControl.OpenShortageHeadphonePopup((bool isOK) =>
                    {
                        if (isOK == true)
                        {
                            LoadingIndicator.Active(2047);
                            StoreControl.SetStoreTabType(StoreScene.TYPE.Headphone);
                            SetStateOpenScene(SceneControl.SCENE_TYPE.Store, false);
                        }
                    });
                    return;
                }

                if (UserControl.CardInvenMaxCount <= InventoryControl.CardMap.Count)
                {
                    PresenterFactory.Open(PresenterFactory.Type.InventoryExpand, new InventoryExpandPresenter.Param { type = InventoryExpandPresenter.StateType.GameStart }, (IPresenter.Result result) =>
                    {
                        if (result.isOk)
                        {
                            LoadingIndicator.Active(2048);
                            StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
                            SetStateOpenScene(SceneControl.SCENE_TYPE.Store, false);
                        }
                    });
                    return;
                }
            }

            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;

            SetStateInstallCheck();
        }

        /// <summary>
        /// Blocks back and touch input while the ticket animation plays. remainHeadphone is the
        /// balance after the cost, for example 10 − 2 = 8. The first callback moves on to
        /// GoToIngame and the second plays the start sound. Both locks are released in
        /// SetStateGoToIngame's fade callback.
        /// </summary>
        void SetStateInstallCheck()
        {
            SetState(StateType.InstallCheck);

            SceneControl.IsEnableBackButton = false;

            int remainHeadphone = (UserControl.Headphone - consumeHeadphoneCount);

            SceneControl.TouchLock(true);

            TopView.Instance.PlayConsumeTicket(remainHeadphone, () => {
                SetStateGoToIngame();
            }, () => {
                Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_START_MUSICSELECT);
            });
        }

        /// <summary>
        /// Opens the unlock presenter for the song shown in Info. On OK it rebuilds the list and
        /// marks the Info panel unlocked. Otherwise it switches to the song returned by
        /// GetMustClearMusic for GameControl.SelectedDifficult, and SelectMusic(true) fetches that
        /// song's ranking and reopens Info for it.
        /// </summary>
        void OnUnlock()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            MusicUnlockPresenter.Param param = new MusicUnlockPresenter.Param();
            param.selectedCode = GameControl.SelectedMusicCode;

            PresenterFactory.Open(PresenterFactory.Type.MusicUnlock, param, (IPresenter.Result result) =>
            {
                if (result.isOk == true)
                {
                    UpdateMusicList(AlbumDataWrapper.GetData(selectAlbumCode).Index);
                    sceneView.SelectMusicInfo.UnlockMusicComplete();
                }
                else
                {
                    // 마지막 곡(새 곡에 대한 클리어 기록이 없다.)
                    MusicDataWrapper.Data lastMusic = GameControl.GetMustClearMusic(MusicDataWrapper.GetData(param.selectedCode), GameControl.SelectedDifficult);
                    GameControl.SelectedMusicCode = lastMusic.Code;
                    SelectMusic(true);
                }
            });
        }

        /// <summary>
        /// Fetches the top hundred for the song and difficulty, and opens the ranking presenter
        /// only when the result is 1000. The presenter reads the fetched data through
        /// MusicRankingControl and receives only the difficulty.
        /// </summary>
        void OnMusicRanking()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            LoadingIndicator.Active(95);

            MusicRankingControl.GetRankTopHundred(GameControl.SelectedMusicCode, selectDiffcult, (int result) =>
            {
                LoadingIndicator.Complete();

                if (result != 1000)
                    return;

                MusicRankingPresenter.Param param = new MusicRankingPresenter.Param();
                param.difficult = selectDiffcult;

                PresenterFactory.Open(PresenterFactory.Type.MusicRanking, param, null);
            });
        }

        /// <summary>
        /// The inventory scene receives the current album through
        /// InventoryControl.SelectedAlbumCode before the scene switch.
        /// </summary>
        void OnInventory()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            InventoryControl.SelectedAlbumCode = selectAlbumCode;
            LoadingIndicator.Active(2049);
            SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, false);
        }

        void OnInfoViewCard()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // All three checks must hold: the appointed song is open, it is limited to a theme,
            // and it is the song in Info. Then the appointed-song popup opens and its result is
            // ignored. Otherwise this behaves like OnInventory.
            if (LeagueWeeklyControl.IsAppointMusicOpen == true && LeagueWeeklyControl.IsAppointMusicLimitTheme == true && LeagueWeeklyControl.AppointMusicID == GameControl.SelectedMusicCode)
            {
                // The presenter type is given as a number cast to PresenterFactory.Type, not as a
                // named enum member.
                const int APPOINT_MUSIC_ALBUM_VIEW = 38;

                AppointMusicPresenter.Param param = new AppointMusicPresenter.Param();
                param.popupType = AppointMusicPopup.PopupType.NotChangePopup;
                PresenterFactory.Open((PresenterFactory.Type)APPOINT_MUSIC_ALBUM_VIEW, param, (result) =>
                {

                });
            }
            else
            {
                InventoryControl.SelectedAlbumCode = selectAlbumCode;
                LoadingIndicator.Active(2050);
                SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, false);
            }
        }

        void OnLeagueWeekly()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Open(PresenterFactory.Type.LeagueWeekly, new IPresenter.Param(), (IPresenter.Result result) => {
            });
        }

        /// <summary>
        /// The preview fades over 0.7 s while the screen fades to black over 0.5 s. Only after the
        /// fade does the selection go to GameControl, are the touch lock and back button released,
        /// and does the loading scene open.
        /// </summary>
        void SetStateGoToIngame()
        {
            SetState(StateType.GoToIngame);

            preview.StopPreviewWithFadeOut(0.7f);

            Fade.Out(Color.black, 0.5f, () => {
                GameControl.SelectedAlbumCode = selectAlbumCode;
                GameControl.SelectedDifficult = selectDiffcult;
                SceneControl.TouchLock(false);
                SceneControl.IsEnableBackButton = true;
                SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading, false);
            });
        }

        /// <summary>
        /// The state must be Main before SetSceneTitle, because the title is chosen from State. The
        /// list is rebuilt so lock and star changes made while Info was open show up.
        /// </summary>
        void BackSelectMusic()
        {
            sceneView.SelectMusicMain.Active();
            sceneView.SelectMusicInfo.Inactive();

            SetState(StateType.Main);
            sceneView.ResetAnimNormalizedTime();
            RefreshMusicList();

            SetSceneTitle();
        }
        #endregion

        /// <summary>
        /// The default label shares the Main branch, so LeagueWeeklyReward and SimpleNotice also
        /// get the plain title with no subtitle.
        /// </summary>
        void SetSceneTitle()
        {
            switch (State)
            {
                default:
                case (int)StateType.Main: sceneView.SetSceneTitle(); break;

                case (int)StateType.Info:
                case (int)StateType.InstallCheck:
                case (int)StateType.GoToIngame: sceneView.SetSceneTitle(sceneSubTitleText1); break;
            }
        }

        /// <summary>
        /// Scroll view listener. The index is the album's position in the album display list, not
        /// an album code.
        /// </summary>
        private void RefreshMusicView(int index)
        {
            UpdateMusicList(index);
        }

        /// <summary>
        /// Builds the main panel's text. Album position is 1-based: index 2 of 7 albums gives the
        /// arguments 3 and 7. Unlocked songs are counted with GameControl.isLock alone. The star
        /// maximum is three per song, so 8 songs give 24.
        /// </summary>
        private void UpdateAlbumInfo()
        {
            string albumAmount = string.Format(LocaleControl.GetString(30100015L), AlbumDataWrapper.GetData(selectAlbumCode).Index + 1, AlbumDataWrapper.DisplayList.Count);

            int unlockMusicCount = 0;

            for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++)
            {
                if (GameControl.isLock(SelectMusicControl.DisplayList[i], selectDiffcult) == false)
                {
                    unlockMusicCount++;
                }
            }

            string musicAmount = string.Format(LocaleControl.GetString(30100015L), unlockMusicCount, SelectMusicControl.DisplayList.Count);

            int starCount = 0;

            for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++)
            {
                starCount += GameControl.GetRecordStar(SelectMusicControl.DisplayList[i].Code, selectDiffcult);
            }

            string albumStarCount = LocaleControl.GetString(30100016L);

            // NORMAL and HARD each have their own star label. EASY and any other value keep the
            // default label.
            if (selectDiffcult == Difficult.NORMAL)
            {
                albumStarCount = LocaleControl.GetString(30100116L);
            }
            else if (selectDiffcult == Difficult.HARD)
            {
                albumStarCount = LocaleControl.GetString(30100216L);
            }

            string starCountText = string.Format(albumStarCount, starCount, SelectMusicControl.DisplayList.Count * 3);

            AlbumDataWrapper.Data albumData = AlbumDataWrapper.GetData(selectAlbumCode);

            SelectMusicMainView.Param viewParam = new SelectMusicMainView.Param();
            viewParam.albumTitle = albumData.Name;
            viewParam.albumMusicCount = albumAmount;
            viewParam.ableMusicCountTitle = string.Format(LocaleControl.GetString(30100002L) + " : ");
            viewParam.ableMusicCount = musicAmount;
            viewParam.albumStarCountTitle = string.Format(LocaleControl.GetString(30100003L) + " : ");
            viewParam.albumStarCount = starCountText;

            viewParam.unlockTicketCount = string.Format(LocaleControl.GetString(30100021L), UserControl.PassTicket);
            viewParam.difficult = (int)selectDiffcult;
            viewParam.isHeadphoneEvent = GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE);
            viewParam.nowFunc = () => { return TimeControl.CurrentTime; };
            viewParam.closeTimeFunc = () => {
                return GameEventControl.GetEventCloseTime(GameEventType.DISCOUNT_HEADPHONE); };

            // This uses the inventory's album for cards, bonus and theme, while the Info panel
            // uses SelectMusicControl.GetAlbumData.
            Album albumBgData = InventoryControl.GetAlbum(albumData.Code);

            viewParam.cardParams = GetCardViewData(albumBgData);

            if (0 < albumBgData.Bonus)
            {
                viewParam.bonusScore = albumBgData.Bonus.ToCommaSeparatedStringI();
            }

            switch (albumBgData.ThemeLevel)
            {
                case 1: viewParam.themeBonus = LocaleControl.GetString(30100018L); break;
                case 2: viewParam.themeBonus = LocaleControl.GetString(30100019L); break;
                case 3: viewParam.themeBonus = LocaleControl.GetString(30100020L); break;
            }

            sceneView.SelectMusicMain.Refresh(viewParam);
        }

        /// <summary>
        /// Switches selectAlbumCode to the album at index, then rebuilds the song list and the
        /// album info. Arrows: index 0 gives First (also when only one album exists), the last
        /// index gives Last, and anything else gives Middle.
        /// </summary>
        private void UpdateMusicList(int index, bool isRefreshMusicList = true)
        {

            selectAlbumCode = AlbumDataWrapper.DisplayList[index].Code;

            SelectMusicControl.UpdateDisplayList(selectAlbumCode, selectDiffcult);

            UpdateAlbumInfo();

            SelectMusicMainView.ScrollState state = SelectMusicMainView.ScrollState.First;

            if (index == 0)
            {
                state = SelectMusicMainView.ScrollState.First;
            }
            else if (index == AlbumDataWrapper.DisplayList.Count - 1)
            {
                state = SelectMusicMainView.ScrollState.Last;
            }
            else
            {
                state = SelectMusicMainView.ScrollState.Middle;
            }
            sceneView.SelectMusicMain.SetScrollArrow(state);

            // Selects the highest list position whose song is unlocked, or 0 if none is. Example:
            // unlocked, unlocked, locked gives 1.
            if (isRefreshMusicList)
            {
                int tmpCount = 0;
                for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++)
                {
                    if (GameControl.isLock(SelectMusicControl.DisplayList[i], selectDiffcult) == false)
                    {
                        tmpCount = i;
                    }

                }

                sceneView.SelectMusicMain.MusicListView.SelectedIndex = tmpCount;
                RefreshMusicList();
            }
        }

        /// <summary>
        /// The animation time is reset before the slots are built, so every cell reads the same
        /// StarEffectAnimNormalizedTime in GetMusicListViewData.
        /// </summary>
        private void RefreshMusicList()
        {
            sceneView.ResetAnimNormalizedTime();

            int size = SelectMusicControl.DisplayList.Count;
            // Each cell's existing param is passed back as shared, so cells reuse their param
            // objects instead of allocating new ones.
            sceneView.SelectMusicMain.MusicListView.SetSlot(size, (SelectMusicListCellView view, int index) =>
            {
                return GetMusicListViewData(SelectMusicControl.DisplayList[index], view.GetParam());
            });
        }

        /// <summary>
        /// When shared is given it is overwritten and returned; otherwise a new param is made.
        /// isSelect compares the song's Index with the list's selected index.
        /// </summary>
        private SelectMusicListCellView.Param GetMusicListViewData(MusicDataWrapper.Data data, SelectMusicListCellView.Param shared = null)
        {
            SelectMusicListCellView.Param param = shared != null ? shared : new SelectMusicListCellView.Param();

            param.index = data.Index;
            param.title = data.MusicName;
            param.star = GameControl.GetRecordStar(data.Code, selectDiffcult);
            param.isLock = data.IsLocked && GameControl.isLock(data, selectDiffcult);
            param.isEvent = data.IsEvent(TimeControl.CurrentTime);
            param.isDaily = SelectMusicControl.IsDaily(data.Code, selectDiffcult);
            param.isWeekly = data.Code == LeagueWeeklyControl.AppointMusicID ? true : false;
            param.isHighQuality = data.IsHighQuality;
            param.isSelect = data.Index == sceneView.SelectMusicMain.MusicListView.SelectedIndex ? true : false;
            param.difficult = (int)selectDiffcult;
            param.starLightAnimTime = sceneView.StarEffectAnimNormalizedTime;
            param.isPerfect = GameControl.GetRecordPerfect(data.Code, selectDiffcult);
            param.albumCode = selectAlbumCode;

            return param;
        }

        /// <summary>
        /// The button name must parse as an integer, otherwise int.Parse throws. Indexes 0 to 2 map
        /// to EASY, NORMAL and HARD. Any other index keeps the difficulty and still shows the
        /// toast, with an empty difficulty text. The list is then rebuilt and the selection moves
        /// to the last unlocked song.
        /// </summary>
        private void OnDifficult(GameObject go)
        {
            int index = int.Parse(go.name);
            string difficltText = string.Empty;

            switch (index)
            {
                case 0:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    SetDifficult(Difficult.EASY);
                    difficltText = LocaleControl.GetString(31300003L);
                    break;

                case 1:

                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    SetDifficult(Difficult.NORMAL);
                    difficltText = LocaleControl.GetString(31300004L);
                    break;

                case 2:

                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    SetDifficult(Difficult.HARD);
                    difficltText = LocaleControl.GetString(31300005L);
                    break;
            }

            difficltText = string.Format(LocaleControl.GetString(20403118L), difficltText);
            Toast.Active(difficltText, ViewControl.ToastTouchable, ViewControl.ToastTime);
            UpdateMusicList(AlbumDataWrapper.GetData(selectAlbumCode).Index);
        }

        /// <summary>
        /// Keeps the field and the difficulty buttons in step. It does not rebuild the list;
        /// callers do that.
        /// </summary>
        private void SetDifficult(Difficult difficult)
        {
            selectDiffcult = difficult;

            sceneView.RefreshDifficult((int)selectDiffcult);
        }

        /// <summary>
        /// Returns null for a null album, and otherwise one entry per member slot. A slot with a
        /// card gets its small card view. An empty slot gets the artist's name if there is one, or
        /// stays an empty param, so the list length always equals MemberCount. Cards and Artists
        /// need at least MemberCount entries.
        /// </summary>
        List<SelectMusicCardView.Param> GetCardViewData(Album album)
        {
            if (album == null)
            {
                return null;
            }

            List<SelectMusicCardView.Param> itemList = new List<SelectMusicCardView.Param>();

            for (int i = 0; i < album.MemberCount; i++)
            {
                SelectMusicCardView.Param param = new SelectMusicCardView.Param();

                Card card = album.Cards[i];
                if (card != null)
                {
                    param.cardParam = ViewControl.GetCardSmallParam(card, false);
                }
                else
                {
                    ArtistDataWrapper.Data artistData = album.Artists[i];

                    if (artistData != null)
                    {
                        param.artistName = artistData.Name;
                    }
                }

                itemList.Add(param);
            }

            return itemList;
        }

        /// <summary>
        /// The USER_EXP event value picks a sprite index: 150 → 0, 200 → 1, 300 → 2, 400 → 3, 500 →
        /// 4. Any other value falls back to index 0, the same as 150. The time delegates let the
        /// view draw the event countdown.
        /// </summary>
        GameEventExtraExpView.Param GetExtraExpParam()
        {
            GameEventExtraExpView.Param param = new GameEventExtraExpView.Param();

            param.isOpen = GameEventControl.IsOpenGameEvent(GameEventType.USER_EXP);

            int spriteIndex = 0;

            switch (GameEventControl.GetGameEventValue(GameEventType.USER_EXP))
            {
                case 150: spriteIndex = 0; break;
                case 200: spriteIndex = 1; break;
                case 300: spriteIndex = 2; break;
                case 400: spriteIndex = 3; break;
                case 500: spriteIndex = 4; break;
            }

            param.spriteIndex = spriteIndex;
            param.nowFunc = () => { return TimeControl.CurrentTime; };
            param.closeTimeFunc = () => {
                return GameEventControl.GetEventCloseTime(GameEventType.USER_EXP); };

            return param;
        }
    }
}
