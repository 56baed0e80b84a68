/*
 * Builds a localized sentence that describes a room template's scheduled lighting. It picks a
 * resource format key from three things: the pairing of AutoOnTemplateType and
 * AutoOffTemplateType, the day masks of the matching timeclock events, and whether the off level
 * is zero. Events come from ChildTimeClockEventTemplates by command type, and only the first event
 * of each type is read. Each branch fetches a format string through BelridorI18NReader and fills it
 * with texts from GetLevelString, the time converters and the day-list helpers. After-hours text
 * also draws timeouts from AfterHoursSettingsSingleChild, and the method only reads template
 * properties.
 */
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Security.Cryptography;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate : ProjectDomainObjectBase,
        IAssociationObject<AreaTemplate, Area>,
        IAssociationObject<AreaTemplate, SpaceType>
    {
        /// <summary>
        /// Builds a summary report for timeclock settings of an area, returning localized texts based on the given locale.
        /// </summary>
        private string GetTimeclockReportSummary(CultureInfo locale = null)
        {
            // Starts empty and stays empty when no branch below matches; that empty value is what
            // the method then returns. The after-hours path under a timeclock on-event appends to
            // this value, so it must already be a non-null string before that happens.
            string strTimeClockSummary = string.Empty;
            // Use the provided locale, or fall back to the current culture if null
            CultureInfo actualLocale = locale ?? CultureInfo.CurrentCulture;

            // There are two top-level paths. When AutoOn is TimeClock, the text starts from the on
            // event; otherwise only an off or after-hours description can appear. Throughout,
            // actualLocale is used only as the format provider for string.Format, while the
            // resource lookup and every helper receive locale exactly as passed, including null.
            if (AutoOnTemplateType == AreaTemplateType.TimeClock) // AutoOn is timeclock
            {
                // Any AutoOff type other than TimeClock lands here, but only AfterHours adds text
                // below. For every other AutoOff type, the summary is the on text alone.
                if (AutoOffTemplateType != AreaTemplateType.TimeClock)
                {
                    //AutoOn - TimeClock Settings, AutoOff - Custom / AfterHours settings
                    TimeClockEventTemplate timeClockEventOn = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.SetLightsOnLevel).FirstOrDefault();

                    // Assumes a SetLightsOnLevel event exists among the children, because the
                    // FirstOrDefault result is read directly. DOW_ALL selects the every-day key.
                    // Any other non-empty mask names the days through MergeSelectedDaysString as
                    // the third argument. DOW_NONE leaves the summary empty before any after-hours
                    // text is added.
                    if (timeClockEventOn.DaysOfWeek == DayOfWeekTypes.All)
                    {
                        // For every day
                        // eg. "On {0}% at {1}"
                        strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportEveryDay, locale), GetLevelString(timeClockEventOn.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale));
                    }
                    else if (timeClockEventOn.DaysOfWeek != DayOfWeekTypes.None)
                    {
                        // For set days
                        // eg. "On {0}% at {1} {2}"
                        strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportOnSetDays, locale), GetLevelString(timeClockEventOn.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale), MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale));
                    }

                    // After-hours text is appended to whatever on text was built above, so the
                    // final string reads as the on schedule followed by the after-hours schedule.
                    if (AutoOffTemplateType == AreaTemplateType.AfterHours)
                    {
                        //AutoOff - AfterHours
                        TimeClockEventTemplate timeClockEventBeginAfterHours = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.GoToBeginAfterHoursState).FirstOrDefault();
                        // Begin and end events are looked up separately and each carries its own
                        // day mask. The tests below combine both masks rather than requiring them
                        // to match.
                        TimeClockEventTemplate timeClockEventEndAfterHours = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.GoToEndAfterHoursState).FirstOrDefault();

                        // The masks are OR-ed, so the every-day path is taken when the two events
                        // together cover the whole week, not only when each one does; for example,
                        // begin DOW_ALL with end DOW_ALL gives DOW_ALL. That text comes from
                        // GetAfterHourString and is appended with no separator, whereas the
                        // set-days text below gets a leading space. The set-days path uses
                        // ConvertToAMPMTime rather than the timeclock variant, merges both masks
                        // with ConcatenateDaysOfWeek, and passes the literal 3 twice, both
                        // timeouts and the begin event's level.
                        if ((timeClockEventBeginAfterHours.DaysOfWeek | timeClockEventEndAfterHours.DaysOfWeek) == DayOfWeekTypes.All)
                        {
                            // For every day (Use different function to handle the variety)
                            strTimeClockSummary += GetAfterHourString(actualLocale, timeClockEventBeginAfterHours, timeClockEventEndAfterHours, locale);
                        }
                        else if (timeClockEventBeginAfterHours.DaysOfWeek != DayOfWeekTypes.None || timeClockEventEndAfterHours.DaysOfWeek != DayOfWeekTypes.None)
                        {
                            // For set days
                            strTimeClockSummary += " " + string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportAfterHourSpecDay, locale),
                                ConvertToAMPMTime(timeClockEventBeginAfterHours.TimeOfDay, timeClockEventBeginAfterHours.Offset, locale),
                                ConvertToAMPMTime(timeClockEventEndAfterHours.TimeOfDay, timeClockEventEndAfterHours.Offset, locale),
                                ConcatenateDaysOfWeek(timeClockEventBeginAfterHours.DaysOfWeek, timeClockEventEndAfterHours.DaysOfWeek, locale),
                                3,
                                AfterHoursSettingsSingleChild.Value.BlinkWarnTimeout,
                                GetLevelString(timeClockEventBeginAfterHours.Level, locale),
                                AfterHoursSettingsSingleChild.Value.SensorTimeout,
                                3);
                        }
                    }
                }
                else
                {
                    //AutoOn - TimeClock Settings, AutoOff - TimeClock settings
                    TimeClockEventTemplate timeClockEventOn = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.SetLightsOnLevel).FirstOrDefault();
                    // Both on and off events are read here. Their day masks (all, some, none) are
                    // combined below, and only the pairing of on DOW_NONE with off DOW_NONE
                    // matches no branch, leaving the summary empty.
                    TimeClockEventTemplate timeClockEventOff = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.SetLightsOffLevel).FirstOrDefault();

                    // With the on event running every day, the off event's mask chooses the key:
                    // every day, set days named from the off mask, or none. The none case falls
                    // back to the same plain on text used when AutoOff is not TimeClock.
                    if (timeClockEventOn.DaysOfWeek == DayOfWeekTypes.All)
                    {
                        if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.All)
                        {
                            // A zero off level means the lights go fully off, so a key without a
                            // level placeholder is used. For example, Level 0 gives the "Off at
                            // {2}" form, while Level 20 uses "Off to {2}% at {3}" with
                            // GetLevelString filling the extra slot. Argument order must match
                            // each key's placeholders.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For every day (Off level - 0%)
                                // eg. "On {0}% at {1}. Off at {2}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDay, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }
                            else
                            {
                                // For every day (Off level - Not 0%.)
                                // eg. "On {0}% at {1}. Off to {2}% at {3}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDayLightsOff, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    GetLevelString(timeClockEventOff.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }
                        }
                        else if (timeClockEventOff.DaysOfWeek != DayOfWeekTypes.None)
                        {
                            // Same zero-level test as above. Here the off days are the last
                            // argument and come from the off mask only, since the on event already
                            // runs every day and needs no day list.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For every day and off day pair (Off level - 0%)
                                // eg. "On {0}% at {1}. Off at {2} for {3}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDayNoLightsOffSetDays, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                            else
                            {
                                // For every day and off day pair (Off level - Not 0%)
                                // eg. "On {0}% at {1}. Off to {2}% at {3} for {4}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDayLightsOffSetDays, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    GetLevelString(timeClockEventOff.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                        }
                        else if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.None)
                        {
                            // For every day (No off level)
                            // eg. "On {0}% at {1}"
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportEveryDay, locale), GetLevelString(timeClockEventOn.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale));
                        }

                    }
                    else if (timeClockEventOn.DaysOfWeek != DayOfWeekTypes.None)
                    {
                        // With the on event on set days, the on day list from
                        // MergeSelectedDaysString directly follows the on time. The off event's
                        // mask again chooses among every day, set days or none.
                        if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.All)
                        {
                            // Key names differ from the on-every-day group, but the zero-level
                            // test plays the same role. A zero level drops the off-level argument,
                            // which moves the off time from slot {4} to slot {3}.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For off day and every day pair (Off level - 0%)
                                // eg. "On {0}% at {1} for {2}. Off at {3}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDLightsOffToZero, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }
                            else
                            {
                                // For off day and every day pair (Off level - Not 0%)
                                // eg. "On {0}% at {1} for {2}. Off to {3}% at {4}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportEveryDLightsOff, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale),
                                    GetLevelString(timeClockEventOff.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }
                        }
                        else if (timeClockEventOff.DaysOfWeek != DayOfWeekTypes.None)
                        {
                            // Both events run on set days, and each gets its own day list built
                            // separately. Differing on and off days are therefore described
                            // independently rather than merged into one list.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For off day and every day pair (Off level - 0%)
                                // eg. "On {0}% at {1} for {2}. Off at {3} for {4}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportSameOffPair, locale),
                                    GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                            else
                            {
                                // For off day and every day pair (Off level - Not 0%)
                                // eg. "On {0}% at {1} for {2}. Off to {3}% at {4} for {5}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportSameOffPairLightsOff, locale),
                                   GetLevelString(timeClockEventOn.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale),
                                    GetLevelString(timeClockEventOff.Level, locale),
                                    ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale),
                                    MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                        }
                        else if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.None)
                        {
                            // For off day and every day pair (No off level)
                            // eg. "On {0}% at {1} {2}"
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportOnSetDays, locale), GetLevelString(timeClockEventOn.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOn.TimeOfDay, timeClockEventOn.Offset, locale), MergeSelectedDaysString(timeClockEventOn.DaysOfWeek, locale));
                        }
                    }
                    else if (timeClockEventOn.DaysOfWeek == DayOfWeekTypes.None && timeClockEventOff.DaysOfWeek != DayOfWeekTypes.None)
                    {
                        // Only an off event is scheduled here, so no on text is produced. The same
                        // four off-only keys appear again in the AutoOff TimeClock path for a
                        // non-timeclock AutoOn below.
                        if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.All)
                        {
                            // A zero level uses the key that takes the time alone. A non-zero
                            // level passes GetLevelString first and the time second, in the order
                            // TimeClockLongReportOffLevel expects.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For every day (off level - 0%)
                                // eg. "Off at {0}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelZero, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }
                            else
                            {
                                //For every day (off level - Not 0%)
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevel, locale), GetLevelString(timeClockEventOff.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                            }

                        }
                        else if (timeClockEventOff.DaysOfWeek != DayOfWeekTypes.None)
                        {
                            // Set-day variant of the off-only text; the day list from
                            // MergeSelectedDaysString is always the last argument, after the
                            // optional level and the time.
                            if (timeClockEventOff.Level == 0)
                            {
                                // For every day and off day pair (off level - 0%)
                                // eg. "Off at {0} for {1}"
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelZeroWithDays, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale), MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                            else
                            {
                                // For every day and off day pair (off level - Not 0%)
                                strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelWithDays, locale), GetLevelString(timeClockEventOff.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale), MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                            }
                        }
                    }
                }
            }
            else
            {
                // AutoOn is not a timeclock here, so no on text is ever produced. A TimeClock
                // AutoOff describes only the off event, an AfterHours AutoOff describes only the
                // after-hours window, and any other AutoOff type leaves the summary empty.
                if (AutoOffTemplateType == AreaTemplateType.TimeClock)
                {
                    //AutoOn - AfterHours settings
                    //AutoOff - TimeClock Settings
                    TimeClockEventTemplate timeClockEventOff = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.SetLightsOffLevel).FirstOrDefault();
                    // Mirrors the off-only handling used when a timeclock on-event has no on days.
                    // An off mask of DOW_NONE matches neither branch and leaves the summary empty.
                    if (timeClockEventOff.DaysOfWeek == DayOfWeekTypes.All)
                    {
                        // Level 0 omits the level from the text. Any other level is rendered
                        // through GetLevelString and placed before the time.
                        if (timeClockEventOff.Level == 0)
                        {
                            // For every day (off level - 0%)
                            // eg. "Off at {0}"
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelZero, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                        }
                        else
                        {
                            //For every day (off level - Not 0%)
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevel, locale), GetLevelString(timeClockEventOff.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale));
                        }

                    }
                    else if (timeClockEventOff.DaysOfWeek != DayOfWeekTypes.None)
                    {
                        // Same zero-level split as the every-day case, with the off event's day
                        // list added as the final argument.
                        if (timeClockEventOff.Level == 0)
                        {
                            // For every day and off day pair (off level - 0%)
                            // eg. "Off at {0} for {1}"
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelZeroWithDays, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale), MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                        }
                        else
                        {
                            // For every day and off day pair (off level - Not 0%)
                            strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockLongReportOffLevelWithDays, locale), GetLevelString(timeClockEventOff.Level, locale), ConvertToAMPMTimeForTimeClock(timeClockEventOff.TimeOfDay, timeClockEventOff.Offset, locale), MergeSelectedDaysString(timeClockEventOff.DaysOfWeek, locale));
                        }
                    }
                }
                else if (AutoOffTemplateType == AreaTemplateType.AfterHours)
                {
                    //AutoOn - Unoccupied state
                    //AutoOff - After Hours settings
                    TimeClockEventTemplate timeClockEventBeginAfterHours = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.GoToBeginAfterHoursState).FirstOrDefault();
                    // Unlike the appended case under a timeclock on-event, the after-hours text
                    // here is assigned to the still-empty summary, so the set-days form below
                    // carries no leading space.
                    TimeClockEventTemplate timeClockEventEndAfterHours = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.GoToEndAfterHoursState).FirstOrDefault();

                    // Same union test as the appended case. Every-day text is used when the two
                    // masks together equal DOW_ALL, set-days text when at least one mask is
                    // non-empty, and nothing when both are DOW_NONE.
                    if ((timeClockEventBeginAfterHours.DaysOfWeek | timeClockEventEndAfterHours.DaysOfWeek) == DayOfWeekTypes.All)
                    {
                        // For every day (Use different function to handle the variety)
                        strTimeClockSummary = GetAfterHourString(actualLocale, timeClockEventBeginAfterHours, timeClockEventEndAfterHours, locale);
                    }
                    else if (timeClockEventBeginAfterHours.DaysOfWeek != DayOfWeekTypes.None || timeClockEventEndAfterHours.DaysOfWeek != DayOfWeekTypes.None)
                    {
                        // For set days
                        strTimeClockSummary = string.Format(actualLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockReportAfterHourSpecDay, locale),
                            ConvertToAMPMTime(timeClockEventBeginAfterHours.TimeOfDay, timeClockEventBeginAfterHours.Offset, locale),
                            ConvertToAMPMTime(timeClockEventEndAfterHours.TimeOfDay, timeClockEventEndAfterHours.Offset, locale),
                            ConcatenateDaysOfWeek(timeClockEventBeginAfterHours.DaysOfWeek, timeClockEventEndAfterHours.DaysOfWeek, locale),
                            3,
                            AfterHoursSettingsSingleChild.Value.BlinkWarnTimeout,
                            GetLevelString(timeClockEventBeginAfterHours.Level, locale),
                            AfterHoursSettingsSingleChild.Value.SensorTimeout,
                            3);
                    }
                }
            }
            // Returns an empty string when no branch matched. Examples are both relevant day masks
            // being DOW_NONE, or a non-timeclock AutoOn paired with an AutoOff other than
            // TimeClock or AfterHours.
            return strTimeClockSummary;
        }
    }
}
