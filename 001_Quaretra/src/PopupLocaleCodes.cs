/*
 * Holds integer popup codes as const fields of a static class, so they can serve as switch case
 * labels and are inlined into referencing code at compile time, meaning a changed value takes
 * effect only after that code is rebuilt. Block comments group the codes by range: base popups
 * below 100, tutorial in the 100s, music in the 200s, result in the 300s, cloud at 500, shortages
 * at 1000, unlock at 2000 and cards at 5000, then 4500s, 5500s and a long run from 6000 to 6210.
 * Source order does not follow numeric order, so a new code has to be checked against the whole
 * class to keep every value distinct.
 */
namespace Quaretra {
    public static class PopupLocaleCodes {
        /// <summary>
        /// Zero is a real code here, so a caller cannot use 0 to mean no popup without clashing
        /// with DATA_WARNING_POPUP.
        /// </summary>
        public const int DATA_WARNING_POPUP = 0;
        /// <summary>
        /// LANGUAGE_POPUP (8) and SELECT_LANGUAGE_POPUP (6084) further down are separate codes, and
        /// a caller gets only the one it names.
        /// </summary>
        public const int LANGUAGE_POPUP = 8;

        /// <summary>
        /// The base block resumes at 10 after 8, leaving 1 to 7 and 9 unassigned; 24 is also
        /// skipped before NOT_ENOUGH_DISK_SIZE_POPUP.
        /// </summary>
        public const int PLATFORM_CHANNEL_POPUP = 10;
        public const int INPUT_NICKNAME_POPUP = 11;
        public const int INPUT_NICKNAME_CONFIRM_POPUP = 12;
        public const int NICKNAME_DUPLICATE_POPUP = 13;
        public const int NICKNAME_BAD_POPUP = 14;
        public const int NICKNAME_CREATE_FAIL_POPUP = 15;
        public const int NICKNAME_EXCEPTION_POPUP = 16;
        public const int CLIENT_UPDATED_POPUP = 17;
        public const int ASSET_UPDATED_POPUP = 18;
        public const int DOWNLOAD_FAILED_POPUP = 19;
        /// <summary>
        /// These codes (20 to 22) are distinct from HTTP_TIMEOUT_POPUP (6019) and
        /// NETWORK_ERROR_POPUP (6020) below, so error handling has to pick the intended one.
        /// </summary>
        public const int HTTP_ERROR_POPUP = 20;
        public const int NETWORK_FAILED_POPUP = 21;
        public const int NETWORK_NOT_CONNECTED_POPUP = 22;
        public const int EXIT_POPUP = 23;
        public const int NOT_ENOUGH_DISK_SIZE_POPUP = 25;

        /* TUTORIAL */
        public const int TUTORIAL_SELECT_PROFILE_POPUP = 100;
        /// <summary>
        /// Tutorial codes run from 100 to 102 without gaps, and TUTORIAL_SKIP_POPUP is kept apart
        /// at 6023.
        /// </summary>
        public const int TUTORIAL_SELECT_NATION_POPUP = 101;
        public const int TUTORIAL_NAMECARD_POPUP = 102;

        /* MUSIC */
        public const int MUSIC_INSTALL_WARNING_POPUP = 200;
        /// <summary>
        /// Music install codes are 200 to 202, while the music unlock and play-period errors are in
        /// the 6000s.
        /// </summary>
        public const int MUSIC_INSTALL_POPUP = 201;
        public const int MUSIC_INSTALL_FAIL_POPUP = 202;

        /* RESULT */
        public const int RESULT_BEST_CARD_POPUP = 300;
        public const int RESULT_RECORD_POPUP = 301;

        /* CLOUD */
        public const int AUTH_PROVIDER_FAIL_POPUP = 500;

        /// <summary>
        /// Shortage codes 1000 to 1003, one for each resource named, have no header comment but
        /// occupy their own thousand.
        /// </summary>
        public const int SHORTAGE_HEADPHONE_POPUP = 1000;
        public const int SHORTAGE_DIAMOND_POPUP = 1001;
        public const int SHORTAGE_RUBY_POPUP = 1002;
        public const int SHORTAGE_RHYTHM_POINT_POPUP = 1003;

