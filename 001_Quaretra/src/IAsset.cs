namespace Quaretra
{
		/// <summary>
		/// short型の管理番号を持つマスターアセット。
		/// </summary>
		/// <remarks>
		/// shortで管理番号を持つアセットを定義して下さい。
		/// </remarks>
		public abstract class IAsset
	{

		public short code;

	}

}
