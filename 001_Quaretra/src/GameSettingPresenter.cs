/*
 * Runs the game settings popup: OnOpen fills a GameSettingPopup.Param with localized titles, one
 * handler per button across the support, game option and setting views, and three functions that
 * those views call to fetch their texts and current values. Most handlers play a click sound and
 * then do one of three things. They write a setting on the shared static controls (GameControl,
 * SoundControl, AccountControl and others), open another presenter or popup, or switch the setting
 * view's layout state, usually followed by popup.Refresh. Account linking runs as a chain of
 * callbacks: ConnectFlatform signs in and looks up an SNS account, keeps its Authentication in
 * authInfo, and OnOk later logs in with it. Any result of the settings popup closes the presenter.
 */
using Quaretra;
using Quaretra.Network.Model.Entity;
using Ext;
using Mina.Wrapper;
using Newtonsoft.Json;
using System;
using System.Text;
using UnityEngine;

namespace Quaretra
{
    /*****************************************************************
     * GameSettingPresenter::GameSetting
     *****************************************************************/
    public class GameSettingPresenter : IPresenter
    {
        /*****************************************************************
		  - Field
		*****************************************************************/
        protected Authentication authInfo;
        private static Popup.OnResultCallback onConfirmCallback;
        private static IPresenter.CompleteCallback onCompleteCallback;
        private static LoginControl.LoginCallback onTempLoginCallback;

        /// <summary>
        /// Each NoteSync step is multiplied by this to get the number shown in the music sync text.
        /// With SYNC_MAX_VALUE 4 the largest shown value is 4 × 0.02 = 0.08.
        /// </summary>
        private readonly float SYNC_TIME = 0.02f;
        /// <summary>
        /// This is the highest NoteSync step. GetGameOptionViewParam disables the plus button when
        /// NoteSync equals it, and OnMusicSyncPlus itself does not compare against it.
        /// </summary>
        private readonly int SYNC_MAX_VALUE = 4;

        /*****************************************************************
		  - Method
		*****************************************************************/
        public GameSettingPresenter() { }

        /// <summary>
        /// Everything the popup shows is wired here before Popup.Open. The handlers receive the
        /// popup itself, so they can Hide, Show, Refresh or Close it.
        /// </summary>
        protected override void OnOpen()
        {
            GameSettingPopup.Param  param   = new GameSettingPopup.Param();

            // Tab headings come from fixed locale ids. Per-view texts are filled later by the
            // Get...ViewParam functions below.
            param.title                     = LocaleControl.GetString( 31600001L );
            param.settingText               = LocaleControl.GetString( 31600002L );
            param.gameOptionText            = LocaleControl.GetString( 31600003L );
            param.supportText               = LocaleControl.GetString( 31600004L );

            // SupportView.
            param.onCustomer                = OnCustomer;
            param.onTerms                   = OnTerms;
            param.onPrivacy                 = OnPrivacy;
            param.onManage                  = OnManage;
            param.onHelp                    = OnHelp;
            param.onCredit                  = OnCredit;
            param.onSwitchAccount           = OnSwitchAccount;

            // GameOptionView.
            param.onGraphic                 = OnGraphic;
            param.onTouchSyncAdjust         = OnTouchSyncAdjust;
            param.onTouchSyncReset          = OnTouchSyncReset;
            param.onMusicSyncMinus          = OnMusicSyncMinus;
            param.onMusicSyncPlus           = OnMusicSyncPlus;
            param.onNoteScaleMinus          = OnNoteScaleMinus;
            param.onNoteScalePlus           = OnNoteScalePlus;
            param.onNotice                  = OnNotice;
            param.onFreeGotcha              = OnFreeGotcha;
            param.onBGM                     = OnBGM;
            param.onEffectSound             = OnEffectSound;
            param.onBluetooth               = OnBluetooth;
            param.onBluetoothSetting        = OnBluetoothSetting;

            // SettingView.
            param.onUserCode                = OnUserCode;
            param.onHelpUserCode            = OnHelpUserCode;
            param.onAccount                 = OnAccount;
            param.onDisconnect              = OnDisconnect;
            param.onLanguage                = OnLanguage;
            param.onCacheDelete             = OnCacheDelete;
            param.onResourceDownload        = OnResourceDownload;

            // SettingView.
            param.onBack                    = OnBack;
            param.onConnectFacebook         = OnConnectFacebook;
            param.onConnectGoogle           = OnConnectGoogle;
            param.onOk                      = OnOk;


            // This seeds the debug toggle from the current cheat flag. OnDebug writes the flag
            // back when the toggle fires, so the toggle reflects it on the next open.
            param.debugIsOn                 = GameControl.IsCheat;


            // Each function receives its view, starts from view.GetParam() and overwrites texts
            // and values from the current settings. A view's values are therefore read from the
            // live settings at the time it asks for them.
            param.supportViewFunc           = GetSupportViewParam;
            param.gameOptionViewFunc        = GetGameOptionViewParam;
            param.settingViewFunc           = GetSettingViewParam;

            // Open
            Popup.Open("Popup_Game_Setting", param, 
            (Popup pop, Popup.Result btn) =>
            {
                // Any popup result also closes this presenter; the button that produced the result
                // is not checked.
                Close(true);
            },(Popup popup) =>
            {
                // The second callback receives the opened popup and binds its tab and debug
                // events, casting the popup to GameSettingPopup for each handler.
                popup.BindEvent(GameSettingPopup.TouchEvent.Setting, (key, arg) =>
                {
                    OnSetting((GameSettingPopup)popup);
                });
                popup.BindEvent(GameSettingPopup.TouchEvent.GameOption, (key, arg) =>
                {
                    OnGameOption((GameSettingPopup)popup);
                });
                popup.BindEvent(GameSettingPopup.TouchEvent.Support, (key, arg) =>
                {
                    OnSupprot((GameSettingPopup)popup);
                });
                popup.BindEvent(GameSettingPopup.TouchEvent.Debug, (key, arg) =>
                {
                    // The debug event's argument is unboxed as bool, so the popup must send a bool
                    // with this event.
                    OnDebug((bool)arg);
                });
            });

        }

