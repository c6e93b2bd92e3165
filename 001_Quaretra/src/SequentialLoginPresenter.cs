/*
 * Holds the player during a sequential-login wait. A wait of at least
 * LoginControl.SequentialLoginPopupSkipTime opens a countdown popup, while a shorter one only
 * shows a loading indicator for WaitSeconds. Both paths report isOk through completeCallback.
 * SystemControl.ForcedRestart is set when the popup opens and cleared by OnWaitEnd when the
 * countdown ends.
 */
using Ext.String;

namespace Quaretra
{
	public class SequentialLoginPresenter : IPresenter
	{
		private bool IsSequentialLoginWait
		{
			get {
				return
					LoginControl.SequentialLoginData != null &&
					LoginControl.SequentialLoginData.WaitSeconds >= LoginControl.SequentialLoginPopupSkipTime
					? true : false;
			}
		}

		protected override void OnOpen()
		{
			if (IsSequentialLoginWait)
			{
				OpenWaitingPopup();
			}
			else
			{
				OnlyWaitingIndicator();
			}
		}

		private void OpenWaitingPopup()
		{
			SequentialLoginPopup.Param param = new SequentialLoginPopup.Param();
			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Sequential_Login, LocaleType.Title );
			param.message = LocaleControl.GetString( (int)VirtualTableIndex.Sequential_Login, LocaleType.Message );
			param.backBtnLock = true;

			param.waitTitleText = LocaleControl.GetString((int)VirtualTableIndex.Sequential_Login_Wait_Message);
			param.dotChangeTime = 0.33f;
			// Ten frames at 0.33 s each, so the growing-then-shrinking dots repeat about every 3.3
			// s.
			param.dotText = new string[] { ".", "...", ".....", ".......", ".........", "...........", ".........", ".......", ".....", "..." };

			param.timeFunc = () => TimeControl.CurrentTime;
			// The end time is fixed at setup as the current time plus WaitMilliseconds.
			param.endTime = TimeControl.CurrentTime.AddMilliseconds(LoginControl.SequentialLoginData.WaitMilliseconds);

			param.onWaitEndEventListener = OnWaitEnd;
			Popup.Open("Popup_Sequential_Login", param, (popup, btn) => {
				if (completeCallback != null)
				{
					this.resultBuffer.isOk = true;
					completeCallback(this.resultBuffer);
				}
			}, (popup) =>
			{
				SystemControl.ForcedRestart = true;
			});
		}

		private void OnlyWaitingIndicator()
		{
			float wait = (float)LoginControl.SequentialLoginData.WaitSeconds;
			LoadingIndicator.Active(10000);
			Wait.Active( wait, true , (Wait.Data _)=>
			{
				// Loading End
				LoadingIndicator.Complete();
				if (completeCallback != null)
				{
					this.resultBuffer.isOk = true;
					completeCallback(this.resultBuffer);
				}
			});
		}

		private void OnWaitEnd()
		{
			SystemControl.ForcedRestart = false;
		}
	}
}
