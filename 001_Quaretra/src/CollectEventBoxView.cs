/*
 * Base view for a collection-event box. Refresh stores the Param, fills the title, icon, price and
 * button label, then calls OnRefresh so that subclasses can draw their own fields from
 * paramBuffer. GetParam hands back one reused Param per view. The four touch handlers each forward
 * their TouchEvent through DoEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
	//コレクションイベントBOX基本視覚表現
	public class CollectEventBoxView : View
	{
		//Param
		public class Param : System.IDisposable
		{
			/// <summary>
			/// The title is a delegate, so it is read when Refresh runs. It must not be null.
			/// </summary>
			public Func<string> boxTitle = null;
			public string cost = null;
			public DownloadPath itemPath = null;
			public string btnText = null;
			public Func<bool> isSoldOut = null;

			/// <summary>
			/// Clears the title delegate, the strings and the path so the same instance can be
			/// filled again.
			/// </summary>
			public virtual void Dispose()
			{
				boxTitle = null;
				btnText = null;
				cost = null;
				itemPath = null;
			}
		}

		public enum TouchEvent
		{
			//詳細
			Detail = 0,
			//実行
			Open = 1,
			//現金実行
			PayOpen = 2,
			//ダイヤモンド実行
			DiamondOpen = 3
		}
		//ヘッダー
		[Header("Common")]
		//ボックス名タイトル
		[SerializeField] Text boxTitle = null;

		//開けるボタン
		[SerializeField] ExpandButton btnOpen = null;
		public ExpandButton BtnOpen { get { return btnOpen; } }

		//アイテム
		[Header("Item")]
		[SerializeField] RectTransform item = null;
		[SerializeField] RawImage itemIcon = null;
		[SerializeField] Text itemPrice = null;


		protected Param paramBuffer = null;

		protected virtual void OnRefresh() {}
		//Param取得
		public virtual Param GetParam()
		{
			// The first call creates the Param. Later calls clear and return that same instance,
			// so any caller still holding it sees the cleared values.
			if (paramBuffer == null) return paramBuffer = new Param();
			paramBuffer.Dispose();
			return paramBuffer;
		}
		//初期化
		public void Refresh(Param p)
		{
			// Stored before OnRefresh runs, because subclasses cast and read paramBuffer there.
			paramBuffer = p;
			boxTitle.text = p.boxTitle();

			// Icon and price are optional in the layout. The title and open button are required.
			if (itemIcon != null)
			{
				URLsControl.SetCdnTexture(itemIcon, p.itemPath, null);
			}
			if (itemPrice != null)
			{
				itemPrice.text = p.cost;
			}
			btnOpen.Text = p.btnText;

			OnRefresh();
		}
		// 詳細
		public void OnDetail()
		{
			DoEvent(TouchEvent.Detail);
		}
		//実行
		public void OnOpen()
		{
			DoEvent(TouchEvent.Open);
		}
		//現金実行
		public void OnPayOpen()
		{
			DoEvent(TouchEvent.PayOpen);
		}
		//ダイヤモンド実行
		public void OnDiamondOpen()
		{
			DoEvent(TouchEvent.DiamondOpen);
		}
	}
}//namespace
