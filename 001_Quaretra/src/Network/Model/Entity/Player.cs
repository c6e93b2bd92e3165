using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Full player record; each currency keeps a paid count and a free count side by side.
    /// </summary>
    public class Player : UserEntity
    {
        public Device device; // 디바이스 정보
        public Language language; // 게임 설치시의 언어
        public TutorialStep tutorialStep;//튜토리얼 단계
        public int exp; // 경험치 
        public int cardInvenExpandCount; //카드보관함 증설횟수
        public int maxCardInvenCount; //카드보관함 한도
        public int ruby; //루비
        public int freeRuby;    //무상 루비
        public int diamond; //다이아
        public int freeDiamond; //무상 다이아
        public int rhythmPoint; //리듬포인트
        public int freeRhythmPoint; //무상 리듬포인트
        public int headphone; //헤드폰(참가권종류)
        public int freeHeadphone; //무상 헤드폰
        public int nicknameChanger; //닉네임 변경권
        public int unlockTicket; //해금권
        public long lastHeadphoneCharge; //마지막 참가권 충전 시간
        public long lastLogin; //마지막으로 접속한 로그인 UTC
        public long createdAt; //최초 가입 UTC
        public int nickChangeCount; //닉네임 변경 횟수
        public bool canPromotion; //승급 가능 여부
        public PlatformChannel sns; //sns 정보
        public long weeklyMileage;
        public long totalMileage;
    }
}
