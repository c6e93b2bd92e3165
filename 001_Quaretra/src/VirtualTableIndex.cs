namespace Quaretra
{
	/// <summary>
	/// Ids cast to int by the presenters: locale-table codes (GetString, OpenNotice1BtnPopup) and
	/// LoadingIndicator codes. Where the same text or code already has a constant, the value is
	/// taken from it (PopupLocaleCodes, the language-name keys of the settings screen); the others
	/// take free numbers in the matching series.
	/// </summary>
	public enum VirtualTableIndex
	{
		// Locale-table codes.
		Ingame_Resource_Download = PopupLocaleCodes.RESOURCE_DOWNLOAD_POPUP,
		Ingame_Popup_Capacity_Notice = PopupLocaleCodes.RESOURCE_DOWNLOAD_NOT_ENOUGH_DISK,
		Downloading_Popup = PopupLocaleCodes.RESOURCE_DOWNLOADING_POPUP,
		Download_Failed_Popup = PopupLocaleCodes.RESOURCE_DOWNLOADING_FAILED_POPUP,
		Mission_Popup = PopupLocaleCodes.SCHEDULE_POPUP,
		Mission_Expired_Popup = PopupLocaleCodes.NOT_EXISTS_SCHEDULE_POPUP,
		Buy_Mission_Complete_Popup = 6122,
		Buy_Mission_Complete_Popup_AD = PopupLocaleCodes.AD_MISSION_OPEN_COMPLETE_POPUP,
		// The server codes -9007 and -9006 show 6077 and 6078 on the other ad rewards.
		Event_Reward_Compolete_Popup = PopupLocaleCodes.AD_NOT_AVAILABLE_POPUP,
		Event_Reward_Zero_Popup = PopupLocaleCodes.AD_WRONG_REQEUST_POPUP,
		Ad_Not_Sufficient_Info_Popup = PopupLocaleCodes.AD_LOAD_NOT_YET_POPUP,
		Show_Ad_For_Diamond = 20403207,
		Sequential_Login = PopupLocaleCodes.SEQUENTIAL_LOGIN_WAIT_POPUP,
		Sequential_Login_Wait_Message = 20403918,
		Statistics = PopupLocaleCodes.STATISTICS_POPUP,
		Select_Language = PopupLocaleCodes.SELECT_LANGUAGE_POPUP,
		// Language names, the keys GameSettingPresenter shows for the current language.
		Language_Korean = LocaleCodes.GAME_SETTING_KOREAN_TEXT,
		Language_English = LocaleCodes.GAME_SETTING_ENGLISH_TEXT,
		Language_Spanish = LocaleCodes.GAME_SETTING_SPANISH_TEXT,
		Language_Portuguese = LocaleCodes.GAME_SETTING_PORTUGUESE_TEXT,
		Language_Arabic = LocaleCodes.GAME_SETTING_ARABIC_TEXT,
		Language_Turkish = LocaleCodes.GAME_SETTING_TURKISH_TEXT,
		Language_Indonesian = LocaleCodes.GAME_SETTING_INDONESIAN_TEXT,

		// LoadingIndicator codes: requests, preloads and scene changes, in the series of the
		// literal codes around them.
		Receiving_Reward = 64,
		Buy_Mission = 67,
		Change_Language = 68,
		Get_Statistics = 69,
		StatisticsPopupPreLoading = 1028,
		Makein_Store = 2027,
		PreLoading = 2028,
	}
}
