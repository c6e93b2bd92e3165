using System;
using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// Routes negative client and server error codes to a recovery popup, a token refresh or the
	/// request's own callback, depending on the code.
	/// </summary>
	public static class ApiExceptControl
	{
		/// <summary>
		/// 외부로부터 받은 플래그. 
		/// </summary>
		public const int FLAG_IGNORE = 1;
		public static Ext.Collection.AntiGC.FastValueArray<int> SendErrorDuplicated = new Ext.Collection.AntiGC.FastValueArray<int>(32);

		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			// Close first so that calling Open twice never registers the handler twice.
			Close();
			IsOpened = true;
			Network.Client.registExceptionHandler(Except);
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Network.Client.unregistExceptionHandler(Except);
			}
		}

		public static void Except(Network.Client.NetworkHandler handle)
		{
			// Only negative codes are errors; a request whose flag includes FLAG_IGNORE skips all
			// handling and goes straight to its own callback.
			if (handle.code < 0 && (handle.externalOptionFlag & FLAG_IGNORE) == 0)
			{
				// Each distinct error code is recorded once, so the array holds unique codes.
				if (!SendErrorDuplicated.Contains(handle.code))
					SendErrorDuplicated.Add(handle.code);

				switch (handle.code)
				{
					// HTTP 오류
					case -32002:
						ViewControl.OpenHttpErrorPopup(handle.httpErrorStatus
							, WrappedCallback((Popup pop, Popup.Result btn) =>
							{
								if (btn.isOk)
								{
									LoadingIndicator.Active(2/*async op*/);
									Network.Client.instance.requestRetry(handle);
								}
								// 게임을 재실행한다.
								else SystemControl.Reset();
							})
						);
						break;
					// 네트워트 연결 실패
					case -32004://client.NETWORK_FLOW
					case -32003://timeout
					case -2004: //server.NETWORK_ERROR
					case -1004: //server.NETWORK_TIMEOUT
						ViewControl.OpenNetworkFailedPopup(handle.code
							, WrappedCallback((Popup pop, Popup.Result btn) =>
							{
								if (btn.isOk)
								{
									LoadingIndicator.Active(3/*timeout*/);
									Network.Client.instance.requestRetry(handle);
								}
								// 게임을 재실행한다.
								else SystemControl.Reset();
							})
							, null
						);
						break;
					// 점검 중
					case -1008:
						if (string.IsNullOrEmpty(NetworkControl.NoticeAddress))
						{
							// 공지 주소가 없는 경우.
							ViewControl.OpenServerMaintenancePopup(WrappedCallback((pop, btn) =>
							{
								// 게임을 재실행한다.
								SystemControl.Reset();
							}));
						}
						else
						{
							// 공지 웹을 연다.
							ViewControl.OpenWebBrowser(NetworkControl.NoticeAddress, WebView.WebViewType.Basic, onHide: () =>
							{
								// The notice page closing ends the app rather than restarting it.
								SystemControl.Quit();
							});
						}
						break;
					// 에셋 버전 불일치
					case -2002:
						ViewControl.OpenAssetUpdatePopup(WrappedCallback((popup, btn) =>
						{
							SystemControl.Reset();
						}));
						break;
					// 클라이언트 버전 보다 낮음.
					case -2003:
						ViewControl.OpenClientUpdatedPopup();
						break;
					// 인증 실패
					case -3000:
						var oldAccessToken = Network.Client.accessToken;
						// The current token is captured before renewal so the stale value can be
						// located among the request parameters afterwards.
						LoginControl.UpdateAccessToken(result =>
						{
							if (oldAccessToken != null && handle.request != null && handle.request.paramz != null)
							{
								var paramz = handle.request.paramz;
								// Only the first string parameter equal to the old token is
								// replaced; the request is resent either way, even with no
								// parameters.
								for (int i = 0; i < paramz.Length; i++)
								{
									var param = paramz[i];
									if (param != null && param is string)
									{
										// param 값이 oldAccessToken 인 경우
										var paramStr = param as string;
										if (paramStr == oldAccessToken)
										{
											// 새로운 accessToken으로 치환한다.
											paramz[i] = Network.Client.accessToken;
											break;
										}
									}
								}
							}
											
							// Unlike the popup cases, this retry runs without pausing the client
							// or showing a loading indicator.
							Network.Client.instance.requestRetry(handle);
						});
						break;
					// 유저 검증 실패
					case -3009:
					{
						// 중복 로그인 팝업.
						ViewControl.OpenDuplicateLoginPopup(WrappedCallback((pop, btn) =>
						{
							SystemControl.Reset();
						}));
					}
						break;

					#region //Skip(게임 서버에서 처리한다.)
					// LoginManager 에서 예외 처리한다.
					case -5101: //닉네임 중복
					case -5102://닉네임 비속어
					case -5104: //닉네임 Validate
					case -8008:
					case -7000: //이름 중복됨.
					case -7001: //닉네임 짧음
					case -7007: //이름 길이 초과
					case -7008: //욕설로 생성 불가능한 이름
					case -7009: //사용할 수 없는 문자열 포함
					case -7010: //유효하지 않는 이름
					case -7016:
					case -5006://parameters error
					case -5000: //로그인 차단 유저
					case -5001: //로그인 정보가 올바르지 않음.
					case -5002: //로그인 정보가 올바르지 않음.
					case -5113: //필터링된 단어로 입력
					case -4000://JSON형식의 데이터 섞이면 안됨
					case -6001: // 이름 중복
					case -6002: // 욕설로 생성 불가능한 이름
					case -6004: // 이름에 제한된 문자 사용 불가
					case -6007: // 파일 포맷 형식이 맞지 않음
					case -6009: // 이미지 크기 에러
					case -6011: // 이미 시즌권 보유
					case -6035: // 장착 할 수 없는 이모티콘
					case -6038: // 에너지 부족
					case -6040: // 레벨 부족
					case -6041: // 이름 길이 제한
					case -6042: // 현재 시즌 멤버가 아님
					case -6018: // 사용 금지된 칭호
					case -9004: // 요청을 처리했으나 수락되지는 않은 상태(방 정원 초과 등)
					case -9006:
					case -9007:
					case -9008:
					case -9009:
					case -9010:
					case -9012: // 방이 지워진 상태
					case -9013: // 방 비밀번호가 맞지 않을 경우
					case -12009:
					case -13001: // 보상금 수령 이력 없음.
					case -14003: // 보상금 이미 회수됨.
					case -3001:// S_INVALID_REQUEST, 유효하지 않은 요청
					case -3002:// S_INVALID_IDENTIFIER, 유효하지 않은 유저 식별자
						// These codes are left to the caller, which decides what to show; without
						// a callback the error is dropped silently.
						if (handle.request.callback != null)
							handle.request.callback(handle);
						break;
					#endregion
					// Any unlisted negative code falls back to the generic failure popup, which
					// restarts the game.
					default:
						// 예외 처리 하지 않았음.
						Except(handle.code);
						break;
				}
			}
			else if (handle.request.callback != null)
			{
				handle.request.callback(handle);
			}
		}

		static Popup.OnResultCallback WrappedCallback(Popup.OnResultCallback callback)
		{
			// The client is paused the moment the popup is built, so no further requests run while
			// it is open; the wrapper resumes it after the user's callback runs.
			Network.Client.instance.pause(true);
			return (pop, btn) =>
			{
				if (callback != null) callback(pop, btn);
				Network.Client.instance.pause(false);
			};
		}

		public static void Except(int code = 0, Action customCallback = null)
		{
			// A zero code means no code was given, so the last recorded network error is shown
			// instead.
			if (code == 0)
				// 마지막 네트워크 오류 코드
				code = Network.Client.NetworkHandler.lastErrorCode;

			ViewControl.OpenNetworkIrreducibleFailedPopup(code, WrappedCallback((pop, btn) =>
			{
				if (customCallback != null)
					customCallback();
				else
					SystemControl.Reset();
			}), null);
		}
	}
}
