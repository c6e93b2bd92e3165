/*
 * Shows the comeback attendance popup, but only to a comeback user who has not yet taken today's
 * reward; any other user closes the presenter at once. Every reward icon in
 * ComebackAttendanceDataWrapper.Map is preloaded before the popup opens, and cell parameters are
 * built per index when each cell asks for them. Pressing the reward button calls the server.
 * Success shows the reward presenter, while an already-taken or failed result shows a notice that
 * resets the system.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using Mina.Wrapper;
using UnityEngine;

namespace Quaretra
{
	public class ComebackAttendancePresenter : IPresenter
	{
		protected override void OnOpen()
		{
			if (AttendanceControl.IsComebackUser == true && AttendanceControl.IsRewardedComebackAttendance == false)
			{
				// Every entry in the map is queued, so each cell icon is loaded before the popup
				// appears.
				for (short i = 0; i < ComebackAttendanceDataWrapper.Map.Count; i++)
				{
					var wrapperData = ComebackAttendanceDataWrapper.Map[i];
					PreloadControl.AddDownloadPath("ComebackAttendance", wrapperData.IconImagePath);
				}

				LoadingIndicator.Active(LoadingIndicator.STYLE.HIDE);
				PreloadControl.PreloadTexture("ComebackAttendance", () =>
				{
					LoadingIndicator.Complete();

					var param = new ComebackAttendancePopup.Param();
					param.title = LocaleControl.GetString(6111, LocaleType.Title);
					param.message = LocaleControl.GetString(6111, LocaleType.Message);
					param.dayCount = AttendanceControl.ComebackAttendanceDayCount;
					// The cell's current param is passed in so GetComebackRewardItems can fill
					// that object instead of creating a new one.
					param.cellParams = (index, cellView) =>
					{
						return GetComebackRewardItems((short)index, cellView.GetParam());
					};
					param.focusIndex = AttendanceControl.FocusIndex;
					param.backBtnLock = true;

					// A button press on the attendance popup closes both the popup and this
					// presenter.
					Popup.Open("Popup_Comeback_Attendance", param, (pop, btn) =>
					{
						pop.Close();
						Close(true);
					}, popup =>
					{
						popup.BindEvent<ComebackAttendancePopup.EVENT>(ComebackAttendancePopup.EVENT.Reward, (evt, arg) => OnReward(popup as ComebackAttendancePopup, arg as GameObject));
					});
				});
			}
			else
			{
				Close(true);
			}
		}

		private void OnReward(ComebackAttendancePopup popup, GameObject go)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			LoadingIndicator.Active(LoadingIndicator.STYLE.PURCHARSE);
			AttendanceControl.ComebackAttendanceTakeReward((result) =>
			{
				LoadingIndicator.Complete();
				popup.Hide();
				// The popup is hidden before the result is read, whatever the result is. On 1000
				// the comeback day is tracked and the rewards are shown, and the popup and
				// presenter close after that. Code -12009 leads to the already-taken notice; any
				// other code leads to the general exception notice.
				switch (result)
				{
					case 1000:
						ReproControl.TrackComebackLoginBonus(AttendanceControl.ComebackUserData.ComebackDay);
						ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
						ProvidePresenter.Open(() =>
						{
							popup.Close();
							Close(true);
						}, "all", ProvidePresenter.PopupOpenType.General);
						break;
					case -12009:
						popup.Close();
						OpenAlreadyTakeRewardPopup();
						break;
					default:
						popup.Close();
						OpenExceptionPopup();
						break;
				}
			}, string.Empty);
		}

		/// <summary>
		/// A cell counts as rewarded when its index is below RewardedDay; with RewardedDay 3,
		/// indices 0, 1 and 2 are marked. Only the cell at FocusIndex is focused.
		/// </summary>
		private ComebackRewardItemView.Param GetComebackRewardItems(short index, ComebackRewardItemView.Param shared)
		{
			var param = shared != null ? shared : new ComebackRewardItemView.Param();

			var wrapperData = ComebackAttendanceDataWrapper.Map[index];
			param.iconPath = wrapperData.IconImagePath;
			param.isRewarded = index < AttendanceControl.RewardedDay ? true : false;
			param.isQuantity = wrapperData.IsShowQuantity;
			param.isFocus = index == AttendanceControl.FocusIndex ? true : false;
			param.dayText = string.Format(LocaleControl.GetString(20403901), wrapperData.Day);
			param.displayNameText = wrapperData.DisplayName;
			param.quantityText = wrapperData.Quantity.ToCommaSeparatedStringI();
			param.textColor = wrapperData.TextColor;
			return param;
		}

		/// <summary>
		/// Both notices here call SystemControl.Reset once their button is pressed, not returning
		/// to the attendance popup.
		/// </summary>
		private void OpenAlreadyTakeRewardPopup()
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				SystemControl.Reset();
			});
		}

		private void OpenExceptionPopup()
		{
			var param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.message = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				SystemControl.Reset();
			});
		}
	}
}
