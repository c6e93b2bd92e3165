/*
 * Scroller cell for one day of a comeback reward list. SetData loads the icon from the CDN and
 * writes the day, name and quantity. isFocus enables the claim button, shows the highlight and
 * tints the texts. isRewarded shows the claimed overlay, and isQuantity controls the count.
 * GetParam reuses one Param per cell.
 */
using System;
using Ext.Async;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	//復帰報酬アイテム
	public class ComebackRewardItemView : EnhancedScrollerCellView
	{
		public class Param : IDisposable
		{
			public DownloadPath iconPath = null;
			public bool isRewarded = false;
			public bool isQuantity = false;
			public bool isFocus = false;
			public string dayText = null;
			public string displayNameText = null;
			public string quantityText = null;
			public Color32 textColor;

			public virtual void Dispose()
			{
				iconPath = null;
				isRewarded = false;
				isQuantity = false;
				isFocus = false;
				dayText = null;
				displayNameText = null;
				quantityText = null;
				textColor = default;
			}
		}

		// ヘッダー
		[Header("Common")]
		// 受け取りボタン
		[SerializeField] ExpandButton btnReward = null;
		// 日にち
		[SerializeField] Text day = null;
		// アイテム名
		[SerializeField] Text displayName = null;
		// アイコン画像
		[SerializeField] RawImage icon = null;
		// アイテムの個数
		[SerializeField] Text quantity = null;

		// フォーカス
		[Header("Focus")]
		// 強調背景
		[SerializeField] Image focus = null;

		// 受取済み
		[Header("Rewarded")]
		//ハート背景を含む親
		[SerializeField] RectTransform rewardedRect = null;
		//文字色
		[SerializeField] Color32 rewardedColor;

		protected Param paramBuffer = null;

		//Param取得
		public virtual Param GetParam()
		{
			// Creates the Param on the first call. After that it clears and returns the same
			// instance.
			if (paramBuffer == null) return paramBuffer = new Param();
			paramBuffer.Dispose();
			return paramBuffer;
		}

		//初期化
		public void SetData(Param param, Action callback = null)
		{
			URLsControl.SetCdnTexture(icon, param.iconPath, null, null, false);

			day.text = param.dayText;

			displayName.text = param.displayNameText;

			quantity.text = param.quantityText;

			// Only the focused day can be claimed, so every other cell's button is disabled.
			btnReward.interactable = param.isFocus;
			focus.gameObject.SetActive(param.isFocus);
			if (param.isFocus)
			{
				// Focused cells use rewardedColor. All others reset to white, so a recycled cell
				// does not keep a tint.
				day.color = rewardedColor;
				displayName.color = rewardedColor;
			}
			else
			{
				day.color = Color.white;
				displayName.color = Color.white;
			}

			rewardedRect.gameObject.SetActive(param.isRewarded);

			quantity.gameObject.SetActive(param.isQuantity);
			if (param.isQuantity)
			{
				// The colour is only applied when the quantity is shown. A hidden quantity keeps
				// whatever colour it had.
				quantity.color = param.textColor;
			}

			// The scroller reuses cells, so old listeners are removed. With a null callback the
			// click does nothing.
			btnReward.onClick.RemoveAllListeners();
			btnReward.onClick.AddListener(() =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
	}
}//namespace
