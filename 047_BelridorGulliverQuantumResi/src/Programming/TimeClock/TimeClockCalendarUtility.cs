/*
 * Static helpers for a time clock calendar. They turn clicks made with Ctrl or Shift into a list
 * of selected dates, report whether events fall on those dates, and format one month's selection
 * as text. Several checks return a tri-state bool?: true when every selected date matches, null
 * when only some match, and false when none match. The Shift anchor is one static field shared by
 * every caller, so a Shift-click ranges from the last anchored date until ClearShiftSelectedDate
 * drops it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming.TimeClock
{
    public static class TimeClockCalendarUtility
    {
        private static ObservableCollection<BelridorTime> timeTypes;
        private const uint NoonInHoursAfterMidnight = 12U;
        private const string space = " ";
        private const string comma = ",";
        private const string monthFormat = "MMMM";
        private const string sperator = "-";
        /// <summary>
        /// Anchor for Shift ranges. A plain click or a Ctrl click sets it, and a Shift click leaves
        /// it alone, so repeated Shift-clicks all range from the same date.
        /// </summary>
        private static DateTime? shiftSelectedDate;

        public static bool IsEventAssociatedWithAnyDate(List<DateTime> selectedDates, TimeClockModelView timeClock)
        {
            // Stops at the first date that has any by-date event, and null inputs give false.
            var result = false;

            if (selectedDates != null && timeClock != null)
            {
                foreach (var sd in selectedDates)
                {
                    if (timeClock.GetByDateEventsOnADate(sd).Any())
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        public static bool? GetStateOfRepeatOverrideEvents(List<DateTime> selectedDates, TimeClockModelView timeClock)
        {
            // Counts the dates on which at least one non-weekly recurring event occurs. Null or
            // empty input also gives false.
            bool? repeatOverrideState = false;

            if (timeClock != null && selectedDates != null && selectedDates.Any())
            {
                var selectedDateswithRepeateOverride = 0;
                foreach (var selectedDate in selectedDates)
                {
                    if (timeClock.TimeClockEventModelViewCollection.Any(tce => !tce.IsWeeklyEvent && tce.DoesEventOccurOnDate(selectedDate) && tce.IsRecurring))
                    {
                        selectedDateswithRepeateOverride++;
                    }
                }

                if (selectedDateswithRepeateOverride == selectedDates.Count)
                {
                    repeatOverrideState = true;
                }
                else if (selectedDateswithRepeateOverride > 0)
                {
                    repeatOverrideState = null;
                }
            }

            return repeatOverrideState;
        }

        public static bool? AreAllDatesAssociatedWithTimeClockEvent(TimeClockEventModelView timeClockEventModelView, IEnumerable<DateTime> selectedDates)
        {
            bool? isInclusive = false;

            var count = 0;
            // Dates are counted only when the event belongs to a TimeClockModelView; otherwise
            // count stays 0.
            if (timeClockEventModelView.ParentModelView is TimeClockModelView)
            {
                count = selectedDates.Count(dateTime => timeClockEventModelView.IsScheduledOnDate(CustomDate.FromDateTime(dateTime)));
            }

            // An empty date set also lands here, because 0 equals 0, so it reports true.
            if (count == selectedDates.Count())
            {
                isInclusive = true;
            }
            else if (count > 0)
            {
                isInclusive = null;
            }

            return isInclusive;
        }

        /// <summary>
        /// Builds text such as "March 1st-3rd, 5th". Runs are found by Day values that rise by one,
        /// in the order given, and only runs of three or more collapse into a range. Days 1, 2, 3,
        /// 5 give 1st-3rd, 5th, while days 1, 2, 5 give 1st, 2nd, 5th. The list must hold at least
        /// one date, because index 0 supplies the month name.
        /// </summary>
        public static string GetDatesInMonth(List<DateTime> selectedDatesInMonth, int monthCount)
        {
            var dates = new List<string>();
            var len = selectedDatesInMonth.Count;

            int start = 0;
            while (start < len)
            {
                var end = start + 1;
                if (end < len)
                {
                    end = start + 1;
                    for (; end < len; end++)
                    {
                        if (selectedDatesInMonth[end].Day != selectedDatesInMonth[end - 1].Day + 1)
                        {
                            break;
                        }
                    }

                    // A run of two falls through, so the step below adds only its first day and
                    // the next pass starts at the second.
                    if (end - start > 2)
                    {
                        var sdate = string.Format("{0}{1}{2}", Format(selectedDatesInMonth[start], "DDDD"), sperator, Format(selectedDatesInMonth[end - 1], "DDDD"));
                        dates.Add(sdate);
                        start = end;
                    }
                }

                // Adds a single day. After a collapsed range, start equals end here, so nothing is
                // added.
                if (end - start >= 1)
                {
                    dates.Add(Format(selectedDatesInMonth[start], "DDDD"));
                    start++;
                }
            }

            return string.Format(monthCount == 1 ? "{0} {1}" : "[{0} {1}]", selectedDatesInMonth[0].ToString(monthFormat), string.Join(", ", dates.ToArray()));
        }

        /// <summary>
        /// Reads the live keyboard modifiers. Ctrl is checked before Shift, so with both held the
        /// click toggles one date.
        /// </summary>
        public static void ToggleDateTime(this List<DateTime> selectedDates, DateTime selectedDate)
        {
            // A plain click, or a click in a different year from the last selected date, replaces
            // the selection with that one date and makes it the anchor.
            if (!IsCrtlPressed() && !IsShiftPressed() || IsNotOfSameYear(selectedDates, selectedDate))
            {
                selectedDates.Clear();
                shiftSelectedDate = selectedDate;
                selectedDates.Add(selectedDate);
                return;
            }

            if (IsCrtlPressed())
            {
                if (selectedDates.Contains(selectedDate))
                {
                    selectedDates.Remove(selectedDate);
                }
                else
                {
                    // Inserts before the first later date, so an ascending list stays sorted. For
                    // example, adding the 4th to 1st, 3rd, 7th inserts at index 2.
                    var i = 0;
                    foreach (var sd in selectedDates)
                    {
                        if (selectedDate.CompareTo(sd) < 0)
                        {
                            break;
                        }

                        i++;
                    }

                    selectedDates.Insert(i, selectedDate);
                }

                shiftSelectedDate = selectedDate;
                return;
            }

            if (IsShiftPressed())
            {
                selectedDates.Clear();
                // With no anchor yet, Shift acts like a plain click.
                if (shiftSelectedDate == null)
                {
                    selectedDates.Add(selectedDate);
                    shiftSelectedDate = selectedDate;
                    return;
                }

                var start = shiftSelectedDate.Value;
                var end = selectedDate;
                // Orders the ends so a Shift-click before the anchor works too: with the anchor on
                // the 10th, a click on the 6th selects the 6th through the 10th.
                if (shiftSelectedDate.Value.CompareTo(selectedDate) > 0)
                {
                    start = selectedDate;
                    end = shiftSelectedDate.Value;
                }

                // Adds every day inclusively. The list was cleared first, so an earlier Ctrl
                // selection is discarded.
                for (var d = start; d <= end; d = d.AddDays(1))
                {
                    selectedDates.Add(d);
                }
            }
        }

        public static void ClearShiftSelectedDate()
        {
            shiftSelectedDate = null;
        }

        public static string Format(this DateTime dateTime, string format)
        {
            var value = string.Empty;
            // Only DDDD is handled, giving the day with an English ordinal suffix; any other
            // format returns an empty string. Days 11, 12 and 13 fall to the default, for example
            // 12th, while day 22 gives 22nd.
            if (format == "DDDD")
            {
                value = dateTime.Day.ToString();
                switch (dateTime.Day)
                {
                    case 1:
                    case 21:
                    case 31:
                        value += "st";
                        break;

                    case 2:
                    case 22:
                        value += "nd";
                        break;

                    case 3:
                    case 23:
                        value += "rd";
                        break;

                    default:
                        value += "th";
                        break;
                }
            }

            return value;
        }

        public static ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // Loads the grouped time types on the first read only; later reads return the same
                // cached collection.
                if (timeTypes == null)
                {
                    FillTimeTypes();
                }

                return timeTypes;
            }
        }

        private static void FillTimeTypes()
        {
            if (timeTypes == null)
            {
                timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
            }
        }

        private static bool IsNotOfSameYear(List<DateTime> selectedDates, DateTime selectedDate)
        {
            var isNotOfSameYear = false;
            if (selectedDates.Count != 0)
            {
                // Only the last date in the list is compared with the clicked date.
                isNotOfSameYear = !(selectedDates.Last().Year == selectedDate.Year);
            }

            return isNotOfSameYear;
        }

        /// <summary>
        /// Checks to see whether the Crtl Button is pressed
        /// </summary>
        /// <returns>If Ctrl Key is pressed</returns>
        private static bool IsCrtlPressed()
        {
            return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        /// <summary>
        /// Checks to see whether the Shift Button is pressed
        /// </summary>
        /// <returns>If Shift Key is pressed</returns>
        private static bool IsShiftPressed()
        {
            return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
        }
    }
}
