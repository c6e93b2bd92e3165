/*
 * Drives the title screen's display: Start hides the intro, loading, main, version and retry
 * sections, and the title flow then reveals them through the Show and Hide methods. The loading
 * gauge fills from 0 to 1, only ever grows, and moves a marker and a percentage label along a
 * 566-unit track. The button handlers OnNewGame and OnRetryResourcesDownload forward EventType
 * values through the inherited DoEvent.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext;
using Ext.Async;
using Ext.String;
using Ext.Unity3D;

namespace Quaretra
{
  public class TitleView : SceneView
  {

    public enum EventType : int
    {
      NewGame,
      RetryResourcesDownload,
    }

    public bool IsOpenAnimCompleted
    {
      get
      {
        // normalizedTime counts completed loops plus the fraction of the current one, so a value
        // above 1.0 means the current state on layer 0 has played through once.
        return openAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f;
      }
    }

    public bool IsShowTitleIntro
    {
      get
      {
        return introBase.activeSelf;
      }
    }

    public bool IsTitleAnimCompleted
    {
      get
      {
        // Also true when the animation has never been started.
        return !titleAnim.isPlaying;
      }
    }

    public TipView Tip { get { return tip; } }
    public Text DownloadWaitText { get { return downloadWaitText; } }
    public Text DownloadText { get { return downloadText; } }
    public Text UpdatingText { get { return updatingText; } }
    public Text PrepareText { get { return prepareText; } }
    public Text LoadingText { get { return loadingText; } }
    public bool IsShowVersion { get { return version.gameObject.activeSelf; } }
    public MeshRenderer TitleBackGround { get { return titleBackGroundMaterial; } }

    private void Start()
    {

      HideIntro();
      HideLoading();
      HideMain();
      HideVersion();
      HideRetryMain();

      // 昔ながらのロゴを消す
      var logo = GameObject.Find("/TitleScene/Canvas/Padding/Intro/Logo");
      // Find returns null when the scene has no object at that path, so this check keeps Start
      // from throwing.
      if (logo != null)
      {
        logo.SetActive(false);
      }
    }

    public enum LoadingType : int
    {
      Download,
      Updating,
      Loading,
    }

    [SerializeField]
    private GameObject introBase;
    [SerializeField]
    private GameObject titleOpenBase; // タイトル背景本体
    [SerializeField]
    private GameObject titleAniBase; // タイトルロゴ開始前のベース
    [SerializeField]
    private Animation titleAnim;
    [SerializeField]
    private MeshRenderer titleBackGroundMaterial;
    [SerializeField]
    private Animator openAnimator;
    [SerializeField]
    private GameObject twinkleBase; // 星吹雪背景
    [SerializeField]
    private GameObject logoAniBase; // ロゴのアニメーション開始側ベース
    [SerializeField]
    private GameObject loadingBase;
    [SerializeField]
    private TipView tip;
    [SerializeField]
    private Image loadingGauge;
    [SerializeField]
    private Text downloadWaitText;
    [SerializeField]
    private Text downloadText;
    [SerializeField]
    private Text updatingText;
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private GameObject guageObj; // 上で言う「loading, updating, Download'」をまとめたもの
    [SerializeField]
    private GameObject prepareDownloadObj;
    [SerializeField]
    private Text prepareText;
    [SerializeField]
    private GameObject mainBase;
    [SerializeField]
    private GameObject retryMainBase;
    [SerializeField]
    private Text version;

    [SerializeField]
    private GameObject gaugeValue; // ゲージにかかってくる親オブジェクト
    [SerializeField]
    private Text downloadPercentText; // ％を表示させるテキスト

    /// <summary>
    /// Track length used to place the gauge marker; for example, progress 0.25 puts gaugeValue at x
    /// 141.5.
    /// </summary>
    readonly float widthValue = 566f; // ゲージの最大width

    public void ShowIntro()
    {
      introBase.SetActive(true);
      titleOpenBase.SetActive(true);
    }

    public void HideIntro()
    {
      // titleOpenBase, which ShowIntro enables, is left as it is here.
      introBase.SetActive(false);
      titleAniBase.SetActive(false);
    }

    public void ShowTitleAni()
    {
      titleAniBase.SetActive(true);
    }

    public void ShowLoading()
    {
      // Only the twinkle and logo parts; loadingBase comes from StartLoadingGauge or
      // ShowLoadingGauge, and the tip only from StartLoadingGauge.
      twinkleBase.SetActive(true);
      logoAniBase.SetActive(true);
    }

    /// <summary>
    /// ShowPrepare and ShowGuage keep the prepare text and the gauge mutually exclusive; this
    /// method hides both.
    /// </summary>
    public void HideGaugeNPrepare()
    {
      prepareDownloadObj.SetActive(false);
      guageObj.SetActive(false);
    }
    public void ShowPrepare()
    {
      prepareDownloadObj.SetActive(true);
      guageObj.SetActive(false);  
    }

    public void ShowGuage()
    {
      prepareDownloadObj.SetActive(false);
		guageObj.SetActive(true);              
    }

    public void HideLoading()
    {
      loadingBase.SetActive(false);
      Tip.gameObject.SetActive(false);
      twinkleBase.SetActive(false);
      logoAniBase.SetActive(false);
    }

    public void StartLoadingGauge()
    {
      loadingBase.SetActive(true);
      Tip.gameObject.SetActive(true);
      loadingGauge.fillAmount = 0.0f;
      // -1 sits below any clamped progress, so the next UpdateLoadingGauge call applies even a
      // progress of 0.
      curProgress = -1.0f;
    }

    public void ShowLoadingGauge()
    {
      loadingBase.SetActive(true);
    }

    float curProgress;
    public void UpdateLoadingGauge(float progress)
    {
      // Out-of-range input is clamped, e.g. 1.3 becomes 1.0 and -0.2 becomes 0.
      progress = Mathf.Clamp01(progress);
      
      // Only strictly larger values are applied, so the gauge never moves backward until
      // StartLoadingGauge resets it. Example: progress 0.5 sets fillAmount to 0.5, the marker to
      // 283 and the percent label to 285.
      if (curProgress < progress)
      {
		loadingGauge.fillAmount = progress;

		  gaugeValue.transform.SetLocalPositionX(widthValue * loadingGauge.fillAmount);
		  curProgress = progress;
		  downloadPercentText.text = curProgress.ToPercentStringF();

		  // The label sits 2 units to the right of the marker.
		  downloadPercentText.transform.SetLocalPositionX(widthValue * loadingGauge.fillAmount + 2f);

      }
    }

    public void ShowMain()
    {
      mainBase.SetActive(true);
    }

    public void HideMain()
    {
      mainBase.SetActive(false);
    }

    public void ShowRetryMain()
    {
      retryMainBase.SetActive(true);
    }

    public void HideRetryMain()
    {
      retryMainBase.SetActive(false);
    }

    public void ShowVersion(string text)
    {
      version.text = text;
      version.gameObject.SetActive(true);
    }

    public void HideVersion()
    {
      version.gameObject.SetActive(false);
    }

    public void OnNewGame()
    {
      // The EventType value tells which button fired.
      DoEvent<EventType>(EventType.NewGame);
    }

    public void OnRetryResourcesDownload()
    {
      DoEvent<EventType>(EventType.RetryResourcesDownload);
    }

  }

}
