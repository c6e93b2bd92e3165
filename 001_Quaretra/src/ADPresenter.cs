/*
 * Shows an ad-reward popup for the ADType in the Param and reports the player's choice through
 * completeCallback with resultBuffer. OnOpen fills an ADPopup.Param whose title, message and item
 * text depend on the type, then opens one of two prefabs: card-pack types use "Popup_Video_1Btn",
 * and every other type uses "Popup_AD". Once a popup is open, a reward video is requested unless
 * one is already loaded. The shared isSetOn field, which the popup reads through a delegate, turns
 * true when that request succeeds. On OK, completion waits until the date-of-birth popup has
 * finished.
 */
using UnityEngine;

namespace Quaretra {
    /// <summary>
    /// 광고 보기
    /// </summary>
    public class ADPresenter : IPresenter {

        /// <summary>
        /// Set to true only by a successful RequestRewardVideo callback; the popup sees it through
        /// the isSetOn delegate rather than through a copied value.
        /// </summary>
        private bool isSetOn;
        /// <summary>
        /// Guards the "Popup_AD" result callback: while it is true, further results are ignored. It
        /// is cleared on the OK path and whenever the reward-video request answers.
        /// </summary>
        private bool isClick;

        public ADPresenter() {

        }


        protected override void OnOpen() {
            // paramBuffer must hold this class's Param, or the cast throws.
            var param = (Param)paramBuffer;

            var type = param.type;

            var popupParam = new ADPopup.Param();
            popupParam.title = LocaleControl.GetString(6079, LocaleType.Title, 0);

            var sb = new System.Text.StringBuilder(LocaleControl.GetString(20403218));
            //1/2 : " "의 끝과 "..."시작시점 벌어짐으로 인해서 공간이 확인되지 않도록 색을 변경
            sb.Append("<color=#ff000000>...</color>");
            // The OK label is the localized text plus three hidden dots, so it has the same width
            // as the animated frames in pointText.
            popupParam.btnOkText = sb.ToString();
            popupParam.type = type;
            popupParam.loadingText = "Loading";
            popupParam.completeText = LocaleControl.GetString(6079, LocaleType.Button, 0);
            // The OK button starts disabled. Only GAME_REWARD with an already loaded video enables
            // it below, and that same value decides whether the open callback makes a new video
            // request.
            popupParam.isOkEnable = false;
            this.isClick = false;
            // Both flags are reset on every open, before the delegate that reads isSetOn is
            // created.
            this.isSetOn = false;
            // The lambda captures this, so each call by the popup reads the live field and sees
            // the change made when the video request succeeds.
            popupParam.isSetOn = delegate () {
                return this.isSetOn;
            };

            popupParam.pointChangeTime = 0.5f;
            // Each frame holds three dots, with the visible ones first (1, 2, then 3) and the rest
            // hidden. The label width therefore stays fixed while the dots advance every
            // pointChangeTime.
            popupParam.pointText = new string[] {
                ".<color=#ff000000>..</color>",
                "..<color=#ff000000>.</color>",
                "...",
            };
            
            // Stays empty for any ADType without a case below, so such a popup gets an empty
            // message.
            var message = string.Empty;
            switch(param.type) {

                case ADType.DIAMOND1: {
                        message = LocaleControl.GetString(20403198);
                    }
                    break;
                case ADType.DIAMOND2: {
                        message = LocaleControl.GetString(20403201);
                    }
                    break;
                case ADType.GAME_REWARD: {
                        message = LocaleControl.GetString(20403200);

                        //이미 로드 되어있음
                        if(ADControl.IsLoadedRewardVideo(param.type)==true) {
                            popupParam.isOkEnable = true;
                            popupParam.btnOkText = popupParam.completeText;
                        }
                    }
                    break;
                case ADType.SCHEDULE: {
                        message = LocaleControl.GetString(20403199);
                    }
                    break;

                case ADType.CARDPACK1: {
                        // The card pack comes from a configured code cast to short. Its
                        // AnalyticsData string is both the item text and the {0} argument of the
                        // message format.
                        var cardPackData = CardStoreDataWrapper.GetData((short)ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE));
                        popupParam.itemText = cardPackData.AnalyticsData;
                        message = string.Format(LocaleControl.GetString(20403257), popupParam.itemText);
                    }
                    break;
                case ADType.CARDPACK2: {
                        // Works like CARDPACK1 but uses the emerald config code and
                        // RubyStoreDataWrapper.
                        var emeraldCardPackData = RubyStoreDataWrapper.GetData((short)ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE));
                        popupParam.itemText = emeraldCardPackData.AnalyticsData;
                        message = string.Format(LocaleControl.GetString(20403257), popupParam.itemText);
                    }
                    break;

            }
            popupParam.message = message;
            
