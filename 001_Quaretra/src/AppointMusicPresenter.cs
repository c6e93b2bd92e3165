/*
 * Shows the weekly league's appointed music with its album art and, when a theme is required, the
 * normal cards of that theme, and offers three ways out: store, play and inventory. OnOpen builds
 * the popup parameters and queues every texture path under the "AppointMusic" preload group. It
 * opens the popup only after PreloadTexture reports back. Each button plays a sound, turns on the
 * loading indicator and opens a scene, closing the popup in the scene callback. Store and play
 * report isOk true through completeCallback, while the popup's own result callback passes
 * resultBuffer as it stands.
 */
using System;
using System.Collections.Generic;

namespace Quaretra
{
    public class AppointMusicPresenter : IPresenter
    {
        public AppointMusicPresenter()
        {

        }
        
        protected override void OnOpen()
        {
            // paramBuffer must hold this class's Param; only its popupType is used.
            var param = (Param)paramBuffer;

            // 표시 처리
            var popupParam = new AppointMusicPopup.Param();

            // The music, the album and the album buffer all derive from AppointMusicID, and
            // GetCardViewData filters by the buffer from SelectMusicControl.
            var musicData = MusicDataWrapper.GetData(LeagueWeeklyControl.AppointMusicID);
            var albumData = musicData.Album;
            var albumDataBuffer = SelectMusicControl.GetAlbumData(albumData, musicData.Code);

            popupParam.title = LocaleControl.GetString(6099, LocaleType.Title);
            popupParam.message = LocaleControl.GetString(6099, LocaleType.Message);
            popupParam.btnOkText = LocaleControl.GetString(6099, LocaleType.Button);
            popupParam.popupType = param.popupType;
            popupParam.appointMusicTitle = LocaleControl.GetString(20403405);
            popupParam.appointMusicName = musicData.MusicName;
            popupParam.appointMusicImagePath = albumData.ImageLargePath;
            popupParam.isThemeLimit = LeagueWeeklyControl.IsAppointMusicLimitTheme;
            popupParam.cardParams = GetCardViewData(albumDataBuffer);    // 다운로드 한 앨범의 카드만 표시

            // Empty when no theme is required; otherwise the localized format gets the appointed
            // theme's name.
            popupParam.appointTheme = LeagueWeeklyControl.IsAppointMusicLimitTheme ? string.Format(LocaleControl.GetString(20403406), ThemeDataWrapper.GetData(LeagueWeeklyControl.AppointThemeID).Name): string.Empty;
            popupParam.btnShopText = LocaleControl.GetString(20403407);
            popupParam.btnPlayText = LocaleControl.GetString(20403408);
            popupParam.btnInventoryText = LocaleControl.GetString(20403409);
            popupParam.noThemeText = LocaleControl.GetString(20403411);

            // 다운로드 요청 추가
            CardSmallView.Param cardParam = null;
            // photoPath is queued for every non-null card; the prism and sign paths are queued
            // only when present.
            for(var index=0; index<popupParam.cardParams.Count; index++) {
                cardParam = popupParam.cardParams[index];
                if(popupParam.cardParams[index]!=null) {
                    PreloadControl.AddDownloadPath("AppointMusic", cardParam.photoPath);
                    if(cardParam.prismPath!=null)
                        PreloadControl.AddDownloadPath("AppointMusic", cardParam.prismPath);
                    if(cardParam.signPath!=null)
                        PreloadControl.AddDownloadPath("AppointMusic", cardParam.signPath);
                }
            }
            // The album's large image joins the same group, so it is loaded along with the cards.
            PreloadControl.AddDownloadPath("AppointMusic", albumData.ImageLargePath);

            LoadingIndicator.Active(1002);

            // Texture Preload
            PreloadControl.PreloadTexture("AppointMusic", () => {

                LoadingIndicator.Complete();

                Popup.Open("Popup_Appoint_Music", popupParam, delegate (Popup pop, Popup.Result btn) {
                    
                    // Reports resultBuffer whenever the popup returns a result, provided a
                    // callback is set.
                    if(this.completeCallback!=null)
                        this.completeCallback(this.resultBuffer);
                }, (popup) => {

                    // 이벤트 처리
                    popup.BindEvent<AppointMusicPopup.TouchEvent>(AppointMusicPopup.TouchEvent.Shop, (evt, arg) => {
                        this.OnShop((AppointMusicPopup)popup);
                    });

                    popup.BindEvent<AppointMusicPopup.TouchEvent>(AppointMusicPopup.TouchEvent.Play, (evt, arg) => {
                        this.OnPlay((AppointMusicPopup)popup);
                    });

                    popup.BindEvent<AppointMusicPopup.TouchEvent>(AppointMusicPopup.TouchEvent.Inventory, (evt, arg) => {
                        this.OnInventory((AppointMusicPopup)popup);
                    }); 

                });
            });
        }
        
