/*
 * Gathers the integer keys that the rest of the program uses to pick localized texts, links and
 * sprites, grouped by the screen or feature that shows them. Every member is a public const int on
 * one static class, so there is no state, no setup and no order of calls; a caller just reads a
 * key by name. Most keys are eight-digit numbers, and one feature's keys usually share their
 * leading digits. A few are small, such as 101 to 117, 300, 400 and 10000. Nothing here checks
 * that keys are distinct, and some numbers are declared twice.
 */
namespace Quaretra
{
/// <summary>
/// Being static with only const members, the class cannot be instantiated and each value is fixed
/// at compile time. The C# compiler copies every const value into the code that reads it, so a
/// changed number reaches another assembly only after that assembly is rebuilt.
/// </summary>
public static class LocaleCodes {
    //First download view.
    public const int FIRST_DOWNLOAD_PLEASE_WAIT = 101;
    /// <summary>
    /// Keys 101 to 117 form a low range apart from the eight-digit keys. No constant in this class
    /// takes 111 to 115.
    /// </summary>
    public const int FIRST_DOWNLOAD_MSG = 102;

    //Intro view.
    public const int LOADING_MSG = 103;
    public const int UPDATING_MSG = 104;

    /// <summary>
    /// The terms keys 105 to 107 and the policy keys 108 to 110 follow the same order: link,
    /// disagree sprite, then agree sprite. Each policy key is therefore its terms counterpart plus
    /// 3; for the disagree sprite, 106 + 3 = 109. The constant holds only the key, never the
    /// address or image itself.
    /// </summary>
    public const int TERMS_URL = 105;           // 계약서 url
    public const int TERMS_SPRITE_DISAGREE = 106; // 계약서 다운로드 이미지 (반대)
    public const int TERMS_SPRITE_AGREE = 107;    // 계약서 다운로드 이미지 (동의)

    public const int POLICY_URL = 108;          // 개인정보수집정책
    public const int POLICY_SPRITE_DISAGREE = 109; // 개인정보수집정책 다운로드 이미지 (반대)
    public const int POLICY_SPRITE_AGREE = 110;    // 개인정보수집정책 다운로드 이미지 (동의)

    //select music view.
    public const int MUSIC_FILESIZE_NOTICE = 116;

    //play result view.
    public const int CLOCK_BASE = 117;

    //Auto-deck option view.
    public const int AUTO_SELECT_TITLE = 20403224;
    /// <summary>
    /// The auto-deck keys run without a gap from 20403224 to 20403239. The title group and the
    /// option-item group share this one sequence, and NOTICE_ATTENDANCE_CONTENT_TEXT continues it
    /// at 20403240.
    /// </summary>
    public const int AUTO_SELECT_GRADE_TITLE = 20403225;
    public const int AUTO_SELECT_GRADE_SUB_TITLE = 20403226;
    public const int AUTO_SELECT_QUALITY_TITLE = 20403227;
    public const int AUTO_SELECT_QUALITY_NORMAL = 20403228;
    public const int AUTO_SELECT_QUALITY_ALL = 20403229;
    public const int AUTO_SELECT_LIMITED_TITLE = 20403230;
    public const int AUTO_SELECT_LEVEL_TITLE = 20403231;

    //Auto-deck option item view.
    public const int AUTO_SELECT_GRADE_C = 20403232;
    public const int AUTO_SELECT_GRADE_B = 20403233;
    public const int AUTO_SELECT_GRADE_A = 20403234;
    public const int AUTO_SELECT_LIMITED_WITHOUT = 20403235;
    public const int AUTO_SELECT_LIMITED_INCLUDE = 20403236;
    public const int AUTO_SELECT_LEVEL_1 = 20403237;
    public const int AUTO_SELECT_LEVEL_NOT = 20403238;
    public const int AUTO_SELECT_QUALITY_SUB = 20403239;
    public const int NOTICE_ATTENDANCE_CONTENT_TEXT = 20403240;

    //Local Notify
    public const int NOTIFICATION_NOT_PLAY_30DAYS = 20403900;         //30일 미접종 시 보상안내 텍스트
    /// <summary>
    /// The local notify keys take 20403900 to 20403902 and 20403905; 20403903 and 20403904 are not
    /// used in this class. Other 204039xx numbers belong to the nickname, mileage, sequential-time
    /// and probability keys further down.
    /// </summary>
    public const int COMEBACK_ATTENDACNE_DAY_TEXT = 20403901;         //남은 출석체크 텍스트
    public const int COMEBACK_USER_STROE_REMAINING_DAY_TEXT = 20403902; //남은 시간 텍스트
    public const int GET_REWARD_TEXT = 20403905;      //재화지급 텍스트

    //Button.
    public const int BTN_OK = 20404001;
    /// <summary>
    /// OK and Cancel take 20404001 and 20404002, and the remaining buttons jump to 20404018 through
    /// 20404030 in declaration order. Other 20404xxx keys appear under store tabs, card book,
    /// profile change, lobby, local notice and my store.
    /// </summary>
    public const int BTN_CANCEL = 20404002;
    public const int BTN_BACK = 20404018;
    public const int BTN_LIST = 20404019;
    public const int BTN_CATEGORY_ALL = 20404020;
    public const int BTN_CATEGORY_ALBUM = 20404021;
    public const int BTN_SORT_LEVEL = 20404022;
    public const int BTN_SORT_GRADE = 20404023;
    public const int BTN_STORE = 20404024;
    public const int BTN_SELL = 20404025;
    public const int BTN_AUTO_EQUIP = 20404026;
    public const int BTN_LEVELUP = 20404027;
    public const int BTN_UPGRADE = 20404028;
    public const int BTN_EQUIP = 20404029;
    public const int BTN_UNEQUIP = 20404030;
    /// <summary>
    /// The last five buttons switch to the 306000xx range. They share it with MYROOM_HEADER at
    /// 30600001 and with the card book keys from 30600007 to 30600014.
    /// </summary>
    public const int BTN_CARD_BOOK = 30600002;	// 카드 도감
    public const int BTN_ACHIEVEMENT = 30600003; // 도전과제
    public const int BTN_STATISTICS = 30600004; // 통계
    public const int BTN_ATTENDANCE = 30600005; // 출석부
    public const int BTN_FAVORITE = 30600006;    // 슬롯 선호

