/*
 * Shows a monthly attendance calendar next to a list of consecutive-attendance bonus items, taking
 * every cell's contents, state and reward action from delegates in Param. OnBuild binds each
 * calendar cell's Receipt event to onClickedItemHandler and then calls Refresh. Refresh redraws
 * the bonus items before the calendar, so lastConsecutive and prevConsecutive are set before the
 * cells choose their masks. The cell masked Today becomes selectedCalendarItem, and until
 * isReceive is true a touch on the overlay or the back key forwards a click to that cell.
 * PlayReceive and PlayReceiveConsecution start a check effect, then a coroutine that waits for the
 * item's animation before refreshing the calendar or raising automatic bonus receipts.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class AttendancePopup : Popup
    {
        /// <summary>
        /// Every callback gets this popup so the caller can drive it back, for example by calling
        /// PlayReceive or Refresh.
        /// </summary>
        public class Param : Popup.Param
        {
            /// <summary>
            /// Receives the zero-based cell index and the one-based day derived from it.
            /// </summary>
            public Action<AttendancePopup, int, int> onClickedItemHandler;
            /// <summary>
            /// Called by CheckConsecutiveState with the index of a bonus item that has been reached
            /// but is not yet checked.
            /// </summary>
            public Action<AttendancePopup, int> onAutoReceive;
            /// <summary>
            /// A true result from either notice delegate makes OnClickOverride stop and return
            /// false, so the day check runs first and can pre-empt the month check.
            /// </summary>
            public Func<AttendancePopup, bool> noticeDayChanged;
            public Func<AttendancePopup, bool> noticeMonthChanged;

            public Func<DateTime> timeFunc;
            /// <summary>
            /// Read on every refresh; bonus items whose day is at or below this count are shown as
            /// Checked.
            /// </summary>
            public Func<short> consecutiveCount;
            public Func<int> lastConsecutive;

            public string consecutiveBonusText;
            public string infoText;
            public int monthValue;
            public string monthText;

            /// <summary>
            /// Factory called once per bonus item with its list index; the popup then overwrites
            /// the state it returns.
            /// </summary>
            public Func<ConsecutionItemView, int, ConsecutionItemView.Param> consecutiveFunc;
            /// <summary>
            /// Factory called once per cell with the one-based day; the popup then overwrites its
            /// state, mask, past flag and day for days inside the current month.
            /// </summary>
            public Func<CalendarItemView, int, CalendarItemView.Param> calendarFunc;
        }

        [Serializable]
        class Table
        {
            public int column;
            public int row;
        }

        [SerializeField]
        Table calendarArray;

        [SerializeField]
        Vector2 calendarInterval = new Vector2(81.0f, -96.0f);

        [SerializeField]
        List<CalendarItemView> calendarItems;

        [SerializeField]
        int consecutionCount;

        [SerializeField]
        List<ConsecutionItemView> consecutionItems;

        [SerializeField]
        float consecutionStartPos = 148.0f;

        [SerializeField]
        Vector2 consecutionInterval = new Vector2(0.0f, -76.0f);

        /// <summary>
        /// Overlay that stays active while today's reward is unclaimed; GetMaskStateOnCalendar
        /// hides it once today's cell is rewarded.
        /// </summary>
        [SerializeField]
        Image touchArea;

        [SerializeField]
        Text monthValue;

        [SerializeField]
        Text monthText;

        /// <summary>
        /// Moved onto the focused cell's local position, so the focus and effect children appear
        /// over that cell.
        /// </summary>
        [SerializeField]
        GameObject container;

        [SerializeField]
        GameObject containerFocus;

        [SerializeField]
        GameObject containerEffect;

        [SerializeField]
        Animation containerEffectAnim;

        /// <summary>
        /// Gates OnClickOverride and OnBack; set when today's cell reports a reward or when a
        /// receive animation finishes.
        /// </summary>
        public bool isReceive;

        CalendarItemView selectedCalendarItem = null;

        /// <summary>
        /// Both are written only by CheckLastConsecutiveDay and are not reset between refreshes; a
        /// difference between them turns rewarded cells to the Changed mask.
        /// </summary>
        int lastConsecutive;
        int prevConsecutive;

        /// <summary>
        /// Cleared while a receive coroutine runs so touches are ignored; RefreshCalendar sets it
        /// back.
        /// </summary>
        bool isTouchArea;

        protected override void OnBuild()
        {
            base.OnBuild();

            // Captured by the Receipt lambdas below, so a click uses the Param that was active at
            // build time.
            var param = paramBuffer as Param;

            isReceive = false;
            touchArea.gameObject.SetActive(true);
            isTouchArea = true;
            selectedCalendarItem = null;

            for (int i = 0; i < calendarItems.Count; i++)
            {
                // Each cell's GameObject name must parse as its zero-based index, or int.Parse
                // throws; a cell named "4" reports index 4 and day 5.
                calendarItems[i].BindEvent(CalendarItemView.EVENT.Receipt,
                    (evt, arg) =>
                    {
                        var go = (GameObject)arg;

                        var index = int.Parse(go.name);
                        var day = index + 1;

                        if (null != param.onClickedItemHandler)
                        {
                            param.onClickedItemHandler(this, index, day);
                        }
                    });
            }

            // isBuild is true here, so cells that are already rewarded show Check rather than
            // Changed on first display.
            Refresh(param.monthValue, param.monthText, true);
        }

        protected override bool OnClickOverride(GameObject go)
        {
            if (false == isTouchArea)
            {
                return false;
            }

            var param = paramBuffer as Param;

            if (true == param.noticeDayChanged(this))
            {
                return false;
            }
            else if (true == param.noticeMonthChanged(this))
            {
                return false;
            }

            if (false == isReceive)
            {
                selectedCalendarItem.OnClick(selectedCalendarItem.gameObject);
                return false;
            }

            return true;
        }

        public override void OnBack()
        {
            if (false == isReceive)
            {
                OnClick(touchArea.gameObject);
                return;
            }

            base.OnBack();
        }

        /// <summary>
        /// Bonus items are refreshed before the calendar because their pass sets lastConsecutive
        /// and prevConsecutive, which the calendar masks depend on.
        /// </summary>
        public void Refresh(int monthValue, string monthText, bool isBuild = false)
        {
            this.monthValue.text = monthValue.ToString();
            this.monthText.text = monthText;

            RefreshConsecutive();
            RefreshCalendar(isBuild);

            // Reapplies the touch logic, so if today is still unclaimed the click is forwarded to
            // today's cell again.
            if (null != selectedCalendarItem)
            {
                OnClickOverride(selectedCalendarItem.gameObject);
            }
        }

        /// <summary>
        /// index is a zero-based position in calendarItems and must be in range; isValid selects
        /// which branch of OnTask runs after the effect.
        /// </summary>
        public void PlayReceive(int index, bool isValid)
        {
            this.Show();

            var item = calendarItems[index];

            if (null != item)
            {
                containerFocus.gameObject.SetActive(false);
                item.PlayCheckEffect();
                container.transform.localPosition = item.transform.localPosition;

                // The signal reports cancellation once the popup object is destroyed, because
                // Unity's == null is true for destroyed objects; the coroutine then stops.
                CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null), item, isValid));
            }
        }

        public void PlayReceiveConsecution(int index, Action callback)
        {
            this.Show();

            var item = consecutionItems[index];

            if (null != item)
            {
                item.PlayCheckEffect();

                CoroutineTaskManager.AddTask(OnTaskConsecution(new CancellableSignal(() => this == null), item, callback));
            }
        }

        /// <summary>
        /// Clearing the selection keeps Refresh from forwarding a click to the previously focused
        /// cell.
        /// </summary>
        public void RefreshSelectedCalendarItem()
        {
            selectedCalendarItem = null;
        }

        /// <summary>
        /// When ignoreState is true the item views are not refreshed, but the consecutive-day
        /// tracking still runs for every item.
        /// </summary>
        void RefreshConsecutive(bool ignoreState = false, bool smooth = false)
        {
            var param = paramBuffer as Param;

            for (int i = 0; i < consecutionItems.Count; i++)
            {
                var item = consecutionItems[i];

                if (null != item)
                {
                    var p = param.consecutiveFunc(item, i);

                    if (false == ignoreState)
                    {
                        p.state = GetConsecutiveState(p.day);

                        item.Refresh(p);
                    }

                    CheckLastConsecutiveDay(p.day);
                }
            }
        }

        /// <summary>
        /// Raises onAutoReceive for each item that is still Normal although its day has been
        /// reached. For example, with a count of 5, a Normal item for day 3 fires and a Normal item
        /// for day 7 does not.
        /// </summary>
        void CheckConsecutiveState()
        {
            var param = paramBuffer as Param;

            for (int i = 0; i < consecutionItems.Count; i++)
            {
                var item = consecutionItems[i];

                if (null != item)
                {
                    if (item.State == ConsecutionItemView.STATE.Normal && item.DayValue <= param.consecutiveCount())
                    {
                        var p = paramBuffer as Param;

                        if (null != p.onAutoReceive)
                        {
                            p.onAutoReceive(this, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a count of 5, day 3 maps to Checked and day 7 maps to Normal.
        /// </summary>
        ConsecutionItemView.STATE GetConsecutiveState(short consecutive)
        {
            var param = paramBuffer as Param;

            var consecutiveCount = param.consecutiveCount();

            if (consecutive <= consecutiveCount)
            {
                return ConsecutionItemView.STATE.Checked;
            }

            return ConsecutionItemView.STATE.Normal;
        }

        /// <summary>
        /// Resets the focus, the effect and touch handling, then rebuilds every cell; a cell masked
        /// Today becomes the selection and receives the focus.
        /// </summary>
        void RefreshCalendar(bool isBuild = false)
        {
            var param = paramBuffer as Param;

            containerFocus.gameObject.SetActive(false);
            containerEffect.gameObject.SetActive(false);

            isTouchArea = true;

            var now = param.timeFunc();

            for (int i = 0; i < calendarItems.Count; i++)
            {
                var item = calendarItems[i];

                if (null != item)
                {
                    var day = i + 1;

                    var p = param.calendarFunc(item, day);

                    // Cells past the month's length keep whatever state calendarFunc returned; in
                    // a 30-day month, indexes 30 and up are left as returned.
                    var isVisibleDay = IsVisibleDay(now, i);

                    if (true == isVisibleDay)
                    {
                        p.state = CalendarItemView.STATE.Enable;
                        p.mask = GetMaskStateOnCalendar(now, day, p.isReward, isBuild);
                        p.isPast = day < now.Day ? true : false;
                        p.day = day;

                        switch (p.mask)
                        {
                            // Only the Today mask needs extra work; for every other mask the cell
                            // refresh below is enough.
                            case CalendarItemView.MASK.Today:
                                {
                                    selectedCalendarItem = item;

                                    container.transform.localPosition = item.transform.localPosition;

                                    containerFocus.gameObject.SetActive(true);
                                }
                                break;
                        }
                    }

                    item.Refresh(p, -1);
                }
            }
        }

        bool IsVisibleDay(DateTime now, int index)
        {
            var dayInMonth = DaysInMonth(now);

            return index < dayInMonth;
        }

        int DaysInMonth(DateTime now)
        {
            return DateTime.DaysInMonth(now.Year, now.Month);
        }

        /// <summary>
        /// Has a side effect: a rewarded cell on today's date marks the reward as received and
        /// hides the touch overlay.
        /// </summary>
        CalendarItemView.MASK GetMaskStateOnCalendar(DateTime now, int day, bool isReward, bool isBuild)
        {
            if (true == isReward)
            {
                if (day == now.Day)
                {
                    isReceive = true;
                    touchArea.gameObject.SetActive(false);
                }

                // Outside the build pass, a rewarded cell shows Changed when the bonus tracking
                // moved during the last refresh, and Check otherwise.
                if (prevConsecutive != lastConsecutive && false == isBuild)
                {
                    return CalendarItemView.MASK.Changed;
                }
                else
                {
                    return CalendarItemView.MASK.Check;
                }
            }
            else if (day == now.Day)
            {
                return CalendarItemView.MASK.Today;
            }
            else
            {
                return CalendarItemView.MASK.None;
            }
        }

        /// <summary>
        /// Trace with a count of 3 and items for days 1, 3 and 5 in list order: day 1 sets both
        /// values to 1, day 3 sets only last to 3, and day 5 changes nothing, so they differ. With
        /// a count of 4 both end at 3 and stay equal.
        /// </summary>
        void CheckLastConsecutiveDay(short consecutive)
        {
            var param = paramBuffer as Param;

            var consecutiveCount = param.consecutiveCount();

            if (consecutive < consecutiveCount)
            {
                lastConsecutive = consecutive;
                prevConsecutive = lastConsecutive;
            }
            else if (consecutive == consecutiveCount)
            {
                lastConsecutive = consecutive;
            }
        }

        int CalculateThisDay(DateTime now, int index)
        {
            var firstDayOfWeek = (int)FirstDayOfWeek(now);
            return index - firstDayOfWeek + 1;
        }

        DayOfWeek FirstDayOfWeek(DateTime now)
        {
            return now.AddDays(1 - now.Day).DayOfWeek;
        }

        /// <summary>
        /// If isValid is false, waits for the cell animation to stop, then marks the reward
        /// received and refreshes the calendar. Otherwise waits 0.5 s and checks for bonuses to
        /// auto-receive, leaving touch disabled until the next calendar refresh.
        /// </summary>
        IEnumerator OnTask(CancellableSignal signal, CalendarItemView item, bool isValid)
        {
            var wfef = new WaitForEndOfFrame();

            isTouchArea = false;

            if (false == isValid)
            {
                // The do-while yields at least one frame before it reads isPlaying, so an
                // animation that started this frame is seen as playing.
                do
                {
                    yield return wfef;

                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                }
                while (true == item.Anim.Ani.isPlaying);
                
                isReceive = true;
                
                RefreshCalendar();
            }
            else
            {
                yield return new WaitForSeconds(0.5f);

                CheckConsecutiveState();
            }
        }

        /// <summary>
        /// After the bonus animation finishes, the callback runs before RefreshCalendar, which
        /// turns touch handling back on.
        /// </summary>
        IEnumerator OnTaskConsecution(CancellableSignal signal, ConsecutionItemView item, Action callback)
        {
            var wfef = new WaitForEndOfFrame();

            isTouchArea = false;

            do
            {
                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (true == item.Anim.Ani.isPlaying);

            isReceive = true;

            if (null != callback)
            {
                callback();
            }

            RefreshCalendar();
        }
    }
}
