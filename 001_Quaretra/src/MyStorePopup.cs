/*
 * Drives a rotating store popup. On refresh it fills texts and icons from its Param, shows three
 * capped currency balances, asks MyStoreControl for the item list and starts a per-frame countdown
 * to the list's expiry. The list load is asynchronous: item images are queued under one preload
 * group, and only after they download are the cells filled, the new-item flag cleared and the
 * goods animation played while touch is locked. When the countdown ends, it refreshes again during
 * an event, or else shows the pass button and an end message.
 */
using System;
using System.Collections;
using Quaretra.Network.Model.Entity;
using Ext.Async;
using Ext.Event;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MyStorePopup : MessagePopup
    {
        /// <summary>
        /// Values applied on every refresh; timeText is first shown as it is, then used by the
        /// countdown as a format string that receives hours, minutes and seconds as {0}, {1} and
        /// {2}.
        /// </summary>
        public class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath backgroundPath;
            public WWWFile.DownloadPath iconPath;
            /// <summary>
            /// Shown in the refresh-count label only until the list load replaces it with the reset
            /// price.
            /// </summary>
            public string valueText;
            /// <summary>
            /// Goes into the time-limit label, not the refresh label.
            /// </summary>
            public string freeRenewText;
            /// <summary>
            /// Goes into the refresh label.
            /// </summary>
            public string allRenewText;
            public string timeText;
        }

        //--------------------------------------------------------------------------
        public enum EVENT
        {
            /// <summary>
            /// Order matters: OnStore casts its integer argument straight to this enum, so an index
            /// of 2, 3 or 4 raises RhythmPoint, Diamond or Ruby.
            /// </summary>
            Reset,                      // リセット呼び出し
            Help,                 // ヘルプ
            RhythmPoint,                // 音符
            Diamond,                // ダイヤ
            Ruby,                       // エメラルド
            SelectItem,           // ストアアイテムを選択
            EventEnd,                   // イベント終了
            Probability,                //確率
            Transaction,                //特定商取引法
        }

        //--------------------------------------------------------------------------

        [SerializeField] private RawImage background;
        [SerializeField] private RawImage valueIcon;
        [SerializeField] private Animation goodsAnimation;
        /// <summary>
        /// One cell per slot; its length sets how many StoreData entries are read, so StoreData
        /// needs at least this many entries.
        /// </summary>
        [SerializeField] private MyStoreCellView[] items;
        /// <summary>
        /// Hidden on every refresh and shown only when the countdown ends outside an event.
        /// </summary>
        [SerializeField] private GameObject btnPass;
        [HeaderAttribute("Text")]
        [HeaderAttribute("Index")]
        [SerializeField] private Text rhythmPointText;
        [SerializeField] private Text diamondText;
        [SerializeField] private Text emeraldText;
        [HeaderAttribute("Info")]
        [SerializeField] private Text timeText;
        [SerializeField] private Text timeLimitText;
        [SerializeField] private Text refreshText;
        [SerializeField] private Text refreshCountText;
        [SerializeField] private Text probabilityButtonText;
        [SerializeField] private Text transactionButtonText;
        /// <summary>
        /// Incremented by each countdown start; a running countdown compares its captured copy
        /// against this and stops once a newer one has begun.
        /// </summary>
        private int countdownGeneration;
        //--------------------------------------------------------------------------

        protected override void OnBuild()
        {
            base.OnBuild();
            // GameObject.Find searches the whole loaded scene for an active object with this name,
            // so the button must be active when the popup is built or obj is null; it is then
            // moved 36 units right on its local x.
            var obj = GameObject.Find("btn_Refresh");
            var pos = obj.transform.localPosition;
            obj.transform.localPosition = new Vector3(pos.x + 36, pos.y, pos.z);

            // Both labels come from locale keys; the transaction label's text then decides below
            // whether that button's parent is shown.
            transactionButtonText.text = LocaleControl.GetString(39990001L);
            probabilityButtonText.text = LocaleControl.GetString(39990002L);

            // 翻訳テキストがなかったら特定商取引法ボタン非表示
            if (string.IsNullOrEmpty(transactionButtonText.text))
            {
                transactionButtonText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                transactionButtonText.transform.parent.gameObject.SetActive(true);
            }
        }


        //--------------------------------------------------------------------------
        protected override void OnRefresh()
        {
            base.OnRefresh();

            // Stops the goods animation so it can play from the start once the new list has
            // loaded.
            goodsAnimation.ForceStop(true);

            // paramBuffer must hold a MyStorePopup.Param or this cast throws.
            var p = (MyStorePopup.Param)paramBuffer;

            btnPass.SetActive(false);

            title.text = p.title;

            URLsControl.SetCdnTexture(background, p.backgroundPath);

            URLsControl.SetCdnTexture(valueIcon, p.iconPath);

            refreshCountText.text = p.valueText;
            timeText.text = p.timeText;
            // Only the first message line is copied, so both messages and p.messages need at least
            // one entry.
            messages[0].text = p.messages[0];

            refreshText.text = p.allRenewText;
            timeLimitText.text = p.freeRenewText;

            // Balances come from UserControl, not from Param, and are capped to their display
            // maximums.
            OnUpdateDiamond();
            OnUpdateRhythmPoint();
            OnUpdateEmerald();

            // Loads the list without a renewal; the cells stay unchanged until both the list
            // request and the image preload finish.
            RenewStoreList(false);

            // Each refresh starts a new countdown; the generation check inside makes any earlier
            // one stop on its next frame.
            CoroutineTaskManager.AddTask(RefreshRemainingTime(p));
        }
        //--------------------------------------------------------------------------
        public IEnumerator RefreshRemainingTime(MyStorePopup.Param param)
        {
            // One instance is reused for every frame's yield.
            var wfef = new WaitForEndOfFrame();

            // Starting at the minimum date lets the loop body run at least once whenever the
            // target time is later than DateTime.MinValue, so the label is formatted at once.
            var now = DateTime.MinValue;

            var time = MyStoreControl.CheckTime();

            // Only the most recently started countdown keeps running.
            var generation = ++countdownGeneration;

            // The Unity truth test on timeText turns false once the label is destroyed, ending the
            // loop with the popup; now is read inside the body, so the loop stops on the pass
            // after the current time reaches the target.
            while (timeText && now < time && generation == countdownGeneration)
            {
                now = TimeControl.CurrentTime;
                var remainingTime = time - now;

                // Example: with 1 h 5 min 9 s left and a format of "{0}:{1:00}:{2:00}", the label
                // reads 1:05:09.
                var strText = string.Format(param.timeText, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);

                timeText.text = strText;

                yield return wfef;
            }

            // Stops here when the popup was destroyed or a newer countdown has started, so nothing
            // touches the destroyed UI or refreshes twice.
            if (!timeText || generation != countdownGeneration)
            {
                yield break;
            }

            // Expiry during an event calls OnRefresh, which reloads the list and starts a
            // countdown with a higher generation; otherwise the pass button appears and the time
            // label takes a fixed locale string.
            if (MyStoreControl.IsEvent())
            {
                OnRefresh();
            }
            else
            {
                btnPass.SetActive(true);
                timeText.text = LocaleControl.GetString(20404108L);
            }
        }

        //--------------------------------------------------------------------------
        public void OnReset()
        {
            var result = DoEvent(EVENT.Reset);
        }

        //--------------------------------------------------------------------------
        public void OnHelp()
        {
            var result = DoEvent(EVENT.Help);
        }
        //--------------------------------------------------------------------------
        public void OnStore(int index)
        {
            // The int from the UI is cast directly to EVENT, so it must match an enum ordinal; the
            // popup closes right after the event is raised, whatever the result.
            var result = DoEvent((EVENT)index);
            Close();
        }
        //--------------------------------------------------------------------------
        public void OnRenew()
        {
            // Requests a renewed list and closes at once; the list request and preload continue
            // asynchronously after Close.
            RenewStoreList(true);
            Close();
        }
        //--------------------------------------------------------------------------
        public void OnPass()
        {
            // Raised from the pass button, which the countdown shows only after an expiry outside
            // an event.
            var result = DoEvent(EVENT.EventEnd);
        }

        //--------------------------------------------------------------------------
        public void OnSelectItem(int index)
        {
            var result = DoEvent(EVENT.SelectItem, index);
        }

        //--------------------------------------------------------------------------
        public void RenewStoreList(bool isRenew, System.Action completeCallback = null)
        {
            // The indicator is completed only inside the preload callback, so it stays up through
            // both the list request and the image download.
            LoadingIndicator.Active();

            // Runs once MyStoreControl has the list; every image the cells need is queued under
            // the "MyShopList" group before anything is drawn.
            MyStoreControl.RefreshList(isRenew, () => {
                goodsAnimation.ForceStop(true);
                for (var step = 0; step < items.Length; ++step)
                {
                    var item = MyStoreControl.StoreData[step].item;
                    // cardID is nullable; only card goods add the card's large image and, when
                    // present, its prism and badge images.
                    if(MyStoreControl.StoreData[step].data.cardID != null)
                    {
                            var card = CardDataWrapper.GetData((short)MyStoreControl.StoreData[step].data.cardID);
                            PreloadControl.AddDownloadPath("MyShopList", card.LargeImagePath);
                            if(card.PrismData != null)
                            {
                                PreloadControl.AddDownloadPath("MyShopList", card.PrismData.PrismImageLargePath);
                            }
                            if(card.BadgeData != null)
                            {
                                PreloadControl.AddDownloadPath("MyShopList", card.BadgeData.BadgeImageLargePath);
                            }
                    }
                    PreloadControl.AddDownloadPath("MyShopList", item.ProductIconPath);
                    PreloadControl.AddDownloadPath("MyShopList", item.ValueIconPath);
                    PreloadControl.AddDownloadPath("MyShopList", MyStoreControl.GetResetIcon());
                }

                // Fills the UI once images are ready: it sets the reset price and icon, rebuilds
                // every cell, and only then clears IsNewMark, so the cells built here still show
                // the new mark.
                System.Action callback = () => {
                    var openEvent = MyStoreControl.GetOpenEventData();
                    // Overwrites the valueText that OnRefresh put into this label.
                    refreshCountText.text = MyStoreControl.GetReset(MyStoreControl.RenewType.ResetPrice).ToCommaSeparatedStringI();
                    URLsControl.SetCdnTexture(valueIcon, MyStoreControl.GetResetIcon(true));

                    for (var i = 0; i < items.Length; i++)
                    {
                        ItemRefresh(i);
                    }

                    MyStoreControl.IsNewMark = false;

                    if (completeCallback != null)
                    {
                        // completeCallback runs after the cells are filled but before the goods
                        // animation starts.
                        completeCallback();
                    }

                    goodsAnimation.ForcePlay(true);
                    // The watcher keeps touch locked until this animation stops playing.
                    CoroutineTaskManager.AddTask(ResetAnimationFinishCheck());
                };

                // Downloads every path queued in the group, then completes the loading indicator
                // before filling the UI.
                PreloadControl.PreloadTexture("MyShopList", () =>
                {
                    LoadingIndicator.Complete();

                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        }

        /// <summary>
        /// Locks touch while the goods animation plays, then notifies key 7774 with false.
        /// </summary>
        private IEnumerator ResetAnimationFinishCheck()
        {
            // The signal reports cancellation once this component is destroyed, since Unity's
            // overloaded == makes this == null true then.
            var signal = new CancellableSignal(() => (this == null));
            SceneControl.TouchLock(true);

            // The do-while yields one frame before the first isPlaying check, so the check never
            // runs in the same frame as the ForcePlay that started the animation.
            do
            {
                yield return null;
                if (CancellableSignal.IsCanceled(signal))
                {
                    // Touch is unlocked on the cancel path too, so destroying the popup
                    // mid-animation still releases the lock.
                    SceneControl.TouchLock(false);
                    yield break;
                }
            }
            while (goodsAnimation.isPlaying);

            SceneControl.TouchLock(false);
            BroadcastTunnel<int, bool>.Notify(7774, false);
        }
        //--------------------------------------------------------------------------
        public void ItemRefresh(int index)
        {
            // StoreData[index] gives both the item definition and the player's slot data; index
            // must be valid for both StoreData and items.
            var item = MyStoreControl.StoreData[index].item;
            var data = MyStoreControl.StoreData[index].data;

            MyStoreCellView.Param param = new MyStoreCellView.Param();
            param.goodsIcon = item.ProductIconPath;
            param.costIcon = item.ValueIconPath;
            param.costText = item.Price.ToCommaSeparatedStringI();
            // GoodsType 0 marks card goods, availableCount 0 marks the slot sold out, and
            // BestProduct must be exactly 1 for the best-product flag.
            param.isCard = (item.GoodsType == 0) ? true : false;
            param.itemCode = item.Code;
            param.isSoldOut = (data.availableCount == 0) ? true : false;
            param.isBestProduct = (item.BestProduct == 1) ? true : false;
            // Takes whatever IsNewMark holds at call time; RenewStoreList clears it right after
            // filling all cells.
            param.isNewMark = MyStoreControl.IsNewMark;
            param.index = index;

            // Card goods also get large-card view parameters built from the card definition and
            // this slot's data.
            if (MyStoreControl.StoreData[param.index].data.cardID != null)
            {
                var card = CardDataWrapper.GetData((short)MyStoreControl.StoreData[param.index].data.cardID);
                var storeData = MyStoreDataWrapper.GetData(param.itemCode);
                param.cardLargeData = ViewControl.GetMyStoreCardParam(card, MyStoreControl.StoreData[param.index].data);
            }

            items[index].Refresh(param);
        }

        //--------------------------------------------------------------------------
        public void OnUpdateRhythmPoint(object[] args = null)
        {
            // Values above the display maximum are capped: if the maximum were 9,999 and the
            // player held 12,000, the label would show the 9,999 value.
            int currentValue = UserControl.RhythmPoint;
            if (currentValue > ViewControl.RhythmPointDisplayMaxCount)
            {
                currentValue = ViewControl.RhythmPointDisplayMaxCount;
            }
            // The label is written only when its reference is present.
            if (rhythmPointText != null && rhythmPointText.text != null)
            {
                rhythmPointText.text = currentValue.ToCommaSeparatedStringI();
            }
        }
        //--------------------------------------------------------------------------
        public void OnUpdateDiamond(object[] args = null)
        {
            // Same capping as OnUpdateRhythmPoint, using the diamond balance and its maximum.
            int currentValue = UserControl.Diamond;
            if (currentValue > ViewControl.DiamondDisplayMaxCount)
            {
                currentValue = ViewControl.DiamondDisplayMaxCount;
            }
            if (diamondText != null && diamondText.text != null)
            {
                diamondText.text = currentValue.ToCommaSeparatedStringI();
            }
        }
        //--------------------------------------------------------------------------
        public void OnUpdateEmerald(object[] args = null)
        {
            // Reads the Ruby balance and its display maximum but writes the emerald label.
            int currentValue = UserControl.Ruby;
            if (currentValue > ViewControl.RubyDisplayMaxCount)
            {
                currentValue = ViewControl.RubyDisplayMaxCount;
            }
            if (emeraldText != null && emeraldText.text != null)
            {
                emeraldText.text = currentValue.ToCommaSeparatedStringI();
            }
        }

        public void OnProbability(GameObject go)
        {
            var result = DoEvent(EVENT.Probability);
        }

        public void OnTransaction(GameObject go)
        {
            var result = DoEvent(EVENT.Transaction);
        }
    }
}
