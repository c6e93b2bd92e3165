namespace Quaretra {

	/// <summary>
	/// Members are lookup keys, not the configuration values themselves. The numbers are grouped by
	/// range rather than sorted, so check for duplicates before adding one; the compiler accepts
	/// repeated values silently.
	/// </summary>
	public enum GameConfig {
		/// <summary>
		/// The underlying type is int. The largest key here is 32765.
		/// </summary>
		HEADPHONE_RECHARGE_PERIOD = 3,							// 헤드폰 충전 주기
		NICKNAME_CHANGE_DIAMOND_COST = 7,						// 닉네임 변경 비용. 닉네임 변경 아이템 수량이 0 이하면 비용 지불
		LEAGUE_WEEKLY_REQUEST_REFRESH_TIME = 18,				//목표의 갱신 시각을 결정 숫자는 한국 표준 시간 기준
		MAX_SELL_COUNT = 30,									//SELL_HISTORY 한 번에 판매할 수 있는 최대 개수
		CARD_LEVELUP_BONUS_EXP_EQUAL_CARD = 41,					//잠긴 카드에 같은 카드 성장시 부여하는 경험치 보너스
		CARD_LEVELUP_BONUS_PERFECT = 43,						//카드 성장시 부여하는 PERFECT 보너스, 동일 카드는 적용하지 않음.
		CARD_LEVELUP_BONUS_SUPER_PERFECT = 44,					//카드 성장시 부여하는 SUPER PERFECT 보너스, 동일 카드는 적용하지 않음.
		/// <summary>
		/// Consecutive in Difficult order: EASY (0) maps to 45 and HARD (2) maps to 47.
		/// </summary>
		SPECIAL_NOTE_COUNT_EASY = 45,							//EASY 모드 신드로키 삽입 갯수
		SPECIAL_NOTE_COUNT_NORMAL = 46,							//NORMAL 모드 신드로키 삽입 갯수
		SPECIAL_NOTE_COUNT_HARD = 47,							//HARD 모드 신드로키 삽입 갯수
		SCHEDULE_INIT_TIME = 56,								// 스케줄을 변경 시각
		SCHEDULE_DIAMOND_OPEN_COST = 57,						//보상 스케줄 슬롯을 선불로 열 때 에메랄드 가격 (갱신 후에 적용)
		UNLOCKTICKET_COST = 58,									// 카드 해금권 사용 비용
		CHAT_REFRESH_TIME = 59,									// 채팅창을 확인 시간
		TOAST_TIME = 60,										// 퀴즈 화면에서 토스트 팝업이 표시되는 시간
		TOAST_TOUCHABLE = 61,									// 퀴즈 화면에서 토스트 팝업이 터치 가능 여부
		MARKET_IOS = 101,										// 앱스템 URL
		MARKET_ANDROID = 102,									// 구글 마켓 URL
		ALLOW_LANGUAGE = 103,									// 선택 가능 언어
		SUPERSTAR_BTS_TWITTER = 104,							// 트위터 팔로우 수락(정보)
		/// <summary>
		/// Display caps occupy 201 to 206, one key per currency or counter.
		/// </summary>
		HEADPHONE_DISPLAY_MAX_COUNT = 201,						// 98+를 보여줄 헤드폰 개수
		RHYTHM_POINT_DISPLAY_MAX_COUNT = 202,					// 999+를 보여줄 리듬포인트 개수
		DIAMOND_COUNT_DISPLAY_MAX_COUNT = 203,					// 98+를 보여줄 다이아몬드 개수
		RUBY_DISPLAY_MAX_COUNT = 204,							// 98+를 보여줄 루비 개수
		MUSICTICKET_DISPLAY_MAX_COUNT = 205,					// 980+를 보여줄 히트티켓 개수
		COLLECT_EVENT_ITEM_DISPLAY_MAX_COUNT = 206,				// 980+를 보여줄 SuperstaRP 개수
		MAX_THEME_LEVEL = 10103,								// 랭킹 레벨 최대치
		NICKNAME_MINIMUM_LENGTH= 10201,							// 닉네임 최소 길이
		NICKNAME_MAXIMUM_LENGTH= 10202,							// 닉네임 최대 길이
		CONDITION_MAXIMUM_LENGTH = 10203,						// 상태 메시지 최대 길이
		PASSWORD_MINIMUM_LENGTH = 10301,						// 비밀번호 최소 길이
		PASSWORD_MAXIMUM_LENGTH = 10302,						// 비밀번호 최대 길이
		MAX_CARD_SCORE_VALUE = 10801,							// 카드 결과 화면에서 카드 점수 최대치
		MAX_CARD_ENERGY_VALUE = 10802,							// 카드 결과 화면에서 카드 에너지 최대치
		TIMER_TIME_SYNC = 11201,								// 게임 서버와 시간 싱크 주기
		TIMER_RESTART = 11202,									// 시간 동기화 후 HEARTBEAT 주기 재시작 예약 시간 (서버 연락 끊기면 바로 시행)
		NEWS_REFRESH_TIME = 11501,								// 공지사항 새로고침 이후 시간
		LEAGUE_WEEKLY_CLASS_LOCK4 = 13002,						// 20등급까지 잠긴 목표 Bronze1
		LEAGUE_WEEKLY_CLASS_LOCK5 = 13003,						// 20등급까지 잠긴 목표 Bronze2
		/// <summary>
		/// Ordered MISS, GOOD, PERFECT, SUPER PERFECT at 15001 to 15004.
		/// </summary>
		JUDGEMENT_SCORE_MISS = 15001,							// 판정 점수 MISS
		JUDGEMENT_SCORE_GOOD = 15002,							// 판정 점수 GOOD
		JUDGEMENT_SCORE_PERFECT = 15003,						// 판정 점수 PERFECT
		JUDGEMENT_SCORE_SPERFECT = 15004,						// 판정 점수 SUPER PERFECT
		CARD_BALANCE_VALUE = 15101,								// 카드 배율
		NOTE_BALANCE_VALUE = 15102,								// 노트 배율
		/// <summary>
		/// 15103 plus the Difficult value, so NORMAL (1) gives 15104.
		/// </summary>
		DIFFICULT_BONUS_EASY = 15103,							// 이지 배율
		DIFFICULT_BONUS_NORMAL = 15104,							// 노멀 배율
		DIFFICULT_BONUS_HARD = 15105,							// 하드 배율
		FEVER_LEVEL_SCORE_1 = 15201,							// 피버 레벨 1의 필요 판정 점수
		FEVER_LEVEL_SCORE_2 = 15202,							// 피버 레벨 2의 필요 판정 점수
		FEVER_LEVEL_SCORE_3 = 15203,							// 피버 레벨 3의 필요 판정 점수
		FEVER_LEVEL_SCORE_4 = 15204,							// 피버 레벨 4의 필요 판정 점수
		/// <summary>
		/// Counts the entries 15302 to 15306 below. Adding a fever level means adding a key after
		/// 15306.
		/// </summary>
		FEVER_LEVEL_ENTER_COUNT = 15301,						// FEVER 화살표 갯수 (FEVER_LEVEL_ENTER_1 ~ FEVER_LEVEL_ENTER_5)
		FEVER_LEVEL_ENTER_1 = 15302,							// 피버 레벨 1로 들어가기 위한 화살표 노트 연속 횟수
		FEVER_LEVEL_ENTER_2 = 15303,							// 피버 레벨 2로 들어가기 위한 화살표 노트 연속 횟수
		FEVER_LEVEL_ENTER_3 = 15304,							// 피버 레벨 3로 들어가기 위한 화살표 노트 연속 횟수
		FEVER_LEVEL_ENTER_4 = 15305,							// 피버 레벨 4로 들어가기 위한 화살표 노트 연속 횟수
		FEVER_LEVEL_ENTER_5 = 15306,							// 피버 레벨 5로 들어가기 위한 화살표 노트 연속 횟수
		LIFE_GAUGE = 15501,										// 라이프 게이지 최대치
		/// <summary>
		/// The tens digit selects the difficulty: 1560x is EASY, 1561x is NORMAL, 1562x is HARD.
		/// The units digit runs 1 to 4 for penalty, recover, card penalty and card recover.
		/// </summary>
		LIFE_EASY_PENALTY = 15601,								// EASY 모드에서 라이프가 깎이는 패널티
		LIFE_EASY_RECOVER = 15602,								// EASY 모드에서 라이프가 회복되는 수치
		LIFE_EASY_CARD_PENALTY = 15603,							// 출력된 카드에 의한 EASY 모드에서 라이프가 깎이는 패널티
		LIFE_EASY_CARD_RECOVER = 15604,							// 출력된 카드에 의한 EASY 모드에서 라이프가 회복되는 수치
		LIFE_NORMAL_PENALTY = 15611,							// NORMAL 모드에서 라이프가 깎이는 패널티
		LIFE_NORMAL_RECOVER = 15612,							// NORMAL 모드에서 라이프가 회복되는 수치
		LIFE_NORMAL_CARD_PENALTY = 15613,						// 출력된 카드에 의한 NORMAL 모드에서 라이프가 깎이는 패널티
		LIFE_NORMAL_CARD_RECOVER = 15614,						// 출력된 카드에 의한 NORMAL 모드에서 라이프가 회복되는 수치
		LIFE_HARD_PENALTY = 15621,								// HARD 모드에서 라이프가 깎이는 패널티
		LIFE_HARD_RECOVER = 15622,								// HARD 모드에서 라이프가 회복되는 수치
		LIFE_HARD_CARD_PENALTY = 15623,							// 출력된 카드에 의한 HARD 모드에서 라이프가 깎이는 패널티
		LIFE_HARD_CARD_RECOVER = 15624,							// 출력된 카드에 의한 HARD 모드에서 라이프가 회복되는 수치
		/// <summary>
		/// 15701 plus the CardIntensifyType value, so PERFECT (1) gives 15702.
		/// </summary>
		LIFE_JUDGEMENT_GOOD = 15701,							// 라이프 판정 GOOD
		LIFE_JUDGEMENT_PERFECT = 15702,							// 라이프 판정 PERFECT
		LIFE_JUDGEMENT_SPERFECT = 15703,						// 라이프 판정 SUPER PERFECT
		/// <summary>
		/// Key is 15901 plus 4 times the grade position plus the level (0 to 3). The grade
		/// positions run N, C, B, A, S, R, for example B2 gives 15901 + 2*4 + 2 = 15911. This order
		/// differs from the CardGrade enum's order.
		/// </summary>
		ALBUM_GRADE_THEME_BONUS_N0 = 15901,						// N0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_N1 = 15902,						// N1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_N2 = 15903,						// N2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_N3 = 15904,						// N3 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_C0 = 15905,						// C0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_C1 = 15906,						// C1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_C2 = 15907,						// C2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_C3 = 15908,						// C3 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_B0 = 15909,						// B0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_B1 = 15910,						// B1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_B2 = 15911,						// B2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_B3 = 15912,						// B3 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_A0 = 15913,						// A0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_A1 = 15914,						// A1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_A2 = 15915,						// A2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_A3 = 15916,						// A3 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_S0 = 15917,						// S0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_S1 = 15918,						// S1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_S2 = 15919,						// S2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_S3 = 15920,						// S3 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_R0 = 15921,						// R0 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_R1 = 15922,						// R1 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_R2 = 15923,						// R2 등급 보스에게 더 강한 데미지
		ALBUM_GRADE_THEME_BONUS_R3 = 15924,						// R3 등급 보스에게 더 강한 데미지
		MESSAGE_REFRESH_TIME = 21001,							// 메시지 확인 주기
		LOADING_TIP_COUNT = 27001,								// 로딩 팁 메시지 출력 횟수
		LOADING_TIP_TERM = 27002,								// 로딩 팁 메시지 출력 시간
		UPDATE_NOTICE_REFRESH_TIME = 30001,						// 업데이트 공지사항 출력 주기
		BACKGROUND_REFRESH_TIME = 30002,						// 배경 다운로드 주기
		HEADPHONE_CHARGE_SYNC_TIME = 30003,						// 헤드폰 자동 충전한 경우 서버 정보 갱신 주기
		BASE_RESOURCE_FILE_SIZE = 30004,						// EVENT resource를 출력하는 기준 파일 사이즈
		FORCED_OPEN_FULL_HELP_LOBBY = 31000,					// 강제 도움말 여는 로비 화면 구분 번호
		FORCED_OPEN_FULL_HELP_INVEN = 31001,					// 강제 도움말 여는 인벤토리 화면 구분 번호
		/// <summary>
		/// Placed after 31001 but numbered 30005 and 30006, inside the 3000x block.
		/// </summary>
		SEQUENTIAL_LOGIN_POPUP_SKIP_TIME = 30005,				// 확률표 보기 연속 로그인 이벤트 시 해당 팝업 스킵할 시간 (초 단위)
		SEQUENTIAL_LOGIN_MAX_WAIT_TIME = 30006,					// 확률표 보기 연속 로그인 이벤트 시 해당 팝업 최대 대기 시간 (초 단위)
		PROBABILITY_WEB_VIEW_URL = 30007,						// 확률표 연속 로그인 이벤트 시 강제 팝업할 웹 주소
		CARDPACK_CODE = 400,									// 카드팩 코드
		EMERALD_CODE = 401,										// ID 머니 코드
		PRI_KR_URL = 300,										// 한국 개인정보취급정책 URI
		PRI_EN_URL = 301,										// 영어권 개인정보취급정책 URI
		TRM_KR_URL = 302,										// 한국 이용약관 URI
		TRM_EN_URL = 303,										// 영어권 이용약관 URI
		WEB_NOTICE_URL = 304,									// 게임 전체공지 URI
		TAIWAN_IS_OPEN = 32765,									// 타이완 오픈 여부
		SUPERSTAR_BTS_TAIWAN_FACEBOOK = 32764					// 타이완 페이스북 URL
	}


}
