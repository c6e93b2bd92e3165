using Newtonsoft.Json;


namespace Quaretra.Network.Protocol
{
	/// <summary>
	/// Request envelope that names the server class, method and params.
	/// </summary>
	public class Request
	{
        [JsonProperty("class")]
        public string clazz { get; set; } //서버에서 실행할 클래스명
        [JsonProperty("method")]
        public string method { get; set; } // 서버에서 실행할 메소드명
        [JsonProperty("params")]
        public object[] paramz { get; set; } // 서버에 전달할 파라메터 배열
    }
}
