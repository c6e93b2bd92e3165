namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Sequential login reward: how many sends, and the wait between them.
    /// </summary>
    public class SequentialLoginEntity
    {
        public ulong id; //보상의 ID
        public long wait_milliseconds; //전송에 필요한 대기 시간
        public long count; //전송해야하는 회수
    }
}