    //Judgement Text.
    public const int NOTE_JUDGMENT_MISS = 30210000;
    /// <summary>
    /// The judgment keys are contiguous from 30210000, with MISS first and the hits after it, from
    /// SUPERPERFECT down to GOOD.
    /// </summary>
    public const int NOTE_JUDGMENT_SUPERPERFECT = 30210001;
    public const int NOTE_JUDGMENT_PERFECT = 30210002;
    public const int NOTE_JUDGMENT_GOOD = 30210003;

    //GameSettingController.
    public const int GAME_SETTING_TITLE = 31600001;
    public const int GAME_SETTING_SETTING_TEXT = 31600002;
    public const int GAME_SETTING_GAME_OPTION_TEXT = 31600003;
    public const int GAME_SETTING_SUPPORT_TEXT = 31600004;
    public const int GAME_SETTING_ACCOUNT_TEXT = 31600005;
    public const int GAME_SETTING_LANGUAGE_TEXT = 31600006;
    public const int GAME_SETTING_CONNECT_ACCOUNT_TEXT = 31600007;
    /// <summary>
    /// This key sits in the 20102xxx range used by store titles, result and record texts, not in
    /// the 316000xx range of the setting keys around it.
    /// </summary>
    public const int GAME_SETTING_DOWNLOAD_TEXT = 20102002;    
    /// <summary>
    /// The cache and reinstall keys take 31600051 and 31600052, and the notice pair below takes
    /// 31600059 and 31600060. These lie past Portuguese at 31600049, and the settings run picks up
    /// again at 31600063.
    /// </summary>
    public const int GAME_SETTING_CACHEDELETE_TEXT = 31600051; //캐시삭제
    public const int GAME_SETTING_RESOURCEDOWNLOAD_TEXT = 31600052; //리소스 재설치
    public const int GANE_SURPPOT_MANAGE_TEXT = 31600059;  // 관리자 공지
    public const int MANAGE_URL = 31600060;  // 관리자 공지 URL

    /// <summary>
    /// The language-name keys are not one run. Korean, English and Spanish take 31600008 to
    /// 31600010, Portuguese takes 31600049, and Arabic, Turkish and Indonesian take 31600063 to
    /// 31600065. No single base number plus an offset reaches all of them.
    /// </summary>
    public const int GAME_SETTING_KOREAN_TEXT = 31600008;
    public const int GAME_SETTING_ENGLISH_TEXT = 31600009;
    public const int GAME_SETTING_SPANISH_TEXT = 31600010;

    /// <summary>
    /// The account keys leave 31600012 and 31600015 unused in this class. A further disconnect
    /// warning sits apart at 31600066.
    /// </summary>
    public const int GAME_SETTING_ACCOUNT_SAFE_TEXT = 31600011;
    public const int GAME_SETTING_ACCOUNT_GOOGLE_TEXT = 31600013;
    public const int GAME_SETTING_ACCOUNT_FACEBOOK_TEXT = 31600014;
    public const int GAME_SETTING_ACCOUNT_ALREADY_TEXT = 31600016;
    public const int GAME_SETTING_ACCOUNT_ALREADY_CONNECT_TEXT = 31600017; //"이미 연동중인 계정입니다."
    public const int GAME_SETTING_ACCOUNT_DISCONNECT_TEXT = 31600018; //"계정을 연동 해제 하시겠습니까?"
    public const int GAME_SETTING_ACCOUNT_DISCONNECT_INFO_TEXT = 31600019; //"연동 해제 시 게임 데이터가 저장되지 않습니다.\n작업을 계속하시겠습니까?"

    /// <summary>
    /// The support keys take 31600031 and 31600033 to 31600036, skipping 31600032. The on/off pair
    /// follows directly at 31600037 and 31600038.
    /// </summary>
    public const int GAME_SURPPOT_CENTER_TEXT = 31600031;
    public const int GAME_SURPPOT_TERMS_TEXT = 31600033;
    public const int GAME_SURPPOT_POLICY_TEXT = 31600034;
    public const int GAME_SURPPOT_HELP_TEXT = 31600035;
    public const int GAME_SURPPOT_CREDIT_TEXT = 31600036;

    public const int GAME_SETTING_ON_TEXT = 31600037;
    public const int GAME_SETTING_OFF_TEXT = 31600038;

    /// <summary>
    /// The option keys run from 31600020 to 31600030, skipping 31600023. They are declared after
    /// keys with higher numbers, but a const's place in the file has no effect on its value.
    /// </summary>
    public const int GAME_OPTION_GRAPHIC_QUALITY_TEXT = 31600020;
    public const int GAME_OPTION_TOUCH_SYNC_TEXT = 31600021;
    public const int GAME_OPTION_MUSIC_SYNC_TEXT = 31600022;
    public const int GAME_OPTION_HIGH_TEXT = 31600024;
    public const int GAME_OPTION_LOW_TEXT = 31600025;
    public const int GAME_OPTION_CONTROL_TEXT = 31600026;
    public const int GAME_OPTION_RESET_TEXT = 31600027;
    public const int GAME_OPTION_SECOND_TEXT = 31600028;

    public const int GAME_OPTION_BGM_TEXT = 31600029;
    public const int GAME_OPTION_SOUND_EFFECT_TEXT = 31600030;

    /// <summary>
    /// The note-scale keys are contiguous from 31600039 to 31600042, in the order title, big,
    /// normal, small.
    /// </summary>
    public const int GAME_OPTION_NOTE_SCALE_TITLE_TEXT = 31600039;
    public const int GAME_OPTION_NOTE_SCALE_BIG_TEXT = 31600040;
    public const int GAME_OPTION_NOTE_SCALE_NORMAL_TEXT = 31600041;
    public const int GAME_OPTION_NOTE_SCALE_SMALL_TEXT = 31600042;

