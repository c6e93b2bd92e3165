/*
 * Runs the nickname-change flow. An input popup checks each edit and keeps the OK button enabled
 * only for acceptable names. On OK, the name is checked with the server before a confirm popup
 * shows the cost. Confirming either sends the change request or, when the player lacks both
 * diamonds and a changer, offers a move to the store. The captured isValid flag links the edit
 * listener to the OK check, and resultBuffer.isOk is the value passed to completeCallback when the
 * input popup finishes.
 */
namespace Quaretra
{
	using System;
	using Ext.String;


	public class ChangeNicknamePresenter : IPresenter
	{
		public class Param : IPresenter.Param
		{ 
			public string nickname;
		}

		protected override void OnOpen()
		{
			Param param = (Param)this.paramBuffer;
			InputPopup.Param option = new InputPopup.Param();
			option.title = LocaleControl.GetString(6040, LocaleType.Title);
			option.messages = new string[]{
				LocaleControl.GetString(6040, LocaleType.Message),
				Quaretra.UserControl.IsFirstChangeNickname ? LocaleControl.GetString(20403908) : string.Empty,
				Quaretra.UserControl.IsFirstChangeNickname ? LocaleControl.GetString(20403909) : string.Empty,
			};
			option.btnOkText = LocaleControl.GetString(6040, LocaleType.Button, 0);
			option.btnCancelText = LocaleControl.GetString(6040, LocaleType.Button, 1);
			option.isAutoDisableIfEmpty = true;
			int minLength = LoginControl.NicknameMinLength;
			int maxLength = LoginControl.NicknameMaxLength;
			option.defaultInputValues = new InputPopup.DefaultInput[]{
				new InputPopup.DefaultInput(){characterLimit=maxLength, text=string.Empty, placeHolder=param.nickname}
			};
			// Shared by the update and OK-check listeners. It is reset to false at the start of
			// every edit, so a name accepted earlier cannot stay accepted after it changes.
			bool isValid = false;
			
			option.updateListeners = new Action<InputPopup, string>[]{
				(popup, str) =>
				{
					isValid = false;
					// The length check comes before the space check, so a too-short name
					// containing a space shows the length message rather than the space message.
					if(string.IsNullOrEmpty(str)) { 
						popup.MessageString = string.Format("<color=#ADB5BDFF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message));
					}
					else if(!StringExtension.IsValidLength(str, minLength, maxLength)) popup.MessageString = string.Format("<color=#E03131FF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message, 1));
					else if(str.Contains(" ")) popup.MessageString = string.Format("<color=#E03131FF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message, 2));
					else {
						popup.MessageString = string.Format("<color=#ADB5BDFF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message));
						isValid = false == string.IsNullOrEmpty(str);
						// Filtering runs only after the checks pass, so the length and space rules
						// are applied to the unfiltered text.
						popup.InputString = InputControl.Filtering(str);
					}
					popup.BtnOkEnable = isValid;
				}
			};
			option.endEditListeners = new Action<InputPopup, string>[]{
				(pop, str) => {
					pop.InputString = InputControl.Filtering(str);
				}
			};
			// When the name passes, the server check starts and false is returned. Otherwise true
			// is returned without contacting the server.
			option.validCheckListener = pop =>
			{ 
				if(isValid) { 
					RequestValidNickname(pop);
					return false;
				}
				return true;
			};

			Popup.Open("Popup_Change_Nickname", option,  (popup, btn) => 
			{
				this.completeCallback.Invoke(this.resultBuffer);
			});
		}

		private void RequestValidNickname(InputPopup popup)
		{
			// The popup is hidden rather than closed, so its InputString is still there for the
			// confirm step and the error paths can Show it again.
			popup.Hide();
			LoadingIndicator.Active(LoadingIndicator.TYPE.ValidNickname);
			UserControl.ValidNickname(popup.InputString, responseCode => 
			{
				LoadingIndicator.Complete();
				switch (responseCode)
				{
					case ResponseCode.OK:
						OpenConfirmPopup(popup, popup.InputString, isSucceed => 
						{ 
							if(isSucceed) { 
								popup.Ok();
							}
							else
							{
								popup.Show();
								popup.InputString = string.Empty;
								popup.MessageString = string.Format("<color=#ADB5BDFF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message));
							}
						});
						break;


					// Both error branches clear the popup's result and show it again with empty
					// input and the neutral message, so the player can type a new name.
					case ResponseCode.NOT_ENOUGH_DIAMOND:
						ViewControl.OpenNotice1BtnPopup(13, () => 
						{
							popup.GetResult().Clear();
							popup.Show();
							popup.InputString = string.Empty;
							popup.MessageString = string.Format("<color=#ADB5BDFF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message));
						});
						break;

					case ResponseCode.DUPLICATE_NICKNAME:
					case ResponseCode.NICKNAME_CHANGE_DUPLICATED_NICKNAME:
						ViewControl.OpenNotice1BtnPopup(14, () => 
						{
							popup.GetResult().Clear();
							popup.Show();
							popup.InputString = string.Empty;
							popup.MessageString = string.Format("<color=#ADB5BDFF>{0}</color>", LocaleControl.GetString(6040, LocaleType.Message));
						});
						break;

					default:
						// For any other code the input popup is not shown again here.
						ApiExceptControl.Except(customCallback: null);
						break;
				}
			});
		}

		private void RequsetChangeNickname(string name, Action<bool> callback)
		{
			LoadingIndicator.Active(LoadingIndicator.TYPE.RequestChangeNickname);
			UserControl.ChangeNickname(name, responseCode => 
			{
				LoadingIndicator.Complete();
				switch (responseCode)
				{
					case ResponseCode.OK:
						// This flag is the value handed to completeCallback when the input popup
						// ends.
						this.resultBuffer.isOk = true;
						if (null != callback) callback(true);
						break;

					case ResponseCode.NOT_ENOUGH_DIAMOND:
						// On a failed change the notice appears first, and callback(false) runs
						// only after it is dismissed. That reopens the input popup through the
						// confirm callback.
						ViewControl.OpenNotice1BtnPopup(13, () =>
						{
							if (null != callback) callback(false);
						});
						break;

					case ResponseCode.DUPLICATE_NICKNAME:
					case ResponseCode.NICKNAME_CHANGE_DUPLICATED_NICKNAME:
						ViewControl.OpenNotice1BtnPopup(14, () =>
						{
							if (null != callback) callback(false);
						});		
						break;

					default:
						ApiExceptControl.Except(customCallback: null);
						break;
				}
			});
		}

		private void OpenConfirmPopup(InputPopup inputPopup, string name, Action<bool> callback)
		{
			// The price is zero when the player holds at least one changer, and otherwise the
			// diamond cost. For example, with NicknameChanger 2 it is 0, and with 0 it is
			// NicknameChangeDiamondCost.
			int price = Quaretra.UserControl.NicknameChanger <= 0 ? Quaretra.UserControl.NicknameChangeDiamondCost : 0;
			MessagePopup.Param option = new MessagePopup.Param();
			option.title = LocaleControl.GetString(6041, LocaleType.Title);
			option.messages = new string[]{ 
				LocaleControl.GetString(6041, LocaleType.Message),
				name,
				Quaretra.UserControl.IsFirstChangeNickname ? "0" : StringExtension.ToCommaSeparatedStringI(price, 3),
			};
			option.btnOkText = LocaleControl.GetString(6041, LocaleType.Button, 0);
			option.btnCancelText = LocaleControl.GetString(6041, LocaleType.Button, 1);

			Popup.Open("Popup_Change_Nickname_Confirm", option, (popup, btn) => 
			{ 
				if(btn.isOk) {
					// For example, with a cost of 100, 80 diamonds, no changer and not the first
					// change, all three tests fail and the shortage popup opens instead.
					if (0 < Quaretra.UserControl.NicknameChanger || Quaretra.UserControl.NicknameChangeDiamondCost <= Quaretra.UserControl.Diamond || Quaretra.UserControl.IsFirstChangeNickname)
					{
						RequsetChangeNickname(name, callback);
					}
					else
					{
						ViewControl.OpenShortageDiamondPopup(isOk =>
						{
							if (isOk)
							{
								// isOk is set to false before the input popup closes, so the
								// completeCallback result does not report a change when the player
								// leaves for the store.
								this.resultBuffer.isOk = false;
								inputPopup.Close();
								LoadingIndicator.Active(LoadingIndicator.TYPE.MoveStoreScene);
								StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
								SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
							}
							// Runs only when the player stays, so the caller gets false and the
							// closed input popup is not touched after moving to the store.
							else if (null != callback) callback(false);
						});
					}
				}
				else if (null != callback) callback(false);
			});
		}
	}
}
