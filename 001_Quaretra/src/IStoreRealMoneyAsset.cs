/*
 * Adds a SKU, a target Device and a double price to store items.
 */
using Ext;

namespace Quaretra
{
	/// <summary>
	/// 実際の通貨で購入する商品のマスターアセット。
	/// </summary>
	public abstract class IStoreRealMoneyAsset : IStoreAsset
	{
		public string sku;
		public Device targetDevice;
		public double price;
	}
}
