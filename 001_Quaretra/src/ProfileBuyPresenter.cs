/*
 * Runs the purchase flow for the profile code given in Param. After the icon is preloaded, it
 * shows a buy popup with the artist, the descriptions and the comma-formatted price. On OK with a
 * diamond payment type, it checks the local diamond balance and either offers the diamond store or
 * sends the buy request. After a purchase, a confirmation popup lets the user apply the profile at
 * once. Close gets true once a purchase has gone through, and false on cancel, on too few
 * diamonds, or when the request is refused. With any other payment type, the OK branch does
 * nothing.
 */
namespace Quaretra
{
    using UnityEngine;
    using Ext.String;

    public class ProfileBuyPresenter : IPresenter
    {
        /// <summary>
        /// Hides the base Param. OnOpen casts paramBuffer to this type, so whoever opens this
        /// presenter must pass one.
        /// </summary>
        public new class Param : IPresenter.Param
        {
            public long profileCode; // 프로파일 코드
        }

        protected override void OnOpen()
        {           

            // Throws InvalidCastException if paramBuffer holds a different Param type.
            var param = (Param) paramBuffer;
            var data = ProfileDataWrapper.GetData(param.profileCode);

            LoadingIndicator.Active(1024);

            PreloadControl.PreloadTexture(data.IconImagePath, () =>
            {
                LoadingIndicator.Complete();

                ProfileBuyPopup.Param param2 = new ProfileBuyPopup.Param();
                param2.title = LocaleControl.GetString(6034, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                param2.message = LocaleControl.GetString(6034, LocaleControl.LanguageBuiltInType, LocaleType.Message);
                param2.btnOkText = LocaleControl.GetString(6034, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                param2.btnCancelText = LocaleControl.GetString(6034, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
                param2.profilePath = data.IconImagePath;
                param2.artistName = data.artistData.Name;
                // Desc fills the version field and Desc2 fills the description.
                param2.version = data.Desc;
                param2.description = data.Desc2;
                param2.price = data.Price.ToCommaSeparatedStringI();

                Popup.Open("Popup_Profile_Buy", param2, (pop, btn) => // 팝업 나갈 때
                {
                    if (btn.isOk)
                    {
                        // 예 누른 경우
                        if (data.PaymentType == ItemCategory.FreeDiamond || data.PaymentType == ItemCategory.PaidDiamond)
                        {
                            // Example: with Price 500 and Diamond 499 the shortage popup opens.
                            // With 500 or more, the buy request is sent.
                            if (UserControl.Diamond < data.Price)
                            {
                                ViewControl.OpenShortageDiamondPopup((isOk) =>
                                {
                                    // 다이아몬드 부족 팝업
                                    if (isOk)
                                    {
                                        // On OK the store opens on the diamond tab. Close(false)
                                        // runs whatever the answer.
                                        LoadingIndicator.Active(2026);

                                        StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
                                        SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
                                    }

                                    Close(false);
                                });
                            }
                            else
                            {
                                // The confirmation popup appears only after the buy request
                                // reports true. Declining it still closes with true, because the
                                // profile has already been bought.
                                RequsetBuyProfile(data, (isOk) =>
                                {
                                    if (isOk)
                                    {
                                        OpenProfileBuyConfirmPopup(data, (popIsOk) =>
                                        {
                                            if (popIsOk)
                                            {
                                                RequestChangeProfile(data, () =>
                                                {
                                                    Close(true);
                                                });
                                            }
                                            else
                                            {
                                                Close(true);
                                            }
                                        });
                                    }
                                    else
                                    {
                                        Close(false);
                                    }
                                });
                            }
                        }
                    }
                    else
                    {
                        Close(false);
                    }
                });
            });
        }

        /// <summary>
        /// Completes its indicator first and then maps the result. 1000 reports true. -5101 and
        /// -5102 each show their notice and report false once it closes. Any other code goes to
        /// ApiExceptControl.Except, and callback is never called.
        /// </summary>
        private void RequsetBuyProfile(ProfileDataWrapper.Data data, System.Action<bool> callback)
        {
            LoadingIndicator.Active(59);

            UserControl.BuyProfile(data, (result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case 1000:
                        if (callback != null )
                        {
                            callback(true);
                        }
                        break;

                    case -5101:
                        OpenAlreadyHaveProfilePopup(() =>
                        {
                            if (callback != null )
                            {
                                callback(false);
                            }
                        });
                        break;

                    case -5102:
                        OpenCanNotBuyProfilePopup(() =>
                        {
                            if (callback != null )
                            {
                                callback(false);
                            }
                        });
                        break;

                    default:
                        // API에러
                        ApiExceptControl.Except();
                        break;
                }
            });
        }


        /// <summary>
        /// 프로파일 설정 요청
        /// </summary>
        private void RequestChangeProfile(ProfileDataWrapper.Data data , System.Action callback)
        {
            // callback runs only for result 1000. Other results go to ApiExceptControl.Except
            // without calling it, so the caller's Close(true) is then skipped.
            LoadingIndicator.Active(60);

            UserControl.ChangeProfile(data, (result) =>
            {
                LoadingIndicator.Complete();

                if(result == 1000)
                {
                    if(callback != null)
                    {
                        callback();
                    }
                    return;
                }

                // API에러
                ApiExceptControl.Except();
                return;
            });
        }

        /// <summary>
        /// 이미 보유한 Profile입니다.
        /// </summary>
        private Popup OpenAlreadyHaveProfilePopup(System.Action callback)
        {
            // 닫기
            MessagePopup.Param param1 = new MessagePopup.Param();
            // Returns the opened popup, and callback runs on any button.
            param1.title = LocaleControl.GetString(6035, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param1.message = LocaleControl.GetString(6035, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param1.btnOkText = LocaleControl.GetString(6035, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            return Popup.Open("Popup_Notice_1Btn", param1, (pop, btn) => // 팝업 나갈 때
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// PROFILE을 구입할 수 없습니다.
        /// </summary>
        private Popup OpenCanNotBuyProfilePopup(System.Action callback)
        {
            // 닫기
            MessagePopup.Param param1 = new MessagePopup.Param();
            // Same shape as the notice above, but it uses locale entry 6036.
            param1.title = LocaleControl.GetString(6036, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param1.message = LocaleControl.GetString(6036, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param1.btnOkText = LocaleControl.GetString(6036, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            return Popup.Open("Popup_Notice_1Btn", param1, (pop, btn) => // 팝업 나갈 때
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 구입한 프로파일 설정 확인 팝업
        /// </summary>
        private Popup OpenProfileBuyConfirmPopup(ProfileDataWrapper.Data data, System.Action<bool> callback)
        {
            // Passes btn.isOk back, so the profile is applied only on OK.
            ProfileBuyConfirmPopup.Param param1 = new ProfileBuyConfirmPopup.Param();
            param1.title = LocaleControl.GetString(6037, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param1.message = LocaleControl.GetString(6037, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param1.btnOkText = LocaleControl.GetString(6037, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            param1.btnCancelText = LocaleControl.GetString(6037, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
            param1.profilePath = data.IconImagePath;
            return Popup.Open("Popup_Profile_Buy_Confirm", param1, (pop, btn) => // 팝업 나갈 때
            {
                if (callback != null)
                {
                    callback(btn.isOk);
                }
            });
        }
    }
}
