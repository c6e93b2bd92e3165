/*
 * Turns URIs into in-app actions. Those with scheme "ss" pick a handler by their host and pass it
 * the raw query, while http and https go to OpenUrlSafe, which opens either the external browser
 * or an in-app web view. Most handlers parse the query into a key/value map, store selections in
 * static fields of other controls, show a LoadingIndicator, and then open a scene or popup,
 * reporting to the optional callback when that finishes. SoundControl.BeforeBGM is recorded when a
 * web view opens and read later by the http return path and by OpenBgm. Unknown schemes or hosts
 * do nothing and never call the callback.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;

namespace Quaretra {

    public static class UriExecuteControl {

        /// <summary>
        /// Holds the result of the image load started by OpenFullPopup; it is cleared when that
        /// popup closes.
        /// </summary>
        private static WWWFile.Result FullPopImageSaveResult;

        public static void OpenUri(Uri uri, Action<bool> callback = null) {
            string scheme = uri.Scheme.ToLower();
            if ("ss" == scheme) {
                switch (uri.Host.ToLower()) {
                case "popup1":
                    OpenPopup(uri.Query, callback);
                    break;
                case "fullpopup1":
                    OpenFullPopup(uri.Query, callback);
                    break;
                case "selectmusic":
                    OpenSelectMusicScene(uri.Query, callback);
                    break;
                case "inventory":
                    OpenInventoryScene(uri.Query, callback);
                    break;
                case "store":
                    OpenStoreScene(uri.Query, callback);
                    break;

                case "postbox":
                    OpenPostBoxPopup(uri.Query, callback);
                    break;

                case "relogin":
                    Relogin(uri.Query, callback);
                    break;
                case "userinfo":
                    UpdateUserData(uri.Query, callback);
                    break;

                case "movie":
                    OpenMovie(uri.Query, callback);
                    break;
                case "bgm":
                    OpenBgm(uri.Query, callback);
                    break;

                case "collectevent":
                    OpenCollectEventPopup(uri.Query, callback);
                    break;

                case "offerwall":
                    OpenOfferwall(uri.Query, callback);
                    break;

                case "achievement":
                    OpenAchievement(uri.Query, callback);
                    break;
                case "mission":
                    OpenMission(uri.Query, callback);
                    break;

                case "profile":
                    OpenProfile(uri.Query, callback);
                    break;

                case "messagelist":
                    // This host ignores the query and never calls the callback; the indicator is
                    // completed when the message list request returns.
                    LoadingIndicator.Active(LABEL.ID.messagelist);
                    MessageControl.GetMessageList(true, (result) => LoadingIndicator.Complete());
                    break;

                case "popupstore":
                    OpenConditionStore(uri.Query, callback);
                    break;
                }
            }
            else if ("http" == scheme || "https" == scheme) {
                // BGM is switched back on after the page only if it was on when the web view
                // opened and is now off. BeforeBGM is set only on the web-view path of
                // OpenUrlSafe.
                OpenUrlSafe(uri.ToString(), 0.5f, () => {
                    if (SoundControl.BeforeBGM && !SoundControl.isBGM) { 
                        SoundControl.SetBGM(true);
                    }
                });
                // The callback runs right away with true, before the page actually opens after the
                // delay.
                if (null != callback) {
                    callback(true);
                }
            }
        }


        /// <summary>
        /// True for hosts whose handlers call SceneControl.OpenScene; relogin does so only after a
        /// successful login.
        /// </summary>
        public static bool IsOpenScene(Uri uri) {
            string scheme = uri.Scheme.ToLower();
            if ("ss" == scheme) {
                switch (uri.Host.ToLower()) {
                case "store":
                case "selectmusic":
                case "inventory":
                case "relogin":
                case "achievement":
                case "profile":
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// There are two paths. The external-browser path ignores delay, waits a fixed 0.5 seconds
        /// and normalizes the URL before opening it. The web-view path saves the BGM state,
        /// prepares the web view root, waits the given delay and hands the callback to
        /// WebviewManager.Show.
        /// </summary>
        public static void OpenUrlSafe(string url, float delay = 1.0f, Action callback = null) {
            if (URLUtility.ShouldOpenExternalBrowser(url)) {
                LoadingIndicator.Active(LABEL.ID.url_open);
                Wait.Active(0.5f, true, (_) => {
                    LoadingIndicator.Complete();

                    url = Ext.String.CheckUri.ToURI(url);
                    url = URLUtility.GetNormalizedURL(url);
			        UnityEngine.Application.OpenURL(url);

                    if (null != callback) {
                        callback();
                    }
                });
                // The return keeps the external path from also setting up a web view.
                return;
            } else {
                LoadingIndicator.Active(LABEL.ID.webview);
                // Saving the current BGM state here lets the http branch of OpenUri and OpenBgm
                // act on what was playing before the web view.
                SoundControl.BeforeBGM = SoundControl.isBGM;
                ViewControl.SetWebViewRoot(WebView.WebViewType.Basic);
                
                Wait.Active(delay, true, (_) => {
                    LoadingIndicator.Complete();

                    url = Ext.String.CheckUri.ToURI(url);
                    Webview.WebviewManager.Show(url, callback);
                });
            }
        }


        /// <summary>
        /// Expects icon, title, msg and btnok in the query. They are read with the indexer, unlike
        /// the optional keys elsewhere that use TryGetValue. Text values go through
        /// LocaleControl.TryParseString before display, and the callback gets whether OK was
        /// pressed.
        /// </summary>
        private static void OpenPopup(string query, Action<bool> callback) {
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            MessagePopup.Param param = new MessagePopup.Param();
            param.icon = map["icon"];
            param.title = LocaleControl.TryParseString(map["title"]);
            param.message = LocaleControl.TryParseString(map["msg"]);
            param.btnOkText = LocaleControl.TryParseString(map["btnok"]);
            Popup.Open("Popup_Notice_1Btn", param, (popup, btn) => {
                if (null != callback) { 
                    callback(btn.isOk);
                }
            });
        }

        private static void OpenConditionStore(string query, Action<bool> callback) {
            // The flag is set before the store opens and cleared in the presenter's close
            // callback, so it stays set only while the condition store is shown.
            StoreControl.IsForceAvailableConditionStore = true;
            PresenterFactory.Open(PresenterFactory.Type.ConditionStore, null, (ret) => {
                StoreControl.IsForceAvailableConditionStore = false;
            });
        }

        /// <summary>
        /// Needs imageurl. The optional file key chooses a local cache path for the image, and the
        /// optional link key is a URI opened when OK is pressed.
        /// </summary>
        private static void OpenFullPopup(string query, Action<bool> callback) {
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            var imageUrl = map["imageurl"];
            var imageName = Ext.String.UriQuery.ExtractQueryText(imageUrl);
            string imageKey;
            string imagePath;
            if (map.TryGetValue("file", out imageKey)) {
                // For file=event01 the path is PATH_FOLDER_IMAGE followed by
                // "fullpop/event01.i.bytes".
                imagePath = string.Format("{0}fullpop/{1}.i.bytes", AssetPathControl.PATH_FOLDER_IMAGE, imageKey);
            }
            else {
                imageKey = null;
                imagePath = null;
            }
            string urlLink;
            if (false == map.TryGetValue("link", out urlLink)) {
                urlLink = null;
            }

            LoadingIndicator.Active(LABEL.ID.full_popup);
            // The popup opens even when the image load fails, just without images. OK with a link
            // calls OpenUri again and passes the callback on, OK without a link reports true, and
            // any other button reports false.
            WWWFile.OnResultCallback onWWWFile = (WWWFile.Result ret) => {
                LoadingIndicator.Complete();
                var param = new FullImagePopup.Param();
                param.useBtnClose = true;
                param.btnOkIsImage = true;
                if (ret.Value.IsSucceed) {
                    param.images = new System.Collections.Generic.List<Texture2D>() { ret.Value.Texture };
                }
                param.useBtnClose = false;
                Popup.Open("Popup_Full_Image", param, (pop, btn) => {
                    FullPopImageSaveResult = null;
                    if (btn.isOk) {
                        if (!string.IsNullOrEmpty(urlLink)) {
                            OpenUri(new Uri(urlLink), callback);
                        }
                        else {
                            if (null != callback) {
                                callback(true);
                            }
                        }
                    }
                    else {
                        if (null != callback) {
                            callback(false);
                        }
                    }
                });
            };
            // With a file key the image loads through LoadFrom_File_or_Location using both the
            // local path and the URL; without one it loads only from the network location.
            if (!string.IsNullOrEmpty(imagePath)) {
                FullPopImageSaveResult = WWWFile.LoadFrom_File_or_Location(
                    WWWFile.TYPE.Image
                    , imagePath
                    , imageName
                    , WWWFile.Location.CreateAuto(imagePath, imageUrl, imageName)
                    , 16
                    , WWWFile.ORDER.LRU
                    , onWWWFile
                );
            }
            else {
                FullPopImageSaveResult = WWWFile.LoadFrom_Location(
                  WWWFile.TYPE.Image
                  , WWWFile.Location.CreateNet(imageUrl, imageName == null)
                  , 16
                  , WWWFile.ORDER.LRU
                  , onWWWFile
              );
            }
        }

        private static void OpenStoreScene(string query, Action<bool> callback) {
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            // The default tab is Recommend, or Diamond when the recommend display list is empty
            // after refreshing it. A type key overrides the default without regard to case, so
            // "?type=Ruby" opens Ruby, while an unknown type keeps the default.
            var type = StoreScene.TYPE.Recommend;
            RecommendStoreDataWrapper.UpdateDisplayList();
            if (RecommendStoreDataWrapper.DisplayList.Count < 1) {
                type = StoreScene.TYPE.Diamond;
            }
            string strType;
            if (map.TryGetValue("type", out strType)) {
                switch (strType.ToLower()) {
                case "recommend":
                    type = StoreScene.TYPE.Recommend;
                    break;
                case "diamond":
                    type = StoreScene.TYPE.Diamond;
                    break;
                case "ruby":
                    type = StoreScene.TYPE.Ruby;
                    break;
                case "rhythmpoint":
                    type = StoreScene.TYPE.RhythmPoint;
                    break;
                case "headphone":
                    type = StoreScene.TYPE.Headphone;
                    break;
                case "cardpack":
                    type = StoreScene.TYPE.CardPack;
                    break;
                }
            }

            LoadingIndicator.Active(LABEL.ID.uri_store);
            // The tab is stored on StoreControl before the scene change starts; the callback runs
            // with true once the store scene has opened.
            StoreControl.SetStoreTabType(type);
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store, () => {
                if (null != callback) {
                    callback(true);
                }
            });
        }

        private static void OpenPostBoxPopup(string query, Action<bool> callback) {
            // The query is not read; the callback gets the presenter's isOk result.
            PresenterFactory.Open(PresenterFactory.Type.Message, null, (result) => {
                if (null != callback) {
                    callback(result.isOk);
                }
            });
        }

        private static void OpenCollectEventPopup(string query, Action<bool> callback) {
            // The event list is refreshed before IsEvent is checked. When no event is running
            // nothing opens and the callback is not called.
            CollectEventDataWrapper.UpdateEventList();
            if (CollectEventControl.IsEvent()) {
                PresenterFactory.Open(PresenterFactory.Type.CollectEvent, new CollectEventPresenter.Param(), (result) => {
                    if (null != callback) {
                        callback(result.isOk);
                    }
                });
            }
        }

        private static void OpenOfferwall(string query, Action<bool> callback) {
            // The offerwall is shown only once its loading has completed, but the callback reports
            // true in both cases.
            if (ADControl.IsOfferwallLoadingComplete) {
                ADControl.ShowOfferwall();
            }
            if (null != callback) {
                callback(true);
            }
        }

        private static void OpenSelectMusicScene(string query, Action<bool> callback) {
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            if (null != map) {
                // The forced music code is reset to -1 whenever the map is non-null. Album and
                // difficulty are set only when they parse as short, so "album=abc" or
                // "album=40000" leaves the earlier value in place.
                GameControl.ForceSelectedMusicCode = -1;
                string strAlbumCode;
                short albumCode;
                if (map.TryGetValue("album", out strAlbumCode) && short.TryParse(strAlbumCode, out albumCode)) {
                    GameControl.ForceSelectedAlbumCode = albumCode;
                }
                string strDifficult;
                short difficult;
                if (map.TryGetValue("difficult", out strDifficult) && short.TryParse(strDifficult, out difficult)) {
                    GameControl.ForceSelectDifficult = difficult;
                }
            }
            LoadingIndicator.Active(LABEL.ID.selectmusic);
            // The current scene id is recorded before the switch, while SceneControl.SceneId still
            // names the scene being left.
            SelectMusicScene.prevSceneId = SceneControl.SceneId;
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic, () => {
                if (null != callback) {
                    callback(true);
                }
            });
        }

        private static void OpenInventoryScene(string query, Action<bool> callback) {
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            string strAlbumCode;
            short albumCode;
            // Only a numeric album key that fits in a short changes the selected album; otherwise
            // the earlier selection stays.
            if (null != map && map.TryGetValue("album", out strAlbumCode) && short.TryParse(strAlbumCode, out albumCode)) {
                InventoryControl.SelectedAlbumCode = albumCode;
            }
            LoadingIndicator.Active(LABEL.ID.inventory);
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory, () => {
                if (null != callback) {
                    callback(true);
                }
            });
        }

        private static void Relogin(string query, Action<bool> callback) {
            LoadingIndicator.Active(LABEL.ID.login);
            LoginControl.LoginAuto((responseCode, list) => {
                LoadingIndicator.Complete();
                // Response code 1000 counts as success. With a reward list, the rewards popup is
                // shown before the lobby opens; without one, the lobby opens directly.
                if (1000 == responseCode) {
                    if (null != list) {
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list, "all");
                        ProvidePresenter.AddParam(ProvidePresenter.ViewType.All);
                        ProvidePresenter.Open(() => {
                            LoadingIndicator.Active(LABEL.ID.uri_lobby);
                            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby, () => {
                                if (null != callback) {
                                    callback(true);
                                }
                            });
                        }, "all", ProvidePresenter.PopupOpenType.General);
                    }
                    else {
                        LoadingIndicator.Active(LABEL.ID.uri_relogin);
                        SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby, () => {
                            if (null != callback) {
                                callback(true);
                            }
                        });
                    }
                }
                else {
                    // On any other code a notice popup leads to Restart.Open, and the callback is
                    // never called.
                    ViewControl.OpenNotice1BtnPopup(6048, () => {
                        Restart.Open();
                    });
                }
            });
        }

        private static void UpdateUserData(string query, Action<bool> callback) {
            LoadingIndicator.Active(LABEL.ID.user_info);
            // The callback receives the success flag of the player info update.
            UserControl.UpdatePlayerInfo((isSuccess) => { 
                LoadingIndicator.Complete();
                if (null != callback) {
                    callback(isSuccess);
                }
            });
        }

        private static void OpenMovie(string query, Action<bool> callback) {
            // The BGM state is captured before the optional mute key changes it. For example,
            // mute=true calls SetBGM(false), and the state captured here is restored after the
            // page.
            var isBGM = SoundControl.isBGM;
            var url = string.Empty;

            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            if (null != map) {
                string strMute;
                bool mute;
                if (map.TryGetValue("mute", out strMute) && bool.TryParse(strMute, out mute)) {
                    SoundControl.SetBGM(!mute);
                }
                // url ends up as the link value, or null when the key is absent; when the map is
                // null it stays an empty string.
                if (!map.TryGetValue("link", out url)) {
                    url = null;
                }
            }

            OpenUrlSafe(url, 0.5f, () => SoundControl.SetBGM(isBGM));
        }

        private static void OpenBgm(string query, Action<bool> callback) {
            // Acts only when BGM was on as last recorded by OpenUrlSafe's web-view path. A play
            // key that parses as bool sets BGM to that value, and the callback is never called.
            if (!SoundControl.BeforeBGM) {
                return;
            }
            var map = Ext.String.UriQuery.ExtractKeyValues(query);
            if (null != map) {
                string strPlay;
                bool play;
                if (map.TryGetValue("play", out strPlay) && bool.TryParse(strPlay, out play)) {
                    SoundControl.SetBGM(play);
                }
            }
        }

        private static void OpenAchievement(string query, Action<bool> callback) {
            LoadingIndicator.Active(LABEL.ID.achievement);
            // MyRoom is opened first and the achievement presenter is shown over it. When that
            // presenter closes, new marks are checked again before the callback gets its isOk
            // result.
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.MyRoom, () => {
                LoadingIndicator.Complete();
                PresenterFactory.Open(PresenterFactory.Type.Achievement, null, (result) => {
                    AchievementControl.CheckNewMark();
                    if (null != callback) {
                        callback(result.isOk);
                    }
                });
            });
        }

        private static void OpenMission(string query, Action<bool> callback) {
            // The schedule presenter is opened, and the callback gets its isOk result.
            PresenterFactory.Open(PresenterFactory.Type.Schedule, null, (result) => {
                if (null != callback) {
                    callback(result.isOk);
                }
            });
        }

        private static void OpenProfile(string query, Action<bool> callback) {
            LoadingIndicator.Active(LABEL.ID.profile);
            // The callback reports true once the profile scene has opened.
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Profile, () => {
                LoadingIndicator.Complete();
                if (null != callback) {
                    callback(true);
                }
            });
        }
    }
}