        /* UNLOCK */
        public const int UNLOCK_POPUP = 2000;
        public const int UNLOCK_CONSUME_DIAMOND_POPUP = 2001;

        /* CARD */
        public const int CARD_DETAIL_POPUP = 5000;
        /// <summary>
        /// Card codes run without gaps from 5000 to 5012, and 5013 is the next value not taken in
        /// this class.
        /// </summary>
        public const int CARD_EQUIP_POPUP = 5001;
        public const int CARD_SELL_POPUP = 5002;
        public const int CARD_THEME_GUIDE_POPUP = 5003;
        public const int INVENTORY_EXPAND_POPUP = 5004;
        /// <summary>
        /// The game-start and card-pack inventory expand codes are not here but at 6049 and 6050.
        /// </summary>
        public const int INVENTORY_EXPAND_MAX_POPUP = 5005;
        public const int INVENTORY_FULL_POPUP = 5006;
        public const int NOT_EXIST_CARD_POPUP = 5007;
        public const int ALREADY_EQUIPPED_CARD_POPUP = 5008;
        public const int NOT_MAX_LEVEL_CARD_POPUP = 5009;
        public const int NOT_EQUAL_CARD_POPUP = 5010;
        public const int LOCKED_CARD_POPUP = 5011;
        public const int ARLEADY_REWARD_ACHIEVEMENT_POPUP = 5012;

        /// <summary>
        /// The 4500 codes are declared after the 5000 run even though they are lower, so the order
        /// in the source carries no meaning.
        /// </summary>
        public const int REWARD_POPUP = 4500;
        public const int NICKNAME_CHANGER_POPUP = 4501;
        public const int USER_LEVELUP_POPUP = 4502;
        public const int USER_ADVANCEMENT_POPUP = 4503;

        /// <summary>
        /// 5500 stands alone and 5600 to 5603 follow it, and neither overlaps the card run that
        /// ends at 5012.
        /// </summary>
        public const int SCHEDULE_POPUP = 5500;
        public const int CARD_UPGRADE_POPUP = 5600;
        public const int CARD_LEVELUP_POPUP = 5601;
        public const int ACHIEVEMENT_POPUP = 5602;
        public const int STATISTICS_POPUP = 5603;
        /// <summary>
        /// 6023 and 6024 continue the 6000 to 6022 run declared lower down, and 6025 to 6044 follow
        /// without gaps.
        /// </summary>
        public const int TUTORIAL_SKIP_POPUP = 6023;
        public const int TERMS_POLICY_POPUP = 6024;

        public const int STORE_BUY_CONFIRM_POPUP = 6025;
        public const int ATTENDANCE_POPUP = 6026;
        public const int ATTENDANCE_CHANGE_MONTH_POPUP = 6027;
        public const int ATTENDANCE_CHANGE_DAY_POPUP = 6028;
        public const int ATTENDANCE_REWARD_POPUP = 6029;
        public const int ATTENDANCE_REWARD_CONFIRM_POPUP = 6030;
        public const int ATTENDANCE_REWARD_ALREADY_RECEIVE_POPUP = 6031;
        public const int ATTENDANCE_ERROR_POPUP = 6032;
        public const int PROFILE_INFO_ERROR_POPUP = 6033;
        public const int PROFILE_BUY_CONFIRM_POPUP = 6034;
        public const int PROFILE_BUY_ALREADY_POPUP = 6035;
        public const int PROFILE_BUY_UNAVALIABLE_POPUP = 6036;
        public const int PROFILE_EQUIP_POPUP = 6037;
        public const int PROFILE_CONDITION_CHANGE_POPUP = 6038;
        public const int PROFILE_CONDITION_CHANGE_ERROR_POPUP = 6039;
        public const int PROFILE_NICKNAME_CHANGE_POPUP = 6040;
        public const int PROFILE_NICKNAME_CHANGE_CONFIRM_POPUP = 6041;
        public const int MUSIC_UNLOCK_ALREADY_ERROR_POPUP = 6042;
        public const int MUSIC_UNLOCK_NOT_EXIST_ERROR_POPUP = 6043;
        public const int PASS_TICKET_USE_POPUP = 6044;