    public const int GAME_OPTION_USER_CODE_TITLE_TEXT = 31600043;
    public const int GAME_OPTION_USER_CODE_TEXT = 31600044;

    /// <summary>
    /// 31600046 is skipped between the inquiry key and the copy-complete key.
    /// </summary>
    public const int GAME_OPTION_INQUIRY_TEXT = 31600045;
    public const int GAME_OPTION_COPY_COMPLETE_TEXT = 31600047;
    public const int GAME_OPTION_COPY_TEXT = 31600048;

    public const int GAME_SETTING_PORTUGUESE_TEXT = 31600049;

    public const int GAME_SETTING_ARABIC_TEXT = 31600063;
    public const int GAME_SETTING_TURKISH_TEXT = 31600064;
    public const int GAME_SETTING_INDONESIAN_TEXT = 31600065;
 
    public const int GAME_SETTING_ACCOUNT_DISCONNECT_WARNING_TEXT = 31600066;

    public const int GAME_SETIING_NOTICE_VIEW_TEXT = 31600067;

    /// <summary>
    /// The Bluetooth keys run contiguously from 31600068 to 31600072, the highest numbers among the
    /// setting keys.
    /// </summary>
    public const int GAME_SETTING_BLUETOOTH_USE_TEXT = 31600068;
    public const int GAME_SETTING_BLUETOOTH_EXIT_TEXT = 31600069;
    public const int GAME_SETTING_BLUETOOTH_TEXT = 31600070;
    public const int GAME_SETTING_BLUETOOTH_SET_COMPLETE_TEXT = 31600071;
    public const int GAME_SETTING_BLUETOOTH_SET_HELP_TEXT = 31600072;

    //ProfileController.
    public const int PROFILE_TITLE_TEXT = 30800001;
    /// <summary>
    /// The profile keys run from 30800001 to 30800017 in declaration order, including the two
    /// name-card keys. The refund keys at the end of the class reuse 30800001 to 30800004, so each
    /// of those four numbers has two names.
    /// </summary>
    public const int PROFILE_CHANGE_TEXT = 30800002;
    public const int PROFILE_PROFILE_CHANGE_TEXT = 30800003;
    public const int PROFILE_NATION_CHANGE_TEXT = 30800004;
    public const int PROFILE_NICKNAME_CHANGE_TEXT = 30800005;
    public const int PROFILE_CONDITION_CHANGE_TEXT = 30800006;
    public const int PROFILE_BUY_TEXT = 30800007;
    public const int PROFILE_BUY_NEED_LEVEL_TEXT = 30800008;
    public const int PROFILE_CONSUME_DIAMOND_TEXT = 30800009;

    public const int PROFILE_PROFILE_TEXT = 30800010;
    public const int PROFILE_NATION_TEXT = 30800011;
    public const int PROFILE_ALL_TEXT = 30800012;
    public const int PROFILE_SELECT_TEXT = 30800013;
    public const int NAME_CARD_PLAY_TEXT = 30800014;
    public const int NAME_CARD_GRADE_TEXT = 30800015;
    public const int PROFILE_NICKNAME_CHANGE_COMPLETE_TEXT = 30800016;
    public const int PROFILE_CONDITION_CHANGE_COMPLETE_TEXT = 30800017;

    //NewMusicRankingController.
    public const int MUSIC_RANKING_TITLE_TEXT = 31300001;
    /// <summary>
    /// The ranking keys take 31300001, 31300002 and 31300008. The select-music difficulty keys
    /// further down hold 31300003 to 31300005 of the same range.
    /// </summary>
    public const int HALL_OF_FAME_TITLE_TEXT = 31300002;
    public const int TOP_OF_SCORE_TITLE_TEXT = 31300008;

    //Terms and Policy.
    public const int TERMS_POLICY_AGREE_TEXT = 20403113;

    //Profile change popup.
    public const int PROFILE_PRODUCT_NAME_TEXT = 20403114;

    //Help popup
    public const int HELP_POPUP_TITLE_TEXT = 20403115;

    //Store.
    public const int RECOMMEND_STORE_NOT_SALE_TEXT = 20403116;

    /// <summary>
    /// After the general title at 20102033, the six section titles 20102034 to 20102039 and the six
    /// tab keys 20404036 to 20404041 name the same sections in the same order. For emerald,
    /// 20102036 and 20404038 each sit two places after the first key of their run.
    /// </summary>
    public const int STORE_TITLE_TEXT = 20102033;
    public const int STORE_RECOMMEND_TITLE_TEXT = 20102034;
    public const int STORE_DIAMOND_TITLE_TEXT = 20102035;
    public const int STORE_EMERALD_TITLE_TEXT = 20102036;
    public const int STORE_RHYTHMPOINT_TITLE_TEXT = 20102037;
    public const int STORE_CARDPACK_TITLE_TEXT = 20102038;
    public const int STORE_HEADPHONE_TITLE_TEXT = 20102039;
    public const int STORE_TAB_RECOMMEND_TITLE_TEXT = 20404036;
    public const int STORE_TAB_DIAMOND_TITLE_TEXT = 20404037;
    public const int STORE_TAB_EMERALD_TITLE_TEXT = 20404038;
    public const int STORE_TAB_RHYTHMPOINT_TITLE_TEXT = 20404039;
    public const int STORE_TAB_CARDPACK_TITLE_TEXT = 20404040;
    public const int STORE_TAB_HEADPHONE_TITLE_TEXT = 20404041;
    /// <summary>
    /// Keys 20403113 to 20403121, and then 20403123, are handed out one at a time across the terms,
    /// popup, store, difficulty, setting, touch-sync and name-card groups, rather than kept
    /// together per feature.
    /// </summary>
    public const int STORE_REMAIN_TEXT = 20403117;
    public const int POPUP_NOTICE_TITLE_TEXT = 20102030;
    public const int DIFFICULT_CHANGE_CONFIRM_TEXT = 20403118;

