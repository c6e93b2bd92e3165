/*
 * Runs the card book scene: a chart page with overall progress and a reward, a list of albums, and
 * a detail page for one album with its themes, artists and cards. OnPreload stops the server
 * notice and preloads the "CardBook" textures. OnOpen binds the view events, and OnLayout shows
 * the chart and restarts the notice. Choosing an album loads "CardBookAlbum" textures and enters
 * Detail at theme 0 and artist 0. Back walks Detail to List to Chart to the previous scene, and
 * leaving Detail releases those textures. The handlers share the selected album, the theme and
 * artist indices and the isDetailBack flag.
 */
using System.Collections.Generic;
using Ext.String;
using UnityEngine;

namespace Quaretra
{
  public class CardBookScene : Scene
  {
    private CardBookView sceneView;
    /// <summary>
    /// Assigned only in OnAlbum and kept after Back; read by Back, SetStateDetail, OnArtist and
    /// OnArrow.
    /// </summary>
    private CardBookAlbum selectedAlbum;
    /// <summary>
    /// Index into selectedAlbum.ThemeList; OnArrow wraps it around the list and Back from Detail
    /// resets it to 0.
    /// </summary>
    private int selectedThemeIndex = 0;
    /// <summary>
    /// Index into the current theme's ArtistList; it carries across theme changes unless it is out
    /// of range, and it is reset to 0 on Back from Detail.
    /// </summary>
    private int selectedArtistIndex = 0;
    /// <summary>
    /// True only while DetailView.OnResetToggle runs, so that OnArtist returns at once for any
    /// Artist event that call raises.
    /// </summary>
    private bool isDetailBack = false;

    /// <summary>
    /// OnBack casts the scene's State back to this enum, so SetState must only be given these
    /// values.
    /// </summary>
    public enum StateType 
    {
      Chart, List, Detail
    }
    
    public CardBookScene()
    {
    }

    protected override void OnPreload(System.Action callback)
    {
      ServerNoticeControl.StopServerNotice();
      CardBook cardBook = CardBookControl.CardBook;
      if (cardBook != null) {
        cardBook.Preload("CardBook");
      }

      // The callback runs only after the textures finish loading, and a null callback is allowed.
      PreloadControl.PreloadTexture("CardBook", () => {
        if (callback != null) {
          callback();
        }
      });
    }