        /// <summary>
        /// 6045 to 6047 come first, then 6049 and 6050; the 6048 gap is filled by
        /// NAME_EVENT_RESTART_POPUP further down.
        /// </summary>
        public const int PROFILE_NOT_BUY_POPUP = 6045;
        public const int CONDITION_STORE_POPUP = 6046;
        public const int STORE_PRODUCT_DETAIL_POPUP = 6047;
        public const int INVENTORY_EXPAND_GAME_START_POPUP = 6049;
        public const int INVENTORY_EXPAND_BUY_CARD_PACK_POPUP = 6050;
        /// <summary>
        /// The 6000 to 6022 run starts here, below codes that extend it, so reading top to bottom
        /// does not show the whole sequence.
        /// </summary>
        public const int PURCHASE_SUCCESS_POPUP = 6000;
        public const int PURCHASE_UPDATE_PRODUCT_POPUP = 6001;
        public const int PURCHASE_FAILED_POPUP = 6002;
        public const int IAP_PURCHASE_CANCEL_POPUP = 6003;
        public const int IAP_ALREADY_RECEIVED_POPUP = 6004;
        public const int IAP_EXCEED_NUMBER_OF_PURCHASES_POPUP = 6005;
        public const int IAP_NETWORK_EXCEPT_POPUP = 6006;
        public const int IAP_INVALID_PURCHASE_POPUP = 6007;
        public const int IAP_UNAVAILIABLE_MARKET_POPUP = 6008;
        public const int IAP_MARKET_EXCEPT_POPUP = 6009;
        public const int IAP_APPLE_BAD_JSON_POPUP = 6010;
        public const int IAP_APPLE_BAD_DATA_POPUP = 6011;
        public const int IAP_APPLE_INVALID_RECEIPT_POPUP = 6012;
        public const int IAP_APPLE_INVALID_SHARED_SECRET_KEY_POPUP = 6013;
        public const int IAP_APPLE_INVALID_RECEIVE_SERVER_POPUP = 6014;
        public const int IAP_APPLE_SUBSCRIPTION_POPUP = 6015;
        public const int IAP_GOOGLE_V3_ALREADY_OWNED_POPUP = 6016;      // 이미 소유중 이므로 구입할 수 없습니다.
        public const int IAP_NOT_IMPLEMENTED_POPUP = 6017;
        public const int IAP_API_NOT_IMPLEMENTED_POPUP = 6018;
        public const int HTTP_TIMEOUT_POPUP = 6019;
        public const int NETWORK_ERROR_POPUP = 6020;
        public const int DUPLICATE_LOGIN_POPUP = 6021;
        public const int NOT_ENOUGH_BUY_COUNT_POPUP = 6022;
        public const int NAME_EVENT_RESTART_POPUP = 6048;
        /// <summary>
        /// 6051 to 6086 follow without gaps, through the Android permission codes.
        /// </summary>
        public const int CARD_GET_POPUP = 6051;
        public const int PURCHASE_COMPLETE_POPUP = 6052;
        public const int ADD_SCHEDULE_POPUP = 6053;
        public const int USER_ADVANCEMENT_IMMEDIATELY_POPUP = 6054;
        public const int TERMS_AND_POLICY_ERROR_POPUP = 6055;
        public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_POPUP = 6056;
        public const int FAILED_AND_CANCEL_CONNECT_PLATFORM_POPUP = 6057;
        public const int NOT_EXISTS_SCHEDULE_POPUP = 6058;
        public const int MESSAGE_EXPIRED_POPUP = 6059;
        /// <summary>
        /// League weekly codes are spread out: 6060 to 6063, 6065, 6066, 6073, 6074 and 6083, with
        /// 6064 taken by SERVER_MAINTENANCE_POPUP.
        /// </summary>
        public const int LEAGUE_WEEKLY_RANKING_POPUP = 6060;
        public const int LEAGUE_WEEKLY_RESULT_POPUP = 6061;
        public const int LEAGUE_WEEKLY_REWARD_POPUP = 6062;
        public const int LEAGUE_WEEKLY_REVERSAL_POPUP = 6063;
        public const int SERVER_MAINTENANCE_POPUP = 6064;
        public const int LEAGUE_WEEKLY_REWARD_NOT_PERIOD_POPUP = 6065;
        public const int LEAGUE_WEEKLY_REWARD_ALREADY_RECEIVE_POPUP = 6066;
        public const int CHEAT_SWITCH_ACCOUNT_POPUP = 6067;
        public const int USER_NOT_FOUND_POPUP = 6068;
        public const int PLAY_MUSIC_RETRY_CONFIRM_POPUP = 6069;
        public const int MEMBERSHIP_PURCHASE_DONE_POPUP = 6070;
        public const int MEMBERSHIP_REWARD_GET_POPUP = 6071;
        public const int MEMBERSHIP_REWARD_INFO_POPUP = 6072;
        public const int LEAGUE_WEEKLY_RESPONSE_FAIL_POPUP = 6073;
        public const int LEAGUE_WEEKLY_RENEWAL_POPUP = 6074;
        /// <summary>
        /// The ad codes form one block from 6075 to 6080.
        /// </summary>
        public const int AD_MISSION_OPEN_COMPLETE_POPUP = 6075;
        public const int AD_ERROR_POPUP = 6076;
        public const int AD_NOT_AVAILABLE_POPUP = 6077;
        public const int AD_WRONG_REQEUST_POPUP = 6078;
        public const int AD_POPUP = 6079;
        public const int AD_LOAD_NOT_YET_POPUP = 6080;
        public const int HELP_USER_CODE_POPUP = 6081;
        public const int CARD_UPGRADE_GUIDE_POPUP = 6082;
        public const int LEAGUE_WEEKLY_POPUP = 6083;
        public const int SELECT_LANGUAGE_POPUP = 6084;
        public const int ANDROID_PERMISSION_WRITE_EXTERNAL_STORAGE_POPUP = 6085;
        public const int ANDROID_PERMISSION_READ_PHONE_STATE_POPUP = 6086;

        
        /* 오픈 이벤트 팝업 페이지 */
        public const int COLLECT_EVENT_POPUP = 6087;
        
