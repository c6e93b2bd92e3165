using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// GM events and short notices; version tracks the event data.
    /// </summary>
    public class GMEventInfo //특정한 이벤트 정보
    {
        public int version; // 코드 버전 정보
        public List<GameEventInfo> gmEventList; // GM운영 이벤트 목록 리스트
        public List<SimpleNotice> simpleNotice; // 간단한 공지 목록 리스트

    }
}
