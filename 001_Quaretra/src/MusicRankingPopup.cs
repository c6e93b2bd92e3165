/*
 * Drives a popup with two views, a per-song ranking list and a hall-of-fame list, switched through
 * the state field. OnBuild wires the scroll views, the album texture and the title bars once. Each
 * OnRefresh applies the current state's layout, difficulty tabs and list slots, then starts a
 * countdown coroutine. Row data comes from the listener delegates in Param rather than from stored
 * lists. Button handlers update state or the highlighted difficulty tab and then raise an Event.
 * When the countdown reaches the end time, it raises an update event for whichever view is
 * showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Async;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MusicRankingPopup : Popup
    {
        /// <summary>
        /// Values raised through DoEvent: the first three and the last three come from the button
        /// handlers, and the two Update values come from RemainingTimeTask when the countdown
        /// expires.
        /// </summary>
        public enum Event
        {
            MusicRanking,
            HallOfFame,
            TheFirst,
            UpdateMusicRanking,
            UpdateHallOfFame,
            Easy,
            Normal,
            Hard,
        };

        /// <summary>
        /// Returns the row data for a ranking position: index 0 fills topRanking and 1 onward fill
        /// the scroll slots.
        /// </summary>
        public delegate MusicRankingItemView.Param MusicRankingListener(int ranking);
        public delegate HallOfFameItemView.Param HallOfFameListener(int code);
        public delegate int HallOfFameCountListener();
        public delegate Difficult DifficultLestener();

        /// <summary>
        /// Supplies data through callbacks, so each refresh pulls current values instead of a copy
        /// taken at build time.
        /// </summary>
        public class Param : Popup.Param
        {
            public MusicRankingListener musicRankingListener = null;
            public HallOfFameListener hallOfFameListener = null;
            /// <summary>
            /// timeFunc gives the current time and endTimeFunc the deadline; RemainingTimeTask
            /// calls both again every frame.
            /// </summary>
            public Func<System.DateTime> timeFunc = null;
            public Func<System.DateTime> endTimeFunc = null;
            public Action<MusicRankingPopup, GameObject> itemClickedCallback = null;
            public Action<MusicRankingPopup, GameObject> hallOfFameClickedCallback = null;
            public WWWFile.DownloadPath albumPath;
            public string musicRankingPopupTitle;
            public string hallOfFamePopupTitle;
            public string musicTitle;
            public string hallOfFameTitle;
            public DifficultLestener difficult;
            public Difficult firstOpenDifficult;
            public long rankEndTime;
            /// <summary>
            /// Total rows including the top entry, so the scroll view gets rankingCount - 1 slots.
            /// </summary>
            public int rankingCount;
            public HallOfFameCountListener musicCount;
            public bool isEasy = false;
            public bool isNormal = false;
            public bool isHard = false;
        }

        public enum STATE
        {
            MusicRanking,
            HallOfFame,
        }

        public enum MenuType
        {
            Easy,
            Normal,
            Hard,
            Max,
        }


        //------------------------------------------------------------------------------
        // 멤버 변수
        //------------------------------------------------------------------------------

        //Common
        [Header("Common")]
        [SerializeField]
        private Text remainingTime = null;
        [SerializeField]
        private ExpandButton easyButton = null;
        [SerializeField]
        private ExpandButton normalButton = null;
        [SerializeField]
        private ExpandButton hardButton = null;

        //MusicRanking
        [Header("MusicRanking")]
        [SerializeField]
        private GameObject musicRankingLayout = null;
        [SerializeField]
        private MusicRankingScrollView musicRankingScroll = null;
        [SerializeField]
        private ExpandButton btnHallOfFame = null;
        [SerializeField]
        private RawImage album = null;
        [SerializeField]
        private Text musicTitle = null;
        [SerializeField]
        private MusicRankingItemView topRanking = null;
        [SerializeField]
        private Image rankingLeftBar = null;
        [SerializeField]
        private Image rankingRightBar = null;

        //HallOfFame
        [Header("HallOfFame")]
        [SerializeField]
        private Text hallOfFameTopTitle = null;
        [SerializeField]
        private GameObject hallOfFameTopEffect = null;
        [SerializeField]
        private GameObject hallOfFameLayout = null;
        [SerializeField]
        private HallOfFameScrollView hallOfFameScroll = null; 
        [SerializeField]
        private ExpandButton btnMusicRanking = null;
        [SerializeField]
        private Text hallOfFameTitle = null;
        [SerializeField]
        private Image hallOfFameLeftBar = null;
        [SerializeField]
        private Image hallOfFameRightBar = null;

        /// <summary>
        /// A difficulty tab with two GameObjects, one for its unselected look and one for its
        /// selected look.
        /// </summary>
        [Serializable]
        public class Menu
        {
            public GameObject normal;
            public GameObject selected;
            /// <summary>
            /// Write-only: true shows the unselected object and hides the selected one, and false
            /// does the reverse, so exactly one of the pair is active.
            /// </summary>
            public bool IsNormal { set { normal.SetActive(value); selected.SetActive(!value); } }
        }

        /// <summary>
        /// Tabs indexed 0 Easy, 1 Normal and 2 Hard, matching MenuType and the fixed indices in
        /// SetButtons, so the list needs at least three entries.
        /// </summary>
        [SerializeField]
        private List<Menu> menus = null;

        private STATE state = STATE.MusicRanking;
        /// <summary>
        /// Counter that identifies the newest countdown; every refresh bumps it so older tasks see
        /// a mismatch and stop.
        /// </summary>
        private int remainingTimeTaskId = 0;
        /// <summary>
        /// Combined width that each title row, including its two side bars, is sized to fill.
        /// </summary>
        private readonly float maxWidth = 700.0f;
        private readonly float basicAlpha = 1.0f;
        private readonly float notSelectedAlpha = 0.35f;

        //==============================================================================
        /// <summary>
        /// 뮤직 랭킹 스크롤뷰를 접근한다.
        /// </summary>
        public MusicRankingScrollView MusicRankingScroll { get { return musicRankingScroll; } }
        /// <summary>
        /// 명예의 전당 스크롤 뷰를 접근한다.
        /// </summary>
        public HallOfFameScrollView HallOfFameScroll { get { return hallOfFameScroll; } }
        /// <summary>
        /// 팝업의 상태를 반환한다.(뮤직랭킹 or 명예의 전당)
        /// </summary>
        public STATE State { get { return state; } }

        //==============================================================================
        /// <summary>
        /// <see cref="Popup.Show"/>
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        //==============================================================================
        /// <summary>
        /// <see cref="Popup.Hide"/>
        /// </summary>
        public override void Hide()
        {
            base.Hide();
        }

        //==============================================================================
        /// <summary>
        /// <see cref="Popup.OnBuild"/>
        /// </summary>
        protected override void OnBuild()
        {
            base.OnBuild();
            var p = paramBuffer as Param;

            // Every build starts on the ranking view, whatever view was shown before.
            state = STATE.MusicRanking;

            hallOfFameLayout.gameObject.SetActive(false);

            //delegation
            musicRankingScroll.Scroller.Delegate = musicRankingScroll;
            // Each scroll view acts as its own scroller delegate, so it supplies its own cells.
            hallOfFameScroll.Scroller.Delegate = hallOfFameScroll;

            URLsControl.SetCdnTexture(album, p.albumPath, null, null, false, true);
            musicTitle.text = p.musicTitle;
            hallOfFameTitle.text = p.hallOfFameTitle;
            // Index 0 is shown in the fixed topRanking view, not in the scroll list.
            topRanking.Refresh(p.musicRankingListener(0));

            // Forwards user touches on a row to the optional Param callback; arg is cast to the
            // touched row's GameObject, and a null callback ignores the touch.
            musicRankingScroll.BindEvent<MusicRankingScrollView.TouchEvent>(MusicRankingScrollView.TouchEvent.User, (int evt, object arg) =>
            {
                if (null != p.itemClickedCallback)
                    p.itemClickedCallback(this, (GameObject)arg);
            });

            hallOfFameScroll.BindEvent<HallOfFameScrollView.TouchEvent>(HallOfFameScrollView.TouchEvent.User, (int evt, object arg) =>
            {
                if (null != p.hallOfFameClickedCallback)
                    p.hallOfFameClickedCallback(this, (GameObject)arg);
            });

            // Splits the space left beside the title and album between the two bars. With a title
            // width of 200 and an album width of 100, each bar is (700 - 300) * 0.5 = 200, so the
            // row totals 700.
            float lr = (maxWidth - (musicTitle.preferredWidth + album.rectTransform.GetWidth())) * 0.5f;
            rankingLeftBar.rectTransform.SetWidth(lr);
            rankingRightBar.rectTransform.SetWidth(lr);

            // Same split for the hall-of-fame title, which has no album: a title 300 wide gives
            // bars of 200 each.
            float lrs = (maxWidth - hallOfFameTitle.preferredWidth) * 0.5f;
            hallOfFameLeftBar.rectTransform.SetWidth(lrs);
            hallOfFameRightBar.rectTransform.SetWidth(lrs);

            btnMusicRanking.Text = p.musicRankingPopupTitle;
            btnHallOfFame.Text = p.hallOfFamePopupTitle;
            title.horizontalOverflow = HorizontalWrapMode.Overflow;
        }

        //==============================================================================
        /// <summary>
        /// <see cref="Popup.OnRefresh"/>
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();

            var p = paramBuffer as Param;

            // The layout follows state, which the OnMusicRanking and OnHallOfFame handlers set
            // before raising their events.
            SetLayout(state, p);

            if (STATE.MusicRanking == state)
            {
                // In ranking mode, the Param flags decide which difficulty tabs are enabled.
                SetButtons(p.difficult(), p.isEasy, p.isNormal, p.isHard);

                musicRankingScroll.Refresh();
                topRanking.Refresh(p.musicRankingListener(0));
                // Slots are offset by one because index 0 is in topRanking: with rankingCount 10
                // there are 9 slots, and slot 0 asks the listener for 1 while slot 8 asks for 9.
                musicRankingScroll.SetSlot((p.rankingCount - 1), (view, index) => { return p.musicRankingListener(index + 1); });
            }
            else
            {
                // In hall-of-fame mode, all three difficulty tabs stay enabled.
                SetButtons(p.difficult(), true, true, true);
                hallOfFameScroll.SetSlot(p.musicCount(), (view, index) => { return p.hallOfFameListener(index); });
            }

            // Each refresh starts a new countdown task. The signal cancels it once this popup has
            // been destroyed or a later refresh has started another countdown task.
            var taskId = ++remainingTimeTaskId;
            // The lambda compares the captured taskId with the live field, and `this == null`
            // relies on Unity's equality, which treats a destroyed object as null.
            var signal = new CancellableSignal(() => this == null || taskId != remainingTimeTaskId);
            CoroutineTaskManager.AddTask(RemainingTimeTask(signal, p));
        }

        //==============================================================================
        /// <summary>
        /// 더 퍼스트 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnTheFirst()
        {
            DoEvent(Event.TheFirst);
        }

        //==============================================================================
        /// <summary>
        /// 뮤직 랭킹 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnMusicRanking()
        {
            // State is set before the event so handlers reading State already see the new view;
            // SetLayout applies it on the next OnRefresh.
            state = STATE.MusicRanking;
            DoEvent(Event.MusicRanking);
        }

        //==============================================================================
        /// <summary>
        /// 명예의 전당 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnHallOfFame()
        {
            state = STATE.HallOfFame;
            DoEvent(Event.HallOfFame);
        }

        //==============================================================================
        /// <summary>
        /// 이지 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnEasy()
        {
            // The tab highlight moves at once, before listeners handle the difficulty change.
            SetButton(MenuType.Easy);
            DoEvent(Event.Easy);
        }

        //==============================================================================
        /// <summary>
        /// 노멀 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnNormal()
        {
            SetButton(MenuType.Normal);
            DoEvent(Event.Normal);
        }

        //==============================================================================
        /// <summary>
        /// 하드 버튼을 선택하였을 경우의 이벤트를 호출한다.
        /// </summary>
        public void OnHard()
        {
            SetButton(MenuType.Hard);
            DoEvent(Event.Hard);
        }

        //------------------------------------------------------------------------------
        // 내부 함수
        //------------------------------------------------------------------------------

        //==============================================================================
        /// <summary>
        /// 버튼을 셋팅한다.
        /// </summary>
        /// <param name="index"></param>
        private void SetButton(MenuType index)
        {
            // Selects the tab whose position equals the MenuType value and marks every other one
            // unselected; if the value is past the end of the list, all tabs end up unselected.
            for (int i = 0; i < menus.Count; ++i)
            {
                if(i == (int)index)
                    menus[i].IsNormal = false;
                else
                    menus[i].IsNormal = true;
            }
        }
        //==============================================================================
        /// <summary>
        /// 남은시간을 처리한다.
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private IEnumerator RemainingTimeTask(CancellableSignal signal, Param param)
        {
            var wfef = new WaitForEndOfFrame();

            DateTime now;
            // A do-while, so the label is written at least once even when the end time has already
            // passed.
            do
            {
                now = param.timeFunc();
                TimeSpan remainingTime = param.endTimeFunc() - now;

                UpdateRemainingTime(remainingTime);

                yield return wfef;

                // Cancellation is checked only after the yield, so a cancelled task may write the
                // label one last time but never raises the update event.
                if (CancellableSignal.IsCanceled(signal))
                    yield break;

            } while (now < param.endTimeFunc());

            // Expiry raises the update event for whichever view is showing at that moment, with
            // the popup as the argument.
            if (STATE.MusicRanking == state)
            {
                DoEvent(Event.UpdateMusicRanking, this);
            }
            else
            {
                DoEvent(Event.UpdateHallOfFame, this);
            }
        }
        //==============================================================================
        /// <summary>
        /// 남은시간을 업데이트 한다.
        /// </summary>
        /// <param name="time"></param>
        private void UpdateRemainingTime(TimeSpan time)
        {
            // The localized format receives days, hours, minutes and seconds as arguments 0 to 3;
            // a span of 1 day, 2 hours, 3 minutes and 4 seconds passes 1, 2, 3, 4.
            remainingTime.text = string.Format(LocaleControl.GetString(117L), time.Days, time.Hours, time.Minutes, time.Seconds);
        }

        //==============================================================================
        /// <summary>
        /// 레이아웃 조정
        /// </summary>
        /// <param name="state"></param>
        /// <param name="p"></param>
        private void SetLayout(STATE state, Param p)
        {
            switch(state)
            {
                case STATE.MusicRanking:
                    // 뮤직 랭킹 인터페이스 보이게
                    musicRankingLayout.SetActive(true);
                    hallOfFameLayout.SetActive(false);
                    title.text = p.musicRankingPopupTitle;
                    title.gameObject.SetActive(true);
                    hallOfFameTopTitle.gameObject.SetActive(false);
                    hallOfFameTopEffect.gameObject.SetActive(false);
                    break;
                case STATE.HallOfFame:
                    //명예의 전당 인터페이스 보이게
                    musicRankingLayout.SetActive(false);
                    hallOfFameLayout.SetActive(true);
                    hallOfFameTopTitle.text = p.hallOfFamePopupTitle;
                    title.gameObject.SetActive(false);
                    hallOfFameTopTitle.gameObject.SetActive(true);
                    hallOfFameTopEffect.gameObject.SetActive(true);
                    break;
            }
        }


        //==============================================================================
        /// <summary>
        /// 버튼을 셋팅한다.
        /// </summary>
        private void SetButtons(Difficult difficult, bool isEasy, bool isNormal, bool isHard)
        {
            // Highlights the tab at menus 0, 1 or 2 for EASY, NORMAL or HARD; any other Difficult
            // value leaves the highlights as they were.
            switch(difficult)
            {
                case Difficult.EASY:
                    menus[0].IsNormal = false;
                    menus[1].IsNormal = true;
                    menus[2].IsNormal = true;
                    break;
                case Difficult.NORMAL:
                    menus[0].IsNormal = true;
                    menus[1].IsNormal = false;
                    menus[2].IsNormal = true;
                    break;
                case Difficult.HARD:
                    menus[0].IsNormal = true;
                    menus[1].IsNormal = true;
                    menus[2].IsNormal = false;
                    break;
            }

            // Enabling is set apart from highlighting, so a tab can appear selected while its
            // button component is disabled.
            easyButton.enabled = isEasy;
            normalButton.enabled = isNormal;
            hardButton.enabled = isHard;
        }

    }
}
