/*
 * Runs the title screen as a chain of states: each step records its StateType through SetState,
 * then either moves on at once or registers a per-frame task with AddStateTask that advances when
 * a view animation, asset state or callback allows. The path goes from refund and server checks
 * through language choice, intros, terms and asset loading to the main menu, or through queued
 * login and automatic or SNS sign-in to the lobby, a tutorial or a resource download. Asset
 * progress is read from static AssetControl state each frame and from listeners installed here.
 * Many failures end in popups that reset or quit.
 */
namespace Quaretra
{
    using System;
    using Ext.String;
    using Ext.Unity3D;
    using Mina.Wrapper;
    using Quaretra.Network.Model.Entity;
    using UnityEngine;


    public class TitleScene : Scene
    {
        #region ENUM_

        /// <summary>
        /// Each set-method below records its own value first, before opening any popup or task, so
        /// the recorded state names the step even while it is still waiting on a callback.
        /// </summary>
        public enum StateType
        {
            NetworkCheck,
            SelectLanguage,
            Intro1,
            Intro2,
            TermsAndPolicy,
            Loading,
            LoadingDone,
            Main,
            NewGame,
            AutoLogin,
            NextScene,
            ResourceDownload,
        }

        #endregion
        #region VAR_

        private TitleView sceneView;

        /// <summary>
        /// Captured once in OnOpen and shown again by SetStateLoading and SetStateMain.
        /// </summary>
        private string versionString;

        /// <summary>
        /// Last AssetControl state the polling task reacted to; comparing against it makes each
        /// switch case run once per state change instead of every frame. SetStateLoading resets it
        /// to None, so a fresh load reacts to its first non-None state.
        /// </summary>
        private AssetControl.STATE loadingState = AssetControl.STATE.None;

        /// <summary>
        /// Supplies the last 2.5% of the loading gauge; set only when AssetControl reaches Done
        /// during SetStateLoading.
        /// </summary>
        private bool isDoneReadProductInfos;

        /// <summary>
        /// Keeps CheckTryDownload to one mobile-data warning popup at a time; set when the popup
        /// opens and cleared in its callback.
        /// </summary>
        private bool isOpenTryDownloadPopup;

        /// <summary>
        /// Set when a download is cancelled so the download listener knows to swap the retry screen
        /// back to the loading view; it is only ever assigned true, so it stays set for the life of
        /// this scene.
        /// </summary>
        private bool isRetryDownloadByCancel;

        #endregion

        /// <summary>
        /// Sets up music, the no-sleep setting, the two button bindings and the cached version
        /// string; the state chain itself starts from OnLayout through CheckPermission.
        /// </summary>
        protected override void OnOpen()
        {
            BgmPlayer.PlaySingle(AssetPathControl.BGM_MAIN, true, 0.7f, true, true);
            SleepTimeoutWrapper.SetNeverSleep();

            // The cast throws if the scene's view component is not a TitleView.
            this.sceneView = (TitleView)this.SceneViewComponent;
            this.sceneView.BindEvent(TitleView.EventType.NewGame, (evt, go) => this.OnNewGame());
            this.sceneView.BindEvent(TitleView.EventType.RetryResourcesDownload, (evt, go) => this.OnRetryResourcesDownload());

            this.versionString = VersionControl.VersionString;

            ADControl.SetOfferwallPlacement();

            Bezel.Instance.CheckBezelImage(false);
        }

        /// <summary>
        /// Counterpart to OnOpen: removes the two button bindings OnOpen registered, and calls
        /// AssetControl.CloseDelegate as this scene closes.
        /// </summary>
        protected override void OnClose()
        {
            SceneControl.IsUpdateGC = true;
            AssetControl.CloseDelegate();
            this.sceneView.RemoveEvent(TitleView.EventType.NewGame);
            this.sceneView.RemoveEvent(TitleView.EventType.RetryResourcesDownload);
        }

        /// <summary>
        /// Hides the shared top bar and its effect and resets the background, then starts the state
        /// chain.
        /// </summary>
        protected override void OnLayout()
        {
            TopView.Instance.Inactive();
            TopView.Instance.InactiveEffect();
            BackgroundImage.Instance.NormalLayout(0);

            this.CheckPermission();
        }

        /// <summary>
        /// Back opens the exit popup whatever the current state is.
        /// </summary>
        protected override void OnBack()
        {
            ViewControl.OpenExitPopup();
        }

        #region METHOD_

