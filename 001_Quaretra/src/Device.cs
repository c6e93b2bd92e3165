namespace Quaretra
{
	/// <summary>
	/// デバイスタイプ
	/// </summary>
	public enum Device
    {
		/// <summary>Unity3D実行環境</summary>
		UNITY3D,
		/// <summary>IOS</summary>
		IOS,
		/// <summary>Android</summary>
		ANDROID
    }
}
