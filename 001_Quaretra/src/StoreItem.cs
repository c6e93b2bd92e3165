/*
 * Shows one purchasable store entry and serves as the base for the recommend and ruby entries.
 * Refresh stores the parameter, loads the CDN image and chooses between the price, the free button
 * and the countdown text. It then sets the icon and effect objects and calls the OnRefresh hook
 * that subclasses override. Param is reused through GetParam, and RefreshRemaniningTime lets a
 * countdown coroutine update the text without a full refresh.
 */
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class StoreItem : View
    {
        /// <summary>
        /// The last Param given to Refresh; subclasses cast it to their own Param type in
        /// OnRefresh.
        /// </summary>
        protected Param paramBuffer;

        [SerializeField]
        protected RawImage rawImageBox;
        [SerializeField]
        private RectTransform rectTransBox;
        [SerializeField]
        protected Text textPrice;
        [SerializeField]
        private ExpandButton btnFree;
        public Text remainingTimeText;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private SpritesComponent iconSprites;

        [SerializeField]
        private GameObject[] effects;
        [SerializeField]
        private GameObject[] particles;

        public class Param : IDisposable
        {
            public WWWFile.DownloadPath itemPath;
            public string price;
            public int iconIndex;
            public int effectIndex;
            public short code;

            /// <summary>
            /// Clears the fields for reuse but leaves code untouched.
            /// </summary>
            public virtual void Dispose()
            {
                itemPath = null;
                price = null;
                iconIndex = 0;
                effectIndex = 0;
            }
        }

        /// <summary>
        /// Keeps one Param per item: the first call creates it, and later calls clear it and return
        /// the same instance.
        /// </summary>
        public virtual Param GetParam()
        {
            if (paramBuffer == null)
            {
                return paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public RectTransform RectTransBox { get { return rectTransBox; } }

        public void Refresh(Param p)
        {
            paramBuffer = p;
            URLsControl.SetCdnTexture(rawImageBox, p.itemPath);
            // The free-ad layout applies only when both the free button and the countdown text are
            // assigned. The entry type is then chosen by the object's name, and any other name
            // leaves the price empty.
            if (btnFree != null && remainingTimeText != null)
            {
                textPrice.text = string.Empty;
                switch (gameObject.name)
                {
                    case "CardPackStoreItem":
                        // For the card pack whose code matches config 600, the free button shows
                        // while the CARDPACK1 ad is enabled and the countdown text shows
                        // otherwise; other card packs show their price.
                        if (p.code == ConfigControl.GetSafe(600, (short)GameConfig.CARDPACK_CODE))
                        {
                            if (ADControl.IsADEnable(ADType.CARDPACK1))
                            {
                                btnFree.gameObject.SetActive(true);
                                remainingTimeText.gameObject.SetActive(false);
                            }
                            else
                            {
                                btnFree.gameObject.SetActive(false);
                                remainingTimeText.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            textPrice.text = p.price;
                            btnFree.gameObject.SetActive(false);
                            remainingTimeText.gameObject.SetActive(false);
                        }
                        break;

                    case "RubyStoreItem":
                        // Same rule for the ruby entry, using config 601 and the CARDPACK2 ad.
                        if (p.code == ConfigControl.GetSafe(601, (short)GameConfig.EMERALD_CODE))
                        {
                            if (ADControl.IsADEnable(ADType.CARDPACK2))
                            {
                                btnFree.gameObject.SetActive(true);
                                remainingTimeText.gameObject.SetActive(false);
                            }
                            else
                            {
                                btnFree.gameObject.SetActive(false);
                                remainingTimeText.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            textPrice.text = p.price;
                            btnFree.gameObject.SetActive(false);
                            remainingTimeText.gameObject.SetActive(false);
                        }
                        break;

                    default:
                        break;
                }
            }
            else
            {
                textPrice.text = p.price;
            }

            if (icon != null)
            {
                // An iconIndex of 0 hides the icon; any other value is used as the sprite index.
                if (p.iconIndex == 0)
                {
                    icon.gameObject.SetActive(false);
                }
                else
                {
                    icon.sprite = iconSprites.GetSprite(p.iconIndex);
                    icon.gameObject.SetActive(true);
                }
            }

            if (effects != null && effects.Length > 0)
            {
                // effectIndex is one-based: 2 activates only effects[1], and 0 deactivates every
                // effect. The particles below follow the same rule.
                for (int i = 0; i < effects.Length; i++)
                {
                    bool isActive = p.effectIndex - 1 == i;
                    effects[i].gameObject.SetActive(isActive);
                }
            }

            if (particles != null && particles.Length > 0)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    bool isActive = p.effectIndex - 1 == i;
                    particles[i].gameObject.SetActive(isActive);
                }
            }

            // Runs after the shared fields are set, so subclass layouts can rely on them.
            OnRefresh();
        }

        public void RefreshRemaniningTime(string text)
        {
            if (remainingTimeText != null)
            {
                remainingTimeText.text = text;
            }
        }

        protected virtual void OnRefresh() { }
    }
}
