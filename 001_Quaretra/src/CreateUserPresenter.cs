/*
 * Lets a new player choose a sign-in channel and, when no existing account is tied to it, asks the
 * server to create one, closing with true on success and false otherwise. OnOpen builds the
 * platform popup from one locale entry and hands channel picks to OnClickedSelectLogin. That
 * method signs out and signs in to the chosen channel. It then either reuses a found account or
 * falls through to RequestCreateUser, which wraps RequestSignUp and closes both the login popup
 * and the presenter with the sign-up outcome.
 */
using System;

using Quaretra.Network.Model.Entity;
using UnityEngine;


namespace Quaretra
{
    public class CreateUserPresenter : IPresenter
    {
        protected override void OnOpen()
        {
            PlatformPopup.Param param = new PlatformPopup.Param();

            param.icon = LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Icon, 0);
            param.title = LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0); ;
            param.messages = new string[] {
                LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0),
                LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Message, 1),
            };
            // Three channel labels, taken from message slots 2 to 4 after the two body messages in
            // slots 0 and 1.
            param.channelText = new string[] {
                LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Message, 2),
                LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Message, 3),
                LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Message, 4)
            };
            param.btnOkText = LocaleControl.GetString(10, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            param.useBtnClose = true;    // 계정변경 팝업에서만 닫힘버튼 표시
            param.onClickedSelectLoginHandler = OnClickedSelectLogin;

            Popup.Open("Popup_Platform", param, (pop, btn) =>
            {
                // Only a non-OK close is handled here, ending the presenter with false; the
                // success paths close it from the sign-in callbacks.
                if (!btn.isOk)
                {
                    // NO 버튼이나 CLOSE버튼으로 닫히는 경우
                    Close(false);
                }
            });
        }

        /// <summary>
        /// Runs when a channel is chosen; the loading indicator raised here is completed at the top
        /// of the sign-in callback.
        /// </summary>
        void OnClickedSelectLogin(PlatformPopup loginPopup, PlatformChannel channel)
        {
            LoadingIndicator.Active(5001);




            AccountControl.AllSignOut(PlatformChannel.GUEST);   // 현재 로그인되어 있는 계정이 있다면 싸인아웃

            AccountControl.SignIn(channel, false, (signInResult) =>{
                // TempChannel is set before the result is checked, so it holds the chosen channel
                // even when sign-in fails.
                AccountControl.TempChannel = channel;   // 로그인한 계정 저장.
                LoadingIndicator.Complete();

                if (signInResult.IsSuccess())
                {
                    // A guest sign-in goes straight to sign-up; any other channel first asks
                    // whether an account already exists for it.
                    if (channel == PlatformChannel.GUEST)
                    {
                        // 게스트 계정인 경우 바로 서버에 회원가입 요청
                        loginPopup.Hide();
                        RequestCreateUser(loginPopup);
                    }
                    else
                    {
                        //로그인 중
                        LoadingIndicator.Active(33);
                        AccountControl.FindSNSAccount(channel, (responseCode, authInfo) =>
                        {
                            LoadingIndicator.Complete();
                            // OK means an account exists, so its provider, user ID and local
                            // password are stored and the presenter closes with true.
                            // NOT_CONNECT_PLATFORM means there is none, so sign-up follows. Any
                            // other code only drops the loading indicator and leaves the login
                            // popup as it is.
                            switch (responseCode)
                            {
                                // 유저 확인 됨
                                case ResponseCode.OK:
                                    LoginControl.SetupAccount(authInfo.provider, authInfo.userID, authInfo.localPassword);
                                    loginPopup.Close();
                                    Close(true);
                                    break;
                                // 유저 없음
                                case ResponseCode.NOT_CONNECT_PLATFORM:
                                    loginPopup.Hide();
                                    RequestCreateUser(loginPopup);
                                    break;
                                default:
                                    break;
                            }
                        });
                    }
                }
                else
                {
                    // On a failed sign-in the login popup is hidden behind the wrong-account
                    // notice and shown again when that notice closes, so another channel can be
                    // picked.
                    loginPopup.Hide();
                    ViewControl.OpenWrongAccountPopup(() => { loginPopup.Show(); });
                }
            });
        }

        /// <summary>
        /// The login popup is closed in both outcomes, and the sign-up result is passed straight to
        /// Close.
        /// </summary>
        void RequestCreateUser(PlatformPopup loginPopup)
        {
            RequestSignUp((isSucceed) =>
            {
                if (isSucceed)
                {
                    loginPopup.Close();
                    Close(true);
                }
                else
                {
                    loginPopup.Close();
                    Close(false);
                }
            });
        }

        /// <summary>
        /// retryStep defaults to 0 and is forwarded to LoginControl.SignUp; only OK reports true,
        /// and every other code shows a notice and reports false once it is dismissed.
        /// </summary>
        private void RequestSignUp(Action<bool> callback, int retryStep = 0)
        {
            LoadingIndicator.Active(34);

            LoginControl.SignUp(retryStep, result =>
            {
                LoadingIndicator.Complete();
                // ALREADY_USED_AUTH_INFO shows notice 13, GUEST_ALREADY_EXIST and
                // REQUIRE_SKIP_RECOVERY share 14, DUPLICATE_NICKNAME shows 15, and EXCEPT along
                // with any unlisted code shows 16.
                switch (result)
                {
                    case ResponseCode.OK:
                        {
                            if (callback != null)
                                callback(true);
                        }
                        break;
                    case ResponseCode.ALREADY_USED_AUTH_INFO:// 이미 등록된 유저
                        {
                            ViewControl.OpenNotice1BtnPopup(13, () =>
                            {
                                if (callback != null)
                                    callback(false);
                            });
                        }
                        break;
                    case ResponseCode.GUEST_ALREADY_EXIST:
                    case ResponseCode.REQUIRE_SKIP_RECOVERY:
                        {
                            ViewControl.OpenNotice1BtnPopup(14, () =>
                            {
                                if (callback != null)
                                    callback(false);
                            });
                        }
                        break;
                    case ResponseCode.DUPLICATE_NICKNAME:
                        {
                            ViewControl.OpenNotice1BtnPopup(15, () =>
                            {
                                if (callback != null)
                                    callback(false);
                            });
                        }
                        break;
                    case ResponseCode.EXCEPT:
                    default:
                        {
                            ViewControl.OpenNotice1BtnPopup(16, () =>
                            {
                                if (callback != null)
                                    callback(false);
                            });
                        }
                        break;
                }
            });
        }
    }
}
