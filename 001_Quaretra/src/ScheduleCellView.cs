/*
 * Fills one recycled cell of an EnhancedScroller list of schedule entries. It shows an icon, a
 * name, a scrolling description, a progress gauge, experience, the reward product, and one action
 * area chosen by the entry's status. Each status part is hidden first and then the matching one is
 * shown, since the same cell object is reused for different rows. All three buttons report a press
 * by passing this cell's GameObject to the callback given to SetData, so the caller identifies the
 * row by the cell rather than by the button.
 */
using System;
using EnhancedUI.EnhancedScroller;
using Ext.String;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Quaretra
{
	public class ScheduleCellView : EnhancedScrollerCellView
	{
		public class Param
		{
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath path;

			public short type;

			public string name;

			public string description;

			public int value;

			public int valueMax;

			public string expHeader;

			public int exp;

			/// <summary>
			/// Passed unchanged to ProductView.Refresh, which reads its fields, so it must not be
			/// null.
			/// </summary>
			public ProductView.Param productParam;

			public ScheduleStatus status;

			public string btnShortcutString;

			public string btnReceiveString;

			public string btnBuyString;

			public string price;

			public bool isAnimation;
		}

		[SerializeField]
		RawImage icon;

		[SerializeField]
		SpritesComponent iconSprites;

		[SerializeField]
		Text name;

		[SerializeField]
		FlowTitle description;

		[SerializeField]
		Image gaugeBar;

		[SerializeField]
		Text number;

		[SerializeField]
		Text expHeader;

		[SerializeField]
		Text exp;

		[SerializeField]
		ProductView rewardProduct;

		[SerializeField]
		ExpandButton btnShortcut;

		[SerializeField]
		ExpandButton btnReceive;

		[SerializeField]
		Image addSchedule;

		[SerializeField]
		ExpandButton btnBuy;

		[SerializeField]
		Animation completeAnim;

		[SerializeField]
		RectTransform origianlIcon;

		[SerializeField]
		RectTransform adIcon;

		/// <summary>
		/// ボタンのイベントのインスタンス化
		/// (Param経由でボタンが押されたかを判別するのが怪しいし、
		/// ボタンをプールして使いまわす場合などにプールしたインスタンスかの判別が出来ない場合があるので)
		/// </summary>
		bool isInstantiate = false;

		public void SetData(Param param, System.Action<GameObject> callback)
		{
			// アイコン
			URLsControl.SetCdnTexture(icon, param.path, null, null, false, true, null);

			// 名前
			name.text = param.name;

			// 説明
			description.SetText(param.description);

			// ゲージ 
			string valueString = param.value.ToCommaSeparatedStringI();
			string resultString = param.valueMax.ToCommaSeparatedStringI();
			// Float division: value 3 with valueMax 4 fills 0.75 and shows 3/4. A valueMax of 0
			// does not throw but yields NaN or infinity.
			gaugeBar.fillAmount = (float)param.value / (float)param.valueMax;
			number.text = string.Format("{0}/{1}", valueString, resultString);

			// 献花財
			expHeader.text = param.expHeader;
			exp.text       = param.exp.ToCommaSeparatedStringI();


			// 獲得するアイテム
			rewardProduct.Refresh(param.productParam);

			// 記録ステータスに応じて、必要なボタンを表示
			btnShortcut.gameObject.SetActive( false );
			// The status parts are reset before the switch, so a recycled cell drops the action
			// area of its previous row.
			btnReceive.gameObject.SetActive( false );
			addSchedule.gameObject.SetActive( false );
			completeAnim.gameObject.SetActive( false );

			// A status with no case here leaves every reset part hidden.
			switch (param.status) {
			case ScheduleStatus.PROGRESS:
				btnShortcut.gameObject.SetActive( true );
				btnShortcut.Text = param.btnShortcutString;
				break;
			case ScheduleStatus.BEFORE_REWARD:
				btnReceive.gameObject.SetActive( true );
				btnReceive.Text = param.btnReceiveString;
				break;
			case ScheduleStatus.BEFORE_PAYMENT:
				addSchedule.gameObject.SetActive( true );
				// Payment and ad entries share addSchedule and btnBuy. They differ in which icon
				// is shown and in the price font size: 20 for payment and 18 for ad.
				origianlIcon.gameObject.SetActive( true );
				adIcon.gameObject.SetActive( false );
				btnBuy.Text = param.btnBuyString;
				btnBuy.PriceLabel.fontSize = 20;
				btnBuy.Price = param.price;
				break;
			case ScheduleStatus.BEFORE_AD:
				addSchedule.gameObject.SetActive( true );
				origianlIcon.gameObject.SetActive( false );
				adIcon.gameObject.SetActive( true );
				btnBuy.Text = param.btnBuyString;
				btnBuy.Price = param.price;
				btnBuy.PriceLabel.fontSize = 18;
				break;
			case ScheduleStatus.COMPLETE:
				completeAnim.gameObject.SetActive( true );
				// The completion animation plays only when isAnimation is set; otherwise the
				// completed state is shown without it.
				if ( param.isAnimation ) {
					Ext.Unity3D.UnityExtension.ForcePlay(completeAnim, true);
				}
				break;
			}

			if (isInstantiate) {
				return;
			}

			// インスタンス化
			isInstantiate = false;

			// 進行中
			btnShortcut.onClick.RemoveAllListeners();
			// Listeners are cleared before adding, so repeated SetData calls on a reused cell
			// leave one handler per button, bound to the latest callback.
			btnShortcut.onClick.AddListener(() => {
				if (callback != null) {
					callback(this.gameObject);
				}
			});
			// 受け取り
			btnReceive.onClick.RemoveAllListeners();
			btnReceive.onClick.AddListener(() => {
				if (callback != null) {
					callback(this.gameObject);
				}
			});
			// 購入
			btnBuy.onClick.RemoveAllListeners();
			btnBuy.onClick.AddListener(() => {
				if (callback != null) {
					callback(this.gameObject);
				}
			});
		}
	}
}
