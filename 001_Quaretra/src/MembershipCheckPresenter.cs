using Quaretra.Network;

namespace Quaretra
{
	/// <summary>
	/// Checks subscriptions and shows daily reward notices, refreshing from the server when needed.
	/// </summary>
	public class MembershipCheckPresenter : IPresenter
	{
		public class Param : IPresenter.Param
		{
			public string productName;
		}

		public MembershipCheckPresenter() : base()
		{
		}

		protected override void OnOpen()
		{
			Param param = paramBuffer as Param;
			System.DateTime current = TimeControl.CurrentTime;
			// A product name is passed only after a successful purchase, so its presence triggers
			// a forced refresh.
			bool isPurchaseSucceed = !string.IsNullOrEmpty(param.productName);

			// 구매했을 경우 갱신
			// Setting) 이때 날짜는 검사하지 않고 무조건 갱신. 이것은 결제가 성공하면 받는 것이기 때문.
			if (isPurchaseSucceed == true) 
			{
				RequestGetMembership(() =>
				{
					ViewControl.OpenNotice1BtnPopup(6070, () =>
					{
						Close(true);
					}, param.productName);
				});
			}
			// 멤버십 유효기간이 남아있을 경우 가져오고 팝업 체크
			// Setting) 이때 날짜로 검사한다.
			else if (MembershipControl.IsValid(current))
			{
				// 최초 설치 시 Lobby 씬에서 바로 페이스북 로그인 팝업이 오픈되어 이후 추가 씬에서 멤버십 체크 팝업이 오픈되어 꼬이는 현상 방지
				RequestGetMembership(() =>
				{
					MembershipControl.IsReceipt = true;
					OpenPopup(0);
				});
			}
			// 받았지만 유효기간이 지날 경우 체크 안하고 종료
			// Setting) 이때는 서버에서 데이터 삭제하지 않음.
			// 패킷도 없으니 클라이언트쪽에서도 데이터를 지우지 않고 검사만 함.
			else if (MembershipControl.IsReceipt == true)
			{
				Close(true);
			}
			// 처음 받았을 경우 팝업 체크
			// Setting) 멤버십 데이터가 Empty인 경우는 멤버십에 들어가지 않으며, 이 경우 LastUpdateTime이 기본값일 것이다.
			else
			{
				MembershipControl.IsReceipt = true;
				OpenPopup(0);
			}
		}

		private void RequestGetMembership(System.Action callback)
		{
			LoadingIndicator.Active(46);
			MembershipControl.GetMembership(responseCode =>
			{
				LoadingIndicator.Complete();

				// On any failure the callback never runs and the presenter closes.
				if (responseCode == ResponseCode.OK)
				{
					TrackingControl.TrackEvent("02_information", "06_membership", 1);
					TrackingControl.TrackEvent(string.Empty, string.Empty, 1);

					if (callback != null) callback();
				}
				else
				{
					Close(true);
				}
			});
		}

		/// <summary>
		/// Shows notices one membership at a time, recursing with index + 1 until the list ends,
		/// then closes.
		/// </summary>
		private void OpenPopup(int index)
		{
			// 없을 리가 없는데 체크
			if (MembershipControl.MembershipList == null)
			{
				Ext.Debugging.DebugX.LogWarning("Membership List is Null");
				return;
			}
			else
			{
				// 멤버십마다 차례로 팝업 출력
				if (index < MembershipControl.MembershipList.Count)
				{
					System.DateTime current = TimeControl.CurrentTime;
					Membership membership = MembershipControl.MembershipList[index];
					// 보상을 받은 다음에 팝업 띄움
					if (membership.LastUpdateTime.DayOfYear != current.DayOfYear)
					{
						ViewControl.OpenNotice1BtnPopup(6071, () =>
						{
							OpenPopup(index + 1);
						}, membership.ProductName, membership.Days);
					}
					else
					{
						OpenPopup(index + 1);
					}
				}
				else
				{
					Close(true);
				}
			}
		}
	}
}
