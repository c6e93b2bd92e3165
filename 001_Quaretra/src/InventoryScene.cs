/*
 * Runs the card inventory screen as a state machine over StateType. In Main the screen shows the
 * selected album's slots, in Info one chosen card, and in Sell, Levelup and Upgrade the player
 * picks material cards from the inventory grid. OnPreload builds the display list and warms album
 * and card assets, OnOpen binds view events and broadcast handlers, OnLayout fills the views and
 * picks the first state, and OnClose unbinds. Each SetState* method sets State first and then
 * calls UpdateDisplayCardList and RefreshCardList, because the grid's filter depends on State. The
 * fields selectedCard, selectedArtist and materialCards are shared by every state, and the back
 * handlers and the buttons that enter Sell, Levelup or Upgrade call ClearMaterialCards so
 * IsMaterial flags do not outlive a selection. Sort order and category persist in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Ext.String;
using UnityEngine;
using UnityEngine.UI;
using Mina.Wrapper;

namespace Quaretra
{
    /// <summary>
    /// The integer State from the base class is cast to StateType in OnBack, UpdateDisplayCardList,
    /// OnCollectCard and GetCollectCardParam, so those switches follow whatever StateType was set
    /// last through SetState.
    /// </summary>
    public class InventoryScene : Scene
    {
        /// <summary>
        /// Cast from SceneViewComponent in OnOpen; OnUpdateCardCount and OnUpdateLeagueWeekly
        /// return early while it is still null.
        /// </summary>
        private InventoryView sceneView;
        /// <summary>
        /// Filtered and sorted cards backing the collect grid. UpdateDisplayCardList clears and
        /// refills it in place, and grid cell GameObject names are parsed as indexes into it, so it
        /// has to be rebuilt before the grid is re-slotted.
        /// </summary>
        private List<Card> displayCards;
        /// <summary>
        /// Cards picked as sell, levelup or upgrade material, each with IsMaterial set to true
        /// while listed. Upgrade only uses element 0, Sell is capped at MaxSellCount and Levelup at
        /// MaxMaterial.
        /// </summary>
        private List<Card> materialCards;
        /// <summary>
        /// Artist of the card in focus. SetStateInfo, SetStateLevelup and SetStateUpgrade read its
        /// Name without a check, so it must be set before they run, even when selectedCard is null
        /// for an empty album slot.
        /// </summary>
        private ArtistDataWrapper.Data selectedArtist;
        /// <summary>
        /// Card in focus for Info, Levelup and Upgrade. It can be null in Info after an empty album
        /// slot is tapped, but the levelup helpers from GetAccrueExp onward dereference it without
        /// a check.
        /// </summary>
        private Card selectedCard;

        /// <summary>
        /// Values are stored in and read back from the integer State, so the numeric order matters;
        /// Main is 0.
        /// </summary>
        public enum StateType
        {
            Main = 0,

            Info,

            Sell,

            Levelup,

            Upgrade,

            SelectAlbum,
        }

        /// <summary>
        /// Nothing is set up here; the fields are filled across OnPreload, OnOpen and OnLayout.
        /// </summary>
        public InventoryScene()
        {
        }

        /// <summary>
        /// Saved as its integer under the inven_category_type key, so renumbering would change the
        /// meaning of a stored preference. All keeps every card, and Album keeps only cards whose
        /// album code matches InventoryControl.SelectedAlbumCode.
        /// </summary>
        public enum CategoryType
        {
            All = 0,

            Album,
		}

        /// <summary>
        /// Reads PlayerPrefs on every access instead of caching. Extract checks it once per card on
        /// each rebuild, and a missing key yields All.
        /// </summary>
        public CategoryType Category
        {
            get
            {
                return (CategoryType)PlayerPrefs.GetInt("inven_category_type", (int)CategoryType.All);
            }
            set
            {
                PlayerPrefs.SetInt("inven_category_type", (int)value);
            }
        }

        /// <summary>
        /// Stored as the text from bool.ToString and parsed back with bool.Parse; a missing key
        /// defaults to true. In the grid sort, true puts higher levels first.
        /// </summary>
        public bool IsLevelAscending
        {
            get
            {
                return bool.Parse(PlayerPrefs.GetString("inven_level_ascending", bool.TrueString));
            }
            set
            {
                PlayerPrefs.SetString("inven_level_ascending", value.ToString());
            }
        }

        /// <summary>
        /// Stored the same way as IsLevelAscending. In the sort, true puts higher CardGrade values
        /// first and false puts lower ones first.
        /// </summary>
        public bool IsGradeAscending
        {
            get
            {
                return bool.Parse(PlayerPrefs.GetString("inven_grade_ascending", bool.TrueString));
            }
            set
            {
                PlayerPrefs.SetString("inven_grade_ascending", value.ToString());
            }
        }

        /// <summary>
        /// Manual is a player tap: LevelUp plays sounds and SetStateLevelup rebuilds the display
        /// list. Auto is the auto-select loop, which skips both so many picks in a row stay silent
        /// and the list is rebuilt once at the end.
        /// </summary>
        public enum SelectType
        {
            Manual = 0,

            Auto
        }

        protected override void OnPreload(Action callback)
        {
            // Building the list first lets the card preload below see which cards come first in
            // the sorted grid.
            UpdateDisplayCardList();

            // Every display album is preloaded under the Inventory group key; null entries in
            // DisplayAlbumList are skipped.
            int albumCount = InventoryControl.AlbumCount;
            for (int i = 0; i < albumCount; ++i)
            {
                Album album = InventoryControl.DisplayAlbumList[i];
                if (null == album)
                {
                    continue;
                }
                album.Preload("Inventory");
            }

            // Only the first DisplayCount cards of the sorted list are preloaded. With 7 cards the
            // loop still runs 20 times, but only indexes 0 to 6 touch the list.
            int cardCount = displayCards.Count;
            const int DisplayCount = 20;
            for (int i = 0; i < DisplayCount; ++i)
            {
                if( i < cardCount)
                {
                    Card card = displayCards[i];
                    if (null == card)
                    {
                        continue;
                    }
                    card.Preload("Inventory");
                }
            }

            // The callback runs only after the Inventory textures have loaded and
            // InventoryControl.CardSaveSync has then completed, so the scene waits for both. A
            // null callback is tolerated.
            PreloadControl.PreloadTexture("Inventory", () =>
            {
                InventoryControl.CardSaveSync(() =>
                {
                    if (null != callback)
                    {
                        callback();
                    }
                });
            });
        }

        protected override void OnOpen()
        {
            Capabilities.Add("topView", (string)null);
            BgmPlayer.PlaySingle(AssetPathControl.BGM_INVENTORY, true, 0.7f, true, true);

            // SceneViewComponent must be an InventoryView, because every binding below goes
            // through this cast.
            sceneView = (InventoryView)SceneViewComponent;

            // The lambdas ignore evt. They also ignore arg, except on card taps, where arg is the
            // tapped cell GameObject and its name carries an index.
            sceneView.BindEvent<InventoryView.EventType>(InventoryView.EventType.Help, (evt, arg) =>
            {
                OnHelp();
            });
            sceneView.BindEvent<InventoryView.EventType>(InventoryView.EventType.LeagueWeekly, (evt, arg) =>
            {
                OnLeagueWeekly();
            });
            sceneView.MainView.BindEvent<InvenMainView.TouchEvent>(InvenMainView.TouchEvent.List, (evt, arg) =>
            {
                OnList();
            });
            // OnMainCard parses the GameObject name as an index into the selected album's parallel
            // Cards and Artists lists.
            sceneView.MainView.BindEvent<InvenMainView.TouchEvent>(InvenMainView.TouchEvent.Card, (evt, arg) =>
            {
                OnMainCard((GameObject)arg);
            });
            sceneView.MainView.BindEvent<InvenMainView.TouchEvent>(InvenMainView.TouchEvent.SelectAlbum, (evt, arg) =>
            {
                OnSelectAlbum();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Detail, (evt, arg) =>
            {
                OnDetail();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Favorite, (evt, arg) =>
            {
                OnFavorite();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Lock, (evt, arg) =>
            {
                OnLock();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Levelup, (evt, arg) =>
            {
                OnLevelup();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Upgrade, (evt, arg) =>
            {
                OnUpgrade();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Equip, (evt, arg) =>
            {
                OnEquip();
            });
            sceneView.InfoView.BindEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Unequip, (evt, arg) =>
            {
                OnUnequip();
            });
            sceneView.SellView.BindEvent<InvenSellView.TouchEvent>(InvenSellView.TouchEvent.Card, (evt, arg) =>
            {
                OnSellCard((GameObject)arg);
            });
            sceneView.SellView.BindEvent<InvenSellView.TouchEvent>(InvenSellView.TouchEvent.Execute, (evt, arg) =>
            {
                OnSellExecute();
            });
            // For levelup material taps the tapped object is a child; OnLevelupMaterial reads the
            // slot index from its parent's name.
            sceneView.LevelupView.BindEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Material, (evt, arg) =>
            {
                OnLevelupMaterial((GameObject)arg);
            });
            sceneView.LevelupView.BindEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Detail, (evt, arg) =>
            {
                OnDetail();
            });
            sceneView.LevelupView.BindEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Execute, (evt, arg) =>
            {
                OnLevelupExecute();
            });
            sceneView.LevelupView.BindEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Auto, (evt, arg) =>
            {
                OnAutoSelect();
            });
            sceneView.UpgradeView.BindEvent<InvenUpgradeView.TouchEvent>(InvenUpgradeView.TouchEvent.Material, (evt, arg) =>
            {
                OnUpgradeMaterial();
            });
            sceneView.UpgradeView.BindEvent<InvenUpgradeView.TouchEvent>(InvenUpgradeView.TouchEvent.Detail, (evt, arg) =>
            {
                OnDetail();
            });
            sceneView.UpgradeView.BindEvent<InvenUpgradeView.TouchEvent>(InvenUpgradeView.TouchEvent.Execute, (evt, arg) =>
            {
                OnUpgradeExecute();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Level, (evt, arg) =>
            {
                OnSortLevel();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Grade, (evt, arg) =>
            {
                OnSortGrade();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Number, (evt, arg) =>
            {
                OnNumber();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Recommend, (evt, arg) =>
            {
                OnRecommend();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Sell, (evt, arg) =>
            {
                OnSell();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Shop, (evt, arg) =>
            {
                OnShop();
            });
            sceneView.CollectView.BindEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Card, (evt, arg) =>
            {
                OnCollectCard((GameObject)arg);
            });
            // Expand and Select only play a click sound here; the category change itself comes
            // from the All and Album events.
            sceneView.CategoryView.BindEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Expand, (evt, arg) =>
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
            });
            sceneView.CategoryView.BindEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.All, (evt, arg) =>
            {
                OnCategory(CategoryType.All);
            });
            sceneView.CategoryView.BindEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Album, (evt, arg) =>
            {
                OnCategory(CategoryType.Album);
            });
            sceneView.CategoryView.BindEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Select, (evt, arg) =>
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
            });
            // A pick in the select-album list has its cell name parsed as a display album index in
            // OnSelectAlbumClick.
            sceneView.SelectAlbumView.BindEvent<CardBookListView.EventType>(CardBookListView.EventType.Select, (evt, arg) =>
            {
                OnSelectAlbumClick((GameObject)arg);
            });

            // OnClose removes these with the same method groups. Delegate equality on method and
            // target is what lets Remove find them.
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.card.count", OnUpdateCardCount);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);

            // A new material list is made on each open, while displayCards keeps what OnPreload
            // built.
            this.materialCards = new List<Card>();

            string allString = LocaleControl.GetString(20404018L);
            string albumsString = LocaleControl.GetString(30300001L);
            string resultString = LocaleControl.GetString(30600012L);
            this.sceneView.Initialize(allString, resultString, albumsString);

            string albumHeadline = LocaleControl.GetString(20404019L);
            string size = LocaleControl.GetString(30300019L);
            string cardsEmpty = LocaleControl.GetString(30300020L);
            string cardEmptyNotice1 = LocaleControl.GetString(30300021L);
            string cardEmptyNotice2 = LocaleControl.GetString(30300022L);
            string themeInfo = LocaleControl.GetString(30300026L);
            this.sceneView.MainView.Initialize(InventoryControl.AlbumCount, albumHeadline, size, cardsEmpty, cardEmptyNotice1, cardEmptyNotice2, themeInfo);
            // When the main album pager lands on another page, that page becomes the selected
            // album and Main reloads. Landing on the page that is already selected does nothing.
            this.sceneView.MainView.PageJumpListener += (pageIndex) =>
            {
                if (InventoryControl.SelectedAlbumIndex == pageIndex)
                {
                    return;
                }

                SoundFx.Play(AssetPathControl.SOUND_SLIDE_SCROLL);

                InventoryControl.SelectedAlbumIndex = pageIndex;
                this.SetStateMain(true);
            };

            this.sceneView.InfoView.Initialize(InventoryControl.AlbumCount);

            // The broadcast handler is called directly with null to show the current rank once;
            // sceneView is already assigned, so its null guard passes.
            this.OnUpdateLeagueWeekly(null);

            string selectCardCount = LocaleControl.GetString(20102017L);
            string emptyMessage = LocaleControl.GetString(20403062L);
            string sellPointHeader = LocaleControl.GetString(20404025L);
            this.sceneView.SellView.Initialize(selectCardCount, emptyMessage, sellPointHeader);

            string levelHeader = LocaleControl.GetString(20404027L);
            string levelupPointHeader = LocaleControl.GetString(20404026L);
            this.sceneView.LevelupView.Initialize(levelHeader, levelupPointHeader);

            string upgradeHeader = LocaleControl.GetString(20403064L);
            string upgradePointHeader = LocaleControl.GetString(20403065L);
            string upgradeMaterialHeader = LocaleControl.GetString(20404028L);
            this.sceneView.UpgradeView.Initialize(upgradeHeader, upgradePointHeader, upgradeMaterialHeader);

            string totalCardHeader = LocaleControl.GetString(20404022L);
            string sortLevelHeader = LocaleControl.GetString(20404023L);
            string sortGradeHeader = LocaleControl.GetString(20404025L);
            string numberHeader = LocaleControl.GetString(20404024L);
            string sortRandHeader = LocaleControl.GetString(20404026L);
            this.sceneView.CollectView.Initialize(totalCardHeader, sortLevelHeader, sortGradeHeader, numberHeader, sortRandHeader);

            string categoryVOCAL = LocaleControl.GetString(20404021L);
            string categoryDANCE = LocaleControl.GetString(20404020L);
            this.sceneView.CategoryView.Initialize(categoryVOCAL, categoryDANCE);

            // The root view stays hidden until OnLayout shows it after loading finishes.
            this.sceneView.Hide();

            // The select-album list is only set up when a card book exists. Its cells are built on
            // demand by index, and an index past the album list or a null album yields a null
            // param.
            var cardBook = CardBookControl.CardBook;
            if (null != cardBook)
            {
                this.sceneView.SelectAlbumView.Initialize();
                this.sceneView.SelectAlbumView.SetData(cardBook.AlbumList.Count, (dataIndex, index) =>
                {
                    if (index < cardBook.AlbumList.Count)
                    {
                        var cardBookAlbum = cardBook.AlbumList[index];
                        if (null != cardBookAlbum)
                        {
                            return new CardBookAlbumCellView.Param
                            {
                                albumPath = cardBookAlbum.Data.ImageLargePath,
                                name = cardBookAlbum.Data.Name,
                                number = string.Empty,
                                isNew = false,
                            };
                        }
                    }
                    return null;
                });
            }
        }

        protected override void OnClose()
        {
            // InventoryControl.HideNewMark runs before any unbinding, while the views are still
            // wired.
            InventoryControl.HideNewMark();

            // Unbinding the broadcast handlers stops them from calling into this scene after it
            // closes; the view events are then removed by type.
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.card.count", OnUpdateCardCount);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.leagueweekly", OnUpdateLeagueWeekly);

            sceneView.RemoveEvent<InventoryView.EventType>(InventoryView.EventType.Help);
            sceneView.RemoveEvent<InventoryView.EventType>(InventoryView.EventType.LeagueWeekly);
            sceneView.MainView.RemoveEvent<InvenMainView.TouchEvent>(InvenMainView.TouchEvent.List);
            sceneView.MainView.RemoveEvent<InvenMainView.TouchEvent>(InvenMainView.TouchEvent.Card);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Detail);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Favorite);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Lock);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Levelup);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Upgrade);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Equip);
            sceneView.InfoView.RemoveEvent<InvenInfoView.EventType>(InvenInfoView.EventType.Unequip);
            sceneView.SellView.RemoveEvent<InvenSellView.TouchEvent>(InvenSellView.TouchEvent.Card);
            sceneView.SellView.RemoveEvent<InvenSellView.TouchEvent>(InvenSellView.TouchEvent.Execute);
            sceneView.LevelupView.RemoveEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Material);
            sceneView.LevelupView.RemoveEvent<InvenLevelupView.TouchEvent>(InvenLevelupView.TouchEvent.Execute);
            sceneView.UpgradeView.RemoveEvent<InvenUpgradeView.TouchEvent>(InvenUpgradeView.TouchEvent.Material);
            sceneView.UpgradeView.RemoveEvent<InvenUpgradeView.TouchEvent>(InvenUpgradeView.TouchEvent.Execute);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Level);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Grade);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Number);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Sell);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Shop);
            sceneView.CollectView.RemoveEvent<InvenCollectView.EventType>(InvenCollectView.EventType.Card);
            sceneView.CategoryView.RemoveEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Expand);
            sceneView.CategoryView.RemoveEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.All);
            sceneView.CategoryView.RemoveEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Album);
            sceneView.CategoryView.RemoveEvent<InvenCategoryView.TouchEvent>(InvenCategoryView.TouchEvent.Select);
        }

        protected override void OnLayout()
        {
            // Runs once loading is done: the loading indicator and fade are closed before the
            // views are filled.
            LoadingIndicator.Complete();
            Fade.Close();

            TopView.Instance.Active();

            BackgroundImage.Instance.CoverLayout();

            this.sceneView.Show();

            // The sort toggles show the saved PlayerPrefs values, so the buttons match the order
            // UpdateDisplayCardList uses.
            this.sceneView.CollectView.SetLevel(IsLevelAscending);
            this.sceneView.CollectView.SetGrade(IsGradeAscending);

            // Pager cells are built on demand per album index. Each cell lists one localized label
            // per summary entry for VOCAL, DANCE or RHYTHM; any other PositionType adds nothing.
            this.sceneView.MainView.SetSlot(InventoryControl.AlbumCount, (dataIndex) =>
            {
                var album = InventoryControl.DisplayAlbumList[dataIndex];

                InvenMainCellView.Param param = new InvenMainCellView.Param();
                param.itemCount = album.MemberCount;
                param.summary = new List<string>();
                for (int i = 0; i < album.SummaryCount; ++i)
                {
                    switch (album.Summary[i])
                    {
                        case PositionType.VOCAL:
                            param.summary.Add(LocaleControl.GetString(30300023L));
                            break;
                        case PositionType.DANCE:
                            param.summary.Add(LocaleControl.GetString(30300024L));
                            break;
                        case PositionType.RHYTHM:
                            param.summary.Add(LocaleControl.GetString(30300025L));
                            break;
                    }
                }
                // The card callback captures this cell's album, so each cell asks GetMainCardParam
                // for its own album's slots rather than the selected album's.
                param.cardRefreshListener = (cardIndex) =>
                {
                    return GetMainCardParam(album, cardIndex);
                };
                return param;
            });

            // SetCategory writes the same value back to PlayerPrefs and also rebuilds and re-slots
            // the grid.
            this.SetCategory(this.Category);

            this.OnUpdateCardCount(null);

            // Clears any IsMaterial flags left on cards in the list built during OnPreload before
            // a state is chosen.
            this.ClearMaterialCards();

            // ForceSelectCard lets the inventory open focused on one card. It is cleared right
            // away so the next layout falls back to Main, and the album index moves to that card's
            // album when the album is found.
            if (null != InventoryControl.ForceSelectCard)
            {
                Card card = InventoryControl.ForceSelectCard;
                InventoryControl.ForceSelectCard = null;

                Album album = InventoryControl.GetAlbum(card.Data.AlbumCode);
                if (null != album)
                {
                    InventoryControl.SelectedAlbumIndex = album.DisplayIndex;
                }

                this.selectedCard = card;
                this.selectedArtist = card.Data.ArtistData;
                this.SetStateInfo(true);
            }
            else
            {
                this.SetStateMain(true);
            }

            // The tutorial help presenter opens for the Inventory state on each layout, with no
            // callback.
            PresenterFactory.Open(PresenterFactory.Type.TutorialHelp, new TutorialHelpPresenter.Param() { state = TutorialHelpControl.STATE.Inventory }, null);
        }

        protected override void OnBack()
        {
            // Back steps one level out: Info and Sell go to Main, Levelup and Upgrade go to Info,
            // SelectAlbum restores the main layout, and Main leaves the scene.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

            switch ((StateType)State)
            {
                case StateType.Main:
                    {
                        sceneView.CategoryView.SetBasicOrder();
                        LoadingIndicator.Active(2033);
                        // Both branches open the previous scene; when that scene was the Lobby it
                        // is named explicitly.
                        if (SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Lobby)
                        {
                            this.SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
                        }
                        else
                        {
                            this.SetStateOpenScene(SceneControl.PrevSceneId);
                        }

                    }
                    break;

                case StateType.Info:
                    {
                        // The selection is dropped before Main, so the next Info entry starts from
                        // a fresh tap.
                        selectedCard = null;
                        selectedArtist = null;
                        this.ClearMaterialCards();

                        this.SetStateMain(true);
                    }
                    break;

                case StateType.Sell:
                    {
                        selectedCard = null;
                        selectedArtist = null;
                        this.ClearMaterialCards();

                        this.SetStateMain(true);
                    }
                    break;

                case StateType.Levelup:
                    {
                        // selectedCard and selectedArtist are kept, so SetStateInfo shows the same
                        // card again.
                        this.ClearMaterialCards();

                        this.SetStateInfo(true);
                    }
                    break;

                case StateType.Upgrade:
                    {
                        this.ClearMaterialCards();

                        this.SetStateInfo(true);
                    }
                    break;

                case StateType.SelectAlbum:
	                {
                        // Brings back the Main views and the back and help buttons, then returns
                        // to Main for the current album with a full reload.
                        sceneView.CategoryView.Active();
                        sceneView.CollectView.Show();
                        sceneView.HeadLineView.Show();
                        sceneView.LeagueButtonView.Show();
	                    sceneView.BtnBack.gameObject.SetActive(true);
	                    sceneView.BtnHelp.gameObject.SetActive(true);

                        this.sceneView.ShowMainLayout();

                        this.SetStateMain(true);

                        BackgroundImage.Instance.CoverLayout();
                        TopView.Instance.Show();
	                }
		            break;
            }
        }

        private void SetStateMain(bool isReload)
        {
            this.SetState(StateType.Main);

            // SelectedAlbum must not be null; its name, small image, grade and theme feed the
            // header.
            Album album = InventoryControl.SelectedAlbum;

            InvenMainView.Param param;
            param = new InvenMainView.Param();
            param.albumName = album.Data.Name;
            param.albumPath = album.Data.ImageSmallPath;
            param.gradeEmpty = LocaleControl.GetString(30300007L);
            param.grade = album.Grade;
            // Without theme data the level and name are blank. With theme data the level reads as
            // the localized level header followed by ThemeLevel.
            if (null != album.ThemeData)
            {
                param.themeLevel = string.Format("{0} {1}", LocaleControl.GetString(30000008L), album.ThemeLevel);
                param.themeName = album.ThemeData.Name;
            }
            else
            {
                param.themeLevel = string.Empty;
                param.themeName = string.Empty;
            }
            param.score = album.Bonus;
            param.rave = string.Empty;
            // ThemeLevel 1, 2 and 3 each pick a localized rave text; any other level leaves it
            // empty.
            switch (album.ThemeLevel)
            {
                case 1:
                    param.rave = LocaleControl.GetString(30100018L);
                    break;

                case 2:
                    param.rave = LocaleControl.GetString(30100019L);
                    break;

                case 3:
                    param.rave = LocaleControl.GetString(30100020L);
                    break;
            }

            this.sceneView.ShowMainLayout();
            this.sceneView.MainView.Refresh(param);
            this.sceneView.MainView.RefreshScroller();
            // After the scroller is rebuilt, the pager jumps to the selected album without
            // animation.
            this.sceneView.MainView.JumpToDataIndex(InventoryControl.SelectedAlbumIndex, false);

            // The rebuild comes after SetState, so the grid uses Main's plain category filter.
            this.UpdateDisplayCardList();
            this.RefreshCardList(isReload);
        }

        private void SetStateInfo(bool isReload)
        {
            // Info works with a null card for an empty album slot: isMaxLevel is false, the param
            // is marked empty, and the status param shows placeholder text. selectedArtist must
            // still be set.
            this.SetState(StateType.Info);

            Album album = InventoryControl.SelectedAlbum;

            Card card = this.selectedCard;
            string artistName = this.selectedArtist.Name;
            bool isMaxLevel = (null != card ? card.IsMaxLevel : false);

            InvenInfoView.Param param;
            param = new InvenInfoView.Param();
            param.albumName = album.Data.Name;
            param.albumPath = album.Data.ImageSmallPath;
            param.statusParam = GetStatusParam(card, artistName, isMaxLevel);
            param.abilityParam = ViewControl.GetCardAbilityParam(card);
            param.notice = LocaleControl.GetString(20403180L);
            param.upgradeText = LocaleControl.GetString(20404028L);
            param.levelupText = LocaleControl.GetString(20404027L);
            param.unequipText = LocaleControl.GetString(20404030L);
            param.equipText = LocaleControl.GetString(20404029L);
            if (null != card)
            {
                param.isEmpty = false;

                param.isFavorite = card.IsFavorite(UserControl.FavoriteCard);
                param.isEquip = card.IsEquip;
                param.isLock = card.IsLock;
                param.isMaxLevel = card.IsMaxLevel;
            }
            else
            {
                param.isEmpty = true;
            }
            // The event flags are read on every refresh, so the view reflects whichever events are
            // open at that moment.
            param.isOpenProbabilityEvent = GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_PROBABILITY_UP);
            param.isOpenDiscountEvent = GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_DISCOUNT);

            string backInfoString = LocaleControl.GetString(30300005L);
            // The layout is rebuilt only when the info view is inactive or a reload is requested.
            // Refreshes after favorite, lock, equip or unequip pass false and keep the current
            // layout.
            if (false == this.GetActiveInHierarchy(this.sceneView.InfoView.gameObject) || isReload)
            {
                this.sceneView.ShowInfoLayout(new string[] { backInfoString });
            }

            this.sceneView.InfoView.Refresh(param);

            // The rebuild here narrows the grid to the selected artist's cards through
            // ExtractWithArtist.
            this.UpdateDisplayCardList();
            this.RefreshCardList(isReload);
        }

        private void SetStateSell(bool isReload)
        {
            this.SetState(StateType.Sell);

            InvenSellView.Param param;
            param = new InvenSellView.Param();
            // Sums SellPrice over the materials, skipping nulls. For example, three cards priced
            // 100, 200 and 300 give rhythmPoint 600 and number 3.
            if (null != this.materialCards)
            {
                int totalPoint = 0;
                int sellSize = this.materialCards.Count;
                for (int i = 0; i < sellSize; ++i)
                {
                    Card sellCard = this.materialCards[i];
                    if (null == sellCard)
                    {
                        continue;
                    }
                    totalPoint += sellCard.SellPrice;
                }
                // number is the list count, so any null entries are counted too.
                param.number = sellSize;
                param.rhythmPoint = totalPoint;
            }

            this.sceneView.ShowSellLayout(new string[] { LocaleControl.GetString(30300002L) });

            this.sceneView.SellView.Refresh(param);

            // The sell tray has MaxSellCount slots; slots past the end of the list get the
            // placeholder param from GetMaterialCardParam.
            this.sceneView.SellView.SetSlot(InventoryControl.MaxSellCount, (dataIndex, index) =>
            {
                return GetMaterialCardParam(this.materialCards, index);
            });

            // The grid is rebuilt under ExtractWithSafety, which hides favorite, equipped and
            // locked cards.
            this.UpdateDisplayCardList();
            this.RefreshCardList(isReload);
        }

		private void SetStateSelectAlbum(bool isReload)
	    {
	        // Only the layout and background change here and the grid is not rebuilt.
	        // UpdateDisplayCardList has no SelectAlbum case, so a rebuild in this state would
	        // leave the list empty.
	        this.SetState(StateType.SelectAlbum);

	        this.sceneView.ShowSelectAlbumLayout();

            BackgroundImage.Instance.Inactive();
	        BackgroundImage.Instance.NormalLayout(1);
	    }

		private void OnSelectAlbumClick(GameObject obj)
		{
		    // The cell name is parsed as the display album index. Picking a different album moves
		    // the pager and reloads Main; picking the current one only resets State to Main and
		    // keeps the grid as it was.
		    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            sceneView.CategoryView.Show();
            sceneView.CollectView.Show();
            sceneView.HeadLineView.Show();
            sceneView.LeagueButtonView.Show();
		    sceneView.BtnBack.gameObject.SetActive(true);
		    sceneView.BtnHelp.gameObject.SetActive(true);

            sceneView.ShowMainLayout();

		    int selectedIndex = int.Parse(obj.name);
		    if (selectedIndex != InventoryControl.SelectedAlbumIndex)
		    {
		        sceneView.MainView.JumpToDataIndex(selectedIndex, false);
		        InventoryControl.SelectedAlbumIndex = selectedIndex;
                SetStateMain(true);
		    }
		    else
		    {
		        this.SetState(StateType.Main);
		    }
            BackgroundImage.Instance.CoverLayout();
		    TopView.Instance.Show();
		}

        private int GetAccrueExp()
        {
            // Projected total exp: the selected card's accrued exp plus what each material would
            // add according to Card.GetMaterialExp. For example, 1200 accrued plus materials worth
            // 300 and 500 gives 2000.
            int accrueExp = selectedCard.AccrueExp;

            for (int i = 0; i < this.materialCards.Count; ++i)
            {
                Card materialCard = this.materialCards[i];
                if (null == materialCard)
                {
                    continue;
                }
                accrueExp += selectedCard.GetMaterialExp(materialCard);
            }
            return accrueExp;
        }

        private CardBalanceDataWrapper.Data GetData()
        {
            // Looks up the balance row for the card's grade at the projected exp; GetLevel,
            // GetMaxExp, GetScore and GetEnergy all read from this row.
            int accrueExp = this.GetAccrueExp();
            CardBalanceDataWrapper.Data data = CardBalanceDataWrapper.GetDataWithAccrueExp(selectedCard.Grade, accrueExp);

            return data;
        }

        private int GetLevel()
        {
            CardBalanceDataWrapper.Data data = this.GetData();
            
            // Levels gained, clamped at zero. A level 5 card whose projected row is level 8 gains
            // 3, and a row below the current level gives 0.
            int level = data.Level - selectedCard.Level;
            if (level < 0)
            {
                level = 0;
            }
            return level;
        }

        private int GetExp()
        {
            // Repeats GetData's lookup because the projected exp itself is also needed for the
            // subtraction.
            int accrueExp = this.GetAccrueExp();
            CardBalanceDataWrapper.Data data = CardBalanceDataWrapper.GetDataWithAccrueExp(selectedCard.Grade, accrueExp);

            // Exp inside the projected level is the projected total minus the row's accrued
            // threshold. For example, 2000 projected against a row starting at 1800 shows 200.
            return (accrueExp - data.CardAccrueExp);
        }

        private int GetMaxExp()
        {
            CardBalanceDataWrapper.Data data = this.GetData();

            // The exp span of the projected level, passed as the bar maximum.
            return data.CardExp;
        }

        private int GetMaterialExp()
        {
            // Material exp alone, without the card's own accrued exp. Materials worth 300 and 500
            // give 800.
            int exp = 0;
            for (int i = 0; i < this.materialCards.Count; ++i)
            {
                Card materialCard = this.materialCards[i];
                if (null == materialCard)
                {
                    continue;
                }
                exp += this.selectedCard.GetMaterialExp(materialCard);
            }
            return exp;
        }

        private int GetScore()
        {
            CardBalanceDataWrapper.Data data = this.GetData();
            // Score gain is the row's score, raised by a percentage for IsPrism or IsSign cards,
            // minus the card's current score, clamped at zero.
            int score = data.Score;

            // 퀄리티 카드인 경우
            if (selectedCard.IsPrism)
            {
                // The percent bonus is truncated to an int. A row score of 1000 with a percentage
                // field of 15 adds 150, for a total of 1150.
                score += (int)(data.Score * (data.SignPrismScore / 100f));
            }
            else if (selectedCard.IsSign)
            {
                score += (int)(data.Score * (data.PrismScore / 100f));
            }

            int result = score - selectedCard.Score;
            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        private int GetEnergy()
        {
            CardBalanceDataWrapper.Data data = this.GetData();

            // Energy gain from the projected row over the current energy, never negative.
            int energy = data.Energy - selectedCard.Energy;
            if (energy < 0)
            {
                energy = 0;
            }
            return energy;
        }

        private int GetPrice()
        {
            // Sums MaterialPrice over the materials. While the discount event is open, each price
            // is scaled by one minus the event value taken as a percent, and the fraction is
            // truncated per card before summing.
            int price = 0;

            bool isDiscount = GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_DISCOUNT);
            // The event value is read as a percent, so 25 becomes a factor of about 0.25.
            double discountValue = GameEventControl.GetGameEventValue(GameEventType.INTENSIFY_DISCOUNT) * 0.01f;

            for (int i = 0; i < this.materialCards.Count; ++i)
            {
                Card materialCard = materialCards[i];
                if (null == materialCard)
                {
                    continue;
                }

                int materialPrice = 0;
                if (isDiscount)
                {
                    materialPrice = (int)(System.Math.Truncate(materialCard.MaterialPrice * (1.0 - discountValue)));
                }
                else
                {
                    materialPrice = materialCard.MaterialPrice;
                }

                price += materialPrice;
            }
            return price;
        }

        private void SetStateLevelup(bool isReload, SelectType selectType, bool isEventReload = false)
        {
            // The projected values come from materialCards, so callers change the list first and
            // then call this to redraw. isEventReload is handed to the view together with
            // isReload.
            this.SetState(StateType.Levelup);
            int level = GetLevel();
            int exp = GetExp();
            int maxExp = GetMaxExp();
            int materialExp = GetMaterialExp();
            int score = GetScore();
            int energy = GetEnergy();
            int price = GetPrice();

            Card card = this.selectedCard;
            string artistName = this.selectedArtist.Name;
            // Max level is judged on the projected level, so a level 8 card with max 10 and a gain
            // of 2 already counts as maxed.
            bool isMaxLevel = (card.Level + level >= card.MaxLevel);

            InvenLevelupView.Param param;
            param = new InvenLevelupView.Param();
            param.statusParam = GetStatusParam(card, artistName, isMaxLevel, level, exp, maxExp, materialExp);
            param.abilityParam = ViewControl.GetCardAbilityParam(card, score, energy);
            param.materialParams = new List<InvenMaterialCardView.Param>();
            param.price = price;
            // Event status, current time and close times are passed as functions rather than
            // values, so the view can read them whenever it needs.
            param.isOpenProbabilityEventFunc = () => { return GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_PROBABILITY_UP); };
            param.isOpenDiscountEventFunc = () => { return GameEventControl.IsOpenGameEvent(GameEventType.INTENSIFY_DISCOUNT); };
            param.nowFunc = () => { return TimeControl.CurrentTime; };
            param.probabilityEventCloseTimeFunc = () => { return GameEventControl.GetEventCloseTime(GameEventType.INTENSIFY_PROBABILITY_UP); };
            param.discountEventCloseTimeFunc = () => { return GameEventControl.GetEventCloseTime(GameEventType.INTENSIFY_DISCOUNT); };
            param.probabilityEventText = LocaleControl.GetString(20403602L);
            param.discountEventText = LocaleControl.GetString(20403601L);

            // One param is built per material slot up to MaxMaterial; empty slots get the
            // placeholder from GetMaterialCardParam.
            for (int i = 0; i < InventoryControl.MaxMaterial; ++i)
            {
                param.materialParams.Add(GetLevelupMaterialCardParam(this.selectedCard, this.materialCards, i));
            }

            string backInfoString = LocaleControl.GetString(30300005L);
            string backLevelupString = LocaleControl.GetString(30300003L);
            // The layout is rebuilt only when the levelup view is inactive, so material changes
            // refresh the values in place.
            if (false == this.GetActiveInHierarchy(this.sceneView.LevelupView.gameObject))
            {
                this.sceneView.ShowLevelupLayout(new string[] { backInfoString, backLevelupString });
            }

            this.sceneView.LevelupView.Refresh(param, isReload, isEventReload);

            // Auto skips the rebuild, because OnAutoSelect rebuilds once after all its picks.
            if (SelectType.Manual == selectType)
            {
                this.UpdateDisplayCardList();
            }
            this.RefreshCardList(isReload);
        }

        /// <summary>
        /// 하이라키상에서 현재 오브젝트가 활성화 되어있는지 확인
        /// </summary>
        private bool GetActiveInHierarchy(GameObject go)
        {
            // activeInHierarchy is false when the object or any of its parents is inactive.
            return go.activeInHierarchy;
        }

        private void SetStateUpgrade(bool isReload)
        {
            this.SetState(StateType.Upgrade);

            // Upgrade takes one material at index 0. Its UpgradePrice is the price, and an empty
            // list shows 0.
            Card card = this.selectedCard;
            string artistName = this.selectedArtist.Name;
            bool isMaxLevel = (null != card ? card.IsMaxLevel : false);

            InvenUpgradeView.Param param;
            param = new InvenUpgradeView.Param();
            param.statusParam = GetStatusParam(card, artistName, isMaxLevel);
            param.abilityParam = ViewControl.GetCardAbilityParam(card);
            param.materialParam = GetMaterialCardParam(this.materialCards, 0);
            if (null != materialCards && 0 < materialCards.Count)
            {
                param.price = materialCards[0].UpgradePrice;
            }
            else
            {
                param.price = 0;
            }

            string backInfoString = LocaleControl.GetString(30300005L);
            string backUpgradeString = LocaleControl.GetString(30300004L);
            // Unlike the levelup state, the upgrade layout is rebuilt on every call.
            this.sceneView.ShowUpgradeLayout(new string[] { backInfoString, backUpgradeString });

            this.sceneView.UpgradeView.Refresh(param);

            // The grid uses ExtractWithUpgrade, so only cards with the same album, artist, grade
            // and level as the target remain.
            this.UpdateDisplayCardList();

            this.RefreshCardList(isReload);
        }

        private void SetCategory(CategoryType type)
        {
            // Persists the category, updates the category buttons, then rebuilds and re-slots the
            // grid under the new filter.
            Category = type;

            switch (type)
            {
                case CategoryType.All:
                    this.sceneView.CategoryView.SelectAll();

                    break;

                case CategoryType.Album:
                    this.sceneView.CategoryView.SelectAlbum();
                    break;
            }

            UpdateDisplayCardList();
            RefreshCardList(true);
        }

        private void UpdateDisplayCardList()
        {
            // Rebuilds displayCards from InventoryControl.CardMap with the filter for the current
            // State, then sorts it. In SelectAlbum no case matches, so the list comes out empty.
            if (null == this.displayCards)
            {
                this.displayCards = new List<Card>();
            }
            this.displayCards.Clear();

            // The explicit enumerator visits each card in the map once.
            Dictionary<long, Card>.Enumerator e = InventoryControl.CardMap.GetEnumerator();
            while (e.MoveNext())
            {
                Card card = e.Current.Value;
                switch ((StateType)State)
                {
                    case StateType.Main:
                        this.Extract(card);
                        break;
                    case StateType.Info:
                        this.ExtractWithArtist(card, this.selectedArtist);
                        break;
                    case StateType.Sell:
                        this.ExtractWithSafety(card, this.selectedCard);
                        break;
                    case StateType.Levelup:
                        this.ExtractWithSafety(card, this.selectedCard);
                        break;
                    case StateType.Upgrade:
                        this.ExtractWithUpgrade(card, this.selectedCard);
                        break;
                }
            }

            // Sort keys in order: grade (true puts higher values first), chart index ascending,
            // artist code ascending, Data.Type descending, theme index descending, level (true
            // puts higher first), and finally artist name through CompareTo.
            this.displayCards.Sort((l, r) =>
            {
                CardGrade leftOrder = (IsGradeAscending ? l.Grade : r.Grade);
                CardGrade rightOrder = (IsGradeAscending ? r.Grade : l.Grade);
                int leftLevel = (IsLevelAscending ? l.Level : r.Level);
                int rightLevel = (IsLevelAscending ? r.Level : l.Level);
                // With IsGradeAscending true, l of grade value 2 and r of 3 give leftOrder 2 below
                // 3, which returns 1, so r sorts before l.
                if (leftOrder < rightOrder)
                {
                    return 1;
                }
                else if (leftOrder > rightOrder)
                {
                    return -1;
                }
                else
                {
                    CardDataWrapper.Data leftData = l.Data;
                    CardDataWrapper.Data rightData = r.Data;

                    if (leftData.ChartData.Index < rightData.ChartData.Index)
                    {
                        return -1;
                    }
                    else if (leftData.ChartData.Index > rightData.ChartData.Index)
                    {
                        return 1;
                    }
                    else if (leftData.ArtistCode < rightData.ArtistCode)
                    {
                        return -1;
                    }
                    else if (leftData.ArtistCode > rightData.ArtistCode)
                    {
                        return 1;
                    }
                    else if (leftData.Type < rightData.Type)
                    {
                        return 1;
                    }
                    else if (leftData.Type > rightData.Type)
                    {
                        return -1;
                    }
                    else if (leftData.ThemeData.Index < rightData.ThemeData.Index)
                    {
                        return 1;
                    }
                    else if (leftData.ThemeData.Index > rightData.ThemeData.Index)
                    {
                        return -1;
                    }
                    else if (leftLevel < rightLevel)
                    {
                        return 1;
                    }
                    else if (leftLevel > rightLevel)
                    {
                        return -1;
                    }
                    else
                    {
                        // Reached only when every earlier key ties. List.Sort is not a stable
                        // sort, so cards that compare equal here may swap places between rebuilds.
                        return l.ArtistName.CompareTo(r.ArtistName);
                    }
                }
            });
        }

        private void RefreshCardList(bool isReload = true)
        {
            // isReload resets the grid's slot count and cell callback from displayCards; otherwise
            // the scroller only refreshes the cells it already has.
            if (isReload)
            {
                this.sceneView.CollectView.SetSlot(this.displayCards.Count, (dataIndex, index) =>
                {
                    return GetCollectCardParam(this.displayCards, index);
                });
            }
            else
            {
                this.sceneView.CollectView.RefreshScroller();
            }
        }

        /// <summary>
        /// 인벤토리 카드 추출.
        /// </summary>
        private void ExtractWithArtist(Card card, ArtistDataWrapper.Data artist)
        {
            // Keeps only cards of the given artist and then applies the category filter; a null
            // artist drops every card.
            if (null == artist)
            {
                return;
            }

            if (card.Data.ArtistCode != artist.Code)
            {
                return;
            }

            this.Extract(card);
        }

        /// <summary>
        /// 인벤토리 카드 추출.
        /// </summary>
        private void ExtractWithSafety(Card card, Card selectedCard)
        {
            // Drops favorite, equipped and locked cards and the selected card itself, so none of
            // them can be offered for sale or as levelup material.
            if (card.IsFavorite(UserControl.FavoriteCard))
            {
                return;
            }

            if (card.IsEquip || card.IsLock)
            {
                return;
            }

            if (null != selectedCard)
            {
                if (card.ObjectId == selectedCard.ObjectId)
                {
                    return;
                }
            }

            this.Extract(card);
        }

        /// <summary>
        /// 인벤토리에서 강화할 수 있는 카드 추출
        /// </summary>
        /// <param name="card"></param>
        /// <param name="selectedCard">강화될 카드</param>
        private void ExtractWithUpgrade(Card card, Card selectedCard)
        {
            // With a selected card, a candidate must match its album, artist, grade and level
            // exactly. With no selected card, only the favorite, equip and lock checks apply.
            if (card.IsFavorite(UserControl.FavoriteCard))
            {
                return;
            }

            if (card.IsEquip || card.IsLock)
            {
                return;
            }

            if (null != selectedCard)
            {
                if (card.ObjectId == selectedCard.ObjectId)
                {
                    return;
                }

                if (card.Data.AlbumCode != selectedCard.Data.AlbumCode)
                {
                    return;
                }

                if (card.Data.ArtistCode != selectedCard.Data.ArtistCode)
                {
                    return;
                }

                if (card.Grade != selectedCard.Grade)
                {
                    return;
                }

                if (card.Level != selectedCard.Level)
                {
                    return;
                }
            }

            this.Extract(card);
        }

        /// <summary>
        /// 인벤토리 카드 추출.
        /// </summary>
        private void Extract(Card card)
        {
            // The final category gate shared by every filter; Album compares the card's album code
            // to InventoryControl.SelectedAlbumCode.
            switch (Category)
            {
                case CategoryType.All:
                    {
                        this.displayCards.Add(card);
                    }
                    break;

                case CategoryType.Album:
                    {
                        if (card.Data.AlbumData.Code == InventoryControl.SelectedAlbumCode)
                        {
                            this.displayCards.Add(card);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 소재 카드 등록.
        /// * 소재 카드는 인벤토리 자동정렬 설정에 영향이 없음.
        /// </summary>
        private void RegistMaterialCard(Card card)
        {
            // There is no MaxMaterial check here, because LevelUp checks the count before calling.
            // The material scroll is set to 1.0 for up to five cards and to 0.0 beyond that.
            if (null != card)
            {
                card.IsMaterial = true;
                this.materialCards.Add(card);

                if (this.materialCards.Count <= 5)
                {
                    this.sceneView.LevelupView.SetMaterialScroll(1.0f);
                }
                else
                {
                    this.sceneView.LevelupView.SetMaterialScroll(0.0f);
                }
            }
        }

        /// <summary>
        /// 소재 카드 등록 해제.
        /// * 소재 카드는 인벤토리 자동정렬 설정에 영향이 없음.
        /// </summary>
        private void UnregistMaterialCard(Card card)
        {
            // List.Remove removes the first matching entry. The scroll value then follows the same
            // five-card rule on the new count.
            if (null != card)
            {
                card.IsMaterial = false;
                this.materialCards.Remove(card);

                if (this.materialCards.Count <= 5)
                {
                    this.sceneView.LevelupView.SetMaterialScroll(1.0f);
                }
                else
                {
                    this.sceneView.LevelupView.SetMaterialScroll(0.0f);
                }
            }
        }

        /// <summary>
        /// 소재 카드 등록 해제.
        /// * 소재 카드는 인벤토리 자동정렬 설정에 영향이 없음.
        /// </summary>
        private void ClearMaterialCards()
        {
            // Cards in the current display list and in the material list have their IsMaterial
            // flag cleared. The material list is then emptied.
            int displayCardCount = this.displayCards.Count;
            for (int i = 0; i < displayCardCount; ++i)
            {
                Card displayCard = this.displayCards[i];
                if (null == displayCard)
                {
                    continue;
                }
                displayCard.IsMaterial = false;
            }
            for (int i = 0; i < this.materialCards.Count; ++i)
            {
                Card materialCard = this.materialCards[i];
                if (null == materialCard)
                {
                    continue;
                }
                materialCard.IsMaterial = false;
            }
            this.materialCards.Clear();
            // The scroll is reset to the value used for five or fewer materials.
            this.sceneView.LevelupView.SetMaterialScroll(1.0f);
        }

        /// <summary>
        /// 소재 카드 등록.
        /// * 소재 카드는 인벤토리 자동정렬 설정에 영향이 없음.
        /// </summary>
        private void RegistSellCard(Card card)
        {
            // Once MaxSellCount is reached the card is ignored; OnCollectCard checks the same
            // limit first so it can play the fail sound.
            if (InventoryControl.MaxSellCount <= this.materialCards.Count)
            {
                return;
            }

            if (null != card)
            {
                card.IsMaterial = true;
                this.materialCards.Add(card);
            }
        }

        /// <summary>
        /// 소재 카드 등록 해제.
        /// * 소재 카드는 인벤토리 자동정렬 설정에 영향이 없음.
        /// </summary>
        private void UnregistSellCard(Card card)
        {
            // Unlike UnregistMaterialCard, this leaves the levelup material scroll untouched.
            if (null != card)
            {
                card.IsMaterial = false;
                this.materialCards.Remove(card);
            }
        }

        /// <summary>
        /// Expand/All/Album 카테고리 분류 변경.
        /// </summary>
        private void OnCategory(CategoryType type)
        {
            // Plays the click sound, then SetCategory saves and applies the new filter.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            this.SetCategory(type);
        }

        private void OnList()
        {
            // Opens the theme guide for the selected album with no result callback.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new CardThemeGuidePresenter.Param
            {
                album = InventoryControl.SelectedAlbum,
            };
            PresenterFactory.Open(PresenterFactory.Type.CardThemeGuide, param, null);
        }

        /// <summary>
        /// 메인 카드 선택.
        /// </summary>
        private void OnMainCard(GameObject go)
        {
            // The tapped cell's name is the slot index into the album's parallel Cards and Artists
            // lists. A parse failure or bad index throws and is caught, so the tap is ignored. An
            // empty slot gives a null card, which Info shows as empty.
            try
            {
                int index = int.Parse(go.name);
                Album album = InventoryControl.SelectedAlbum;
                if (null != album)
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                    this.selectedCard = album.Cards[index];
                    this.selectedArtist = album.Artists[index];
                    this.SetStateInfo(true);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// 대상/소재 카드 상세보기.
        /// </summary>
        private void OnDetail()
        {
            // selectedCard must not be null, since Preload is called on it at once. Its assets
            // load in the CardDetail group, and the popup opens only after PreloadTexture reports
            // completion.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            Card card = this.selectedCard;
            card.Preload("CardDetail", true);

            LoadingIndicator.Active(1035);
            PreloadControl.PreloadTexture("CardDetail", () =>
            {
                LoadingIndicator.Complete();

                var param = new CardDetailPopup.Param();
                // Popup texts come from locale entry 5000 by type and index; the height and weight
                // texts are format patterns filled with the artist's data.
                param.title = LocaleControl.GetString(5000, LocaleType.Title, 0);
                param.btnOkText = LocaleControl.GetString(5000, LocaleType.Button, 0);
                param.artistName = card.Data.ArtistData.Name;
                param.themeName = card.Data.ThemeData.Name;
                param.level = string.Format("{0} {1}", LocaleControl.GetString(30000008L), card.Level);
                param.cardParam = ViewControl.GetCardLargeParam(card, true);
                param.abilityParam = ViewControl.GetCardAbilityParam(card);
                param.realNameHeader = LocaleControl.GetString(5000, LocaleType.Message, 0);
                param.birthdayHeader = LocaleControl.GetString(5000, LocaleType.Message, 1);
                param.bloodTypeHeader = LocaleControl.GetString(5000, LocaleType.Message, 2);
                param.heightHeader = LocaleControl.GetString(5000, LocaleType.Message, 3);
                param.height = string.Format(LocaleControl.GetString(5000, LocaleType.Message, 4), card.Data.ArtistData.Height);
                param.weightHeader = LocaleControl.GetString(5000, LocaleType.Message, 5);
                param.weight = string.Format(LocaleControl.GetString(5000, LocaleType.Message, 6), card.Data.ArtistData.Weight);
                param.albumNameHeader = LocaleControl.GetString(5000, LocaleType.Message, 7);
                param.albumReleaseHeader = LocaleControl.GetString(5000, LocaleType.Message, 8);
                param.realName = card.Data.ArtistData.RealName;
                param.birthday = card.Data.ArtistData.Birthday;
                param.bloodType = card.Data.ArtistData.BloodType;
                param.albumName = card.Data.AlbumData.Name;
                param.albumRelease = card.Data.AlbumData.ReleaseTime;
                Popup.Open("Popup_Card_Detail", param, null, null);
            });
        }

        /// <summary>
        /// 카드 즐겨찾기.
        /// </summary>
        private void OnFavorite()
        {
            // Sets the favorite on the server. On 1000 a toast shows and Info refreshes without
            // rebuilding the layout, on -7000 a notice popup opens, and any other code goes to
            // ApiExceptControl.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            Card card = this.selectedCard;
            if (null != card)
            {
                LoadingIndicator.Active(78);
                InventoryControl.FavoriteCard(card, (responseCode) =>
                {
                    LoadingIndicator.Complete();
                    if (1000 == responseCode)
                    {
                        Toast.Active(LocaleControl.GetString(20403128L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                        SetStateInfo(false);
                    }
                    else if(-7000 == responseCode)
                    {
                        ViewControl.OpenNotice1BtnPopup(5007);
                    } else
                    {
                        ApiExceptControl.Except(responseCode);
                    }
                });
            }
        }

        /// <summary>
        /// 카드 잠금/잠금해제.
        /// </summary>
        private void OnLock()
        {
            // Picks Unlock or Lock from the card's current IsLock, each with its own sound and
            // loading indicator; the responses are handled as in OnFavorite.
            Card card = this.selectedCard;
            if (null != card)
            {
                if (card.IsLock)
                {
                    SoundFx.Play(AssetPathControl.SOUND_UNLOCK_CARD_INVENTORY);

                    LoadingIndicator.Active(79);
                    InventoryControl.Unlock(card, (responseCode) =>
                    {
                        LoadingIndicator.Complete();
                        if (1000 == responseCode)
                        {
                            Toast.Active(LocaleControl.GetString(20403125L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                            SetStateInfo(false);
                        }
                        else if(-7000 == responseCode)
                        {
                            ViewControl.OpenNotice1BtnPopup(5007);
                        } else
                        {
                            ApiExceptControl.Except(responseCode);
                        }
                    });
                }
                else
                {
                    SoundFx.Play(AssetPathControl.SOUND_LOCK_CARD_INVENTORY);

                    LoadingIndicator.Active(80);
                    InventoryControl.Lock(card, (responseCode) =>
                    {
                        LoadingIndicator.Complete();
                        if (1000 == responseCode)
                        {
                            Toast.Active(LocaleControl.GetString(20403124L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                            SetStateInfo(false);
                        }
                        else if(-7000 == responseCode)
                        {
                            ViewControl.OpenNotice1BtnPopup(5007);
                        } else
                        {
                            ApiExceptControl.Except(responseCode);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 카드 레벨업.
        /// </summary>
        private void OnLevelup()
        {
            // Clears the materials and stores the current event values into InventoryControl
            // before entering Levelup, passing isEventReload as true.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            Card card = this.selectedCard;
            if (null != card)
            {
                ClearMaterialCards();
                InventoryControl.ProbabilityEventValue = GameEventControl.GetGameEventValue(GameEventType.INTENSIFY_PROBABILITY_UP);
                InventoryControl.DiscountEventValue = GameEventControl.GetGameEventValue(GameEventType.INTENSIFY_DISCOUNT);
                SetStateLevelup(true, SelectType.Manual, true);
            }
        }

        /// <summary>
        /// 카드 업그레이드.
        /// </summary>
        private void OnUpgrade()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            Card card = this.selectedCard;
            if (null != card)
            {
                // An R grade card at max level cannot be upgraded: it gets a toast and the state
                // stays Info.
                if (CardGrade.R == card.Grade && card.IsMaxLevel)
                {
                    SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);
                    Toast.Active(LocaleControl.GetString(20403165L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                    return;
                }

                ClearMaterialCards();
                SetStateUpgrade(true);
            }
        }

        /// <summary>
        /// 카드 장착.
        /// </summary>
        private void OnEquip()
        {
            // The card already equipped for this artist is found by selectedArtist.Index in the
            // selected album's Cards list, and it can be null for an empty slot. The presenter
            // gets both cards, and Info refreshes whatever the result.
            Card selectedCard = this.selectedCard;
            if (null != selectedCard)
            {
                Card equippedCard = InventoryControl.SelectedAlbum.Cards[selectedArtist.Index];

                var param = new CardEquipPresenter.Param
                {
                    artistName = selectedArtist.Name,
                    selectedCard = this.selectedCard,
                    equippedCard = equippedCard
                };
                PresenterFactory.Open(PresenterFactory.Type.CardEquip, param, (result) =>
                {
                    SetStateInfo(false);
                });
            }
        }

        /// <summary>
        /// 카드 장착 해제.
        /// </summary>
        private void OnUnequip()
        {
            // Responses are handled as in OnFavorite: success shows a toast and refreshes Info in
            // place.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

            Card card = this.selectedCard;
            if (null != card)
            {
                LoadingIndicator.Active(81);
                InventoryControl.Unequip(card, (responseCode) =>
                {
                    LoadingIndicator.Complete();
                    if (1000 == responseCode)
                    {
                        Toast.Active(LocaleControl.GetString(20403127L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                        SetStateInfo(false);
                    }
                    else if(-7000 == responseCode)
                    {
                        ViewControl.OpenNotice1BtnPopup(5007);
                    } else
                    {
                        ApiExceptControl.Except(responseCode);
                    }
                });
            }
        }

        /// <summary>
        /// 소재 카드 선택 해제.
        /// </summary>
        private void OnSellCard(GameObject go)
        {
            // Tapping a tray slot removes that card from the sale. The cell name is the index into
            // materialCards, and an index past the list end throws and is caught, so the tap is
            // ignored.
            try
            {
                int index = int.Parse(go.name);

                Card card = this.materialCards[index];
                if (null != card)
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

                    UnregistSellCard(card);
                    SetStateSell(false);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// 카드 판매.
        /// </summary>
        private void OnSellExecute()
        {
            // The presenter receives materialCards. Its callback clears the materials and reloads
            // Sell whatever the result, which rebuilds the grid from CardMap.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new CardSellPresenter.Param
            {
                sellCards = this.materialCards,
            };
            PresenterFactory.Open(PresenterFactory.Type.CardSell, param, (result) =>
            {
                ClearMaterialCards();
                SetStateSell(true);
            });
        }

        /// <summary>
        /// 소재 카드 등록 해제.
        /// </summary>
        private void OnLevelupMaterial(GameObject go)
        {
            // The parent's name holds the slot index; an out-of-range slot throws and is caught.
            try
            {
                Transform parent = go.transform.parent;
                int materialIndex = int.Parse(parent.name);

                Card card = this.materialCards[materialIndex];
                if (null != card)
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

                    UnregistMaterialCard(card);
                    SetStateLevelup(false, SelectType.Manual);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// 카드 레벨업 실행.
        /// </summary>
        private void OnLevelupExecute()
        {
            // Does nothing without materials. After the presenter closes, a card that reached max
            // level returns to Info; otherwise the event values are stored again and Levelup
            // reloads for the next round.
            if (this.materialCards.Count <= 0)
            {
                return;
            }

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new CardLevelupPresenter.Param
            {
                selectedCard = this.selectedCard,
                materialCards = this.materialCards,
            };
            PresenterFactory.Open(PresenterFactory.Type.CardLevelup, param, (result) =>
            {
                this.ClearMaterialCards();

                if (this.selectedCard.IsMaxLevel)
                {
                    this.SetStateInfo(true);
                }
                else
                {
                    InventoryControl.ProbabilityEventValue
                        = GameEventControl.GetGameEventValue(GameEventType.INTENSIFY_PROBABILITY_UP);
                    InventoryControl.DiscountEventValue
                        = GameEventControl.GetGameEventValue(GameEventType.INTENSIFY_DISCOUNT);

                    this.SetStateLevelup(true, SelectType.Manual, false);
                }
            });
        }

        /// <summary>
        /// 소재 카드 등록 해제.
        /// </summary>
        private void OnUpgradeMaterial()
        {
            try
            {
                // Removes the single upgrade material. With an empty list the index throws, and
                // the catch skips the refresh.
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

                Card card = this.materialCards[0];
                if (null != card)
                {
                    card.IsMaterial = false;
                    this.materialCards.Remove(card);
                }
                SetStateUpgrade(false);
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// 카드 업그레이드 실행.
        /// </summary>
        private void OnUpgradeExecute()
        {
            // Needs a material. Only an isOk result clears the materials and returns to Info;
            // otherwise the Upgrade state and its selection stay as they are.
            if (this.materialCards.Count <= 0)
            {
                return;
            }

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new CardUpgradePresenter.Param
            {
                selectedCard = this.selectedCard,
                materialCard = this.materialCards[0],
            };
            PresenterFactory.Open(PresenterFactory.Type.CardUpgrade, param, (result) =>
            {
                if(result.isOk)
                {
                    this.ClearMaterialCards();
                    this.SetStateInfo(true);
                }

            });
        }

        /// <summary>
        /// Level 순서대로 정렬.
        /// </summary>
        private void OnSortLevel()
        {
            // Flips and saves the level order, updates the toggle, then rebuilds and re-slots the
            // grid in the new order.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            IsLevelAscending = !IsLevelAscending;
            this.sceneView.CollectView.SetLevel(IsLevelAscending);

            this.UpdateDisplayCardList();
            this.RefreshCardList(true);
        }

        /// <summary>
        /// Grade 순서대로 정렬.
        /// </summary>
        private void OnSortGrade()
        {
            // Flips and saves the grade order, updates the toggle, then rebuilds and re-slots the
            // grid.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            IsGradeAscending = !IsGradeAscending;
            this.sceneView.CollectView.SetGrade(IsGradeAscending);

            this.UpdateDisplayCardList();
            this.RefreshCardList(true);
        }

        /// <summary>
        /// 인벤토리 확장 확인.
        /// </summary>
        private void OnNumber()
        {
            // Opens the inventory expand prompt; an isOk result sends the player to the Store
            // scene on the Diamond tab.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new InventoryExpandPresenter.Param
            {
                type = InventoryExpandPresenter.StateType.Inventory,
            };
            PresenterFactory.Open(PresenterFactory.Type.InventoryExpand, param, (result) =>
            {
                if (result.isOk)
                {
                    LoadingIndicator.Active(2034);
                    StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
                    this.SetStateOpenScene(SceneControl.SCENE_TYPE.Store, false);
                }
            });
        }

        /// <summary>
        /// 자동 추천 장착.
        /// </summary>
        private void OnRecommend()
        {
            // For each artist of the selected album, picks the best card of that album from
            // displayCards: highest grade, then highest level, then highest Data.Type. On a full
            // tie the first card found wins. The chosen cards are equipped together in one
            // request.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            Album album = InventoryControl.SelectedAlbum;
            if (null != album)
            {
                List<Card> recommendCardList = new List<Card>();
                for (int i = 0; i < album.Artists.Count; ++i)
                {
                    ArtistDataWrapper.Data artist = album.Artists[i];
                    if (null == artist)
                    {
                        continue;
                    }
                    Card recommendCard = null;
                    for (int j = 0; j < this.displayCards.Count; ++j)
                    {
                        Card displayCard = this.displayCards[j];
                        if (null == displayCard)
                        {
                            continue;
                        }

                        // Because the search runs over displayCards, cards hidden by the current
                        // category or state filter are never recommended.
                        if (displayCard.Data.AlbumCode != InventoryControl.SelectedAlbumCode)
                        {
                            continue;
                        }

                        if (displayCard.Data.ArtistCode == artist.Code)
                        {
                            if (null == recommendCard)
                            {
                                recommendCard = displayCard;
                            }
                            else if (recommendCard.Grade < displayCard.Grade)
                            {
                                recommendCard = displayCard;
                            }
                            else if (recommendCard.Grade == displayCard.Grade)
                            {
                                if (recommendCard.Level < displayCard.Level)
                                {
                                    recommendCard = displayCard;
                                }
                                else if (recommendCard.Level == displayCard.Level)
                                {
                                    if (recommendCard.Data.Type < displayCard.Data.Type)
                                    {
                                        recommendCard = displayCard;
                                    }
                                }
                            }
                        }
                    }
                    // If an artist's best card is already equipped, nothing is added and that
                    // artist keeps its current card.
                    if (null != recommendCard && false == recommendCard.IsEquip)
                    {
                        recommendCardList.Add(recommendCard);
                    }
                }
                if (null != recommendCardList && 0 < recommendCardList.Count)
                {
                    LoadingIndicator.Active(82);
                    // On 1000 a toast shows, the tracking event and user flag are recorded, and
                    // Main refreshes without re-slotting. -7000 and -7001 open different notice
                    // popups, and any other code only closes the loading indicator.
                    InventoryControl.MulitEquip(recommendCardList, (responseCode) =>
                    {
                        LoadingIndicator.Complete();
                        if (1000 == responseCode)
                        {
                            Toast.Active(LocaleControl.GetString(20403126L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                            ReproControl.Track(ReproControl.Event.InventoryAutoEquipFinished);
                            ReproControl.SetUserProfileFlag(ReproControl.Flag.InventoryAutoEquip, true);
                            SetStateMain(false);
                        }
                        else if (-7000 == responseCode)
                        {
                            ViewControl.OpenNotice1BtnPopup(5007);
                        }
                        else if (-7001 == responseCode)
                        {
                            ViewControl.OpenNotice1BtnPopup(5008);
                        }
                    });
                }
                else
                {
                    // No artist had a card left to equip, so only a toast is shown.
                    Toast.Active(LocaleControl.GetString(20403166L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                }
            }
        }

        /// <summary>
        /// 카드 판매.
        /// </summary>
        private void OnSell()
        {
            // Entering Sell drops the focused card, so ExtractWithSafety has no card to exclude.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            this.selectedCard = null;
            this.selectedArtist = null;
            this.ClearMaterialCards();

            this.SetStateSell(true);
        }

        /// <summary>
        /// 쇼핑 하기.
        /// </summary>
        private void OnShop()
        {
            // Clears the selection and materials before leaving for the Store scene on the
            // CardPack tab.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            this.selectedCard = null;
            this.selectedArtist = null;
            this.ClearMaterialCards();

            LoadingIndicator.Active(2035);
            StoreControl.SetStoreTabType(StoreScene.TYPE.CardPack);
            this.SetStateOpenScene(SceneControl.SCENE_TYPE.Store, false);
        }

        /// <summary>
        /// 도움말 열기.
        /// </summary>
        private void OnHelp()
        {
            // Opens help with selectCode 2 and no callback.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new HelpPresenter.Param
            {
                selectCode = 2,
            };
            PresenterFactory.Open(PresenterFactory.Type.Help, param, null);
        }

        /// <summary>
        /// 리그랭킹
        /// </summary>
        private void OnLeagueWeekly()
        {
            // Opens the weekly league presenter; its callback does nothing.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Open(PresenterFactory.Type.LeagueWeekly, new IPresenter.Param(), (result) =>
            {
            });
        }

        /// <summary>
        /// 앨범 선택.
        /// </summary>
        private void OnSelectAlbum()
        {
            // Hides the top view before switching; OnBack and OnSelectAlbumClick show it again.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            TopView.Instance.Hide();
            this.SetStateSelectAlbum(true);
        }

        /// <summary>
        /// 소재 카드 자동 선택.
        /// </summary>
        private void OnAutoSelect()
        {
            // When the auto-select presenter returns, the current materials are removed,
            // candidates are grouped by grade, and cards are added from the highest grade value
            // down, lowest code first within a grade, until ten are picked or LevelUp refuses
            // them.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            var param = new IPresenter.Param();
            PresenterFactory.Open(PresenterFactory.Type.AutoCardSelect, param, (result) =>
            {
                // Works on element 0 because UnregistMaterialCard shrinks the list on each pass.
                while (0 < this.materialCards.Count)
                {
                    this.materialCards[0].IsMaterial = false;
                    this.UnregistMaterialCard(this.materialCards[0]);
                }

                List<List<Card>> gradeCards = this.GetAutoSelect();

                // isEmpty ends true only when every grade list is empty; then the levelup view
                // reloads with no materials and the callback returns.
                bool isEmpty = (0 < gradeCards.Count);
                for (int i = 0; i < gradeCards.Count; ++i)
                {
                    if (0 != gradeCards[i].Count)
                    {
                        isEmpty = false;
                        break;
                    }
                }

                if (isEmpty)
                {
                    this.SetStateLevelup(true, SelectType.Manual, false);
                    return;
                }

                // The limit of ten stops the inner loop. LevelUp can refuse earlier at MaxMaterial
                // or once the projected level reaches MaxLevel, and the remaining candidates are
                // then each refused in turn.
                const int AutoSelectLimit = 10;
                for (int grade = InventoryControl.MaxGrade; grade >= 0; --grade)
                {
                    List<Card> cards = gradeCards[grade];
                    for (int i = 0; i < cards.Count; ++i)
                    {
                        if (AutoSelectLimit == this.materialCards.Count)
                        {
                            break;
                        }
                        // Auto mode plays no per-card sound and skips the per-card list rebuild,
                        // but each accepted card still refreshes the levelup view.
                        this.LevelUp(cards[i], SelectType.Auto);
                    }
                }

                // The list is rebuilt once after all picks, followed by a single confirm sound.
                this.UpdateDisplayCardList();
                SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);
            });
        }

        /// <summary>
        /// 자동 선택 대상 카드를 등급별로 분류.
        /// </summary>
        private List<List<Card>> GetAutoSelect()
        {
            // Builds MaxGrade + 1 lists, indexed by the card's CardGrade integer. The cards are
            // sorted by Code ascending first, so each grade list keeps that order.
            int gradeCount = InventoryControl.MaxGrade + 1;

            List<List<Card>> gradeCards = new List<List<Card>>();
            for (int i = 0; i < gradeCount; ++i)
            {
                gradeCards.Add(new List<Card>());
            }

            List<Card> cards = new List<Card>();
            foreach (KeyValuePair<long, Card> pair in InventoryControl.CardMap)
            {
                cards.Add(pair.Value);
            }

            cards.Sort((l, r) =>
            {
                if (l.Code > r.Code)
                {
                    return 1;
                }
                else if (l.Code < r.Code)
                {
                    return -1;
                }
                return 0;
            });

            for (int i = 0; i < cards.Count; ++i)
            {
                Card card = cards[i];
                int grade = (int)card.Grade;
                // Grades beyond the list range are skipped.
                if (grade >= gradeCount)
                {
                    continue;
                }

                // selectedCard must not be null here. Equipped, locked and favorite cards and the
                // target itself are never offered.
                if (card.IsEquip || card.IsLock || card.IsFavorite(UserControl.FavoriteCard) || card.ObjectId == this.selectedCard.ObjectId)
                {
                    continue;
                }

                // Also skipped: cards above InventoryControl.MaxLevel, limited cards while
                // IsLimited is off, and sign or prism cards while IsQuality is off.
                if (card.Level > InventoryControl.MaxLevel)
                {
                    continue;
                }

                if (false == InventoryControl.IsLimited && 1 <= card.Data.Limited)
                {
                    continue;
                }

                if ((card.IsSign || card.IsPrism) && false == InventoryControl.IsQuality)
                {
                    continue;
                }

                gradeCards[grade].Add(card);
            }
            return gradeCards;
        }

        /// <summary>
        /// 레벨업 소재 카드 등록/해제.
        /// </summary>
        private void LevelUp(Card card, SelectType selectType)
        {
            // Toggles a card as levelup material. A listed card is removed. A new card is refused
            // at MaxMaterial or once the current materials already bring the target to MaxLevel;
            // for example, a level 8 card with max 10 whose materials already give 2 levels
            // refuses more.
            bool isManual = (SelectType.Manual == selectType);

            if (card.IsMaterial)
            {
                if (isManual)
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                }

                this.UnregistMaterialCard(card);
                this.SetStateLevelup(false, selectType, false);
            }
            else
            {
                if (InventoryControl.MaxMaterial <= this.materialCards.Count)
                {
                    if (isManual)
                    {
                        SoundFx.Play(AssetPathControl.SOUND_EQUIP_FAIL_CARD_INVENTORY);
                    }
                    return;
                }

                // The level check uses the materials before this card is added, so the last
                // accepted card can carry exp beyond what MaxLevel needs.
                int level = this.GetLevel();
                if (level + this.selectedCard.Level >= this.selectedCard.MaxLevel)
                {
                    if (isManual)
                    {
                        SoundFx.Play(AssetPathControl.SOUND_EQUIP_FAIL_CARD_INVENTORY);
                    }
                    return;
                }

                if (isManual)
                {
                    SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);
                }

                this.RegistMaterialCard(card);
                this.SetStateLevelup(false, selectType, false);
            }
        }

        /// <summary>
        /// 인벤토리 카드 선택.
        /// </summary>
        private void OnCollectCard(GameObject go)
        {
            try
            {
                // Grid taps are dispatched by State. The cell name is the index into displayCards,
                // and a bad index throws and is caught, so the tap is ignored.
                int index = int.Parse(go.name);

                Card card = this.displayCards[index];
                if (null == card)
                {
                    return;
                }

                StateType state = (StateType)State;
                switch (state)
                {
                    case StateType.Main:
                    case StateType.Info:
                        {
                            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

                            Album album = InventoryControl.GetAlbum(card.Data.AlbumCode);
                            if (null != album)
                            {
                                InventoryControl.SelectedAlbumIndex = album.DisplayIndex;
                            }

                            this.selectedCard = card;
                            this.selectedArtist = card.Data.ArtistData;
                            // A tap from Main rebuilds the Info layout; tapping another card while
                            // already in Info refreshes it in place.
                            this.SetStateInfo(StateType.Main == state);
                        }
                        break;

                    case StateType.Sell:
                        {
                            if (card.IsMaterial)
                            {
                                SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

                                this.UnregistSellCard(card);
                                this.SetStateSell(false);
                            }
                            else
                            {
                                // When the sell tray is full, a fail sound plays and nothing
                                // changes.
                                if (InventoryControl.MaxSellCount <= this.materialCards.Count)
                                {
                                    SoundFx.Play(AssetPathControl.SOUND_EQUIP_FAIL_CARD_INVENTORY);
                                    return;
                                }

                                SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);

                                this.RegistSellCard(card);
                                this.SetStateSell(false);
                            }
                        }
                        break;

                    case StateType.Levelup:
                        {
                            this.LevelUp(card, SelectType.Manual);
                        }
                        break;

                    case StateType.Upgrade:
                        {
                            // The same R grade max-level block as OnUpgrade, applied here to the
                            // tapped material.
                            if (CardGrade.R == card.Grade && card.IsMaxLevel)
                            {
                                SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);
                                Toast.Active(LocaleControl.GetString(20403165L), ViewControl.ToastTouchable, ViewControl.ToastTime);
                                return;
                            }

                            // Only one upgrade material can exist, so a card marked as material is
                            // materialCards[0] and is removed.
                            if (card.IsMaterial)
                            {
                                SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

                                Card materialCard = this.materialCards[0];
                                if (null != materialCard)
                                {
                                    materialCard.IsMaterial = false;
                                    this.materialCards.Remove(materialCard);
                                }
                                this.SetStateUpgrade(false);
                            }
                            else
                            {
                                // A second material is refused while one is already chosen.
                                if (0 < this.materialCards.Count)
                                {
                                    SoundFx.Play(AssetPathControl.SOUND_EQUIP_FAIL_CARD_INVENTORY);
                                    return;
                                }

                                SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);

                                card.IsMaterial = true;
                                this.materialCards.Add(card);
                                this.SetStateUpgrade(false);
                            }
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// 카드현황 갱신
        /// </summary>
        private void OnUpdateCardCount(object[] args = null)
        {
            if (null == sceneView)
            {
                return;
            }

            // Shows held against maximum card count. The caution flag is set only when over the
            // limit, for example 101 of 100, not at exactly 100.
            int holdCount = InventoryControl.CardCount;
            int maxCount = UserControl.CardInvenMaxCount;
            bool isCountCaution = (holdCount > maxCount ? true : false);
            this.sceneView.CollectView.SetNumber(holdCount, maxCount, isCountCaution);
        }

        /// <summary>
        /// 리그 > 랭킹 갱신 이벤트
        /// </summary>
        private void OnUpdateLeagueWeekly(object[] args = null)
        {
            if (null == sceneView)
            {
                return;
            }

            // The player's rank is read from LeagueWeeklyControl.League.MyRanking each time this
            // fires.
            int myRank = LeagueWeeklyControl.League.MyRanking.Rank;
            this.sceneView.LeagueButtonView.SetRank(myRank);
        }

        private InvenStatusView.Param GetStatusParam(Card card, string artistName, bool isMaxLevel, int levelPlus = 0, int increaseExp = 0, int increaseMaxExp = 0, int materialExp = 0)
        {
            InvenStatusView.Param param;
            // A null card yields placeholder theme text with null card and level params. The extra
            // arguments carry the projected gains shown during Levelup and default to 0 elsewhere.
            param = new InvenStatusView.Param();

            param.artistName = artistName;
            if (null != card)
            {
                param.themeName = card.Data.ThemeData.Name;
                param.cardParam = ViewControl.GetCardLargeParam(card, true);
                param.levelParam = GetCardLevelParam(card, isMaxLevel, levelPlus, increaseExp, increaseMaxExp, materialExp);
                param.isEquip = card.IsEquip;
            }
            else
            {
                param.themeName = LocaleControl.GetString(30300008L);
                param.cardParam = null;
                param.levelParam = null;
                param.isEquip = false;
            }
            return param;
        }

        private CardLevelView.Param GetCardLevelParam(Card card, bool isMaxLevel, int levelPlus = 0, int increaseExp = 0, int increaseMaxExp = 0, int materialExp = 0)
        {
            // Current level and exp come from the card. The increase fields carry the projected
            // gains, so Info and Upgrade pass zero gains.
            return new CardLevelView.Param
            {
                levelHeader = LocaleControl.GetString(30000008L),
                level = card.Level,
                maxLevel = card.MaxLevel,
                exp = card.Exp,
                maxExp = card.MaxExp,
                useNumber = true,
                isMaxLevel = isMaxLevel,
                maxLevelString = LocaleControl.GetString(30300018L),
                increaseLevel = levelPlus,
                increaseExp = increaseExp,
                increaseMaxExp = increaseMaxExp,
                materialExp = materialExp,
            };
        }

        private InvenCardView.Param GetMainCardParam(Album album, int index)
        {
            // A null album gives null. An index past the Cards list gives an empty param, and a
            // null card at a valid index shows the slot artist's name instead of a card.
            if( null == album)
            {
                return null;
            }

            InvenCardView.Param param;
            param = new InvenCardView.Param();
            if (null != album.Cards && index < album.Cards.Count)
            {
                Card card = album.Cards[index];
                if (null != card)
                {
                    param.cardParam = ViewControl.GetCardSmallParam(card);
                }
                else
                {
                    ArtistDataWrapper.Data artist = album.Artists[index];
                    if (null != artist)
                    {
                        param.artistName = artist.Name;
                    }
                }
            }
            return param;
        }

        private InvenMaterialCardView.Param GetLevelupMaterialCardParam(Card target, List<Card> materials, int index)
        {
            InvenMaterialCardView.Param param;
            // Wraps GetMaterialCardParam and adds an EXP label with the exp this material gives
            // the target, formatted through Ext.String's ToCommaSeparatedStringI.
            param = new InvenMaterialCardView.Param();
            param.cardParam = GetMaterialCardParam(materials, index);
            if (null != materials && index < materials.Count)
            {
                Card card = materials[index];
                if (null != card)
                {
                    param.exp = string.Format("EXP +{0}", target.GetMaterialExp(card).ToCommaSeparatedStringI(3));
                }
            }
            return param;
        }

        private InvenCardView.Param GetMaterialCardParam(List<Card> cardList, int index)
        {
            InvenCardView.Param param;
            // Starts with the placeholder text in artistName. An occupied slot adds the small card
            // param and turns the new, lock, equip and favorite badges off.
            param = new InvenCardView.Param();
            param.artistName = LocaleControl.GetString(30300008L);
            if (null != cardList && index < cardList.Count)
            {
                Card card = cardList[index];
                if (null != card)
                {
                    param.cardParam = ViewControl.GetCardSmallParam(card);
                    param.isNew = false;
                    param.isLock = false;
                    param.isEquip = false;
                    param.isFavorite = false;
                }
            }
            return param;
        }

        private InvenCardView.Param GetCollectCardParam(List<Card> cardList, int index)
        {
            // Returns null past the list end or for a null card. In Info the selected card is
            // drawn as marked and other cards use their IsMaterial flag, and useLight is set on
            // cards matching the selected card's album, artist and grade when that card is at max
            // level. Other states use IsMaterial alone.
            if (null != cardList && index < cardList.Count)
            {
                Card card = cardList[index];
                if (null != card)
                {
                    bool isMaterial = false;
                    bool isMaxLevelSameCard = false;

                    StateType state = (StateType)State;
                    if (StateType.Info == state)
                    {
                        if (null != this.selectedCard)
                        {
                            if (this.selectedCard.ObjectId == card.ObjectId)
                            {
                                isMaterial = true;
                            }
                            // 선택 카드와 동일 카드 확인
                            else
                            {
                                isMaterial = card.IsMaterial;
                                if (selectedCard.Data.AlbumCode == card.Data.AlbumCode 
                                    && selectedCard.Data.ArtistCode == card.Data.ArtistCode 
                                    && selectedCard.Grade == card.Grade
                                    && selectedCard.IsMaxLevel == true)
                                {
                                    isMaxLevelSameCard = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        isMaterial = card.IsMaterial;
                    }

                    InvenCardView.Param param;
                    param = new InvenCardView.Param();
                    param.cardParam = ViewControl.GetCardSmallParam(card, isMaterial);
                    param.isNew = card.IsNew;
                    param.isLock = card.IsLock;
                    param.isEquip = card.IsEquip;
                    param.isFavorite = card.IsFavorite(UserControl.FavoriteCard);
                    param.useLight = isMaxLevelSameCard;

                    return param;
                }
            }
            return null;
        }
    }
}
