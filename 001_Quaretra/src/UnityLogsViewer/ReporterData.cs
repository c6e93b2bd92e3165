/*
 * Holds shared static state for the log viewer: which view is shown, a per-frame disable flag, an
 * ad id and hook delegates.
 */
using UnityEngine;

namespace UnityLogsViewer {
    /// <summary>
    /// Reporter 의 상태, 설정 관련 정보
    /// </summary>
    public static class ReporterData {
        public delegate void InfoDelegate();
        public delegate void TriggerDelegate();

        public enum ReportView {
            None,
            Logs,
            Info,
            Snapshot,
            AppCustomInfo,
            Symbols,
        }

        /// <summary>
        /// Each hook starts as an empty lambda, so callers can invoke it without a null check.
        /// </summary>
        public static InfoDelegate AppCustomInfo = () => { };
        public static TriggerDelegate OnInitialize = () => { };
        public static TriggerDelegate OnHide = () => { };
        public static TriggerDelegate OnShow = () => { };

        public static ReportView CurrentView = ReportView.Logs;

        public static bool DisableThisFrame = false;

        public static string AdId = "UNKNOWN";
    }
}
