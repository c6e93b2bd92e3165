namespace Quaretra
{
	/// <summary>
	/// Locale-table codes of the terms and tutorial popups, the same codes PopupLocaleCodes holds.
	/// </summary>
	public enum LocaleName
	{
		POPUP_TERMS_AND_POLICY_TITLE_TEXT = PopupLocaleCodes.TERMS_POLICY_POPUP,
		POPUP_TERMS_POLICY_LOAD_FAIL_TEXT = PopupLocaleCodes.TERMS_AND_POLICY_ERROR_POPUP,
		POPUP_TERMS_AND_PROFILE_TITLE_TEXT = PopupLocaleCodes.TUTORIAL_SELECT_PROFILE_POPUP,
		POPUP_TERMS_AND_NATION_TITLE_TEXT = PopupLocaleCodes.TUTORIAL_SELECT_NATION_POPUP,
		POPUP_TERMS_AND_NAMECARD_TITLE_TEXT = PopupLocaleCodes.TUTORIAL_NAMECARD_POPUP,
		POPUP_TUTORIAL_SKIP_TEXT = PopupLocaleCodes.TUTORIAL_SKIP_POPUP,
	}
}
