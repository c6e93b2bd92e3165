using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Game session start: session id, notices and version.
    /// </summary>
    public class StageStart
    {
        public long sessionID; //게임 시작 시 세션 ID
        public List<SimpleNotice> simpleNotice; // 게임 간단한 공지 목록
        public int version; //GM검색 버전정보
    }
}
