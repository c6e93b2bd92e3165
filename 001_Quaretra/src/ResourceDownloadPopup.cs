/*
 * Shows download progress by subscribing UpdateProgressbar to the Param's OnProgress delegate, so
 * each reported ProgressInfo updates a step counter, a fill gauge, a moving marker and a percent
 * label. OnBack removes the subscription again.
 */
using Ext.String;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ResourceDownloadPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public System.Action<ResourceDownloadPresenter.ProgressInfo> OnProgress;
        }

        [SerializeField] private Text countProgressText;
        [SerializeField] private Image loadingGauge;

        [SerializeField] private GameObject gaugeValue;
        [SerializeField] private Text downloadPercentText;

        /// <summary>
        /// Starts below zero so the first report, even 0%, updates the gauge; after that the gauge
        /// only moves forward.
        /// </summary>
        private float curProgress = -1f;

        /// <summary>
        /// Local width of the gauge: the marker sits at width × fill, e.g. 566 × 0.25 = 141.5 for a
        /// quarter, and the percent label 2 units further right.
        /// </summary>
        private readonly float widthValue = 566f;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = (Param)paramBuffer;

            // Removing first keeps a single subscription even if the same Param is built twice.
            p.OnProgress -= UpdateProgressbar;

            p.OnProgress += UpdateProgressbar;

            countProgressText.text = string.Format("(0/0)");
        }

        public override void OnBack()
        {
            Param p = (Param)paramBuffer;

            p.OnProgress -= UpdateProgressbar;

            base.OnBack();
        }


        public void UpdateProgressbar(ResourceDownloadPresenter.ProgressInfo _progressInfo)
        {
            // Example: step 3 of 12 gives 0.25; clamping holds a step past the maximum at 1.
            var tmpProgress = Mathf.Clamp01((float)_progressInfo.curStep / (float)_progressInfo.maxStep);

            countProgressText.text = string.Format("({0}/{1})", _progressInfo.curStep, _progressInfo.maxStep);

            // A ratio no higher than the last one shown changes only the counter text.
            if (curProgress < tmpProgress)
            {
                loadingGauge.fillAmount = tmpProgress;
                gaugeValue.transform.SetLocalPositionX(widthValue * loadingGauge.fillAmount);
                curProgress = tmpProgress;
                downloadPercentText.text = curProgress.ToPercentStringF(0, 0, false);
                downloadPercentText.transform.SetLocalPositionX(widthValue * loadingGauge.fillAmount + 2f);
            }
        }
    }
}
