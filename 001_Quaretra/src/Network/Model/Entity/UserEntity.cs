using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
	/// <summary>
	/// Shared user fields; the JSON objectID, nation, profileImage and mainCard bind to renamed
	/// properties.
	/// </summary>
	public class UserEntity : IUser
	{
		public UserEntity() {}
        [JsonProperty("objectID")]
		public long objectId { get; set; } // 오브젝트 ID
		public string nickname { get; set; } // 닉네임
		public string conditionMessage { get; set; } // 공개 문구
		public short level { get; set; } //레벨정보
		[JsonProperty("nation")]
		public short? nationCode { get; set; } // 국가 코드
		[JsonProperty("profileImage")]
		public long? profileCode { get; set; } // 프로필 코드
		[JsonProperty("mainCard")]
		public CardEntity favoriteCard { get; set; } //대표카드
	}
}
