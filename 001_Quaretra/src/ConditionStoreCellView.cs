/*
 * Shows one condition store slot in an EnhancedScroller list. On first use SetItem keeps a
 * listener that returns a Param for the cell's dataIndex, a listener run every frame from Update,
 * and an optional detail listener, and wires the button to pass the cell's GameObject to a
 * callback. RefreshCellView turns the Param into the button's interactable state and a
 * ConditionStoreItem refresh. RefreshRemainingTime passes countdown text straight to the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EnhancedUI.EnhancedScroller;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    public class ConditionStoreCellView : EnhancedScrollerCellView
    {

        public class Param : IDisposable
        {
            public ConditionStoreItem.Param itemParam;
            public bool isSoldout;

            public void Dispose()
            {
                itemParam = null;
                isSoldout = false;
            }
        }

		public delegate Param OnEventListener(ConditionStoreCellView view, int dataIndex);
		public delegate void OnUpdateEventListener(ConditionStorePopup popup, ConditionStoreCellView view, int dataIndex);

		private OnEventListener onEventListener;
		private OnUpdateEventListener onUpdateEventListener;

		[SerializeField] bool isInstantiate;
		[SerializeField] private ExpandButton button;
		[SerializeField] ConditionStoreItem storeItem;
		protected Param paramBuffer;

		/// <summary>
		/// Reuses one Param per cell; each call after the first clears the item param and sold-out
		/// flag.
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

        /// <summary>
        /// The update listener runs every frame with a null popup argument, so the countdown can be
        /// pushed in through RefreshRemainingTime.
        /// </summary>
        private void Update()
        {
            if (onUpdateEventListener != null)
            {
                onUpdateEventListener(null, this, dataIndex);
            }
        }

        public override void RefreshCellView()
        {
            if (onEventListener != null)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }

        private void Refresh(Param p)
        {
            // A null Param leaves the button and item untouched.
            if (p != null)
            {
                button.interactable = p.isSoldout ? false : true;
                storeItem.Refresh(p.itemParam);
            }
        }
        
		/// <summary>
		/// Update Time Limit Count Down
		/// </summary>
		public void RefreshRemainingTime(string text)
		{
			// The text is passed through unchanged; any formatting is the caller's job.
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
        /// Listeners are stored only on the first call per instance; later calls only refresh the
        /// cell.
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
