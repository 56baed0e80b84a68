/*
 * Wraps a TimeClockEventTemplate for binding and translates between its two stored numbers,
 * TimeOfDay and a signed Offset, and the hour, minute and AM/PM fields the screen edits. TimeOfDay
 * holds minutes past midnight for a clock time, or 2000 or 2001 for the sunrise and sunset
 * choices, and TimeClockEventType reads the mode from it. That mode decides whether Hours and
 * Minutes read and write TimeOfDay or the size of Offset. The timeClockEventTimeType field is
 * loaded from the stored values in InitializeMyself and carries the before/after choice that fixes
 * the sign of Offset. Each setter raises notifications for the dependent display properties,
 * ending in the day summary that joins level, time and day texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using System.Collections.ObjectModel;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view for the <see cref="TimeClockEventTemplate"/>
    /// </summary>
    public class TimeClockEventTemplateModelView : DomainObjectModelViewBase,
        IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {
        #region Fields

        /// <summary>
        /// Holds the time clock event time type.
        /// </summary>
        private BelridorTime timeClockEventTimeType;

        /// <summary>
        /// Time clock event's level values
        /// </summary>
        private static Dictionary<int, string> levelValues;

        /// <summary>
        /// Time clock event's level values
        /// </summary>
        private static Dictionary<int, string> levelValuesWihoutDaylightLevel;

        /// <summary>
        /// AM/PM collection.
        /// </summary>
        private static Collection<string> aMPMCollection;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Typed view of the wrapped domain object; the as cast yields null if DomainObject is of
        /// another type, and the properties below all read through it.
        /// </summary>
        internal TimeClockEventTemplate TimeClockEventTemplate
        {
            get
            {
                return this.DomainObject as TimeClockEventTemplate;
            }
        }

        /// <summary>
        /// Gets or sets the value which display Invalid error message for current level.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayErrorMessageForCurrentLevelValue { get; set; }

        #region General tab properties

        /// <summary>
        /// Gets the command type.
        /// </summary>
        public TimeClockEventCommandType CommandType
        {
            get
            {
                return this.TimeClockEventTemplate.CommandType;
            }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        public int Level
        {
            get
            {
                return this.TimeClockEventTemplate.Level;
            }

            set
            {
                // Writes straight through without notification; the CurrentLevelValue setter
                // raises its own change after assigning here.
                this.TimeClockEventTemplate.Level = value;
            }
        }

        /// <summary>
        /// Gets or sets the Days of the week.
        /// </summary>
        /// <value>
        /// The days of the week.
        /// </value>
        public DayOfWeekTypes DaysOfWeek
        {
            get
            {
                return this.TimeClockEventTemplate.DaysOfWeek;
            }

            set
            {
                this.TimeClockEventTemplate.DaysOfWeek = value;
                // The summary lists the selected days, so it is refreshed whenever the day flags
                // change.
                OnPropertyChanged("TimeClockEventTimeDaySummary");
            }
        }

        /// <summary>
        /// Gets the AM/PM collection.
        /// </summary>
        /// <value>The AM/PM collection.</value>
        public Collection<string> AMPMCollection
        {
            get
            {
                // Built once on first access and then shared by every instance through the static
                // field.
                if (aMPMCollection == null)
                {
                    FillAMPMCollection();
                }
                return aMPMCollection;
            }
        }

        /// <summary>
        /// Gets or sets the time of day.
        /// </summary>
        public uint TimeOfDay
        {
            get
            {
                return this.TimeClockEventTemplate.TimeOfDay;
            }

            set
            {
                // Writes straight through without notification; Hours, Minutes, AMPM and the time
                // type setter raise the dependent changes themselves.
                this.TimeClockEventTemplate.TimeOfDay = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        public int Offset
        {
            get
            {
                return this.TimeClockEventTemplate.Offset;
            }

            set
            {
                // Sign is stored as given here, unlike OffsetValue, which picks the sign from the
                // before/after choice.
                this.TimeClockEventTemplate.Offset = value;
            }
        }

        /// <summary>
        /// Gets the type of the time clock event time.
        /// </summary>
        /// <value>
        /// The type of the time clock event time.
        /// </value>
        public BelridorTime TimeClockEventTimeType
        {
            get
            {
                return timeClockEventTimeType;
            }

            set
            {
                // Null and an unchanged selection are ignored, so picking the same entry again
                // keeps the current time and offset.
                if (timeClockEventTimeType != value && value != null)
                {
                    timeClockEventTimeType = value;

                    // Each choice rewrites the stored time: case 0 gives a clock time of noon with
                    // no offset, sunrise cases set TimeOfDay to 2000 and sunset cases to 2001.
                    // Before cases force a negative Offset and after cases a positive one, keeping
                    // the current size or defaulting to 60; e.g. switching from -30 to case 3
                    // gives 30, and from 0 to case 4 gives -60.
                    switch (value.Id)
                    {
                        case 0:
                            TimeOfDay = 720; /*12PM*/
                            Offset = 0;
                            break;

                        case 1: // SunriseBeforeEvent
                            TimeOfDay = 2000;
                            Offset = (Offset == 0) ? -60 : -(Math.Abs(Offset));
                            break;

                        case 2: // SunriseClockEvent
                            TimeOfDay = 2000;
                            Offset = 0;
                            break;

                        case 3: // SunriseAfterEvent
                            TimeOfDay = 2000;
                            Offset = (Offset == 0) ? 60 : (Math.Abs(Offset));
                            break;

                        case 4: // SunsetBeforeEvent
                            TimeOfDay = 2001;
                            Offset = (Offset == 0) ? -60 : -(Math.Abs(Offset));
                            break;

                        case 5: // SunsetClockEvent
                            TimeOfDay = 2001;
                            Offset = 0;
                            break;

                        case 6: // SunsetAfterEvent
                            TimeOfDay = 2001;
                            Offset = (Offset == 0) ? 60 : (Math.Abs(Offset));
                            break;
                    }

                    // The new TimeOfDay may change the mode that Hours, Minutes and AMPM read
                    // from, so every time display is refreshed together.
                    OnPropertyChanged("TimeClockEventTimeType");
                    OnPropertyChanged("TimeClockEventTimeString");
                    OnPropertyChanged("TimeClockEventTimeDaySummary");
                    OnPropertyChanged("Hours");
                    OnPropertyChanged("Minutes");
                    OnPropertyChanged("AMPM");
                }
            }
        }

        /// <summary>
        /// Gets or sets the hours.
        /// </summary>
        public int Hours
        {
            get
            {
                int hours = 0;

                // In clock mode the 12-hour value comes from TimeOfDay: 15 (0:15) gives 0, shown
                // as 12 AM; 810 (13:30) gives 13, reduced to 1 PM; 12:xx stays 12 because only
                // values above 12 are reduced.
                if (TimeClockEventType == ReferenceInfo.TimeStandard.FixedTime)
                {
                    hours = (int)this.TimeOfDay / 60;
                    if (0 == string.Compare(this.AMPM, CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) && (0 == hours))
                    {
                        hours = 12;
                    }

                    if (0 == string.Compare(this.AMPM, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) && (hours > 12))
                    {
                        hours -= 12;
                    }
                }
                else
                {
                    // In sunrise or sunset mode the hours are the whole hours of the offset's
                    // size, so -90 and 90 both give 1.
                    hours = this.OffsetValue / 60;
                }

                return hours;
            }

            set
            {
                if (TimeClockEventType == ReferenceInfo.TimeStandard.FixedTime)
                {
                    // Clock mode accepts 0 to 24 and 24 wraps to 0; other values change nothing,
                    // though the notifications below are still raised.
                    if ((0 <= value) && (value <= 24))
                    {
                        value = value % 24;
                        int hoursInMinutes = value * 60; // converting hours to minutes
                        // Hour 0 means midnight and sets TimeOfDay to exactly 0 with the AM
                        // designator.
                        if (0 == hoursInMinutes) // midnight, 12 AM
                        {
                            this.TimeOfDay = 0;
                            this.AMPM = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
                        }
                        else if (hoursInMinutes > 720) // 12 PM
                        {
                            // Hours 13 to 23: Minutes is read from the old TimeOfDay before it is
                            // replaced, the time is stored as its morning equivalent, and
                            // assigning PM then adds 720; e.g. 560 (9:20) set to 15 gives 20 + 900
                            // - 720 = 200, then 920 (15:20).
                            this.TimeOfDay = (uint)(this.Minutes + hoursInMinutes - 720);
                            this.AMPM = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
                        }
                        else if (hoursInMinutes < 720)
                        {
                            // Hours 1 to 11 keep the current half of the day; the minutes are
                            // saved first because resetting TimeOfDay would change what Minutes
                            // returns. E.g. 865 (14:25, PM) set to 3 gives 720 + 25 + 180 = 925
                            // (15:25).
                            int hh = this.Minutes;

                            if (0 == string.Compare(this.AMPM, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true))
                            {
                                this.TimeOfDay = 720;
                            }
                            else
                            {
                                this.TimeOfDay = 0;
                            }

                            this.TimeOfDay += (uint)(hh + hoursInMinutes);
                        }
                        else if (0 == string.Compare(this.AMPM, CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true))
                        {
                            // Hour 12 in the AM half means just past midnight, so only the minutes
                            // remain; in the PM half it is 12:mm, the minutes plus 720.
                            this.TimeOfDay = (uint)this.Minutes;
                        }
                        else
                        {
                            this.TimeOfDay = (uint)(this.Minutes + 720);
                        }

                        OnPropertyChanged("AMPM");
                    }
                }
                else
                {
                    // In sunrise or sunset mode hours 0 to 12 rebuild the offset size from the
                    // current minutes, and OffsetValue reapplies the sign; e.g. an offset of -75
                    // set to 2 hours becomes -135.
                    if ((0 <= value) && (value <= 12))
                    {
                        this.OffsetValue = (this.Minutes + (value * 60));
                    }
                }

                OnPropertyChanged("Hours");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
                OnPropertyChanged("TimeClockEventTimeDaySummary");
            }
        }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        public int Minutes
        {
            get
            {
                int minutes = 0;

                if (TimeClockEventType == ReferenceInfo.TimeStandard.FixedTime)
                {
                    // Minutes within the hour of the clock time, or of the offset size in sunrise
                    // and sunset mode, so an offset of -75 gives 15.
                    minutes = (int)(this.TimeOfDay % 60);
                }
                else
                {
                    minutes = this.OffsetValue % 60;
                }

                return minutes;
            }

            set
            {
                // Only 0 to 59 are applied, as a difference from the current minutes so the hour
                // part is untouched; e.g. 605 (10:05) set to 40 becomes 640 (10:40).
                if ((0 <= value) && (value < 60))
                {
                    int newMinutes = value;
                    int oldValue = this.Minutes;

                    if (TimeClockEventType == ReferenceInfo.TimeStandard.FixedTime)
                    {
                        this.TimeOfDay += (uint)(newMinutes - oldValue);
                    }
                    else
                    {
                        this.OffsetValue = (this.OffsetValue + newMinutes - oldValue);
                    }
                }

                OnPropertyChanged("Minutes");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
                OnPropertyChanged("TimeClockEventTimeDaySummary");
            }
        }

        /// <summary>
        /// Gets or sets the indicator for the AM or PM
        /// </summary>
        /// <value>Default for AM</value>
        public string AMPM
        {
            get
            {
                // The half of the day is taken from TimeOfDay alone, so 720 (noon) and later read
                // as PM.
                int hours = (int)this.TimeOfDay / 60;

                // default value for AM
                string pmIndicator = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;

                if (hours >= 12)
                {
                    pmIndicator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
                }

                return pmIndicator;
            }

            set
            {
                // Strings other than the current culture's AM or PM designators, compared ignoring
                // case, are ignored; in sunrise or sunset mode even a valid designator changes
                // nothing.
                if (0 == string.Compare(value, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) ||
                    0 == string.Compare(value, CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true))
                {
                    if (TimeClockEventType == ReferenceInfo.TimeStandard.FixedTime)
                    {
                        // The 720-minute shift happens only when TimeOfDay lies in the other half,
                        // so setting PM on an afternoon time leaves it as it is.
                        if (0 == string.Compare(value, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true))
                        {
                            // we are adding 12 hours if it is PM and current time is less than 12
                            if (this.TimeOfDay < 720)
                            {
                                this.TimeOfDay += 720;
                            }
                        }
                        else
                        {
                            // we are subtracting 12 hours if it is AM and current time is greater than 12
                            if (this.TimeOfDay >= 720)
                            {
                                this.TimeOfDay -= 720;
                            }
                        }
                    }
                }

                // Raised even when nothing changed, so every time field and the summary are reread
                // after any AM/PM entry.
                OnPropertyChanged("Minutes");
                OnPropertyChanged("AMPM");
                OnPropertyChanged("Hours");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
                OnPropertyChanged("TimeClockEventTimeDaySummary");
            }
        }

        /// <summary>
        /// Gets the time clock event time string.
        /// </summary>
        public string TimeClockEventTimeString
        {
            get
            {
                // Formatting is left to the selected time type, given the 12-hour hours, the
                // minutes and the designator computed above.
                return this.TimeClockEventTimeType.GetTimeString(this.Hours, this.Minutes, this.AMPM, null);
            }
        }

        /// <summary>
        /// Gets the time clock event time summary text.
        /// </summary>
        public string TimeClockEventSummaryText
        {
            get
            {
                // The same three values go to the shared helper, and the day summary embeds the
                // resulting text.
                return TimeSettingCommonFunctions.GetTimeSummaryText(TimeClockEventTimeType, Hours, Minutes, AMPM, null);
            }
        }

        /// <summary>
        /// Gets the type of the time clock event.
        /// </summary>
        /// <value>
        /// The type of the time clock event.
        /// </value>
        public ReferenceInfo.TimeStandard TimeClockEventType
        {
            get
            {
                // Only the two values set by the sunrise and sunset choices mark astronomic mode;
                // any other TimeOfDay is treated as minutes past midnight.
                if ((this.TimeOfDay == 2000) || (this.TimeOfDay == 2001))
                {
                    return ReferenceInfo.TimeStandard.Astronomic;
                }
                else
                {
                    return ReferenceInfo.TimeStandard.FixedTime;
                }
            }
        }

        /// <summary>
        /// Gets or sets the offset value.
        /// </summary>
        /// <value>The offset value.</value>
        public int OffsetValue
        {
            get
            {
                // Exposes only the size of the signed offset; the sign follows the before/after
                // choice.
                return Math.Abs(TimeClockEventTemplate.Offset);
            }

            set
            {
                // The sign comes from timeClockEventTimeType, not from the value, so 90 is stored
                // as -90 for a before event and as 90 otherwise.
                if (TimeClockEventTemplate.Offset != value)
                {
                    if (timeClockEventTimeType.IsBeforeEvent())
                    {
                        TimeClockEventTemplate.Offset = -Math.Abs(value);
                    }
                    else
                    {
                        TimeClockEventTemplate.Offset = Math.Abs(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current level value.
        /// </summary>
        public string CurrentLevelValue
        {
            get
            {
                // The named levels, the daylight entry at -2 and the fixed percentages, show their
                // table text; any other level is formatted as a percentage with spaces removed.
                if (LevelValues.ContainsKey(this.Level))
                {
                    return LevelValues[this.Level];
                }
                else
                {
                    return I18NUtilities.ConvertToPercentString(Convert.ToDouble(this.Level), false).Replace(" ", "");
                }
            }

            set
            {
                if (value != null)
                {
                    string newvalue = value;
                    int intValue;

                    // A display name from the table, such as "75%" or the daylight text, is first
                    // turned back into its numeric key.
                    if (LevelValues.ContainsValue(newvalue))
                    {
                        foreach (KeyValuePair<int, string> pair in LevelValues)
                        {
                            if (pair.Value == newvalue)
                            {
                                newvalue = pair.Key.ToString();
                                break;
                            }
                        }
                    }

                    // A trailing percent sign of the current culture is stripped so a typed entry
                    // like 40% parses as 40.
                    if (newvalue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        newvalue = I18NUtilities.RemovePercentSymbol(newvalue);
                    }

                    AreaTemplateModelView areaTemplateModelView = this.ParentModelView as AreaTemplateModelView;
                    // Accepted levels are -2 to 100 except -1, and -2 only when the parent area
                    // has daylight harvesting enabled; anything else, including text that does not
                    // parse, leaves Level unchanged and sets the error flag.
                    if (int.TryParse(newvalue, out intValue) && (-2 <= intValue) && (intValue <= 100) && intValue != -1 &&
                        !((!areaTemplateModelView.IsDaylightHarvestingEnabled) && (intValue == -2)))
                    {
                        this.Level = intValue;
                        this.DisplayErrorMessageForCurrentLevelValue = false;
                        this.RaisePropertyChangedEvent("CurrentLevelValue");
                    }
                    else
                    {
                        DisplayErrorMessageForCurrentLevelValue = true;
                    }

                    // The flag is a plain auto-property, so its change is announced here after
                    // either outcome.
                    OnPropertyChanged("DisplayErrorMessageForCurrentLevelValue");
                }
            }
        }

        /// <summary>
        /// Gets the level values.
        /// </summary>
        /// <value>The level values.</value>
        public static Dictionary<int, string> LevelValues
        {
            get
            {
                // Built once per process on first access; the daylight entry's localized text is
                // read at that moment and kept.
                if (levelValues == null)
                {
                    levelValues = new Dictionary<int, string>();
                    levelValues.Add(-2, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEventTemplateModelView_DaylightLevel, null));
                    levelValues.Add(100, "100%");
                    levelValues.Add(75, "75%");
                    levelValues.Add(50, "50%");
                    levelValues.Add(25, "25%");
                    levelValues.Add(0, "0%");
                }

                return levelValues;
            }
        }

        /// <summary>
        /// Gets the level values without daylight level.
        /// </summary>
        public static Dictionary<int, string> LevelValuesWithoutDaylightLevel
        {
            get
            {
                if (levelValuesWihoutDaylightLevel == null)
                {
                    // A copy of LevelValues, so the shared table keeps its -2 entry.
                    levelValuesWihoutDaylightLevel = new Dictionary<int, string>(LevelValues);
                    levelValuesWihoutDaylightLevel.Remove(-2);
                }

                return levelValuesWihoutDaylightLevel;
            }
        }

        /// <summary>
        /// Gets the time clock event time day summary.
        /// </summary>
        public string TimeClockEventTimeDaySummary
        {
            get
            {
                // Recomputed on every read, so setters only need to raise the notification.
                return this.CalculateTimeClockEventTimeDaySummary();
            }
        }

        #endregion General tab Properties

        #endregion Properties

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The base call comes first because it supplies the DomainObject that TimeOfDay and
            // Offset read.
            base.InitializeMyself(domainObject);
            // The field is set directly, not through TimeClockEventTimeType, so loading skips that
            // setter's switch and keeps the stored time and offset instead of its defaults.
            timeClockEventTimeType = BelridorTime.GetBelridorTime((AstronomicEventType)TimeOfDay, Offset);
        }

        /// <summary>
        /// Hides the display error message for the current level value.
        /// </summary>
        public void HideDisplayErrorMessageForCurrentLevelValue()
        {
            // DisplayErrorMessageForCurrentLevelValue raises nothing itself, so the notification
            // is sent here.
            this.DisplayErrorMessageForCurrentLevelValue = false;
            this.OnPropertyChanged("DisplayErrorMessageForCurrentLevelValue");
        }

        #region Private Methods

        /// <summary>
        /// Fill the combo data source
        /// </summary>
        private static void FillAMPMCollection()
        {
            // Items come from VisualIdManager and are added in AM, then PM order.
            aMPMCollection = new Collection<string>();
            aMPMCollection.Add(VisualIdManager.GetManager().GetString(I18NStringKey.AreaModelView_AM_Indicator));
            aMPMCollection.Add(VisualIdManager.GetManager().GetString(I18NStringKey.AreaModelView_PM_Indicator));
        }

        /// <summary>
        /// Calculates the time clock event time day summary.
        /// </summary>
        /// <returns>
        /// Returns the Daysummary.
        /// </returns>
        private string CalculateTimeClockEventTimeDaySummary()
        {
            var parameters = new object[0];

            StringBuilder sb = new StringBuilder();
            // With no day flags set the day list stays empty and the all-days wording is chosen
            // below.
            if (this.DaysOfWeek != ((DayOfWeekTypes)0))
            {
                foreach (DayOfWeekTypes day in System.Enum.GetValues(typeof(DayOfWeekTypes)))
                {
                    // Every defined flag except the zero value is tested, so days are listed in
                    // the order Enum.GetValues returns, sorted by value.
                    if (day != ((DayOfWeekTypes)0) &&
                        (this.DaysOfWeek & day) == day)
                    {
                        sb.Append(BelridorEnum.GetValueString(day) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaModelView_SongDay, null) + " ");
                    }
                }
                // Each day was followed by the separator text and a space; this drops the last two
                // characters, the space and the one before it, after the final day.
                sb.Remove(sb.Length - 2, 2);
            }

            if (sb.Length > 0)
            {
                // The day list is the third format argument, after the level text without spaces
                // and the time summary.
                parameters = [CurrentLevelValue.Replace(" ", string.Empty), TimeClockEventSummaryText, sb];
                // Hours returns 0 only in sunrise or sunset mode, because clock mode shows hour 0
                // as 12, so with a before or after type this picks the event wording for a zero
                // offset.
                if (Hours == 0 && Minutes == 0)
                {
                    if (TimeClockEventTimeType.IsBeforeEvent() || TimeClockEventTimeType.IsAfterEvent())
                    {
                        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEvent_TimeDaySummary_Event_DayPartly_String, parameters);
                    }
                }
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEvent_TimeDaySummary_Time_DayPartly_String, parameters);
            }
            else
            {
                // Without days only the level and time texts are passed, to the all-days
                // templates, with the same event versus time choice.
                parameters = [CurrentLevelValue.Replace(" ", string.Empty), TimeClockEventSummaryText];
                if (Hours == 0 && Minutes == 0)
                {
                    if (TimeClockEventTimeType.IsBeforeEvent() || TimeClockEventTimeType.IsAfterEvent())
                    {
                        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEvent_TimeDaySummary_Event_DayAll_String, parameters);
                    }
                }
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEvent_TimeDaySummary_Time_DayAll_String, parameters);
            }
        }
        #endregion
    }
}