        /* 이벤트 참여의 경우에 해당 이벤트가 종료된 경우 */
        public const int COLLECT_EVENT_TIME_OEVR_POPUP = 6091;
        /// <summary>
        /// Collect-event codes span 6087 to 6096 but are declared out of order, and no constant in
        /// this class has the value 6093.
        /// </summary>
        public const int COLLECT_EVENT_COOL_TIME_POPUP = 6092;
        
        /* 오픈 박스를 눌렀을 경우 */
        public const int COLLECT_EVENT_OPEN_BOX_POPUP = 6088;
        
        /* 이벤트 참여 최대 횟수 */
        public const int COLLECT_EVENT_TODAY_MAX_OPEN_POPUP = 6090;

        /* 재료 부족 상태에서 이벤트 참여 기회가 있을 때 */
        public const int COLLECT_EVENT_SHORTAG_ITEM_POPUP = 6089;
        /* 재료가 부족하거나, 이벤트가 기간 외 일 때, 서버로 부터 정보 요처이 왔을때, 에러코드가 포함된 경우 */
        public const int COLLECT_EVENT_SHORTAGE_ITEM_SERVER_ERROR_POPUP = 6094;

        /* 기타 HTTP 에러코드가 잡히지 않았을 때 */
        public const int COLLECT_EVENT_RESPONSE_ERROR_POPUP = 6095;
        
        /* 참여를 하였으나 아직 열어보지 않았을 때 */
        public const int COLLECT_EVENT_BOX_DETAIL_POPUP = 6096;

