using Newtonsoft.Json;

namespace Quaretra
{
	/// <summary>
	/// Int64型の管理番号を持つマスターアセット。
	/// </summary>
	/// <remarks>
	/// Int64で管理番号を持つアセットを定義して下さい。
	/// </remarks>
	public abstract class IAsset64
	{
		[JsonProperty("code")]
		public long code64;

	}
}
