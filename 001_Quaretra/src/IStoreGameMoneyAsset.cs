/*
 * Adds an integer price in in-game currency to the common store item fields.
 */
namespace Quaretra
{
	/// <summary>
	/// ゲーム内通貨で購入する商品のマスターアセット。
	/// </summary>
	public abstract class IStoreGameMoneyAsset : IStoreAsset
	{
		public int price;
	}
}