    //Result.
    public const int ARTIST_SCORE_TITLE_TEXT = 20404042;
    public const int HIT_SCORE_TITLE_TEXT = 20404043;

    //Setting.
    public const int CUSTOMER_CENTER_EMAIL_ADDRESS = 20403119;
    public const int TOUCH_SYNC_RESET_TEXT = 20403120;

    //Touch sync view.
    public const int TOUCH_SYNC_BASIC_TEXT = 20403121;

    //Namecard Grade
    public const int NAME_CARD_NONE_TEXT = 20403123;

    /// <summary>
    /// The two touch-sync titles, 20102040 and 20102041, continue the store titles' 20102xxx run
    /// right after 20102039.
    /// </summary>
    public const int TOUCH_SYNC_TUTORIAL_TITLE_TEXT = 20102040;
    public const int TOUCH_SYNC_TITLE_TEXT = 20102041;

    //server notice.
    public const int WEB_NOTICE_URL = 20403152;

    //Store.
    public const int RECOMMEND_STORE_REAMAING_TIME_TEXT1 = 20403153;
    /// <summary>
    /// The three remaining-time keys are contiguous, 20403153 to 20403155, directly after
    /// WEB_NOTICE_URL at 20403152.
    /// </summary>
    public const int RECOMMEND_STORE_REAMAING_TIME_TEXT2 = 20403154;
    public const int RECOMMEND_STORE_REAMAING_TIME_TEXT3 = 20403155;

    //Profile change.
    public const int PROFILE_CHANGE_PROFILE_NATION_BTN_TEXT = 20404049;
    /// <summary>
    /// The profile-change buttons take 20404049 to 20404051. The lobby league and ranking buttons
    /// below take 20404053 and 20404054, and no constant here uses 20404052.
    /// </summary>
    public const int PROFILE_CHANGE_NICKNAME_BTN_TEXT = 20404050;
    public const int PROFILE_CHANGE_CONDITION_BTN_TEXT = 20404051;

    //Lobby 
    public const int LOBBY_BTN_LEAGUE_WEEKLY = 20404053; // 리그 

    //Select Music Ranking Button
    public const int SELECT_MUSIC_RANKING_BUTTON_TEXT = 20404054;

    //result
    public const int RESULT_TITLE_TEXT = 20102008;
    /// <summary>
    /// The rave and score theme keys, 30100022 and 30100023, share the select-music 301000xx range.
    /// </summary>
    public const int THEME_RAVE_TEXT = 30100022;
    public const int THEME_SCORE_TEXT = 30100023;

    /// <summary>
    /// These two keys are round hundreds, 300 and 400, one hundred apart. They lie outside both the
    /// 101 to 117 range and the eight-digit keys.
    /// </summary>
    public const int TUTORIAL_HELP_IMAGE_LOBBY = 300;
    public const int TUTORIAL_HELP_IMAGE_INVEN = 400;

    /// <summary>
    /// The sign-in keys are spread through 204030xx: 20403001, 20403008, 20403011, then 20403015
    /// and 20403016.
    /// </summary>
    public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG1 = 20403015;
    public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG2 = 20403016;

    //select music popup
    public const int SELECT_MUSIC_TEXT_EASY = 31300003;
    /// <summary>
    /// The difficulty keys run 31300003 to 31300005, in the order easy, normal, hard.
    /// </summary>
    public const int SELECT_MUSIC_TEXT_NORMAL = 31300004;
    public const int SELECT_MUSIC_TEXT_HARD = 31300005;

    public const int SELECT_MUSIC_TEXT_ABLE = 30100015;
    public const int SELECT_MUSIC_TEXT_STAR_BRONZE = 30100016;
    /// <summary>
    /// The star keys step by 100 rather than by 1. Bronze is 30100016, silver is 30100116 (bronze +
    /// 100) and gold is 30100216 (bronze + 200), while ABLE sits just below at 30100015.
    /// </summary>
    public const int SELECT_MUSIC_TEXT_STAR_SILVER = 30100116;
    public const int SELECT_MUSIC_TEXT_STAR_GOLD = 30100216;

    /// <summary>
    /// SELECT_MUSIC_ALBUM, at 30300026, comes from the inventory 303000xx range rather than the
    /// scene's 301000xx keys.
    /// </summary>
    public const int SELECT_MUSIC_SCENE_TITLE = 30100001;
    public const int SELECT_MUSIC_SCENE_SUBTITLE_1 = 30100014;
    public const int SELECT_MUSIC_ALBUM = 30300026;

    //signin & signup
    public const int VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID = 20403008;
    /// <summary>
    /// NOT_VALID, at 20403001, is numerically below the length check at 20403008 even though it is
    /// declared after it.
    /// </summary>
    public const int VERIFY_TEXT_NICKNAME_NOT_VALID = 20403001;

    //result
    public const int THEME_RAVE_1 = 30100018;
    /// <summary>
    /// Rave keys 1 to 3 take 30100018 to 30100020. RANK_NO_ENTRY_TEXT sits just below at 30100017,
    /// and UNLOCKTICKET_TEXT and THEME_RAVE_TEXT sit just above at 30100021 and 30100022.
    /// </summary>
    public const int THEME_RAVE_2 = 30100019;
    public const int THEME_RAVE_3 = 30100020;
    public const int RANK_NO_ENTRY_TEXT = 30100017;

    //message
    public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD = 20404017;
    /// <summary>
    /// The world and personal record keys, 20102009 and 20102010, follow RESULT_TITLE_TEXT at
    /// 20102008.
    /// </summary>
    public const int RECORD_POPUP_WORLD_TEXT = 20102009;
    public const int RECORD_POPUP_MY_TEXT = 20102010;

