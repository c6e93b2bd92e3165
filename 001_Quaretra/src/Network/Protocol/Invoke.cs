/*
 * Server-directed call: the JSON key method names it and params fills paramz as an object array.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Protocol
{
	public class Invoke
	{
        [JsonProperty("method")]
        public string method; // 호출 메소드 이름
        [JsonProperty("params")]
        public object[] paramz; // 파라미터
    }
}
