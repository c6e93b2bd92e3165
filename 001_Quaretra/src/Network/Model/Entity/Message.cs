
namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Mailbox message; provideItem and quantity are null when the message carries no reward.
    /// </summary>
    public class Message //메시지함 메시지
    {
        public long objectID; //메시지 객체ID
        public ItemCategory? provideItem; // 보상 물건 종류
        public int? quantity; //보상 물건 갯수
        public string sender; //보낸 사람(Null가능)
        public MessageType type; //포스팅 종류
        public string subject; //메시지 제목.
        public string description; //메시지 내용
        public MessageStatus status; //알람인지 아닌지
        public long expiredAt; //종료 시간
    }
}
