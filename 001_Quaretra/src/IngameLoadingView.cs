/*
 * Drives the pre-game loading screen. The general panel is filled from a Param with album art,
 * song and difficulty, loading text, and world and personal record labels; the alternative sync
 * panel shows only a title. A fill-amount gauge starts hidden. StartProgress resets and shows it,
 * UpdateProgress only ever moves it forward until the next StartProgress, and HideProgress hides
 * it. IsDone, from Ext.IWaitable, reports the view as done unless the album image exists and is
 * disabled.
 */
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra
{
    public class IngameLoadingView : SceneView, Ext.IWaitable
    {
        /// <summary>
        /// Input for ShowGeneralLayout. The two download paths go to SetCdnTexture, and the name,
        /// score and loading strings are copied straight into the matching Text fields.
        /// </summary>
        public class Param
        {
            // @ 커버곡 이미지 경로 및 정보
            public WWWFile.DownloadPath albumPath;		// @ original (origin) album 
            public WWWFile.DownloadPath backgroundPath;	// @ original (origin) album background = Cover Song Story

            public string 		albumName;		// @ original album name
            public string 		musicName;		// @ song name

            public int 			difficultIndex;

            // @ 로딩 중 노출될 텍스트
            public string		loadingText;		// @ 5 ~ 30초 연속적으로 변경됨

            // @ 타임어택 / 적발 기록, 닉네팜, 점수
            public bool			isWorldRecordExist;	// @ 기록 있는지 여부

            public string 		worldRecordNickname;// @ 적발 기록
            public string 		worldRecordScore;// @ 적발 기록 점수

            public bool			isMyRecordExist;	// @ 기록 있는지 여부

            public string 		myRecordNickname;// @ 내 기록
            public string 		myRecordScore;// @ 내 기록 점수
        }

        #region Variables
        [Header ("General")]
        [SerializeField]	private Image			generalBase;
        [SerializeField]	private RawImage 		album;
        [SerializeField]	private RawImage		albumBackground;
        [SerializeField]	private Text			albumName;
        [SerializeField]	private Text			musicName;
        [SerializeField]	private Image			difficult;
        [SerializeField]	private SpritesComponent difficultSprites;
        [SerializeField]	private Text			loadingText;

        [Header ("Sync")]
        [SerializeField]	private GameObject		syncBase;
        [SerializeField]	private Text			syncTitle;

        [Header ("Loading Gauge")]
        [SerializeField]	private Image 			loadingGauge;
        /// <summary>
        /// Highest progress shown so far in the current run; UpdateProgress compares against it so
        /// the gauge never moves backward.
        /// </summary>
        private float progressPrev = 0;


        [Header ("World Record")]
        [SerializeField]	private RectTransform	worldRecordLayout;	// @ fixed size align center
        [SerializeField]	private Text			worldRecordNickname;
        [SerializeField]	private Text			worldRecordScore;

        [Header ("My Record")]
        [SerializeField]	private RectTransform	myRecordLayout;		// @ fixed size align center
        [SerializeField]	private Text			myRecordNickname;
        [SerializeField]	private Text			myRecordScore;

        /// <summary>
        /// Minimum width for the music name label; names whose text is narrower than this get a
        /// fixed label of this width instead of shrinking to fit.
        /// </summary>
        private readonly float minWidth = 200;
        #endregion

        #region MonoBehaviour Callback(s)
        /// <summary>
        /// Empties and hides the gauge at startup, so it appears only after StartProgress.
        /// </summary>
        void Start ()
        {
            // @ GENERAL
            this.loadingGauge.fillAmount = 0; // @ gauge
            this.loadingGauge.gameObject.SetActive (false);
        }
        #endregion

        #region Public Method
        public void ShowGeneralLayout (Param p)
        {
            // @ GENERAL
            this.generalBase.gameObject.SetActive (true);

            // The general and sync panels exclude each other; each layout method turns the other
            // panel off.
            this.syncBase.SetActive (false);

            // @ 텍스처
            this.albumBackground.SetCdnTexture (p.backgroundPath);
            this.album.SetCdnTexture (p.albumPath);

            this.albumName.text = p.albumName;
            this.musicName.text = p.musicName;

            this.difficult.sprite = this.difficultSprites.GetSprite (p.difficultIndex);

            // @ Loading...
            this.loadingText.text = p.loadingText;

            // @ 타임어택 / 적발 기록, 닉네팜, 점수
            this.worldRecordNickname.text = p.worldRecordNickname;
            this.worldRecordScore.text = p.worldRecordScore;

            this.myRecordNickname.text = p.myRecordNickname;
            this.myRecordScore.text = p.myRecordScore;

            // Long titles, with a preferred width of at least 200, let the fitter size the label
            // to its text. Shorter titles get an Unconstrained fit and a fixed width of 200; for
            // example, a preferred width of 150 still yields a label 200 wide. Without a
            // ContentSizeFitter the label is left as it is.
            ContentSizeFitter contentSizeFitter = this.musicName.GetComponent<ContentSizeFitter>();
            if(contentSizeFitter!=null)
            {
                if (this.musicName.preferredWidth >= this.minWidth)
                {
                    contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                }
                else
                {
                    contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                    this.musicName.rectTransform.SetSizeDeltaWidth(this.minWidth);
                }
            }

            // Resizes the difficulty image to the sprite just chosen from difficultSprites by
            // difficultIndex.
            this.difficult.SetNativeSize ();
        }

        public void ShowSyncLayout (string title)
        {
            // @ general - close
            this.generalBase.gameObject.SetActive (false);

            // @ sync open			
            this.syncBase.SetActive (true);

            this.syncTitle.text = title;
        }

        public void StartProgress ()
        {
            this.loadingGauge.fillAmount = 0; 

            // Resetting progressPrev lets a new run start from zero; otherwise UpdateProgress
            // would ignore values below the previous run's maximum.
            progressPrev = 0;
            this.loadingGauge.gameObject.SetActive (true);
        }

        public void HideProgress ()
        {
            this.loadingGauge.gameObject.SetActive (false);
        }

        // @ progress 0~1 범위
        public void UpdateProgress (float progress)
        {
            // Clamps the value to 0..1 and applies only increases. For example, 0.4 then 0.3
            // leaves the gauge at 0.4, and 1.5 is shown as 1.
            progress = Mathf.Clamp01 (progress);

            if (progressPrev < progress)
            {
                progressPrev = progress;
                this.loadingGauge.fillAmount = progress;
            }
        }

        public void HideLoadingText ()
        {
            this.loadingText.gameObject.SetActive (false);
        }

        public bool IsDone
        {
            get
            {
                // Returns false only while an album image exists but is disabled; a null album
                // reference counts as done.
                if (this.album != null && !this.album.enabled)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Helper Method(s)
        #endregion
    }
}