    //select music scene
    public const int SELECT_MUSIC_WR_TEXT = 20102058;
    public const int SELECT_MUSIC_MR_TEXT = 20102059;

    /// <summary>
    /// These keys, 30100002 and 30100003, and the unlock keys at 30100007 and 30100008, fill the
    /// low end of the select-music 301000xx range.
    /// </summary>
    public const int SELECT_MUSIC_PLAY_ABLE_TEXT = 30100002;
    public const int SELECT_MUSIC_STAR_COUNT_TEXT = 30100003;

    //signin & signup
    public const int EXAMPLE_TEXT_NICKNAME = 20403011;

    //unlock popup
    public const int UNLOCK_BUY_PASSTICKET_TEXT = 30100007;
    public const int UNLOCK_NEXT_MUSIC_TEXT = 30100008;
    public const int UNLOCKTICKET_TEXT = 30100021;

    //post box popup
    public const int MESSAGE_POP_TITLE = 31100001;
    
    // 우편함 메일리스트 팝업 텍스트
    public const int MESSAGE_LIST_POP_TEXT_EMPTY = 31100002;
    /// <summary>
    /// The post box keys run from 31100001 to 31100013 with no gap. 31100005 is taken by
    /// MESSAGE_LIST_POP_TEXT_SENDER, which is declared further down.
    /// </summary>
    public const int MESSAGE_LIST_POP_TEXT_NOTIFY = 31100003;
    public const int MESSAGE_LIST_POP_BTN_GET_REWARD_ALL = 31100004;
    public const int MESSAGE_EXPIRED_POP_MSG = 31100006; // 결제 이슈 메시지
    /// <summary>
    /// The day, hour, minute and second keys are contiguous, 31100007 to 31100010, ordered from the
    /// largest unit to the smallest. The expired text comes directly after at 31100011.
    /// </summary>
    public const int MESSAGE_LIST_POP_TEXT_REMAINING_D = 31100007; // 남은 날 텍스트
    public const int MESSAGE_LIST_POP_TEXT_REMAINING_H = 31100008; // 남은 시간 텍스트
    public const int MESSAGE_LIST_POP_TEXT_REMAINING_M = 31100009; // 남은 분 텍스트
    public const int MESSAGE_LIST_POP_TEXT_REMAINING_S = 31100010; // 남은 초 텍스트
    public const int MESSAGE_LIST_POP_TEXT_EXPIRED = 31100011; // 만료된 시간 텍스트
    public const int MESSAGE_LIST_POP_TEXT_RECEIVE = 31100012; // 우편함 받기 버튼 텍스트
    public const int MESSAGE_LIST_POP_TEXT_DELETE = 31100013; // 우편함 삭제 버튼 텍스트

    //top button popup
    public const int LOBBY_BTN_MY_ROOM = 30000002;
    /// <summary>
    /// STORE, at 30000004, is declared before INVENTORY, at 30000003. Declaration order does not
    /// change const values, so the run is still 30000002 to 30000006.
    /// </summary>
    public const int LOBBY_BTN_STORE = 30000004;
    public const int LOBBY_BTN_INVENTORY = 30000003;
    public const int LOBBY_BTN_SCHEDULE = 30000005;
    public const int LOBBY_BTN_POST_BOX = 30000006;

    //inventory scene.
    public const int INVENTORY_HEADER = 30300001;

    /// <summary>
    /// Sell, levelup and upgrade take 30300002 to 30300004, and card info takes 30300005 even
    /// though it is declared first.
    /// </summary>
    public const int INVENTORY_HEADER_CARD_INFO = 30300005;
    public const int INVENTORY_HEADER_CARD_SELL = 30300002;
    public const int INVENTORY_HEADER_CARD_LEVELUP = 30300003;
    public const int INVENTORY_HEADER_CARD_UPGRADE = 30300004;

    /// <summary>
    /// LEVEL_HEADER uses the lobby 300000xx range. It sits just below the top view buttons, which
    /// take 30000009 to 30000012, and no constant here uses 30000007.
    /// </summary>
    public const int LEVEL_HEADER = 30000008; //"레벨"

    public const int LEVEL_MAX = 30300018;

    public const int INVENTORY_SELL_HEADER = 20102017;
    public const int INVENTORY_SELL_NOTICE = 20403062;

    public const int INVENTORY_LEVELUP_NOTICE = 20403063;

    public const int INVENTORY_UPGRADE_GUIDE = 20403064;
    public const int INVENTORY_UPGRADE_NOTICE = 20403065;

    /// <summary>
    /// The empty-grade and no-theme keys are 30300007 and 30300008. LEVEL_MAX sits above them at
    /// 30300018, so the inventory range is not filled in order.
    /// </summary>
    public const int INVENTORY_GRADE_EMPTY = 30300007;
    public const int INVENTORY_NO_THEME = 30300008;

    //League.
    public const int LEAGUE_WEEKLY_TITLE_TEXT = 20102053;    

    //MY ROOM
    public const int MYROOM_HEADER = 30600001; // "마이홈"

    //top menu button list.
    public const int TOP_VIEW_BTN_NOTICE = 30000009;
    public const int TOP_VIEW_BTN_SETTING = 30000010;
    public const int TOP_VIEW_BTN_HELP = 30000011;
    public const int TOP_VIEW_BTN_HOME = 30000012;

    //League
    public const int LEAGUE_WEEKLY_MY_INFO_TITLE = 32020000;
    /// <summary>
    /// The league keys sit on multiples of 10000: reward class at 32000000, reward tab at 32010000,
    /// and weekly info at 32020000 with total score one above it.
    /// </summary>
    public const int LEAGUE_WEEKLY_TOTAL_SCORE = 32020001;

    //card sell.
    public const int INVENTORY_CARD_EMPTY_NOTICE = 20403180;

    //card levelup.
    public const int INVENTORY_CARD_LEVELUP_BONUS = 20403181;

