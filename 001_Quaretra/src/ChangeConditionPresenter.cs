/*
 * Lets the user edit their condition message in a single-field input popup and sends it with
 * UserControl.ChangeConditionMessage. The popup confirms itself on success and shows again with an
 * empty field after codes -5113 or -5001.
 */
namespace Quaretra
{
	public class ChangeConditionPresenter : IPresenter
	{
		#region Param
		public new class Param : IPresenter.Param {
			public string message;
		}
		#endregion

		public ChangeConditionPresenter()
		{
		}

		// MARK: - IPresenter
		protected override void OnOpen()
		{
			InputPopup.Param param = new InputPopup.Param
			{
				title = LocaleControl.GetString(6038, LocaleType.Title, 0),
				message = LocaleControl.GetString(6038, LocaleType.Message, 0),
				btnOkText = LocaleControl.GetString(6038, LocaleType.Button, 0),
				btnCancelText = LocaleControl.GetString(6038, LocaleType.Button, 1),	// 닫기
				isAutoDisableIfEmpty = false,
			};

			// The single input is capped at UserControl.ConditionMessageMaxLength characters and
			// starts empty.
			int inputCharacterLimit = UserControl.ConditionMessageMaxLength;
			param.defaultInputValues = new InputPopup.DefaultInput[]{
				new InputPopup.DefaultInput{characterLimit = inputCharacterLimit, text = string.Empty, placeHolder = string.Empty},
			};

			// When editing ends, the typed text is replaced by its InputControl.Filtering result.
			param.endEditListeners = new System.Action<InputPopup, string>[]{
				(pop, str) => pop.InputString = InputControl.Filtering(str)
			};
			
			// The check hides the popup, starts the request and returns false. The popup is
			// confirmed only through pop.Ok() in the response handler.
			param.validCheckListener = (pop) => {
				ChangeConditionMessage(pop);
				return false;
			};

			Popup.Open("Popup_Change_Condition", param, (pop, btn) => Close(btn.isOk));
		}


		private void ChangeConditionMessage(InputPopup pop)
		{
			pop.Hide();
			LoadingIndicator.Active(25);
			UserControl.ChangeConditionMessage(pop.InputString, responseCode => {
				LoadingIndicator.Complete();
				switch (responseCode) {

				case 1000:
					pop.Ok();
					break;
				// -5113 and -5001 show notice 6039, then clear the popup's result, show the popup
				// again and empty the input.
				case -5113:
				case -5001:
					ViewControl.OpenNotice1BtnPopup(6039, () => {
						pop.GetResult().Clear();
						pop.Show();
						pop.InputString = string.Empty;
					});
					break;
				default:
					ApiExceptControl.Except(0);
					break;
				}
			});
		}


	}
}
