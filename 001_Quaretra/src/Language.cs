namespace Quaretra {
	/// <summary>
	/// 언어 코드
	/// </summary>
	public enum Language {
		/// <summary>설정 값 없음</summary>
		None = -1,
		/// <summary>한국어</summary>
		Korean,
		/// <summary>영어</summary>
		English,
		/// <summary>스페인어</summary>
		Spanish,
		/// <summary>브라질어</summary>
		Portuguese,
		/// <summary>아랍어</summary>
		Arabic,
		/// <summary>터키어</summary>
		Turkish,
		/// <summary>인도네시아어</summary>
		Indonesian
	}
}
