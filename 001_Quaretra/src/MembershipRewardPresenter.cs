/*
 * Builds and opens the membership reward popup from the membership, package items, product name
 * and remaining days passed in as this presenter's parameter. OnOpen reads that parameter and
 * takes the title, message and button text from locale entries. It then turns each package item
 * into a product view entry through GetProductViewParam. The popup's close callback does nothing.
 */
using System.Collections.Generic;

namespace Quaretra
{
    public class MembershipRewardPresenter : IPresenter
    {
        public class Param : IPresenter.Param
        {
            // 보여질 멤버십 정보
            public Membership membershipData;
            // About Upon Membership Withdrawal
            // Rewards displayed from Day 2 of subscription to withdrawal
            public List<PackageItem> packageItems;
            // kr: 골드 멤버십
            // en: Gold Membership
            public string productName;
            // kr: 279
            // en: 279
            public int remainingDay;
        }

        protected override void OnOpen()
        {
            // paramBuffer must hold this class's Param; any other type makes the cast throw
            // InvalidCastException.
            Param param = (Param)paramBuffer;

            MembershipRewardPopup.Param popupParam = new MembershipRewardPopup.Param();
            popupParam.title = LocaleControl.GetString(6072, LocaleType.Title);
            // The product name and remaining days go in as format arguments {0} and {1}, in that
            // order, so the localized message must expect them in that order.
            popupParam.message = string.Format(LocaleControl.GetString(6072, LocaleType.Message)
                                              ,param.productName
                                              ,param.remainingDay
                                              );
            popupParam.btnOkText = LocaleControl.GetString(6034, LocaleType.Button);
            popupParam.itemParams = GetProductViewParam(param);

            Popup.Open("Popup_Membership_Reward", popupParam, (Popup pop, Popup.Result btn) => {
            });
        }

        /// <summary>
        /// Makes one ProductView.Param per package item, keeping the item order. Each entry takes
        /// its type and quantity from the item and gets an empty product name.
        /// </summary>
        public List<ProductView.Param> GetProductViewParam(Param param)
        {
            List<ProductView.Param> arrayParam = new List<ProductView.Param>();
            for (int i = 0; i < param.packageItems.Count; i++)
            {
                ProductView.Param productParam = new ProductView.Param();
                productParam.itemType = param.packageItems[i].ItemType;
                productParam.productName = string.Empty;
                productParam.quantity = param.packageItems[i].Quantity;
                // The icon depends only on the item's position. With four items, items 0 to 2 get
                // NextDayRewardIcon1 to 3 and item 3 gets a null icon.
                switch (i)
                {
                    case 0:
                        productParam.iconPath = param.membershipData.NextDayRewardIcon1;
                        break;
                    case 1:
                        productParam.iconPath = param.membershipData.NextDayRewardIcon2;
                        break;
                    case 2:
                        productParam.iconPath = param.membershipData.NextDayRewardIcon3;
                        break;
                    default:
                        productParam.iconPath = null;
                        break;
                }

                arrayParam.Add(productParam);
            }
            return arrayParam;
        }
    }
}