    // Reward popup.
    public const int REWARD_PROFILE_SET_TEXT = 20403182;
    public const int REWARD_PROFILE_TEXT = 20403183;

    /// <summary>
    /// From 20403180 to 20403206, the keys pass through the card sell, levelup, reward, membership,
    /// speech bubble and ad groups. 20403184 to 20403187, 20403190 and 20403191 are not used in
    /// this class.
    /// </summary>
    public const int MEMBERSHIP_REMAINING_DAYS_TEXT = 20403188;
    public const int MEMBERSHIP_PAST_DAYS_TEXT = 20403189;

    public const int LOBBY_SPEECH_BUBBLE_RANK_TEXT = 20403192;
    public const int LOBBY_SPEECH_BUBBLE_UP_TEXT = 20403193;
    /// <summary>
    /// The three freeze texts take 20403194 to 20403196, between the up text at 20403193 and the
    /// down text at 20403197.
    /// </summary>
    public const int LOBBY_SPEECH_BUBBLE_FREEZE_TEXT_1 = 20403194;
    public const int LOBBY_SPEECH_BUBBLE_FREEZE_TEXT_2 = 20403195;
    public const int LOBBY_SPEECH_BUBBLE_FREEZE_TEXT_3 = 20403196;
    public const int LOBBY_SPEECH_BUBBLE_DOWN_TEXT = 20403197;

    /// <summary>
    /// The ad messages take 20403198 to 20403201 and the first five ad buttons take 20403202 to
    /// 20403206. The sixth button leaves the run at 20403219, next to AD_POPUP_LOADING_TEXT at
    /// 20403218.
    /// </summary>
    public const int AD_MESSAGE_TEXT_1 = 20403198;
    public const int AD_MESSAGE_TEXT_2 = 20403199;
    public const int AD_MESSAGE_TEXT_3 = 20403200;
    public const int AD_MESSAGE_TEXT_4 = 20403201;
    public const int AD_BUTTON_TEXT_1 = 20403202;
    public const int AD_BUTTON_TEXT_2 = 20403203;
    public const int AD_BUTTON_TEXT_3 = 20403204;
    public const int AD_BUTTON_TEXT_4 = 20403205;
    public const int AD_BUTTON_TEXT_5 = 20403206;
	public const int AD_BUTTON_TEXT_6 = 20403219; //"보기"	

    /// <summary>
    /// This key shares the 204039xx range with the local notify, nickname, mileage and
    /// sequential-time keys.
    /// </summary>
    public const int PROBABILITY_WEB_VIEW_BUTTON_TEXT = 20403920;


    #region Notice Popup
    //notice popup
    public const int NOTICE_POPUP_TITLE = 30900001;
    /// <summary>
    /// The region directives only let editors fold the block; they have no effect on any value.
    /// </summary>
    public const int TODAY_NOT_SHOW = 30900002;
    #endregion

    #region SupportMail
    /// <summary>
    /// Together with the premium-heart keys 39990001 to 39990007 and the timing-adjustment keys
    /// 39990010 and 39990011, these two complete one run of 3999xxxx keys from 1 to 11, spread over
    /// three groups.
    /// </summary>
    public const int SUPPORT_MAIL_TITLE = 39990008;
    public const int SUPPORT_MAIL_BODY = 39990009;
    #endregion

    #region In-App purchase message
    //store message popup
    public const int STORE_POP_TEXT_DEFAULT_CURRENCY_SYMBOL = 62503013;
    #endregion
    //store message popup
    public const int STORE_GIFT_RP                          = 10700119;
    /// <summary>
    /// These three keys, 10700119, 10700125 and 10700134, are the only members of the 107xxxxx
    /// range.
    /// </summary>
    public const int STORE_GIFT_HEADPHONE                   = 10700125;

    public const int PREMIUM_GIFT_CARD_PACK              = 10700134;

    #region Friends Shop Message
    //FriendsShop message popup
    public const int MESSAGE_FRIENDS_SHOP_GIFT_MESSAGE      = 70203001;
    /// <summary>
    /// The subject key, 70204001, is the gift message key, 70203001, plus 1000.
    /// </summary>
    public const int MESSAGE_FRIENDS_SHOP_GIFT_SUBJECT      = 70204001;
    #endregion

    /// <summary>
    /// The sender key fills the 31100005 gap in the post box run above.
    /// </summary>
    public const int MESSAGE_LIST_POP_TEXT_SENDER = 31100005;

    #region Loading Tip
    /// <summary>
    /// This is the only loading tip key here, although its name ends in 1.
    /// </summary>
    public const int LOADING_TIP_TEXT1 = 31700001;
    #endregion

    //Toast message. Card Set
    public const int TOAST_LOCK = 20403124;
    /// <summary>
    /// The card toast keys are contiguous from 20403124 to 20403128. The upgrade, equipped and
    /// class-lock toasts further down take 20403165, 20403166 and 20403176.
    /// </summary>
    public const int TOAST_UNLOCK = 20403125;
    public const int TOAST_EQUIP = 20403126;
    public const int TOAST_UNEQUIP = 20403127;
    public const int TOAST_FAVORITE = 20403128;

    //Card Book
    public const int BTN_CARD_BOOK_RECEIVE = 20404046;
    /// <summary>
    /// The card book buttons take 20404046 and 20404047, and the set, title and heart keys take
    /// 30600007 to 30600014. The album and theme headers below return to the inventory range at
    /// 30300019 and 30300020.
    /// </summary>
    public const int BTN_CARD_BOOK_LIST = 20404047;
    public const int CARD_BOOK_NORMAL_SET = 30600007;
    public const int CARD_BOOK_PRISM_SET = 30600008;
    public const int CARD_BOOK_SIGNATURE_SET = 30600009;
    public const int CARD_BOOK_TARGET_HEART = 30600010;
    public const int CARD_BOOK_TITLE_CHART = 30600011;
    public const int CARD_BOOK_TITLE_LIST = 30600012;
    public const int CARD_BOOK_TITLE_DETAIL = 30600013;
    public const int CARD_BOOK_HEART_DESC = 30600014;
    public const int INVENTORY_HEADER_ALBUM = 30300019;
    public const int INVENTORY_HEADER_THEME = 30300020;
    
