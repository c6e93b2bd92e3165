/*
 * Shows one comeback user store slot in an EnhancedScroller list. On first use SetItem stores
 * three listeners: one returns a Param for the cell's dataIndex, one is called every frame from
 * Update, and an optional one handles detail requests. The button callback receives the cell's
 * GameObject. RefreshCellView pulls the Param, sets the button's interactable state from the
 * sold-out flag and passes the item param on to ComebackUserStoreItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    public class ComebackUserStoreCellView : EnhancedScrollerCellView
    {

        public class Param : IDisposable
        {
            public ComebackUserStoreItem.Param itemParam;
            public bool isSoldout;

            public void Dispose()
            {
                itemParam = null;
                isSoldout = false;
            }
        }
        
		public delegate Param OnEventListener(ComebackUserStoreCellView view, int dataIndex);
		public delegate void OnUpdateEventListener(ComebackUserStorePopup popup, ComebackUserStoreCellView view, int dataIndex);
                
		private OnEventListener onEventListener;
		private OnUpdateEventListener onUpdateEventListener;
        
		[SerializeField] bool isInstantiate;
		[SerializeField] private ExpandButton button;
        [SerializeField] ComebackUserStoreItem storeItem;
        protected Param paramBuffer;
                
		/// <summary>
		/// Reuses one Param per cell; Dispose clears the item param and sold-out flag before each
		/// reuse, so callers must fill both every time.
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
        /// Runs the update listener every frame with a null popup, so that listener must not rely
        /// on its popup argument.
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
            // A null Param from the listener leaves the cell showing what it had before.
            if (p != null)
            {
				button.interactable = p.isSoldout ? false : true;
                storeItem.Refresh(p.itemParam);
            }
        }

        /// <summary>
        /// Reports this cell's dataIndex, not a GameObject, to the detail listener, if one was
        /// given.
        /// </summary>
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
        /// The listeners are stored only on the first call per instance; later calls only refresh.
        /// </summary>
        public void SetItem(OnEventListener handler, OnUpdateEventListener updateHandler,OnDetailEventListener detailHandler = null, Action<GameObject> callback = null)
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
