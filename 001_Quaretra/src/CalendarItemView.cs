/*
 * Draws one day cell of a reward calendar from a Param. A caller takes the view's single reusable
 * Param from GetParam, fills it and passes it to Refresh. Refresh sets the day label for the
 * state, then runs RefreshReward, RefreshMask and RefreshButton in turn. The check RectTransform
 * is shared by the check mark, PlayCheckEffect and the change effect, so a later Refresh hides it
 * again unless the mask is Check or Changed. Clicks are forwarded as the Receipt event.
 */
using System;
using UnityEngine;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace Quaretra
{
    public class CalendarItemView : View
    {
        #region 変数
        public enum MASK
        {
            None,
            Today,
            Check,
            Changed
        }

        public enum STATE
        {
            Disable,
            Enable,
            Reward
        }

        public enum EVENT
        {
            Receipt
        }

        /// <summary>
        /// Clip indices passed to anim.SetClip. PlayCheckEffect uses ANIM_CHECK and
        /// PlayChangeEffect uses ANIM_CHANGE, so they select entries in the clip list held by anim.
        /// </summary>
        private const int ANIM_CHECK = 0;
        private const int ANIM_CHANGE = 1;

        [SerializeField]
        ExpandButton button;
        public ExpandButton Button { get { return this.button; } }

        [SerializeField]
        AnimationClips anim;
        public AnimationClips Anim { get { return this.anim; } }

        [SerializeField]
        UnityEngine.UI.Text day;

        [SerializeField]
        UnityEngine.UI.Image dayBackground;

        [SerializeField]
        RectTransform reward;

        [SerializeField]
        UnityEngine.UI.RawImage rewardImage;

        [SerializeField]
        UnityEngine.UI.Text rewardText;

        [SerializeField]
        UnityEngine.UI.Image badge;

        [SerializeField]
        RectTransform check;

        [SerializeField]
        UnityEngine.UI.Image pastBox;

        /// <summary>
        /// Per-cell input for Refresh. Dispose clears state, mask, day, scale, icon and text so
        /// GetParam can hand the same instance out again. isReward, isPast and productTextColor
        /// keep whatever the last fill set.
        /// </summary>
        public class Param : System.IDisposable
        {
            // 内容
            public bool isReward;
            public bool isPast;

            // 背景
            public STATE state;
            // 前景
            public MASK mask;
            // 右下テキスト
            public int day;
            // スケール指定
            public Vector3 scale;
            // 右上アイコン
            public IconType iconType;
            public Int16 icon;
            public WWWFile.DownloadPath iconDownloadPath;
            public Int32 iconQuantity;
            // 右上テキスト
            public string productText;
            public UnityEngine.Color32 productTextColor;

            public void Dispose()
            {
                this.state = STATE.Disable;
                this.mask = MASK.None;
                this.day = 0;
                this.scale = new Vector3();
                this.iconType = IconType.Normal;
                this.icon = 0;
                this.iconDownloadPath = null;
                this.iconQuantity = 0;
                this.productText = null;
            }

            public Param ()
            {
            }
        }
        private Param paramBuffer;

        #endregion

        #region 初期化

        // Use this for initialization
        void Awake()
        {
            this.reward.gameObject.SetActive(false);
            this.check.gameObject.SetActive(false);
        }

        #endregion

        #region 更新

        /// <summary>
        /// Lazily creates one Param per view and clears it on every call, so every call returns the
        /// same object. Finish with Refresh before calling GetParam again, or the earlier values
        /// are lost.
        /// </summary>
        public Param GetParam()
        {
            if (paramBuffer == null)
            {
                paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        /// <summary>
        /// A null p returns without touching the cell. index defaults to -1 and is only read by
        /// RefreshButton, where it decides whether Package, Birthday and Anniversary cells are
        /// clickable.
        /// </summary>
        public void Refresh(Param p, int index = -1)
        {
            if (p == null)
            {
                return;
            }

            // Every state activates the cell. Disable hides both the day label and its background,
            // Enable shows the day number, and Reward hides only the number.
            switch (p.state)
            {
                case STATE.Disable:
                    this.gameObject.SetActive(true);
                    this.day.gameObject.SetActive(false);
                    this.dayBackground.gameObject.SetActive(false);
                    
                    break;
                case STATE.Enable:
                    this.gameObject.SetActive(true);
                    this.day.gameObject.SetActive(true);
                    this.day.text = p.day.ToString();
                    break;
                case STATE.Reward:
                    this.gameObject.SetActive(true);
                    this.day.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            // RefreshMask first resets check and pastBox before applying the mask, so a reused
            // cell never keeps a stale mark.
            RefreshReward(p);
            RefreshMask(p);
            RefreshButton(p, index);
        }

    #endregion

    #region エフェクト

    // 受け取りのアニメーションを再生する
    public void PlayCheckEffect()
        {
            // The check object is shown before the clip plays so the animation has a visible
            // target; a following Refresh with a mask other than Check or Changed hides it again.
            this.check.gameObject.SetActive(true);
            anim.SetClip(ANIM_CHECK);
            anim.Ani.ForcePlay();
        }

        #endregion

        #region ボタンイベント
        public void OnClick(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Receipt, go);
        }
        #endregion

        #region private
        // 改変のアニメーションを再生する
        private void PlayChangeEffect()
        {
            this.check.gameObject.SetActive(true);
            anim.SetClip(ANIM_CHANGE);
            anim.Ani.ForcePlay();
        }

        private void RefreshReward(Param p)
        {
            // With no download path the reward block is hidden, so a cell reused from a
            // rewarded day does not keep the old icon visible.
            if (p.iconDownloadPath == null)
            {
                this.reward.gameObject.SetActive(false);
                return;
            }

            this.reward.gameObject.SetActive(true);
            URLsControl.SetCdnTexture(this.rewardImage, p.iconDownloadPath);
            // Text and badge start hidden. Only Normal and Card show the quantity, and only
            // Package, Anniversary and Profile show productText, so CardPack, Birthday and any
            // other type show the image alone.
            this.rewardText.gameObject.SetActive(false);
            this.badge.gameObject.SetActive(false);
            switch (p.iconType)
            {
                case IconType.Normal:
                case IconType.Card:
                    this.rewardText.gameObject.SetActive(true);
                    this.rewardText.text = p.iconQuantity.ToCommaSeparatedStringI();
                    break;
                case IconType.Package:
                case IconType.Anniversary:
                case IconType.Profile:
                    this.rewardText.gameObject.SetActive(true);
                    this.rewardText.text = p.productText;
                    break;
                default:
                    break;
            }
        }

        private void RefreshMask(Param param)
        {
            // 初期化
            check.gameObject.SetActive(false);
            pastBox.gameObject.SetActive(false);

            // Check shows the mark, Changed plays the change animation, which reactivates check,
            // and None shows pastBox only for past days. Today shows neither and falls to default.
            switch (param.mask)
            {
                case MASK.Check:
                    check.gameObject.SetActive(true);
                    break;
                case MASK.Changed:
                    PlayChangeEffect();
                    break;
                case MASK.None:
                    if (param.isPast)
                    {
                        pastBox.gameObject.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts non-interactable and enables by icon type. Normal, Card, CardPack and Profile
        /// need mask Today, while Package, Birthday and Anniversary need an index below zero, which
        /// the default -1 meets. Check or Changed then forces false. Example: a Birthday cell with
        /// index -1 and mask Check is first enabled, then disabled by the final test.
        /// </summary>
        private void RefreshButton(Param p, int index = -1)
        {
            this.button.interactable = false;

            switch (p.iconType)
            {
                case IconType.Normal:
                case IconType.Card:
                case IconType.CardPack:
                case IconType.Profile:
                    if (p.mask == MASK.Today)
                    {
                        this.button.interactable = true;
                    }
                    break;

                case IconType.Package:
                case IconType.Birthday:
                case IconType.Anniversary:
                    // 誕生日プレゼントはIndexを見る
                    if (index < 0)
                    {
                        this.button.interactable = true;
                    }
                    break;

                default:
                    break;
            }

            if(p.mask == MASK.Check || p.mask == MASK.Changed)
            {
                this.button.interactable = false;
            }
        }

        #endregion
    }
}
