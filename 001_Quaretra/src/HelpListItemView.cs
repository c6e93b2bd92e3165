/*
 * Shows one help entry in a recycling scroller: an image loaded from the CDN above a text
 * description. The cell pulls its content. SetItem stores a listener the first time it runs.
 * RefreshCellView then asks that listener for a Param for the cell's dataIndex, and Refresh
 * applies it. Refresh also recomputes contentHeight, which SetItem passes to its optional
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections;

using Ext;
using System.Collections.Generic;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Quaretra;

namespace Quaretra
{
	public class HelpListItemView : EnhancedScrollerCellView {
		public class Param : IDisposable
		{
			public WWWFile.DownloadPath image;
			public string description;

			/// <summary>
			/// Dispose only nulls both references so the Param can be refilled.
			/// </summary>
			public void Dispose()
			{
				this.image = null;
				this.description = null;
			}
		}

		/// <summary>
		/// The listener must return a non-null Param, because Refresh reads its fields without
		/// checking.
		/// </summary>
		public delegate Param OnEventListener(HelpListItemView view, int dataIndex);
		OnEventListener onEventListener;
		public HelpListItemView()
		{
		}

		[SerializeField]
		bool isInstantiate;
		[SerializeField]
		RawImage image;
		[SerializeField]
		Text description;
		/// <summary>
		/// Stays 0 until a refresh runs with a stored listener.
		/// </summary>
		float contentHeight;

		void Awake()
		{
			// The flag is serialized, so a prefab could carry true. Resetting it here makes the
			// first SetItem store its handler.
			this.isInstantiate = false;
		}

		public override void RefreshCellView()
		{
			// With no listener stored yet, the cell keeps whatever it showed before.
			if (this.onEventListener != null){
			    this.Refresh(this.onEventListener(this, this.dataIndex));
			}	
		}

	
		void Refresh(Param p)
		{
			URLsControl.SetCdnTexture(this.image, p.image, null, null);
			this.description.text = p.description;

			// Image height, plus a fixed 30 gap, plus description height, read at this moment.
			// Example: 200 + 30 + 80 = 310.
			contentHeight = image.rectTransform.GetHeight() + 30+ description.rectTransform.GetHeight();

		}
		public void SetItem(OnEventListener handler, System.Action<HelpListItemView, float> callback = null)
		{
			// Once a listener is stored, a handler passed in later is ignored and the first one
			// keeps supplying data.
			if (this.isInstantiate) {
				this.RefreshCellView();
				if (callback != null) {
					callback(this, this.contentHeight);
				}
				return;
			}

			this.isInstantiate = true;

			this.onEventListener = handler;

			this.RefreshCellView();
			if (callback != null) {
				callback(this,this.contentHeight);
			}
		}
		/// <summary>
		/// Does nothing when the object has no LayoutElement.
		/// </summary>
		public void setHeight(float height){
			if (gameObject.transform.GetComponent<LayoutElement> () != null) {
				gameObject.transform.GetComponent<LayoutElement> ().minHeight = height;
			}
		}

		IEnumerator OnTask(CancellableSignal signal)
		{
			do
			{
				yield return null;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while (!gameObject.transform.GetComponent<UnityEngine.UI.LayoutElement>());
          

			this.transform.GetComponent<UnityEngine.UI.LayoutElement>().minHeight = this.contentHeight;

		}
	}
}
