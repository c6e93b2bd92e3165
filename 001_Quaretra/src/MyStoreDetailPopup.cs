/*
 * Shows store item details with a countdown to the time from MyStoreControl.CheckTime. OnRefresh
 * casts itemIndex to GoodsType to pick one of two content areas and fill its texts, then starts
 * RefreshRemainingTime. The countdown updates the time label every frame. When time runs out
 * during an event, it refreshes the popup again; otherwise it shows a fixed localized message. A
 * generation counter lets only the newest countdown keep running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;


namespace Quaretra
{
    public class MyStoreDetailPopup : Popup
    {
        /// <summary>
        /// Indexes into menus: 0 is the album and card area, and 1 is the random-box area.
        /// </summary>
        public enum InfoType
        {
            NotRandomBox,
            RandomBox
        }

        //------------------------------------------------------------------------------
        // 파라미터
        //------------------------------------------------------------------------------
        public class Param : Popup.Param
        {
            //==============================================================================
            /// <summary>
            /// 아이템의 종류
            /// </summary>
            public int itemIndex;
            //==============================================================================
            /// <summary>
            /// 메세지
            /// </summary>
            public string message;
            //==============================================================================
            /// <summary>
            /// 앨범타이틀
            /// </summary>
            public string albumTitleText;
            //==============================================================================
            /// <summary>
            /// 테마 카드 타이틀
            /// </summary>
            public string themeTitleText;
            //==============================================================================
            /// <summary>
            /// 더 많은
            /// </summary>
            public string moreInfoText;
            //==============================================================================
            /// <summary>
            /// 카드 타입
            /// </summary>
            public string cardTypeText;
            //==============================================================================
            /// <summary>
            /// 카드 등급
            /// </summary>
            public string cardGradeText;

            //뽑기여기서부터
            public string randomBoxTitleText;

            public string randomBoxMessage;

            public string timeInfoText;

            public string timeLimitedText;

            public short cardID;

            public long code;
        }

        /// <summary>
        /// One content area, whose messages array is reached by fixed indices 0 to 2.
        /// </summary>
        [Serializable]
        public class Menu
        {
            public GameObject contentArea;
            public Text[] messages;
        }

        //------------------------------------------------------------------------------
        // 멤버 변수
        //------------------------------------------------------------------------------
        [SerializeField]
        private List<Menu> menus = null;
        [SerializeField]
        private Text timeInfoText = null;
        [SerializeField]
        private Text timeText = null;
        /// <summary>
        /// startPosition and endPosition are fixed padding added above and below the random-box
        /// text when the scroll content is sized.
        /// </summary>
        [SerializeField]
        private float startPosition = 0.0f;
        [SerializeField]
        private float endPosition = 0.0f;
        private int countdownGeneration;
        //==============================================================================
        /// <summary>
        /// <see cref="Popup.OnRefresh"/>
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();

            var p = paramBuffer as Param;

            // Only RandomBox, Card and CardPack change the content areas; any other GoodsType
            // leaves them as the last refresh set them.
            switch ((GoodsType)p.itemIndex)
            {
                case GoodsType.RandomBox:
                    //앨범, 카드 컨텐츠가 필요없음
                    menus[(int)InfoType.NotRandomBox].contentArea.gameObject.SetActive(false);

                    //뽑기 컨텐츠가 필요함
                    Menu item = menus[(int)InfoType.RandomBox];
                    item.contentArea.gameObject.SetActive(true);

                    //뽑기 정보 제목
                    item.messages[0].text = p.randomBoxTitleText;

                    //뽑기 정보 메세지
                    item.messages[1].text = p.randomBoxMessage;

                    // The content height follows the message text: with a start of 100, a text
                    // height of 250 and an end of 50, the content is 400 high.
                    float position = startPosition;
                    position += item.messages[1].preferredHeight;
                    position += endPosition;
                    scroller.content.SetSizeDeltaHeight(position);

                    break;
                case GoodsType.Card:
                    //뽑기 컨텐츠가 필요없음
                    menus[(int)InfoType.RandomBox].contentArea.gameObject.SetActive(false);

                    //카드 컨텐츠가 필요함
                    Menu card = menus[(int)InfoType.NotRandomBox];
                    card.contentArea.gameObject.SetActive(true);
                    card.messages[1].gameObject.SetActive(false);
                    card.messages[2].gameObject.SetActive(false);

                    //카드 메세지
                    card.messages[0].text = p.message;
                    break;
                case GoodsType.CardPack:
                    //뽑기 컨텐츠가 필요없음
                    menus[(int)InfoType.RandomBox].contentArea.gameObject.SetActive(false);

                    //카드 or 앨범 컨텐츠가 필요함
                    Menu cardOrAlbum = menus[(int)InfoType.NotRandomBox];
                    cardOrAlbum.contentArea.gameObject.SetActive(true);
                    cardOrAlbum.messages[1].gameObject.SetActive(false);
                    cardOrAlbum.messages[2].gameObject.SetActive(false);

                    //앨범타이틀
                    cardOrAlbum.messages[0].text = p.albumTitleText;
                    break;
            }

            timeInfoText.text = p.timeInfoText;

            btnOk.Text = p.btnOkText;

            // Each refresh starts a new countdown; the generation check stops the older ones.
            CoroutineTaskManager.AddTask(RefreshRemainingTime(p));
        }

        public IEnumerator RefreshRemainingTime(Param param)
        {
            var wfef = new WaitForEndOfFrame();

            // Starting at MinValue lets the loop run at least once whenever the target time is
            // later.
            DateTime now = DateTime.MinValue;
            DateTime time = MyStoreControl.CheckTime();
            // Only the most recently started countdown keeps running.
            var generation = ++countdownGeneration;
            // Stops when the label has been destroyed (Unity's bool conversion), when time is up,
            // or when a newer countdown has started.
            while (timeText && now < time && generation == countdownGeneration)
            {
                now = TimeControl.CurrentTime;
                TimeSpan remainingTime = time - now;

                // Only hours, minutes and seconds are passed, so a span of 1 day 2 hours puts 2 in
                // the hour field.
                string strText = String.Format(param.timeLimitedText,
                    remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);

                this.timeText.text = strText;

                yield return wfef;
            }

            // A destroyed or superseded countdown exits without touching the label or refreshing.
            if (!timeText || generation != countdownGeneration) yield break;
            if (MyStoreControl.IsEvent())
            {
                // Refreshing during an event rebuilds the content and starts a new countdown
                // against a fresh CheckTime.
                OnRefresh();
            }
            else
            {
                this.timeText.text = LocaleControl.GetString(20404108L);
            }
        }
    }
}
