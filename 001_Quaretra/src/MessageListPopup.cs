/*
 * Shows the mail list in an EnhancedScroller that this popup drives as its own delegate. SetData
 * copies the item parameters into a SmallList, switches between the empty text and the scroller,
 * and sets up the notice or receive-all controls and the ad and offerwall buttons. Per-item button
 * clicks come back through OnClickedItem and are passed to the caller's handlers with the item's
 * object id. When an offerwall event is on, a coroutine hides its badge once the supplied clock
 * reaches the close time.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Ext.Unity3D;
using Ext.Async;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// 메일 리스트 팝업
    /// </summary>
    public class MessageListPopup : Popup, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
    {
        public enum TouchEvent
        {
            AD,
            Offerwall,
        }

        public class Params : Popup.Param
        {
            public bool isReceipt;
            public string emptyText;
            public string noticeText;
            public string receiptText;

            public bool isAd;
            public string adText;

            public bool isOfferwall;
            public string offerwallText;
            public bool isOfferwallEvent;

            public Func<DateTime> nowFunc;
            public Func<DateTime> closeTimeFunc;

            public List<MessageItem.Params> itemParamsArray;

            public Action<long, MessageListPopup> onClickedItemDeleteHandler;
            public Action<long, MessageListPopup> onClickedItemDetailHandler;
            public Action<long, MessageListPopup> onClickedItemReceiptHandler;
            public Action<MessageListPopup> onClickedAllReceiptHandler;
            public Action<MessageListPopup> onAdRefreshHandler; 
        }

        [SerializeField]
        private Text textEmpty;
        [SerializeField]
        private Text textNotice;
        [SerializeField]
        private ExpandButton btnReceive;
        [SerializeField]
        private float itemHeight;
        [SerializeField]
        private EnhancedScroller enhancedScroller;
        [SerializeField] 
        private RectTransform enhancedScrollerTransform;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;

        [SerializeField]
        private ExpandButton btnAd;

        [SerializeField]
        private ExpandButton btnOfferwall;
        [SerializeField]
        private RectTransform offerwallEvent;

        /// <summary>
        /// Created in OnAwake so it exists before OnBuild runs, and before the scroller first asks
        /// for a cell count.
        /// </summary>
        private SmallList<MessageItem.Params> dataList;

        private float scrollSize;

        protected override void OnAwake()
        {
            base.OnAwake();

            dataList = new SmallList<MessageItem.Params>();
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params p = paramBuffer as Params;

            this.textEmpty.text = p.emptyText;
            this.textNotice.text = p.noticeText;
            this.btnReceive.Text = p.receiptText;

            // The delegate is set before SetData reloads the scroller, so ReloadData asks this
            // popup for its cells.
            this.enhancedScroller.Delegate = this;

            SetData(p);
        }

        /// <summary>
        /// This is public and can be called again with new parameters to refresh the list and
        /// buttons after the popup is built.
        /// </summary>
        public void SetData(Params p)
        {
            // A null or empty list shows the empty text and hides the scroller. In that case
            // dataList isn't reloaded.
            if (p.itemParamsArray == null || p.itemParamsArray.Count <= 0)
            {
                this.textEmpty.gameObject.SetActive(true);
                this.enhancedScroller.gameObject.SetActive(false);
            }
            else
            {
                this.textEmpty.gameObject.SetActive(false);
                this.enhancedScroller.gameObject.SetActive(true);

                UpdateItem(p);
            }

            // The notice text and the receive-all button are mutually exclusive, chosen by
            // isReceipt.
            this.textNotice.gameObject.SetActive(!p.isReceipt);
            this.btnReceive.gameObject.SetActive(p.isReceipt);

            // Ad
            this.btnAd.Text = p.adText;

            // 오퍼월
            this.btnOfferwall.Text = p.offerwallText;

            this.btnAd.gameObject.SetActive(p.isAd);

            // The ad button takes precedence. When isAd is true, the offerwall button is hidden
            // whatever isOfferwall says.
            if (p.isAd)
            {
                this.btnOfferwall.gameObject.SetActive(false);
            }
            else
            {
                this.btnOfferwall.gameObject.SetActive(p.isOfferwall);

                if (p.isOfferwall)
                {
                    this.offerwallEvent.gameObject.SetActive(p.isOfferwallEvent);

                    if (p.isOfferwallEvent)
                    {
                        // Each call that reaches this point with the event enabled starts its own
                        // polling task. Each task ends when the popup is destroyed or the close
                        // time passes.
                        var signal = new CancellableSignal(() => this == null);
                        CoroutineTaskManager.AddTask(ChekCloseTimeTask(signal, p));
                    }
                }
            }
        }

        public void RefreshAd(bool isShow)
        {
            this.btnAd.gameObject.SetActive(isShow);
        }

        public void OnClickedAllReceipt(GameObject btn)
        {
            Params p = paramBuffer as Params;

            if (p.onClickedAllReceiptHandler != null)
            {
                p.onClickedAllReceiptHandler(this);
            }
        }

        public void OnClickedAD()
        {
            DoEvent(TouchEvent.AD);
        }

        public void OnClickedOfferwall()
        {
            DoEvent(TouchEvent.Offerwall);
        }

        IEnumerator ChekCloseTimeTask(CancellableSignal signal, Params param)
        {
            var wfef = new WaitForEndOfFrame();

            while (true)
            {
                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }

                // Both clock functions are called every frame, so both must be non-null while the
                // event is shown. The badge hides on the first frame where now is at or after the
                // close time.
                if (param.nowFunc() >= param.closeTimeFunc())
                {
                    break;
                }
            }

            this.offerwallEvent.gameObject.SetActive(false);
        }

        private void UpdateItem(Params p)
        {
            // The list is rebuilt from scratch, so the scroller shows exactly the given items in
            // order.
            this.dataList.Clear();

            for (int i = 0; i < p.itemParamsArray.Count; ++i)
            {
                this.dataList.Add(p.itemParamsArray[i]);
            }

            enhancedScroller.ReloadData();
        }

        private void OnClickedItem(long objectId, MessageItem.BUTTON_TYPE buttonType)
        {
            switch (buttonType)
            {
                case MessageItem.BUTTON_TYPE.Delete:
                    DeleteMessage(objectId);
                    break;
                case MessageItem.BUTTON_TYPE.Detail:
                    OpenDetailPopup(objectId);
                    break;

                case MessageItem.BUTTON_TYPE.Receipt:
                    ReceiptItem(objectId);
                    break;
            }
        }

        private void OpenDetailPopup(long objectId)
        {
            Params p = paramBuffer as Params;

            if (p.onClickedItemDetailHandler != null)
            {
                p.onClickedItemDetailHandler(objectId, this);
            }
        }

        private void ReceiptItem(long objectId)
        {
            Params p = paramBuffer as Params;

            if (p.onClickedItemReceiptHandler != null)
            {
                p.onClickedItemReceiptHandler(objectId, this);
            }
        }

        private void DeleteMessage(long objectId)
        {
            Params p = paramBuffer as Params;

            if (p.onClickedItemDeleteHandler != null)
            {
                p.onClickedItemDeleteHandler(objectId, this);
            }
        }

        #region Event
        private void OnEventDrag(Vector2 value)
        {
        }
        #endregion

        #region EnhancedScroll 이벤트 핸들러
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return dataList.Count;
        }

        /// <summary>
        /// Every row has the same height, itemHeight, whatever the index.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // 행의 사이즈
            return itemHeight;
        }

        /// <summary>
        /// If the prefab's view is not a MessageItem, the cast gives null and null is returned to
        /// the scroller.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = enhancedScroller.GetCellView(cellViewPrefab) as MessageItem;
            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();
                // The callback and the odd flag are written into the shared item data each time
                // its cell is fetched, so reused views always get current values.
                dataList[dataIndex].clickedCallback = OnClickedItem;
                // Even indices give false and odd indices give true. For example, index 0 is not
                // odd and index 1 is odd.
                dataList[dataIndex].isOdd = dataIndex % 2 == 0 ? false : true;

                cellView.SetData(dataList[dataIndex]);
            }

            return cellView;
        }
        #endregion
    }
}
