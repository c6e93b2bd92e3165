namespace Quaretra
{
	/// <summary>
	/// 메세지 type 구분
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Values are fixed numbers so a stored or received type keeps its meaning; renumbering
		/// would change how existing messages are classified.
		/// </summary>
		CARD = 0,				//카드 선물 메세지
		NOTICE = 1,				//공지사항
		EVENT = 2,				//이벤트 보상
		GIFT = 3,				//선물 보상
		ATTENDANCE = 4,         //출석부
		ATTENDANCE_CONSECUTIVE = 5, //연속 달성 출석부
		/// <summary>
		/// Declared last with value 6, so it is the highest type defined here.
		/// </summary>
		ERRORMESSAGE = 6,			//결제 에러 메세지
		BIRTHDAY = 7,
	}

	/// <summary>
	/// Starts at 1 rather than 0, so JANUARY through DECEMBER line up with the 1 to 12 month
	/// numbers of DateTime.Month; a plain cast needs no offset.
	/// </summary>
	public enum MonthType
	{
		JANUARY		= 1,	//1월
		FEBRUARY	= 2,	//2월
		MARCH		= 3,	//3월
		APRIL		= 4,	//4월
		MAY			= 5,	//5월
		JUNE		= 6,	//6월
		JULY		= 7,	//7월
		AUGUST		= 8,	//8월
		SEPTEMBER	= 9,	//9월
		OCTOBER		= 10,	//10월
		NOVEMBER	= 11,	//11월
		DECEMBER	= 12,	//12월
	}

	//Locale Type
	public enum LocaleType
	{
		/// <summary>
		/// None is 0, the default of an unassigned LocaleType field.
		/// </summary>
		None = 0,
		Icon = 1,
		Title = 2,
		Button = 3,
		Message = 4,
	}

	/// <summary>
	/// 메시지 status
	/// </summary>
	public enum MessageStatus
	{
		/// <summary>
		/// Unconfirmed is 0, so a default MessageStatus reads as a message not yet opened.
		/// </summary>
		Unconfirmed = 0,	//확인 전
		Opened = 1,			//확인 후
		/// <summary>
		/// The member is spelled Delected and other code refers to it by that name, so renaming it
		/// means updating every use.
		/// </summary>
		Delected = 2,		//삭제
		Expired = 3			//만료
	}

	/// <summary>
	/// 계정 연동
	/// </summary>
	public enum PlatformChannel {
		/// <summary>
		/// Both non-linked states are negative, so a value of 0 or above means a linked channel.
		/// </summary>
		NONE = -2,
		GUEST = -1,
		GOOGLE = 0,
		/// <summary>
		/// No explicit value, so FACEBOOK is 1, one past GOOGLE.
		/// </summary>
		FACEBOOK,
	}

    //서버 미션타입
    public enum MissionType {
        /// <summary>
        /// Members without explicit values count up from 0, so SCORE_ACHIEVE is 18; inserting or
        /// reordering a member shifts every later value.
        /// </summary>
        MUSIC_CLEAR = 0,            //곡 클리어 횟수
        BTS_NOTE_TAKE,              //노트 획득
        JUDGMENT,                   //판정
        CARD_UPGRADE,               //카드 성급
        CARD_LEVELUP,               //카드 레벨업
        CARD_INTENSIFY_CHANCE,      //카드 강화 찬스
        CARD_INTENSIFY_COUNT,       //카드 강화 횟수
        CARD_TAKE,                  //카드 획득
        CARDPACK_BUY,               //카드팩 구매 횟수
        RYTHEMPOINT_SPEND,          //리듬포인트 소모
        HEADPHONE_SPEND,            //헤드폰 소모
        SNS_CONNECT,                //SNS 연동
        USER_LEVEL_UP,              //유저 레벨
        SCHEDULE_COMPLETE,          //시간표 해금
        ATTENDANCE_CONSECUTIVE,     //연속 출석
        TOTAL_SCORE,                //점수 누적
        PROFILE_COUNT,              //프로필 수집 개수
        RUBY_SPEND,                 //루비 소모
        SCORE_ACHIEVE,              //점수 달성
		/// <summary>
		/// Set to 20 explicitly, so 19 has no member; a new member added after SCORE_ACHIEVE would
		/// take 19 by default.
		/// </summary>
		CARD_TAKE_ACHIEVEMENT = 20, //카드 획득 - 도전과제
	};
}