        /*****************************************************************
          - Private
        *****************************************************************/
        /// <summary>
        /// GameSettingView Events.
        /// </summary>
        private void OnSetting(GameSettingPopup popup) { }
        private void OnGameOption(GameSettingPopup popup) { }
        private void OnSupprot(GameSettingPopup popup) { }
        /// <summary>
        /// Sets the global cheat flag, which OnOpen reads into param.debugIsOn the next time the
        /// popup opens.
        /// </summary>
        private void OnDebug(bool isOn) { GameControl.IsCheat = isOn; }



        /// <summary>
        /// System 정보 가져오기.
        /// </summary>
        private string GetSystemInfo()
        {
            // This builds the mail body for OnCustomer: a localized header followed by OS, device
            // model, app version, nickname and account code, one per line.
            string printString  = LocaleControl.GetString(39990009L);
            // The localized header carries literal backslash-n pairs. They are turned into real
            // line breaks before the device lines are appended.
            printString         = printString.Replace("\\n", "\n") + "\n";
            printString         += "OS:" + SystemInfo.operatingSystem + "\n";
            printString         += "DeviceModel:" + SystemInfo.deviceModel + "\n";
            printString         += "Version:" + VersionControl.VersionString + "\n";
            printString         += "Nickname:" + UserControl.Nickname + "\n";
            printString         += "UserCode:" + LoginControl.AccountCode + "\n";
            string printJoined  = WWW.EscapeURL(printString);

            return printJoined;
        }