    //CARD SET
    public const int INVENTORY_HEADER_SCORE = 30300021;
    /// <summary>
    /// The score and rave headers, 30300021 and 30300022, continue the inventory header run. The
    /// summary keys pick it up again at 30300023.
    /// </summary>
    public const int INVENTORY_HEADER_RAVE = 30300022;

    //CARD UPGRADE
    public const int TOAST_NON_UPGRADEABLE		= 20403165;
    //MY ROOM
    public const int MYROOM_ENTER_TEXT = 20403169;

    public const int TOAST_CLASS_LOCK = 20403176;
    /// <summary>
    /// This key, 20403166, is numerically below the class-lock toast above it at 20403176.
    /// </summary>
    public const int TOAST_EQUIPPED_CARD_NOT_EXIST = 20403166;

    //League
    public const int LEAGUE_REWARDINFO_TITLE = 20102052;
    /// <summary>
    /// The tab and class keys end in 0 at round values, 32010000 and 32000000, and sit beside the
    /// weekly league keys at 32020000.
    /// </summary>
    public const int LEAGUE_REWARDINFO_TAB0 = 32010000;
    public const int LEAGUE_REWARDINFO_CLASS0 = 32000000;

	//premium heart provision
	public const int EXCHANGE_LAW_BUTTON_TEXT		= 39990001;
	/// <summary>
	/// The button and link keys interleave. The exchange-law button 39990001 pairs with link
	/// 39990003, and the probability button 39990002 pairs with link 39990004, so each link key is
	/// its button key plus 2.
	/// </summary>
	public const int EXCHANGE_LAW_URL_ADDRESS		= 39990003;
	public const int PROVISION_PERCENTAGE_BUTTON_TEXT	= 39990002;
	public const int PROVISION_PERCENTAGE_URL_ADDRESS	= 39990004;
	public const int HAS_DIAMOND_DETAILS_TITLE		= 39990005;
	public const int HAS_COMPENSATION_DIAMOND		= 39990006;	//금일 0::00시 기준, [155]다이아 수령 이력이 있습니다.
	public const int HAS_FREE_DIAMOND			= 39990007;

	//Inventory Summary
	public const int INVENTORY_SUMMARY_VOCAL	= 30300023;
    /// <summary>
    /// The vocal, dance and rhythm summaries run contiguously from 30300023 to 30300025.
    /// </summary>
    public const int INVENTORY_SUMMARY_DANCE	= 30300024;
    public const int INVENTORY_SUMMARY_RHYTHM	= 30300025;

	// 박자 조정하기
	public const int START_ADJUSTMENT_NOTES_TIMING	= 39990010;
	public const int FINISH_ADJUSTMENT_NOTES_TIMING	= 39990011;

	// 수집 이벤트
	public const int COLLECT_EVENT_GENERAL_BOX_TEXT				= 20403300;	//[일반 상자]
    /// <summary>
    /// The collect event keys span 20403300 to 20403312, with 20403302 and 20403307 to 20403310
    /// unused in this class.
    /// </summary>
    public const int COLLECT_EVENT_PREMIUM_BOX_TEXT				= 20403301;	//[프리미엄 상자]
	public const int COLLECT_EVENT_HAVE_TITLE					= 20403303;	//_h [보유]
	public const int COLLECT_EVENT_PREMIUM_BOX_TOUCH_TEXT		= 20403304;	//Tap to open premium box contents.
	public const int COLLECT_EVENT_BOX_OPEN_TEXT				= 20403305;	//OPEN
	public const int COLLECT_EVENT_REMAINING_TIME_TEXT			= 20403306;	//[보유시간 남음]
	public const int COLLECT_EVENT_IMMEDIATELY_BOX_OPEN_TEXT	= 20403311;	//광고 끝난 후 바로 박스를 오픈합니다.
	public const int COLLECT_EVENT_SOLD_OUT_TITLE				= 20403312;	//소진 됨

	// 광고
	public const int AD_POPUP_LOADING_TEXT				= 20403218;

	// 곡 지목
	public const int APPOINT_MUSIC_TITLE			= 20403405;	//곡 지목
	/// <summary>
	/// The appoint-music keys run 20403405 to 20403411 without a gap.
	/// </summary>
	public const int APPOINT_MUSIC_THEME_TITLE		= 20403406;	//테마 지목
	public const int APPOINT_MUSIC_BUTTON_TEXT_1	= 20403407;	//적용 하시겠습니까?
	public const int APPOINT_MUSIC_BUTTON_TEXT_2	= 20403408;	//테마 지목 중지
	public const int APPOINT_MUSIC_BUTTON_TEXT_3	= 20403409;	//곡 지목 중지
	public const int APPOINT_MUSIC_NO_TEXT			= 20403410;	//리듬 포인트가 부족합니다.
	public const int APPOINT_MUSIC_NO_THEME_TEXT	= 20403411;	//이 테마의 곡을 수집해주세요.

	// 세일 이벤트
	public const int DISCOUNT_HEADPHONE_EVENT_TEXT					= 20403600;	//[헤드폰 할인 중]
	/// <summary>
	/// The three sale-event keys are contiguous, 20403600 to 20403602.
	/// </summary>
	public const int INTENSIFY_DISCOUNT_EVENT_TEXT					= 20403601;	//[\#강화 할인 중]
	public const int INTENSIFY_PROBABILITY_UP_EVENT_TEXT			= 20403602;	//[\#강화 확률 증가 중]

	// 대여 이벤트
	public const int LIMITED_TIEM_SELL_COUNT_TEXT				= 30410034;	//잔여 시간

	// 다이아
	public const int DIAMOND_TEXT								= 21000013;	//다이아

