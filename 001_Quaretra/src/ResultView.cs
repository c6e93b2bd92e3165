/*
 * Drives the result screen. It holds the exit, retry and skip buttons, the music, score and
 * collect-event sub-views, the result effects and a headphone-event countdown.
 * RefreshHeadphoneEvent labels the retry button, shows or hides the event panel, and starts
 * RemainingTimeTask through CoroutineTaskManager when the event is on and still open. The task
 * redraws the remaining time every frame until close time, then calls SetHeadphoneListener, hides
 * the panel and relabels retry. isInit, set only by ChangeRetryCountColor, decides whether
 * OnShowLayout and OnHideLayout also switch the exit and retry effects.
 */
using System;
using System.Collections;

using Ext.Unity3D;
using Ext.Async;

using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ResultView : SceneView
    {
        /// <summary>
        /// Times and counts are delegates, so each frame of the countdown reads fresh values
        /// instead of a snapshot.
        /// </summary>
        public class Param : IDisposable
        {
            public bool isHeadphoneEvent;
            public SetHeadphoneDelegate SetHeadphoneListener;
            public Func<DateTime> nowFunc;
            public Func<DateTime> closeTimeFunc;
            public string headphoneEventText;
            public Func<int> headphoneCount;

            public void Dispose()
            {
                isHeadphoneEvent = false;
                nowFunc = null;
                closeTimeFunc = null;
                headphoneEventText = null;
                headphoneCount = null;
            }
        }
        /// <summary>
        /// Called once when the countdown reaches close time.
        /// </summary>
        public delegate void SetHeadphoneDelegate();
        #region - Fields - 

        [SerializeField]
        private ExpandButton btnExit;

        [SerializeField]
        private ExpandButton btnRetry;

        [SerializeField]
        private ExpandButton btnSkip;

        [SerializeField]
        private ResultMusicView musicView;

        [SerializeField]
        private ResultScoreView scoreView;

        [SerializeField]
        private ResultCollectEventView collectEventView;

        [SerializeField]
        private Text headLine;

        [SerializeField]
        private GameObject exitEffect;

        [SerializeField]
        private GameObject retryEffect;

        [SerializeField]
        private GameObject comboEffect;

        [SerializeField]
        private GameObject perfectEffect;

        [SerializeField]
        private GameObject clearedEffect;

        [SerializeField]
        private GameObject[] markerParticles;

        [SerializeField]
        private RectTransform headphoneEvent;

        [SerializeField]
        private Text remainingTime;


        // 연출 시간
        [SerializeField]
        private float scoreAnimTime = 2;
        /// <summary>
        /// Serialized, so values set in the inspector override these defaults; they are exposed
        /// read-only through properties.
        /// </summary>
        [SerializeField]
        private float totalAnimTime = 3;
        [SerializeField]
        private float successAnimTime = 4;

        // 스코어 게이지 설정
        private readonly float maxWidth = 960;
        private readonly float limitedWidth = 310;

        /// <summary>
        /// Stays false until ChangeRetryCountColor runs; until then the layout methods leave the
        /// exit and retry effects alone.
        /// </summary>
        private bool isInit = false;
        #endregion

        #region - Enums -
        public enum EVENT { HitScore, ArtistScore, Skip, Retry, Exit, }
        #endregion

        #region - Propaties - 

        public ExpandButton BtnExit
        {
            get { return btnExit; }
        }

        public ExpandButton BtnRetry
        {
            get { return btnRetry; }
        }

        public ExpandButton BtnSkip
        {
            get { return btnSkip; }
        }

        public ResultMusicView MusicView
        {
            get { return musicView; }
        }

        public ResultScoreView ScoreView
        {
            get { return scoreView; }
        }

        public ResultCollectEventView CollectEventView
        {
            get { return collectEventView; }
        }

        public float ScoreAnimTime
        {
            get { return scoreAnimTime; }
        }

        public float TotalAnimTime
        {
            get { return totalAnimTime; }
        }

        public float SuccessAnimTime
        {
            get { return successAnimTime; }
        }
        public Text HeadLine
        {
            get { return headLine; }
        }
        #endregion

        #region - Override - 
        // ---------------------------------------------------
        // 레이아웃 시작, 끝

        public override void OnShowLayout()
        {
            if(isInit)
            {
                exitEffect.gameObject.SetActive(true);
                retryEffect.gameObject.SetActive(true);
            }
            comboEffect.gameObject.SetActive(true);
            perfectEffect.gameObject.SetActive(true);
            clearedEffect.gameObject.SetActive(true);
            musicView.StarBase.SetActive(true);
        }

        public override void OnHideLayout()
        {
            if(isInit)
            {
                exitEffect.gameObject.SetActive(false);
                retryEffect.gameObject.SetActive(false);
            }
            comboEffect.gameObject.SetActive(false);
            perfectEffect.gameObject.SetActive(false);
            clearedEffect.gameObject.SetActive(false);
            musicView.StarBase.SetActive(false);
        }

        #endregion

        #region - Public Methods -
        public void SetSceneTitle(string text)
        {
            headLine.text = text;
        }

        public void InitView()
        {
            // Moving the skip button to the last sibling makes Unity UI draw it above its
            // siblings.
            btnSkip.transform.SetAsLastSibling();
            // GameObject.Find only returns active objects, so the hide runs only when that path
            // exists and is active.
            GameObject obj = GameObject.Find("ContentsRight/1/Mileage");
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        public void RefreshHeadphoneEvent(Param param)
        {
            // For example, a headphoneCount of 3 labels the retry button "-3".
            btnRetry.Text = string.Format("-{0}", param.headphoneCount());
            headphoneEvent.gameObject.SetActive(param.isHeadphoneEvent);
            if (param.isHeadphoneEvent)
            {
                // When close time has already passed, the panel is shown but no countdown starts.
                if (param.nowFunc.Invoke() < param.closeTimeFunc.Invoke())
                {
                    // For a destroyed UnityEngine.Object, == null is true, so the task cancels
                    // once this view is destroyed.
                    CancellableSignal signal = new CancellableSignal(() => this == null);
                    CoroutineTaskManager.AddTask(RemainingTimeTask(signal, param));
                }
                return;
            }
        }

        private IEnumerator RemainingTimeTask(CancellableSignal signal, Param param)
        {
            // One WaitForEndOfFrame instance is reused for every frame.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            DateTime now;
            // The loop tests the time read before the wait. The last pass can therefore draw a
            // zero or negative span before exiting.
            do
            {
                now = param.nowFunc.Invoke();
                TimeSpan remainingTime = param.closeTimeFunc.Invoke() - now;
                this.UpdateRemainingTime(remainingTime, param.headphoneEventText);
                yield return wfef;


                // Checked after each wait, so a cancelled task stops before touching the listener
                // or the destroyed view.
                if (CancellableSignal.IsCanceled(signal)) { yield break; }
            } while (now < param.closeTimeFunc.Invoke());

            param.SetHeadphoneListener();
            headphoneEvent.gameObject.SetActive(false);
            // The retry label is read again because the count may have changed when the listener
            // ran.
            btnRetry.Text = string.Format("-{0}", param.headphoneCount());
        }

        public void UpdateRemainingTime(TimeSpan time, string text)
        {
            // text is a format string taking days, hours and minutes as {0}, {1} and {2}; 1 day
            // 2:30:45 gives 1, 2 and 30, and seconds are dropped.
            remainingTime.text = string.Format(text, time.Days, time.Hours, time.Minutes);
        }

        public void HideSkipBtn()
        {
            btnSkip.gameObject.SetActive(false);
        }

        public void HideMarkerParticles()
        {
            // Every entry must be assigned; a null slot throws here.
            for (int i = 0; i < markerParticles.Length; i++)
            {
                markerParticles[i].SetActive(false);
            }
        }

        public void ChangeRetryCountColor()
        {
            // Turns on the exit and retry effects, sets isInit so later layout calls keep
            // switching them, and makes both buttons clickable.
            exitEffect.SetActive(true);
            retryEffect.gameObject.SetActive(true);
            isInit = true;
            btnExit.interactable = true;
            btnRetry.interactable = true;
        }
        #endregion

        #region - Messages - 
        // ---------------------------------------------------
        public void OnExit()
        {
            DoEvent(EVENT.Exit);
        }

        public void OnRetry()
        {
            DoEvent(EVENT.Retry);
        }

        public void OnSkip()
        {
            DoEvent(EVENT.Skip);
        }

        public void OnHitScore()
        {
            DoEvent(EVENT.HitScore);
            // HitScore marks menu 0 as not normal and menu 1 as normal; OnArtistScore does the
            // reverse. scoreView.menus needs at least two entries.
            scoreView.menus[0].IsNormal = false;
            scoreView.menus[1].IsNormal = true;
        }

        public void OnArtistScore()
        {
            DoEvent(EVENT.ArtistScore);
            scoreView.menus[0].IsNormal = true;
            scoreView.menus[1].IsNormal = false;
        }
        #endregion
    }
}