        private string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        /// <summary>
        /// SupportsView Events.
        /// </summary>
        private void OnCustomer(GameSettingPopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // The mail is assembled from locale texts plus the device information from
            // GetSystemInfo and is then opened through the platform's URL handler.
            string  subject         = LocaleControl.GetString( 20403119L );


            StringBuilder stringBuilder = new StringBuilder();

            string message1 = LocaleControl.GetString(31600044L);
            string message2 = LocaleControl.GetString(31600045L);

            stringBuilder.Append(message1);
            stringBuilder.Append(" ");
            stringBuilder.Append(LoginControl.AccountCode);
            stringBuilder.Append("\n\n");

            stringBuilder.Append(message2);
            stringBuilder.Append(" ");
            stringBuilder.Append("\n\n");

            string msg         = EscapeURL(stringBuilder.ToString());
            // The mailto address is locale string 20403119, the same id GetSupportViewParam shows
            // as emailText. The subject is escaped here, and the body arrives already escaped from
            // GetSystemInfo.
            string url              = "mailto:" + LocaleControl.GetString(20403119L)+"?subject=" + WWW.EscapeURL((LocaleControl.GetString(39990008L))) + "&body=" + GetSystemInfo(); ;

            if (url != null)
            {
                // The loading indicator covers the half-second wait below. It is completed inside
                // the wait callback just before the URL is opened.
                LoadingIndicator.Active(10000);

                Wait.Active( 0.5f, true, (Wait.Data data) =>
                {
                    LoadingIndicator.Complete();
                    // The URL passes through CheckUri.ToURI before Application.OpenURL hands it to
                    // the platform.
                    url = Ext.String.CheckUri.ToURI(url);
                    Application.OpenURL(url);

                });
            }
        }
        private void OnTerms(GameSettingPopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // Locale entry 105 holds either a direct URL or a numeric id. A value that parses as a
            // long is looked up in URLsControl, so "7" becomes the Url of Find(7). If the lookup
            // returns null, the numeric text itself is opened.
            string  url             = LocaleControl.GetString( 105L );

            long    notice_id       = 0;
            if (long.TryParse(url, out notice_id))
            {
                URLsControl.Data urlsData = URLsControl.Find(notice_id);
                if (urlsData != null)
                {
                    url = urlsData.Url;
                }
            }
            
            ViewControl.OpenWebBrowser(url);
        }
        private void OnPrivacy(GameSettingPopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // Same resolution as OnTerms, using locale entry 108.
            string  url             = LocaleControl.GetString( 108L );

            long    notice_id       = 0;
            if (long.TryParse(url, out notice_id))
            {
                URLsControl.Data urlsData = URLsControl.Find(notice_id);
                if (urlsData != null)
                {
                    url = urlsData.Url;
                }
            }
            ViewControl.OpenWebBrowser(url);
        }
        private void OnManage(GameSettingPopup popup)
        {
            // The manage button opens the same diamond breakdown popup as the credit button.
            OnCredit(popup);
        }
        private void OnHelp(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // The settings popup is hidden while Help is open and shown again from the Help
            // presenter's completion callback. Help opens with selectCode 0.
            popup.Hide();
            PresenterFactory.Open(PresenterFactory.Type.Help, new HelpPresenter.Param() { selectCode = 0 }, (result) =>
            {
                popup.Show();
            });
        }
        private void OnCredit(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // Shows the user's diamonds split into a free part and the rest, with a single OK
            // button.
            IngameCurrencyPopup.Param param = new IngameCurrencyPopup.Param();
            param.title             = LocaleControl.GetString( 39990005L );
            param.btnOkText         = LocaleControl.GetString( 6033L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0 );



            // DiaFree
            param.titleFreeCurrency             = LocaleControl.GetString( 39990007L );
            param.freeCurrencyValue             = UserControl.FreeDiamond.ToString();

            // DiaCompensation
            param.titleConpensationCurrency     = LocaleControl.GetString( 39990006L );
            // The second value is everything that is not free. With Diamond 150 and FreeDiamond 40
            // it shows 110, and a negative number appears if FreeDiamond exceeds Diamond.
            param.conpensationCurrencyValue     = (UserControl.Diamond - UserControl.FreeDiamond).ToString();

            // Open.
            Popup.Open(
                "Popup_Ingame_Currency",
                param,
                (pop, btn) => {
                    // Only the OK result plays the click and closes this currency popup.
                    if (btn.isOk)
                    {
                        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                        pop.Close();
                    }
                });
        }
        private void OnSwitchAccount(GameSettingPopup gameSettingPopup)
        {
        }

        /// <summary>
        /// GameOption Events.
        /// </summary>
        private void OnGraphic(GameSettingPopup popup, int value)
        {
            // The write and the click sound happen only when the chosen quality differs, so
            // re-selecting the current level does nothing. GetGameOptionViewParam reads
            // GameControl.Quality back as graphicValue.
            if (GameControl.Quality != value)
            {
                SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

                GameControl.Quality = value;
            }
        }

        private void OnTouchSyncAdjust(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // Everything after the half-second black fade runs in its callback. The tutorial flag
            // is cleared and the play mode becomes AutoSync before the IngameLoading scene opens,
            // and both this presenter and the settings popup are closed first.
            Fade.Out(Color.black, 0.5f, ()=>
            {
                IngameView.IsTutorialPlay = false;
                GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;
                Close( true );
                popup.Close();
                SceneControl.OpenScene( SceneControl.SCENE_TYPE.IngameLoading, null, null, false );
            });
        }

        private void OnTouchSyncReset(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

            // Reset puts the stored touch calibration back to 0 and confirms with a toast.
            // GetGameOptionViewParam does not show the calibration value, so no Refresh follows.
            GameControl.Calibration = 0f;

            Toast.Active( LocaleControl.GetString( 20403120L ), ViewControl.ToastTouchable, ViewControl.ToastTime );
        }

        private void OnMusicSyncMinus(GameSettingPopup popup)
        {
            // The lower limit 0 is kept by GetGameOptionViewParam, which disables the minus button
            // at NoteSync 0. This handler steps by one and refreshes the popup.
            var value = GameControl.NoteSync - 1;
            if (GameControl.NoteSync != value)
            {
                SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );
                GameControl.NoteSync = value;
                popup.Refresh();
            }
        }

