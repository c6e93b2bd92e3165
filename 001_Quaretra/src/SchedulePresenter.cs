/*
 * Shows the mission list popup and turns each cell button into the action its mission status calls
 * for: following a shortcut link, claiming a reward, buying the mission with diamonds, or watching
 * a rewarded ad. Mission data lives in ScheduleControl. Once the current time reaches
 * ScheduleControl.ExpiredTime, the schedule is fetched first and the game event info second before
 * the popup is opened or refreshed. Cell parameters are rebuilt from ScheduleControl.DisplayList
 * each time, and the mission popup is hidden while follow-up popups or the ad are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.String;
using Fabric.Crashlytics;
using UnityEngine;
using Wrapper = Mina.Wrapper;

namespace Quaretra
{
	public class SchedulePresenter : IPresenter
	{
		public class Result : IPresenter.Result
		{
			public string uri = string.Empty;
		}

		protected override void OnOpen()
		{
			DateTime current = TimeControl.CurrentTime;

			// 미션이 열려있는 후 최초로 체크
			if (current >= ScheduleControl.ExpiredTime)
			{
				// The popup opens only if GetSchedule and then GetGameEventInfo both return OK.
				// Otherwise the failing code goes to ApiExceptControl and no popup appears.
				LoadingIndicator.Active(62);
				ScheduleControl.GetSchedule((responseCode) => {
					LoadingIndicator.Complete();
					if (responseCode == ResponseCode.OK)
					{
						// 미션 api 이후 수행될 api
						LoadingIndicator.Active(63);
						GameEventControl.GetGameEventInfo((code)=>{
							LoadingIndicator.Complete();
							if (code == ResponseCode.OK)
							{
								OpenPopup();
							}
							else
							{
								ApiExceptControl.Except(code);
							}
						});
						return;
					}
					ApiExceptControl.Except(responseCode);
				});
				return;
			}
			OpenPopup();
		}

		protected override IPresenter.Result AllocResultType()
		{
			return new Result();
		}

		private void OpenPopup()
		{
			ScheduleControl.LastExpiredTime = ScheduleControl.ExpiredTime;
			ScheduleControl.UpdateDisplayList();
			SchedulePopup.Param param = new SchedulePopup.Param();
			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Mission_Popup, LocaleType.Title );
			param.expiredTime = ScheduleControl.ExpiredTime;
			param.timeFunc = () => TimeControl.CurrentTime;
			param.cellParams = GetScheduleCellParam(false);
			param.extraExpParam = GetExtraExpParam();
			// Closing the popup runs ScheduleControl.CheckNewMark and closes the presenter. The
			// open callback binds the cell buttons so each click reaches OnClick with the clicked
			// GameObject.
			Popup.Open("Popup_Schedule", param,	(popup, btn) => {
				ScheduleControl.CheckNewMark();
				Close(true);
			}, (popup) => {
				SchedulePopup childPopup = (SchedulePopup)popup;
				popup.BindEvent<SchedulePopup.EventType>(SchedulePopup.EventType.Button, (evt, arg) => {
					OnClick(childPopup, (GameObject)arg);
				});
			});
		}

		private void OnClick(SchedulePopup popup, GameObject go)
		{
			try
			{
				// The clicked object's name is parsed as an index into DisplayList. A name that is
				// not a number throws and is caught below, so the click is ignored.
				int idx = Int32.Parse(go.name);
				Schedule schedule = ScheduleControl.DisplayList[idx];
				if (schedule != null)
				{
					Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
					// Expiry is checked before the status switch, so a click on an expired list
					// only hides it, shows the expiry notice and refetches.
					if (ScheduleControl.ExpiredTime <= TimeControl.CurrentTime)
					{
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Mission_Expired_Popup, ()=>{
							RequestGetSchedule(popup);
						});
						return;
					}

					switch(schedule.Status)
					{
						// 미션 진행중
						case ScheduleStatus.PROGRESS:
							UriExecuteControl.OpenUri(schedule.Uri, (result) => {
								popup.Close();
								Close(true);
							});
							return;

						// 보상 수령 가능시
						case ScheduleStatus.BEFORE_REWARD:
							OnReward(popup, schedule);
							return;

						// 보상 수령 전
						case ScheduleStatus.BEFORE_PAYMENT:
							OnAddSchedule(popup, schedule);
							return;

						// 보상 수령 전
						case ScheduleStatus.BEFORE_AD:
							// 광고보기
							OnAD(popup, schedule);
							return;
					}
				}
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Waits at least one frame, then keeps waiting while SystemControl.IsPaused is true. A
		/// cancelled signal ends the wait without running the callback.
		/// </summary>
		private IEnumerator OnLoadTask(CancellableSignal signal, Action callback)
		{
			do
			{
				yield return null;

				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while (SystemControl.IsPaused);

			// invoke the callback function
			if(null != callback)
				callback();
		}

		/// <summary>
		/// The AD presenter decides whether to go ahead. On mobile the reward video must report
		/// FINISHED before onWatched runs, while other platforms run onWatched at once. BGM is
		/// paused for the video and resumed for every result.
		/// </summary>
		private void OnAD(SchedulePopup popup, Schedule schedule)
		{
			// trasck video ads
			TrackingControl.TrackEvent(TrackingControl.TrackEventCategoryVideoAds, TrackingControl.TrackEventNameVideoAdsMission, 1);

			// 보상형 광고 미션 진입
			PresenterFactory.Open(PresenterFactory.Type.AD, new ADPresenter.Param{ type = ADType.SCHEDULE }, (result) => {
				// Aborts the AD presenter's popup, waits through OnLoadTask until the game is
				// unpaused, then registers the ad mission. If the timer expired meanwhile, the
				// list is refetched and the open ad mission from the new list is used; if there is
				// none, nothing is requested.
				Action onWatched = () => {
					result.popup.Abort();
					LoadingIndicator.Active(5006);
					CancellableSignal signal = new CancellableSignal(() => this == null);
					Ext.Unity3D.CoroutineTaskManager.AddTask(OnLoadTask(signal, () => {
						// 광고 본 후에 타이머 만료되었으면 다시 GetSchedule API 호출하여 다음 미션으로 변경
						if (ScheduleControl.ExpiredTime <= TimeControl.CurrentTime)
						{
							RequestGetSchedule(popup, () => {
								// 광고보기 미션 찾아서 요청
								Schedule item = ScheduleControl.GetOpenADSchedule();
								if (item != null)
								{
									popup.Show();
									RequestAddSchedule(popup, item, true);
								}
							});
							return;
						}

						popup.Show();
						RequestAddSchedule(popup, schedule, true);
					}));
				};

				if (result.isOk)
				{
					if (Application.isMobilePlatform)
					{
						// pause bgm
						Wrapper.BgmPlayer.PauseAll();

						ADControl.ShowRewardVideo(ADType.SCHEDULE, (rewardResult) => {
							// resume
							Wrapper.BgmPlayer.ResumeAll();

							// The mission list is hidden for every video result, and each branch
							// below decides when it is shown again.
							popup.Hide();
							if (rewardResult == ADControl.AD_ResultType.FINISHED)
							{
								if (null != onWatched)
									onWatched();
							}
							else if (rewardResult == ADControl.AD_ResultType.NOT_READY)
							{
								// not ready
								LoadingIndicator.Complete();

								ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Ad_Not_Sufficient_Info_Popup, () => {
									popup.Show();
								});
							}
							else
							{
								// if not, not ....
								LoadingIndicator.Complete();

								// The error popup's callback logs the ad load info and error
								// message to Crashlytics with the current stack trace. It then
								// aborts the AD presenter's popup and shows the list again.
								ViewControl.OpenAdErrorPopup(() => { 
									// record custom exception
							        Crashlytics.Log(VAMPScript.LoadInfo);
							        Crashlytics.RecordCustomException(
							            "AdError",
							            VAMPScript.ErrorMessage, 
							            UnityEngine.StackTraceUtility.ExtractStackTrace() );

									result.popup.Abort();
									popup.Show();
								});
							}
						});
					}
					else
					{
						if (null != onWatched)
							onWatched();
					}
				}
			});
		}

		/// <summary>
		/// On OK with eventCheck true, the game event info is fetched and an update is broadcast
		/// before the reward view opens. On -13001 the list is hidden and refetched after the
		/// notice. Any other code only ends the loading indicator.
		/// </summary>
		private void OnReward(SchedulePopup popup, Schedule schedule)
		{
			LoadingIndicator.Active((int)VirtualTableIndex.Receiving_Reward);
			ScheduleControl.GetReward(schedule, (responseCode, eventCheck) => {
				LoadingIndicator.Complete();
				switch(responseCode)
				{
					case ResponseCode.OK:
						// 보상 수령 후에 체험 여부를 다시 체크. 체험중이었다가 피버타임(체험)이 지나면 다시 체크해줘야함
						Action act = () =>{
							popup.Hide();

							// [repro event]
							ReproControl.SetUserProfileFlag(ReproControl.Flag.MissionGetReward, true);
							
							// Provide
							ProvidePresenter.AddParam(ProvidePresenter.ViewType.All);
							ProvidePresenter.Open(()=>{
								popup.Show();
								popup.Refresh( GetScheduleCellParam(true), GetExtraExpParam() );
							});
						};

						// if need refresh the event exp
						if (eventCheck == true)
						{
							GameEventControl.GetGameEventInfo((response) => {
								Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.gameevent", null);	// 인게임 이벤트 체험 진행중 띄우기
								if(null != act)
									act();
							});
							return;
						}

						if(null != act)
							act();
						break;
					case -13001: // 미션 만료
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Mission_Expired_Popup, ()=>{
							RequestGetSchedule(popup);
						});
						break;
				}
			});
		}

		/// <summary>
		/// The diamond cost is the second message line. The list is shown again here only on
		/// cancel, because OK continues to RequestAddSchedule, whose handlers show it.
		/// </summary>
		private void OnAddSchedule(SchedulePopup popup, Schedule schedule)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			param.title = LocaleControl.GetString( 6053, LocaleType.Title );
			param.btnOkText = LocaleControl.GetString( 6053, LocaleType.Button );
			param.btnCancelText = LocaleControl.GetString( 6053, LocaleType.Button, 1 );
			param.messages = new string[] {
				LocaleControl.GetString( 6053, LocaleType.Message ),
				ScheduleControl.OpenDiamondCost.ToCommaSeparatedStringI(3)
			};

			popup.Hide();

			Popup.Open("Popup_Buy_Confirm", param, (Popup pop, Popup.Result btn) =>
			{
				if (btn.isOk)
				{
					RequestAddSchedule(popup, schedule);			
				}
				else
				{
					popup.Show();
				}
			});
		}

		/// <summary>
		/// Refetches the schedule and then the game event info. Only when both return OK is the
		/// existing popup shown, given the new expiry and refreshed with animation before callback
		/// runs.
		/// </summary>
		private void RequestGetSchedule(SchedulePopup popup, Action callback = null)
		{
			// 미션 호출
			LoadingIndicator.Active(65);
			ScheduleControl.GetSchedule((responseCode) => {
				LoadingIndicator.Complete();
				if (responseCode == ResponseCode.OK)
				{
					// 미션 api 이후 수행될 api
					LoadingIndicator.Active(66);
					GameEventControl.GetGameEventInfo((code)=>{
						LoadingIndicator.Complete();
						if (code == ResponseCode.OK)
						{
							popup.Show();
							popup.SetExpiredTime(ScheduleControl.ExpiredTime);
							popup.Refresh(GetScheduleCellParam(true), GetExtraExpParam());

							if(null != callback)
								callback();
						}
						else
						{
							ApiExceptControl.Except(code);
						}
					});
					return;
				}
				ApiExceptControl.Except(responseCode);
			});
		}

		/// <summary>
		/// isOpenByAD chooses the completion message and is also passed to AddSchedule. Codes
		/// without a case only end the loading indicator.
		/// </summary>
		private void RequestAddSchedule(SchedulePopup popup, Schedule schedule, bool isOpenByAD = false)
		{
			LoadingIndicator.Active((int)VirtualTableIndex.Buy_Mission);
			ScheduleControl.AddSchedule(schedule, (responseCode) => {
				LoadingIndicator.Complete();
				switch(responseCode)
				{
					case ResponseCode.OK:
						int msgId = (int)VirtualTableIndex.Buy_Mission_Complete_Popup;
						if (isOpenByAD)
						{
							msgId = (int)VirtualTableIndex.Buy_Mission_Complete_Popup_AD;
						}
						else
						{
							msgId = (int)VirtualTableIndex.Buy_Mission_Complete_Popup;
						}
						ViewControl.OpenNotice1BtnPopup(msgId, ()=>{
							popup.Refresh(GetScheduleCellParam(false), GetExtraExpParam());
							popup.Show();
						});
						break;

					// Accepting the shortage popup closes the mission popup and opens the Store
					// scene on the diamond tab. Declining shows the list again.
					case -6001:
						popup.Hide();
						ViewControl.OpenShortageDiamondPopup((isOk)=>{
							if (isOk)
							{
								popup.Close();
								LoadingIndicator.Active((int)VirtualTableIndex.Makein_Store);
								StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
								SceneControl.OpenScene( SceneControl.SCENE_TYPE.Store );
							}
							else
							{
								popup.Show();
							}
						});
						break;

					case -13001: // 미션 만료
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Mission_Expired_Popup, ()=>{
							RequestGetSchedule(popup);
						});
						break;


					case -9007: // 이벤트 보상 수령 완료
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Event_Reward_Compolete_Popup, () => {
							RequestGetSchedule(popup);
						});
						break;

					case -9006: // 이벤트에 보상이 없음
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup((int)VirtualTableIndex.Event_Reward_Zero_Popup, () => {
							popup.Show();
						});
						break;
				}
			}, isOpenByAD);
		}

		/// <summary>
		/// Cells are built in DisplayList order, matching the indices OnClick looks up. isAnimation
		/// is true after refetches and reward claims, and false on first open and after a purchase.
		/// </summary>
		private List<ScheduleCellView.Param> GetScheduleCellParam(bool isAnimation)
		{
			List<ScheduleCellView.Param> list = new List<ScheduleCellView.Param>();

			for (int i=0;i<ScheduleControl.DisplayList.Count; i++)
			{
				Schedule schedule = ScheduleControl.DisplayList[i];

				ScheduleCellView.Param param = new ScheduleCellView.Param();
				param.type = schedule.IconType;
				param.name = schedule.Name;
				param.description = schedule.Description;
				param.value = schedule.Value;
				param.valueMax = schedule.ValueMax;
				param.expHeader = LocaleControl.GetString( (int)VirtualTableIndex.Mission_Popup, LocaleType.Message, 1 );
				param.exp = schedule.Exp;
				param.productParam = ViewControl.GetProductParam(schedule.Data, schedule.Data.RewardIconPath, false);
				param.status = schedule.Status;
				param.btnShortcutString = LocaleControl.GetString( (int)VirtualTableIndex.Mission_Popup, LocaleType.Button, 0 );
				param.btnReceiveString = LocaleControl.GetString( (int)VirtualTableIndex.Mission_Popup, LocaleType.Button, 1 );
				param.btnBuyString = LocaleControl.GetString( (int)VirtualTableIndex.Mission_Popup, LocaleType.Button, 2 );
				param.path = schedule.IconPackage;
				switch(schedule.Status)
				{
					case ScheduleStatus.BEFORE_AD:
						param.price = LocaleControl.GetString((int)VirtualTableIndex.Show_Ad_For_Diamond);
						break;

					default:
						param.price = ScheduleControl.OpenDiamondCost.ToCommaSeparatedStringI(3);
						break;
				}
				param.isAnimation = isAnimation;
				list.Add(param);
			}
			return list;
		}

		private GameEventExtraExpView.Param GetExtraExpParam()
		{
			GameEventExtraExpView.Param param = new GameEventExtraExpView.Param();
			param.isOpen = GameEventControl.IsOpenGameEvent(GameEventType.MISSION_EXP);
			// spriteIndex : 배열 인덱스 참고바람
			int tempIndex = 0;
			// Maps the event value to a sprite index: 150→0, 200→1, 300→2, 400→3, 500→4. Any other
			// value keeps index 0, the same sprite as 150.
			switch(GameEventControl.GetGameEventValue(GameEventType.MISSION_EXP))
			{
				case 150:
					tempIndex = 0;
					break;
				case 200:
					tempIndex = 1;
					break;
				case 300:
					tempIndex = 2;
					break;
				case 400:
					tempIndex = 3;
					break;
				case 500:
					tempIndex = 4;
					break;
			}
			param.spriteIndex = tempIndex;
			param.nowFunc = () => TimeControl.CurrentTime;
			param.closeTimeFunc = () => GameEventControl.GetEventCloseTime(GameEventType.MISSION_EXP);
			return param;
		}

	}
}