	//RadarChart
	public const int ARTIST_POWER_TITLE_TEXT				= 31500001;

	// 첫 닉네임 변경시 획득 보상
	public const int FIRST_CHANGE_NICKNAME_TEXT					= 20403907;	//첫 닉네임 변경 보상
	/// <summary>
	/// The first-nickname keys take 20403907 to 20403909. The mileage keys follow at 20403912 and
	/// 20403913, and the sequential-time keys at 20403915 to 20403917.
	/// </summary>
	public const int FIRST_CHANGE_NICKNAME_POPUP_TEXT_1			= 20403908;	//기념용으로 획득해 보세요!
	public const int FIRST_CHANGE_NICKNAME_POPUP_TEXT_2			= 20403909;	//첫 닉네임 변경시 자동 발송됩니다.

	//컨셉 미션
	public const int MILEAGE_WEEKLY_TEXT                        = 20403912;
    public const int MILEAGE_TOTAL_TEXT                         = 20403913;

	//연속 time 보상
	public const int SEQUENTIAL_REMAINING_TIME_TITLE			= 20403915;	//시간이 경과됨 메시지
	public const int SEQUENTIAL_REMAINING_MINUTE_TEXT			= 20403916;	//분
	public const int SEQUENTIAL_REMAINING_SECOND_TEXT			= 20403917;	//초

	// 로컬 노티피케이션
	public const int LOCAL_NOTICE_MISSION						= 20404100;	//수행 가능한 컨셉 미션이 있어요.
	/// <summary>
	/// The local notice keys are contiguous, 20404100 to 20404103.
	/// </summary>
	public const int LOCAL_NOTICE_ACHIEVEMENT					= 20404101;	//달성 가능한 도전과제가 있어요.
	public const int LOCAL_NOTICE_ATTENDANCE					= 20404102;	//받을 수 있는 출석 보상이 있어요.
	public const int LOCAL_NOTICE_ATTENDANCE_CONSECUTIVE		= 20404103;	//받을 수 있는 연속 달성 보상이 있어요.

	// 게이미피케이션
	public const int MY_STORE_FREE_RENEW						= 20404105;	//매일 5시에 갱신
	/// <summary>
	/// The my store keys take 20404105 to 20404108, then 20404110 and 20404111, then 20404138 to
	/// 20404140. No constant here uses 20404109.
	/// </summary>
	public const int MY_STORE_BUY_LIMITED						= 20404106;	//구매한도
	public const int MY_STORE_ALL_RENEW							= 20404107;	//마이스토어 갱신 서버양식
	public const int MY_STORE_LIMITED_TIME_END					= 20404108;	//종료
	public const int MY_STORE_LIMITED_TIME						= 20404110;	//판매
	public const int MY_STORE_HELP_MESSAGE						= 20404111;	//구매시 주의사항
	public const int MY_STORE_RANDOMBOX							= 20404138;
	public const int MY_STORE_RANDOMBOX_MESSAGE					= 20404139;
	public const int MY_STORE_EVENT_MESSAGE						= 20404140;	//특별 이벤트
	
	// 게임 종료창 텍스트
	public const int GOOGLE_FAMILY_POLICY_TEXT					= 20403253;	//보호자 정책 지속
	/// <summary>
	/// The family-policy keys, 20403253 to 20403256, are followed directly by the free draw keys,
	/// 20403257 to 20403261.
	/// </summary>
	public const int GOOGLE_FAMILY_POLICY_INPUT_TEXT			= 20403254;	//PIN.
	public const int GOOGLE_FAMILY_POLICY_ERROR_TEXT			= 20403255;	//PIN 번호 입력에 실패하였습니다.	//.다시입력
	public const int GOOGLE_FAMILY_POLICY_VERIFY_TEXT			= 20403256;	//PIN 번호 인증에 성공하였습니다.

	// 무료 뽑기 이벤트
	public const int FREE_GOTCHA_MESSAGE						= 20403257;	//무료! 프리미엄 뽑기 대상자예요.
	public const int FREE_GOTCHA_LIMITED						= 20403258;	//만료
	public const int FREE_GOTCHA_PUSH_NOTICE					= 20403259;	//푸시 알림 받기
	public const int FREE_GOTCHA_PUSH_TITLE						= 20403260;	//무료 프리미엄 뽑기
	public const int FREE_GOTCHA_PUSH_MESSAGE					= 20403261;	//남은 횟수 알림

	// 카드
	public const int CARD_BADGE									= 22100000;	//카드 badge
	/// <summary>
	/// The card keys run 22100000 to 22100006: badge and prism first, then the grades in the order
	/// C, B, A, S, R.
	/// </summary>
	public const int CARD_PRISM									= 22100001;	//카드 prism
	public const int CARD_C										= 22100002;	//카드 C 등급
	public const int CARD_B										= 22100003;	//카드 B 등급
	public const int CARD_A										= 22100004;	//카드 A 등급
	public const int CARD_S										= 22100005;	//카드 S 등급
	public const int CARD_R										= 22100006;	//카드 R 등급
	
	// 환불
	public const int PROVIDABLE_ITEM_BASE							= 10000;
    /// <summary>
    /// The refund keys reuse 30800001 to 30800004 from the ProfileController group, so
    /// POPUP_REFUND_TITLE equals PROFILE_TITLE_TEXT and both resolve to the same entry. Because
    /// both are const, using two such names as case labels in one switch is a compile error.
    /// PROVIDABLE_ITEM_BASE, just above at 10000, is the only five-digit value in the class.
    /// </summary>
    public const int POPUP_REFUND_TITLE                             = 30800001;//환불 받은 아이템: %s 건
    public const int POPUP_REFUND_MESSAGE                           = 30800002;//다음의 아이템들이 환불되었습니다.
    public const int POPUP_REFUND_NOCODE                            = 30800003;//환불 사유 없음
    public const int POPUP_REFUND_OK                                = 30800004;//확인
}
}
