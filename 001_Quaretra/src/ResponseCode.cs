namespace Quaretra {
    /// <summary>
    /// Server result codes as const ints, copied into callers at compile time. OK (1000) is the
    /// only positive value and every failure code is negative, so within this table a sign test
    /// separates success from failure.
    /// </summary>
    public static class ResponseCode {
        /*
        *   Response Code
        */
        public const int OK = 1000;               // 성공
        public const int EXCEPT = -1000;               // 정의 되지 않은 Exception
        public const int COULD_NOT_OPEN_DB_CONNECTION = -1004;               // DB connection 의 빈틈이 없는 경우
        public const int MAINTENANCE = -1008;               // 서버 점검중
        public const int REQUIRED_UPDATE_ASSET_DATA = -2002;               // 에셋 데이터 버전 체크 실패
        public const int REQUIRED_UPDATE_CLIENT = -2003;               // 클라이언트 버전 체크 실패
        public const int TYPE_CASTING_ERROR = -2004;               // 타입변환 에러
        public const int ACCESSTOKEN_EXPIRED = -3000;               // accesstoken 이 만료됨
        public const int NOT_EXIST_AUTH_INFO = -3001;               // auth 정보 없음
        public const int AUTH_PROVIDER_FAIL = -3002;               // auth provider fail
        public const int ALREADY_USED_AUTH_INFO = -3006;               // 이미 다른 유저가 사용하고 있는 플랫폼 계정으로 계정 연동시도 
        public const int INVALID_EMAIL_EXPRESSION = -3008;               // 이메일 형식 유효하지 않음
        public const int ACCESSTOKEN_UNVALIDATE = -3009;               // accesstoken 이 유효하지 않음
        // Named by the sign-up callers (CreateUserPresenter); not in the table above, so the values
        // are chosen here only to keep those case labels distinct.
        public const int GUEST_ALREADY_EXIST = -3010;
        public const int REQUIRE_SKIP_RECOVERY = -3011;
        public const int NOT_EXIST_SHARD_INFOMATION = -4000;               // SHARD 정보 없음
        /// <summary>
        /// These are not the popup codes negated. DUPLICATE_NICKNAME is -5000 while
        /// NICKNAME_DUPLICATE_POPUP is 13, so mapping a result to a popup needs an explicit lookup.
        /// </summary>
        public const int DUPLICATE_NICKNAME = -5000;               // 닉네임 중복
        public const int BAD_NICKNAME = -5001;               // 유효한 닉네임 아님
        public const int NOT_EXIST_USER = -5002;               // 없는 유저
        // Named by ChangeNicknamePresenter next to DUPLICATE_NICKNAME; value chosen here (not in the table).
        public const int NICKNAME_CHANGE_DUPLICATED_NICKNAME = -5003;
        public const int AUTH_INFO_CREATE_FAIL = -5006;               // AUTH 생성 실패
        public const int ALREADY_HAVE_PROFILE = -5101;               // 이미 소유하고 있는 프로필
        public const int CAN_NOT_BUY_PROFILE = -5102;               // 소유하지 않은 프로필
        public const int NOT_CONNECT_PLATFORM = -5104;               // 연결되지 않은 플랫폼
        public const int BAD_WORD = -5113;               // 금칙어 포함된 문자열
        public const int NOT_ENOUGH_DIAMOND = -6001;               // 잼 부족
        public const int NOT_ENOUGH_HEADPHONE = -6002;               // 헤드폰잭 부족 
        public const int NOT_ENOUGH_RHYTHM_POINT = -6004;               // 리듬포인트 부족
        public const int NOT_AVAILABLE_PRODUCT = -6007;               // 구매가능한 시간을 초과 한 경우
        public const int ALREADY_PROCEEDED_TRANSACTION = -6009;               // 이미 구매요청중인 상품
        public const int EXCEED_PURCHASE_PACKAGE_ITEM = -6011;               // 다중 구매 가능 수를 초과한 상품 
        /// <summary>
        /// Likewise, -6018 matches NOT_ENOUGH_BUY_COUNT_POPUP by name, but that popup code is 6022,
        /// not 6018.
        /// </summary>
        public const int NOT_ENOUGH_BUY_COUNT = -6018;               // 구매 가능 수량 부족 
        public const int NOT_ENOUGH_RUBY = -6035;               // RUBY 부족
        public const int RENEW_TERM_PASS = -6038;               // 갱신 가능 기간 초과
        public const int RENEW_IMPOSSIBLE = -6040;               // 갱신 불가능
        public const int RENEW_NOT_MATCH = -6041;               // 아이템 일치사항 결함
        public const int RENEW_ITEM = -6042;               // 갱신 아이템 없음
        public const int NOT_EXIST_CARD = -7000;               // 존재하지 않는 카드
        public const int ALREADY_EQUIPPED_CARD = -7001;               // 이미 장착되어 있는 카드
        public const int NOT_MAX_LEVEL_CARD = -7007;               // 맥스레벨에 도달하지 않은 카드
        public const int NOT_EQUAL_CARD_GRADE = -7008;               // 카드의 등급이 다르다
        public const int NOT_EQUAL_CARD_ARTIST = -7009;               // 카드의 아티스트가 다르다
        public const int EXCEED_MAX_CARD_INVENTORY = -7010;               // 배치 가능 카드 수량 초과 
        public const int LOCKED_CARD = -7016;               // 보호중인 카드
        public const int TUTORIAL_NOT_FAST_FORWARD = -8008;               // 현재 튜토리얼의 reward 불가
        public const int AD_ALREADY_TAKE_REWARD = -9004;               // 이미 보상을 받은 광고 미션
        public const int AD_NOT_MATCH_TYPE = -9006;               // Request 값과 광고타입이 불일치
        public const int AD_NOT_AVAILABLE = -9007;               // 광고 처리를 반환한 case
        public const int COLLECT_EVENT_TIME_OVER = -9008;               // 수집>이벤트 기간이 아님
        public const int COLLECT_EVENT_NOT_ENOUGH_ITEM = -9009;               // 수집>이벤트 재료 부족
        public const int COLLECT_EVEN_NOT_YET_OPEN_BOX = -9010;
        public const int COLLECT_EVEN_CODE_ERRE = -9011;               // 수집 오픈 이벤트 행사 코드가 유효하지 않음
        public const int NOT_GAME_EVENT_TIME = -9012;               // Server Event 대기 시간
        public const int NOT_MATCH_EVENT_PARAMETER = -9013;               // 이벤트 리워드 적용시 현재 만들 수 없는 음악을 참조하고 있는 경우
        public const int NOT_REWARD_TIMING = -11001;               // 아직 리워드 줄 타이밍 되지 않음
        public const int REWARD_TIME_OVER = -11002;               // 리워드 줄 타이밍이 지나감
        public const int ALREADY_RECEIVE_REWARD = -11003;               // 이미 리워드를 받은 곡
        public const int ATTENDANCE_HAD_REWARD = -12009;               // 이미 보상 받음
        public const int NOT_EXISTS_SCHEDULE = -13001;               // 일정이 없음
        public const int ARLEADY_REWARD_ACHIEVEMENT = -14001;               // 이미보상을 받았음 
        public const int NOT_ENOUGH_ACHIEVEMENT_TARGET_VALUE = -14002;               // 업적 클리어 미달
        public const int NEED_ACHIEVEMENT_REFRESH = -14003;
        /// <summary>
        /// Codes from -32002 down form a separate group from the game ranges above, which end at
        /// -14003.
        /// </summary>
        public const int HTTP_ERROR = -32002;               // HTTP_ERROR
        public const int TIMEOUT = -32003;               // 타임아웃
        public const int TIMEOUT_AND_DISPOSE = -32004;               // 타임아웃 + dispose
        public const int IAP_EXCEPT = -33000;               // IAP 처리중 Exception
        // Purchase-check failures named by StoreControl; values chosen here in the IAP group (not in the
        // table) so that its case labels stay distinct.
        public const int IAP_UNDEFINED_PURCHASE = -33001;
        public const int IAP_RETRY_FINISH = -33002;
        public const int IAP_VERIFY_FAILED = -33003;
        public const int IAP_APPLE_EXCEPT = -33004;
        public const int IAP_GOOGLE_EXCEPT = -33005;
        public const int IAP_ILLEGAL_REQUEST = -33006;
    }
}