        /// <summary>
        /// A non-empty RefundAddress stops the title flow here: the refund popup's handler opens
        /// the refund page and resets the app, so SetStateNetworkCheck is not reached in that case.
        /// </summary>
        private void CheckPermission()
        {
            if (!string.IsNullOrEmpty(NetworkControl.RefundAddress))
            {
                ViewControl.OpenRefundPopup(new Popup.OnResultCallback((pop, btn) =>
                {
                    var code = string.Empty;
                    // With no account code the placeholder becomes the literal "nil", e.g.
                    // XXXUSERCODEXXX in the address is replaced by nil rather than left in place.
                    if (string.IsNullOrEmpty(LoginControl.AccountCode))
                        code = "nil";
                    else
                        code = LoginControl.AccountCode;
                    var url = NetworkControl.RefundAddress.Replace("XXXUSERCODEXXX", code);
                    Application.OpenURL(url);
                    SystemControl.Reset();
                }));
            }
            else
            {
                this.SetStateNetworkCheck();
            }
        }

        /// <summary>
        /// Reads the server check already held in NetworkControl rather than waiting for one. A
        /// valid server with a usable stored account goes straight to Intro1; a missing account or
        /// unavailable login goes through language selection first.
        /// </summary>
        private void SetStateNetworkCheck()
        {
            this.SetState(StateType.NetworkCheck);

            if (NetworkControl.IsValid)
            {
                if (LoginControl.IsAccountExists == false || LoginControl.IsLoginAvailable == false)
                    this.SetStateSelectLanguage();
                else
                    this.SetStateIntro1();
            }
            else
            {
                // Each invalid state opens a popup: Maintenance shows the notice page when an
                // address exists and quits when it closes, otherwise a maintenance popup that
                // resets; Failed, TimeOut, Error and Unknown reset after their popup; Updated
                // leaves handling to OpenClientUpdatedPopup.
                switch (NetworkControl.State)
                {
                    case NetworkControl.ServerState.Maintenance:

                        if (string.IsNullOrEmpty(NetworkControl.NoticeAddress))
                        {
                            ViewControl.OpenServerMaintenancePopup((popup, btn) => SystemControl.Reset());
                        }
                        else
                        {
                            ViewControl.OpenWebBrowser(NetworkControl.NoticeAddress, WebView.WebViewType.Basic, 0.5f, true,
                                () => SystemControl.Quit());
                        }

                        break;
                    case NetworkControl.ServerState.Failed:
                        ViewControl.OpenHttpIrreducibleErrorPopup(NetworkControl.ServerStateHttpErrorStatus,
                            (popup, btn) => SystemControl.Reset());
                        break;
                    case NetworkControl.ServerState.TimeOut:
                    case NetworkControl.ServerState.Error:
                        ViewControl.OpenNetworkIrreducibleFailedPopup(NetworkControl.ServerStateErrCode,
                            (popup, btn) => SystemControl.Reset());
                        break;
                    case NetworkControl.ServerState.Updated:
                        ViewControl.OpenClientUpdatedPopup();
                        break;
                    case NetworkControl.ServerState.NotReachable:
                        // OK retries by resetting the app; any other button quits.
                        ViewControl.OpenNetworkNotConnectedPopup((popup, btn) =>
                        {
                            if (btn.isOk)
                                SystemControl.Reset();
                            else
                                UnityExtension.Quit();
                        });
                        break;
                    case NetworkControl.ServerState.Unknown:
                        ViewControl.OpenDebugPopup("CLIENT ERROR", "SERVER_STATE.Unknwon", "Title Scene",
                            (popup, btn) => SystemControl.Reset());
                        break;
                }
            }
        }

