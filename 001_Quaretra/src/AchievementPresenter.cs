/*
 * Checks with the server whether the achievement list needs refreshing, then opens the achievement
 * list popup and handles reward claims from its cells. OnOpen wraps popup creation in initPopup
 * and runs it once the refresh check answers: directly for 1000 and unlisted codes, and after
 * GetAchievements for -14003. GetAchievementCellParam builds the cells from
 * AchievementControl.DisplayList, and it runs again after every reload or successful claim. The
 * isUpdating flag, set by OnUpdate and by the -14003 claim path, keeps a second reload from
 * starting while one is in progress.
 */
using System;
using System.Collections.Generic;
using Mina.Wrapper;

namespace Quaretra
{
    public class AchievementPresenter : IPresenter
    {
        /// <summary>
        /// True from the moment the popup is hidden for a reload until GetAchievements answers and
        /// the list is redrawn.
        /// </summary>
        private bool isUpdating;

        public AchievementPresenter()
        {

        }

        protected override void OnOpen()
        {
            // Built before the refresh request so every response path runs the same setup; each
            // path invokes it exactly once.
            var initPopup = new Action(() =>
            {
                // 업데이트 목록 갱신
                AchievementControl.UpdateDisplayList();

                var param = new AchievementPopup.Param();
                param.title = LocaleControl.GetString(5602L, LocaleType.Title);
                param.cellParams = GetAchievementCellParam();
                // A function rather than a value, so the popup reads the current time on each
                // call.
                param.timeFunc = () => TimeControl.CurrentTime;
                param.onUpdateEventListener = OnUpdate;

                Popup.Open("Popup_Achievement", param, (popup, btn) => {

                    // Any button result from the list popup closes this presenter.
                    Close(true);

                }, (popup) => {
                    var childPopup = (AchievementPopup)popup;

                    // Button events carry the clicked cell's GameObject as arg, and OnClick reads
                    // its name as a list index.
                    popup.BindEvent<AchievementPopup.EventType>(AchievementPopup.EventType.Button, (evt, arg) => {
                        OnClick(childPopup, (UnityEngine.GameObject)arg);
                    });
                });
                
            });
            
            LoadingIndicator.Active(12);
            AchievementControl.CheckAchievementsRefresh((responseCode) => {
                LoadingIndicator.Complete();

                switch(responseCode) {

                    case 1000:
                        initPopup?.Invoke();
                        break;

                    case -14003:
                        // On -14003 the list is fetched again before the popup opens. The fetch's
                        // own code is ignored, and the popup opens regardless.
                        LoadingIndicator.Active(13);
                        AchievementControl.GetAchievements((code) => {
                            LoadingIndicator.Complete();
                            initPopup?.Invoke();
                        });
                        break;

                    default:
                        initPopup?.Invoke();
                        break;
                }
            });
        }
        
        // 업데이트
        private void OnUpdate(AchievementPopup popup)
        {
            // Returns early while a reload is running or when AchievementControl reports no
            // display-list update, so repeated listener calls do nothing.
            if(isUpdating)
                return;

            else if(AchievementControl.IsUpdateDisplayList()==false)
                return;

            isUpdating = true;

            // The list is hidden while the notice is up and stays hidden until GetAchievements
            // answers.
            popup.Hide();


            OpenUpdatePopup(() =>
            {
                LoadingIndicator.Active(14);
                // 도전과제 요청
                AchievementControl.GetAchievements((code) => {
                    LoadingIndicator.Complete();

                    popup.Show();
                    popup.Refresh(GetAchievementCellParam());
                    isUpdating = false;

                });
            });
        }


        /// <summary>
        /// Shows the built-in-language notice for the list update. The callback runs on whichever
        /// button closes it, and callers ignore the returned popup.
        /// </summary>
        private Popup OpenUpdatePopup(Action callback = null)
        {
            var param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6108, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.message = LocaleControl.GetString(6108, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
            param.btnOkText = LocaleControl.GetString(6108, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);

            return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
                callback?.Invoke();
            });
        }


        // 클릭 시
        private void OnClick(AchievementPopup popup, UnityEngine.GameObject go)
        {
            // Only exceptions thrown while this method runs are caught; an error inside the
            // GetReward callback falls outside this try if that callback runs later.
            try {
                // The cell's GameObject name must be a decimal integer that indexes DisplayList. A
                // bad name or index throws, and the empty catch drops the click with no feedback.
                var displayIndex = int.Parse(go.name);
                var achievement = AchievementControl.DisplayList[displayIndex];
                if(achievement==null)
                    return;

                SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

                // 수령
                LoadingIndicator.Active(15);
                // For every code the loading indicator ends first. The list is hidden only for the
                // three handled codes; the default case leaves it visible.
                AchievementControl.GetReward(achievement, (responseCode) => {
                    LoadingIndicator.Complete();

                    switch(responseCode) {

                        case 1000: {
                                popup.Hide();

                                // After a successful claim the rewards are shown through
                                // ProvidePresenter, and the list reappears with fresh cells only
                                // when that closes.
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                ProvidePresenter.Open(() => {
                                    popup.Show();
                                    popup.Refresh(GetAchievementCellParam());
                                }, "all", ProvidePresenter.PopupOpenType.General);
                            }
                            break;

                        case -14001: {
                                popup.Hide();

                                // On -14001 the list is shown again unchanged, without a refresh.
                                ViewControl.OpenNotice1BtnPopup(5012, () => {
                                    popup.Show();
                                });
                            }
                            break;

                        // 도적과제 목록 갱신 체크
                        case -14003: {
                                popup.Hide();
                                // Set here as well, so an OnUpdate call during this reload returns
                                // at its guard.
                                isUpdating = true;

                                OpenUpdatePopup(() =>
                                {
                                    LoadingIndicator.Active(16);
                                    // 도전과제 요청
                                    AchievementControl.GetAchievements((code) =>
                                    {
                                        LoadingIndicator.Complete();

                                        popup.Show();
                                        popup.Refresh(GetAchievementCellParam());
                                        isUpdating = false;

                                    });
                                });
                            }
                            break;

                        default: {
                                // Unlisted codes go to ApiExceptControl, and the list popup stays
                                // as it is.
                                ApiExceptControl.Except(responseCode);
                            }
                            break;
                    }
                });
            } catch(Exception) {
            }
        }

        /// <summary>
        /// Builds a new list on each call and skips null DisplayList entries.
        /// </summary>
        private List<AchievementCellView.Param> GetAchievementCellParam()
        {
            var list = new List<AchievementCellView.Param>();
            
            for(var index=0; index<AchievementControl.DisplayList.Count; index++) {
                var data = AchievementControl.DisplayList[index];
                if(data==null)
                    continue;

                var cellParam = new AchievementCellView.Param();
                cellParam.type = data.Type;
                cellParam.name = data.Name;
                cellParam.description = data.Description;
                cellParam.value = data.Value;
                cellParam.valueMax = data.ValueMax;
                // The product view comes from the achievement's reward Data and its
                // RewardIconPath.
                cellParam.productParam = ViewControl.GetProductParam(data.Data, data.Data.RewardIconPath, true);
                cellParam.isReceive = data.IsReceive;
                cellParam.isCompleted = data.IsCompleted;
                cellParam.btnReceiveString = LocaleControl.GetString(5602L, LocaleType.Button);

                list.Add(cellParam);
            }

            return list;
        }

    }
}
