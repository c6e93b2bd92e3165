/*
 * Decides whether to show the monthly attendance popup and drives its claim flow. OnOpen checks
 * the attendance period and today's entry through AttendanceControl, then OpenAttendancePopup
 * preloads reward icons and opens the popup with callbacks that lead back into this presenter. A
 * click goes through OnClickedItem, which first checks for a day or month rollover since
 * LastOpenTime and then runs TakeReward and TakeRewardStep2 as two server calls in sequence before
 * the receive animation plays. Failed server results lead to OpenExceptionPopup, whose OK button
 * resets the system through SystemControl.Reset.
 */
using System;
using UnityEngine;

namespace Quaretra {
    public class AttendancePresenter : IPresenter {
        /// <summary>
        /// Scale for non-profile icons in the reward preview when the item's product count differs
        /// from rewardMaxCount.
        /// </summary>
        private readonly Vector2 basicScale = new Vector2(0.6f, 0.6f);
        /// <summary>
        /// Smaller scale used instead when the item holds exactly rewardMaxCount products.
        /// </summary>
        private readonly Vector2 maxCountBasicScale = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Scale for profile-type icons, chosen whatever the product count.
        /// </summary>
        private readonly Vector2 profileScale = new Vector2(0.4f, 0.4f);
        /// <summary>
        /// Product count that marks an item as a max-count reward: with exactly 5 products
        /// isMaxCountReward is set and non-profile icons use maxCountBasicScale.
        /// </summary>
        private readonly int rewardMaxCount = 5;

        /// <summary>
        /// Open-time options; forceOpened makes the popup appear even outside the valid period, or
        /// when today's entry is missing or already claimed.
        /// </summary>
        public class Param : IPresenter.Param {
            public bool forceOpened;
        }

        public AttendancePresenter() {
        }

        /// <summary>
        /// Reads paramBuffer as this presenter's Param, so the caller must pass that type or the
        /// cast throws. Inside the valid period it rebuilds both display lists before requesting
        /// attendance info, and OpenAttendancePopup later reads those lists; outside the period
        /// only forceOpened decides between opening and closing.
        /// </summary>
        protected override void OnOpen() {
            Param param = (Param)paramBuffer;
            DateTime now = TimeControl.CurrentTime;

            if (AttendanceControl.IsValid(now)) {
                AttendanceDataWrapper.UpdateDisplayList();
                AttendanceConsecutiveDataWrapper.UpdateDisplayList();

                // The indicator stays up until the attendance info response arrives, and Complete
                // runs first in that callback before any branch.
                LoadingIndicator.Active(17);
                AttendanceControl.GetAttendanceInfo(result => {
                    LoadingIndicator.Complete();
                    // Only result 1000 continues; any other code shows the exception popup instead
                    // of closing.
                    switch (result) {
                        case 1000:
                            // Looks up the entry for today's day of month, e.g. on the 14th it
                            // asks for day 14.
                            AttendanceControl.AttendanceItem currentAttendanceItem = AttendanceControl.Find(now.Day);
                            // Unless forced, if today has no entry or its reward is already taken,
                            // the presenter closes without showing anything.
                            if (param.forceOpened || ((currentAttendanceItem != null) && !currentAttendanceItem.IsTakeReward)) {
                                OpenAttendancePopup();
                            }
                            else {
                                Close(true);
                            }
                            break;

                        default:
                            OpenExceptionPopup();
                            break;
                    }
                });
            }
            else {
                // No info request is made in this branch, so a forced popup opens with whatever
                // the display lists already hold.
                if (param.forceOpened) {
                    OpenAttendancePopup();
                }
                else {
                    Close(true);
                }
            }
        }

        /// <summary>
        /// Turns a month from 1 to 12 into the name of the MONTH_TEXT enum member with that value,
        /// e.g. 3 gives the name of the member whose value is 3. A month out of range, such as 0 or
        /// 13, returns an empty string.
        /// </summary>
        private string GetMonthText(int month) {
            if ((month < 1) || (month > 12)) {
                return string.Empty;
            }

            return ((AttendanceControl.MONTH_TEXT)month).ToString();
        }

