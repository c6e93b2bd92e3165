/*
 * Connects the shared top bar, the popup system and a screen-lock bitmask to the rest of the
 * client, and builds the standard message popups and card or product view parameters. Open
 * registers TopView button handlers, BroadcastTunnel listeners for user-data changes and for five
 * screen-lock channels, and Popup show, hide and sound listeners, then applies frame-rate, layout
 * and touch settings. Close undoes those registrations, and Open calls Close first so a second
 * Open does not register anything twice. User-data notifications make a handler re-read
 * UserControl and push the values into TopView. Lock notifications set or clear bits that
 * IsScreenLocked reports, and the Open*Popup helpers fill a Param from locale codes before opening
 * a named popup prefab.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network;
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;
using Ext.Debugging;
using Ext.Event;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Fabric.Crashlytics;
using Webview;
using UnityEngine;
namespace Quaretra
{
    public static class ViewControl
    {
        /// <summary>
        /// These are the same bit values that OnScreenLocked assigns to lock channels 7771 to 7775,
        /// in that order, one bit per channel.
        /// </summary>
        private const uint FLAG_SCREEN_LOCK_POPU = 1u;
        private const uint FLAG_SCREEN_LOCK_FADE = 2u;
        private const uint FLAG_SCREEN_LOCK_LOAD = 4u;
        private const uint FLAG_SCREEN_LOCK_WAIT = 8u;
        private const uint FLAG_SCREEN_LOCK_SCEN = 16u;
        /// <summary>
        /// Bitmask with one bit per lock channel, changed only by OnScreenLocked; any set bit makes
        /// IsScreenLocked true.
        /// </summary>
        private static uint ScreenLockFlags;
        /// <summary>
        /// Upper limits sent to the top bar along with the matching value; the headphone, rhythm
        /// point, diamond and ruby limits are read by the OnUpdate handlers below.
        /// </summary>
        public static int HeadphoneDisplayMaxCount = 99999;
        public static int RhythmPointDisplayMaxCount = 999999999;
        public static int DiamondDisplayMaxCount = 99999;
        public static int RubyDisplayMaxCount = 99999;
        public static int MusicTicketDisplayMaxCount = 999;
        public static int NewsRefreshTime = 300;
        public static int CollectEventItemDisplayMaxCount = 999999;
        public static bool LeagueWeeklyClassLock4 = true;
        public static bool LeagueWeeklyClassLock5 = true;
        public static int BackgroundRefreshTime = 10;
        public static float ToastTime = 1f;
        public static bool ToastTouchable = true;
        /// <summary>
        /// Number of loading tips to cycle through; when it no longer matches the shuffle length,
        /// the next GetLoadingTip call reshuffles from scratch.
        /// </summary>
        public static int LoadingTipCount = 3;
        /// <summary>
        /// Position of the next tip in LoadingTipSuffle; GetLoadingTip advances it after each read
        /// and resets it to 0 on a reshuffle.
        /// </summary>
        private static int LoadingTipIndex;
        /// <summary>
        /// A permutation of 0 to LoadingTipCount-1 from GenerateLoadingTip; each entry is an offset
        /// from the first tip locale code.
        /// </summary>
        private static int[] LoadingTipSuffle;
        /// <summary>
        /// Stored in PlayerPrefs under "tip_Term", so it persists between runs; reads return 5
        /// until a value has been set.
        /// </summary>
        public static float LoadingTipTerm
        {
            get
            {
                return PlayerPrefs.GetFloat("tip_Term", 5f);
            }
            set
            {
                // Save runs on every set, which writes the value to storage at once instead of
                // waiting for the player prefs to be flushed later.
                PlayerPrefs.SetFloat("tip_Term", value);
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// Open sets this to true and Close sets it back to false; Close reads it so that it only
        /// removes registrations Open actually made.
        /// </summary>
        public static bool IsOpened
        {
            get;
            private set;
        }
        /// <summary>
        /// Shared by the four currency buttons on the top bar: if the store scene is already
        /// current it only switches tabs in place, otherwise it opens the store on the requested
        /// tab.
        /// </summary>
        static void OnTopViewMenu(StoreScene.TYPE type)
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            if (SceneControl.IsCurrentScene(SceneControl.SCENE_TYPE.Store))
            {
                // Because IsCurrentScene has already confirmed the store scene, the cast is
                // expected to succeed; the null check covers the case where no scene instance
                // exists yet.
                StoreScene storeScene = (StoreScene)SceneControl.SceneInstance;
                if (storeScene != null)
                {
                    storeScene.SetItems(type);
                }
                return;
            }
            // The tab is recorded in StoreControl before OpenScene, so the new store scene can
            // read which tab to show when it starts.
            LoadingIndicator.Active(2009);
            StoreControl.SetStoreTabType(type);
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store, null, null, false);
        }
        /// <summary>
        /// Sets up the shared view layer; call it again after TopView is recreated, because button
        /// bindings are attached only to the TopView instance present at call time.
        /// </summary>
        public static void Open()
        {
            // Removes any earlier registrations first; without this, a repeated Open would add
            // every broadcast and popup listener a second time and each event would fire twice.
            ViewControl.Close();
            ViewControl.IsOpened = true;
            TopView instance = TopView.Instance;
            // With no TopView the button bindings are skipped, but the broadcast, popup and
            // display setup below still runs.
            if (instance != null)
            {
                // Opens the profile scene only when it is not already current, so pressing the
                // button on the profile screen just plays the click sound.
                instance.BindEvent<TopView.EventType>(TopView.EventType.Info, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    if (!SceneControl.IsCurrentScene(SceneControl.SCENE_TYPE.Profile))
                    {
                        LoadingIndicator.Active(2010);
                        SceneControl.OpenScene(SceneControl.SCENE_TYPE.Profile, null, null, false);
                    }
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Headphone, delegate(int evt, object go)
                {
                    ViewControl.OnTopViewMenu(StoreScene.TYPE.Headphone);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.RhythmPoint, delegate(int evt, object go)
                {
                    ViewControl.OnTopViewMenu(StoreScene.TYPE.RhythmPoint);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Diamond, delegate(int evt, object go)
                {
                    ViewControl.OnTopViewMenu(StoreScene.TYPE.Diamond);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Ruby, delegate(int evt, object go)
                {
                    ViewControl.OnTopViewMenu(StoreScene.TYPE.Ruby);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Mileage, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    PresenterFactory.Open(PresenterFactory.Type.Mileage, null, null);
                });
                // The expand button only plays a small click here; nothing else is bound to it in
                // this method.
                instance.BindEvent<TopView.EventType>(TopView.EventType.Expand, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                });
                // Always reloads the lobby and shows loading indicator 2011, even when the lobby
                // is already the current scene.
                instance.BindEvent<TopView.EventType>(TopView.EventType.Home, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    LoadingIndicator.Active(2011);
                    SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby, null, null, false);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Notice, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    // When no notice URL is configured the button plays its sound and does nothing
                    // else; otherwise the notice web view opens after a one-second wait with the
                    // loading indicator.
                    string webNoticeURL = NoticeControl.GetWebNoticeURL();
                    if (!string.IsNullOrEmpty(webNoticeURL))
                    {
                        ViewControl.OpenWebBrowser(webNoticeURL, WebView.WebViewType.Notice, 1f, true, null);
                    }
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Setting, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    PresenterFactory.Open(PresenterFactory.Type.GameSetting, null, null);
                });
                instance.BindEvent<TopView.EventType>(TopView.EventType.Help, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    // Opens help with selectCode 0 each time.
                    PresenterFactory.Open(PresenterFactory.Type.Help, new HelpPresenter.Param
                    {
                        selectCode = 0
                    }, null);
                });
                // The lambda captures the TopView instance from Open; SetExpandText reloads the
                // four labels, and UpdateHome gets true only while the lobby is the current scene.
                instance.BindEvent<TopView.EventType>(TopView.EventType.Select, delegate(int evt, object go)
                {
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    ViewControl.SetExpandText();
                    instance.UpdateHome(SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby);
                });
            }
            // Each user-data key maps to a handler that ignores its arguments and re-reads
            // UserControl, so a null payload is enough to trigger a refresh.
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.profile", new Action<object[]>(ViewControl.OnUpdateProfile));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.nickname", new Action<object[]>(ViewControl.OnUpdateNickname));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.level", new Action<object[]>(ViewControl.OnUpdateLevel));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.headphone", new Action<object[]>(ViewControl.OnUpdateHeadphone));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.remainingtime", new Action<object[]>(ViewControl.OnUpdateRemainingTime));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.rhythmpoint", new Action<object[]>(ViewControl.OnUpdateRhythmPoint));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.diamond", new Action<object[]>(ViewControl.OnUpdateDiamond));
            BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.ruby", new Action<object[]>(ViewControl.OnUpdateRuby));
            // Each integer lock channel forwards to a wrapper that calls OnScreenLocked with that
            // same channel number, so the broadcast bool becomes a set or clear of one bit.
            BroadcastTunnel<int, bool>.Add(7771, new Action<bool>(ViewControl.ScreenLock_Popup));
            BroadcastTunnel<int, bool>.Add(7772, new Action<bool>(ViewControl.ScreenLock_Fade));
            BroadcastTunnel<int, bool>.Add(7773, new Action<bool>(ViewControl.ScreenLock_LoadingIndicator));
            BroadcastTunnel<int, bool>.Add(7774, new Action<bool>(ViewControl.ScreenLock_Wait));
            BroadcastTunnel<int, bool>.Add(7775, new Action<bool>(ViewControl.ScreenLock_SceneControl));
            // Showing a popup hides the scene underneath and hiding it shows the scene again;
            // popup sound requests are turned into SoundFx calls by OnPopupSound.
            Popup.PopupShowListener += new Action(ViewControl.OnPopupShow);
            Popup.PopupHideListener += new Action(ViewControl.OnPopupHide);
            Popup.SoundPlayListener += new Action<Popup.SoundType>(ViewControl.OnPopupSound);
            _2DSystem.Resize(0, 0);
            // Caps rendering at 60 frames per second and passes 1136 by 640 to NGUIPosition.Setup.
            Application.targetFrameRate = 60;
            NGUIPosition.Setup(1136f, 640f);
            // Only one touch is handled at a time, so multi-finger input cannot press two UI
            // elements at once.
            Input.multiTouchEnabled = false;
            UICamera.EnableProcessTouch = true;
            UICamera.EnableProcessOthers = true;
        }
        /// <summary>
        /// Reverses the listener registrations made by Open; TopView button bindings are left as
        /// they are.
        /// </summary>
        public static void Close()
        {
            // Makes Close safe to call before Open and safe to call twice; only the first call
            // after an Open removes anything.
            if (ViewControl.IsOpened)
            {
                ViewControl.IsOpened = false;
                // Each Remove passes a delegate equal, by .NET delegate equality for static
                // methods, to the one Open added under that key.
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.profile", new Action<object[]>(ViewControl.OnUpdateProfile));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.nickname", new Action<object[]>(ViewControl.OnUpdateNickname));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.level", new Action<object[]>(ViewControl.OnUpdateLevel));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.headphone", new Action<object[]>(ViewControl.OnUpdateHeadphone));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.remainingtime", new Action<object[]>(ViewControl.OnUpdateRemainingTime));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.rhythmpoint", new Action<object[]>(ViewControl.OnUpdateRhythmPoint));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.diamond", new Action<object[]>(ViewControl.OnUpdateDiamond));
                BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.ruby", new Action<object[]>(ViewControl.OnUpdateRuby));
                BroadcastTunnel<int, bool>.Remove(7771, new Action<bool>(ViewControl.ScreenLock_Popup));
                BroadcastTunnel<int, bool>.Remove(7772, new Action<bool>(ViewControl.ScreenLock_Fade));
                BroadcastTunnel<int, bool>.Remove(7773, new Action<bool>(ViewControl.ScreenLock_LoadingIndicator));
                BroadcastTunnel<int, bool>.Remove(7774, new Action<bool>(ViewControl.ScreenLock_Wait));
                BroadcastTunnel<int, bool>.Remove(7775, new Action<bool>(ViewControl.ScreenLock_SceneControl));
                // Event removal with -= matches on the same static method, so these newly created
                // delegates detach the handlers Open attached.
                Popup.PopupShowListener -= new Action(ViewControl.OnPopupShow);
                Popup.PopupHideListener -= new Action(ViewControl.OnPopupHide);
                Popup.SoundPlayListener -= new Action<Popup.SoundType>(ViewControl.OnPopupSound);
            }
        }
        /// <summary>
        /// The five wrappers exist so that each lock channel has its own Action&lt;bool&gt;
        /// registered under its own key; each one passes its channel number on.
        /// </summary>
        static void ScreenLock_Popup(bool on)
        {
            ViewControl.OnScreenLocked(7771, on);
        }
        static void ScreenLock_Fade(bool on)
        {
            ViewControl.OnScreenLocked(7772, on);
        }
        static void ScreenLock_LoadingIndicator(bool on)
        {
            ViewControl.OnScreenLocked(7773, on);
        }
        static void ScreenLock_Wait(bool on)
        {
            ViewControl.OnScreenLocked(7774, on);
        }
        static void ScreenLock_SceneControl(bool on)
        {
            ViewControl.OnScreenLocked(7775, on);
        }
        /// <summary>
        /// Clears the scene-control lock bit through the 7775 channel, then shows the scene
        /// canvases and, if the scene declares a "topView" capability, starts the top bar effect.
        /// </summary>
        public static void ShowSceneLayout()
        {
            // The notification clears the bit only when Open has registered the 7775 listener;
            // without Open, ScreenLockFlags stays as it was.
            BroadcastTunnel<int, bool>.Notify(7775, false);
            if (SceneControl.SceneInstance != null)
            {
                Scene sceneInstance = SceneControl.SceneInstance;
                if (sceneInstance != null)
                {
                    SceneView sceneViewComponent = sceneInstance.SceneViewComponent;
                    // Uses UnityEngine.Object's bool conversion, which is false for null and for a
                    // destroyed component, so a torn-down scene view is skipped.
                    if (sceneViewComponent)
                    {
                        sceneViewComponent.ShowCanvases();
                    }
                }
                Dictionary<string, string> capabilities = SceneControl.SceneInstance.Capabilities;
                // Only the presence of the "topView" key counts here; its value is never read.
                if (capabilities != null && capabilities.ContainsKey("topView"))
                {
                    TopView.Instance.ActiveEffect();
                }
            }
        }
        /// <summary>
        /// Mirror of ShowSceneLayout: sets the scene-control lock bit, hides the scene canvases and
        /// stops the top bar effect.
        /// </summary>
        public static void HideSceneLayout()
        {
            BroadcastTunnel<int, bool>.Notify(7775, true);
            if (SceneControl.SceneInstance != null)
            {
                Scene sceneInstance = SceneControl.SceneInstance;
                if (sceneInstance != null)
                {
                    SceneView sceneViewComponent = sceneInstance.SceneViewComponent;
                    if (sceneViewComponent)
                    {
                        sceneViewComponent.HideCanvases();
                    }
                }
                Dictionary<string, string> capabilities = SceneControl.SceneInstance.Capabilities;
                if (capabilities != null && capabilities.ContainsKey("topView"))
                {
                    TopView.Instance.InactiveEffect();
                }
            }
        }
        /// <summary>
        /// True while at least one lock channel is on; for example, flags 0b00101 (popup and
        /// loading indicator) report locked until both bits are cleared.
        /// </summary>
        public static bool IsScreenLocked
        {
            get
            {
                return 0u != ViewControl.ScreenLockFlags;
            }
        }
        /// <summary>
        /// Turns a lock channel into its bit: 7771 to 1, 7772 to 2, 7773 to 4, 7774 to 8 and 7775
        /// to 16, then ORs it in when on or masks it out when off.
        /// </summary>
        public static void OnScreenLocked(int evt, bool on)
        {
            uint num = 0u;
            switch (evt)
            {
                case 7771:
                    num = 1u;
                    break;
                case 7772:
                    num = 2u;
                    break;
                case 7773:
                    num = 4u;
                    break;
                case 7774:
                    num = 8u;
                    break;
                case 7775:
                    num = 16u;
                    break;
            }
            if (on)
            {
                // Setting the same bit twice has no extra effect, and one off call clears it; the
                // channels are booleans, not counters.
                ViewControl.ScreenLockFlags |= num;
                return;
            }
            // Clears only this channel's bit: with flags 3 (popup and fade), turning fade off
            // gives 3 & ~2 = 1, so the screen stays locked by the popup.
            ViewControl.ScreenLockFlags &= ~num;
        }
        /// <summary>
        /// Registered in Open for Popup.PopupShowListener; hides the current scene while a popup is
        /// shown.
        /// </summary>
        static void OnPopupShow()
        {
            SceneControl.HideScene();
        }
        /// <summary>
        /// Registered in Open for Popup.PopupHideListener; shows the current scene again.
        /// </summary>
        static void OnPopupHide()
        {
            SceneControl.ShowScene();
        }
        /// <summary>
        /// Maps each popup sound type to a sound asset and plays it; a type not listed here plays
        /// nothing.
        /// </summary>
        static void OnPopupSound(Popup.SoundType type)
        {
            switch (type)
            {
                // Close and Cancel both play the cancel button sound.
                case Popup.SoundType.Close:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                    break;
                case Popup.SoundType.Cancel:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                    break;
                case Popup.SoundType.Select:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    break;
                case Popup.SoundType.Small:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    break;
                case Popup.SoundType.Equip:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);
                    break;
                case Popup.SoundType.ReceiveWind:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_RECIVEWIND);
                    break;
                case Popup.SoundType.ReceiveCard:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_CARD_SLIDE);
                    break;
                case Popup.SoundType.OpenNormalCard:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_CARD_OPEN);
                    break;
                case Popup.SoundType.OpenPremiumCard:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BOX_OPEN);
                    break;
                case Popup.SoundType.CardJackpot:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_CHANGE_CARD);
                    break;
                case Popup.SoundType.CardTurnA:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_GET_A_CARD);
                    break;
                case Popup.SoundType.CardTurnS:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_GET_S_CARD);
                    break;
                case Popup.SoundType.CardTurnR:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_GET_R_CARD);
                    break;
                // The ten combine steps map one-to-one onto power-up sounds 1 to 10, and the final
                // result gets its own sound.
                case Popup.SoundType.CardLevelupCombine1:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_1_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine2:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_2_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine3:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_3_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine4:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_4_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine5:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_5_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine6:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_6_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine7:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_7_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine8:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_8_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine9:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_9_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupCombine10:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_10_CARD_INVENTORY);
                    break;
                case Popup.SoundType.CardLevelupResult:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_POWER_UP_G_CARD_INVENTORY);
                    break;
                case Popup.SoundType.Reward:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_GIFT);
                    break;
                case Popup.SoundType.UserLevelup:
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_USER_LEVELUP);
                    break;
            }
        }
        /// <summary>
        /// The broadcast arguments are ignored; the profile image path is read fresh from
        /// UserControl, and nothing happens when no TopView exists.
        /// </summary>
        static void OnUpdateProfile(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                instance.UpdateProfile(UserControl.ProfileImagePath);
            }
        }
        static void OnUpdateNickname(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                instance.UpdateNickname(UserControl.Nickname);
            }
        }
        static void OnUpdateLevel(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // Star type, level and title are always sent together, followed by the experience
                // bar, which is redrawn with a localized label.
                instance.UpdateLevel(UserControl.StarType, UserControl.Level, UserControl.Title);
                instance.UpdateExp(UserControl.Exp, UserControl.ExpMax, UserControl.IsMaxLevel, LocaleControl.GetString(30300018L));
            }
        }
        static void OnUpdateHeadphone(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // The last argument is true only below the maximum, for example 3 of 5 headphones
                // gives true and 5 of 5 gives false; the displayed count is limited by
                // HeadphoneDisplayMaxCount.
                instance.UpdateHeadphone(UserControl.Headphone, ViewControl.HeadphoneDisplayMaxCount, UserControl.Headphone < UserControl.MaxHeadphone);
            }
        }
        static void OnUpdateRemainingTime(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // Sends the same below-maximum flag as the headphone handler along with the
                // remaining time.
                instance.UpdateRemainingTime(UserControl.HeadphoneRemainingTime, UserControl.Headphone < UserControl.MaxHeadphone);
            }
        }
        static void OnUpdateRhythmPoint(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // The rhythm point total is sent with RhythmPointDisplayMaxCount as its display
                // limit.
                instance.UpdateRhythmPoint(UserControl.RhythmPoint, ViewControl.RhythmPointDisplayMaxCount);
            }
        }
        static void OnUpdateDiamond(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // The diamond total is sent with DiamondDisplayMaxCount as its display limit.
                instance.UpdateDiamond(UserControl.Diamond, ViewControl.DiamondDisplayMaxCount);
            }
        }
        static void OnUpdateRuby(object[] args)
        {
            TopView instance = TopView.Instance;
            if (instance != null)
            {
                // The ruby total is sent with RubyDisplayMaxCount as its display limit.
                instance.UpdateRuby(UserControl.Ruby, ViewControl.RubyDisplayMaxCount);
            }
        }
        /// <summary>
        /// Reloads the four expand-menu labels from locale codes 30000009 to 30000012 in the
        /// current language and passes them to TopView.Initialize; unlike the update handlers, it
        /// does not check for a missing TopView.
        /// </summary>
        static void SetExpandText()
        {
            TopView instance = TopView.Instance;
            string @string = LocaleControl.GetString(30000009L);
            string string2 = LocaleControl.GetString(30000010L);
            string string3 = LocaleControl.GetString(30000011L);
            string string4 = LocaleControl.GetString(30000012L);
            instance.Initialize(@string, string2, string3, string4);
        }
        /// <summary>
        /// Intended after a language change: reloads the expand-menu labels, then sends a null
        /// level notification so OnUpdateLevel redraws the level, title and experience label, if
        /// Open has registered it.
        /// </summary>
        public static void RefreshTopViewText()
        {
            ViewControl.SetExpandText();
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.level", null);
        }
        /// <summary>
        /// Chooses the web view root for the type, optionally shows the loading indicator, waits
        /// delay seconds, then shows the page; onHide runs when the web view reports it has been
        /// hidden.
        /// </summary>
        public static void OpenWebBrowser(string url, WebView.WebViewType type = WebView.WebViewType.Basic, float delay = 1f, bool useIndicator = true, Action onHide = null)
        {
            ViewControl.SetWebViewRoot(type);
            if (useIndicator)
            {
                // The indicator is cleared inside the Wait callback, so it stays on screen for the
                // whole delay before the page is shown.
                LoadingIndicator.Active(10);
            }
            Wait.Active(delay, true, delegate(Wait.Data _)
            {
                if (useIndicator)
                {
                    LoadingIndicator.Complete();
                }
                // The URL is normalized only after the wait, and the captured parameter is
                // overwritten with the normalized value.
                url = CheckUri.ToURI(url);
                WebviewManager.Show(url, delegate
                {
                    if (onHide != null)
                    {
                        onHide();
                    }
                });
            });
        }
        /// <summary>
        /// Only Basic uses the basic web view; every other type, including Notice, uses the notice
        /// web view.
        /// </summary>
        public static void SetWebViewRoot(WebView.WebViewType type)
        {
            WebviewManager.SetRoot((type == WebView.WebViewType.Basic) ? WebView.Instance.basicWebView : WebView.Instance.noticeWebView);
        }
        /// <summary>
        /// Explains why an Android permission is needed; only WRITE_EXTERNAL_STORAGE (code 6085)
        /// and READ_PHONE_STATE (code 6086) get text, so for other types the title, message and
        /// button stay unset.
        /// </summary>
        public static void PermissionUpdatePopup(PermissionsManager.AndroidPermission permissionType, Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            if (permissionType == PermissionsManager.AndroidPermission.WRITE_EXTERNAL_STORAGE)
            {
                param.title = LocaleControl.GetString(6085L, LocaleType.Title, 0);
                param.message = LocaleControl.GetString(6085L, LocaleType.Message, 0);
                param.btnOkText = LocaleControl.GetString(6085L, LocaleType.Button, 0);
            }
            else if (permissionType == PermissionsManager.AndroidPermission.READ_PHONE_STATE)
            {
                param.title = LocaleControl.GetString(6086L, LocaleType.Title, 0);
                param.message = LocaleControl.GetString(6086L, LocaleType.Message, 0);
                param.btnOkText = LocaleControl.GetString(6086L, LocaleType.Button, 0);
            }
            // foremost is set and the loading indicator is completed before the popup opens, so no
            // spinner stays active underneath this system message.
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Asks the user to confirm a resource download of fileSize; the size is formatted with two
        /// decimals, for example 12.3456 becomes "12.35", and inserted into the locale message at
        /// {0}.
        /// </summary>
        public static void NoticeResourceSize(float fileSize, Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            string arg = string.Format("{0:f2}", fileSize);
            param.title = LocaleControl.GetString(6098L, LocaleType.Title, 0);
            param.message = string.Format(LocaleControl.GetString(6098L, LocaleType.Message, 0), arg);
            param.btnOkText = LocaleControl.GetString(6098L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(6098L, LocaleType.Button, 1);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_2Btn", param, callback, null);
        }
        /// <summary>
        /// Update-required popup: whatever button is pressed, it tries to open the store page for
        /// the current device and then quits the application.
        /// </summary>
        public static void OpenClientUpdatedPopup()
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(17L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(17L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(17L, LocaleType.Button, 0);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                try
                {
                    string text = string.Empty;
                    // Only IOS and ANDROID open a URL; on any other target device the popup goes
                    // straight to Quit.
                    switch (VersionControl.TargetDevice)
                    {
                        case Device.IOS:
                        {
                            text = ConfigControl.GetSafe(string.Empty, GameConfig.MARKET_IOS);
                            long code;
                            // A numeric config value is a URLsControl code, so "1234" becomes that
                            // entry's Url when found; any other value is used as the URL itself.
                            if (long.TryParse(text, out code))
                            {
                                URLsControl.Data data = URLsControl.Find(code);
                                if (data != null)
                                {
                                    text = data.Url;
                                }
                            }
                            text = CheckUri.ToURI(text);
                            // An exception anywhere in the URL lookup or OpenURL is swallowed, so
                            // the Quit below always runs.
                            Application.OpenURL(text);
                            break;
                        }
                        case Device.ANDROID:
                        {
                            text = ConfigControl.GetSafe(string.Empty, GameConfig.MARKET_ANDROID);
                            long code;
                            if (long.TryParse(text, out code))
                            {
                                URLsControl.Data data2 = URLsControl.Find(code);
                                if (data2 != null)
                                {
                                    text = data2.Url;
                                }
                            }
                            text = CheckUri.ToURI(text);
                            Application.OpenURL(text);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                SystemControl.Quit();
            }, null);
        }
        /// <summary>
        /// Asset update notice with one button; the caller's callback decides what happens next.
        /// </summary>
        public static void OpenAssetUpdatePopup(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(18L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(18L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(18L, LocaleType.Button, 0);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Uses locale code 0 for all its texts and neither sets foremost nor completes the loading
        /// indicator, unlike the network error popups.
        /// </summary>
        public static void OpenDownloadByDataWarningPopup_WithSetupWifi(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(0L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(0L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(0L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(0L, LocaleType.Button, 1);
            Popup.Open("Popup_Exception_2Btn", param, callback, null);
        }
        /// <summary>
        /// Formats the size with at most one decimal: 2.46 becomes "2.5" and 3.0 becomes "3"; the
        /// result fills {0} in the locale message.
        /// </summary>
        public static void OpenNotEnoughDiskSize(float fileSize, Popup.OnResultCallback callback)
        {
            string arg = string.Format("{0:0.#}", fileSize);
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(25L, LocaleType.Title, 0);
            param.message = string.Format(LocaleControl.GetString(25L, LocaleType.Message, 0), arg);
            param.btnOkText = LocaleControl.GetString(25L, LocaleType.Button, 0);
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// One-button notice after a failed download; the callback decides whether to retry.
        /// </summary>
        public static void OpenDownloadFailedPopup(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(19L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(19L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(19L, LocaleType.Button, 0);
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Two-button HTTP error popup; the second message line shows the status, for example
        /// "(HTTP STATUS:404)".
        /// </summary>
        public static void OpenHttpErrorPopup(string status, Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(20L, LocaleType.Title, 0);
            // The assignment inside the array also sets param.message to the first line, so both
            // message fields carry the locale text.
            param.messages = new string[]
            {
                param.message = LocaleControl.GetString(20L, LocaleType.Message, 0),
                string.Format("(HTTP STATUS:{0})", status)
            };
            param.btnOkText = LocaleControl.GetString(20L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(20L, LocaleType.Button, 1);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_2Btn", param, callback, null);
        }
        /// <summary>
        /// If VersionControl says no date of birth has been recorded yet, the DateOfBirth presenter
        /// opens and callback runs when it closes, whatever its result; otherwise callback runs at
        /// once.
        /// </summary>
        public static void OpenDateOfBirthPopup(Action callback)
        {
            if (!VersionControl.IsDateOfBirth)
            {
                PresenterFactory.Open(PresenterFactory.Type.DateOfBirth, null, delegate(IPresenter.Result result)
                {
                    callback();
                });
                return;
            }
            callback();
        }
        /// <summary>
        /// Retryable network error with two buttons; the second message line is the code alone, or
        /// the code and comment on two lines, for example 503 and "timeout" give "503\ntimeout".
        /// </summary>
        public static void OpenNetworkFailedPopup(int code, Popup.OnResultCallback callback, string comment = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6019L, LocaleType.Title, 0);
            param.messages = new string[]
            {
                LocaleControl.GetString(6019L, LocaleType.Message, 0),
                (!string.IsNullOrEmpty(comment)) ? string.Format("{0}\n{1}", code, comment) : code.ToString()
            };
            param.btnOkText = LocaleControl.GetString(6019L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(6019L, LocaleType.Button, 1);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_2Btn", param, callback, null);
        }
        /// <summary>
        /// One-button version of the HTTP error using locale code 6020; no cancel button is
        /// offered.
        /// </summary>
        public static void OpenHttpIrreducibleErrorPopup(string status, Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6020L, LocaleType.Title, 0);
            param.messages = new string[]
            {
                LocaleControl.GetString(6020L, LocaleType.Message, 0),
                string.Format("(HTTP STATUS:{0})", status)
            };
            param.btnOkText = LocaleControl.GetString(6020L, LocaleType.Button, 0);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// One-button network error that, after opening the popup, also logs the last network
        /// handler and records a "ServerError" custom exception to Crashlytics with the code, for
        /// example "code:503".
        /// </summary>
        public static void OpenNetworkIrreducibleFailedPopup(int code, Popup.OnResultCallback callback, string comment = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.foremost = true;
            param.title = LocaleControl.GetString(6020L, LocaleType.Title, 0);
            param.messages = new string[]
            {
                LocaleControl.GetString(6020L, LocaleType.Message, 0),
                (!string.IsNullOrEmpty(comment)) ? string.Format("{0}\n{1}", code, comment) : code.ToString()
            };
            param.btnOkText = LocaleControl.GetString(6020L, LocaleType.Button, 0);
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
            Crashlytics.Log(NetworkHandler.lastInstance);
            // The stack trace is captured here, so it points at this popup call rather than at the
            // original failure.
            Crashlytics.RecordCustomException("ServerError", "code:" + code, StackTraceUtility.ExtractStackTrace());
        }
        /// <summary>
        /// Two-button popup for missing connectivity; it does not complete the loading indicator.
        /// </summary>
        public static void OpenNetworkNotConnectedPopup(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(22L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(22L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(22L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(22L, LocaleType.Button, 1);
            param.foremost = true;
            Popup.Open("Popup_Exception_2Btn", param, callback, null);
        }
        /// <summary>
        /// Opens the Exit presenter; its result handler is empty, so what happens after the choice
        /// is left to the presenter.
        /// </summary>
        public static void OpenExitPopup()
        {
            PresenterFactory.Open(PresenterFactory.Type.Exit, null, delegate(IPresenter.Result result)
            {
            });
        }
        /// <summary>
        /// One-button popup shown when the same account logs in elsewhere; the callback handles
        /// what follows.
        /// </summary>
        public static void OpenDuplicateLoginPopup(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6021L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6021L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6021L, LocaleType.Button, 0);
            param.foremost = true;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Ruby shortage popup with the cancel button turned off; callback, when given, always
        /// receives true, whichever button closed it.
        /// </summary>
        public static void OpenShortageRubyPopup(Action<bool> callback = null)
        {
            MoneyPopup.Param param = new MoneyPopup.Param();
            param.title = LocaleControl.GetString(1002L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(1002L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(1002L, LocaleType.Button, 0);
            param.useBtnCancel = false;
            param.type = MoneyPopup.TYPE.Ruby;
            Popup.Open("Popup_Money_2Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }, null);
        }
        /// <summary>
        /// Diamond shortage popup; callback receives btn.isOk, so true for the OK button and false
        /// for cancel.
        /// </summary>
        public static void OpenShortageDiamondPopup(Action<bool> callback = null)
        {
            MoneyPopup.Param param = new MoneyPopup.Param();
            param.title = LocaleControl.GetString(1001L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(1001L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(1001L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(1001L, LocaleType.Button, 1);
            param.type = MoneyPopup.TYPE.Diamond;
            Popup.Open("Popup_Money_2Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            }, null);
        }
        /// <summary>
        /// One-button maintenance notice; the loading indicator is completed but foremost is not
        /// set.
        /// </summary>
        public static void OpenServerMaintenancePopup(Popup.OnResultCallback callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6064L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6064L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6064L, LocaleType.Button, 0);
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Puts the user's account code, or a localized placeholder text when the code is null or
        /// empty, into the refund message in place of "XXXUSERCODEXXX".
        /// </summary>
        public static void OpenRefundPopup(Popup.OnResultCallback callback)
        {
            string text = string.Empty;
            if (string.IsNullOrEmpty(LoginControl.AccountCode))
            {
                text = LocaleControl.GetString(30800003L);
            }
            else
            {
                text = LoginControl.AccountCode;
            }
            string @string = LocaleControl.GetString(30800002L);
            // Replace changes every occurrence of the token and leaves the text unchanged if the
            // token is absent.
            @string = @string.Replace("XXXUSERCODEXXX", text);
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(30800001L);
            param.message = @string;
            param.btnOkText = LocaleControl.GetString(30800004L);
            LoadingIndicator.Complete();
            Popup.Open("Popup_Exception_1Btn", param, callback, null);
        }
        /// <summary>
        /// Rhythm point shortage popup; callback receives btn.isOk.
        /// </summary>
        public static void OpenShortageRhythmPointPopup(Action<bool> callback = null)
        {
            MoneyPopup.Param param = new MoneyPopup.Param();
            param.title = LocaleControl.GetString(1003L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(1003L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(1003L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(1003L, LocaleType.Button, 1);
            param.type = MoneyPopup.TYPE.RhythmPoint;
            Popup.Open("Popup_Money_2Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            }, null);
        }
        /// <summary>
        /// Headphone shortage popup; unlike the other shortage popups, it also sets an icon from
        /// the same locale code, and callback receives btn.isOk.
        /// </summary>
        public static void OpenShortageHeadphonePopup(Action<bool> callback = null)
        {
            MoneyPopup.Param param = new MoneyPopup.Param();
            param.icon = LocaleControl.GetString(1000L, LocaleType.Icon, 0);
            param.title = LocaleControl.GetString(1000L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(1000L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(1000L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(1000L, LocaleType.Button, 1);
            param.type = MoneyPopup.TYPE.Headphone;
            Popup.Open("Popup_Money_2Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            }, null);
        }
        /// <summary>
        /// Shown when Android permission requests will not be asked again; callback receives
        /// btn.isOk from a two-button notice.
        /// </summary>
        public static void OpenAndroidPermissionDontAskAgainPopup(Action<bool> callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6201L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6201L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6201L, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(6201L, LocaleType.Button, 1);
            Popup.Open("Popup_Notice_2Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            }, null);
        }
        /// <summary>
        /// Maps an in-app purchase result to a popup; most results become a one-button notice with
        /// a locale code from 6003 to 6018, while network and invalid-purchase failures get popups
        /// that show responseCode.
        /// </summary>
        public static void OpenInAppPurchaseResultPopup(StoreControl.IAP_RESULT ret, int responseCode, Action callback, string productName = null)
        {
            switch (ret)
            {
                case StoreControl.IAP_RESULT.Cancel:
                    ViewControl.OpenNotice1BtnPopup(6003, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.AlreadyReceived:
                    ViewControl.OpenNotice1BtnPopup(6004, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.ExceededNumberOfPurchases:
                    ViewControl.OpenNotice1BtnPopup(6005, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.NetworkExcept:
                    ViewControl.OpenInAppPurchasePopup_NetworkExcept(responseCode, callback);
                    return;
                case StoreControl.IAP_RESULT.InvalidPurchaseExcept:
                    ViewControl.OpenInAppPurchasePopup_InvalidPurchaseExcept(responseCode, callback);
                    return;
                case StoreControl.IAP_RESULT.IapUnavailableExcept:
                    ViewControl.OpenNotice1BtnPopup(6008, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapStoreFailedExcept:
                    ViewControl.OpenNotice1BtnPopup(6009, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_BadJson:
                    ViewControl.OpenNotice1BtnPopup(6010, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_BadData:
                    ViewControl.OpenNotice1BtnPopup(6011, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceipt:
                    ViewControl.OpenNotice1BtnPopup(6012, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_InvalidSharedSecretKey:
                    ViewControl.OpenNotice1BtnPopup(6013, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceiveServer:
                    ViewControl.OpenNotice1BtnPopup(6014, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapAppleExcept_Subscription:
                    ViewControl.OpenNotice1BtnPopup(6015, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.IapGoogleExcept_GoogleIabV3AlreadyOwned:
                    ViewControl.OpenNotice1BtnPopup(6016, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.NotImplementedExcept:
                    ViewControl.OpenNotice1BtnPopup(6017, callback, new object[0]);
                    return;
                case StoreControl.IAP_RESULT.ApiNotImplementedExcept:
                    ViewControl.OpenNotice1BtnPopup(6018, callback, new object[0]);
                    return;
                // Any result not listed, including success if the enum has one, falls back to the
                // store-failed text 6009.
                default:
                    ViewControl.OpenNotice1BtnPopup(6009, callback, new object[0]);
                    return;
            }
        }
        /// <summary>
        /// Shows responseCode under the message; closing the popup calls SystemControl.Reset rather
        /// than returning to the caller.
        /// </summary>
        public static void OpenInAppPurchasePopup_NetworkExcept(int responseCode, Action callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6006L, LocaleType.Title, 0);
            param.messages = new string[]
            {
                LocaleControl.GetString(6006L, LocaleType.Message, 0),
                responseCode.ToString()
            };
            param.btnOkText = LocaleControl.GetString(6006L, LocaleType.Button, 0);
            Popup.Open("Popup_Exception_1Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                SystemControl.Reset();
            }, null);
        }
        /// <summary>
        /// Same layout as the network case using locale code 6007; closing it also calls
        /// SystemControl.Reset.
        /// </summary>
        public static void OpenInAppPurchasePopup_InvalidPurchaseExcept(int responseCode, Action callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6007L, LocaleType.Title, 0);
            param.messages = new string[]
            {
                LocaleControl.GetString(6007L, LocaleType.Message, 0),
                responseCode.ToString()
            };
            param.btnOkText = LocaleControl.GetString(6007L, LocaleType.Button, 0);
            Popup.Open("Popup_Exception_1Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                SystemControl.Reset();
            }, null);
        }
        /// <summary>
        /// Inventory-full popup; callback, if given, runs on any button.
        /// </summary>
        public static void OpenInventoryShortagePopup(Action callback = null)
        {
            InventoryShortagePopup.Param param = new InventoryShortagePopup.Param();
            param.title = LocaleControl.GetString(5006L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(5006L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(5006L, LocaleType.Button, 0);
            Popup.Open("Popup_Inventory_Shortage", param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// General one-button notice whose texts all come from the given locale code; callback, if
        /// given, runs on any button.
        /// </summary>
        public static void OpenNotice1BtnPopup(int code, Action callback = null, params object[] args)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString((long)code, LocaleType.Title, 0);
            // args fill the placeholders of the message; if the locale text has a placeholder such
            // as {0} and no matching argument is passed, string.Format throws FormatException.
            param.message = string.Format(LocaleControl.GetString((long)code, LocaleType.Message, 0), args);
            param.btnOkText = LocaleControl.GetString((long)code, LocaleType.Button, 0);
            Popup.Open("Popup_Notice_1Btn", param, delegate(Popup popup, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// Shows purchase rewards: with a null list only callback runs; otherwise the provided
        /// rewards replace whatever ProvideControl held and a provide popup opens under the "all"
        /// key.
        /// </summary>
        public static void PlayPurchaseDonePopup(List<RecentProvide> provideList, Action callback, bool isInOrder)
        {
            if (provideList != null)
            {
                // Clear comes before AddRewards, so rewards left from an earlier provide do not
                // appear in this popup.
                ProvideControl.Clear();
                ProvideControl.AddRewards(provideList, "all");
                // The in-order path queues the list itself as parameters; the general path adds
                // one ViewType.All parameter and opens with PopupOpenType.General.
                if (isInOrder)
                {
                    ProvidePresenter.AddParamInOrder(provideList, false, true);
                    ProvidePresenter.Open(delegate
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }, "all", ProvidePresenter.PopupOpenType.InOrder);
                    return;
                }
                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, true, false);
                ProvidePresenter.Open(delegate
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }, "all", ProvidePresenter.PopupOpenType.General);
                return;
            }
            else if (callback != null)
            {
                // With no rewards to show, the callback still runs at once, so callers can
                // continue along the same path.
                callback();
            }
        }
        /// <summary>
        /// Returns the opened Popup so the caller can keep a handle to it; title and button use the
        /// LanguageBuiltInType overload, while the message is the caller's text unchanged.
        /// </summary>
        public static Popup OpenStoreDetailPopup(string text, Action callback)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6047L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = text;
            param.btnOkText = LocaleControl.GetString(6047L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            return Popup.Open("Popup_Store_Detail", param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// One-button notice for code 6057 using the LanguageBuiltInType overload; returns the
        /// Popup and runs callback, if any, on close.
        /// </summary>
        public static Popup OpenWrongAccountPopup(Action callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6057L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6057L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6057L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            return Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// When showCancelButton is true a two-button prefab with a cancel label is used; otherwise
        /// the one-button prefab, and callback then sees only the OK result.
        /// </summary>
        public static Popup OpenIapRecoveryFaieldPopup(Action<bool> callback, bool showCancelButton)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6056L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6056L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6056L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            string path = string.Empty;
            if (showCancelButton)
            {
                path = "Popup_Notice_2Btn";
                param.btnCancelText = LocaleControl.GetString(6056L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
            }
            else
            {
                path = "Popup_Notice_1Btn";
            }
            return Popup.Open(path, param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            }, null);
        }
        /// <summary>
        /// One-button notice for code 6068 using the LanguageBuiltInType overload; returns the
        /// Popup.
        /// </summary>
        public static Popup OpenNotExistAccountPopup(Action callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6068L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6068L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6068L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            return Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// One-button notice for code 6076 using the LanguageBuiltInType overload; returns the
        /// Popup.
        /// </summary>
        public static Popup OpenAdErrorPopup(Action callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6076L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6076L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6076L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            return Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result btn)
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        /// <summary>
        /// Logs the error as a warning, then shows it in the debug popup with the build serial and
        /// operating system placed in front of the message.
        /// </summary>
        public static void OpenDebugPopup(string header, string message, string stackTrace, Popup.OnResultCallback callback)
        {
            DebugX.LogWarning("DEBUG_ERROR:\nheader:\n{0}\nmessage:\n{1}\nstackTrace:{2}\n", new object[]
            {
                header,
                message,
                stackTrace
            });
            DebugPopup.Param param = new DebugPopup.Param();
            param.title = "DEBUG ERROR";
            param.header = header;
            // For example, serial 42 on "Android OS 9" with message "boom" gives "#42 Android OS
            // 9\nboom".
            param.message = string.Concat(new object[]
            {
                "#",
                BuildInfo.Serial,
                " ",
                SystemInfo.operatingSystem,
                "\n",
                message
            });
            param.stackTrace = stackTrace;
            LoadingIndicator.Complete();
            Popup.Open("Popup_Debug", param, callback, null);
        }
        /// <summary>
        /// One-button notice for too many login attempts; pressing its button quits the
        /// application.
        /// </summary>
        public static void OpenTryLoginTooMuch(Action callback = null)
        {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6119L, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6119L, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6119L, LocaleType.Button, 0);
            Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result btn)
            {
                SystemControl.Quit();
            }, null);
        }
        /// <summary>
        /// Localized label for a back action, locale code 20404018.
        /// </summary>
        public static string GetBackText()
        {
            return LocaleControl.GetString(20404018L);
        }
        /// <summary>
        /// Returns tips in shuffled order without repeats until all have been shown; for example,
        /// with count 3 and shuffle [2,0,1], calls return codes 31700003, 31700001, 31700002, and
        /// the fourth call reshuffles.
        /// </summary>
        public static string GetLoadingTip()
        {
            // Reshuffles when no shuffle exists yet, when LoadingTipCount has changed, or when
            // every tip in the current order has been used.
            if (ViewControl.LoadingTipSuffle == null || ViewControl.LoadingTipCount != ViewControl.LoadingTipSuffle.Length || ViewControl.LoadingTipIndex >= ViewControl.LoadingTipSuffle.Length)
            {
                ViewControl.LoadingTipSuffle = ViewControl.GenerateLoadingTip(ViewControl.LoadingTipCount);
                ViewControl.LoadingTipIndex = 0;
            }
            if (ViewControl.LoadingTipSuffle != null && 0 < ViewControl.LoadingTipSuffle.Length)
            {
                // The index moves forward after the read, so the value it reaches after the last
                // tip triggers the reshuffle on the next call.
                int num = ViewControl.LoadingTipSuffle[ViewControl.LoadingTipIndex++];
                return LocaleControl.GetString((long)(31700001 + num));
            }
            // Reached when LoadingTipCount is 0 or negative; the empty array then fails the index
            // check on every call, so each call regenerates it and returns an empty string.
            return string.Empty;
        }
        /// <summary>
        /// Builds 0 to count-1 and shuffles it; a count of 0 or less gives an empty array.
        /// </summary>
        static int[] GenerateLoadingTip(int count)
        {
            if (0 >= count)
            {
                return new int[0];
            }
            int[] array = new int[count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = i;
            }
            // Fisher–Yates shuffle: Random.Range with int arguments excludes its upper bound, so
            // position j swaps with a random index from j to the end, which gives each order equal
            // chance.
            for (int j = 0; j < array.Length; j++)
            {
                int num = UnityEngine.Random.Range(j, array.Length);
                int num2 = array[j];
                array[j] = array[num];
                array[num] = num2;
            }
            return array;
        }
        /// <summary>
        /// Fills product view data; a null product yields an empty Param rather than null, and with
        /// isName false the name is an empty string.
        /// </summary>
        public static ProductView.Param GetProductParam(Product product, WWWFile.DownloadPath rewardPath, bool isName = true)
        {
            ProductView.Param param = new ProductView.Param();
            if (product != null)
            {
                param.itemType = product.ItemType;
                param.productName = ((isName) ? product.ItemName : string.Empty);
                param.quantity = product.Quantity;
                param.iconPath = rewardPath;
                // Profile image, artist name and theme name are copied only when the product
                // carries profile data; otherwise those fields stay at their defaults.
                if (product.ProfileData != null)
                {
                    param.profilePath = product.ProfileData.IconImagePath;
                    param.artistName = product.ProfileData.artistData.Name;
                    param.themeName = product.ProfileData.ThemeData.Name;
                }
            }
            return param;
        }
        /// <summary>
        /// Builds small-card data from static card data: level is fixed at 0 and cover is off;
        /// returns null for null data.
        /// </summary>
        public static CardSmallView.Param GetCardSmallParam(CardDataWrapper.Data data, CardGrade grade, bool useGrade = true)
        {
            if (data != null)
            {
                CardSmallView.Param param = new CardSmallView.Param();
                param.photoPath = data.SmallImagePath;
                // With useGrade false no grade frame path is set, though the grade value is still
                // stored.
                param.gradePath = ((!useGrade) ? null : data.ThemeTypeSmallData.GetImagePath(grade));
                param.useGrade = useGrade;
                param.grade = grade;
                param.level = 0;
                param.isPrism = (data.Type == CardType.Prism);
                param.isCover = false;
                if (data.BadgeData != null)
                {
                    param.signPath = data.BadgeData.BadgeImageSmallPath;
                    param.badgeServerDataUse = data.BadgeData.ServerDataUse;
                    param.badge = data.BadgeCode;
                }
                if (data.PrismData != null)
                {
                    param.prismPath = data.PrismData.PrismImageSmallPath;
                    param.prismServerDataUse = data.PrismData.ServerDataUse;
                    param.prism = data.PrismCode;
                }
                // Sprites are always looked up; when no badge or prism data exists, param.badge
                // and param.prism still hold their default values and are used for the lookup as
                // they are.
                param.badgeSprite = CardSprites.Instance.GetSmallBadgeSprite(param.badge);
                param.prismSprite = CardSprites.Instance.GetSmallPrismSprite(param.prism);
                return param;
            }
            return null;
        }
        /// <summary>
        /// Small-card data for an owned card: grade, level and prism flag come from the card, and
        /// grade is always shown; returns null for a null card.
        /// </summary>
        public static CardSmallView.Param GetCardSmallParam(Card card, bool isCover = false)
        {
            if (card != null)
            {
                CardSmallView.Param param = new CardSmallView.Param();
                param.photoPath = card.Data.SmallImagePath;
                param.gradePath = card.Data.ThemeTypeSmallData.GetImagePath(card.Grade);
                param.useGrade = true;
                param.grade = card.Grade;
                param.level = card.Level;
                param.isPrism = card.IsPrism;
                param.isCover = isCover;
                if (card.Data.BadgeData != null)
                {
                    // The badge image path is taken from the card object itself, while the other
                    // badge fields come from its static data.
                    param.signPath = card.BadgeImageSmallPath;
                    param.badgeServerDataUse = card.Data.BadgeData.ServerDataUse;
                    param.badge = card.Data.BadgeCode;
                }
                if (card.Data.PrismData != null)
                {
                    param.prismPath = card.Data.PrismData.PrismImageSmallPath;
                    param.prismServerDataUse = card.Data.PrismData.ServerDataUse;
                    param.prism = card.Data.PrismCode;
                }
                param.badgeSprite = CardSprites.Instance.GetSmallBadgeSprite(param.badge);
                param.prismSprite = CardSprites.Instance.GetSmallPrismSprite(param.prism);
                return param;
            }
            return null;
        }
        /// <summary>
        /// Large-card data for an owned card, adding artist name images and the maximum level;
        /// returns null for a null card.
        /// </summary>
        public static CardLargeView.Param GetCardLargeParam(Card card, bool isAnimation = true)
        {
            if (card != null)
            {
                CardLargeView.Param param = new CardLargeView.Param();
                param.photoPath = card.Data.LargeImagePath;
                param.gradePath = card.Data.ThemeTypeLargeData.GetImagePath(card.Grade);
                param.useGrade = true;
                param.grade = card.Grade;
                param.level = card.Level;
                param.isPrism = card.IsPrism;
                param.namePath = card.Data.ArtistData.NameImagePath;
                param.nameStrokePath = card.Data.ArtistData.NameStrokeImagePath;
                param.maxLevel = card.MaxLevel;
                // Animation is on only when the caller allows it and the card itself is animated;
                // isAnimation false always gives false.
                param.isAnimation = ((!isAnimation) ? false : card.IsAnimation);
                if (card.Data.BadgeData != null)
                {
                    param.signPath = card.BadgeImageLargePath;
                    param.badgeServerDataUse = card.Data.BadgeData.ServerDataUse;
                    param.badge = card.Data.BadgeCode;
                }
                if (card.Data.PrismData != null)
                {
                    param.prismPath = card.Data.PrismData.PrismImageLargePath;
                    param.prismServerDataUse = card.Data.PrismData.ServerDataUse;
                    param.prism = card.Data.PrismCode;
                }
                param.badgeSprite = CardSprites.Instance.GetLargeBadgeSprite(param.badge);
                param.prismSprite = CardSprites.Instance.GetLargePrismSprite(param.prism);
                return param;
            }
            return null;
        }
        /// <summary>
        /// Builds large-card data for a store item: grade comes from the store entry's data, level
        /// is fixed at 1 and the maximum level comes from that grade's data.
        /// </summary>
        public static CardLargeView.Param GetMyStoreCardParam(CardDataWrapper.Data cardData, MyStore storeData)
        {
            CardLargeView.Param param = new CardLargeView.Param();
            MyStoreDataWrapper.Data data = MyStoreDataWrapper.GetData(storeData.myStoreDataCode);
            BadgeDataWrapper.Data data2 = BadgeDataWrapper.GetData(cardData.BadgeCode);
            PrismDataWrapper.Data data3 = PrismDataWrapper.GetData(cardData.PrismCode);
            // The grade lookup uses the store entry's grade, so the frame image and maximum level
            // follow the store item rather than the card's own data.
            CardGradeDataWrapper.Data data4 = CardGradeDataWrapper.GetData(data.Grade);
            param.photoPath = cardData.LargeImagePath;
            param.gradePath = cardData.ThemeTypeLargeData.GetImagePath((CardGrade)data.Grade);
            param.useGrade = true;
            param.grade = (CardGrade)data.Grade;
            param.level = 1;
            // The prism flag is true only when goodsType equals 2.
            param.isPrism = (storeData.goodsType == 2);
            param.namePath = cardData.ArtistData.NameImagePath;
            param.nameStrokePath = cardData.ArtistData.NameStrokeImagePath;
            param.maxLevel = data4.MaxLevel;
            // Badge and prism fields are filled only when the lookups by the card's codes return
            // data.
            if (data2 != null)
            {
                param.signPath = data2.BadgeImageLargePath;
                param.badgeServerDataUse = cardData.BadgeData.ServerDataUse;
                param.badge = cardData.BadgeCode;
            }
            if (data3 != null)
            {
                param.prismPath = data3.PrismImageLargePath;
                param.prismServerDataUse = data3.ServerDataUse;
                param.prism = cardData.PrismCode;
            }
            param.badgeSprite = CardSprites.Instance.GetLargeBadgeSprite(param.badge);
            param.prismSprite = CardSprites.Instance.GetLargePrismSprite(param.prism);
            return param;
        }
        /// <summary>
        /// Score and energy come from the card and the bonus values from the caller, defaulting to
        /// 0; returns null for a null card.
        /// </summary>
        public static CardAbilityView.Param GetCardAbilityParam(Card card, int scorePlus = 0, int energyPlus = 0)
        {
            if (card != null)
            {
                return new CardAbilityView.Param
                {
                    score = card.Score,
                    scorePlus = scorePlus,
                    energy = card.Energy,
                    energyPlus = energyPlus
                };
            }
            return null;
        }
        /// <summary>
        /// Returns 0 for the default value of Language and 1 for any other language.
        /// </summary>
        public static int GetLanguageImageIndex(Language language)
        {
            int result = 0;
            if (language != default(Language))
            {
                result = 1;
            }
            return result;
        }
    }
}
