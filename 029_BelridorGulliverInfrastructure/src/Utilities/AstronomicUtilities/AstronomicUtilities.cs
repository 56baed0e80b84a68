/*
 * Computes sunrise or sunset as minutes after local midnight from latitude, longitude and a
 * whole-hour offset from Greenwich, and can then shift it by a daylight-saving amount and a user
 * offset before folding it back into one day. Every public GetAstronomicTimeOfDay overload funnels
 * into CalculateAstronomicTimeOfDay, using a reference meridian of 15 degrees per hour of offset,
 * and finishes with AdjustForMidnightWraparound. The daylight-saving test works from month,
 * nth-weekday and minute-of-day rules, and CalculateDayOfMonth turns a week-of-month rule into an
 * actual day. Text helpers turn minute counts and offsets into localized strings through the
 * shared I18N readers and a time separator that is captured once.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    /// <summary>
    /// All state is static and set once when the type initializes, so there is nothing to
    /// construct. Apart from reads of the current date and culture, each method's result depends
    /// only on its arguments.
    /// </summary>
    public static class AstronomicUtilities
    {
        /// <summary>
        /// The change-log readers (022, 045) write a sync timestamp as timestamp.GetISO8601FormatString()
        /// with this namespace imported; DateTimeExtension does the formatting.
        /// </summary>
        public static string GetISO8601FormatString(this uint timestamp) => DateTimeExtension.GetISO8601FormatString(timestamp);

        /// <summary>
        /// Multiplied by the hour offset to give the reference meridian, so an offset of -5 hours
        /// gives -75 degrees.
        /// </summary>
        const int numberOfDegreesPerTimeZone = 15;
        const int numberOfHoursPerDay = 24;
        /// <summary>
        /// Both readers are fetched the same way on first use of the type. The text helpers take
        /// the before and after words from the first reader and the sunrise and sunset names from
        /// the second.
        /// </summary>
        static IBelridorI18NReaderInstance uiStringManager = BelridorI18NReader.GetReader().GetInstance();
        static IBelridorI18NReaderInstance infrastrutureStringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// This is read once from I18NManager.CurrentCulture when the type initializes and is never
        /// refreshed, so a later culture change does not alter the separator that
        /// GetOffsetDurationText uses. An empty separator falls back to a colon.
        /// </summary>
        private static string timeSeperator = string.IsNullOrEmpty(I18NManager.CurrentCulture.DateTimeFormat.TimeSeparator) == true ? ":" : I18NManager.CurrentCulture.DateTimeFormat.TimeSeparator;
        public const int MinutesPerHour = 60;
        /// <summary>
        /// The four solstice dates use the year that is current when the type initializes, and they
        /// keep it for the life of the process. The northern and southern hemispheres swap 21 June
        /// and 21 December.
        /// </summary>
        public static System.DateTime ShortestDayForNorthernHem = new DateTime(DateTime.Now.Year, 12, 21);

        public static System.DateTime ShortestDayForSouthernHem = new DateTime(DateTime.Now.Year, 6, 21);

        public static System.DateTime LongestDayForNorthernHem = new DateTime(DateTime.Now.Year, 6, 21);

        public static System.DateTime LongestDayForSouthernHem = new DateTime(DateTime.Now.Year, 12, 21);

        /// <summary>
        /// Both MinTime and MinutesPerDay are switch cases for midnight in GetFormattedTimeOfDay,
        /// so 0 and 1440 give the same text.
        /// </summary>
        public const uint MinTime = 0;


        /// <summary>
        /// 1440 is the modulus that AdjustForMidnightWraparound uses to fold event times into a
        /// single day.
        /// </summary>
        public const uint MinutesPerDay = 24 * MinutesPerHour;

        /// <summary>
        /// Returns the requested event as minutes after midnight in the reference meridian's local
        /// time, with no wraparound. The day-of-year angle drives a sine term, and the resulting
        /// angle and the latitude feed the product -tan(angle)·tan(latitude). The arc cosine of
        /// that product becomes a span in hours, and sunrise and sunset sit on either side of hour
        /// 12, shifted by the longitude difference and a sine correction term. Both times are
        /// computed, but only the requested one is returned.
        /// </summary>
        internal static UInt32 CalculateAstronomicTimeOfDay(double latitude, double longitude, double referenceLongitude, UInt32 dayOfYear, AstronomicEventType astronomicEventType)
        {
            double dVar1, dVar2, dVar3, dDE, dEOT;

            // Latitude enters only through its tangent. Latitude 0 makes the product zero and
            // gives a 12-hour span, while latitudes near ±90 make the tangent very large, which
            // the clamp below contains.
            double dVar1_rad = DegToRads(latitude);

            // Maps the day of year onto an angle around a 365.25-day circle: day 1 gives about
            // 0.99 degrees and day 183 about 180.4 degrees.
            dVar1 = DegToRads(360 * (dayOfYear) / 365.25);
            // dDE holds a sine value here. Its magnitude is at most 0.3978 because the outer
            // Math.Sin is at most 1, so ArcSin below stays well inside its domain.
            dDE = 0.3978 * Math.Sin(dVar1 - DegToRads(80.2) + DegToRads(1.92 * Math.Sin(dVar1 - DegToRads(2.8))));
            dVar2 = ArcSin(dDE);
            // dDE is reused and now holds -tan(angle)·tan(latitude), which can leave the range
            // [-1, 1] at high latitudes.
            dDE = -1 * Math.Tan(dVar2) * Math.Tan(dVar1_rad);
            // Clamping to ±0.999 keeps ArcCos inside its domain, where its Atan form would
            // otherwise divide by zero or take the root of a negative number. At the limits the
            // span saturates near 0.34 hours (clamped at 0.999) or near 23.66 hours (clamped at
            // -0.999) instead of becoming NaN.
            if (dDE > 0.999)
            {
                dDE = 0.999;
            }
            else if (dDE < -0.999)
            {
                dDE = -0.999;
            }
            dVar3 = ArcCos(dDE);

            // Converts radians to degrees and then divides by 7.5, which is twice the 15 degrees
            // per hour. The result is a span in hours whose halves lie on either side of hour 12,
            // so an arc cosine of exactly 90 degrees gives 12 hours.
            dVar3 = 180.0 * dVar3 / 3.141592653589793 / 7.5;
            // dEOT is a correction in hours built from two sines of the same day angle. It is
            // subtracted from both times, so it moves sunrise and sunset together without changing
            // the gap between them.
            dEOT = -0.128 * Math.Sin(dVar1 - DegToRads(2.8)) - 0.165 * Math.Sin(2 * (dVar1) + DegToRads(19.7));

            // The bracket is in hours: the factor 60 turns it into minutes and the int cast
            // truncates toward zero. For example, latitude 0 with the longitude on the reference
            // meridian gives 12 - 6 - 0 - dEOT - 0.059 hours, which is about 356 minutes less
            // 60·dEOT. A site 0.4 degrees west of its meridian, such as -75.4 against -75, adds
            // 0.4/15 hours (about 1.6 minutes) to both events.
            int utcSunriseTimeInMinutes = (int)(60 * (12 - (dVar3 / 2.0) - ((longitude - referenceLongitude) / 15) - dEOT - 0.059)) * MinutesPerHour / MinutesPerHour;
            // Sunset mirrors sunrise around hour 12 with a different constant, so before
            // truncation the gap between the two is dVar3 hours plus 0.15 hours.
            int utcSunsetTimeInMinutes = (int)(60 * (12 + (dVar3 / 2.0) - ((longitude - referenceLongitude) / 15) - dEOT + 0.091)) * MinutesPerHour / MinutesPerHour;

            // Any event type other than Sunrise yields the sunset time. A negative minute count
            // cast to uint wraps to a large value. The callers add their offset and cast back
            // through int, which in the default unchecked context restores the negative number
            // before AdjustForMidnightWraparound folds it.
            if (astronomicEventType == AstronomicEventType.Sunrise)
            {
                return (uint)utcSunriseTimeInMinutes;
            }
            else
            {
                return (uint)utcSunsetTimeInMinutes;
            }
        }

        #region PCDesigner
        /// <summary>
        /// Explicit-date overload without daylight saving. It returns the event for dateTime's day
        /// of year plus offsetFromEvent minutes, folded into a single day, and ignores the
        /// time-of-day part of dateTime. For example, a sunset at 1430 with an offset of +30 gives
        /// 1460, which wraps to 20.
        /// </summary>
        public static uint GetAstronomicTimeOfDay(double latitude, double longitude, int hourOffsetFromGreenwichTime,
                                                  DateTime dateTime, AstronomicEventType astronomicEventType, int offsetFromEvent)
        {
            uint eventTimeOfDayInMinutes = 0;
            eventTimeOfDayInMinutes = CalculateAstronomicTimeOfDay(latitude,
                                                                   longitude,
                                                                   GetReferenceLongitudeForTimeZoneOffset(hourOffsetFromGreenwichTime),
                                                                   (UInt32)dateTime.DayOfYear,
                                                                   astronomicEventType);
            eventTimeOfDayInMinutes = AdjustForMidnightWraparound((int)(eventTimeOfDayInMinutes + offsetFromEvent));
            return eventTimeOfDayInMinutes;
        }

        /// <summary>
        /// Takes the date from astronomicDaysType instead of from the caller. It applies daylight
        /// saving to the raw event time and only then adds offsetFromEvent and wraps. The
        /// explicit-date daylight-saving overload adds the offset first, so near a daylight-saving
        /// boundary the two overloads can give different results.
        /// </summary>
        public static uint GetAstronomicTimeOfDay(double latitude, double longitude, int hourOffsetFromGreenwichTime,
                                                AstronomicEventType astronomicEventType, int offsetFromEvent,
                                                  AstronomicDaysType astronomicDaysType, bool adjustForDaylightSavingsTime,
                                                  MonthOfYear daylightSavingsTimeStartMonthOfYear,
                                                  WeekOfMonth daylightSavingsTimeStartWeekOfMonth,
                                                  DayOfWeekType daylightSavingsTimeStartDayOfWeek,
                                                  int? daylightSavingsTimeStartTimeOfDay,
                                                  MonthOfYear daylightSavingsTimeEndMonthOfYear,
                                                  WeekOfMonth daylightSavingsTimeEndWeekOfMonth,
                                                  DayOfWeekType daylightSavingsTimeEndDayOfWeek,
                                                  int? daylightSavingsTimeEndTimeOfDay,
                                                  int? daylightSavingsTimeChangeAmount)
        {
            DateTime dateOfEvent;
            switch (astronomicDaysType)
            {
                case AstronomicDaysType.Longest:
                    // Only latitudes strictly above 0 count as northern; the equator and all
                    // southern latitudes take the southern dates.
                    dateOfEvent = latitude > 0 ? LongestDayForNorthernHem : LongestDayForSouthernHem;
                    break;

                case AstronomicDaysType.Shortest:
                    dateOfEvent = latitude > 0 ? ShortestDayForNorthernHem : ShortestDayForSouthernHem;
                    break;

                default:
                    // DateTime.Today is the current date at midnight. Only its DayOfYear feeds the
                    // calculation, while AdjustForDaylight adds the event minutes to this
                    // value.
                    dateOfEvent = DateTime.Today;
                    break;
            }
            UInt32 astronomicTime = CalculateAstronomicTimeOfDay(latitude, longitude,
                                                                 GetReferenceLongitudeForTimeZoneOffset(
                                                                     hourOffsetFromGreenwichTime),
                                                                 (UInt32)dateOfEvent.DayOfYear,
                                                                 astronomicEventType);
            // dateOfEvent is passed by reference and comes back with the event minutes added; it
            // is not read again here.
            AdjustForDaylight(adjustForDaylightSavingsTime, daylightSavingsTimeStartMonthOfYear,
                              daylightSavingsTimeStartWeekOfMonth, daylightSavingsTimeStartDayOfWeek,
                              daylightSavingsTimeStartTimeOfDay, daylightSavingsTimeEndMonthOfYear,
                              daylightSavingsTimeEndWeekOfMonth, daylightSavingsTimeEndDayOfWeek,
                              daylightSavingsTimeEndTimeOfDay,
                              daylightSavingsTimeChangeAmount, ref dateOfEvent, ref astronomicTime);

            astronomicTime = AdjustForMidnightWraparound((int)(astronomicTime + offsetFromEvent));
            return astronomicTime;
        }

        /// <summary>
        /// Moves astronomicTime forward by the change amount when the event moment falls inside the
        /// daylight-saving window; otherwise both ref arguments stay as they were. The check is
        /// skipped entirely unless the flag is set, both boundary times and the amount are present,
        /// and the amount is positive, so a zero or negative amount never shifts anything.
        /// </summary>
        private static void AdjustForDaylight(bool adjustForDaylightSavingsTime,
                                              MonthOfYear daylightSavingsTimeStartMonthOfYear,
                                              WeekOfMonth daylightSavingsTimeStartWeekOfMonth,
                                              DayOfWeekType daylightSavingsTimeStartDayOfWeek,
                                              int? daylightSavingsTimeStartTimeOfDay,
                                              MonthOfYear daylightSavingsTimeEndMonthOfYear,
                                              WeekOfMonth daylightSavingsTimeEndWeekOfMonth,
                                              DayOfWeekType daylightSavingsTimeEndDayOfWeek,
                                              int? daylightSavingsTimeEndTimeOfDay,
                                              int? daylightSavingsTimeChangeAmount,
                                              ref DateTime workingDateTime, ref uint astronomicTime)
        {
            if ((adjustForDaylightSavingsTime == true) && (daylightSavingsTimeStartTimeOfDay.HasValue == true)
                && (daylightSavingsTimeEndTimeOfDay.HasValue) && (daylightSavingsTimeChangeAmount.HasValue)
                && (daylightSavingsTimeChangeAmount.Value > 0))
            {
                // The event minutes are added to the working date so the window test sees the
                // event's wall-clock moment instead of midnight. Because workingDateTime is a ref
                // parameter, the caller's variable changes too.
                workingDateTime = workingDateTime.AddMinutes(astronomicTime);
                if (InDaylightSavingsTime(workingDateTime,
                                          daylightSavingsTimeStartMonthOfYear,
                                          daylightSavingsTimeStartWeekOfMonth,
                                          daylightSavingsTimeStartDayOfWeek,
                                          daylightSavingsTimeStartTimeOfDay.Value,
                                          daylightSavingsTimeEndMonthOfYear,
                                          daylightSavingsTimeEndWeekOfMonth,
                                          daylightSavingsTimeEndDayOfWeek,
                                          daylightSavingsTimeEndTimeOfDay.Value) == true)
                {
                    // For example, a sunset of 1190 minutes (19:50) inside the window with an
                    // amount of 60 becomes 1250 (20:50), while 1430 would become 1490 and wrap to
                    // 50.
                    astronomicTime = AdjustForMidnightWraparound((int)(astronomicTime + daylightSavingsTimeChangeAmount.Value));
                }
            }
        }

        /// <summary>
        /// No-date overload. It always uses the shortest day for the hemisphere, with the same
        /// latitude &gt; 0 test as above, and never applies daylight saving.
        /// </summary>
        public static uint GetAstronomicTimeOfDay(double latitude, double longitude, int hourOffsetFromGreenwichTime,
                                        AstronomicEventType astronomicEventType, int offsetFromEvent)
        {
            DateTime dateOfEvent = latitude > 0 ? ShortestDayForNorthernHem : ShortestDayForSouthernHem;
            uint eventTimeOfDayInMinutes = 0;
            eventTimeOfDayInMinutes = CalculateAstronomicTimeOfDay(latitude,
                                                                   longitude,
                                                                   GetReferenceLongitudeForTimeZoneOffset(hourOffsetFromGreenwichTime),
                                                                   (UInt32)dateOfEvent.DayOfYear,
                                                                   astronomicEventType);
            eventTimeOfDayInMinutes = AdjustForMidnightWraparound((int)(eventTimeOfDayInMinutes + offsetFromEvent));
            return eventTimeOfDayInMinutes;
        }

        /// <summary>
        /// Runs the explicit-date overload first, so offsetFromEvent and wraparound are already
        /// applied. It then tests the offset-adjusted time against the daylight-saving window and,
        /// when inside, adds the change amount and wraps again. dateTime is a value parameter, so
        /// the ref update inside AdjustForDaylight stays local to this method.
        /// </summary>
        public static uint GetAstronomicTimeOfDay(double latitude, double longitude, int hourOffsetFromGreenwichTime,
                                  DateTime dateTime, AstronomicEventType astronomicEventType, int offsetFromEvent,
                                    bool adjustForDaylightSavingsTime,
                                    MonthOfYear daylightSavingsTimeStartMonthOfYear,
                                    WeekOfMonth daylightSavingsTimeStartWeekOfMonth,
                                    DayOfWeekType daylightSavingsTimeStartDayOfWeek,
                                    int? daylightSavingsTimeStartTimeOfDay,
                                    MonthOfYear daylightSavingsTimeEndMonthOfYear,
                                    WeekOfMonth daylightSavingsTimeEndWeekOfMonth,
                                    DayOfWeekType daylightSavingsTimeEndDayOfWeek,
                                    int? daylightSavingsTimeEndTimeOfDay,
                                    int? daylightSavingsTimeChangeAmount)
        {
            uint astronomicTime = GetAstronomicTimeOfDay(latitude, longitude, hourOffsetFromGreenwichTime, dateTime,
                                                         astronomicEventType, offsetFromEvent);
            AdjustForDaylight(adjustForDaylightSavingsTime, daylightSavingsTimeStartMonthOfYear,
                              daylightSavingsTimeStartWeekOfMonth, daylightSavingsTimeStartDayOfWeek,
                              daylightSavingsTimeStartTimeOfDay, daylightSavingsTimeEndMonthOfYear,
                              daylightSavingsTimeEndWeekOfMonth, daylightSavingsTimeEndDayOfWeek,
                              daylightSavingsTimeEndTimeOfDay,
                              daylightSavingsTimeChangeAmount, ref dateTime, ref astronomicTime);

            return astronomicTime;
        }

        /// <summary>
        /// Supplies a fixed site (latitude 40.5, longitude -75.4, five hours behind Greenwich). It
        /// also supplies a daylight-saving rule from the second Sunday of March at 120 minutes to
        /// the first Sunday of November at 120 minutes, with a 60-minute shift.
        /// </summary>
        public static uint GetAstronomicTimeOfDay(DateTime dateTime, AstronomicEventType astronomicEventType, int offset)
        {
            return GetAstronomicTimeOfDay(40.5, -75.4, -5, dateTime, astronomicEventType, offset, true,
                                          MonthOfYear.March, WeekOfMonth.SecondWeek, DayOfWeekType.Sunday,
                                          2 * MinutesPerHour,
                                          MonthOfYear.November, WeekOfMonth.FirstWeek, DayOfWeekType.Sunday,
                                          2 * MinutesPerHour,
                                          MinutesPerHour);
        }
        #endregion PCDesigner

        /// <summary>
        /// eventTimeOfDay is either a minute count or one of the AstronomicalTime.Sunrise and
        /// AstronomicalTime.Sunset values compared below. With a nonzero offset, anything other
        /// than the Sunset value is described relative to sunrise, even a plain minute count. Only
        /// a zero offset formats a plain minute count as a clock time.
        /// </summary>
        public static string GetAstronomicTimeText(uint eventTimeOfDay, int eventOffset)
        {
            string timeText = string.Empty;
            // For example, an offset of -90 with the Sunset value gives "01:30", a space, the
            // before word, a space and the sunset name. Math.Abs throws OverflowException for
            // int.MinValue.
            if (eventOffset < 0)
            {
                if (eventTimeOfDay == AstronomicalTime.Sunset)
                {
                    timeText = GetOffsetDurationText(Convert.ToUInt32(Math.Abs(eventOffset))) + " " + uiStringManager.GetString(I18NStringKey.StringBefore) + " " + infrastrutureStringManager.GetString(I18NStringKey.StringSunset);
                }
                else
                {
                    timeText = GetOffsetDurationText(Convert.ToUInt32(Math.Abs(eventOffset))) + " " + uiStringManager.GetString(I18NStringKey.StringBefore) + " " + infrastrutureStringManager.GetString(I18NStringKey.StringSunrise);
                }

            }
            else if (eventOffset == 0)
            {
                if (eventTimeOfDay == AstronomicalTime.Sunset)
                {
                    timeText = infrastrutureStringManager.GetString(I18NStringKey.StringSunset);
                }
                else if (eventTimeOfDay == AstronomicalTime.Sunrise)
                {
                    timeText = infrastrutureStringManager.GetString(I18NStringKey.StringSunrise);
                }
                else
                {
                    // The minutes are added to today's midnight and shown with the culture's short
                    // time pattern "t". A count of 1440 or more rolls into the next day, and only
                    // the clock part of it is shown.
                    var dt = DateTime.Now.Date;
                    dt = dt.AddMinutes(eventTimeOfDay);
                    timeText = dt.ToString("t", I18NManager.CurrentCulture);
                }

            }
            else
            {
                if (eventTimeOfDay == AstronomicalTime.Sunset)
                {
                    timeText = GetOffsetDurationText(Convert.ToUInt32(Math.Abs(eventOffset))) + " " + uiStringManager.GetString(I18NStringKey.StringAfter) + " " + infrastrutureStringManager.GetString(I18NStringKey.StringSunset);
                }
                else
                {
                    timeText = GetOffsetDurationText(Convert.ToUInt32(Math.Abs(eventOffset))) + " " + uiStringManager.GetString(I18NStringKey.StringAfter) + " " + infrastrutureStringManager.GetString(I18NStringKey.StringSunrise);
                }
            }
            return timeText;
        }

        /// <summary>
        /// Integer division and remainder split a minute count, so 135 gives 2 hours and 15
        /// minutes. Negative input truncates toward zero, so -90 gives -1 and -30.
        /// </summary>
        public static int GetHours(int timeValue)
        {
            return timeValue / 60;
        }
        public static int GetMinutes(int timeValue)
        {
            return timeValue % 60;
        }
        /// <summary>
        /// Returns minutes since midnight with seconds dropped, so 13:45:59 gives 825.
        /// </summary>
        public static int GetTimeasInt(DateTime timeValue)
        {
            return (timeValue.Hour * 60) + timeValue.Minute;
        }

        /// <summary>
        /// Formats a minute count as zero-padded hours and minutes joined by the captured
        /// separator. Hours are not capped at 24: 125 gives 02:05 and 1500 gives 25:00. The zero
        /// branch gives the same text the general path would.
        /// </summary>
        public static string GetOffsetDurationText(uint timeValue)
        {
            uint hr = 0;
            uint min = 0;
            string durationText = string.Empty;
            if (timeValue == 0)
            {
                durationText = "00" + timeSeperator + "00";
            }
            else
            {
                min = timeValue % 60;
                hr = timeValue / 60;
                durationText = string.Format("{0:D2}", hr) + timeSeperator + string.Format("{0:D2}", min);
            }
            return durationText;
        }

        // in minutes as double, 24hr day as 1440
        public static string GetFormattedTimeOfDay(double timeInMinutes)
        {
            string formatString = string.Empty;
            // The double is truncated to uint only to choose the case, so 0.5 still matches
            // midnight and 720.9 matches noon; both 0 and 1440 read as midnight.
            switch ((uint)timeInMinutes)
            {

                case MinTime:
                case (uint)MinutesPerDay:
                    formatString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Midnight);
                    break;
                case 720:
                    formatString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Noon);
                    break;
                default:
                    // Whole hours drop the minutes, so in an English culture 780 gives "1 PM" and
                    // 810 gives "1:30 PM". This branch uses CultureInfo.CurrentCulture, whereas
                    // GetAstronomicTimeText uses I18NManager.CurrentCulture.
                    string pattern = timeInMinutes % 60 == 0 ? "h tt" : "h:mm tt";
                    var dt = DateTime.Today;
                    dt = dt.Add(TimeSpan.FromMinutes(timeInMinutes));
                    formatString = dt.ToString(pattern, System.Globalization.CultureInfo.CurrentCulture);
                    break;
            }
            return formatString;
        }

        #region Helpers

        /// <summary>
        /// Both helpers rebuild inverse trigonometric functions from Math.Atan. ArcSin computes
        /// atan(x / sqrt(1 - x²)), and ArcCos adds 2·atan(1), a quarter turn, to the atan of the
        /// negated ratio. Inputs must lie within [-1, 1], because beyond that the square root is
        /// NaN.
        /// </summary>
        private static double ArcCos(double X)
        {
            return Math.Atan(-X / Math.Sqrt(-X * X + 1)) + 2 * Math.Atan(1);
        }

        private static double ArcSin(double X)
        {
            return Math.Atan(X / Math.Sqrt(-X * X + 1));
        }

        private static double DegToRads(double ddegrees)
        {
            return ddegrees * 3.141592653589793 / 180.0;
        }

        /// <summary>
        /// Folds a minute count into a day: -30 gives 1410 (1440 plus the remainder -30), and 1500
        /// gives 60. The remainder operator keeps the sign of the dividend, which is why a negative
        /// remainder is added to 1440.
        /// </summary>
        private static uint AdjustForMidnightWraparound(int eventTime)
        {
            uint adjustedEventTime;
            if (eventTime < 0)
            {
                adjustedEventTime = (uint)(MinutesPerDay + (eventTime % MinutesPerDay));
            }
            else if (eventTime >= MinutesPerDay)
            {
                adjustedEventTime = (uint)eventTime % MinutesPerDay;
            }
            else
            {
                adjustedEventTime = (UInt32)eventTime;
            }
            return adjustedEventTime;
        }

        /// <summary>
        /// An offset of -5 hours gives -75 degrees. The offset is an int, so fractional-hour zones
        /// cannot be expressed.
        /// </summary>
        private static double GetReferenceLongitudeForTimeZoneOffset(int hourOffsetFromGreenwichTime)
        {
            return hourOffsetFromGreenwichTime * numberOfDegreesPerTimeZone;
        }

        /// <summary>
        /// Decides from wall-clock fields alone: the month, day and minute of day of dateTime,
        /// compared against start and end rules. The month enums are cast to int and matched
        /// against DateTime.Month (1 to 12). A start month before the end month describes a window
        /// within one calendar year, and a start month after it describes a window spanning the new
        /// year. Equal start and end months always return false.
        /// </summary>
        public static bool InDaylightSavingsTime(DateTime dateTime,
                                     MonthOfYear daylightSavingsTimeStartMonthOfYear,
                                     WeekOfMonth daylightSavingsTimeStartWeekOfMonth,
                                     DayOfWeekType daylightSavingsTimeStartDayOfWeek,
                                     int daylightSavingsTimeStartTimeOfDay,
                                     MonthOfYear daylightSavingsTimeEndMonthOfYear,
                                     WeekOfMonth daylightSavingsTimeEndWeekOfMonth,
                                     DayOfWeekType daylightSavingsTimeEndDayOfWeek,
                                     int daylightSavingsTimeEndTimeOfDay)
        {
            // Example with start and end times of 120 minutes: on the start day, 01:59 (119) is
            // outside and 02:00 (120) is inside. The end time is exclusive, so on the end day
            // 01:59 is inside and 02:00 is outside.
            int currentTimeOfDay = (dateTime.Hour * MinutesPerHour) + dateTime.Minute;
            if (daylightSavingsTimeStartMonthOfYear < daylightSavingsTimeEndMonthOfYear)
            {
                // Months strictly between the start and end months are wholly inside, without
                // looking at days.
                if ((dateTime.Month > (int)daylightSavingsTimeStartMonthOfYear) && (dateTime.Month < (int)daylightSavingsTimeEndMonthOfYear))
                {
                    return true;
                }
                else if (dateTime.Month == (int)daylightSavingsTimeStartMonthOfYear)
                {
                    // The start day is the nth matching weekday computed for dateTime's own year
                    // and month, so the boundary moves with the calendar from year to year.
                    int startDayOfMonth = CalculateDayOfMonth(dateTime, daylightSavingsTimeStartWeekOfMonth, daylightSavingsTimeStartDayOfWeek);
                    if (dateTime.Day > startDayOfMonth)
                    {
                        return true;
                    }
                    else if (dateTime.Day == startDayOfMonth)
                    {
                        if (currentTimeOfDay >= daylightSavingsTimeStartTimeOfDay)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                else if (dateTime.Month == (int)daylightSavingsTimeEndMonthOfYear)
                {
                    int endDayOfMonth = CalculateDayOfMonth(dateTime, daylightSavingsTimeEndWeekOfMonth, daylightSavingsTimeEndDayOfWeek);
                    if (dateTime.Day < endDayOfMonth)
                    {
                        return true;
                    }
                    else if (dateTime.Day == endDayOfMonth)
                    {
                        if (currentTimeOfDay < daylightSavingsTimeEndTimeOfDay)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            else if (daylightSavingsTimeStartMonthOfYear > daylightSavingsTimeEndMonthOfYear)
            {
                // For a window across the new year, months after the start month or before the end
                // month are wholly inside.
                if ((dateTime.Month > (int)daylightSavingsTimeStartMonthOfYear) || (dateTime.Month < (int)daylightSavingsTimeEndMonthOfYear))
                {
                    return true;
                }
                else if (dateTime.Month == (int)daylightSavingsTimeStartMonthOfYear)
                {
                    int startDayOfMonth = CalculateDayOfMonth(dateTime, daylightSavingsTimeStartWeekOfMonth, daylightSavingsTimeStartDayOfWeek);
                    if (dateTime.Day > startDayOfMonth)
                    {
                        return true;
                    }
                    else if (dateTime.Day == startDayOfMonth)
                    {
                        if (currentTimeOfDay >= daylightSavingsTimeStartTimeOfDay)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                else if (dateTime.Month == (int)daylightSavingsTimeEndMonthOfYear)
                {
                    int endDayOfMonth = CalculateDayOfMonth(dateTime, daylightSavingsTimeEndWeekOfMonth, daylightSavingsTimeEndDayOfWeek);
                    if (dateTime.Day < endDayOfMonth)
                    {
                        return true;
                    }
                    else if (dateTime.Day == endDayOfMonth)
                    {
                        if (currentTimeOfDay < daylightSavingsTimeEndTimeOfDay)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Collects every day in dateTime's month whose weekday matches, in ascending order, and
        /// then picks one by position from the front or the back. Because 1 is added to
        /// System.DayOfWeek (Sunday = 0), a DayOfWeekType value of 1 selects Sundays and 7 selects
        /// Saturdays. For example, in a month starting on a Sunday the Sundays are 1, 8, 15, 22 and
        /// 29, so FirstWeek gives 1, LastWeek gives 29 and SecondToLastWeek gives 22.
        /// </summary>
        public static int CalculateDayOfMonth(DateTime dateTime, WeekOfMonth weekOfMonth, DayOfWeekType dayOfWeek)
        {
            List<int> daysList = new List<int>();
            for (int i = 1; i <= DateTime.DaysInMonth(dateTime.Year, dateTime.Month); i++)
            {
                DateTime dt = new DateTime(dateTime.Year, dateTime.Month, i);
                if ((int)(dt.DayOfWeek + 1) == (int)dayOfWeek)
                {
                    daysList.Add(dt.Day);
                }
            }
            // Every month has at least four of each weekday, so the first four positions and the
            // last four always exist. FifthWeek returns 0 unless there are
            // five matches, and unrecognized values also return 0, which is never a real day.
            switch (weekOfMonth)
            {
                case WeekOfMonth.FirstWeek:
                    return daysList[0];

                case WeekOfMonth.SecondWeek:
                    return daysList[1];

                case WeekOfMonth.ThirdWeek:
                    return daysList[2];

                case WeekOfMonth.FourthWeek:
                    return daysList[3];

                case WeekOfMonth.FifthWeek:
                    if (daysList.Count > 4)
                    {
                        return daysList[4];
                    }
                    return 0;


                case WeekOfMonth.LastWeek:
                    return daysList[daysList.Count - 1];

                case WeekOfMonth.SecondToLastWeek:
                    return daysList[daysList.Count - 2];

                case WeekOfMonth.ThirdToLastWeek:
                    return daysList[daysList.Count - 3];

                case WeekOfMonth.FourthToLastWeek:
                    if (daysList.Count >= 4)
                    {
                        return daysList[daysList.Count - 4];
                    }
                    return 0;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps each value by name. Unknown is returned only for a DayOfWeek value outside the
        /// seven defined ones, such as one cast from an out-of-range integer.
        /// </summary>
        public static DayOfWeekType GetAstronomicDayOfWeekType(DayOfWeek systemDayOfWeek)
        {
            switch (systemDayOfWeek)
            {
                case DayOfWeek.Monday:
                    return DayOfWeekType.Monday;
                case DayOfWeek.Tuesday:
                    return DayOfWeekType.Tuesday;
                case DayOfWeek.Wednesday:
                    return DayOfWeekType.Wednesday;
                case DayOfWeek.Thursday:
                    return DayOfWeekType.Thursday;
                case DayOfWeek.Friday:
                    return DayOfWeekType.Friday;
                case DayOfWeek.Saturday:
                    return DayOfWeekType.Saturday;
                case DayOfWeek.Sunday:
                    return DayOfWeekType.Sunday;
                default:
                    return DayOfWeekType.Unknown;
            }
        }
        #endregion
    }
}