        /// <summary>
        /// Queues every consecutive-reward product icon and every attendance package icon under the
        /// "Attendance" preload group, and builds and opens the popup only after those textures
        /// finish loading. Null entries, and consecutive entries without a Product, are skipped.
        /// </summary>
        private void OpenAttendancePopup() {
            DateTime now = TimeControl.CurrentTime;

            for (int i = 0, n = AttendanceConsecutiveDataWrapper.DisplayList.Count; i < n; i++) {
                AttendanceConsecutiveDataWrapper.Data data = AttendanceConsecutiveDataWrapper.DisplayList[i];
                if ((data != null) && (data.Product != null)) {
                    PreloadControl.AddDownloadPath("Attendance", data.Product.IconPath);
                }
            }

            foreach (AttendanceDataWrapper.Data data in AttendanceDataWrapper.Map.Values) {
                if (data != null) {
                    PreloadControl.AddDownloadPath("Attendance", data.PackageIconPath);
                }
            }

            // This indicator is completed only from the popup's open callback, so it covers both
            // the texture preload and the scene load.
            LoadingIndicator.Active(1003);
            PreloadControl.PreloadTexture(
                                "Attendance",
                                () => {
                                    AttendancePopup.Param param = new AttendancePopup.Param();
                                    param.title = LocaleControl.GetString(6026, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                                    param.btnOkText = LocaleControl.GetString(6026, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                                    param.onClickedItemHandler = OnClickedItem;
                                    param.onAutoReceive = OnAutoReceive;
                                    param.noticeDayChanged = NoticeDayChanged;
                                    param.noticeMonthChanged = NoticeMonthChanged;
                                    // Time, consecutive count and last consecutive entry are
                                    // passed as functions, so the popup reads live values each
                                    // time it calls them rather than values fixed at opening.
                                    param.timeFunc = () => TimeControl.CurrentTime;
                                    param.consecutiveCount = () => AttendanceControl.ConsecutiveCount;
                                    param.lastConsecutive = () => AttendanceConsecutiveDataWrapper.LastConsecutive;
                                    // Month value and text use the time taken when
                                    // OpenAttendancePopup began, not when preloading finished.
                                    param.monthValue = now.Month;
                                    param.monthText = GetMonthText(now.Month);
                                    // Fills a consecutive-reward cell from the display list entry
                                    // at index; a null entry leaves the view's own param
                                    // unchanged, and a null Quantity becomes short.MinValue.
                                    param.consecutiveFunc = (view, index) => {
                                        ConsecutionItemView.Param itemParam = view.GetParam();
                                        AttendanceConsecutiveDataWrapper.Data data = AttendanceConsecutiveDataWrapper.DisplayList[index];
                                        if (data != null) {
                                            itemParam.day = data.Consecutive;
                                            if (data.Product != null) {
                                                itemParam.icon = data.Product.Icon;
                                                itemParam.iconType = data.Product.IconType;
                                                itemParam.iconDownloadPath = data.Product.IconPath;
                                                itemParam.iconQuantity = (data.Product.Quantity != null ? (int)data.Product.Quantity : short.MinValue);
                                                itemParam.productTextColor = data.IconTextColor;
                                            }
                                        }
                                        return itemParam;
                                    };
                                    // Fills a calendar cell for the given day; days with no entry
                                    // or no Data keep the view's param as it is, while entries
                                    // with Data are drawn disabled and unmasked at 0.6 scale with
                                    // the package icon, quantity and text.
                                    param.calendarFunc = (view, day) => {
                                        CalendarItemView.Param itemParam = view.GetParam();
                                        AttendanceControl.AttendanceItem attendanceItem = AttendanceControl.Find(day);
                                        if (attendanceItem != null) {
                                            itemParam.isReward = attendanceItem.IsTakeReward;
                                            if (attendanceItem.Data != null) {
                                                itemParam.state = CalendarItemView.STATE.Disable;
                                                itemParam.mask = CalendarItemView.MASK.None;
                                                itemParam.scale = new Vector3(0.6f, 0.6f, 1f);
                                                itemParam.iconType = attendanceItem.Data.PackageIconType;
                                                itemParam.icon = attendanceItem.Data.PackageIcon;
                                                itemParam.iconDownloadPath = attendanceItem.Data.PackageIconPath;
                                                itemParam.iconQuantity = attendanceItem.Data.PackageQuantity;
                                                itemParam.productText = attendanceItem.Data.IconText;
                                                itemParam.productTextColor = attendanceItem.Data.IconTextColor;
                                            }
                                        }
                                        return itemParam;
                                    };

                                    // Pressing any popup button closes the presenter; the open
                                    // callback ends the loading indicator started before the
                                    // preload.
                                    Popup.OpenByScene(
                                                "Popup_Attendance",
                                                param,
                                                (pop, btn) => {
                                                    Close(true);
                                                },
                                                pop => {
                                                    LoadingIndicator.Complete();
                                                });
                                });
        }

        /// <summary>
        /// Returns true when the current month differs from LastOpenTime's month, after hiding the
        /// popup and opening a notice; the refresh then continues in NoticeMonthChangedStep2 once
        /// the notice is dismissed, so the caller must stop. When the months match it returns false
        /// and leaves the popup untouched.
        /// </summary>
        private bool NoticeMonthChanged(AttendancePopup attendancePopup) {
            if (TimeControl.CurrentTime.Month != AttendanceControl.LastOpenTime.Month) {
                attendancePopup.Hide();

                MessagePopup.Param param = new MessagePopup.Param();
                param.title = LocaleControl.GetString(6027, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                param.message = LocaleControl.GetString(6027, LocaleControl.LanguageBuiltInType, LocaleType.Message);
                param.btnOkText = LocaleControl.GetString(6027, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                Popup.Open("Popup_Notice_1Btn", param,
                    (popup, btn) => {
                        NoticeMonthChangedStep2(attendancePopup);
                    });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds both display lists and fetches attendance info again. On success it moves
        /// LastOpenTime to now, so later rollover checks start from the new month, then clears
        /// isReceive and refreshes and shows the popup for that month. The month text here comes
        /// from AttendanceControl.GetMonthText, not from this class's own method.
        /// </summary>
        private void NoticeMonthChangedStep2(AttendancePopup popup) {
            AttendanceDataWrapper.UpdateDisplayList();
            AttendanceConsecutiveDataWrapper.UpdateDisplayList();

            LoadingIndicator.Active(18);
            AttendanceControl.GetAttendanceInfo(result => {
                LoadingIndicator.Complete();
                switch (result) {
                    case 1000:
                        DateTime now = TimeControl.CurrentTime;

                        AttendanceControl.LastOpenTime = now;
                        int month = now.Month;
                        string monthText = AttendanceControl.GetMonthText(now.Month);

                        popup.isReceive = false;
                        popup.Refresh(month, monthText, true);
                        popup.Show();

                        break;

                    default:
                        OpenExceptionPopup();
                        break;
                }
            });
        }

        /// <summary>
        /// Detects a day change only within the same month: with LastOpenTime on 31 March and now
        /// on 1 April the months differ, so this returns false and NoticeMonthChanged handles the
        /// case. On a day change it hides the popup, opens a notice and returns true.
        /// </summary>
        private bool NoticeDayChanged(AttendancePopup attendancePopup) {
            DateTime now = TimeControl.CurrentTime;

            if (now.Month == AttendanceControl.LastOpenTime.Month) {
                if (now.Day != AttendanceControl.LastOpenTime.Day) {
                    attendancePopup.Hide();

                    MessagePopup.Param param = new MessagePopup.Param();
                    param.title = LocaleControl.GetString(6028, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                    param.message = LocaleControl.GetString(6028, LocaleControl.LanguageBuiltInType, LocaleType.Message);
                    param.btnOkText = LocaleControl.GetString(6028, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                    Popup.Open("Popup_Notice_1Btn", param,
                        (popup, btn) => {
                            // LastOpenTime takes the time at the moment OK is pressed, while the
                            // month and text below come from now, which was captured when the
                            // check ran.
                            AttendanceControl.LastOpenTime = TimeControl.CurrentTime;
                            int month = now.Month;
                            string monthText = AttendanceControl.GetMonthText(now.Month);

                            attendancePopup.RefreshSelectedCalendarItem();
                            attendancePopup.isReceive = false;
                            attendancePopup.Refresh(month, monthText, true);
                            attendancePopup.Show();
                        });
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the rollover checks first, day before month; if either one fires, the click is
        /// dropped and the popup is refreshed after the notice. Otherwise a click on today's entry
        /// claims it, and a click on any other day opens the reward preview only for package
        /// entries; other days do nothing.
        /// </summary>
        private void OnClickedItem(AttendancePopup popup, int index, int day) {
            if (NoticeDayChanged(popup) || NoticeMonthChanged(popup)) {
                return;
            }

            AttendanceControl.AttendanceItem attendanceItem = AttendanceControl.Find(day);
            if ((attendanceItem != null) && (attendanceItem.Data != null)) {
                DateTime now = TimeControl.CurrentTime;

                // Compares the day of month with the entry's Days; package and non-package entries
                // both hide the popup and claim through the same TakeReward call.
                if (now.Day == attendanceItem.Data.Days) {
                    switch (attendanceItem.Data.IsPackage) {
                        case false:
                            popup.Hide();
                            TakeReward(popup, index);
                            break;

                        case true:
                            popup.Hide();
                            TakeReward(popup, index);
                            break;
                    }
                }
                else {
                    // On other days only package entries respond, opening a preview whose close
                    // shows the attendance popup again.
                    if (attendanceItem.Data.IsPackage) {
                        popup.Hide();
                        OpenAttendanceRewardPopup(attendanceItem,
                                                    () => {
                                                        popup.Show();
                                                    });
                    }
                }
            }
        }

        /// <summary>
        /// Sends the attendance check with the "attendanceReward" label and passes the
        /// consecutive-reward flag from the response on to TakeRewardStep2. Result -12009 shows the
        /// already-taken notice and then reshows the popup; any other result besides 1000 opens the
        /// exception popup.
        /// </summary>
        private void TakeReward(AttendancePopup popup, int index) {
            string invenText = "attendanceReward";

            LoadingIndicator.Active(19);
            AttendanceControl.CheckAttendance(
                                    (result, isReceiveConsecutiveReward) => {
                                        LoadingIndicator.Complete();
                                        switch (result) {

                                            case 1000:
                                                TakeRewardStep2(popup, index, isReceiveConsecutiveReward);
                                                break;

                                            case -12009:
                                                OpenAlreadyTakeRewardPopup(() => {
                                                    popup.Show();
                                                });
                                                break;

                                            default:
                                                OpenExceptionPopup();
                                                break;
                                        }
                                    },
                                    invenText);
        }

        /// <summary>
        /// Fetches attendance info again after a successful check so the data reflects the claim,
        /// then plays the receive animation at index. It adds an attendance local notice, plus a
        /// consecutive one only when the check reported a consecutive reward.
        /// </summary>
        private void TakeRewardStep2(AttendancePopup popup, int index, bool isReceiveConsecutiveReward) {
            LoadingIndicator.Active(20);
            AttendanceControl.GetAttendanceInfo(result => {
                LoadingIndicator.Complete();
                switch (result) {
                    case 1000:
                        popup.PlayReceive(index, isReceiveConsecutiveReward);

                        LocalNoticeControl.AddLocalNotice(LocalNoticeControl.TitleType.Attendance, LocaleControl.GetString(20403240));
                        if (isReceiveConsecutiveReward) {
                            LocalNoticeControl.AddLocalNotice(LocalNoticeControl.TitleType.AttendanceConsecutive, LocaleControl.GetString(20403240));
                        }
                        break;

                    default:
                        OpenExceptionPopup();
                        break;
                }
            });
        }

        /// <summary>
        /// Plays the consecution receive animation at index with an empty completion callback.
        /// </summary>
        private void OnAutoReceive(AttendancePopup popup, int index) {
            popup.PlayReceiveConsecution(index,
                                        () => {
                                        });
        }

        /// <summary>
        /// Builds the reward preview for an entry; plusCount is one less than the product count,
        /// e.g. 3 products give 2. The cell function reads Products by index, and the OK callback
        /// runs callback when it is not null.
        /// </summary>
        private void OpenAttendanceRewardPopup(AttendanceControl.AttendanceItem item, Action callback) {
            AttendanceRewardPopup.Param param = new AttendanceRewardPopup.Param();
            param.title = LocaleControl.GetString(6029, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.btnOkText = LocaleControl.GetString(6029, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            param.message = item.Data.popupMessage;
            param.itemCount = item.Data.Products.Count;
            param.plusCount = item.Data.Products.Count - 1;

            param.calendarFunc = (view, index) => {
                CalendarRewardItemView.Param itemParam = view.GetParam();

                if ((item != null) && (item.Data != null)) {
                    itemParam.iconType = item.Data.Products[index].IconType;
                    itemParam.iconDownloadPath = item.Data.Products[index].BigIconPath;
                    itemParam.iconQuantity = (int)item.Data.Products[index].Quantity;
                    itemParam.isMaxCountReward = (rewardMaxCount == item.Data.Products.Count ? true : false);
                    itemParam.productText = item.Data.Products[index].Name;

                    // Profile icons always use profileScale; other icons use maxCountBasicScale
                    // when there are exactly rewardMaxCount products, e.g. 5, and basicScale for
                    // any other count.
                    switch (item.Data.Products[index].IconType) {
                        case IconType.Profile:
                            itemParam.scale = profileScale;
                            break;

                        default:
                            if (rewardMaxCount == item.Data.Products.Count) {
                                itemParam.scale = maxCountBasicScale;
                            }
                            else {
                                itemParam.scale = basicScale;
                            }
                            break;
                    }
                }

                return itemParam;
            };

            Popup.Open("Popup_Attendance_Reward", param,
                        (pop, btn) => {
                            if (callback != null) {
                                callback();
                            }
                        });
        }

        /// <summary>
        /// Shows a one-button notice and runs callback, if set, when it is dismissed.
        /// </summary>
        private void OpenAttendanceReceivePopup(Action callback) {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6030, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.btnOkText = LocaleControl.GetString(6030, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            param.message = LocaleControl.GetString(6030, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            Popup.Open("Popup_Notice_1Btn", param,
                        (popup, btn) => {
                            if (callback != null) {
                                callback();
                            }
                        });
        }

        /// <summary>
        /// One-button notice opened when the check returns -12009; its callback reshows the
        /// attendance popup.
        /// </summary>
        private void OpenAlreadyTakeRewardPopup(Action callback) {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.message = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(6031, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            Popup.Open("Popup_Notice_1Btn", param,
                        (popup, btn) => {
                            if (callback != null) {
                                callback();
                            }
                        });
        }

        /// <summary>
        /// Shows a one-button error notice; dismissing it calls SystemControl.Reset rather than
        /// returning to the popup.
        /// </summary>
        private void OpenExceptionPopup() {
            MessagePopup.Param param = new MessagePopup.Param();
            param.title = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Title);
            param.message = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Message);
            param.btnOkText = LocaleControl.GetString(6032, LocaleControl.LanguageBuiltInType, LocaleType.Button);
            Popup.Open("Popup_Notice_1Btn", param,
                        (popup, btn) => {
                            SystemControl.Reset();
                        });
        }
    }
}
