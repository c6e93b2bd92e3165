/*
 * Abstract base that wraps an IProduct. At construction it fixes the item category, the quantity
 * and, for profile items only, the matching profile entry; the item name is localized on each
 * read.
 */
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

using Ext;

namespace Quaretra
{
    public abstract class Product {
        protected Product(IProduct product) {
            this.product = product;
            
            // ItemType must be set before GetProfileData runs, because that method reads it.
            ItemType = AssetControl.GetItemCategory(product.item);
            ProfileData = this.GetProfileData(product.item);
            Quantity = product.quantity;
        }

        IProduct product;
        
        public ItemCategory ItemType { get; private set; }

        public ProfileDataWrapper.Data ProfileData { get; private set; }

        public string ItemName {
            get {
                return LocaleControl.GetString(product.itemName);
            }
        }

        public int Quantity { get; private set; }

        /// <summary>
        /// Non-null only for Profile items whose ProvidableItemData is found and whose selectedCode
        /// is present in an open ProfileDataWrapper.
        /// </summary>
        ProfileDataWrapper.Data GetProfileData(long code) {
            if(ItemType == ItemCategory.Profile) {
                ProvidableItemData tmp = Storage<long, ProvidableItemData>.Find(code);
                if(tmp != null) {
                    return ProfileDataWrapper.GetData(tmp.selectedCode);
                }
            }
            return null;
        }
    }
}
