/*
 * Schedules and cancels Android local notifications through a Java class called by name. Each
 * notification uses its NotificationType value as its ID, so a later send or cancel of the same
 * type addresses the same entry. Open must come first: sends and cancels do nothing before Open or
 * in the editor. Suspending or quitting schedules a reminder 30 days out, and resuming cancels it.
 * The IsAvailable setter stores a preference and schedules or cancels the two card pack
 * notifications from their cooldowns.
 */
using System;
using System.Collections.Generic;
using Ext.Debugging;
using Sysb;
using Ext.Unity3D;
using UnityEngine;
namespace Quaretra
{
    public static class NotificationControl
    {
        private static string localNotificationClassName = "com.quaretra.fcm.LocalNotificationManager";

        //********************************************
        //            SYSTEM NOTIFICATION
        //********************************************
        private static long addMilliseconds;

        public static bool IsAvailable
        {
            // Reads as enabled when the preference has never been written.
            get { return 1 == PlayerPrefs.GetInt("notification", 1); }
            set
            {
                PlayerPrefs.SetInt("notification", value ? 1 : 0);
                if (value)
                {
                    var data = ADControl.GetData(ADType.CARDPACK1);
                    DateTime localNow = TimeControl.CurrentTime;
                    // Ready time is the last open plus coolTimeHour hours; coolTimeHour 4 puts it
                    // 14,400 seconds after LastOpenTime.
                    DateTime localResetTime = data.LastOpenTime.AddSeconds(data.data.coolTimeHour * 3600);
                    TimeSpan timeSpan = localResetTime - localNow;

                    // CompareTo gives less than 1 when now is earlier than or equal to the ready
                    // time, so a pack still cooling down gets a notification due when it becomes
                    // ready; a pack already ready gets none.
                    if (localNow.CompareTo(localResetTime) < 1)
                        SendLocalNotification(NotificationType.FREE_PREMIUM_CARD_PACK, (long)timeSpan.TotalMilliseconds, LocaleControl.GetString(20403260),
                            LocaleControl.GetString(20403261));

                    data = ADControl.GetData(ADType.CARDPACK2);
                    localResetTime = data.LastOpenTime.AddSeconds(data.data.coolTimeHour * 3600);
                    timeSpan = localResetTime - localNow;
                    if (localNow.CompareTo(localResetTime) < 1)
                        SendLocalNotification(NotificationType.FREE_NORMAL_CARD_PACK, (long)timeSpan.TotalMilliseconds, LocaleControl.GetString(20403260),
                            LocaleControl.GetString(20403261));
                }
                else
                {
                    CancelNotification(NotificationControl.NotificationType.FREE_NORMAL_CARD_PACK);
                    CancelNotification(NotificationControl.NotificationType.FREE_PREMIUM_CARD_PACK);
                }
            }
        }

        public static bool IsOpened { get; private set; }

        public static void Open()
        {
            Close();
            IsOpened = true;
            CalcAddMilliseconds();

            // Opening clears a pending 30-day reminder left by an earlier suspend or quit.
            CancelEveryTimeNotifications();
        }

        public static void Close()
        {
            // Close only clears the flag; notifications already scheduled stay pending.
            if (IsOpened)
            {
                IsOpened = false;
            }
        }

        public static void CancelEveryTimeNotifications()
        {
            if (IsOpened)
            {
                var types = new List<NotificationType>();
                types.Add(NotificationType.NOT_PLAY_30DAYS);
                CancelNotifications(types);
            }
        }

        public enum NotificationType
        {
            INVALID = 0,
          NOT_PLAY_30DAYS = 1,				// 접속 안한지 어느새 ?일 지남   last_login 상태에서 30일
          FREE_PREMIUM_CARD_PACK = 2,		// 충전소 프리미엄 카드팩 무료
          FREE_NORMAL_CARD_PACK = 3,		// 충전소 노말 카드팩 무료
        }

        /// <summary>
        /// Returns the ID used, or 0 when skipped in the editor, before Open or for INVALID.
        /// </summary>
        public static int SendLocalNotification(NotificationType type, long delayMs, string title, string message)
        {
            // 지원 플랫폼에서만 동작되도록 처리
            if (Application.isEditor == true || IsOpened == false || type == NotificationType.INVALID)
                return 0;

            int notificationId = (int)type;

            AndroidJavaClass localNotification = new AndroidJavaClass(localNotificationClassName);
            if (localNotification != null)
            {
                localNotification.CallStatic("SetNotification", notificationId, delayMs, title, message, SystemBridge.BundleIdentifier);
            }
            return notificationId;
        }

        public static void CancelNotification(NotificationType type)
        {
            if (Application.isEditor == true || IsOpened == false || type == NotificationType.INVALID)
                return;

            int notificationId = (int)type;

            AndroidJavaClass localNotification = new AndroidJavaClass(localNotificationClassName);
            if (localNotification != null)
            {
                localNotification.CallStatic("CancelPendingNotification", notificationId);
            }
        }

        public static void CancelNotifications(List<NotificationType> types)
        {
            if (Application.isEditor == true || IsOpened == false)
                return;

            for (int i = 0; i < types.Count; i++)
            {
                // INVALID ends the loop, so types listed after it are not cancelled.
                if (types[i] == NotificationType.INVALID)
                    break;

                int notificationId = (int)types[i];

                AndroidJavaClass localNotification = new AndroidJavaClass(localNotificationClassName);
                if (localNotification != null)
                {
                    localNotification.CallStatic("CancelPendingNotification", notificationId);
                }
            }
        }

        /// <summary>
        /// Multiplies plusDay by the milliseconds in a day: 30 × 86,400,000.
        /// </summary>
        public static void CalcAddMilliseconds()
        {
            addMilliseconds = NotificationControl.plusDay*86400000;
        }

        private static readonly long plusDay = 30L;

        public static void AppSuspend()
        {
            if (IsOpened == false)
                return;

            // A zero delay is recomputed before sending so the reminder is never scheduled with no
            // delay.
            if (addMilliseconds == 0)
                CalcAddMilliseconds();

            // Resending reuses ID 1, so the scheduled reminder is addressed under the same ID each
            // time.
            SendLocalNotification(NotificationType.NOT_PLAY_30DAYS, addMilliseconds, "SUPERSTAR STAGE", LocaleControl.GetString(20403900));
        }

        public static void AppResume()
        {
            CancelEveryTimeNotifications();
        }

        public static void ApplicationQuit()
        {
            if (IsOpened == false)
                return;

            if (addMilliseconds == 0)
                CalcAddMilliseconds();
            SendLocalNotification(NotificationType.NOT_PLAY_30DAYS, addMilliseconds, "SUPERSTAR STAGE", LocaleControl.GetString(20403900));
        }
    }
}