    protected override void OnOpen()
    {
      // The view's cast throws if the scene's view component is not a CardBookView.
      sceneView = (CardBookView)SceneViewComponent;
      sceneView.BindEvent<CardBookView.EventType>(CardBookView.EventType.Help, (evt, arg) => { OnHelp(); });
      sceneView.BindEvent<CardBookView.EventType>(CardBookView.EventType.Home, (evt, arg) => { OnHome(); });
      sceneView.ChartView.BindEvent<CardBookChartView.EventType>(CardBookChartView.EventType.Receive, (evt, arg) => { OnReceive(); });
      sceneView.ChartView.BindEvent<CardBookChartView.EventType>(CardBookChartView.EventType.List, (evt, arg) => { OnList(); });
      // The Album and Artist events pass the clicked GameObject, whose name is parsed as an index
      // by the handlers.
      sceneView.ListView.BindEvent<CardBookListView.EventType>(CardBookListView.EventType.Album, (evt, arg) => { OnAlbum((GameObject)arg); });
      sceneView.DetailView.BindEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Artist, (evt, arg) => { OnArtist((GameObject)arg); });
      sceneView.DetailView.BindEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Left, (evt, arg) => { OnArrow(true); });
      sceneView.DetailView.BindEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Right, (evt, arg) => { OnArrow(false); });
      // The list view is initialised once here; its rows are supplied later by SetStateList.
      sceneView.ListView.Initialize();
    }

    /// <summary>
    /// Removes the eight bindings made in OnOpen; the two lists must be kept in step when events
    /// are added.
    /// </summary>
    protected override void OnClose()
    {
      sceneView.RemoveEvent<CardBookView.EventType>(CardBookView.EventType.Help);
      sceneView.RemoveEvent<CardBookView.EventType>(CardBookView.EventType.Home);
      sceneView.ChartView.RemoveEvent<CardBookChartView.EventType>(CardBookChartView.EventType.Receive);
      sceneView.ChartView.RemoveEvent<CardBookChartView.EventType>(CardBookChartView.EventType.List);
      sceneView.ListView.RemoveEvent<CardBookListView.EventType>(CardBookListView.EventType.Album);
      sceneView.DetailView.RemoveEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Artist);
      sceneView.DetailView.RemoveEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Left);
      sceneView.DetailView.RemoveEvent<CardBookDetailView.EventType>(CardBookDetailView.EventType.Right);
    }

    protected override void OnLayout()
    {
      LoadingIndicator.Complete();
      Fade.Close();
      TopView.Instance.Inactive();
      BackgroundImage.Instance.NormalLayout(1);
      SetStateChart();
      // Restarts the server notice that OnPreload stopped.
      ServerNoticeControl.StartServerNotice();
    }

    protected override void OnBack()
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
      switch ((StateType) this.State)
      {
        // From the chart, the new marks are checked and the scene returns to the previous scene.
        case StateType.Chart:
          CardBookControl.CheckNewMark();
          LoadingIndicator.Active(2029);
          SetStateOpenScene(SceneControl.PrevSceneId, true);
          break;
        case StateType.List:
          SetStateChart();
          break;
        case StateType.Detail:
          // Before leaving Detail, the new mark of the artist being shown is hidden.
          CardBookAlbum selectAlbum = selectedAlbum;
          if (selectAlbum != null) {
            CardBookTheme selectTheme = selectAlbum.ThemeList[selectedThemeIndex];
            CardBookArtist selectArtist = selectTheme.ArtistList[selectedArtistIndex];
            if (selectArtist != null) {
              selectArtist.HideNew();
            }
          }
          // Once the album textures are released, both indices go back to 0 and the toggles are
          // reset with isDetailBack set, so the Artist event raised by the reset is ignored, and
          // then the list is shown.
          PreloadControl.RemoveTexture("CardBookAlbum", () => {
            selectedThemeIndex = 0;
            selectedArtistIndex = 0;
            isDetailBack = true;
            sceneView.DetailView.OnResetToggle();
            isDetailBack = false;
            SetStateList();
          });
          break;
      }
    }
    
    private void SetStateChart()
    {
      // The state changes even when there is no card book; only the view refresh is skipped.
      SetState(StateType.Chart);
      CardBook cardBook = CardBookControl.CardBook;
      if (cardBook != null) {
        CardBookChartView.Param param = new CardBookChartView.Param();
        param.cellParams = GetChartCellParams();
        param.heart = cardBook.Heart;
        param.heartDesc = LocaleControl.GetString(30600014);
        param.cardCount = cardBook.GetCardCount();
        param.cardMaxCount = cardBook.GetCardMaxCount();
        param.isNext = cardBook.IsNext;
        param.rewardHeader = string.Format(LocaleControl.GetString(30600010), cardBook.HeartTargetValue.ToCommaSeparatedStringL());
        param.productParam = ViewControl.GetProductParam(cardBook.Data, cardBook.Data.RewardIconPath, true);
        param.btnReceiveText = LocaleControl.GetString(20404046);
        param.isReceive = cardBook.IsReceive;
        param.btnListText = LocaleControl.GetString(20404047);
        param.isNew = cardBook.IsNew();
        sceneView.ShowChartLayout(LocaleControl.GetString(30600011));
        sceneView.ChartView.Refresh(param);
      }
    }

    private void SetStateList()
    {
      SetState(StateType.List);
      CardBook cardBook = CardBookControl.CardBook;
      if (cardBook != null) {
        sceneView.ShowListLayout(LocaleControl.GetString(30600012));
        // SetData takes the row count and a factory for each row; it returns null when the index
        // is past the album list or the album is null. With 3 of 10 cards the number reads
        // "<color=#DCDCDCFF>3 </color>/ 10", so only the collected count is tinted.
        sceneView.ListView.SetData(
          cardBook.AlbumList.Count,
          (dataIndex, index) => {
            if (index < cardBook.AlbumList.Count) {
              CardBookAlbum cardBookAlum = cardBook.AlbumList[index];
              if (cardBookAlum != null) {
                return new CardBookAlbumCellView.Param() {
                  albumPath = cardBookAlum.Data.ImageLargePath,
                  name = cardBookAlum.Data.Name,
                  number = string.Format("<color=#DCDCDCFF>{0} </color>/ {1}", cardBookAlum.GetCount(), cardBookAlum.GetMaxCount()),
                  isNew = cardBookAlum.IsNew()
                };
              }
            }
            return null;
          }
        );
      }
    }

    /// <summary>
    /// isFirst defaults to -1 and is passed through to DetailView.Refresh; OnAlbum passes 0 and the
    /// other callers use the default.
    /// </summary>
    private void SetStateDetail(int isFirst = -1)
    {
      SetState(StateType.Detail);
      CardBookAlbum selectAlbum = selectedAlbum;
      if (selectAlbum != null) {
        // Both indices are used as they stand, so callers must keep them in range of the current
        // album and theme.
        CardBookTheme selectTheme = selectAlbum.ThemeList[selectedThemeIndex];
        CardBookArtist selectArtist = selectTheme.ArtistList[selectedArtistIndex];
        CardBookDetailView.Param param = new CardBookDetailView.Param();
        param.albumPath = selectAlbum.Data.ImageLargePath;
        param.albumCategory = selectAlbum.Data.CategoryName;
        param.albumName = selectAlbum.Data.Name;
        param.themeName = selectTheme.Data.Name;
        param.themeCount = selectAlbum.ThemeList.Count;
        param.themeIndex = selectedThemeIndex;
        param.artistParams = new List<CardBookDetailView.ArtistParam>();
        param.artistName = selectArtist.Data.Name;
        // Null artists are skipped, so artistParams can be shorter than ArtistList.
        for (var i = 0; i < selectTheme.ArtistList.Count; i++) {
          CardBookArtist artist = selectTheme.ArtistList[i];
          if (artist == null) {
            continue;
          }
          CardBookDetailView.ArtistParam artistParam = new CardBookDetailView.ArtistParam();
          artistParam.artistName = artist.Data.Name;
          artistParam.isNew = artist.IsNew();
          param.artistParams.Add(artistParam);
        }
        // Each card section is built from the selected artist's slots of one card type.
        param.normalCardParams = GetCardParam(selectArtist.GetSlotList(CardType.Normal));
        param.normalHeader = LocaleControl.GetString(30600007);
        // The prism list is filled from the Prism slots and the signature list from the Sign
        // slots, under headers 30600008 and 30600009.
        param.prismCardParams = GetCardParam(selectArtist.GetSlotList(CardType.Prism));
        param.prismHeader = LocaleControl.GetString(30600008);
        param.signatureHeader = LocaleControl.GetString(30600009);
        param.signatureCardParams = GetCardParam(selectArtist.GetSlotList(CardType.Sign));
        sceneView.ShowDetailLayout(LocaleControl.GetString(30600013));
        sceneView.DetailView.Refresh(param, isFirst);
      }
    }

    /// <summary>
    /// Claims the card book reward, then shows the granted items; closing that popup redraws the
    /// chart. The response code is not examined here.
    /// </summary>
    private void OnReceive()
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      LoadingIndicator.Active(77);
      CardBookControl.GetReward((responseCode) => {
        LoadingIndicator.Complete();
        ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
        ProvidePresenter.Open(() => {
          SetStateChart();
        }, "all", ProvidePresenter.PopupOpenType.General);
      });
    }

    /// <summary>
    /// Shows the album list from the chart.
    /// </summary>
    private void OnList()
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      SetStateList();
    }

    private void OnHelp()
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      PresenterFactory.Open(PresenterFactory.Type.Help, new HelpPresenter.Param() {
        selectCode = (int) HelpInfoContent.ContentType.CardBook
      });
    }
    
    /// <summary>
    /// Goes straight to the lobby whatever the current state.
    /// </summary>
    private void OnHome()
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      LoadingIndicator.Active(2030);
      SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, false);
    }

    /// <summary>
    /// Any exception, for example a GameObject name that is not a number or an index past
    /// AlbumList, is caught and ignored, so nothing happens.
    /// </summary>
    private void OnAlbum(GameObject go)
    {
      try {
        int index = int.Parse(go.name);
        CardBook cardBook = CardBookControl.CardBook;
        if (cardBook != null) {
          CardBookAlbum album = cardBook.AlbumList[index];
          if (album != null) {
            selectedAlbum = album;
            // The album registers its assets under "CardBookAlbum", which PreloadControl then
            // loads; Back removes them under the same key.
            album.Preload("CardBookAlbum");
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            LoadingIndicator.Active(1034);
            PreloadControl.PreloadTexture("CardBookAlbum", () => {
              LoadingIndicator.Complete();
              // The indices are still 0 here, because they start at 0 and Back from Detail resets
              // them.
              SetStateDetail(0);
            });
          }
        }
      }
      catch (System.Exception) {
      }
    }

    /// <summary>
    /// Switches to the artist whose GameObject name holds the index; clicking the artist already
    /// selected does nothing.
    /// </summary>
    private void OnArtist(GameObject go)
    {
      try {
        // NOTE: 데이터 셋팅 시 onZList.ToggleClick()에 의해서 호출됨. 이를 방지하기 위한 분기 설정
        if (isDetailBack) {
          return;
        }
        
        int selIndex = int.Parse(go.name);
        if (selIndex != selectedArtistIndex) {
          // The artist changes only after SaveSync calls back: the previous artist's new mark is
          // hidden, then the index is updated and the page is redrawn.
          CardBookControl.SaveSync(() => {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
            CardBookAlbum selectAlbum = selectedAlbum;
            if (selectAlbum != null) {
              CardBookTheme selectTheme = selectAlbum.ThemeList[selectedThemeIndex];
              CardBookArtist selectArtist = selectTheme.ArtistList[selectedArtistIndex];
              if (selectArtist != null) {
                selectArtist.HideNew();
              }
            }
            selectedArtistIndex = selIndex;
            SetStateDetail();
          });
        }
      }
      catch (System.Exception) {
      }
    }

    /// <summary>
    /// Steps the theme index with wrap-around: with 3 themes, Left from 0 gives 2 and Right from 2
    /// gives 0.
    /// </summary>
    private void OnArrow(bool isLeft)
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
      int newIndex = selectedThemeIndex;
      if (isLeft) {
        newIndex--;
        newIndex = newIndex < 0 ? selectedAlbum.ThemeList.Count - 1 : newIndex;
      }else {
        newIndex++;
        newIndex = newIndex >= selectedAlbum.ThemeList.Count ? 0 : newIndex;
      }
      selectedThemeIndex = newIndex;
      CardBookAlbum selectAlbum = selectedAlbum;
      if (selectAlbum != null) {
        CardBookTheme selectTheme = selectAlbum.ThemeList[selectedThemeIndex];
        // selectedArtistIndex carries over to the new theme; when the new theme has fewer artists
        // it starts again at the first one, whose toggle is switched on as Back does.
        if (selectedArtistIndex >= selectTheme.ArtistList.Count) {
          selectedArtistIndex = 0;
          isDetailBack = true;
          sceneView.DetailView.OnResetToggle();
          isDetailBack = false;
        }
        // Viewing a theme this way clears the new mark of the artist it opens on.
        CardBookArtist selectArtist = selectTheme.ArtistList[selectedArtistIndex];
        if (selectArtist != null) {
          selectArtist.HideNew();
        }
      }
      SetStateDetail();
    }

    /// <summary>
    /// Returns null when there is no card book, otherwise one cell per non-null chart entry. The
    /// focus flag depends on the user's favourite card.
    /// </summary>
    private List<CardBookChartCellView.Param> GetChartCellParams()
    {
      CardBook cardBook = CardBookControl.CardBook;
      if (cardBook == null) {
        return null;
      }

      List<CardBookChartCellView.Param> list = new List<CardBookChartCellView.Param>();
      for (var i = 0; i < cardBook.ChartList.Count; i++) {
        CardBookChart item = cardBook.ChartList[i];
        if (item == null) {
          continue;
        }
        CardBookChartCellView.Param param = new CardBookChartCellView.Param();
        param.value = item.Value;
        param.valueMax = item.ValueMax;
        param.photoPath = item.PhotoPath;
        param.namePath = item.NamePath;
        param.isFocused = item.IsFocused(UserControl.FavoriteCard);
        list.Add(param);
      }
      return list;
    }

    /// <summary>
    /// Builds one small card cell per non-null slot; slots that are not registered are drawn with a
    /// cover, and the slot's new flag is copied.
    /// </summary>
    private List<CardBookCardCellView.Param> GetCardParam(List<CardBookSlot> list)
    {
      List<CardBookCardCellView.Param> temp = new List<CardBookCardCellView.Param>();
      for (var i = 0; i < list.Count; i++) {
        CardBookSlot item = list[i];
        if (item == null) {
          continue;
        }
        CardBookCardCellView.Param param = new CardBookCardCellView.Param();
        param.cardParam = ViewControl.GetCardSmallParam(item.Data, item.Grade, true);
        param.cardParam.isCover = !item.IsRegistered;
        param.isNew = item.IsNew;
        temp.Add(param);
      }
      return temp;
    }
  }
}