            // Card-pack types use the video prefab and never touch isClick or LastOpenTime; every
            // other type uses "Popup_AD" with those extras.
            if(type==ADType.CARDPACK1 || type==ADType.CARDPACK2) {
                Popup.Open("Popup_Video_1Btn", popupParam, (pop, btn) => {
                    //생일체크 완료 후 닫아주기 때문에 리턴맙기
                    this.resultBuffer.popup = pop;
                    if(btn.isOk) {
                        this.resultBuffer.isOk = true;

                        //마지막 구분
                        //광고가 오픈 되기전 생일체크가 완료들어와서 구매가 완료 된 다음
                        //미성년에 따른 팝업이 노출되는 문제 수정
                        ViewControl.OpenDateOfBirthPopup(() => {
                            this.completeCallback(this.resultBuffer);
                        });
                    }
                    else {
                        this.resultBuffer.isOk = false;
                        if(btn.isUserAction) {
                            this.completeCallback(this.resultBuffer);
                        }
                        else {
                            this.completeCallback(this.resultBuffer);
                        }
                    }
                },
                (popup) => {
                    this.openPopup = popup;

                    // popupParam is captured, so this reads the value set in the GAME_REWARD case:
                    // a preloaded video skips the request.
                    if(!popupParam.isOkEnable) {
                        ADControl.RequestRewardVideo(type, (success) => {
                            if(success) {
                                this.isSetOn = true;
                            } else {

                                // On a failed request a notice popup opens, and its button closes
                                // the ad popup itself (popup, not the notice's pop).
                                MessagePopup.Param messageParam = new MessagePopup.Param();
                                messageParam.title = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
                                messageParam.message = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
                                messageParam.btnOkText = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);

                                Popup.Open("Popup_Notice_1Btn", messageParam, delegate (Popup pop, Popup.Result btn) {
                                    popup.Close();
                                }, null);
                            }
                        });
                    }

                    // The AD touch event is routed to OnAD with the popup cast to ADPopup.
                    popup.BindEvent<ADPopup.TouchEvent>(ADPopup.TouchEvent.AD, (key, arg) => {
                        this.OnAD((ADPopup)popup);
                    });

                    // Ends the loading indicator once the popup is set up, whether or not the
                    // video request has answered.
                    LoadingIndicator.Complete();
                });
            } else {
                Popup.Open("Popup_AD", popupParam, (pop, btn) => {

                    //광고 시청
                    if(this.isClick)
                        return;

                    //5. 광고 관련 수정 - 시청한 시점이 아니라 보여진 시점을 저장해야 함
                    switch(param.type) {
                        //10. 설정에서 초기화를 하면 시간이 풀리는 버그 수정
                        case ADType.DIAMOND1:
                        case ADType.DIAMOND2:
                            // For DIAMOND1 and DIAMOND2 the current time is stored as LastOpenTime
                            // before isOk is checked, so cancelling the popup stamps it just as OK
                            // does.
                            var now = TimeControl.CurrentTime;
                            ADControl.GetData(param.type).LastOpenTime = now;
                            break;
                    }
                    // From here until a reset, any repeated result callback returns at the isClick
                    // guard above.
                    this.isClick = true;

                    this.resultBuffer.popup = pop;
                    if(btn.isOk) {
                        this.resultBuffer.isOk = true;

                        // Cleared at once on OK, so a later result is not blocked while the
                        // date-of-birth popup is open.
                        this.isClick = false;
                        
                        //마지막 구분
                        //광고가 오픈 되기전 생일체크가 완료들어와서 구매가 완료 된 다음
                        //미성년에 따른 팝업이 노출되는 문제 수정
                        ViewControl.OpenDateOfBirthPopup(() => {

                            // The loading indicator is switched on before completeCallback, so
                            // whatever the caller does next runs with it showing.
                            LoadingIndicator.Active(0);
                            this.completeCallback(this.resultBuffer);
                        });
                    }
                    else {
                        this.resultBuffer.isOk = false;
                        if(btn.isUserAction) {
                            this.completeCallback(this.resultBuffer);
                        }
                        else {
                            this.completeCallback(this.resultBuffer);
                        }
                    }
                },
                (popup) => {
                    this.openPopup = popup;

                    if(!popupParam.isOkEnable) {
                        ADControl.RequestRewardVideo(type, (success) => {
                            if(success) {
                                this.isSetOn = true;
                            } else {

                                MessagePopup.Param messageParam = new MessagePopup.Param();
                                messageParam.title = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
                                messageParam.message = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
                                messageParam.btnOkText = LocaleControl.GetString(6076, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);

                                Popup.Open("Popup_Notice_1Btn", messageParam, delegate (Popup pop, Popup.Result btn) {
                                    popup.Close();
                                }, null);
                            }                            
                            // Cleared whether the request succeeded or failed, so the result
                            // callback is accepted again after the video request answers.
                            this.isClick = false;
                        });
                    }

                    popup.BindEvent<ADPopup.TouchEvent>(ADPopup.TouchEvent.AD, (key, arg) => {
                        this.OnAD((ADPopup)popup);
                    });

                    LoadingIndicator.Complete();
                });
            }
        }


        private void OnAD(ADPopup popup) {
        }


        /// <summary>
        /// Carries the ADType that picks the message text, the prefab and the reward-video request.
        /// </summary>
        public class Param : IPresenter.Param {
            public ADType type;
        }

    }
}
