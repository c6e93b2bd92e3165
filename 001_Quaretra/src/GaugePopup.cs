/*
 * Shows a download popup for one piece of music, with album art, titles, a size label and a
 * download button, and later a progress gauge. OnBuild fills in the texts and keeps the gauge and
 * load bar hidden. OnDownload reveals the load bar, starts a per-frame coroutine when a progress
 * callback is given, and raises the Download event. The coroutine samples the callback every frame
 * until the gauge is full, then Complete switches the buttons to their finished state.
 */
using System;
using System.Collections;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;

using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
	public class GaugePopup : Popup
	{
		/// <summary>
		/// Returns the current progress. The coroutine clamps it to 0 to 1, and a value of 1 or
		/// more ends the polling.
		/// </summary>
		public delegate float ProgressCallback(GaugePopup pop);

		#region Param / Result Class

		//----------------------------------------------------------------------------
		/// <summary>
		/// 파라미터 클래스
		/// </summary>
		//----------------------------------------------------------------------------
		public class Param : Popup.Param
		{
			public ProgressCallback progressCallback;

			public string percent;
			public float delayTime;
			public float displayTerm;
			public string downloadText;

			public Func<string> tip;

			public WWWFile.DownloadPath albumPath;
			public string albumTitle;
			public string musicTitle;

			public string downloadSizeText;
		}

		//----------------------------------------------------------------------------
		/// <summary>
		/// 결과 클래스
		/// </summary>
		//----------------------------------------------------------------------------
		public class Result : Popup.Result
		{
			public bool isComplete;

			public override void Clear()
			{
				base.Clear();

				isComplete = false;
			}
		}
		#endregion

		public enum TouchEvent
		{
			Download
		}

		#region Inspector Variables
		[SerializeField]
		private Image gauge;
		[SerializeField]
		private Text percent;
		[SerializeField]
		private Text downloadText;
		[SerializeField]
		private TipView tip;
		[SerializeField]
		private Text albumTitle;
		[SerializeField]
		private Text musicTitle;
		[SerializeField]
		private RawImage albumImage;
		[SerializeField]
		private GameObject gaugeValue;
		[SerializeField]
		private GameObject gauges;
		[SerializeField]
		private GameObject loadBar;
		[SerializeField]
		private ExpandButton downloadBtn;
		#endregion 

		#region Local Variables
		/// <summary>
		/// Width of the gauge track in local units. The marker sits at widthValue times the fill,
		/// so a fill of 0.25 places it at x = 140.
		/// </summary>
		private readonly float widthValue = 560.0f;
		private readonly float basicPosX = -105.0f;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var p = (Param)paramBuffer;

			BtnCancelVisible = true;
			BtnOkVisible = false;
			loadBar.gameObject.SetActive(false);
			gauges.gameObject.SetActive(false);
			// Before the download starts, the cancel button sits left at x = -105. OnDownload
			// centres it at 0 once the download button is hidden.
			btnCancel.transform.SetLocalPositionX(basicPosX);

			if (p.progressCallback != null)
			{
				gauge.fillAmount = 0.0f;
			}

			URLsControl.SetCdnTexture(albumImage, p.albumPath, null, null, false, true);
			albumTitle.text = p.albumTitle;
			musicTitle.text = p.musicTitle;

			downloadBtn.Text = p.downloadText;
			downloadText.text = p.downloadSizeText;

			if (p.tip != null)
			{
				tip.gameObject.SetActive(true);
				tip.Setup(p.delayTime, p.displayTerm, p.tip);
			}
			else
			{
				tip.gameObject.SetActive(false);
			}
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		public void SetPercent(string text)
		{
			percent.text = text;
		}

		public void Complete()
		{
			var p = (Param)paramBuffer;
			float v = 1f;

			// 타이틀 변경
			TitleString = p.title;
			ResetIconTitlePosition();

			// 100%로 표시
			this.gaugeValue.SetActive(false);
			BtnCancelVisible = false;
			// The OK button appears only when streaming mode is off.
			BtnOkVisible = !LocalConfig.ENABLE_STREAMING_MODE;
			percent.text = v.ToPercentStringF(0, 0, isMarkIncluded: false);
		}

		public void OnDownload()
		{
			btnCancel.transform.SetLocalPositionX(0.0f);
			downloadBtn.gameObject.SetActive(false);
			loadBar.gameObject.SetActive(true);

			var p = (Param)paramBuffer;

			// 프로그레스가 오버라이딩 되면 코루틴 실행
			if (p.progressCallback != null)
			{
				Ext.Unity3D.CoroutineTaskManager.AddTask(OnProgress(p.progressCallback));
			}

			// Without a callback, nothing here drives the gauge or calls Complete. The callback is
			// first sampled only after the coroutine's first yield, so the Download event is
			// raised before any progress is read.
			DoEvent(TouchEvent.Download);
		}

		private IEnumerator OnProgress(ProgressCallback callback)
		{
			var wfef = new WaitForEndOfFrame();

			do
			{
				yield return wfef;

				// 취소해서 돌아왔으면
				if (!IsOpened)
				{
					yield break;
				}

				// The gauge group is shown on the first sampled frame, so it stays hidden until
				// progress is actually read.
				if (!gauges.gameObject.activeInHierarchy)
				{
					gauges.gameObject.SetActive(true);
				}

				// Clamp01 keeps the fill between 0 and 1, so a callback returning more than 1
				// still ends the loop after this frame and reaches Complete.
				gauge.fillAmount = Mathf.Clamp01(callback(this));

				gaugeValue.transform.SetLocalPositionX(widthValue * gauge.fillAmount);
					
			}
			while (gauge.fillAmount < 1.0f);

			Complete();
		}
	}
}
