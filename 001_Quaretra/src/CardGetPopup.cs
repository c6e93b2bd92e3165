/*
 * Runs the card reveal popup. OnBuild shuffles the received cards, finds their highest previous
 * grade, and then either opens the Normal or Premium pack animation or, when there is no pack
 * sprite, shows the first batch at once. Cards appear in batches of up to ten through OnNext. It
 * picks the layout whose index is the batch size minus one, parents the pooled AppearCardUnitView
 * buffers into that layout's slots, and starts OnTask to reveal them one by one. The coroutines
 * and button handlers share currentIndex, maxCount, selectedLayout, isSkip and isInfo. A CardTurnR
 * or CardTurnS turn runs OnSpecialTask over the hidden layout, and CompleteLayout then offers Next
 * or OK, Info, Equip and the ad button.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Mina.Wrapper;
using UnityEngine;
using UnityEngine.UI;
using Util.Ext;

#endregion

namespace Quaretra
{
    public class CardGetPopup : Popup
    {
        /// <summary>
        /// Input for one reveal. OnBuild reorders unitParams in place, so the caller's list is left
        /// shuffled.
        /// </summary>
        public class Param : Popup.Param
        {
            public string skipText;
            public string touchPackText;
            public string touchCardText;
            public string btnNextText;
            public string btnEquipText;
            public string btnInfoText;
            public ItemCategory itemType;
            /// <summary>
            /// A value of -1 means no pack animation: OnBuild uses the Sheet background and shows
            /// the first batch at once. Any other value is passed to the pack view's Open together
            /// with the pack text and the top grade.
            /// </summary>
            public int itemSpriteIndex;
            public List<AppearCardUnitView.Param> unitParams;

            /// <summary>
            /// When true, finishing the last batch raises Equip by itself and the Equip button
            /// stays hidden.
            /// </summary>
            public bool isAutoEquip;

            /// <summary>
            /// Decides whether CompleteLayout shows the ad button, whose label comes from adText.
            /// </summary>
            public bool isAd;

            public string adText;
        }

        /// <summary>
        /// Chooses the background sprite and the pack view that OnNext and OnBack forward touches
        /// to; Sheet has no pack view.
        /// </summary>
        public enum PackType
        {
            Sheet,
            Normal,
            Premium
        }

        /// <summary>
        /// Raised through DoEvent. Equip comes from the Equip button, or from CompleteLayout on the
        /// last batch when auto-equip is set; AD comes from the ad button.
        /// </summary>
        public enum EventType
        {
            Equip,
            AD
        }

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private Image background;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private SpritesComponent backgroundSprites;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private OpenCardPackView packNormal;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private OpenCardPackView packPremium;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private RectTransform bufferBase;

        /// <summary>
        /// Pooled card views reused for every batch. buffers[i] always fills slot i of the selected
        /// layout, so there must be at least as many buffers as slots in the largest layout.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private AppearCardUnitView[] buffers;

        /// <summary>
        /// Indexed by batch size minus one: a batch of 10 uses layouts[9] and a batch of 3 uses
        /// layouts[2]. Layout n should have n + 1 non-null slots, because currentIndex advances
        /// only for slots that hold a unit.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private List<Layout> layouts;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private Text touch;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private ExpandButton btnSkip;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private ExpandButton btnInfo;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private ExpandButton btnEquip;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private CardLargeView specialCard;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private AnimationClips specialAnimR;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private RectTransform specialR;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private AnimationClips specialAnimS;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private RectTransform specialS;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private ExpandButton btnAd;

        /// <summary>
        /// Inspector-set number of full shuffle passes that OnBuild runs over unitParams.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardGet")]
        [UnityEngine.SerializeField]
        private int shuffleCount = 5;

        /// <summary>
        /// Stays at Sheet, the enum's first value, unless OnBuild picks a pack, and in that case
        /// OnNext finds no pack to forward touches to.
        /// </summary>
        private PackType packType;

        /// <summary>
        /// Index of the next unitParams entry to hand to a buffer. ShowCardAppearLayout advances it
        /// by one for each filled slot.
        /// </summary>
        private int currentIndex;
        private int maxCount;

        /// <summary>
        /// Set by ShowCardAppearLayout. OnInfo and OnSkip read it, so neither may run before the
        /// first batch is shown.
        /// </summary>
        private Layout selectedLayout;

        private bool isLoaded;

        /// <summary>
        /// Read by OnTask's cancel signal: setting it makes the running reveal coroutine stop at
        /// its next check.
        /// </summary>
        private bool isSkip;

        private bool isInfo;

        /// <summary>
        /// True while some cards have not yet been placed in a batch. It decides between showing
        /// another batch and closing, and between the Next and OK labels.
        /// </summary>
        private bool IsNext
        {
            get
            {
                return currentIndex < maxCount;
            }
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)paramBuffer;

            currentIndex = 0;
            maxCount = param.unitParams.Count;

            touch.text = param.touchCardText;
            btnSkip.Text = param.skipText;
            btnInfo.Text = param.btnInfoText;
            btnEquip.Text = param.btnEquipText;

            specialCard.CachedGameObject.SetActive(false);

            // Each pass swaps every card with a random card at or before its position, repeated
            // shuffleCount times. With shuffleCount 0 the cards keep the caller's
            // order.
            for (int i = 0; i < shuffleCount; i++)
            {
                // One pass runs j from the last index down to 1 and draws k from 0..j; Range's int
                // maximum is exclusive, hence j + 1. With 3 cards, a pass swaps index 2 with one
                // of 0..2, then index 1 with 0 or 1.
                for (int j = param.unitParams.Count - 1; j > 0; j--)
                {
                    int k = UnityEngine.Random.Range(0, j + 1);
                    var tmp = param.unitParams[j];
                    param.unitParams[j] = param.unitParams[k];
                    param.unitParams[k] = tmp;
                }
            }

            // Highest gradePrev among the non-null cards, passed to the pack's Open. It stays C
            // when the list is empty or no card compares above C.
            CardGrade topGrade = CardGrade.C;
            for (int i = 0; i < param.unitParams.Count; i++)
            {
                var p = param.unitParams[i];
                if (p == null)
                    continue;

                if (p.gradePrev > topGrade)
                    topGrade = p.gradePrev;
            }

            // Closes both packs, returns the buffers under bufferBase, and hides them and every
            // button before the first batch or pack is shown.
            HideAll();

            if (param.itemSpriteIndex != -1)
            {
                switch (param.itemType)
                {
                    case ItemCategory.CardPackSign:
                    case ItemCategory.CardPackPrism:
                    case ItemCategory.CardPackNormal:
                        {
                            background.sprite = backgroundSprites.GetSprite(PackType.Normal);

                            packType = PackType.Normal;
                            // The pack view receives OnNext, the touch text, the top grade and a
                            // sound action. While the pack reports IsLoop, later OnNext calls
                            // forward touches to it.
                            packNormal.Open(OnNext, param.itemSpriteIndex, param.touchPackText, topGrade, () =>
                            {
                                PlaySound(SoundType.OpenNormalCard);
                            });
                        }
                    break;

                    case ItemCategory.CardPackRuby:
                    case ItemCategory.CardPackPremium:
                        {
                            background.sprite = backgroundSprites.GetSprite(PackType.Premium);

                            packType = PackType.Premium;
                            packPremium.Open(OnNext, param.itemSpriteIndex, param.touchPackText, topGrade, () =>
                            {
                                PlaySound(SoundType.OpenPremiumCard);
                            });
                        }
                    break;
                }
            }
            else
            {
                background.sprite = backgroundSprites.GetSprite(PackType.Sheet);

                packType = PackType.Sheet;
                // There is no pack to open, so the first batch is shown immediately and without
                // the select sound.
                OnNext(false);
            }
        }

        public void OnInfo()
        {
            PlaySound(SoundType.Small);

            // Toggles for the whole batch. ShowCardAppearLayout resets the flag to false, so the
            // first press on a new batch turns info on.
            isInfo = !isInfo;

            // Uses the same slot-to-buffer mapping as ShowCardAppearLayout, so only slots with a
            // non-null RectTransform are touched.
            for (int i = 0; i < selectedLayout.rectTransforms.Count; i++)
            {
                var rt = selectedLayout.rectTransforms[i];
                if (rt == null)
                    continue;

                var unit = buffers[i];
                if (unit == null)
                    continue;

                unit.InfoVisible = isInfo;
            }
        }

        public void OnEquip()
        {
            PlaySound(SoundType.Equip);

            this.DoEvent<EventType>(EventType.Equip);

            // Disabled after one press, so this button raises Equip only once. CompleteLayout
            // toggles the button's visibility but never sets interactable back.
            btnEquip.interactable = false;
        }

        public void OnSkip()
        {
            PlaySound(SoundType.Select);

            // Set before completing, so this batch's OnTask stops at its next check instead of
            // also calling CompleteLayout.
            isSkip = true;
            for (int i = 0; i < selectedLayout.rectTransforms.Count; i++)
            {
                var rt = selectedLayout.rectTransforms[i];
                if (rt == null)
                    continue;

                var unit = buffers[i];
                if (unit == null)
                    continue;

                unit.Skip();
            }

            CompleteLayout();
        }

        public void OnNext(bool isPlaySound)
        {
            if (isPlaySound)
                PlaySound(SoundType.Select);

            OpenCardPackView pack = null;

            switch (packType)
            {
                case PackType.Normal:
                    pack = packNormal;
                    break;

                case PackType.Premium:
                    pack = packPremium;
                    break;
            }

            // While the pack view reports IsLoop, the touch goes to the pack and no card batch is
            // shown yet.
            if (pack != null && pack.IsLoop)
            {
                pack.OnTouch();
                return;
            }

            if (IsNext)
            {
                // Batch size is the remaining count capped at 10. Example: 23 cards show batches
                // of 10, 10 and 3, using layouts[9], layouts[9] and layouts[2].
                var remain = Mathf.Clamp(maxCount - currentIndex, 0, 10);
                if (remain > 0)
                    ShowCardAppearLayout(remain - 1);
            }
            else
            {
                // All cards have been shown, so this press closes the popup through Ok.
                Ok();
            }
        }

        public void OnClickedAD()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            this.DoEvent<EventType>(EventType.AD);
        }

        public override void OnBack()
        {
            // With skip, info and OK all hidden, back acts as a touch on the current pack; in
            // Sheet mode it does nothing. Otherwise skip takes priority over OK.
            if (!btnSkip.CachedGameObject.activeSelf && !btnInfo.CachedGameObject.activeSelf && !btnOk.CachedGameObject.activeSelf)
            {
                if (packType == PackType.Normal)
                {
                    packNormal.OnTouch();
                }
                else if (packType == PackType.Premium)
                {
                    packPremium.OnTouch();
                }
            }
            else if (btnSkip.CachedGameObject.activeSelf)
            {
                OnSkip();
            }
            else if (btnOk.CachedGameObject.activeSelf)
            {
                OnNext(true);
            }
        }

        private void HideAll()
        {
            packNormal.Close();
            packPremium.Close();

            for (int i = 0; i < buffers.Length; i++)
            {
                var buffer = buffers[i];
                if (buffer == null)
                    continue;

                // Takes each buffer out of its previous layout slot and back under bufferBase, so
                // no card view stays inside a layout that is about to be reused.
                buffer.CachedTransform.SetParent(bufferBase);
                buffer.Hide();
            }

            touch.CachedGameObject.SetActive(false);
            btnSkip.CachedGameObject.SetActive(false);
            btnOk.CachedGameObject.SetActive(false);
            btnInfo.CachedGameObject.SetActive(false);
            btnEquip.CachedGameObject.SetActive(false);
            btnAd.CachedGameObject.SetActive(false);
        }

        private void CompleteLayout()
        {
            var param = (Param)paramBuffer;

            touch.CachedGameObject.SetActive(false);
            btnSkip.CachedGameObject.SetActive(false);
            btnOk.CachedGameObject.SetActive(true);
            // Shows the Next label while cards remain and the Popup OK label on the last batch.
            btnOk.Text = IsNext ? param.btnNextText : param.btnOkText;

            btnInfo.CachedGameObject.SetActive(true);
            btnAd.CachedGameObject.SetActive(param.isAd);
            btnAd.Text = param.adText;

            // The button row has two arrangements. OK sits at -105 and Info at 105 while more
            // cards remain or equip is automatic; on a manual-equip last batch, OK sits at 0, Info
            // at 210 and Equip is shown.
            if (IsNext)
            {
                btnOk.CachedRectTransform.SetAnchoredPositionX(-105f);
                btnInfo.CachedRectTransform.SetAnchoredPositionX(105f);
                btnEquip.CachedGameObject.SetActive(false);
            }
            else
            {
                if (param.isAutoEquip)
                {
                    btnOk.CachedRectTransform.SetAnchoredPositionX(-105f);
                    btnInfo.CachedRectTransform.SetAnchoredPositionX(105f);
                    btnEquip.CachedGameObject.SetActive(false);
                    // Raises Equip once each time the last batch completes with auto-equip set.
                    this.DoEvent<EventType>(EventType.Equip);
                }
                else
                {
                    btnOk.CachedRectTransform.SetAnchoredPositionX(0f);
                    btnInfo.CachedRectTransform.SetAnchoredPositionX(210f);
                    btnEquip.CachedGameObject.SetActive(true);
                }
            }
        }

        private void ShowCardAppearLayout(int index)
        {
            var param = (Param)paramBuffer;

            // Also returns the previous batch's buffers to bufferBase before they are placed
            // again.
            HideAll();

            btnSkip.CachedGameObject.SetActive(true);

            selectedLayout = layouts[index];

            // isSkip must be cleared before OnTask starts; otherwise its signal would cancel the
            // new batch straight away.
            isSkip = false;
            isInfo = false;

            for (int i = 0; i < selectedLayout.rectTransforms.Count; i++)
            {
                var rt = selectedLayout.rectTransforms[i];
                if (rt == null)
                    continue;

                var unit = buffers[i];
                if (unit == null)
                    continue;

                // Each used buffer is reparented to its slot with zero offset and unit scale and
                // kept inactive here; OnTask later calls Appear on it.
                unit.CachedTransform.SetParent(rt);
                unit.CachedTransform.localPosition = Vector3.zero;
                unit.CachedTransform.localScale = Vector3.one;
                unit.CachedGameObject.SetActive(false);

                // Hands the next card to this unit and advances currentIndex. The callback
                // captures this iteration's unit. For CardTurnR and CardTurnS it starts the
                // special sequence, reading the selectedLayout field at the time the callback
                // runs.
                unit.Ready(param.unitParams[currentIndex++], (type, cardParam) =>
                {
                    PlaySound(type);

                    switch (type)
                    {
                        case SoundType.CardTurnR:
                            CoroutineTaskManager.AddTask(OnSpecialTask(selectedLayout, specialR, specialAnimR, cardParam, unit));
                            break;

                        case SoundType.CardTurnS:
                            CoroutineTaskManager.AddTask(OnSpecialTask(selectedLayout, specialS, specialAnimS, cardParam, unit));
                            break;

                        default:
                            break;
                    }
                });
            }

            CoroutineTaskManager.AddTask(OnTask(selectedLayout));
        }

        /// <summary>
        /// Plays one special-card sequence over the batch. It hides the layout, skip and touch,
        /// shows specialCard when the animation event fires, and restores them all once the
        /// animation stops. It then completes the triggering unit. If the popup is destroyed, it
        /// stops without restoring anything.
        /// </summary>
        private IEnumerator OnSpecialTask(Layout layout, RectTransform special, AnimationClips anim, AppearCardUnitView.Param param, AppearCardUnitView unit)
        {
            // 슈퍼카드가 나오면 허공에 떠있는 튜토리얼 클릭 에러가 나서 숨김 처리
            layout.gameObject.transform.HideTransform();
            special.CachedGameObject.SetActive(true);

            // Clears listeners left by earlier special cards, so the event shows only this card's
            // data.
            anim.RemoveAllEvents();
            anim.EventListener += idx =>
            {
                specialCard.CachedGameObject.SetActive(true);
                specialCard.Refresh(param.cardParam);
            };

            btnSkip.CachedGameObject.SetActive(false);
            touch.CachedGameObject.SetActive(false);

            // Unity's overloaded == null makes this true once the popup has been destroyed, and
            // each check after a yield then ends the coroutine.
            var signal = new CancellableSignal(() => this == null);

            // One frame passes before isPlaying is first polled, and the do-while waits at least
            // one more frame after that.
            yield return null;

            if (CancellableSignal.IsCanceled(signal))
                yield break;

            do
            {
                yield return null;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            } while (anim.Ani.isPlaying);

            specialCard.CachedGameObject.SetActive(false);
            btnSkip.CachedGameObject.SetActive(true);
            touch.CachedGameObject.SetActive(true);

            layout.gameObject.transform.ShowTransform();
            special.CachedGameObject.SetActive(false);
            unit.Complete();
        }

        /// <summary>
        /// Reveals the batch card by card, shows the touch prompt, waits until every unit reports
        /// IsCompleted and then calls CompleteLayout. Each step stops once isSkip is set.
        /// </summary>
        private IEnumerator OnTask(Layout layout)
        {
            // One WaitForSeconds is reused for every card. Its interval runs in scaled time, while
            // the first 0.2 s delay uses real time.
            WaitForSeconds wait = new WaitForSeconds(layout.interval);
            var signal = new CancellableSignal(() => isSkip);

            yield return new WaitForSecondsRealtime(0.2f);

            if (CancellableSignal.IsCanceled(signal))
                yield break;

            // Appear is called on buffers[i] for each slot index in order, one interval apart.
            // With interval 0.5 and 4 slots, the last card appears about 2.2 s after the coroutine
            // starts.
            for (int i = 0; i < layout.rectTransforms.Count; i++)
            {
                var unit = buffers[i];
                if (unit == null)
                    continue;

                yield return wait;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;

                PlaySound(SoundType.ReceiveCard);

                unit.Appear();
            }

            if (touch != null)
            {
                touch.CachedGameObject.SetActive(true);
                touch.rectTransform.SetAnchoredPositionY(layout.touchY);
            }

            // Recounted from zero each frame. The loop ends only when the number of completed
            // units equals the slot count, or when skip cancels it.
            int completedIndex = 0;

            while (completedIndex < layout.rectTransforms.Count)
            {
                completedIndex = 0;

                for (int i = 0; i < layout.rectTransforms.Count; i++)
                {
                    var unit = buffers[i];
                    if (unit == null)
                        continue;

                    if (unit.IsCompleted)
                        completedIndex += 1;
                }

                yield return null;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            CompleteLayout();
        }

        /// <summary>
        /// Inspector arrangement for one batch size. gameObject is hidden during special sequences,
        /// touchY is the prompt's anchored Y, interval is the number of seconds between reveals,
        /// and slot i hosts buffers[i].
        /// </summary>
        [System.Serializable]
        public class Layout
        {
            public GameObject gameObject;

            public float touchY;
            public float interval;
            public List<RectTransform> rectTransforms;
        }
    }
}
