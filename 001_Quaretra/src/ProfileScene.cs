/*
 * Runs a profile screen as a state machine keyed on StateType, held as an int in the base Scene's
 * State. OnPreload fetches the current profile's images. OnOpen binds view events and two
 * broadcast listeners, and OnClose removes them. OnLayout requests purchased profiles only until
 * one request has succeeded, then requests statistics before it shows and fills the main name
 * card. The current state decides what OnBack does and which subtitles SetSceneTitle shows.
 * Profile and nation picks are kept in selectedProfileCode and selectedNationCode until a change
 * button sends them to UserControl. A result code of 1000 is treated as success and refreshes the
 * name card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Mina.Wrapper;
using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// Every handler reads and writes the base State through SetState and casts, so the StateType
    /// member order must stay in step with the int values already stored in State.
    /// </summary>
    public class ProfileScene : Scene
    {
        /// <summary>
        /// Assigned by a cast in OnOpen and null before that, which is why both broadcast handlers
        /// check it before use.
        /// </summary>
        private ProfileView sceneView;

        /// <summary>
        /// Filled in SetStateMain and null until then. SetSceneTitle pairs sub-title 1 with 2 in
        /// the Profile state and with 3 in the Nation state.
        /// </summary>
        protected string sceneTitleText;
        protected string sceneSubTitleText1;
        protected string sceneSubTitleText2;
        protected string sceneSubTitleText3;

        /// <summary>
        /// Static, so the value outlives this scene instance. Only a successful GetBuyProfile sets
        /// it true and nothing here resets it, so every later OnLayout goes straight to InitData.
        /// </summary>
        public static bool isRequestProfile = false;

        /// <summary>
        /// OnExpand toggles it, and OnReverse reads it to pick MainFrontExpand or MainFront once
        /// its flip ends.
        /// </summary>
        private bool isExpand;
        private bool isReverse;
        /// <summary>
        /// Set while an expand or flip animation runs. OnBack returns at once while it is set, with
        /// no state change and no sound.
        /// </summary>
        private bool isBackLock;

        /// <summary>
        /// -1 means nothing is selected. OnOpen seeds both from UserControl. The profile code is a
        /// long but is cast to int wherever it is compared or passed on.
        /// </summary>
        private long selectedProfileCode = -1;
        private short selectedNationCode = -1;

        public enum StateType {
            RequstStatistics,           // 통계 요청
            FailRequstStatistics,       // 통계 요청 실패

            Main,                       // 메인
            MainFront,                  // 메인 앞
            MainFrontExpand,            // 메인 앞, 뒤집기 상태
            MainBack,                   // 메인 뒤
            MainBackExpand,             // 메인 뒤, 뒤집기 상태

            Profile,                    // 프로필 변경
            Nation,                     // 국가 변경
        }

        /// <summary>
        /// OnChangeArtistList clears this while it rebuilds the profile scroll. If a Profile touch
        /// arrives while it is false, OnCardTouch skips the sound once and sets it back to true.
        /// </summary>
        bool isProfileSound = true;
        /// <summary>
        /// Canvas sorting orders for the expanded and collapsed card. The card object itself uses
        /// 15 and 5, one above each canvas value.
        /// </summary>
        private readonly int FRONT_SORT_VALUE=14;
        private readonly int ORIGINAL_SORT_VALUE=1;

        
        /// <summary>
        /// Queues the equipped profile's icon, name image and sign image under the "Profile" group,
        /// but only when a profile code is set. It then preloads that group and calls back when
        /// done. A null callback is allowed.
        /// </summary>
        protected override void OnPreload(System.Action callback)
        {
            // Paired with StartServerNotice at the end of SetStateMain, so server notices stay off
            // while the scene loads.
            ServerNoticeControl.StopServerNotice();

            // A code of -1 means no profile is equipped, so GetData is not called with it.
            if (UserControl.ProfileCode > -1)
            {
                ProfileDataWrapper.Data profileData = ProfileDataWrapper.GetData(UserControl.ProfileCode);
                PreloadControl.AddDownloadPath("Profile", profileData.IconImagePath);
                PreloadControl.AddDownloadPath("Profile", profileData.artistData.NameCardNameImagePath);
                PreloadControl.AddDownloadPath("Profile", profileData.artistData.NameCardSignImagePath);
            }

            PreloadControl.PreloadTexture("Profile", () => {
                if (callback != null)
                    callback();
            });
        }

        protected override void OnOpen()
        {
            Capabilities.Add("topView", null);

            BgmPlayer.PlaySingle(AssetPathControl.BGM_SELECT_MUSIC, true, 0.7f);

            // The scene's view component must be a ProfileView, or this cast throws.
            sceneView = (ProfileView)SceneViewComponent;
            // Each binding ignores the event value and forwards to a handler. Scroll touches pass
            // a GameObject argument, and the artist list passes an int.
            sceneView.BindEvent<ProfileView.EventType>(ProfileView.EventType.Expand, (evt, arg) => { OnExpand(); });
            sceneView.BindEvent<ProfileView.EventType>(ProfileView.EventType.Reverse, (evt, arg) => { OnReverse(); });
            sceneView.BindEvent<ProfileView.EventType>(ProfileView.EventType.ProfileChange, (evt, arg) => { OnProfileChange(); });
            sceneView.BindEvent<ProfileView.EventType>(ProfileView.EventType.NicknameChange, (evt, arg) => { OnNicknameChange(); });
            sceneView.BindEvent<ProfileView.EventType>(ProfileView.EventType.ConditionChange, (evt, arg) => { OnConditionChange(); });

            // The GameObject's name is later parsed as a number in OnCardTouch and OnNationTouch.
            sceneView.SelectProfileView.SelectProfileScrollView.BindEvent<ProfileScrollView.TouchEvent>(ProfileScrollView.TouchEvent.Profile, (evt, arg) => { OnCardTouch((GameObject)arg); });
            sceneView.SelectProfileView.SelectNationScrollView.BindEvent<NationScrollView.TouchEvent>(NationScrollView.TouchEvent.Nation, (evt, arg) => { OnNationTouch((GameObject)arg); });

            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Profile, (evt, arg) => { OnProfile(); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Nation, (evt, arg) => { OnNation(); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ChangeProfile, (evt, arg) => { OnCahngeProfile(); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ChangeNation, (evt, arg) => { OnCahngeNation(); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ArtistList, (evt, arg) => { OnChangeArtistList((int)arg); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Buy, (evt, arg) => { OnBuyProfile(); });
            sceneView.SelectProfileView.BindEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Unavailable, (evt, arg) => { OnUnavailableProfile(); });

            // Notified from SetStateMain, OnBack and OnNicknameChange. OnClose must remove them
            // with the same keys and handlers, or notices would reach a closed scene.
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.profile.mark", OnUpdateNewMark);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.nickname.free.mark", OnUpdateNicknameFree);

            // 프로필 리스트
            selectedProfileCode = UserControl.ProfileCode;
            selectedNationCode = UserControl.NationCode;

            // The view stays hidden until statistics arrive. RequestMyStatistics shows it only on
            // success.
            sceneView.MainView.NameCardView.ForceHideCardEffect();
            sceneView.Hide();
        }

        /// <summary>
        /// Undoes OnOpen: first the broadcast listeners, then each view event binding.
        /// </summary>
        protected override void OnClose()
        {
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.profile.mark", OnUpdateNewMark);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.nickname.free.mark", OnUpdateNicknameFree);

            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.Expand);
            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.Reverse);
            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.ProfileChange);
            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.NicknameChange);
            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.ConditionChange);
            sceneView.RemoveEvent<ProfileView.EventType>(ProfileView.EventType.ConditionChange);

            sceneView.SelectProfileView.SelectProfileScrollView.RemoveEvent<ProfileScrollView.TouchEvent>(ProfileScrollView.TouchEvent.Profile);
            sceneView.SelectProfileView.SelectNationScrollView.RemoveEvent<NationScrollView.TouchEvent>(NationScrollView.TouchEvent.Nation);

            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Profile);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Nation);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ChangeProfile);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ChangeNation);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.ArtistList);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Buy);
            sceneView.SelectProfileView.RemoveEvent<ProfileSelectView.TouchEvent>(ProfileSelectView.TouchEvent.Unavailable);
        }

        protected override void OnLayout()
        {
            // Only a response code of 1000 continues. On any other code InitData never runs,
            // isRequestProfile stays false, and a failure popup is shown that leaves the scene.
            if (isRequestProfile == false)
            {
                UserControl.GetBuyProfile((int responseCode) =>
                {
                    if (responseCode == 1000)
                    {
                        isRequestProfile = true;
                        InitData();
                    }
                    else
                    {
                        // InitData, which would normally close the loading indicator and fade, is
                        // skipped on this path, so they are closed here before the popup opens.
                        LoadingIndicator.Complete();
                        Fade.Close();
                        TopView.Instance.Active();
                        SetState(StateType.FailRequstStatistics);
                        // With the state now FailRequstStatistics, the popup's button calls
                        // OnBack, which opens the previous scene.
                        OpenFailRequestStatisticsPopup(() => { OnBack(); });
                    }
                });
            }
            else
            {
                InitData();
            }
        }

        /// <summary>
        /// What Back does depends on the state. During the statistics request it is ignored. From
        /// the main or failure states it leaves for the previous scene. From an expanded card it
        /// collapses the card. From the profile or nation picker it returns to the main view.
        /// </summary>
        protected override void OnBack()
        {
            if (isBackLock)
                return;

            switch ((StateType)State)
            {
                // Returns before SetSceneTitle and the cancel sound, so a press during the request
                // has no visible effect.
                case StateType.RequstStatistics: // 통계 요청중
                    return;
                case StateType.FailRequstStatistics: // 통계 요청 실패
                case StateType.Main: // 메인
                case StateType.MainFront: // 메인 앞
                case StateType.MainBack: // 메인 뒤
                    LoadingIndicator.Active(2043);
                    SetStateOpenScene(SceneControl.PrevSceneId);
                    break;
                case StateType.MainFrontExpand: // 메인 앞 확대
                case StateType.MainBackExpand: // 메인 뒤 확대
                    // isExpand is true in these states, so the toggle in OnExpand collapses the
                    // card. OnExpand also sets isBackLock, so further presses are ignored until
                    // the animation ends.
                    OnExpand();
                    break;
                case StateType.Profile: // 프로필 변경
                case StateType.Nation: // 국가 변경
                    sceneView.ShowMainView();
                    // Leads to OnUpdateNewMark, which re-reads ProfileControl.GetProfileIsNew
                    // after marks may have been cached by OnCardTouch.
                    Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.profile.mark", null);
                    // Leaving the picker sets Main rather than MainFront, which still falls into
                    // the scene-leaving case on the next Back.
                    SetState(StateType.Main);
                    break;
            }
            SetSceneTitle();

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
        }

        /// <summary>
        /// Called from both branches of OnLayout. It clears the loading overlays before the
        /// statistics request opens its own indicator.
        /// </summary>
        void InitData()
        {
            LoadingIndicator.Complete();
            Fade.Close();
            TopView.Instance.Active();

            RequestMyStatistics();
        }

        /// <summary>
        /// The RequstStatistics state makes Back a no-op while the request is pending. Any result
        /// other than 1000 shows the failure popup.
        /// </summary>
        void RequestMyStatistics()
        {
            SetState(StateType.RequstStatistics);
            GetMyStatistics((int result) =>
            {
                if (result != 1000)
                {
                    SetState(StateType.FailRequstStatistics);
                    OpenFailRequestStatisticsPopup(() => { OnBack(); });
                    return;
                }

                // The view is shown only on success. RefreshNameCard runs before SetStateMain, so
                // the card holds current data before the main view is initialized.
                sceneView.Show();
                BackgroundImage.Instance.CoverLayout();

                RefreshNameCard();
                SetStateMain();
            });
        }

        /// <summary>
        /// Opens ProfileControl and requests statistics for the user's ObjectId. The callback gets
        /// only the result code and drops the returned list, so RefreshNameCard reads
        /// ProfileControl.statisticsList instead.
        /// </summary>
        void GetMyStatistics(System.Action<int> callback)
        {
            ProfileControl.Open();
            LoadingIndicator.Active(88);
            ProfileControl.GetStatistics(UserControl.ObjectId, (int result, List<NameCardStatistics> list) => {
                // The indicator is completed before the callback, so a failure popup does not open
                // under a running indicator.
                LoadingIndicator.Complete();
                if (callback != null)
                    callback(result);
            });
        }

        /// <summary>
        /// The broadcast arguments are ignored. The method hands ProfileControl.GetProfileIsNew to
        /// the view so it can update its new-item marks.
        /// </summary>
        void OnUpdateNewMark(object[] args = null)
        {
            if (sceneView == null)
                return;

            sceneView.SetMark(ProfileControl.GetProfileIsNew);
        }


        /// <summary>
        /// Rebuilds only the nickname fields of the main view's Param and refreshes the
        /// free-nickname mark. The other Param fields are left at their defaults.
        /// </summary>
        void OnUpdateNicknameFree(object[] args = null)
        {
            if (sceneView == null)
                return;

            ProfileMainView.Param param = new ProfileMainView.Param();
            param.isFirstChangeNickname = UserControl.IsFirstChangeNickname;
            param.firstChangeNicknameText = LocaleControl.GetString(20403907L);
            sceneView.MainView.RefreshNicknameFreeMark(param);
        }

        /// <summary>
        /// Loads the title texts, initializes the view and main view, then moves from Main to
        /// MainFront with the card collapsed. It finishes by broadcasting both mark refreshes and
        /// restarting the server notice stopped in OnPreload.
        /// </summary>
        void SetStateMain()
        {
            SetState(StateType.Main);

            sceneTitleText = LocaleControl.GetString(30800001L);
            sceneSubTitleText1 = LocaleControl.GetString(30800002L);
            sceneSubTitleText2 = LocaleControl.GetString(30800003L);
            sceneSubTitleText3 = LocaleControl.GetString(30800004L);

            sceneView.SetHeadline(sceneTitleText);

            // The state is Main here, so SetSceneTitle takes its default branch and shows no
            // sub-title.
            SetSceneTitle();

            sceneView.Initialize();

            ProfileMainView.Param param = new ProfileMainView.Param();

            param.profileChangeText = LocaleControl.GetString(20404049L);
            param.nicknameChangeText = LocaleControl.GetString(20404050L);
            param.conditionChangeText = LocaleControl.GetString(20404051L);
            param.isFirstChangeNickname = UserControl.IsFirstChangeNickname;
            param.firstChangeNicknameText = LocaleControl.GetString(20403907L);

            sceneView.MainView.Initialize(param);
            // The event trigger is off while collapsed. OnExpand turns it on only when it enters
            // MainFrontExpand.
            sceneView.SetEventTrigger(false);
            SetState(StateType.MainFront);
            sceneView.ShowMainView();

            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.profile.mark", null);
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.nickname.free.mark", null);

            ServerNoticeControl.StartServerNotice();
        }

        /// <summary>
        /// Builds the name card's Param from UserControl and the cached statistics. Artist images
        /// and nation fields are set only when their data is non-null, and otherwise keep their
        /// defaults. If several statistics share a type, the later entry overwrites the earlier
        /// one.
        /// </summary>
        void RefreshNameCard()
        {
            NameCardView.Param param = new NameCardView.Param();
            param.profileImage = UserControl.ProfileImagePath;
            if (UserControl.ProfileData != null)
            {
                param.nameImage = UserControl.ProfileData.artistData.NameCardNameImagePath;
                param.signatureImage = UserControl.ProfileData.artistData.NameCardSignImagePath;
            }

            param.nickname = UserControl.Nickname;
            param.userTitle = UserLevelDataWrapper.GetData(UserControl.Level).Title;
            param.condition = UserControl.ConditionMessage;
            param.levelIcon = UserControl.LevelData.StarType;
            param.level = UserControl.Level;
            if (UserControl.NationData != null)
            {
                param.nationImage = UserControl.NationImagePath;
                param.nation = UserControl.NationData.Name;
            }

            // Null entries are skipped. Each non-null entry fills only the fields for its own
            // type, so types missing from the list leave those fields at their defaults.
            List<NameCardStatistics> list = ProfileControl.statisticsList;
            for (int i = 0; i < list.Count; i++)
            {
                NameCardStatistics data = list[i];
                if (data == null)
                    continue;

                if (list[i].Type == StatisticsType.HighestCardLevel)
                {
                    if(list[i].Card != null)
                    {
                        Card card = list[i].Card;
                        param.card = ViewControl.GetCardLargeParam(card, true);
                        param.bestCardName = card.Data.ArtistData.Name;
                        // card.Grade is turned into text and inserted into a localized format
                        // string.
                        param.bestCardGrade = string.Format(LocaleControl.GetString(30800015L), card.Grade.ToString());
                    }
                    else
                    {
                        // Only the card is cleared. bestCardName and bestCardGrade keep their
                        // defaults.
                        param.card = null;
                    }
                }

                if (list[i].Type == StatisticsType.BestScore)
                {
                    if (list[i].AlbumPath != null)
                    {
                        param.bestScoreScore = list[i].Count.ToCommaSeparatedStringI(3);
                        param.bestScoreAlbumImage = list[i].AlbumPath;
                        param.bestScoreTitle = list[i].MusicName;
                    }
                    else
                    {
                        // A best-score entry with no album path gets the same placeholder text for
                        // both title and score.
                        param.bestScoreAlbumImage = null;
                        param.bestScoreTitle = LocaleControl.GetString(20403123L);
                        param.bestScoreScore = LocaleControl.GetString(20403123L);
                    }
                }

                if (list[i].Type == StatisticsType.MostPlayedMusic)
                {

                    if (list[i].AlbumPath != null)
                    {
                        // The play count is comma-formatted, then inserted into a localized
                        // template.
                        param.mostPlayCount = string.Format(LocaleControl.GetString(30800014L), list[i].Count.ToCommaSeparatedStringI(3));
                        param.mostPlayAlbumImage = list[i].AlbumPath;
                        param.mostPlayTitle = list[i].MusicName;
                    }
                    else
                    {
                        param.mostPlayAlbumImage = null;
                        param.mostPlayTitle = LocaleControl.GetString(20403123L);
                        param.mostPlayCount = LocaleControl.GetString(20403123L);
                    }
                }
            }

            sceneView.MainView.NameCardView.Refresh(param);
        }

        /// <summary>
        /// Switches on the raw int State. Only Profile and Nation show sub-titles, and every other
        /// state gets the plain title.
        /// </summary>
        void SetSceneTitle()
        {
            switch(State)
            {
                case (int)StateType.Profile:
                    sceneView.SetSceneTitle(sceneSubTitleText1, sceneSubTitleText2);
                    break;
                case (int)StateType.Nation:
                    sceneView.SetSceneTitle(sceneSubTitleText1, sceneSubTitleText3);
                    break;
                default:
                    sceneView.SetSceneTitle();
                    break;
            }
        }

        #region Event Callback
        /// <summary>
        /// Toggles the expanded state and locks Back and touch. When the expand animation finishes,
        /// the canvas and card sorting orders are raised (14/15) or restored (1/5). The state task
        /// acts only once NameCardAnim has stopped, and it is the only place that clears the locks
        /// set here.
        /// </summary>
        void OnExpand()
        {
            isExpand = !isExpand;

            isBackLock = true;
            SceneControl.TouchLock(true);

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            sceneView.MainView.Expand(isExpand, () => {
                if (isExpand)
                {
                    sceneView.Canvases[0].sortingOrder = FRONT_SORT_VALUE;
                    sceneView.CardObject.sortingOrder = 15;
                }
                else
                {
                    sceneView.Canvases[0].sortingOrder = ORIGINAL_SORT_VALUE;
                    sceneView.CardObject.sortingOrder = 5;
                }
            });


            AddStateTask(() => {
                if (!sceneView.MainView.NameCardAnim.isPlaying)
                {
                    if (isExpand)
                    {
                        // Expanded enables the event trigger and collapsed disables it. The state
                        // is always a Front variant whatever isReverse is.
                        SetState((int)StateType.MainFrontExpand);
                        sceneView.SetEventTrigger(true);
                    }
                    else
                    {
                        SetState((int)StateType.MainFront);
                        sceneView.SetEventTrigger(false);
                    }

                    isBackLock = false;
                    SceneControl.TouchLock(false);
                }
            });
        }

        /// <summary>
        /// Flips the card to its other side and holds the same locks as OnExpand until NameCardAnim
        /// stops. It then restores MainFrontExpand or MainFront from isExpand, leaving the event
        /// trigger unchanged.
        /// </summary>
        void OnReverse()
        {
            isReverse = !isReverse;

            // 네임 카드 뒤집기
            sceneView.MainView.Reverse(isReverse);

            isBackLock = true;
            SceneControl.TouchLock(true);
            SoundFx.Play(AssetPathControl.SOUND_SLIDE_SCROLL);
            AddStateTask(() => {
                if (!sceneView.MainView.NameCardAnim.isPlaying)
                {
                    if (isExpand)
                    {
                        SetState((int)StateType.MainFrontExpand);
                    }
                    else
                    {
                        SetState((int)StateType.MainFront);
                    }

                    isBackLock = false;
                    SceneControl.TouchLock(false);
                }
            });
        }
        #endregion

        #region Profile Change

        /// <summary>
        /// Builds the picker's artist tabs once: "ALL" followed by ArtistDataWrapper names for
        /// short indices 0 to CardBookChartDataWrapper.Map.Count - 1. With a count of 3 this gives
        /// ALL plus artists 0, 1 and 2. OnChangeArtistList subtracts one from its argument, so 0
        /// gives -1 (the same value used below for the full list) and 1 gives artist 0.
        /// </summary>
        void OnProfileChange()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            if (sceneView.SelectProfileView.IsProfileInitialize == false)
            {
                List<string> names = new List<string>();
                names.Add("ALL");
                for (short i = 0; i < CardBookChartDataWrapper.Map.Count; ++i)
                    names.Add(ArtistDataWrapper.GetData(i).Name);
                ProfileSelectView.Param param = new ProfileSelectView.Param
                {
                    names = names,
                    selectText = LocaleControl.GetString(30800013L),
                    buyText = LocaleControl.GetString(30800007L),
                    profileText = LocaleControl.GetString(30800010L),
                    nationText = LocaleControl.GetString(30800011L),
                };
                sceneView.SelectProfileView.Initialize(param);
            }
            
            // Every profile in the map is collected, and all their icons are queued under
            // "ProfileChange" each time this runs, before the picker opens.
            List<ProfileDataWrapper.Data> profileDataList = new List<ProfileDataWrapper.Data>();
            foreach (KeyValuePair<long, ProfileDataWrapper.Data> kv in ProfileDataWrapper.Map)
            {
                ProfileDataWrapper.Data data = kv.Value;
                profileDataList.Add(data);
            }

            for (int i = 0; i < profileDataList.Count; i++)
            {
                PreloadControl.AddDownloadPath("ProfileChange", profileDataList[i].IconImagePath);
            }

            LoadingIndicator.Active(1036);
            PreloadControl.PreloadTexture("ProfileChange", () => {
                LoadingIndicator.Complete();
                SetState(StateType.Profile);
                SetSceneTitle();
                sceneView.ShowProfileSelectView();
                // Passing false skips OnProfile's sound, since this method already played one.
                OnProfile(false);

                // Reopening the picker drops any previous unconfirmed pick and starts from the
                // equipped profile.
                selectedProfileCode = UserControl.ProfileCode;
                
                sceneView.SelectProfileView.SetSelectOption(0);
                sceneView.SelectProfileView.SelectProfileScrollView.Scroller.Delegate = sceneView.SelectProfileView.SelectProfileScrollView;
                // -1 resets the display list to the full "ALL" view, matching SetSelectOption(0)
                // above.
                ProfileDataWrapper.UpdateDisplayList(-1);
                SetProfileScroll(profileDataList.Count);
                sceneView.SelectProfileView.RefreshProfile(GetSelectViewProfileParam((int)selectedProfileCode));
            });
        }

        /// <summary>
        /// Sets up the profile scroll with a function that finds the selected item's position and a
        /// factory for cells. The finder looks for selectedProfileCode in
        /// ProfileDataWrapper.DisplayList and returns -1 when the current filter hides it. The
        /// factory returns null for positions at or past count.
        /// </summary>
        void SetProfileScroll(int count)
        {
            int itemCount = count;
            sceneView.SelectProfileView.SelectProfileScrollView.SetSlot(itemCount,
                () => { // 선택된 인덱스 번호 반환
                    int code = (int)selectedProfileCode;
                    for (int i = 0; i < ProfileDataWrapper.DisplayList.Count; i++)
                    {
                        if (ProfileDataWrapper.GetData(ProfileDataWrapper.DisplayList[i].Code).Code == code)
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                (dataIndex, index) => { // 최초 생성
                    if(index < itemCount)
                        return GetProfileParam(index);
                    return null;
                });
        }

        /// <summary>
        /// Same shape as SetProfileScroll, but matches selectedNationCode against
        /// NationDataWrapper.DisplayList.
        /// </summary>
        void SetNationScroll(int count)
        {
            int itemCount = count;
            sceneView.SelectProfileView.SelectNationScrollView.SetSlot(itemCount,
                () => { // 선택된 인덱스 번호 반환
                    int code = selectedNationCode;
                    for (int i = 0; i < NationDataWrapper.DisplayList.Count; i++)
                    {
                        if (NationDataWrapper.GetData(NationDataWrapper.DisplayList[i].Code).Code == code)
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                (dataIndex, index) => { // 최초 생성
                    if (index < itemCount)
                        return GetNationParam(index);
                    return null;
                });
        }

        ProfileCellView.Param GetProfileParam(int index)
        {
            return new ProfileCellView.Param()
            {
                profileParam = GetProfileItemParam(index)
            };
        }

        /// <summary>
        /// Maps a scroll position to a profile through DisplayList, then fills a cell's icon, new
        /// flag and gray stencil. Reward-only and sold profiles are gray until purchased. Any other
        /// profile is gray while the user level is below its requirement: with a requirement of 10,
        /// level 9 is gray and level 10 is not.
        /// </summary>
        ProfileItemView.Param GetProfileItemParam(int index)
        {
            ProfileItemView.Param param = new ProfileItemView.Param();
            long progileCode = ProfileDataWrapper.GetDisplayData((short)index).Code;
            ProfileDataWrapper.Data data = ProfileDataWrapper.GetData(progileCode);

            param.imagePath = data.IconImagePath;
            param.selected = index == 0 ? true : false;
            param.isNew = data.IsNew;

            if (data.IsOnlyReward)
            {
                if (UserControl.IsPurchasedProfile((int)progileCode))
                {
                    param.isStencilGray = false;
                }
                else
                {
                    param.isStencilGray = true;
                }

                // Returning early here keeps reward-only profiles out of the Sell and level rules
                // below.
                return param;
            }

            if (data.Sell)
            {
                if (UserControl.IsPurchasedProfile((int)progileCode))
                {
                    param.isStencilGray = false;
                }
                else
                {
                    param.isStencilGray = true;
                }
            }
            else
            {
                if (UserControl.Level < data.UserLevel)
                {
                    param.isStencilGray = true;
                }
                else
                {
                    param.isStencilGray = false;
                }
            }

            return param;
        }

        NationCellView.Param GetNationParam(int index)
        {
            NationCellView.Param param = new NationCellView.Param();
            param.nationParam = GetNationItemParam(index);
            return param;
        }

        /// <summary>
        /// Uses the cell position itself as the key for NationDataWrapper.GetData, the same key
        /// GetSelectViewNationParam uses for a nation code. The cell shows as selected when its
        /// position equals selectedNationCode.
        /// </summary>
        NationItemView.Param GetNationItemParam(int index)
        {
            NationItemView.Param param = new NationItemView.Param();

            NationDataWrapper.Data data = NationDataWrapper.GetData((short)index);

            param.imagePath = data.IconImagePath;
            param.selected = index == selectedNationCode ? true : false;

            return param;
        }
        #endregion

        /// <summary>
        /// Opens the nickname presenter with the current nickname. On OK it rebroadcasts the
        /// free-nickname mark, so OnUpdateNicknameFree re-reads UserControl.IsFirstChangeNickname,
        /// then shows a toast and redraws the card.
        /// </summary>
        void OnNicknameChange()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Open(PresenterFactory.Type.ChangeNickname, new ChangeNicknamePresenter.Param()
            {
                nickname = UserControl.Nickname
            },
            (IPresenter.Result result) =>
            {
                if(result.isOk)
                {
                    Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.nickname.free.mark", null);
                    Toast.Active(LocaleControl.GetString(30800016L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                    RefreshNameCard();
                }
            });
        }

        /// <summary>
        /// On OK, only a toast and a card redraw follow. There is no broadcast, because no mark
        /// depends on the condition message.
        /// </summary>
        void OnConditionChange()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Open(PresenterFactory.Type.ChangeCondition, new ChangeConditionPresenter.Param()
            {
                message = UserControl.ConditionMessage
            },
            (IPresenter.Result result) =>
            {
                if (result.isOk)
                {
                    Toast.Active(LocaleControl.GetString(30800017L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                    RefreshNameCard();
                }
            });
        }

        /// <summary>
        /// The touched cell's name is a display position, which is mapped to a profile code through
        /// GetDisplayData. For example, a name of "2" gives the code of the third DisplayList
        /// entry. Touching the already selected code does nothing. Otherwise the pick is stored,
        /// its new mark is cached, and the detail panel is refreshed.
        /// </summary>
        void OnCardTouch(GameObject go)
        {
            if (isProfileSound)
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
            }
            else
            {
                isProfileSound = true;
            }

            int index = int.Parse(go.name);
            index = (int)ProfileDataWrapper.GetDisplayData((short)index).Code;

            if(selectedProfileCode == index)
            {
                return;
            }

            selectedProfileCode = index;

            // 마크 캐싱
            ProfileControl.SetCacheNewMark((int)selectedProfileCode);

            sceneView.SelectProfileView.RefreshProfile(GetSelectViewProfileParam((int)selectedProfileCode));
        }

        void OnNationTouch(GameObject go)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            // Unlike profiles, the nation cell's name is used directly as the nation code, with no
            // display-list mapping.
            int index = int.Parse(go.name);

            if (selectedNationCode == index)
                return;

            selectedNationCode = (short)index;

            sceneView.SelectProfileView.RefreshNation(GetSelectViewNationParam(selectedNationCode));
        }

        /// <summary>
        /// Switches the picker to the profile tab. The isSound flag lets OnProfileChange call this
        /// without a second click sound.
        /// </summary>
        void OnProfile(bool isSound = true)
        {
            if(isSound)
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            SetState(StateType.Profile);

            SetSceneTitle();

            sceneView.SelectProfileView.SetShowView(ProfileSelectView.View.ProfileView);
        }

        /// <summary>
        /// The first time, preloads every nation icon under "Nation", then sets up the scroll and
        /// detail panel before showing the nation tab. The state changes to Nation only after the
        /// textures load. Later calls just switch state, title and tab.
        /// </summary>
        void OnNation()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            if (sceneView.SelectProfileView.IsNationInitialize == false)
            {
                List<NationDataWrapper.Data> nationDataList = new List<NationDataWrapper.Data>();
                foreach (KeyValuePair<short, NationDataWrapper.Data> kv in NationDataWrapper.Map)
                {
                    NationDataWrapper.Data data = kv.Value;
                    nationDataList.Add(data);
                }

                for (int i = 0; i < nationDataList.Count; i++)
                {
                    PreloadControl.AddDownloadPath("Nation", nationDataList[i].IconImagePath);
                }

                LoadingIndicator.Active(1037);
                PreloadControl.PreloadTexture("Nation", () => {
                    LoadingIndicator.Complete();

                    sceneView.SelectProfileView.SelectNationScrollView.Scroller.Delegate = sceneView.SelectProfileView.SelectNationScrollView;
                    SetNationScroll(nationDataList.Count);
                    sceneView.SelectProfileView.RefreshNation(GetSelectViewNationParam(selectedNationCode));

                    sceneView.SelectProfileView.SetShowView(ProfileSelectView.View.NationView);

                    SetState(StateType.Nation);
                    SetSceneTitle();
                });
            }
            else
            {
                SetState(StateType.Nation);
                SetSceneTitle();
                sceneView.SelectProfileView.SetShowView(ProfileSelectView.View.NationView);
            }
        }

        /// <summary>
        /// Sends the selected profile to UserControl.ChangeProfile. On 1000 it refreshes the detail
        /// panel, whose button state is recomputed against UserControl.ProfileCode, redraws the
        /// card and plays the select animation. Any other code only clears the indicator.
        /// </summary>
        void OnCahngeProfile()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            ProfileDataWrapper.Data data = ProfileDataWrapper.GetData(selectedProfileCode);

            LoadingIndicator.Active(89);
            UserControl.ChangeProfile(data, (int code) => 
            {
                LoadingIndicator.Complete();

                if (code == 1000)
                {
                    sceneView.SelectProfileView.RefreshProfile(GetSelectViewProfileParam((int)selectedProfileCode));
                    RefreshNameCard();
                    sceneView.SelectProfileView.PlaySelectAnim();
                }
            });
        }

        /// <summary>
        /// Same flow as OnCahngeProfile for the nation, but with no select animation.
        /// </summary>
        void OnCahngeNation()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            NationDataWrapper.Data data = NationDataWrapper.GetData(selectedNationCode);

            LoadingIndicator.Active(90);
            UserControl.ChangeNation(data, (int code) =>
            {
                LoadingIndicator.Complete();

                if (code == 1000)
                {
                    sceneView.SelectProfileView.RefreshNation(GetSelectViewNationParam(selectedNationCode));
                    RefreshNameCard();
                }
            });
        }

        /// <summary>
        /// The flag is cleared around the rebuild so a touch raised while the scroll is rebuilt
        /// stays silent, as described at isProfileSound.
        /// </summary>
        void OnChangeArtistList(int code)
        {
            isProfileSound = false;
            ProfileDataWrapper.UpdateDisplayList((short)(code-1));
            SetProfileScroll(ProfileDataWrapper.DisplayList.Count);
            isProfileSound = true;
        }

        /// <summary>
        /// Opens the buy presenter for the selected profile. After a purchase, OnProfileChange
        /// rebuilds the picker, which resets the filter to all and the selection to the equipped
        /// profile.
        /// </summary>
        void OnBuyProfile()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);


            ProfileBuyPresenter.Param param = new ProfileBuyPresenter.Param();
            param.profileCode = selectedProfileCode;

            PresenterFactory.Open(PresenterFactory.Type.ProfileBuy, param, (IPresenter.Result result) =>
            {
                if (result.isOk)
                {
                    RefreshNameCard();
                    OnProfileChange();
                }
            });

        }

        /// <summary>
        /// Shows the profile's Desc3 text in a presenter with no result callback, so nothing in
        /// this scene changes afterwards.
        /// </summary>
        void OnUnavailableProfile()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            ProfileDataWrapper.Data data = ProfileDataWrapper.GetData(selectedProfileCode);

            ProfileUnavailablePresenter.Param param = new ProfileUnavailablePresenter.Param();
            param.profileCode = data.Code;
            param.text = data.Desc3;
            PresenterFactory.Open(PresenterFactory.Type.ProfileUnavailable, param, null);
        }

        #region Select Viewr Data
        /// <summary>
        /// Returns null for -1. Reward-only profiles are Current, Select or Unavailable, and return
        /// early. Sold profiles show a price, then are Select if purchased, Unavailable if the
        /// level is too low, or otherwise Buy. Unsold ones are level-gated. The equipped profile is
        /// set to Current at the end. For example, an unpurchased sold profile needing level 20 is
        /// Unavailable at level 15 and Buy at level 20, since equal levels pass.
        /// </summary>
        ProfileSelectView.ProfileParam GetSelectViewProfileParam(int index)
        {
            if (index > -1)
            {
                ProfileDataWrapper.Data data = ProfileDataWrapper.GetData(index);
                ProfileSelectView.ProfileParam param = new ProfileSelectView.ProfileParam();

                param.profilePath = data.IconImagePath;
                param.artistName = data.artistData.Name;

                param.version = data.Desc;
                param.description = data.Desc2;
                // Both start empty, so the view gets strings rather than nulls in the cases that
                // set neither.
                param.price = string.Empty;
                param.guide = string.Empty;

                if (data.IsOnlyReward)
                {
                    
                    if (UserControl.ProfileCode == index)
                    {
                        param.buttonState = ProfileSelectView.ButtonState.Current;
                    }
                    else if (UserControl.IsPurchasedProfile(index))
                    {
                        param.buttonState = ProfileSelectView.ButtonState.Select;
                    }
                    else
                    {
                        param.guide = data.Desc3;
                        param.buttonState = ProfileSelectView.ButtonState.Unavailable;
                    }
                    return param;
                }

                if (data.Sell)
                {
                    param.price = data.Price.ToCommaSeparatedStringI(3);

                    if (UserControl.IsPurchasedProfile(index))
                    {
                        param.buttonState = ProfileSelectView.ButtonState.Select;
                    }
                    else
                    {
                        if(data.UserLevel > UserControl.Level)
                        {
                            param.guide = data.Desc3;
                            param.buttonState = ProfileSelectView.ButtonState.Unavailable;
                        }
                        else
                        {
                            // Only the two diamond categories add a guide line. Other payment
                            // types leave the guide empty but still get the Buy button.
                            switch(data.PaymentType)
                            {
                                case ItemCategory.PaidDiamond:
                                case ItemCategory.FreeDiamond:
                                    param.guide = LocaleControl.GetString(30800009L);
                                    break;
                            }
                           

                            param.buttonState = ProfileSelectView.ButtonState.Buy;
                        }

                    }
                }
                else
                {
                    if (data.UserLevel > UserControl.Level)
                    {
                        param.guide = data.Desc3;
                        param.buttonState = ProfileSelectView.ButtonState.Unavailable;
                    }
                    else
                    {
                        param.buttonState = ProfileSelectView.ButtonState.Select;
                    }
                }

                if (UserControl.ProfileCode == index)
                {
                    param.buttonState = ProfileSelectView.ButtonState.Current;
                }

                return param;
            }
            return null;
        }

        /// <summary>
        /// Returns null for -1. Nations have no purchase or level rules: the user's current nation
        /// is Current and every other nation is Select.
        /// </summary>
        ProfileSelectView.NationParam GetSelectViewNationParam(int index)
        {
            if (index > -1)
            {
                NationDataWrapper.Data data = NationDataWrapper.GetData((short)index);
                ProfileSelectView.NationParam param = new ProfileSelectView.NationParam();
                param.nationPath = data.IconImagePath;
                param.nationName = data.Name;

                if (UserControl.NationCode == index)
                {
                    param.buttonState = ProfileSelectView.ButtonState.Current;
                }
                else
                {
                    param.buttonState = ProfileSelectView.ButtonState.Select;
                }

                return param;
            }
            return null;
        }

        /// <summary>
        /// Title, message and button text all come from one locale key in the built-in language,
        /// told apart only by LocaleType. Any button runs the optional callback, and the opened
        /// Popup is returned.
        /// </summary>
        Popup OpenFailRequestStatisticsPopup(System.Action callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString((long)6033, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.message = LocaleControl.GetString((long)6033, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString((long)6033, LocaleControl.LanguageBuiltInType, LocaleType.Button);

            return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
                if (callback != null) { callback(); }
            });
        }
        #endregion
    }
}