        private void OnMusicSyncPlus(GameSettingPopup popup)
        {
            // The upper limit SYNC_MAX_VALUE is kept by the disabled plus button. From 3 a press
            // stores 4, and the next GetGameOptionViewParam shows 4 × 0.02 = 0.08 with plus
            // disabled.
            var value = GameControl.NoteSync + 1;
            if (GameControl.NoteSync != value)
            {
                SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );
                GameControl.NoteSync = value;
                popup.Refresh();
            }
        }

        private void OnNoteScaleMinus(GameSettingPopup popup)
        {
            // Minus moves one index up in NoteScaleConst, and Plus moves one index down. The index
            // must stay inside the array; that range is kept by GetGameOptionViewParam, which
            // disables minus at the last index and plus at index 0.
            var indexValue  = GameControl.NoteScaleIndex + 1;
            var noteScale   = GameControl.NoteScaleConst[indexValue];
            // The index and the scale change together only when the scale at the new index differs
            // from the current NoteScale. An equal neighbouring value leaves both untouched.
            if (GameControl.NoteScale != noteScale)
            {
                SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );
                GameControl.NoteScaleIndex++;
                GameControl.NoteScale = noteScale;
                popup.Refresh();
            }
        }

        private void OnNoteScalePlus(GameSettingPopup popup)
        {
            // Mirror of OnNoteScaleMinus, stepping the index down. At index 0 the plus button is
            // disabled, which keeps indexValue from reaching -1.
            var indexValue  = GameControl.NoteScaleIndex - 1;
            var noteScale   = GameControl.NoteScaleConst[indexValue];
            if (GameControl.NoteScale != noteScale)
            {
                SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );
                GameControl.NoteScaleIndex--;
                GameControl.NoteScale = noteScale;
                popup.Refresh();
            }
        }

        private void OnNotice(GameSettingPopup popup, bool isOn)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

            // The toggle is stored as a bool and read back as 1 or 0 for noticeValue in
            // GetGameOptionViewParam.
            LocalNoticeControl.IsAvailableLocalNotice = isOn;
        }

        private void OnFreeGotcha(GameSettingPopup popup, bool isOn)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

            // Stored as a bool and read back as 1 or 0 for freeGotchaValue in
            // GetGameOptionViewParam.
            NotificationControl.IsAvailable = isOn;
        }

        private void OnBGM(GameSettingPopup popup, bool isOn)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

            // BGM is stored as 1 or 0, which GetGameOptionViewParam passes straight through as
            // bgmValue. The player gets the flag and a volume of 0.7 when on or 0 when off.
            SoundControl.BGM        = isOn ? 1 : 0;
            BgmPlayer.isBGM         = isOn;
            BgmPlayer.SetVolume( isOn ? 0.7f : 0f, true );
        }

        private void OnBluetooth(GameSettingPopup popup, bool isOn)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );

            // Turning on asks for confirmation, but IsBluetooth is set to true before the question
            // is shown. Cancel sets it back to false and refreshes the popup so the toggle returns
            // to off. Turning off needs no confirmation.
            if (isOn)
            {
                MessagePopup.Param param = new MessagePopup.Param();
                GameControl.IsBluetooth = isOn;

                param.title = LocaleControl.GetString(20102030L);
                param.message = LocaleControl.GetString(31600068L);
                param.btnOkText = LocaleControl.GetString(20404001L);
                param.btnCancelText = LocaleControl.GetString(20404002L);
                Popup.Open(
                    "Popup_Notice_2Btn",
                    param,
                    (pop, btn) => {
                        if (btn.isOk)
                        {
                            // On OK the Bluetooth presenter opens with a null param, and the
                            // settings popup is shown again when it completes.
                            PresenterFactory.Open(PresenterFactory.Type.Bluetooth, null, (result) =>
                            {
                                popup.Show();
                            });
                        }
                        else
                        {
                            popup.Show();
                            GameControl.IsBluetooth = !isOn;
                            popup.Refresh();
                        }
                    });
            }
            else
            {
                GameControl.IsBluetooth = isOn;
            }
        }

        private void OnBluetoothSetting()
        {
            // Unlike the other handlers, this one takes no popup. It opens the Bluetooth presenter
            // with an empty IPresenter.Param and an empty completion callback, leaving the
            // settings popup as it is.
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );


            PresenterFactory.Open(PresenterFactory.Type.Bluetooth, new IPresenter.Param(), (result) =>
            {
            });
        }

        private void OnEffectSound(GameSettingPopup popup, bool isOn)
        {
            // Stored as 1 or 0 and read back as effectSoundValue. The click plays after the flag
            // has been updated.
            SoundControl.EffectSound        = isOn ? 1 : 0;
            BgmPlayer.isEffectSound         = isOn;


            SoundFx.Play( AssetPathControl.SOUND_BUTTON_SMALL );
        }

        private void OnUserCode(GameSettingPopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            // The toast stays for one second while the account code goes to the clipboard.
            // GetSettingViewParam shows the same code as userCode.
            Toast.Active( LocaleControl.GetString( 31600047L ), false, 1f );
            UniClipboard.SetText(LoginControl.AccountCode);
        }
        private void OnHelpUserCode(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // The popup is hidden while notice 6081 is open and shown again from its close
            // callback.
            popup.Hide();
            ViewControl.OpenNotice1BtnPopup(6081, ()=>
            {
                popup.Show();
            });
        }

        private void OnAccount(GameSettingPopup popup)
        {

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // The already-connected layout needs all three checks: a saved channel whose integer
            // value is 0 or more, IsConnectPlatform returning true, and a user sns value of 0 or
            // more. Any failing check shows the channel selection layout.
            if(((int)AccountControl.SaveAccountChannel > -1) && AccountControl.IsConnectPlatform() && ((int)UserControl.Me.sns > -1)){
                popup.RefreshSettingViewLayout(SettingView.STATE.AlreadyFlatformChannel);
            }else{
                popup.RefreshSettingViewLayout(SettingView.STATE.SelectFlatformChannel);
            }
        }
        private void OnDisconnect(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // This only switches to the confirmation layout. The disconnect itself runs from OnOk
            // when the user confirms in that state.
            popup.RefreshSettingViewLayout(SettingView.STATE.DisconnectConfirm);
            popup.Refresh();
        }
        private void OnLanguage(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );
            
            // Language selection is a separate presenter. When it completes, the settings popup is
            // closed whatever the result.
            PresenterFactory.Open( 
                PresenterFactory.Type.SelectLanguage, 
                null, 
                (result) => {
                    popup.Close();
                } );
        }

        private void OnCacheDelete(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );


            // Cache deletion is a two-step flow. A two-button confirmation comes first; after
            // AssetControl.Uninstall, a one-button notice follows whose callback calls
            // SystemControl.Reset for any result.
            MessagePopup.Param param = new MessagePopup.Param();
            param.title         = LocaleControl.GetString(6101L, LocaleType.Title);
            param.message       = LocaleControl.GetString(6101L, LocaleType.Message);
            param.btnOkText     = LocaleControl.GetString(6101L, LocaleType.Button);
            param.btnCancelText = LocaleControl.GetString(6101L, LocaleType.Button, 1);


            Popup.Open(
                "Popup_Notice_2Btn",
                param,
                (pop, btn) => {
                    if (btn.isOk)
                    {
                        AssetControl.Uninstall( false );

                        // The same param object is reused for the notice, so only the fields
                        // overwritten here differ from the confirmation.
                        param.title       = LocaleControl.GetString(6102L, LocaleType.Title);
                        param.message       = LocaleControl.GetString(6102L, LocaleType.Message);
                        param.btnOkText     = LocaleControl.GetString(6102L, LocaleType.Button);

                        Popup.Open(
                            "Popup_Notice_1Btn",
                            param,
                            (_pop, _btn) => {
                                SystemControl.Reset();
                            });
                    }
                });
        }

        private void OnResourceDownload(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // Opened with no param and no completion callback, so nothing here reacts when it
            // finishes.
            PresenterFactory.Open( PresenterFactory.Type.ResourceDownload, null, null );
        }

        private void OnBack(GameSettingPopup popup, SettingView.STATE state)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_CANCEL );

            // Back walks the setting view one step toward Main: SelectFlatformChannel and
            // AlreadyFlatformChannel go to Main, DisconnectConfirm goes to AlreadyFlatformChannel,
            // and PrevisouAccountConfirm goes to SelectFlatformChannel. Any other state, Main
            // included, only plays the cancel sound.
            switch(state){
            case SettingView.STATE.SelectFlatformChannel:
            case SettingView.STATE.AlreadyFlatformChannel:
                popup.RefreshSettingViewLayout(SettingView.STATE.Main);
                popup.Refresh();
                break;
            case SettingView.STATE.DisconnectConfirm:
                popup.RefreshSettingViewLayout(SettingView.STATE.AlreadyFlatformChannel);
                popup.Refresh();
                break;
            case SettingView.STATE.PrevisouAccountConfirm:
                popup.RefreshSettingViewLayout(SettingView.STATE.SelectFlatformChannel);
                popup.Refresh();
                break;
            }
        }

        private void OnConnectFacebook(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // ConnectFlatform reports its outcome through callbacks, which set their own layout
            // and refresh. This Refresh runs as soon as ConnectFlatform returns.
            ConnectFlatform(popup, PlatformChannel.FACEBOOK);
            popup.Refresh();
        }
        private void OnConnectGoogle(GameSettingPopup popup)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // Same flow as the Facebook handler, using the GOOGLE channel.
            ConnectFlatform(popup, PlatformChannel.GOOGLE);
            popup.Refresh();
        }

        private void OnOk(GameSettingPopup popup, SettingView.STATE state)
        {
            SoundFx.Play( AssetPathControl.SOUND_BUTTON_NORMAL );

            // In PrevisouAccountConfirm, authInfo must already hold the Authentication stored by
            // ConnectFlatform's FindSNSAccount step. Its provider, user id and local password are
            // passed to LoginControl.Login.
            if(state == SettingView.STATE.PrevisouAccountConfirm){
                LoadingIndicator.Active( 37 );
                LoginControl.Login(
                    authInfo.provider,
                    authInfo.userID,
                    authInfo.localPassword,
                    false,
                    (result, data) => {
                        LoadingIndicator.Complete();

                        // Result 1000 is followed by SystemControl.Reset, and -3002 and -5002 show
                        // notice 500. Any other code only clears the loading indicator and leaves
                        // the confirm layout in place.
                        switch (result)
                        {
                        case 1000:
                            SystemControl.Reset();
                            break;

                        case -3002:
                        case -5002:
                            ViewControl.OpenNotice1BtnPopup(500, null);
                            break;
                        }
                    }
                );
            }else if(state == SettingView.STATE.DisconnectConfirm){
                // This is the confirmed disconnect; DisconnectFlatform does the work.
                DisconnectFlatform(popup);
            }
        }

        private void DisconnectFlatform(GameSettingPopup popup){
            // Nothing happens when the saved channel's integer value is negative. Otherwise the
            // callback does not examine the result code: the user's channel becomes GUEST and the
            // layout returns to Main once the call reports back.
            if ((int)AccountControl.SaveAccountChannel > -1)
            {
                LoadingIndicator.Active( 38 );
                AccountControl.DisconnectSNSAccount( AccountControl.SaveAccountChannel, false,
                (int result) => {
                    LoadingIndicator.Complete();

                    UserControl.SetPlatformChannel(PlatformChannel.GUEST);

                    popup.RefreshSettingViewLayout(SettingView.STATE.Main);
                    popup.Refresh();
                } );
            }
        }

        private void ConnectFlatform(GameSettingPopup popup, PlatformChannel channel)  {
            // AllSignOut runs before SignIn on the requested channel. TempChannel records that
            // channel whether or not sign-in succeeds, and a failed sign-in only clears the
            // loading indicator.
            LoadingIndicator.Active( 5003 );
            AccountControl.AllSignOut( PlatformChannel.GUEST, false );

            AccountControl.SignIn(channel, false, (AccountControl.SignInResult signInResult) => {
                AccountControl.TempChannel = channel;
                LoadingIndicator.Complete();

                if(signInResult.IsSuccess()){
                    LoadingIndicator.Active( 39 );
                    // On 1000 the returned Authentication is kept and the view moves to
                    // PrevisouAccountConfirm, where OnOk logs into it.
                    AccountControl.FindSNSAccount(channel, 
                    (result, authInfo) => {
                        LoadingIndicator.Complete();
                        switch (result)
                        {
                        case 1000:
                            if(this.authInfo != null){
                                this.authInfo = new Authentication();
                            }
                            // authInfo is what OnOk later passes to LoginControl.Login, so this
                            // assignment has to happen before the confirm layout is shown.
                            this.authInfo = authInfo;
                            popup.RefreshSettingViewLayout(SettingView.STATE.PrevisouAccountConfirm);
                            popup.Refresh();
                            break;

                        case -5104:
                            // On -5104 the signed-in channel is linked through ConnectPlatform,
                            // but only when the saved channel is GUEST and IsSignIn reports the
                            // channel as signed in. On link result 1000 the channel is saved and
                            // copied to the user, TempChannel is reset to NONE and the view
                            // returns to Main; other link results change nothing.
                            if (AccountControl.SaveAccountChannel == PlatformChannel.GUEST && AccountControl.IsSignIn(channel))
                            {
                                AccountControl.ConnectPlatform(AccountControl.TempChannel,
                                    (resultz) => {
                                        if (resultz == 1000)
                                        {
                                            AccountControl.SaveAccountChannel = AccountControl.TempChannel;
                                            UserControl.SetPlatformChannel(AccountControl.SaveAccountChannel);
                                            AccountControl.TempChannel = PlatformChannel.NONE;
                                            popup.RefreshSettingViewLayout(SettingView.STATE.Main);
                                            popup.Refresh();
                                        }
                                });
                            }
                            break;

                            default:
                            // Every other FindSNSAccount result shows the wrong-account popup,
                            // whose close callback does nothing further.
                            ViewControl.OpenWrongAccountPopup(()=> {
                                return;
                            });
                            break;
                        }
                    });
                }
                
            });
        
        }

        private void RequestChangeLanguage(GameSettingPopup popup, short language)
        {
            // The new language is sent to the server first. Only on response 1000 is the FCM token
            // resent, LocaleControl.LanguageCode changed and the settings popup closed; any other
            // code leaves everything as it was once the indicator clears.
            LoadingIndicator.Active( 40 );

            UserControl.ChangeLanguage(language, (responseCode) =>
            {
                LoadingIndicator.Complete();

                if (responseCode == 1000)
                {
                    FirebaseControl.SendFCMToken(true);
                    LocaleControl.LanguageCode = language;
                    popup.Close();

                    // The current scene is reopened, except that the Result scene is replaced by
                    // Lobby, so a change made from Result lands in Lobby.
                    SceneControl.SCENE_TYPE sceneId = SceneControl.SceneId;
                    if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Result)
                    {
                        sceneId = SceneControl.SCENE_TYPE.Lobby;
                    }

                    LoadingIndicator.Active( 2021 );

                    if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby)
                    {
                        // In the Lobby the background image is covered before the scene reopens.
                        BackgroundImage.Instance.CoverLayout();
                    }

                    // This presenter closes only through OpenScene's completion callback, after
                    // the scene has opened.
                    SceneControl.OpenScene(sceneId, ()=> { Close( true ); }, null);
                }
            });
        }

        /*****************************************************************
		  - GetParams
		*****************************************************************/
        private SupportView.Param GetSupportViewParam(SupportView view)
        {
            // Starts from the view's existing param and overwrites the support texts. emailText
            // uses locale id 20403119, the same id OnCustomer uses as the mail address.
            SupportView.Param result    = view.GetParam();
            result.customerText         = LocaleControl.GetString( 31600031L );
            result.termsText            = LocaleControl.GetString( 31600033L );
            result.privacyText          = LocaleControl.GetString( 31600034L );
            result.manageText           = LocaleControl.GetString( 31600059L );
            result.helpText             = LocaleControl.GetString( 31600035L );
            result.creditText           = LocaleControl.GetString( 31600036L );
            result.emailText            = LocaleControl.GetString( 20403119L );
            result.versionText          = VersionControl.VersionPrint;

            return result;
        }
        private GameOptionView.Param GetGameOptionViewParam(GameOptionView view)
        {
            GameOptionView.Param result = view.GetParam();
            result.graphicTitleText     = LocaleControl.GetString( 31600020L );
            result.graphicLowText       = LocaleControl.GetString( 31600025L );
            result.graphicHighText      = LocaleControl.GetString( 31600024L );
            result.graphicValue         = GameControl.Quality;
            result.touchSyncTitleText   = LocaleControl.GetString( 31600021L );
            result.touchSyncAdjustText  = LocaleControl.GetString( 31600026L );
            result.touchSyncResetText   = LocaleControl.GetString( 31600027L );
            result.musicSyncTitleText   = LocaleControl.GetString( 31600022L );
            result.noteScaleTitleText   = LocaleControl.GetString( 31600039L );

            // Step 0 shows a dedicated label and disables minus. Any other step n shows "+ "
            // followed by the localized format filled with n × SYNC_TIME, so 2 gives 0.04, and
            // plus is disabled at SYNC_MAX_VALUE.
            int syncValue               = GameControl.NoteSync;
            result.isAbleMusicSyncMinus = true;
            result.isAbleMusicSyncPlus  = true;
            if (syncValue == 0)
            {
                result.musicSyncValueText   = LocaleControl.GetString( 20403121L );
                result.isAbleMusicSyncMinus = false;
            }
            else
            {
                float floatSyncValue        = syncValue * SYNC_TIME;
                result.musicSyncValueText   = string.Format("+ " + LocaleControl.GetString(31600028L), floatSyncValue);
                if (syncValue == SYNC_MAX_VALUE)
                {
                    result.isAbleMusicSyncPlus = false;
                }
            }

            // The note scale buttons follow the index inversely. Index 0 disables plus and shows
            // text 31600040, the last index disables minus and shows 31600042, and any index
            // between shows 31600041 with both enabled; with a three-entry NoteScaleConst, length
            // is 2, so only index 1 has both buttons.
            int indexValue              = GameControl.NoteScaleIndex;
            result.isAbleNoteScaleMinus = true;
            result.isAbleNoteScalePlus  = true;
            int length                  = GameControl.NoteScaleConst.Length - 1;
            if (indexValue <= 0)
            {
                result.noteScaleValueText   = LocaleControl.GetString( 31600040L );
                result.isAbleNoteScalePlus  = false;
            }
            else if (indexValue >= length)
            {
                result.noteScaleValueText   = LocaleControl.GetString( 31600042L );
                result.isAbleNoteScaleMinus = false;
            }
            else
            {
                result.noteScaleValueText   = LocaleControl.GetString( 31600041L );
            }

            result.noticeTitleText          = LocaleControl.GetString( 31600067L );
            result.noticeOnText             = LocaleControl.GetString( 31600037L );
            result.noticeOffText            = LocaleControl.GetString( 31600038L );
            // Toggle values go to the view as 1 for on and 0 for off. The two sound settings are
            // already stored that way and are passed through unchanged.
            result.noticeValue              = LocalNoticeControl.IsAvailableLocalNotice ? 1 : 0;

            result.freeGotchaTitleText      = LocaleControl.GetString( 20403259L );
            result.freeGotchaOnText         = LocaleControl.GetString( 31600037L );
            result.freeGotchaOffText        = LocaleControl.GetString( 31600038L );
            result.freeGotchaValue          = NotificationControl.IsAvailable ? 1 : 0;

            result.bgmTitleText             = LocaleControl.GetString( 31600029L );
            result.bgmOnText                = LocaleControl.GetString( 31600037L );
            result.bgmOffText               = LocaleControl.GetString( 31600038L );
            result.bgmValue                 = SoundControl.BGM;

            result.bluetoothTitleText       = LocaleControl.GetString(31600070L);
            result.bluetoothOnText          = LocaleControl.GetString(31600037L);
            result.bluetoothOffText          = LocaleControl.GetString(31600038L);

            result.effectSoundTitleText     = LocaleControl.GetString( 31600030L );
            result.effectSoundOnText        = LocaleControl.GetString( 31600037L );
            result.effectSoundOffText       = LocaleControl.GetString( 31600038L );
            result.effectSoundValue         = SoundControl.EffectSound;

            return result;
        }
        private SettingView.Param GetSettingViewParam(SettingView view)
        {
            // Starts from the view's param, so fields not set below keep the view's values.
            // confirmText is one such field outside the two confirm states.
            SettingView.Param result        = view.GetParam();
            result.userCodeTitleText        = LocaleControl.GetString( 31600043L );
            result.userCode                 = LoginControl.AccountCode;
            result.copyText                 = LocaleControl.GetString( 31600048L );

            result.accountTitleText         = LocaleControl.GetString( 31600005L );

            result.languageTitleText        = LocaleControl.GetString( 31600006L );

            result.downloadTitleText = LocaleControl.GetString(20102002L);
            result.downloadDeleteText = LocaleControl.GetString(31600051L);
            result.downloadResourceText = LocaleControl.GetString(31600052L);

            string currentLanguageString    = string.Empty;
            // A language code outside the seven listed cases leaves currentLanguageText empty,
            // while the raw code is still passed as currentLanguage.
            switch ((Language)LocaleControl.LanguageCode)
            {
            case Language.Korean:       currentLanguageString = LocaleControl.GetString( 31600008L ); break;
            case Language.English:      currentLanguageString = LocaleControl.GetString( 31600009L ); break;
            case Language.Spanish:      currentLanguageString = LocaleControl.GetString( 31600010L ); break;
            case Language.Portuguese:   currentLanguageString = LocaleControl.GetString( 31600049L ); break;
            case Language.Arabic:       currentLanguageString = LocaleControl.GetString( 31600063L ); break;
            case Language.Turkish:      currentLanguageString = LocaleControl.GetString( 31600064L ); break;
            case Language.Indonesian:   currentLanguageString = LocaleControl.GetString( 31600065L ); break;
            }
            result.currentLanguageText      = currentLanguageString;
            result.currentLanguage          = LocaleControl.LanguageCode;
            result.backText                 = LocaleControl.GetString( 20404018L );

            result.connectTitleText         = LocaleControl.GetString( 31600011L );
            result.facebookText             = LocaleControl.GetString( 31600014L );
            result.googleText               = LocaleControl.GetString( 31600013L );
            result.channel                  = AccountControl.SaveAccountChannel;

            result.alreadyTitleText         = LocaleControl.GetString( 31600019L );
            result.disconnectingWarningText = LocaleControl.GetString( 31600066L );

            // FACEBOOK or GOOGLE with a user sns value of 0 or more shows the connected format
            // filled with the platform name and sets the matching button state. Every other
            // combination shows the guest text and the Guest state, and the same string fills both
            // accountStateText and alreadyChannelText.
            switch(AccountControl.SaveAccountChannel){
            case PlatformChannel.FACEBOOK:
                if((int)UserControl.Me.sns > -1) {
                    result.accountStateText = result.alreadyChannelText = string.Format(LocaleControl.GetString( 31600017L ), LocaleControl.GetString( 31600014L ));
                    result.buttonState = SettingView.AccountButtonState.Facebook;
                }else{
                    result.accountStateText = result.alreadyChannelText = LocaleControl.GetString( 31600007L );
                    result.buttonState = SettingView.AccountButtonState.Guest;
                }
                break;
            case PlatformChannel.GOOGLE:
                if((int)UserControl.Me.sns > -1) {
                    result.accountStateText = result.alreadyChannelText = string.Format(LocaleControl.GetString( 31600017L ), LocaleControl.GetString( 31600013L ));
                    result.buttonState = SettingView.AccountButtonState.Google;
                }else{
                    result.accountStateText = result.alreadyChannelText = LocaleControl.GetString( 31600007L );
                    result.buttonState = SettingView.AccountButtonState.Guest;
                }
                break;
            default:
                result.accountStateText = result.alreadyChannelText = LocaleControl.GetString( 31600007L );
                result.buttonState = SettingView.AccountButtonState.Guest;
                break;
            }

            result.okText                   = LocaleControl.GetString( 20404001L );
            result.cancelText               = LocaleControl.GetString( 20404002L );
            // The confirm text follows the layout state, matching the two states that OnOk acts
            // on.
            if(view.State == SettingView.STATE.PrevisouAccountConfirm){
                result.confirmText          = LocaleControl.GetString( 31600016L );
            }else if(view.State == SettingView.STATE.DisconnectConfirm){
                result.confirmText          = LocaleControl.GetString( 31600018L );
            }
            return result;
        }


    }

}
