using Newtonsoft.Json;


namespace Quaretra.Network.Protocol
{
/// <summary>
/// Response envelope with the code, result and any invoke directives.
/// </summary>
public class Response
	{
        [JsonProperty("code")]
        public int code; // 결과 수치 Http상태코드
        [JsonProperty("result")]
        public object result; // 서버가 보내주는 정보 결과
        [JsonProperty("invoke")]
        public Invoke[] invoke; // 서버 내부의 함수를 호출하거나 화면을 전환해라

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
	}
}
