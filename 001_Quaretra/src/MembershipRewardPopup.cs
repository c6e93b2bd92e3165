/*
 * Shows membership rewards by filling one product view per reward parameter, in order. Afterwards,
 * it shows exactly as many views as there are rewards and hides the rest of the fixed array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// 맴버십 보상 팝업
    /// </summary>
    public class MembershipRewardPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public List<ProductView.Param> itemParams;
        }

        [SerializeField]
        private ProductView[] rewardProducts;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            // Each reward index is used directly as a view index. The reward count is therefore
            // expected to be at most rewardProducts.Length.
            for (int i = 0; i < p.itemParams.Count; ++i)
            {
                rewardProducts[i].Refresh(p.itemParams[i]);
            }

            SetRewardProduct(p.itemParams.Count);
        }

        private void SetRewardProduct(int itemCount)
        {
            // Views at index below itemCount are shown and the rest are hidden. For example, with
            // 2 rewards and 4 views, views 0 and 1 show and views 2 and 3 hide. With zero rewards,
            // all views are hidden.
            for (int i = 0; i < rewardProducts.Length; ++i)
            {
                if (i < itemCount)
                {
                    rewardProducts[i].gameObject.SetActive(true);
                }
                else
                {
                    rewardProducts[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
