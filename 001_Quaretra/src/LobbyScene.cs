/*
 * Drives the lobby screen: a chain of loading steps before the screen shows, a chain of popups
 * after it lays out, button handlers, and view refreshes pushed through broadcast tunnel topics.
 * OnPreload runs the loading chain, from background textures through news, collect event, league,
 * ads, game events, membership and league artist images, and each step starts the next from its
 * completion callback. OnOpen binds buttons and subscribes the update topics, and OnClose removes
 * those topics. OnLayout posts every topic once and then starts the popup chain, which runs from
 * tutorial to message list. OnUpdate polls for collect event and my shop list changes and posts
 * the matching topics. When the network was unreachable on return from a game, both chains are
 * skipped and a reconnect popup reopens the lobby.
 */
#define USE_TRACKING

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class LobbyScene : Scene
    {
        /// <summary>
        /// Each step of both chains records its state through SetState before doing its work. The
        /// numeric values don't follow run order: GameEvent (17) runs between AD (4) and
        /// PreloadMembership (5), and the popup chain starts at Tutorial (7).
        /// </summary>
        public enum StateType
        {
            Background = 0,
            News = 1,
            CollectEvent = 2,
            LeagueWeekly = 3,
            AD = 4,
            PreloadMembership = 5,
            PreloadLeague = 6,
            Tutorial = 7,
            Help = 8,
            Message = 9,
            LeagueWeeklyTutorial = 10,
            Attendance = 11,
            ComebackAttendance = 12,
            Membership = 13,
            Notice = 14,
            ComebackUserStore = 15,
            ConditionStore = 16,
            GameEvent = 17,
            SimpleNotice = 18,
        }

        /// <summary>
        /// Assigned in OnOpen from SceneViewComponent. Every OnUpdate* handler returns early while
        /// it is still null.
        /// </summary>
        private LobbyView sceneView;
        /// <summary>
        /// Last seen value of GetPremiumBoxOpenAvailable. OnUpdate compares against it to spot a
        /// change, and OnUpdateCollectEvent resyncs it whenever the collect event view refreshes.
        /// </summary>
        private bool isCollectEvnetOpen;

        protected override void OnPreload(Action callback)
        {
            // The server notice stays stopped through both chains and starts again only at the end
            // of SetStateMessage.
            ServerNoticeControl.StopServerNotice();
            // ForceBackgroundLoading is set only by the reconnect popup in OnLayout. In that case
            // the texture download is skipped and BackgroundImageDone runs at once, so the
            // background from the earlier lobby load stays.
            if (SceneControl.ForceBackgroundLoading)
            {
                BackgroundImageDone(callback);
            }
            else
            {
                SetStateBackgroundImage(callback);
            }
        }

        protected override void OnOpen()
        {
            // OnLayout checks for this key before it plays TopView.ActiveEffect.
            Capabilities.Add("topView", null);
            Mina.Wrapper.BgmPlayer.PlaySingle(AssetPathControl.BGM_MAIN, true, 0.7f, true, true);

            // Buttons are bound before the network check below, so they still respond while the
            // lobby is in its offline state.
            sceneView = (LobbyView)SceneViewComponent;
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.Advancement, (evt, arg) => OnAdvancement());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.MyRoom, (evt, arg) => OnMyRoom());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.Store, (evt, arg) => OnStore());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.Inventory, (evt, arg) => OnInventory());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.Schedule, (evt, arg) => OnSchedule());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.PostBox, (evt, arg) => OnPostBox());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.League, (evt, arg) => OnLeagueWeekly());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.Ready, (evt, arg) => OnReady());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.AD, (evt, arg) => OnAD());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.CollectEvent, (evt, arg) => OnCollectEvent());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.MyShop, (evt, arg) => OnMyShop());
            sceneView.BindEvent<LobbyView.EventType>(LobbyView.EventType.StoreAD, (evt, arg) => OnStoreAD());
            // The membership and news handlers get the touched GameObject as arg. They read their
            // list index from its name.
            sceneView.MembershipView.BindEvent<LobbyMembershipView.TouchEvent>(LobbyMembershipView.TouchEvent.Membership, (evt, arg) => OnMembership((GameObject)arg));
            sceneView.NewsView.BindEvent<LobbyNewsView.TouchEvent>(LobbyNewsView.TouchEvent.Item, (evt, arg) => OnNewsItem((GameObject)arg));

            // Offline exit: the view hides its network-dependent objects and no topic is
            // subscribed. The Notify calls that OnLayout still makes then reach none of this
            // scene's handlers.
            if (NetworkControl.CheckNetworkNotReachable)
            {
                sceneView.InitHideObject();
                return;
            }

            // Every Add here has a matching Remove in OnClose. A new topic needs both, or its
            // handler keeps running after the scene closes.
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.news", OnUpdateNews);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.mark", OnUpdateNewMark);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.advancement", OnUpdateAdvancement);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.membership", OnUpdateMembership);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.speech", OnUpdateSpeech);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.collectevent", OnUpdateCollectEvent);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.gameevent", OnUpdateGameEvent);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.myshop", OnUpdateMyShop);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.gotcha", OnUpdateGotcha);

            string myRoomText = LocaleControl.GetString(30000002L);
            string storeText = LocaleControl.GetString(30000004L);
            string inventoryText = LocaleControl.GetString(30000003L);
            string scheduleText = LocaleControl.GetString(30000005L);
            string readyText = LocaleControl.GetString(30000006L);
            string collectEventText = LocaleControl.GetString(20404053L);
            string leagueText = LocaleControl.GetString(20403203L);
            // The label order must match LobbyView.Initialize's parameter order: my room, store,
            // inventory, schedule, ready, collect event, league.
            sceneView.Initialize(myRoomText, storeText, inventoryText, scheduleText, readyText, collectEventText, leagueText);
            sceneView.NewsView.Initialize();

            bool isADEnable = ADControl.IsADEnable(ADType.DIAMOND1);
            sceneView.RefreshADButton(isADEnable);
            // Plays the slide sound on every page change of the news carousel. The page index is
            // ignored.
            sceneView.NewsView.PageJumpListener += pageIndex => Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_SLIDE_SCROLL);

            // Four views are filled directly here because OnLayout doesn't post the league weekly
            // or game event topics. Passing null is fine because these handlers never read args.
            OnUpdateLeagueWeekly(null);
            OnUpdateGameEvent(null);
            OnUpdateGotcha(null);
            OnUpdateMyShop(null);
            // The bubble starts hidden. SetStateMessage refreshes it through OnUpdateSpeech once
            // the message list has loaded.
            sceneView.SpeechBubbleView.Refresh(false, null);
            ReproControl.Track(ReproControl.Event.SceneHome);
        }

        protected override void OnUpdate()
        {
            // Runs every frame, so each check is a cheap poll. When the collect event list is due
            // for an update, the wrapper list is rebuilt. Stored collect event data is cleared and
            // a new request is flagged only if at least one event is open. The collect event view
            // is then told to refresh either way.
            if (CollectEventControl.IsUpdateCheckCollectEventList())
            {
                CollectEventDataWrapper.UpdateEventList();
                if (CollectEventDataWrapper.OpenEventList != null && CollectEventDataWrapper.OpenEventList.Count > 0)
                {
                    CollectEventControl.ClearData();
                    CollectEventControl.isRequest = true;
                }
                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.collectevent", null);
            }

            // Watches the premium box availability while an event runs. Example: the cached value
            // is false and the box becomes openable, so the cache flips to true, the list is
            // rebuilt and the view refreshes once. It won't fire again until the value changes
            // back.
            if (CollectEventControl.IsEvent() && isCollectEvnetOpen != CollectEventControl.GetPremiumBoxOpenAvailable())
            {
                isCollectEvnetOpen = CollectEventControl.GetPremiumBoxOpenAvailable();
                CollectEventDataWrapper.UpdateEventList();
                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.collectevent", null);
            }

            if (MyStoreControl.IsUpdateCheckMyStoreEventList())
            {
                MyStoreInfoDataWrapper.UpdateEventList();
                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.myshop", null);
            }
        }

        protected override void OnClose()
        {
            // Mirrors the subscriptions in OnOpen so that no handler touches sceneView after the
            // scene closes.
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.news", OnUpdateNews);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.mark", OnUpdateNewMark);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.advancement", OnUpdateAdvancement);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.membership", OnUpdateMembership);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.speech", OnUpdateSpeech);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.collectevent", OnUpdateCollectEvent);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.gameevent", OnUpdateGameEvent);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.myshop", OnUpdateMyShop);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.gotcha", OnUpdateGotcha);

            // Only these button bindings are removed here. The view's Membership event type is
            // removed as well, although OnOpen bound membership touches on MembershipView.
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.Inventory);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.MyRoom);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.Store);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.Schedule);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.PostBox);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.League);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.Ready);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.Membership);
            sceneView.RemoveEvent<LobbyView.EventType>(LobbyView.EventType.CollectEvent);
        }

        protected override void OnLayout()
        {
            // The loading indicator from the preload chain is completed here, after every preload
            // step has finished.
            LoadingIndicator.Complete();
            Fade.Close();
            TopView.Instance.Active();

            // After a forced reload the flag is cleared so the next normal lobby entry downloads
            // backgrounds again. The dissolve is skipped because no new textures were loaded.
            if (SceneControl.ForceBackgroundLoading)
            {
                SceneControl.ForceBackgroundLoading = false;
            }
            else
            {
                BackgroundImage.Instance.DissolveLayout(ViewControl.BackgroundRefreshTime, 0);
            }

            // The new-mark flags are recomputed before the mark topic below is posted, so the view
            // reads current values.
            MyRoomControl.CheckNewMark();
            StoreControl.CheckNewMark();
            InventoryControl.CheckNewMark();
            ScheduleControl.CheckNewMark();
            MyStoreControl.CheckNewMark();

            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.news", null);
            // The args name the buttons whose marks to refresh. OnUpdateNewMark matches these
            // exact strings and ignores any other.
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", new object[] { "MyRoom", "Store", "Inventory", "Schedule", "PostBox", "MyShop" });
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.advancement", null);
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.membership", null);
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.collectevent", null);
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.myshop", null);
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.gotcha", null);

            if (Capabilities.ContainsKey("topView"))
            {
                TopView.Instance.ActiveEffect();
            }

            // Clears the offline flag whichever button is pressed. OK sets ForceBackgroundLoading
            // and reopens the lobby so OnPreload skips the texture download. Any other button
            // resets the system.
            if (NetworkControl.CheckNetworkNotReachable)
            {
                ViewControl.OpenNetworkNotConnectedPopup((popup, button) =>
                {
                    NetworkControl.CheckNetworkNotReachable = false;
                    if (button.isOk)
                    {
                        SceneControl.ForceBackgroundLoading = true;
                        SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, false, null, null);
                    }
                    else
                    {
                        SystemControl.Reset();
                    }
                });
            }
            else
            {
                // Starts the post-layout popup chain only when online. Each popup's close callback
                // opens the next one.
                SetStateTutorial();
            }
        }

        protected override void OnBack()
        {
            ViewControl.OpenExitPopup();
        }

        /// <summary>
        /// Waits on every background texture download and passes each finished one to
        /// BackgroundImage. On each pass it counts entries that are null, have a null Value, or are
        /// done, and repeats until the count equals the list length. Example: 3 entries, one null
        /// and two still loading, give a count of 1, so the loop yields a frame and checks again.
        /// An empty list ends after one frame. If BackgroundImage.Instance goes away at any yield,
        /// the coroutine stops and the callback never runs.
        /// </summary>
        private IEnumerator OnLoadTask(List<Ext.Unity3D.Cdn.WWWFile.Result> loadTextureList, Action callback)
        {
            // Old textures are cleared first, so the background ends up with only this load's
            // successful textures.
            BackgroundImage.Instance.ClearTextures();
            Ext.Async.CancellableSignal signal = new Ext.Async.CancellableSignal(() => BackgroundImage.Instance == null, null, 1);

            int loadCount;
            do
            {
                loadCount = 0;
                for (int i = 0; i < loadTextureList.Count; i++)
                {
                    Ext.Unity3D.Cdn.WWWFile.Result result = loadTextureList[i];
                    if (result == null)
                    {
                        loadCount++;
                    }
                    else if (result.Value == null)
                    {
                        loadCount++;
                    }
                    else if (result.Value.IsDone)
                    {
                        if (result.Value.IsSucceed)
                        {
                            BackgroundImage.Instance.AddTexture(result.Value.Texture);
                        }
                        // A done result is closed whether or not it succeeded. Only a successful
                        // one adds a texture, so a failed download leaves no texture.
                        result.Close();
                        loadCount++;

                        // Yields after each finished texture so several large textures aren't
                        // handed over in a single frame.
                        yield return null;
                        if (Ext.Async.CancellableSignal.IsCanceled(signal))
                        {
                            yield break;
                        }
                    }
                }

                yield return null;
                if (Ext.Async.CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (loadCount != loadTextureList.Count);

            if (callback != null)
            {
                callback();
            }
        }

        private void SetStateBackgroundImage(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Background);

            // Null paths are skipped, so resultList may be shorter than pathList. OnLoadTask works
            // only from resultList.
            List<Ext.Unity3D.Cdn.WWWFile.DownloadPath> pathList = BackgroundDataWrapper.GetImagePathList();
            List<Ext.Unity3D.Cdn.WWWFile.Result> resultList = new List<Ext.Unity3D.Cdn.WWWFile.Result>();
            for (int i = 0; i < pathList.Count; i++)
            {
                Ext.Unity3D.Cdn.WWWFile.DownloadPath path = pathList[i];
                if (path == null)
                {
                    continue;
                }

                // Each download starts at once. The returned Result handles are polled by
                // OnLoadTask, which runs as a coroutine so the main thread keeps drawing.
                resultList.Add(Ext.Unity3D.Cdn.WWWFile.LoadFrom_File_or_Location(
                    Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Type(path),
                    Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.FilePath(path),
                    Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Version(path),
                    Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Locations(path),
                    16u,
                    default(Ext.Unity3D.Cdn.WWWFile.ORDER),
                    null));
            }

            Ext.Unity3D.CoroutineTaskManager.AddTask(OnLoadTask(resultList, () => BackgroundImageDone(callback)));
        }

        /// <summary>
        /// True only when returning from a game with the network flagged as unreachable. Any other
        /// previous scene counts as reachable here, even if the flag is set.
        /// </summary>
        private bool CheckNetworkNotReachable()
        {
            return SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Ingame && NetworkControl.CheckNetworkNotReachable;
        }

        private void BackgroundImageDone(Action callback)
        {
            // Offline return from a game: callback runs right away and every network preload step
            // is skipped. OnOpen and OnLayout then see the flag still set and take their offline
            // paths. Otherwise the flag is cleared and the chain goes on to news.
            if (CheckNetworkNotReachable())
            {
                callback();
            }
            else
            {
                NetworkControl.CheckNetworkNotReachable = false;
                SetStateNews(callback);
            }
        }

        private void SetStateNews(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.News);
            // Activates the indicator only if nothing else already did. OnLayout completes it
            // after the chain finishes.
            if (!LoadingIndicator.IsActive)
            {
                LoadingIndicator.Active(84);
            }

            // The response code is ignored. Whatever news is in GetList gets its images queued,
            // and the chain moves on after the News group preload finishes, even when nothing was
            // queued.
            NewsControl.GetNewsData(responseCode =>
            {
                if (NewsControl.GetList != null)
                {
                    for (int i = 0; i < NewsControl.GetList.Count; i++)
                    {
                        NewsControl.Data news = NewsControl.GetList[i];
                        if (news == null)
                        {
                            continue;
                        }
                        PreloadControl.AddDownloadPath("News", news.ImageUrlPath);
                    }
                }

                PreloadControl.PreloadTexture("News", () => SetStateCollectEvent(callback));
            });
        }

        private void SetStateCollectEvent(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.CollectEvent);
            // Preloads one collect event image. It uses the running event's image if an event is
            // active, otherwise the image of the first waiting event, and with neither it goes
            // straight to league weekly. A null image path is not queued, but the group preload
            // still runs before the chain continues.
            if (CollectEventControl.IsEvent())
            {
                Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath = CollectEventControl.WrapperData.EventItemImagePath;
                if (imagePath != null)
                {
                    PreloadControl.AddDownloadPath("CollectEvent", imagePath);
                }
                PreloadControl.PreloadTexture("CollectEvent", () => SetStateLeagueWeekly(callback));
            }
            else if (CollectEventDataWrapper.WaitingEventList.Count > 0)
            {
                Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath = CollectEventDataWrapper.WaitingEventList[0].EventItemImagePath;
                if (imagePath != null)
                {
                    PreloadControl.AddDownloadPath("CollectEvent", imagePath);
                }
                PreloadControl.PreloadTexture("CollectEvent", () => SetStateLeagueWeekly(callback));
            }
            else
            {
                SetStateLeagueWeekly(callback);
            }
        }

        private void SetStateLeagueWeekly(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.LeagueWeekly);
            // Fetches rank data only when IsRequestGetRank asks for it. The response code isn't
            // checked, so the chain advances whatever the server answered.
            if (LeagueWeeklyControl.IsRequestGetRank())
            {
                LeagueWeeklyControl.GetRank(responseCode => SetStateADInfo(callback));
            }
            else
            {
                SetStateADInfo(callback);
            }
        }

        private void SetStateADInfo(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.AD);
            // Fetches ad info and then game event info, in that order. Both callbacks ignore the
            // response code and just advance.
            ADControl.GetAdminInfo(responseCode => SetStateGameEvent(callback));
        }

        private void SetStateGameEvent(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.GameEvent);
            GameEventControl.GetGameEventInfo(responseCode => SetStatePreloadMembership(callback));
        }

        private void SetStatePreloadMembership(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.PreloadMembership);
            // The time is read once, when this step starts, and used for the membership validity
            // check.
            DateTime now = TimeControl.CurrentTime;

            // Shared by both branches below, so the icon preload runs after a fresh fetch or
            // straight away. A null or empty membership list skips the preload and goes on to
            // league.
            Action preload = () =>
            {
                List<Membership> membershipList = MembershipControl.MembershipList;
                if (membershipList == null || membershipList.Count == 0)
                {
                    SetStatePreloadLeague(callback);
                }
                else
                {
                    for (int i = 0; i < membershipList.Count; i++)
                    {
                        Membership membership = membershipList[i];
                        if (membership == null)
                        {
                            continue;
                        }
                        PreloadControl.AddDownloadPath("Membership", membership.IconPath);
                    }
                    PreloadControl.PreloadTexture("Membership", () => SetStatePreloadLeague(callback));
                }
            };

            // Fetches memberships from the server only when IsValid(now) is true. Otherwise
            // preload uses whatever MembershipList already holds.
            if (MembershipControl.IsValid(now))
            {
                MembershipControl.GetMembership(responseCode => preload());
            }
            else
            {
                preload();
            }
        }

        private void SetStatePreloadLeague(Action callback)
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.PreloadLeague);
            // Queues the weekly artist image for the user's favorite card. This step assumes
            // FavoriteCard, its Data and the artist lookup are all present. The final callback is
            // the one passed into OnPreload, so its null check guards the end of the whole chain.
            Ext.Unity3D.Cdn.WWWFile.DownloadPath artistPath = ArtistDataWrapper.GetData(UserControl.FavoriteCard.Data.ArtistCode).LobbyWeeklyArtistPath;
            PreloadControl.AddDownloadPath("League", artistPath);
            PreloadControl.PreloadTexture("League", () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void SetStateTutorial()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Tutorial);
            // The result is ignored. Closing the tutorial presenter always continues to the lobby
            // help step.
            PresenterFactory.Open(PresenterFactory.Type.Tutorial, null, result => SetStateHelp());
        }

        private void SetStateHelp()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Help);
            PresenterFactory.Open(PresenterFactory.Type.TutorialHelp, new TutorialHelpPresenter.Param { state = TutorialHelpControl.STATE.Lobby }, result =>
            {
                // Completion tracking is sent only on the first lobby visit after the tutorial,
                // when the help presenter closes.
                if (TutorialControl.isTutorialFisrtLobby)
                {
                    TrackingControl.TrackAdjustEvent(TrackingControl.AdjustEvent.CompleteTutorial);
                    ReproControl.Track(ReproControl.Event.FirstLoginBonus1stFinished);
                }
                SetLeagueWeekly();
            });
        }

        private void SetLeagueWeekly()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.LeagueWeeklyTutorial);
            // If the league isn't marked opened yet, fetches the rank behind an indicator before
            // moving on. Otherwise attendance opens at once.
            if (!LeagueWeeklyControl.IsOpened)
            {
                LoadingIndicator.Active(85);
                LeagueWeeklyControl.GetRank(responseCode =>
                {
                    LoadingIndicator.Complete();
                    SetStateAttendance();
                });
            }
            else
            {
                SetStateAttendance();
            }
        }

        private void SetStateAttendance()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Attendance);
            AttendancePresenter.Param param = new AttendancePresenter.Param();
            // forceOpened stays false here. The attendance presenter gets no flag asking it to
            // force itself open.
            param.forceOpened = false;
            PresenterFactory.Open(PresenterFactory.Type.Attendance, param, result => SetStateComebackAttendance());
        }

        private void SetStateComebackAttendance()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.ComebackAttendance);
            PresenterFactory.Open(PresenterFactory.Type.ComebackAttendance, null, result => SetStateMembership());
        }

        private void SetStateMembership()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Membership);
            // An empty product name is passed. After the check closes, the membership topic is
            // posted so the lobby's membership view shows any change the check made.
            PresenterFactory.Open(PresenterFactory.Type.MembershipCheck, new MembershipCheckPresenter.Param { productName = string.Empty }, result =>
            {
                Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.membership", null);
                SetStateNotice();
            });
        }

        private void SetStateNotice()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Notice);
            PresenterFactory.Open(PresenterFactory.Type.Notice, null, result =>
            {
                // The chain goes on only if the notice closes with an OK result. Otherwise it ends
                // here, and the steps after it don't run, including StartServerNotice in
                // SetStateMessage.
                if (result.isOk)
                {
                    SetStateComebackUserStore();
                }
            });
        }

        private void SetStateComebackUserStore()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.ComebackUserStore);
            PresenterFactory.Open(PresenterFactory.Type.ComebackUserStore, null, result => SetStateConditionStore());
        }

        private void SetStateConditionStore()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.ConditionStore);
            // The lobby entry condition is counted before the condition store opens, so the
            // presenter sees this visit.
            StoreControl.ConditionIncrease(PrintSight.Lobby, ActionType.Entry);
            PresenterFactory.Open(PresenterFactory.Type.ConditionStore, null, result => SetStateMessage());
        }

        private void SetStateMessage()
        {
            this.SetState<LobbyScene.StateType>(LobbyScene.StateType.Message);
            // Final step: any URL-scheme reward is granted and the message list is fetched. Once
            // the list arrives, the speech bubble refreshes, the indicator completes and the
            // server notice stopped in OnPreload starts again.
            LoadingIndicator.Active(86);
            URLSchemeReward.GiveURLSchemeRewardIfNeeded();
            MessageControl.GetMessageList(true, result =>
            {
                OnUpdateSpeech(null);
                LoadingIndicator.Complete();
                ServerNoticeControl.StartServerNotice();
            });
        }

        private void OnAdvancement()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PresenterFactory.Open(PresenterFactory.Type.UserAdvancement, null, null);
        }

        private void OnMyRoom()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // Scene changes first stop the background animation and the news carousel, then show
            // an indicator before the switch. OnStore, OnInventory, OnReady and some news links
            // follow the same order.
            BackgroundImage.Instance.StopAnim();
            sceneView.NewsView.IsPlaying = false;
            LoadingIndicator.Active(2036);
            SetStateOpenScene(SceneControl.SCENE_TYPE.MyRoom, false, null, null);
        }

        private void OnStore()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // Picks the store's first tab. A displayed recommend entry counts as buyable if its
            // BuyCount is zero or less, or if FindCount for its code is below BuyCount. Example:
            // BuyCount 3 with 2 bought counts as buyable, so the Recommend tab opens. BuyCount 3
            // with 3 bought doesn't count. If no entry counts, the CardPack tab opens.
            bool hasBuyableRecommend = false;
            for (int i = 0; i < RecommendStoreDataWrapper.DisplayList.Count; i++)
            {
                RecommendStoreDataWrapper.Data data = RecommendStoreDataWrapper.DisplayList[i];
                if (data == null)
                {
                    continue;
                }
                if (data.BuyCount <= 0)
                {
                    hasBuyableRecommend = true;
                    break;
                }
                long boughtCount = StoreControl.FindCount(data.Code);
                if (boughtCount < data.BuyCount)
                {
                    hasBuyableRecommend = true;
                    break;
                }
            }

            BackgroundImage.Instance.StopAnim();
            sceneView.NewsView.IsPlaying = false;
            LoadingIndicator.Active(2037);
            StoreControl.SetStoreTabType(hasBuyableRecommend ? StoreScene.TYPE.Recommend : StoreScene.TYPE.CardPack);
            SetStateOpenScene(SceneControl.SCENE_TYPE.Store, false, null, null);
        }

        private void OnInventory()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            BackgroundImage.Instance.StopAnim();
            sceneView.NewsView.IsPlaying = false;
            LoadingIndicator.Active(2038);
            SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, false, null, null);
        }

        private void OnSchedule()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PresenterFactory.Open(PresenterFactory.Type.Schedule, null, null);
        }

        private void OnPostBox()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PresenterFactory.Open(PresenterFactory.Type.Message, null, result =>
            {
                MessageControl.IsNewMark = false;
            });
        }

        private void OnLeagueWeekly()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            TrackingControl.TrackEvent("06_league", "03_league_button", null, null, "Quantity", 1L, null, 0L, null, 0L);
            PresenterFactory.Open(PresenterFactory.Type.LeagueWeekly, new IPresenter.Param(), result =>
            {
                LeagueWeeklyControl.IsSpeechBubble = false;
            });
        }

        private void OnReady()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            BackgroundImage.Instance.StopAnim();
            sceneView.NewsView.IsPlaying = false;
            LoadingIndicator.Active(2039);
            // SelectMusic reads prevSceneId to know it was entered from the lobby. It is set
            // before the scene opens.
            SelectMusicScene.prevSceneId = SceneControl.SceneId;
            SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusic, false, null, null);
        }

        private void OnStoreAD()
        {
            // Runs the normal store flow first, then overrides the tab it chose: CardPack if the
            // first card pack ad is enabled, otherwise Ruby if the second one is, otherwise
            // OnStore's choice stays.
            OnStore();
            if (ADControl.IsADEnable(ADType.CARDPACK1))
            {
                StoreControl.SetStoreTabType(StoreScene.TYPE.CardPack);
                return;
            }
            if (ADControl.IsADEnable(ADType.CARDPACK2))
            {
                StoreControl.SetStoreTabType(StoreScene.TYPE.Ruby);
            }
        }

        private void OnMyShop()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // The open time is recorded before the event check, so it updates even when only the
            // notice popup appears.
            MyStoreControl.LastOpenTime = TimeControl.CurrentTime;
            if (MyStoreControl.IsEvent())
            {
                PresenterFactory.Open(PresenterFactory.Type.MyStore, new IPresenter.Param(), null);
            }
            else
            {
                // With no running event, a one-button notice appears. Closing it posts the my shop
                // topic so the button's visibility follows IsEvent.
                ViewControl.OpenNotice1BtnPopup(6209, () =>
                {
                    Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.myshop", null);
                }, new object[0]);
            }
        }

        private void OnAD()
        {
            TrackingControl.TrackEvent(TrackingControl.TrackEventCategoryVideoAds, TrackingControl.TrackEventNameVideoAdsHome, 1L);
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // The AD presenter's close callback refreshes the ad button first, then acts only on
            // an OK result. On mobile, BGM pauses and the reward video plays. Elsewhere
            // provideReward runs at once, with no video.
            PresenterFactory.Open(PresenterFactory.Type.AD, new ADPresenter.Param { type = ADType.DIAMOND1 }, result =>
            {
                bool isADEnable = ADControl.IsADEnable(ADType.DIAMOND1);
                sceneView.RefreshADButton(isADEnable);

                // Closes the AD popup, shows an indicator and requests the reward. Whatever the
                // response code, the callback completes the indicator, hides the home bar and
                // queues the landscape-left rotation. Code 1000 shows the granted rewards, -9007
                // and -9006 each show their own notice, and any other code shows the ad error
                // popup, which logs to Crashlytics.
                Action provideReward = () =>
                {
                    result.popup.Abort();
                    LoadingIndicator.Active(87);
                    ADControl.ProvideAdminReward(ADType.DIAMOND1, (responseCode, list) =>
                    {
                        LoadingIndicator.Complete();
                        HomeBarControl.Hide();
                        switch (responseCode)
                        {
                            case 1000:
                                ReproControl.SetUserProfileFlag(ReproControl.Flag.AdMovieHomeGetReward, true);
                                ProvideControl.Clear();
                                ProvideControl.AddRewards(list, "adminReward");
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                // Refreshes the ad button again after the reward popup closes,
                                // since a granted reward can change whether the ad is still
                                // available.
                                ProvidePresenter.Open(() =>
                                {
                                    bool isEnable = ADControl.IsADEnable(ADType.DIAMOND1);
                                    sceneView.RefreshADButton(isEnable);
                                }, "adminReward", ProvidePresenter.PopupOpenType.General);
                                break;
                            case -9007:
                                ViewControl.OpenNotice1BtnPopup(6077, null, new object[0]);
                                break;
                            case -9006:
                                ViewControl.OpenNotice1BtnPopup(6078, null, new object[0]);
                                break;
                            default:
                                ViewControl.OpenAdErrorPopup(() =>
                                {
                                    Fabric.Crashlytics.Crashlytics.Log(VAMPScript.LoadInfo);
                                    Fabric.Crashlytics.Crashlytics.RecordCustomException("AdError", VAMPScript.ErrorMessage, StackTraceUtility.ExtractStackTrace());
                                });
                                break;
                        }
                        Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));
                    });
                };

                if (result.isOk)
                {
                    if (Application.isMobilePlatform)
                    {
                        Mina.Wrapper.BgmPlayer.PauseAll();
                        ADControl.ShowRewardVideo(ADType.DIAMOND1, rewardResult =>
                        {
                            // BGM resumes whatever the video result. Only SUCCESS requests the
                            // reward. NOT_READY and any other result restore orientation, clear
                            // the indicator and show a popup without touching the server.
                            Mina.Wrapper.BgmPlayer.ResumeAll();
                            if (rewardResult == ADControl.AD_ResultType.SUCCESS)
                            {
                                provideReward();
                            }
                            else if (rewardResult == ADControl.AD_ResultType.NOT_READY)
                            {
                                Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));
                                LoadingIndicator.Complete();
                                ViewControl.OpenNotice1BtnPopup(6080, () => { }, new object[0]);
                            }
                            else
                            {
                                Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));
                                LoadingIndicator.Complete();
                                ViewControl.OpenAdErrorPopup(() =>
                                {
                                    Fabric.Crashlytics.Crashlytics.Log(VAMPScript.LoadInfo);
                                    Fabric.Crashlytics.Crashlytics.RecordCustomException("AdError", VAMPScript.ErrorMessage, StackTraceUtility.ExtractStackTrace());
                                    result.popup.Abort();
                                });
                            }
                        });
                    }
                    else
                    {
                        provideReward();
                    }
                }
            });
        }

        private void OnCollectEvent()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // The result is ignored. The lobby's collect event view is updated through its topic
            // and OnUpdate, not from here.
            PresenterFactory.Open(PresenterFactory.Type.CollectEvent, new CollectEventPresenter.Param(), result => { });
        }

        private void OnNewsItem(GameObject go)
        {
            if (go != null)
            {
                Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                // The view must name each news item GameObject with its decimal index into
                // LastGetNewsList. int.Parse throws on any other name, and the list indexer throws
                // when the index is out of range.
                int index = int.Parse(go.name);
                NewsControl.Data news = NewsControl.LastGetNewsList[index];
                if (news != null)
                {
                    Uri uri = news.Uri;
                    if (uri != null)
                    {
                        // Stops the background and carousel only when the link opens another
                        // scene. Links that stay in the lobby leave them running.
                        bool isOpenScene = UriExecuteControl.IsOpenScene(uri);
                        if (isOpenScene)
                        {
                            BackgroundImage.Instance.StopAnim();
                            sceneView.NewsView.IsPlaying = false;
                        }
                        UriExecuteControl.OpenUri(uri, null);
                    }
                }
            }
        }

        private void OnMembership(GameObject go)
        {
            if (go != null)
            {
                Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                // Same naming rule as news items: the GameObject name is the index into
                // MembershipList. The entry at that index is read without a null check.
                int index = int.Parse(go.name);
                Membership membership = MembershipControl.MembershipList[index];
                MembershipRewardPresenter.Param param = new MembershipRewardPresenter.Param
                {
                    membershipData = membership,
                    packageItems = membership.NextDayPackageItems,
                    productName = membership.ProductName,
                    remainingDay = membership.RemainingDays
                };
                PresenterFactory.Open(PresenterFactory.Type.MembershipReward, param, result => { });
            }
        }

        private void OnUpdateNews(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }

            // Null entries are skipped, so the carousel can have fewer pages than GetList has
            // entries. NewsRefreshTime is passed as the carousel's refresh time.
            List<Ext.Unity3D.Cdn.WWWFile.DownloadPath> pathList = new List<Ext.Unity3D.Cdn.WWWFile.DownloadPath>();
            for (int i = 0; i < NewsControl.GetList.Count; i++)
            {
                NewsControl.Data news = NewsControl.GetList[i];
                if (news == null)
                {
                    continue;
                }
                pathList.Add(news.ImageUrlPath);
            }
            sceneView.NewsView.SetNews(pathList, ViewControl.NewsRefreshTime);
        }

        private void OnUpdateNewMark(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }

            // args must be non-null with non-null elements, because each one is converted with
            // ToString. OnLayout passes all six button names. A caller can post only the names
            // whose marks changed.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToString())
                {
                    case "MyRoom":
                        sceneView.SetMark(LobbyView.EventType.MyRoom, MyRoomControl.IsNewMark);
                        break;
                    case "Store":
                        sceneView.SetMark(LobbyView.EventType.Store, StoreControl.IsNewMark);
                        break;
                    case "Inventory":
                        sceneView.SetMark(LobbyView.EventType.Inventory, InventoryControl.IsNewMark);
                        break;
                    case "Schedule":
                        sceneView.SetMark(LobbyView.EventType.Schedule, ScheduleControl.IsNewMark);
                        break;
                    case "PostBox":
                        sceneView.SetMark(LobbyView.EventType.PostBox, MessageControl.IsNewMark);
                        break;
                    case "MyShop":
                        sceneView.SetMark(LobbyView.EventType.MyShop, MyStoreControl.IsNewMark);
                        break;
                }
            }
        }

        private void OnUpdateAdvancement(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            sceneView.SetAdvancement(UserControl.CanAdvancement, LocaleControl.LanguageBuiltInType);
        }

        private void OnUpdateMembership(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            sceneView.SetMembership(MembershipControl.MembershipList);
        }

        private void OnUpdateSpeech(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            // The bubble param is built only while IsSpeechBubble is set. Otherwise null is passed
            // along with false, and OnLeagueWeekly clears that flag when the league popup closes.
            LobbySpeechBubbleView.Param param = LeagueWeeklyControl.IsSpeechBubble ? GetSpeechBubbleParam() : null;
            sceneView.SpeechBubbleView.Refresh(LeagueWeeklyControl.IsSpeechBubble, param);
        }

        private void OnUpdateLeagueWeekly(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            // Reads League.MyRanking directly, so league data must already be loaded. OnOpen calls
            // this right after the preload chain has had the chance to fetch ranks.
            sceneView.SetRank(LeagueWeeklyControl.League.MyRanking.Rank);
        }

        private void OnUpdateCollectEvent(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            LobbyCollectEventView.Param param = GetCollectEventParam();
            // The cache is updated along with the view, so OnUpdate's change check compares
            // against what the view last showed.
            isCollectEvnetOpen = CollectEventControl.GetPremiumBoxOpenAvailable();
            sceneView.CollectEventView.Refresh(param);
        }

        private void OnUpdateGameEvent(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            sceneView.GameEventView.SetEventAnimation(GetGameEventParam());
        }

        private void OnUpdateGotcha(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            LobbyGotchaView.Param param = GetGotchaParam();
            sceneView.GotchaView.Refresh(param);
        }

        private LobbyGotchaView.Param GetGotchaParam()
        {
            // The gotcha view shows only when GotchaAdCheck finds an enabled card pack ad and its
            // product in a store list.
            return new LobbyGotchaView.Param { isShow = GotchaAdCheck() };
        }

        private void OnUpdateMyShop(object[] args = null)
        {
            if (sceneView == null)
            {
                return;
            }
            LobbyMyStoreView.Param param = GetMyShopParam();
            sceneView.MyShopView.Refresh(param);
        }

        private LobbyMyStoreView.Param GetMyShopParam()
        {
            // The time and next-open values are passed as functions, so the view reads current
            // values whenever it updates instead of a snapshot taken here.
            return new LobbyMyStoreView.Param
            {
                isShow = MyStoreControl.IsEvent(),
                isNewMark = MyStoreControl.IsNewMark,
                timeFunc = () => TimeControl.CurrentTime,
                nextOpenTime = () => MyStoreControl.CheckTime()
            };
        }

        private LobbyCollectEventView.Param GetCollectEventParam()
        {
            return new LobbyCollectEventView.Param
            {
                isShow = CollectEventControl.IsEvent(),
                itemIconPath = CollectEventControl.GetCollectEventItemIconPath(),
                isOpenAvailable = CollectEventControl.GetPremiumBoxOpenAvailable(),
                timeFunc = () => TimeControl.CurrentTime,
                isSoldOut = () =>
                {
                    if (CollectEventControl.EventData != null && CollectEventControl.WrapperData != null)
                    {
                        return CollectEventControl.EventData.premiumBoxOpenCount >= CollectEventControl.WrapperData.PremiunBoxOpenMaxCount;
                    }
                    return true;
                },
                nextOpenTime = () => CollectEventControl.GetPremiumBoxNextOpenTime()
            };
        }

        private LobbySpeechBubbleView.Param GetSpeechBubbleParam()
        {
            LobbySpeechBubbleView.Param param = new LobbySpeechBubbleView.Param();
            string description = string.Empty;
            SetDescription(out description);
            // The state index is the integer value of the RankState enum. The view must order its
            // states the same way.
            param.stateIndex = (int)LeagueWeeklyControl.GetRankingChangeState(LeagueWeeklyControl.League.MyRanking);
            param.iconPath = ArtistDataWrapper.GetData(UserControl.FavoriteCard.Data.ArtistCode).LobbyWeeklyArtistPath;
            // Rank is shown one higher than stored, so Rank 0 displays as 1 in the localized
            // format string.
            param.ranking = string.Format(LocaleControl.GetString(20403192L), LeagueWeeklyControl.League.MyRanking.Rank + 1);
            param.description = description;
            return param;
        }

        private void SetDescription(out string description)
        {
            // Chooses the bubble text from the ranking change. Up and Down each have one string.
            // Freeze picks one string for the lowest league class, another for the highest, and a
            // third for any other class. Any other state gives an empty string.
            switch (LeagueWeeklyControl.GetRankingChangeState(LeagueWeeklyControl.League.MyRanking))
            {
                case LeagueWeeklyControl.RankState.Up:
                    description = LocaleControl.GetString(20403193L);
                    break;
                case LeagueWeeklyControl.RankState.Down:
                    description = LocaleControl.GetString(20403197L);
                    break;
                case LeagueWeeklyControl.RankState.Freeze:
                    if (LeagueWeeklyControl.League.LeagueClass == LeagueWeeklyControl.LowestLeagueClass)
                    {
                        description = LocaleControl.GetString(20403196L);
                    }
                    else if (LeagueWeeklyControl.League.LeagueClass == LeagueWeeklyControl.HighestLeagueClass)
                    {
                        description = LocaleControl.GetString(20403195L);
                    }
                    else
                    {
                        description = LocaleControl.GetString(20403194L);
                    }
                    break;
                default:
                    description = string.Empty;
                    break;
            }
        }

        private LobbyGameEventView.Param GetGameEventParam()
        {
            // Each flag is checked on its own, so any mix of the five event badges can show at
            // once.
            return new LobbyGameEventView.Param
            {
                isOpenProbabilityEvent = GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_PROBABILITY_UP),
                isOpenDiscountEvent = GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_DISCOUNT),
                isOpenHeadphoneEvent = GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE),
                isOpenPlayExpEvent = GameEventControl.IsOpenGameEvent(GameEventType.USER_EXP),
                isOpenScheduleExpEvent = GameEventControl.IsOpenGameEvent(GameEventType.MISSION_EXP)
            };
        }

        private bool GotchaAdCheck()
        {
            // Enabled if either card pack ad type is. Example: CARDPACK1 off and CARDPACK2 on
            // still counts as enabled and moves on to the product search.
            bool isEnable = ADControl.IsADEnable(ADType.CARDPACK1);
            if (!isEnable)
            {
                isEnable = ADControl.IsADEnable(ADType.CARDPACK2);
            }

            if (isEnable)
            {
                // Even with an ad enabled, the button shows only if the configured card pack code
                // is in the card store display list or the configured code is in the ruby store
                // list. The card list is checked first, and the ruby list only if nothing matched.
                // GetSafe is called again for every entry compared.
                List<CardStoreDataWrapper.Data> cardList = CardStoreDataWrapper.DisplayList;
                List<RubyStoreDataWrapper.Data> rubyList = RubyStoreDataWrapper.DisplayList;
                bool found = false;
                for (int i = 0; i < cardList.Count; i++)
                {
                    if (cardList[i].Code == ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    for (int i = 0; i < rubyList.Count; i++)
                    {
                        if (rubyList[i].Code == ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                isEnable = found;
            }
            return isEnable;
        }
    }
}
