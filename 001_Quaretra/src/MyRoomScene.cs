/*
 * Shows a room screen built around the user's favorite card: its assets are preloaded, its menu
 * buttons lead to other scenes or popups, and a chat sequence is played from data tied to the
 * card. OnPreload stops the server notice and loads the card and textures before calling back.
 * OnOpen binds six view events and subscribes two broadcast channels, which OnClose removes again.
 * OnLayout finishes the loading UI, enters the Main state and restarts the server notice.
 * SetStateMain builds the chat list, hands it to the chat view one message per request, then
 * broadcasts a mark update that the OnOpen subscription listens for.
 */
using Mina.Wrapper;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class MyRoomScene : Scene
    {
        public enum StateType
        {
            Main = 0
        }

        private MyRoomView sceneView = null;
        /*
         * 출력 시작할 대화의 인덱스다.
         * */
        private int startIndex = 0;


        public MyRoomScene() { }

        /// <summary>
        /// The server notice stopped here is started again in OnLayout. The callback runs only
        /// after the texture preload completes, and a null callback is skipped.
        /// </summary>
        protected override void OnPreload(Action _callback)
        {
            ServerNoticeControl.StopServerNotice();

            UserControl.FavoriteCard.Preload("MyRoom", true);

            PreloadControl.PreloadTexture(
                "MyRoom",
                () =>
                {
                    if (null != _callback) _callback();
                });
        }

        protected override void OnOpen()
        {
            this.Capabilities.Add("topView", null);
            BgmPlayer.PlaySingle(AssetPathControl.BGM_MY_ROOM);

            // Because of the `as` cast, sceneView is null when the component is not a MyRoomView.
            // The null checks in the two broadcast handlers rely on this field.
            this.sceneView = (this.SceneViewComponent as MyRoomView);

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.CardBook, (evt, arg) => this.OnCardBook());

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.Achievement, (evt, arg) => this.OnAchievement());

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.Statistics, (evt, arg) => this.OnStatistics());

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.Attendance, (evt, arg) => this.OnAttendance());

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.Favorite, (evt, arg) => this.OnFavorite());

            this.sceneView.BindEvent<MyRoomView.EventType>(MyRoomView.EventType.LeagueWeekly, (evt, arg) => this.OnLeagueWeekly());

            /*
             * 메뉴 버튼이 New 마크를 표시하는가?
             */
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.mark", this.OnUpdateNewMark);

            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.update.leagueweekly", this.OnUpdateLeagueWeekly);

            var strCardBook = LocaleControl.GetString(30600001);

            var strLeague = LocaleControl.GetString(20404018);

            var strAchievement = LocaleControl.GetString(30600002);

            var strAttendance = LocaleControl.GetString(30600003);

            var strStatistics = LocaleControl.GetString(30600004);

            var strFavorite = LocaleControl.GetString(30600005);

            var strFavoriteLock = LocaleControl.GetString(30600006);
            // All seven arguments are strings, so their order must match Initialize's parameter
            // order; a swap would not cause a compile error.
            this.sceneView.Initialize(
                strCardBook,
                strLeague,
                strAchievement,
                strAttendance,
                strStatistics,
                strFavorite,
                strFavoriteLock);

            this.sceneView.ChatView.Initialize();
            // Called once directly so the league button shows the current rank without waiting for
            // a broadcast.
            this.OnUpdateLeagueWeekly();
            ReproControl.Track(ReproControl.Event.SceneMyRoom);
        }

        protected override void OnClose()
        {
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.mark", this.OnUpdateNewMark);

            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.leagueweekly", this.OnUpdateLeagueWeekly);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.CardBook);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.Achievement);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.Statistics);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.Attendance);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.Favorite);

            this.sceneView.RemoveEvent<MyRoomView.EventType>(MyRoomView.EventType.LeagueWeekly);


        }

        protected override void OnLayout()
        {
            // Loading and fade overlays are closed and the top view activated before SetStateMain
            // fills the card and chat.
            LoadingIndicator.Complete();
            Fade.Close();

            TopView.Instance.Active();
            BackgroundImage.Instance.CoverLayout();

            this.SetStateMain();

            ServerNoticeControl.StartServerNotice();
        }

        protected override void OnBack()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
            LoadingIndicator.Active(2040);
            // Back leads to Lobby with the flag set to true, while the menu buttons below open
            // scenes with false.
            this.SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, true);
        }

        #region MAIN
        private void SetStateMain()
        {
            this.SetState(StateType.Main);

            var card = UserControl.FavoriteCard;

            this.sceneView.RefreshCard(ViewControl.GetCardLargeParam(card), card.ArtistName, card.ThemeName);

            // GetDataList may return null, which the loop condition covers, and null entries are
            // skipped. For example, with three entries of which one is null, chatList ends up with
            // the notice plus two speeches, three in total.
            var dataList = MyRoomDataWrapper.GetDataList(UserControl.FavoriteCard.Data.ChartCode);
            var chatList = new List<MyRoomChatView.Param>();
            chatList.Add(new MyRoomChatView.Param(ChatType.Notice, string.Format(LocaleControl.GetString(20403169), UserControl.Nickname)));
            for (int i = 0; null != dataList && i < dataList.Count; i++)
            {
                var data = dataList[i];
                if (null == data)
                    continue;

                chatList.Add(new MyRoomChatView.Param(ChatType.Speech, data.Description));
            }

            MyRoomChatView.Param param = null;
            // The provider returns the next Param on each call and null once the list is used up.
            // For example, with three items and startIndex 0, the calls return items 0, 1 and 2,
            // then null.
            this.sceneView.ChatView.SetData(MyRoomControl.ChatRefreshTime, (view) =>
            {
                if (this.startIndex < chatList.Count)
                {
                    param = chatList[this.startIndex++];
                    // The height measured by the view is stored on the Param before it is returned
                    // to the chat view.
                    param.height = view.SetData(param.speechType, param.text);

                    /*
                     * Speech 타입인 메시지의 경우, 음성을 출력함.
                     * */
                    if (param.speechType == ChatType.Speech)
                    {
                        SoundFx.Play(AssetPathControl.SOUND_TALK_MYROOM);
                    }

                    return param;
                }

                return null;
            });

            // Sends the enum names as strings; OnUpdateNewMark compares them with "CardBook" and
            // "Achievement", which equal these ToString results.
            Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", new object[] { MyRoomView.EventType.CardBook.ToString(), MyRoomView.EventType.Achievement.ToString() });
        }

        private void OnCardBook()
        {

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            LoadingIndicator.Active(2041);
            this.SetStateOpenScene(SceneControl.SCENE_TYPE.CardBook, false);
        }

        private void OnAchievement()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // The result callback re-checks the achievement new mark once the popup reports back.
            PresenterFactory.Open(PresenterFactory.Type.Achievement, null, result =>
            {
                AchievementControl.CheckNewMark();
            });
        }

        private void OnStatistics()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PresenterFactory.Open(PresenterFactory.Type.Statistics, null, null);
        }

        private void OnAttendance()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            AttendancePresenter.Param param = new AttendancePresenter.Param();
            // Set so the attendance popup opens from this menu button.
            param.forceOpened = true;
            PresenterFactory.Open(PresenterFactory.Type.Attendance, param, null);
        }

        private void OnFavorite()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            LoadingIndicator.Active(2042);
            this.SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, false);
        }

        private void OnLeagueWeekly()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            PresenterFactory.Open(PresenterFactory.Type.LeagueWeekly,
                                  new IPresenter.Param(), result =>
                                  {
                                  });
        }

        /// <summary>
        /// Each argument is matched by its ToString text; names other than the two cases are
        /// ignored, and each match refreshes that button's mark from its control's flag.
        /// </summary>
        private void OnUpdateNewMark(object[] args = null)
        {
            if (null == this.sceneView)
                return;

            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToString())
                {
                    case "CardBook":
                        this.sceneView.SetMark(MyRoomView.EventType.CardBook, CardBookControl.IsNewMark);
                        break;
                    case "Achievement":
                        this.sceneView.SetMark(MyRoomView.EventType.Achievement, AchievementControl.IsNewMark);
                        break;
                }
            }
        }

        private void OnUpdateLeagueWeekly(object[] args = null)
        {
            if (null == this.sceneView)
                return;

            // Broadcast arguments are ignored; the rank is always read fresh from
            // LeagueWeeklyControl, so this also works for the direct call in OnOpen.
            var rank = LeagueWeeklyControl.League.MyRanking.Rank;

            this.sceneView.LeagueButtonView.SetRank(rank);
        }
        #endregion
    }
}
