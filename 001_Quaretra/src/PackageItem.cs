/*
 * Builds one package entry from a JSON token: a product code, its ItemCategory, and basic and
 * bonus quantities. The category is looked up once at construction through
 * AssetControl.GetItemCategory. Quantity sums the two counts.
 */
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class PackageItem
    {
        /// <summary>
        /// Reads the short keys p for the product, q for the basic quantity and b for the bonus.
        /// </summary>
        public PackageItem(JToken token)
        {
            long product = token["p"].Value<long>();
            int basicQuantity = token["q"].Value<int>();
            int bonusQuantity = token["b"].Value<int>();
            Product = product;
            ItemType = AssetControl.GetItemCategory(product);
            BasicQuantity = basicQuantity;
            BonusQuantity = bonusQuantity;
        }

        public long Product { get; private set; }
        public ItemCategory ItemType { get; private set; }
        public int BasicQuantity { get; private set; } // 기본 수량
        public int BonusQuantity { get; private set; } // 보너스 수량

        /// <summary>
        /// Recomputed on each read; for example q=10 and b=2 give a Quantity of 12.
        /// </summary>
        public int Quantity
        {
            get { return BasicQuantity + BonusQuantity; }
        }

        public override string ToString()
        {
            return string.Format("[PackageItem: ItemType={0}, BasicQuantity={1}, BonusQuantity={2}, Quantity={3}]", ItemType, BasicQuantity, BonusQuantity, Quantity);
        }
    }
}
