/*
 * Shows one recommended item slot in an EnhancedScroller list. On first use SetItem stores a
 * listener that returns a Param for the cell's dataIndex, an update listener run every frame from
 * Update with only the view and index, and an optional detail listener, and it wires the button to
 * pass the cell's GameObject to a callback. RefreshCellView applies the sold-out flag to the
 * button and the item param to RecommendStoreItem. RefreshRemainingTime forwards countdown text to
 * the item.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
	public class RecommendCellView : EnhancedScrollerCellView
	{

		public class Param : IDisposable
		{
			public RecommendStoreItem.Param itemParam;
			public bool isSoldout;

			public void Dispose()
			{
				itemParam = null;
				isSoldout = false;
			}
		}

		public delegate Param OnEventListener(RecommendCellView view, int dataIndex);
		public delegate void OnUpdateEventListener(RecommendCellView view, int dataIndex);

		private OnEventListener onEventListener;
		private OnUpdateEventListener onUpdateEventListener;

		[SerializeField] bool isInstantiate;
		[SerializeField] private ExpandButton button;
		[SerializeField] RecommendStoreItem storeItem;
		protected Param paramBuffer;

		/// <summary>
		/// Reuses one Param per cell; later calls clear its item param and sold-out flag first.
		/// </summary>
		public Param GetParam()
		{
			if (paramBuffer == null) return paramBuffer = new Param();
			paramBuffer.Dispose();
			return paramBuffer;
		}

		private void Awake()
		{
			isInstantiate = false;
		}

		private void Update()
		{
			if (onUpdateEventListener != null)
			{
				onUpdateEventListener(this, dataIndex);
			}
		}

		public override void RefreshCellView()
		{
			if (onEventListener != null)
			{
				Refresh(onEventListener(this, dataIndex));
			}
		}

		/// <summary>
		/// The listener's Param and its itemParam must be non-null here, because this method reads
		/// them without a check.
		/// </summary>
		private void Refresh(Param p)
		{
			button.interactable = p.isSoldout ? false : true;
			storeItem.Refresh(p.itemParam);
		}
        
		/// <summary>
		/// Update Time Limit Count Down
		/// </summary>
		public void RefreshRemainingTime(string text)
		{
			storeItem.RefreshRemainingTime(text);
		}
        
		public void OnDetail()
		{
			if (onDetailEventListener != null)
			{
				onDetailEventListener(dataIndex);
			}
		}

		public delegate void OnDetailEventListener(int dataIndex);
		private OnDetailEventListener onDetailEventListener;

		/// <summary>
		/// Only the first call per instance stores listeners and wires the button; later calls only
		/// refresh, so handlers passed on reuse are ignored.
		/// </summary>
		public void SetItem(OnEventListener handler, OnUpdateEventListener updateHandler, OnDetailEventListener detailHandler = null, Action<GameObject> callback = null)
		{
			if (isInstantiate)
			{
				RefreshCellView();
				return;
			}
			isInstantiate = true;

			onEventListener = handler;
			onUpdateEventListener = updateHandler;
			onDetailEventListener = detailHandler;
			RefreshCellView();

			this.button.onClick.RemoveAllListeners();
			this.button.onClick.AddListener(delegate ()
			{
				if (callback != null)
				{
					callback(gameObject);
				}
			});
		}
	}
}// end of namespace
