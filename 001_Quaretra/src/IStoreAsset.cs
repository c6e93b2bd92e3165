/*
 * Describes a store item on top of IAsset's short code, with quantities, a tag icon, a display
 * order and an optional sale window.
 */
using Newtonsoft.Json;

using Ext;

namespace Quaretra
{
	/// <summary>
	/// ストアで販売される商品のマスターアセット。
	/// </summary>
	public abstract class IStoreAsset : IAsset, ISorted, ITiming
	{
		public int quantity;
		public int bonusQuantity;
		public short tagIcon;

		[JsonProperty("orderIndex")]
		public short index { get; set; }

		[JsonProperty("sellStartAt")]
		public long? timeStartAt { get; set; }

		[JsonProperty("sellEndAt")]
		public long? timeEndAt { get; set; }
	}
}
