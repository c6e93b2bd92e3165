/*
 * Premium collection box built on the base box. OnRefresh fills the immediate-open button labels,
 * the cash item's icon and price, and the diamond price. isRemainingTime chooses between the
 * normal open button and the pay/diamond pair with a countdown, and isSoldOut shows the sold-out
 * panel in place of the countdown. OnRefresh then starts a coroutine task that rewrites the
 * countdown every frame until nextOpenTime. After that it re-evaluates the buttons and the timer
 * visibility. The task stops once this view is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class PremiumBoxView : CollectEventBoxView
    {
        public class Param : CollectEventBoxView.Param
        {
            /// <summary>
            /// These values are delegates, so the countdown reads the current time and the next
            /// open time on every frame.
            /// </summary>
            public Func<DateTime> timeFunc = null;
            public Func<CollectEventBoxOpenType> openType = null;
            public Func<DateTime> nextOpenTime = null;
            public Func<string> boxCount = null;
            public string remainingTime = null;
            public string remainingTimeTitle = null;
            public string soldOut = null;
            public string btnImmediatelyText = null;
            public string dimaondValue = null;
            public Func<bool> isRemainingTime = null;
        }

        //特典ボックス開始時間
        [Header("Time")]
        //時間のリストト
        [SerializeField] RectTransform timeRect = null;
        [SerializeField] Text remainingTimeTitle = null;
        [SerializeField] Text remainingTime = null;

        //売りきれ
        [Header("Sold Out")]
        [SerializeField] RectTransform soldOutRect = null;
        [SerializeField] Text soldOut = null;
        //現金実行ボタン
        [Header("PayOpen")]
        [SerializeField] ExpandButton btnPayOpen = null;
        [SerializeField] RectTransform payItem = null;
        [SerializeField] RawImage payitemIcon = null;
        [SerializeField] Text payitemPrice = null;

        //ダイヤモンド実行ボタン
        [Header("DiamondOpen")]
        [SerializeField] ExpandButton btnDiamondOpen = null;
        [SerializeField] RectTransform diamondItem = null;
        [SerializeField] Text diamonditemPrice = null;

        protected override void OnRefresh()
        {
            // The Param given to Refresh must be a PremiumBoxView.Param. A base Param makes this
            // cast throw InvalidCastException.
            var p = (Param)paramBuffer;

            //実行ボタン
            btnPayOpen.Text = btnDiamondOpen.Text = p.btnImmediatelyText;

            //アイテム(現金)
            URLsControl.SetCdnTexture(payitemIcon, p.itemPath, null);
            // The cash price shows the same cost string as the base item price.
            payitemPrice.text = p.cost;
            //アイテム(ダイヤ)
            diamonditemPrice.text = p.dimaondValue;

            // isRemainingTime is called separately for the text, the buttons and the timer, so
            // each call sees its own result.
            if (p.isRemainingTime())
            {
                remainingTimeTitle.text = p.remainingTimeTitle;
                remainingTime.text = p.remainingTime;
            }
            SetButton(p.isRemainingTime());
            timeRect.gameObject.SetActive(p.isRemainingTime());

            //売りきれ
            if (p.isSoldOut())
            {
                soldOut.text = p.soldOut;
                // Sold out hides the countdown even when remaining time would show it.
                timeRect.gameObject.SetActive(false);
            }
            soldOutRect.gameObject.SetActive(p.isSoldOut());

            //残り時間更新開始
            var signal = new Ext.Async.CancellableSignal(() => this == null);
            // Unity's overloaded == makes a destroyed view compare equal to null, which cancels
            // the signal and ends the task.
            Ext.Unity3D.CoroutineTaskManager.AddTask(RemainingTimeTask(signal, p));
        }

        //ボタン切り替え
        public void SetButton(bool isRemainingTime)
        {
            // During the countdown, only the pay and diamond buttons show. Otherwise only the
            // normal open button shows.
            if (isRemainingTime)
            {
                BtnOpen.gameObject.SetActive(false);
                btnPayOpen.gameObject.SetActive(true);
                btnDiamondOpen.gameObject.SetActive(true);
            }
            else
            {
                BtnOpen.gameObject.SetActive(true);
                btnPayOpen.gameObject.SetActive(false);
                btnDiamondOpen.gameObject.SetActive(false);
            }
        }

        //残り時間
        private IEnumerator RemainingTimeTask(Ext.Async.CancellableSignal signal, Param param)
        {
            var wfef = new WaitForEndOfFrame();

            //更新
            DateTime now;
            // The do-while writes the text at least once, even when the open time has already
            // passed.
            do
            {
                now = param.timeFunc();
                // For example, next open 10:00:00 and now 08:29:15 give 0 days, 1 hour, 30 minutes
                // and 45 seconds, passed in that order to locale string 117.
                TimeSpan remainingTime = param.nextOpenTime() - now;
                this.remainingTime.text = string.Format(LocaleControl.GetString(117),
                    remainingTime.Days, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);

                yield return wfef;
                // Cancelling ends the task before the final button update.
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) yield break;
            }
            while (now < param.nextOpenTime());

            //表示
            SetButton(param.isRemainingTime());
            // Once the countdown ends, the buttons and timer follow isRemainingTime's current
            // answer.
            timeRect.gameObject.SetActive(param.isRemainingTime());
        }
    }
}//namespace