        /// <summary>
        /// 6098 to 6100 are declared before 6097, which comes just below together with the delete
        /// codes 6101 and 6102.
        /// </summary>
        public const int RESOURCE_DOWNLOAD_SIZE_NOTICE = 6098;
        public const int APPOINT_MUSIC_POPUP = 6099;
        public const int EVENT_NOT_MATCH_PARAMETER_POPUP = 6100;
        
        public const int RESOURCE_DOWNLOAD_SIZE_NOTICE_FIXED = 6097;
        public const int RESOURCE_DELETE_POPUP = 6101;
        public const int RESOURCE_DELETE_COMPLETE_POPUP = 6102;
        
        //Local Notice mission achievment 
        public const int ACHIEVENMENT_PERIOD_END_POPUP = 6108;

        
        // 추가 리소스 다운로드 
        public const int RESOURCE_DOWNLOAD_COMPLETE_POPUP = 6103;
        
        // 다운로드 여부 확인 팝업 
        public const int RESOURCE_DOWNLOAD_POPUP = 6104;
        
        // 다운로드 중 안내 
        public const int RESOURCE_DOWNLOADING_POPUP = 6105;
        
        // 다운로드 완료 팝업 
        public const int RESOURCE_DOWNLOADING_COMPLETE_POPUP = 6106;
        
        // 다운로드 실패 팝업 
        public const int RESOURCE_DOWNLOADING_FAILED_POPUP = 6107;
        
        // 풀 다운용량 부족 팝업 
        public const int RESOURCE_DOWNLOAD_NOT_ENOUGH_DISK = 6109;
        
        // 네트워크 불량 팝업 
        public const int RESOURCE_DOWNLOAD_NETWORK_ERROR = 6110;

        /// <summary>
        /// 6111 to 6114 follow the download codes that end at 6110; among those,
        /// ACHIEVENMENT_PERIOD_END_POPUP (6108) is declared above 6103 to 6107.
        /// </summary>
        public const int COMEBACK_ATTENDANCE_POPUP = 6111;
        public const int COMEBACK_USER_STORE_POPUP = 6112;
        public const int CLIENT_BYPASS_CHECKED = 6113;
        public const int CLIENT_SECURITY_EXCEPTION = 6114;
        
        // 플랫폼 로그인 실패 안내
        public const int PLATFORM_SIGN_IN_FAIL_POPUP = 6115;

        /// <summary>
        /// 6116 to 6121 follow the sign-in failure code 6115, and the next value jumps to 6201,
        /// leaving 6122 to 6200 unassigned.
        /// </summary>
        public const int AUTO_SIGN_IN_USER_CANCEL_POPUP = 6116;
        public const int MILEAGE_POPUP = 6117;
        public const int SEQUENTIAL_LOGIN_WAIT_POPUP = 6118;
        public const int SEQUENTIAL_LOGIN_NOT_WAIT_POPUP = 6119;
        public const int MUSIC_PLAY_NOT_PERIOD_POPUP = 6120;
        public const int FILECHECK_ASSETDATA_ERROR_POPUP = 6121;
        public const int ANDROID_PERMISSION_DONTASKAGAIN_POPUP = 6201;

        /*
         *  6202 ~ 6210 : 내 상점
         */
        public const int MY_STORE_PAGE_TITLE = 6202;    // 나의 상점
        public const int MY_STORE_HELP = 6203;    // 도움말
        public const int MY_STORE_PAY_FAILED = 6204;    // 전자결재 실패유무
        public const int MY_STORE_PAY_HELP = 6205;    // 전자결재 가이드
        public const int MY_STORE_PRODUCT_BUY_TRY = 6206;    // 스벌 재화 환전 재확인
        public const int MY_STORE_PRODUCT_BUY_FAILED = 6207;    // 스벌재활 구매실패
        public const int MY_STORE_PRODUCT_DETAIL = 6208;    // 상세정보팝업
        /// <summary>
        /// These two have no trailing comment and complete the 6202 to 6210 range given in the
        /// header.
        /// </summary>
        public const int MY_STORE_EVENT_END = 6209;
        public const int MY_STORE_RENEW_NOTICE = 6210;
    }
}