        // 상점 이동
        private void OnShop(AppointMusicPopup popup) {

            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            LoadingIndicator.Active(2012);

            // The card-pack tab is set before OpenScene, so it is in place when the store scene
            // opens.
            StoreControl.SetStoreTabType(StoreScene.TYPE.CardPack);

            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store, () => {

                // isOk is set only when a callback exists, and the popup is closed after
                // reporting.
                if(this.completeCallback != null) {
                    this.resultBuffer.isOk = true;
                    this.completeCallback(this.resultBuffer);
                }

                popup.Close();
            });
        }

        // 게임하기
        private void OnPlay(AppointMusicPopup popup) {

            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            
            var musicCode = LeagueWeeklyControl.AppointMusicID;
            
            // 선곡 불가 예외 처리
            SelectMusicControl.ForcedSelectMusicInfo = true;
            // The forced flag and codes are set before OpenScene, so they are in place when the
            // select-music scene opens.
            GameControl.ForceSelectedMusicCode = musicCode;
            GameControl.ForceSelectedAlbumCode = MusicDataWrapper.GetData(musicCode).AlbumCode;

            LoadingIndicator.Active(2013);

            SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic, () => {

                if(this.completeCallback != null) {
                    this.resultBuffer.isOk = true;
                    this.completeCallback(this.resultBuffer);
                }

                popup.Close();
            });
        }
        
        // 인벤토리 이동
        private void OnInventory(AppointMusicPopup popup) {

            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // Only the album is preselected; unlike OnShop and OnPlay, this path closes the popup
            // without calling completeCallback first.
            InventoryControl.SelectedAlbumCode = MusicDataWrapper.GetData(LeagueWeeklyControl.AppointMusicID).AlbumCode;

            LoadingIndicator.Active(2014);

            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory, () => {
                popup.Close();
            });
        }

        // 카드 비주얼 데이터
        private List<CardSmallView.Param> GetCardViewData(Album album) {
            var cardParams = new List<CardSmallView.Param>();

            // Without a theme restriction no cards are collected, so the popup gets an empty list.
            if(!LeagueWeeklyControl.IsAppointMusicLimitTheme)
                return cardParams;

            var cardDatas = new List<CardDataWrapper.Data>();
            var cardMapIt = CardDataWrapper.Map.GetEnumerator();
            while(cardMapIt.MoveNext()) {
                var card = cardMapIt.Current.Value;
                // A card qualifies only if it is Normal, belongs to the given album's code and has
                // the appointed theme code.
                if(card.AlbumCode==album.Data.Code && card.Type==CardType.Normal && card.ThemeCode==LeagueWeeklyControl.AppointThemeID) {
                    cardDatas.Add(card);
                }
            }

            // Orders cards by ascending artist Index. List.Sort is unstable, so cards that share
            // an index may appear in any order.
            cardDatas.Sort(delegate (CardDataWrapper.Data l, CardDataWrapper.Data r) {
                return l.ArtistData.Index < r.ArtistData.Index ? -1 : (l.ArtistData.Index > r.ArtistData.Index ? 1 : 0);
            });

            for(var i = 0; i < cardDatas.Count; i++) {
                // Every card is built at grade N.
                cardParams.Add(ViewControl.GetCardSmallParam(cardDatas[i], CardGrade.N, false));
            }

            return cardParams;
        }

        /// <summary>
        /// Carries the popup type, which is forwarded unchanged to AppointMusicPopup.
        /// </summary>
        public class Param : IPresenter.Param
        {
            public AppointMusicPopup.PopupType popupType;
        }
    }
}