        /// <summary>
        /// Title, message and button text come from locale entry 8 in the built-in language; each
        /// pick in the popup re-reads entry 8's message in the picked language, so the user sees
        /// the message change before confirming.
        /// </summary>
        private void SetStateSelectLanguage()
        {
            this.SetState(StateType.SelectLanguage);

            var param = new LanguagePopup.Param();
            param.title = LocaleControl.GetString(8, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.message = LocaleControl.GetString(8, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(8, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            // Back is locked, and the result handler acts only on OK, so the flow continues to
            // Intro1 from the OK button.
            param.backBtnLock = true;
            param.language = Language.None;
            param.updateCallback = (popup, language) =>
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                var message = LocaleControl.GetString(8, language, LocaleType.Message);
                popup.Refresh(language, message);
            };

            Popup.Open("Popup_Language", param, (popup, btn) =>
                {
                    if (btn.isOk)
                    {
                        var result = (LanguagePopup.Result)btn;
                        // LanguageCode is written only when the popup reports a change; an
                        // unchanged pick keeps the stored code.
                        if (result.isChanged)
                        {
                            LocaleControl.LanguageCode = (short)result.language;
                        }
                        this.SetStateIntro1();
                    }
                });
        }

        /// <summary>
        /// Picks the region for the initialize call from the built-in language (Korean takes Japan,
        /// any other Taiwan), starts the intro animation, then polls each frame until the view
        /// reports it finished and moves to Intro2.
        /// </summary>
        private void SetStateIntro1()
        {
            this.SetState(StateType.Intro1);

            if ((Language)LocaleControl.LanguageBuiltInType == Language.Korean)
                VAMPScript.initialize(VAMPScript.Region.Japan, UserControl.IsAgeLimit);
            else
                VAMPScript.initialize(VAMPScript.Region.Taiwan, UserControl.IsAgeLimit);

            if (AssetControl.TitleBackGroundImage != null)
            {
                this.sceneView.ShowIntro();
                this.AddStateTask(() =>
                {
                    if (this.sceneView.IsOpenAnimCompleted)
                        this.SetStateIntro2();
                });
            }
            else
            {
                this.sceneView.ShowIntro();
                this.AddStateTask(() =>
                {
                    if (this.sceneView.IsOpenAnimCompleted)
                        this.SetStateIntro2();
                });
            }
        }

        /// <summary>
        /// Plays the title animation and polls each frame, the same way Intro1 waits for the intro,
        /// before moving to the terms check.
        /// </summary>
        private void SetStateIntro2()
        {
            this.SetState(StateType.Intro2);

            this.sceneView.ShowTitleAni();
            this.AddStateTask(() =>
            {
                if (this.sceneView.IsTitleAnimCompleted)
                    this.SetStateTermsAndPolicy();
            });
        }

        /// <summary>
        /// Terms are shown only when the stored accepted version is below
        /// FinalTermsAndPolicyVersion; e.g. stored 2 and final 3 opens the presenter, and whatever
        /// it returns stores 3, so the next launch goes straight to loading.
        /// </summary>
        private void SetStateTermsAndPolicy()
        {
            this.SetState(StateType.TermsAndPolicy);

            if (LoginControl.TermsAndPolicyVersion >= LoginControl.FinalTermsAndPolicyVersion)
            {
                this.SetStateLoading();
            }
            else
            {
                PresenterFactory.Open(PresenterFactory.Type.TermsAndPolicy, null, result =>
                {
                    LoginControl.TermsAndPolicyVersion = LoginControl.FinalTermsAndPolicyVersion;
                    this.SetStateLoading();
                });
            }
        }

        /// <summary>
        /// Resets the loading view and the per-load fields, opens AssetControl, installs its
        /// listeners, then polls asset state each frame: the gauge and prepare percentage refresh
        /// every frame, while the switch reacts once per state change. Done waits half a second and
        /// moves to LoadingDone; Except offers a retry that reruns this whole method; a file-size
        /// confirmation request diverts to SetResourceDownload.
        /// </summary>
        private void SetStateLoading()
        {
            this.SetState(StateType.Loading);

            if (Fade.IsActive)
                Fade.In(Color.black, 0f, null, -150f);

            this.sceneView.DownloadWaitText.text = LocaleControl.GetString(101);
            this.sceneView.DownloadText.text = string.Empty;
            this.sceneView.UpdatingText.text = LocaleControl.GetString(104);
            this.sceneView.LoadingText.text = LocaleControl.GetString(103);
            this.sceneView.ShowVersion(this.versionString);
            this.sceneView.ShowLoading();
            this.sceneView.StartLoadingGauge();
            this.sceneView.HideGaugeNPrepare();
            this.sceneView.Tip.Setup(0f, ViewControl.LoadingTipTerm, () =>
            {
                return LocaleControl.IsOpened ? ViewControl.GetLoadingTip() : string.Empty;
            });

            // Reset so a retry from the Except popup starts clean: the state comparison fires
            // again and the gauge drops its final 2.5% until Done.
            loadingState = AssetControl.STATE.None;
            isDoneReadProductInfos = false;
            isOpenTryDownloadPopup = false;

            // The argument is true whenever the device is not on a local-area network, which
            // covers both carrier data and no connection.
            AssetControl.Open(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork);

            // Cancel swaps the loading view for the retry screen and sets isRetryDownloadByCancel,
            // which the download listener below reads to swap back when downloading resumes.
            AssetControl.downloadCancelListener = new AssetControl.DownloadCancelListener(() =>
                {
                    if (this.sceneView != null)
                    {
                        isRetryDownloadByCancel = true;
                        this.sceneView.HideLoading();
                        this.sceneView.ShowRetryMain();
                    }
                });
            AssetControl.readyToDownloadListener = new AssetControl.ReadyToDownloadListener(() =>
                {
                    if (this.sceneView != null)
                        this.sceneView.ShowGuage();
                });
            AssetControl.downloadListener = new AssetControl.DownloadListener(() =>
            {
                if (this.sceneView != null && isRetryDownloadByCancel)
                {
                    this.sceneView.ShowLoadingGauge();
                    this.sceneView.ShowLoading();
                    this.sceneView.HideRetryMain();
                }
            });
            // A size confirmation request moves the flow from Loading to ResourceDownload;
            // OnRetryResourcesDownload invokes this same listener by hand.
            AssetControl.onViewFileSizeConfirmListener = new AssetControl.OnViewFileSizeConfirmListener(() => this.SetResourceDownload());
           
            AddStateTask(() =>
            {
                // The gauge reserves its last 2.5% for Done, e.g. Progress 0.5 shows 0.4875, and
                // Progress 1 shows 0.975 until Done sets isDoneReadProductInfos, then 1.0.
                this.sceneView.UpdateLoadingGauge(AssetControl.Progress * 0.975f + (isDoneReadProductInfos ? 0.025f : 0f));
                // Runs every frame ahead of the state switch, so a required download is started or
                // warned about as soon as AssetControl reports it.
                this.CheckTryDownload();

                if (AssetControl.State == AssetControl.STATE.Network ||
                    AssetControl.State == AssetControl.STATE.OpenStorage ||
                    AssetControl.State == AssetControl.STATE.OpenContents)
                {
                    // Only the three preparing states show PrepareProgress, scaled by 100 before
                    // ToPercent, so 0.42 is passed as 42.
                    this.sceneView.PrepareText.text = (AssetControl.PrepareProgress * 100f).ToPercent();
                }

                if (this.loadingState != AssetControl.State)
                {
                    this.loadingState = AssetControl.State;

                    switch (AssetControl.State)
                    {
                        case AssetControl.STATE.None:
                            break;
                        case AssetControl.STATE.Network:
                            this.sceneView.ShowPrepare();
                            break;
                        case AssetControl.STATE.OpenStorage:
                            // On an existing install (InstalledAssetVersion non-zero) that is
                            // updating, the loading view replaces the prepare view shown for
                            // Network; otherwise the prepare view stays.
                            if (AssetControl.InstalledAssetVersion != 0 && AssetControl.IsUpdating)
                            {
                                this.sceneView.ShowLoading();
                            }
                            break;
                        case AssetControl.STATE.OpenContents:
                            break;
                        case AssetControl.STATE.NotEnoughDiskSize:
                            // The popup's callback quits the app on any button.
                            ViewControl.OpenNotEnoughDiskSize(AssetControl.DownloadFileSize,
                                (pop, btn) => UnityExtension.Quit());
                            break;
                        case AssetControl.STATE.CancelConfirmDownload:
                            break;
                        case AssetControl.STATE.ReadyToDownload:
                            break;
                        case AssetControl.STATE.Download:
                            break;
                        case AssetControl.STATE.Done:
                            // Set before the 0.5 second wait, so the gauge reaches full while the
                            // wait runs and before LoadingDone is entered.
                            this.isDoneReadProductInfos = true;
                            Wait.Active(0.5f, false, (data) =>
                            {
                                this.sceneView.HideLoading();
                                this.sceneView.Tip.Stop();
                                this.SetStateLoadingDone();
                            });
                            break;
                        case AssetControl.STATE.Except:
                            // OK closes any loading indicator, calls SetBasicStorage(null) and
                            // re-enters SetStateLoading, which resets this task's fields and
                            // reopens AssetControl; any other button resets the app.
                            ViewControl.OpenDownloadFailedPopup((pop, btn) =>
                            {
                                if (btn.isOk)
                                {
                                    if (LoadingIndicator.IsActive)
                                        LoadingIndicator.Complete();

                                    AssetControl.SetBasicStorage(null);
                                    this.SetStateLoading();
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            });
                            break;
                        case AssetControl.STATE.UpdatedClientVersion:
                            ViewControl.OpenClientUpdatedPopup();
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Same polling task as SetStateLoading, reacting differently: a cancelled confirmation
        /// returns to the main screen, Download switches back to the loading view, and Done goes to
        /// LoadingDone at once with an indicator left on. loadingState is not reset here, so a
        /// state equal to the one last handled does not fire its case again.
        /// </summary>
        private void SetResourceDownload()
        {
            this.SetState(StateType.ResourceDownload);

            AddStateTask(() =>
            {
                this.sceneView.UpdateLoadingGauge(AssetControl.Progress * 0.975f + (isDoneReadProductInfos ? 0.025f : 0f));
                this.CheckTryDownload();

                if (AssetControl.State == AssetControl.STATE.Network ||
                    AssetControl.State == AssetControl.STATE.OpenStorage ||
                    AssetControl.State == AssetControl.STATE.OpenContents)
                {
                    this.sceneView.PrepareText.text = (AssetControl.PrepareProgress * 100f).ToPercent();
                }

                if (this.loadingState != AssetControl.State)
                {
                    this.loadingState = AssetControl.State;

                    switch (AssetControl.State)
                    {
                        case AssetControl.STATE.None:
                            break;
                        case AssetControl.STATE.Network:
                            this.sceneView.ShowPrepare();
                            break;
                        case AssetControl.STATE.OpenStorage:
                            if (AssetControl.InstalledAssetVersion != 0 && AssetControl.IsUpdating)
                            {
                                this.sceneView.ShowLoading();
                            }
                            break;
                        case AssetControl.STATE.OpenContents:
                            break;
                        case AssetControl.STATE.NotEnoughDiskSize:
                            ViewControl.OpenNotEnoughDiskSize(AssetControl.DownloadFileSize,
                                (pop, btn) => UnityExtension.Quit());
                            break;
                        case AssetControl.STATE.CancelConfirmDownload:
                            this.sceneView.HideLoading();
                            this.sceneView.ShowMain();
                            // The retry button binding is added again only when AssetControl
                            // reports IsReturnTitle; OnOpen has already bound it once.
                            if (AssetControl.IsReturnTitle)
                            {
                                this.sceneView.BindEvent(TitleView.EventType.RetryResourcesDownload,
                                    (evt, go) => this.OnRetryResourcesDownload());
                            }
                            break;
                        case AssetControl.STATE.ReadyToDownload:
                            break;
                        case AssetControl.STATE.Download:
                            // Hides both the main and the retry screens, so a retry after a cancel
                            // lands back on the loading gauge.
                            this.sceneView.HideMain();
                            this.sceneView.HideRetryMain();
                            this.sceneView.ShowLoading();
                            this.sceneView.StartLoadingGauge();
                            this.sceneView.ShowLoading();
                            break;
                        case AssetControl.STATE.Done:
                            // The gauge is forced to full here, since this path does not set
                            // isDoneReadProductInfos itself.
                            this.sceneView.UpdateLoadingGauge(1f);
                            this.sceneView.HideLoading();
                            this.sceneView.Tip.Stop();

                            // The indicator turned on here stays on into the next step, which
                            // turns it off (SetStateLoadingDone, or the login queue's answer).
                            LoadingIndicator.Active(5010);

                            this.sceneView.HideLoading();
                            this.sceneView.Tip.Stop();

                            this.SetStateLoadingDone();
                            break;
                        case AssetControl.STATE.Except:
                            ViewControl.OpenDownloadFailedPopup((pop, btn) =>
                            {
                                if (btn.isOk)
                                {
                                    if (LoadingIndicator.IsActive)
                                        LoadingIndicator.Complete();

                                    AssetControl.SetBasicStorage(null);
                                    // Retry re-enters SetResourceDownload, which adds a further
                                    // state task and starts the download again.
                                    this.SetResourceDownload();
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            });
                            break;
                        case AssetControl.STATE.UpdatedClientVersion:
                            ViewControl.OpenClientUpdatedPopup();
                            break;
                    }
                }
            });
            AssetControl.StartResourceDownload();
        }

        /// <summary>
        /// Enables the back button, then without a usable stored account shows the main menu;
        /// otherwise it passes the login queue check and resumes the saved channel: guest logs in
        /// automatically, and the two SNS channels sign in again through AutoSNSSignIn.
        /// </summary>
        private void SetStateLoadingDone()
        {
            this.SetState(StateType.LoadingDone);

            SceneControl.IsEnableBackButton = true;

            if (LoginControl.IsAccountExists == false || LoginControl.IsLoginAvailable == false)
            {
                if (LoadingIndicator.IsActive)
                    LoadingIndicator.Complete();

                this.SetStateMain();
            }
            else
            {
                this.RequestSequentialLogin(() =>
                {
                    switch (AccountControl.SaveAccountChannel)
                    {
                        case PlatformChannel.GUEST:
                            AccountControl.TempChannel = PlatformChannel.GUEST;
                            this.SetStateAutoLogin();
                            break;
                        case PlatformChannel.GOOGLE:
                        case PlatformChannel.FACEBOOK:
                            if ((int)AccountControl.CacheAccountChannel > -1)
                            {
                                this.AutoSNSSignIn(AccountControl.SaveAccountChannel);
                            }
                            else
                            {
                                this.AutoSNSSignIn(AccountControl.SaveAccountChannel);
                            }
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Wraps the login queue check around callback: the indicator stays on while
        /// SequentialLogin runs, and callback runs only when the check succeeds, WaitSeconds is
        /// within SequentialLoginMaxWaitTime, the queue presenter returns OK and no forced restart
        /// is pending. E.g. a maximum of 60 with WaitSeconds 90 shows the too-many-logins popup
        /// instead.
        /// </summary>
        private void RequestSequentialLogin(Action callback)
        {
            // An indicator already on, such as the one from SetResourceDownload's Done case, is
            // reused rather than started again.
            if(LoadingIndicator.IsActive == false)
                LoadingIndicator.Active(5010);

            LoginControl.SequentialLogin(success =>
            {
                LoadingIndicator.Complete();

                if (success)
                {
                    var maxWaitTome = LoginControl.SequentialLoginMaxWaitTime;
                    // A wait equal to the maximum still counts as acceptable.
                    if (LoginControl.SequentialLoginData.WaitSeconds <= maxWaitTome)
                    {
                        PresenterFactory.Open(PresenterFactory.Type.SequentialLogin, null, result =>
                        {
                            if (result.isOk && !SystemControl.ForcedRestart)
                                callback?.Invoke();
                        });
                    }
                    else
                    {
                        //순차 로그인 체크 결과: 실패 - 팝업
                        ViewControl.OpenTryLoginTooMuch(null);
                    }
                }
                else
                {
                    ViewControl.OpenTryLoginTooMuch(null);
                }
            });
        }

        /// <summary>
        /// Reached from LoadingDone without a usable account, from a cancelled NewGame and from
        /// several AutoLogin outcomes.
        /// </summary>
        private void SetStateMain()
        {
            this.SetState(StateType.Main);

            this.sceneView.ShowMain();

            //무한로딩시 타이틀이 안보이는 문제
            if (!this.sceneView.IsShowTitleIntro)
            {
                this.sceneView.ShowIntro();
            }


            // The version label is shown again only when the view reports it is visible.
            if (this.sceneView.IsShowVersion)
                this.sceneView.ShowVersion(this.versionString);
        }

        /// <summary>
        /// OK from the create-user presenter hides the main menu and logs the new account in
        /// through AutoLogin; any other result returns to Main.
        /// </summary>
        private void SetStateNewGame()
        {
            this.SetState(StateType.NewGame);

            PresenterFactory.Open(PresenterFactory.Type.CreateUser, null, result =>
            {
                if (result.isOk)
                {
                    this.sceneView.HideMain();
                    this.SetStateAutoLogin();
                }
                else
                {
                    this.SetStateMain();
                }
            });
        }

        /// <summary>
        /// Logs in with stored credentials and routes on the returned code: 1000 goes on to
        /// NextScene, showing recentAccess rewards first when present; -3001 returns to Main;
        /// -33000 shows the purchase-recovery popup and resets; -3002 and -5002 show notice 500
        /// then Main; codes not listed clear the stored account and return to Main.
        /// </summary>
        private void SetStateAutoLogin()
        {
            this.SetState(StateType.AutoLogin);

            LoadingIndicator.Active(106);

            LoginControl.LoginAuto((errorCode, recentAccess) =>
            {
                LoadingIndicator.Complete();

                switch (errorCode)
                {
                    case 1000:
                        //로그인 요청 결과: 성공 - 보상 팝업, 게임 시작
                        if (recentAccess != null)
                        {
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(recentAccess);
                            ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false);
                            ProvidePresenter.Open(
                                () =>
                                {
                                    this.SetStateNextScene();
                                });
                        }
                        else
                        {
                            this.SetStateNextScene();

                        }
                        break;
                    case -3001:
                        //로그인 요청 결과: 실패 - 이전 화면으로 돌아감
                        this.SetStateMain();
                        break;
                    case -33000:

                        // The second argument becomes true once IncompletePurchaseFailedCount
                        // reaches 3, e.g. 2 passes false and 3 or more passes true.
                        ViewControl.OpenIapRecoveryFaieldPopup(
                            (isOk) =>
                            {
                                //취소로 접속종료시 미완결 구매확정을 위해서 
                                if(!isOk)
                                    LoginControl.ForceFinishIncompletePurchase = true;
                                
                                SystemControl.Reset();
                            }, 3 <= LoginControl.IncompletePurchaseFailedCount);

                        break;
                    case -1000:
                        break;

                    case -3002:
                    case -5002:
                        {
                            ViewControl.OpenNotice1BtnPopup(500, () =>
                            {
                                this.SetStateMain();
                            });
                        }
                        break;


                    default:
                        //로그인 요청 결과: 계정없음 - 신규계정 생성하지 않음(경고 팝업 해결책 없음)
                        //로그인 요청 결과: 그외 유형 불가능 - 신규계정 생성하지 않음(경고 팝업 해결책 없음)
                        LoginControl.ClearAccount();
                        this.SetStateMain();
                        break;
                }
            });
        }

        /// <summary>
        /// Branches on tutorial state and resource completeness: no pending tutorial with resources
        /// complete opens the lobby; a pending tutorial with Step below 0 shows the profile and
        /// then the skip choice, and Step 0 only the skip choice. Choosing OK to skip downloads
        /// resources, while declining runs TutorialControl.GoAutoSync.
        /// </summary>
        private void SetStateNextScene()
        {
            this.SetState(StateType.NextScene);

            //서버에서 튜토리얼 상태일 경우 튜토리얼로
            if (TutorialControl.CheckTutorialState() || AssetControl.IsResourceDownloadComplete)
            {
                if (!TutorialControl.CheckTutorialState())
                {
                    LoadingIndicator.Active(2052);
                    this.SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
                }
                else if((int)TutorialControl.Step < 0)
                {
                    PresenterFactory.Open(PresenterFactory.Type.TutorialProfile, null, result =>
                    {
                        PresenterFactory.Open(PresenterFactory.Type.TutorialSkip, null, result2 =>
                        {
                            if (result2.isOk)
                            {
                                this.SetResourceDownload();
                            }
                            else
                            {
                                TutorialControl.GoAutoSync();
                            }
                        });
                    });
                }
                else if ((int)TutorialControl.Step < 1)
                {
                    PresenterFactory.Open(PresenterFactory.Type.TutorialSkip, null, result2 =>
                    {
                        if (result2.isOk)
                        {
                            this.SetResourceDownload();
                        }
                        else
                        {
                            TutorialControl.GoAutoSync();
                        }
                    });
                }
            }
            else
            {
                // No pending tutorial and incomplete resources start the download; its Done case
                // leads back through LoadingDone and login to this method.
                this.SetResourceDownload();
            }
        }

        /// <summary>
        /// Called every frame by the loading tasks. When AssetControl needs a download trigger and
        /// is downloading, a local-area connection starts it at once; any other connection opens
        /// one data-usage warning whose OK starts it and whose other button quits. The early return
        /// keeps the popup from stacking across frames while it is open.
        /// </summary>
        private void CheckTryDownload()
        {
            if (this.isOpenTryDownloadPopup)
            return;

            if (AssetControl.IsRequireTryDownload && AssetControl.IsDownloading)
            {
                if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    if (!this.isOpenTryDownloadPopup)
                    {
                        this.isOpenTryDownloadPopup = true;
                        ViewControl.OpenDownloadByDataWarningPopup_WithSetupWifi(
                                (pop, btn) =>
                                {
                                    this.isOpenTryDownloadPopup = false;
                                    if (btn.isOk)
                                    {
                                        AssetControl.TryDownload();
                                    }
                                    else
                                    {
                                        SystemControl.Quit();
                                    }
                                });
                    }
                }
                else
                {
                    AssetControl.TryDownload();
                }
            }
        }

        /// <summary>
        /// Signs in to the channel, then looks up the game account tied to it. 1000 stores the
        /// found credentials and auto-logs in; -5104 without a usable stored account shows the
        /// wrong-account popup, clears the saved channel and resets, while with one it caches
        /// TempChannel and auto-logs in with the stored credentials; other codes reset after the
        /// same popup. A failed sign-in offers a retry of this method or a reset.
        /// </summary>
        private void AutoSNSSignIn(PlatformChannel channel)
        {
            LoadingIndicator.Active(5011);

            AccountControl.SignIn(channel, AccountControl.IsSilentSignIn, (signInResult) =>
            {
                // TempChannel is set whatever the outcome, so the -5104 branch below can copy it
                // into CacheAccountChannel.
                AccountControl.TempChannel = channel;
                LoadingIndicator.Complete();

                if (signInResult.IsSuccess())
                {
                    //SNS 로그인 성공
                    LoadingIndicator.Active(1);
                    AccountControl.FindSNSAccount(channel, (result, authInfo) =>
                    {
                        LoadingIndicator.Complete();

                        // After the first lookup that follows a successful sign-in, later sign-ins
                        // run silently.
                        if (!AccountControl.IsSilentSignIn)
                            AccountControl.IsSilentSignIn = true;

                        switch (result)
                        {
                            case 1000:
                                LoginControl.SetupAccount(authInfo.provider, authInfo.userID, authInfo.localPassword);
                                this.sceneView.HideMain();
                                this.SetStateAutoLogin();
                                break;
                            case -5104:
                                if (LoginControl.IsAccountExists == false || LoginControl.IsLoginAvailable == false)
                                {
                                    ViewControl.OpenWrongAccountPopup(() =>
                                    {
                                        AccountControl.ChangeSaveAccountChannel(PlatformChannel.NONE);
                                        SystemControl.Reset();
                                    });
                                }
                                else
                                {
                                    // A negative channel value is not copied into
                                    // CacheAccountChannel.
                                    if ((int)AccountControl.TempChannel > -1)
                                    {
                                        AccountControl.CacheAccountChannel = AccountControl.TempChannel;
                                    }
                                    this.SetStateAutoLogin();
                                }
                                break;
                            default:
                                {
                                    ViewControl.OpenWrongAccountPopup(() =>
                                    {
                                        SystemControl.Reset();
                                    });
                                }
                                break;
                        }
                    });
                }
                else
                {
                    // A user cancel is handled apart only for the channel tested here; that path
                    // turns silent sign-in off, clears the stored account and resets, whichever
                    // button is pressed.
                    if (signInResult.IsUserCancel() && channel == PlatformChannel.FACEBOOK)
                    {
                        this.OpenAutoLoginUserCancelPopup((isOk) =>
                        {
                            AccountControl.IsSilentSignIn = false;

                            LoginControl.ClearAccount();
                            SystemControl.Reset();
                        });
                    }
                    else
                    {
                        this.OpenFailPlatformLoginPopup((isOk) =>
                        {
                            // Silent sign-in is turned off before the retry, so the retried
                            // sign-in runs with IsSilentSignIn false.
                            AccountControl.IsSilentSignIn = false;
                            if (isOk)
                            {
                                this.AutoSNSSignIn(channel);
                            }
                            else
                            {
                                SystemControl.Reset();
                            }
                        });
                    }
                }
            });
        }

        #region BUTTON_EVENT_HANDLER_

        /// <summary>
        /// A new game also passes the login queue check before the create-user step opens.
        /// </summary>
        private void OnNewGame()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            this.RequestSequentialLogin(() => { this.SetStateNewGame(); });
        }

        /// <summary>
        /// Re-fires the stored size-confirmation listener, which SetStateLoading points at
        /// SetResourceDownload.
        /// </summary>
        private void OnRetryResourcesDownload()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            AssetControl.onViewFileSizeConfirmListener();
        }

        #endregion
        #region POPUP_METHOD_

        /// <summary>
        /// Two-button notice built from locale entry 6115; the callback receives whether OK was
        /// pressed, and AutoSNSSignIn retries on true and resets on false.
        /// </summary>
        private Popup OpenFailPlatformLoginPopup(Action<bool> callback = null)
        {
            var param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6115, LocaleType.Title);
            param.message = LocaleControl.GetString(6115, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(6115, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(6115, LocaleType.Button, 1);
            return Popup.Open("Popup_Notice_2Btn", param, (pop, btn) => { callback?.Invoke(btn.isOk); });
        }
        /// <summary>
        /// One-button notice built from locale entry 6116; its caller ignores the bool and resets
        /// either way.
        /// </summary>
        private Popup OpenAutoLoginUserCancelPopup(Action<bool> callback = null)
        {
            var param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6116, LocaleType.Title);
            param.message = LocaleControl.GetString(6116, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(6116, LocaleType.Button);
            return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => { callback?.Invoke(btn.isOk); });
        }

        #endregion

        #endregion
    }

}
