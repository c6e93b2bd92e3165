/*
 * Plays a card level-up sequence in two phases. OnBuild shows the target card and up to
 * materials.Count material cards, then hooks the animation events: events below 10 step through
 * bonusParams and combineParams by index, and higher ones play the result sound. An OK click in
 * the Wait state raises Execute instead of passing through. RefreshResult fills the result views
 * and starts OnTask, which plays a combine clip, then a result clip, and then restores the OK
 * button and back key. state moves from Wait to Execute when OnTask starts and is not set back.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Util.Ext;

#endregion

namespace Quaretra
{
    public class CardLevelupPopup : Popup
    {
        /// <summary>
        /// bonusParams and combineParams are indexed by animation event index. bonusParams may be
        /// null for the event updates but not for RefreshResult, which reads its Count.
        /// </summary>
        public class Param : Popup.Param
        {
            public CardLargeView.Param targetCardParam;
            public CardLevelView.Param targetLevelParam;

            public List<CardLargeView.Param> materialParams;
            public List<CardLevelupBonusView.Param> bonusParams;
            public List<CombineParam> combineParams;

            public bool isNotice;
            public string noticeText;

            public string header;
        }

        /// <summary>
        /// One combine step: the level view data plus the card level before and after it. A
        /// difference between the two levels shows the combine toast.
        /// </summary>
        public class CombineParam
        {
            public CardLevelView.Param levelParam;
            public int beforeLevel;
            public int afterLevel;
        }

        /// <summary>
        /// One material slot; only the first materialParams.Count slots are shown.
        /// </summary>
        [System.Serializable]
        public class Material
        {
            public RectTransform rectTransform;
            public CardLargeView card;
        }

        /// <summary>
        /// Popup phase, kept in state. Execute is also raised as the event when OK starts the
        /// sequence.
        /// </summary>
        public enum EventType
        {
            Wait,
            Execute
        }

        public enum TouchEvent
        {
            Skip
        }

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private AnimationClips animClips;

        /// <summary>
        /// First combine clip; OnTask plays this index plus the material count minus one.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private int combineStartIndex;

        /// <summary>
        /// First result clip; OnTask plays this index plus the bonus count minus one, so 3 bonuses
        /// with the default play clip 12.
        /// </summary>
        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private int resultStartIndex = 10;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardLargeView targetCard;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardLevelView targetLevel;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardLevelupBonusView targetBonus;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform halo;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform combine;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform arrow;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private List<Material> materials;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform result;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private Text header;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardLevelupBonusView[] bonus;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardLevelView level;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private CardAbilityView ability;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private Text notice;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform combineToast;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private NumberBox combineBeforeLevel;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private NumberBox combineAfterLevel;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private RectTransform max;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private NumberBox maxLevel;

        [Util.Ext.CodeLink.FixContent]
        [Util.Ext.CodeLink.FixResource("Prefab/Popup.CardLevelup")]
        [UnityEngine.SerializeField]
        private ExpandButton skip;

        private EventType state;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = GetParam();

            var lastIndex = param.materialParams.Count - 1;

            state = EventType.Wait;

            halo.CachedGameObject.SetActive(false);
            combine.CachedGameObject.SetActive(true);
            result.CachedGameObject.SetActive(false);
            targetCard.Refresh(param.targetCardParam);
            targetLevel.Refresh(param.targetLevelParam);
            targetBonus.CachedGameObject.SetActive(false);
            combineToast.CachedGameObject.SetActive(false);

            // The arrow moves 6 units left for each material beyond the first: 1 material leaves
            // it at 0, and 3 materials put it at -12.
            arrow.SetAnchoredPositionX(lastIndex * (-6f));

            header.text = param.header;

            for (int i = 0; i < materials.Count; i++)
            {
                var m = materials[i];
                if (m == null)
                    continue;

                if (i < param.materialParams.Count)
                {
                    m.rectTransform.CachedGameObject.SetActive(true);
                    m.card.Refresh(param.materialParams[i]);

                    // Every shown material except the last gets sorting order 0 on its Card
                    // child's SortingGroup, while the last keeps its prefab order. Each slot needs
                    // a child named Card that has a SortingGroup.
                    if (i < param.materialParams.Count - 1)
                    {
                        m.rectTransform.Find("Card").GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 0;
                    }
                }
                else
                {
                    m.rectTransform.CachedGameObject.SetActive(false);
                }
            }

            notice.CachedGameObject.SetActive(param.isNotice);
            notice.text = param.noticeText;

            header.text = param.header;

            max.CachedGameObject.SetActive(false);

            // Animation events drive the step updates. Index 0 to 9 selects entries of bonusParams
            // and combineParams, and 10 or above plays the result sound.
            animClips.EventListener += idx =>
            {
                if (idx < 10)
                {
                    UpdateBonus(param, idx);
                    UpdateCombine(param, idx);
                }
                else
                {
                    PlaySound(SoundType.CardLevelupResult);
                }
            };
        }

        private void UpdateBonus(Param param, int index)
        {
            // A null list leaves the bonus view as it was; an index past the end or a null entry
            // hides it.
            if (param.bonusParams == null)
                return;

            if (index < param.bonusParams.Count)
            {
                var bonusParam = param.bonusParams[index];
                if (bonusParam != null)
                {
                    targetBonus.CachedGameObject.SetActive(true);
                    targetBonus.Refresh(bonusParam);
                }
                else
                {
                    targetBonus.CachedGameObject.SetActive(false);
                }
            }
            else
            {
                targetBonus.CachedGameObject.SetActive(false);
            }
        }

        private void UpdateCombine(Param param, int index)
        {
            if (param.combineParams == null)
                return;

            if (index < param.combineParams.Count)
            {
                var combineParam = param.combineParams[index];
                if (combineParam != null)
                {
                    var beforeLevel = combineParam.beforeLevel;
                    var afterLevel = combineParam.afterLevel;

                    targetLevel.Refresh(combineParam.levelParam);

                    // Only a real level change updates the card's level and shows the toast.
                    // OnTask refreshes the target card again after the combine clip.
                    if (beforeLevel != afterLevel)
                    {
                        targetCard.SetLevel(afterLevel, param.targetCardParam.grade);

                        combineToast.CachedGameObject.SetActive(true);

                        combineBeforeLevel.SelectedSign = 0;
                        combineBeforeLevel.Value = (uint)beforeLevel;

                        combineAfterLevel.SelectedSign = 0;
                        combineAfterLevel.Value = (uint)afterLevel;
                    }
                    else
                    {
                        combineToast.CachedGameObject.SetActive(false);
                    }
                }
                else
                {
                    combineToast.CachedGameObject.SetActive(false);
                }
            }
            else
            {
                combineToast.CachedGameObject.SetActive(false);
            }
        }

        protected override bool OnClickOverride(GameObject go)
        {
            var ret = retBuffer;

            // Only an OK click in the Wait state with no clip playing is intercepted. That click
            // hides the notice, raises Execute with this popup and returns false; every other
            // click returns true.
            if (ret.isOk)
            {
                if (state == EventType.Wait)
                {
                    if (!animClips.Ani.isPlaying)
                    {
                        notice.CachedGameObject.SetActive(false);
                        this.DoEvent<EventType>(EventType.Execute, this);
                        return false;
                    }
                }
            }

            return true;
        }

        public Param GetParam()
        {
            return (Param)paramBuffer;
        }

        public void RefreshResult(CardLevelView.Param levelParam, CardAbilityView.Param abilityParam, bool isMaxLevel)
        {
            var param = GetParam();
            // Takes the result clip offset from the bonus count, e.g. 2 bonuses give offset 1.
            // bonusParams must not be null here.
            var lastResultIndex = param.bonusParams.Count - 1;

            // Bonus views beyond the bonus count are refreshed with null.
            for (int i = 0; i < bonus.Length; i++)
            {
                var b = bonus[i];
                if (b == null)
                    continue;

                b.Refresh(i < param.bonusParams.Count ? param.bonusParams[i] : null);
            }

            level.Refresh(levelParam);
            ability.Refresh(abilityParam);

            var signal = new CancellableSignal(() => this == null);

            CoroutineTaskManager.AddTask(OnTask(isMaxLevel, lastResultIndex, signal));
        }

        private IEnumerator OnTask(bool isMaxLevel, int resultIndex, CancellableSignal signal)
        {
            var param = GetParam();
            var combinIndex = param.materialParams.Count - 1;

            // From here on, OnClickOverride no longer intercepts OK. OK and cancel are hidden and
            // the back key is locked until both clips finish.
            state = EventType.Execute;

            BtnOkVisible = false;
            BtnCancelVisible = false;
            paramBuffer.backBtnLock = true;

            // The sound and the combine clip both follow the material count. 1 material plays
            // sound value 13 and clip combineStartIndex; 3 materials play 15 and combineStartIndex
            // + 2.
            PlaySound((SoundType)(13 + combinIndex));

            animClips.SetClip(combineStartIndex + combinIndex);
            animClips.Ani.ForcePlay();

            // Polls once per frame after ForcePlay. If the popup is destroyed, it ends early
            // without restoring the buttons.
            do
            {
                yield return null;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            } while (animClips.Ani.isPlaying);

            combine.CachedGameObject.SetActive(false);
            result.CachedGameObject.SetActive(true);
            skip.CachedGameObject.SetActive(true);

            animClips.SetClip(resultStartIndex + resultIndex);
            animClips.Ani.ForcePlay();

            // Resets the card to the target data after UpdateCombine may have changed its level.
            targetCard.Refresh(param.targetCardParam);

            do
            {
                yield return null;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            } while (animClips.Ani.isPlaying);

            // Restores only OK, centered; cancel stays hidden.
            skip.CachedGameObject.SetActive(false);
            BtnOkVisible = true;
            btnOk.CachedRectTransform.SetAnchoredPositionX(0f);
            paramBuffer.backBtnLock = false;
            max.CachedGameObject.SetActive(isMaxLevel);
            maxLevel.SelectedSign = 0;
            maxLevel.Value = (uint)param.targetCardParam.level;
        }

        public void OnHideMax()
        {
            max.CachedGameObject.SetActive(false);
        }

        public void OnSkip()
        {
            // Sets the current clip's normalized time to 1, its end. The skip button is shown only
            // while the result clip plays.
            animClips.Ani[animClips.Ani.clip.name].normalizedTime = 1f;
        }
    }
}
