/*
 * Drives the "my room" screen. It fills the headline and button labels, shows a large card with
 * artist and theme names, and toggles the "new" marks on the card book and achievement buttons.
 * OnShowLayout and OnHideLayout switch every non-null entry of the effects array and the card's
 * own effect on or off together. Each button handler raises an EventType, or SystemEvent.Back,
 * through DoEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MyRoomView : SceneView
    {
        #region - Fields -

        [SerializeField]
        private HeadlineView headlineView;

        [SerializeField]
        private CardLargeView card;

        [SerializeField]
        private Text artistName;

        [SerializeField]
        private Text themeName;

        [SerializeField]
        private MyRoomChatView chatView;
        /// <summary>
        /// SetMark handles only CardBook and Achievement; the other values are raised by the button
        /// handlers.
        /// </summary>
        public enum EventType { LeagueWeekly, CardBook, Achievement, Statistics, Attendance, Favorite }

        [SerializeField]
        private ExpandButton btnBack;

        [SerializeField]
        private ExpandButton btnCardBook;

        [SerializeField]
        private Image markCardBook;

        [SerializeField]
        private ExpandButton btnAchievement;

        [SerializeField]
        private Image markAchievement;

        [SerializeField]
        private ExpandButton btnStatistics;

        [SerializeField]
        private ExpandButton btnAttendance;

        [SerializeField]
        private ExpandButton btnFavorite;

        /// <summary>
        /// Entries may be left null in the inspector; the layout methods skip them.
        /// </summary>
        [SerializeField]
        private RectTransform[] effects;

        [SerializeField]
        private LeagueWeeklyButtonView leagueButtonView;

        #endregion

        #region - Propaties -

        public MyRoomChatView ChatView
        {
            get { return chatView; }
        }

        public LeagueWeeklyButtonView LeagueButtonView
        {
            get { return leagueButtonView; }
        }

        #endregion

        #region - Override -
        // ---------------------------------------------------
        // 레이아웃 시작, 끝
        public override void OnShowLayout()
        {
            for (int i = 0; i < effects.Length; i++)
            {
                RectTransform obj = effects[i];
                // The null check lets unassigned slots in the serialized array be skipped instead
                // of throwing.
                if (obj == null)
                    continue;

                obj.gameObject.SetActive(true);
            }

            card.ShowEffect();
        }

        public override void OnHideLayout()
        {
            for (int i = 0; i < effects.Length; i++)
            {
                RectTransform obj = effects[i];
                if (obj == null)
                    continue;

                obj.gameObject.SetActive(false);
            }

            card.HideEffect();
        }
        #endregion

        #region - Public Methods -
        // ---------------------------------------------------
        public void Initialize(string header, string back, string cardBook, string achievement,
            string statistics, string attendance, string favorite)
        {
            // Uses headline index 1, where InventoryView and ProfileView pass 0, then calls
            // SetSubTitle with no arguments.
            headlineView.SetHeadline(header, 1);
            headlineView.SetSubTitle();

            btnBack.Text = back;
            btnCardBook.Text = cardBook;
            btnAchievement.Text = achievement;
            btnStatistics.Text = statistics;
            btnAttendance.Text = attendance;
            btnFavorite.Text = favorite;
        }

        public void RefreshCard(CardLargeView.Param cardParam, string artistName, string themeName)
        {
            card.Refresh(cardParam);
            // The parameters share the fields' names, so this. is needed to reach the Text
            // components.
            this.artistName.text = artistName;
            this.themeName.text = themeName;
        }
        public void SetMark(EventType type, bool isVisible)
        {
            // The marks are separate Image GameObjects rather than button icons. Values other than
            // CardBook and Achievement leave both marks unchanged.
            switch (type)
            {
                case EventType.CardBook: markCardBook.gameObject.SetActive(isVisible); break;
                case EventType.Achievement: markAchievement.gameObject.SetActive(isVisible); break;
            }
        }
        #endregion

        #region - Messages -

        public void OnBack()
        {
            DoEvent(SystemEvent.Back);
        }

        public void OnCardBook()
        {
            DoEvent(EventType.CardBook);
        }

        public void OnAchievement()
        {
            DoEvent(EventType.Achievement);
        }

        public void OnStatistics()
        {
            DoEvent(EventType.Statistics);
        }

        public void OnAttendance()
        {
            DoEvent(EventType.Attendance);
        }

        public void OnFavorite()
        {
            DoEvent(EventType.Favorite);
        }

        public void OnLeagueWeekly()
        {
            DoEvent(EventType.LeagueWeekly);
        }

        #endregion
    }
}
