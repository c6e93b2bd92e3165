/*
 * Draws one row of album slots inside a reused scroller cell. SetData gives the cell a card-index
 * offset and a listener, and RefreshCellView asks that listener for a Param for each slot, showing
 * or hiding the slot from the answer. Each slot's button is renamed to its card index and passes
 * its GameObject to the caller's callback when clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;


namespace Quaretra
{
	public class CardBookAlbumCellView : EnhancedScrollerCellView
	{
		[Serializable]
		public class Item
		{
			public Button button;
			public RawImage album;
			public FlowTitle name;
			public Text number;
			public Image mark;
		}

		public class Param
		{
			public WWWFile.DownloadPath albumPath;
			public string name;
			public string number;
			public bool isNew;
		}

		/// <summary>
		/// Called once per slot with the cell's data index and the slot's card index; returning
		/// null hides that slot.
		/// </summary>
		public delegate Param RefreshDelegate(int dataIndex, int cardIndex);

		[SerializeField]
		List<Item> items = null;

		bool isInstantiate = false;
		int termIndex;
		RefreshDelegate refreshListener;

		//===================================================================

		public override void RefreshCellView()
		{
			if (refreshListener == null) return;
            for (int i = 0; i < this.items.Count; i++)
			{
				var item = this.items[i];
                if (item == null) continue;

				// Slot i maps to card i + termIndex, so with two slots per row the cell at data
				// index 3 asks for cards 6 and 7.
				var p = refreshListener(base.dataIndex, i + termIndex);
				if (p != null)
				{
					item.button.gameObject.SetActive(true);
					URLsControl.SetCdnTexture(item.album, p.albumPath);

					item.name.SetText(p.name);
					item.number.text = p.number;
					item.mark.gameObject.SetActive(p.isNew);
				}
				else
				{
					item.button.gameObject.SetActive(false);
					item.number.text = string.Empty;
				}
			}
		}

		public void SetData(int rowIndex, RefreshDelegate listener, System.Action<GameObject> callback)
		{
			if (this.isInstantiate)
			{
                this.RefreshCellView();
				return;
			}
			this.isInstantiate = false;
            // termIndex reads base.dataIndex, so the data index must already be set when this
            // runs; a rowIndex of zero or less gives an offset of 0.
            this.termIndex = 0 < rowIndex ? rowIndex * base.dataIndex : 0;
			this.refreshListener = listener;

			this.RefreshCellView();

			for (int i = 0; i < this.items.Count; i++)
			{
				var item = this.items[i];
				if (item != null && item.button != null)
				{
					item.button.name = string.Format("{0}", i + termIndex);
					item.button.onClick.RemoveAllListeners();
					item.button.onClick.AddListener(() =>
					{
						if(callback != null) callback(item.button.gameObject);
					});
				}
			}
		}
	}
}
