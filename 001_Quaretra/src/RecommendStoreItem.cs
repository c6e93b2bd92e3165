/*
 * Renders one recommended store entry on top of the shared StoreItem refresh. StoreItem.Refresh
 * stores the parameter and fills the common image, price, icon and effects, then calls OnRefresh
 * here. OnRefresh casts the buffer to RecommendStoreItem.Param and lays out the background, count,
 * time limit, sold-out and membership states. Because items are reused, it first resets the
 * optional layouts and alphas and then applies each flag in order, so the membership branch runs
 * last and overrides the count setting of the sold-out branch. RefreshRemainingTime updates the
 * countdown text on its own, and OnClick forwards taps as a Detail event.
 */
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class RecommendStoreItem : StoreItem
    {
        [Header("Common")]
        [SerializeField]
        private GameObject objTimeLimit;
        [SerializeField]
        private Text headerTimeLimit;
        [SerializeField]
        private Text textTimeLimit;
        [SerializeField]
        private Text textCount;
        [SerializeField]
        private ExpandButton btnDetail;
        [SerializeField]
        private SpritesComponent backgroundSprites;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Text priceSymbol;
        [Header("SoldOut")]
        [SerializeField]
        private GameObject soldOutLayout;
        [SerializeField]
        private GameObject soldOutIcon;
        [Header("Membership")]
        [SerializeField]
        private GameObject membershipLayout;
        [SerializeField]
        private SpritesComponent membershipSprites;
        [SerializeField]
        private Image membershipImage;
        [SerializeField]
        private Text remainingDay;
        [SerializeField]
        private Text pastDay;
        [SerializeField]
        private GameObject membershipIcon;

        /// <summary>
        /// Extra display flags for a recommended entry. This must be the object passed to
        /// StoreItem.Refresh, because OnRefresh casts paramBuffer to this type and a plain
        /// StoreItem.Param would throw an InvalidCastException.
        /// </summary>
        public class Param : StoreItem.Param
        {
            public bool isCount = false;
            public string count;
            public bool isSoldout = false;
            public bool isTimeLimit = false;
            public string timeLimitHeader;
            public bool igonre = false;
            public string priceSymbol;
            public bool isPayCash;
            public bool isMembership = false;
            public bool isMembershipPeriod = false;
            public string membershipRemainingDay;
            public string membershipPastDay;
            public ItemSellType sellType;
        }

        public ExpandButton BtnDetail { get { return btnDetail; } }

        protected override void OnRefresh()
        {
            var param = (RecommendStoreItem.Param)paramBuffer;

            if (priceSymbol != null)
            {
                priceSymbol.text = param.priceSymbol;
            }

            // When igonre is set, only the price symbol is applied, and every layout keeps the
            // state left by the previous refresh.
            if(param.igonre)
            {
                return;
            }

            // Sprite 1 of backgroundSprites is used for cash-paid items and sprite 0 for all
            // others.
            if(param.isPayCash)
            {
                backgroundImage.sprite = backgroundSprites.GetSprite(1);
                textCount.gameObject.SetActive(false);
            }
            else
            {
                backgroundImage.sprite = backgroundSprites.GetSprite(0);
                textCount.gameObject.SetActive(true);
            }

            // Restore the default look before applying flags, since a reused item may still have
            // dimmed alpha or open layouts from its previous entry.
            rawImageBox.SetAlpha(1f);
            rawImageBox.gameObject.SetActive(true);
            textPrice.SetAlpha(1f);
            textPrice.gameObject.SetActive(true);
            textCount.SetAlpha(1f);
            soldOutLayout.SetActive(false);
            objTimeLimit.SetActive(false);
            membershipLayout.SetActive(false);

            // Count visibility is decided from here on: it is hidden by default and shown with
            // param.count when isCount is set, and the sold-out and membership branches change it
            // again.
            textCount.gameObject.SetActive(false);
            if (param.isCount == true)
            {
                textCount.gameObject.SetActive(true);
                textCount.text = param.count;
            }

            headerTimeLimit.SetAlpha(1f);
            textTimeLimit.gameObject.SetActive(true);
            if(param.isTimeLimit == true )
            {
                objTimeLimit.SetActive(true);
                headerTimeLimit.text = param.timeLimitHeader;
            }

            btnDetail.gameObject.SetActive(true);

            // A sold-out item is dimmed to 0.6 alpha and keeps its count visible for every
            // sellType except Normal; the sold-out icon shows only when iconIndex is positive.
            if (param.isSoldout == true)
            {
                SetProductAlpha(0.6f);
                soldOutLayout.SetActive(true);
                textCount.gameObject.SetActive(param.sellType == ItemSellType.Normal ? false : true);
                if(0 < param.iconIndex)
                {
                    soldOutIcon.SetActive(true);
                }
                else
                {
                    soldOutIcon.SetActive(false);
                }
            }

            // Membership always hides the count. Within a membership period it also dims the
            // product, fills both day texts and picks the banner sprite by the built-in language
            // index.
            if(param.isMembership == true)
            {
                textCount.gameObject.SetActive(false);
                if (param.isMembershipPeriod == true)
                {
                    SetProductAlpha(0.6f);
                    membershipLayout.SetActive(true);
                    textCount.gameObject.SetActive(false);
                    remainingDay.text = param.membershipRemainingDay;
                    pastDay.text = param.membershipPastDay;

                    var index = ViewControl.GetLanguageImageIndex (LocaleControl.LanguageBuiltInType);
                    membershipImage.sprite = membershipSprites.GetSprite(index);
                    if (0 < param.iconIndex)
                    {
                        membershipIcon.SetActive(true);
                    }
                    else
                    {
                        membershipIcon.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies one alpha to the four product elements that the sold-out and membership states
        /// dim; OnRefresh first puts them back to 1 for each refresh.
        /// </summary>
        private void SetProductAlpha(float value)
        {
            rawImageBox.SetAlpha(value);
            textPrice.SetAlpha(value);
            textCount.SetAlpha(value);
            headerTimeLimit.SetAlpha(value);
        }

        public enum EVENT
        {
            Detail
        }

        public void RefreshRemainingTime(string text)
        {
            textTimeLimit.text = text;
        }

        /// <summary>
        /// Raises EVENT.Detail with the clicked object so the owning view can react to this entry.
        /// </summary>
        public void OnClick(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Detail, go);
        }
    }
}
