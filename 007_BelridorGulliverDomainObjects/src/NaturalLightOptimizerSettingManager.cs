/*
 * Presents one shared daylight-lighting time window as bindable start and end properties. Every
 * property reads and writes the `Singleton<NaturalLightOptimizerSetting>` instance. The only state
 * kept here is the cached start and end `BelridorTime` types. The stored start and end values hold
 * either minutes since midnight (fixed time) or an event code (sunrise/sunset); offsets are kept
 * apart as signed minutes. Hours, minutes, AM/PM and display text are all worked out from those
 * stored values. Each setter raises change notifications for every derived property of its side so
 * bound views stay consistent.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Built through the `Singleton` base: the constructor is private, so callers reach the manager
    /// only through `Singleton&lt;NaturalLightOptimizerSettingManager&gt;.Instance`.
    /// </summary>
    public class NaturalLightOptimizerSettingManager : Singleton<NaturalLightOptimizerSettingManager>, INotifyPropertyChanged

    {
        /// <summary>
        /// Cached start and end types, null until a type setter runs or
        /// `LoadStartTimeEventTimeType`/`LoadEndTimeEventTimeType` fills them. Members that
        /// dereference them, such as the display strings and the offset-value setters, need one of
        /// those calls first.
        /// </summary>
        private BelridorTime startTimeClockEventTimeType = null;
        private BelridorTime endTimeClockEventTimeType = null;

        /// <summary>
        /// 720 minutes is 12 × 60, so this value is both the AM/PM boundary in the AMPM getters and
        /// the gap added to a newly chosen fixed end time.
        /// </summary>
        private const uint endTimeOffset = 720;

        private NaturalLightOptimizerSettingManager()
        {
        }

        /// <summary>
        /// Writes straight to the shared setting: true selects area-by-area, false selects by-zone,
        /// and `GetNLOType` reads the same field back.
        /// </summary>
        public void UpdateNLOType(bool changedToNLOAreaByArea)
        {
            Singleton<NaturalLightOptimizerSetting>.Instance.NLOType = changedToNLOAreaByArea ? NLOTypes.AreaByArea : NLOTypes.Domain;
        }

        /// <summary>
        /// Returns by area value when global setting of NLOType is NLOAreaByArea else 
        /// returns zone value when global setting of NLOType is NLOByZone
        /// </summary>
        /// <returns></returns>
        public NLOTypes GetNLOType()
        {
            return Singleton<NaturalLightOptimizerSetting>.Instance.NLOType;
        }

        #region Start Time Properties
        /// <summary>
        /// Start Time Clock Event Time Type
        /// </summary>
        public BelridorTime StartTimeClockEventTimeType
        {
            get { return startTimeClockEventTimeType; }
            set
            {
                // Ignores null and re-selecting the current type, so the stored time and offset
                // are only recomputed and notified when the type really changes.
                if (startTimeClockEventTimeType != value && value != null)
                {
                    startTimeClockEventTimeType = value;
                    // The time starts at 0 and the offset starts at the stored offset; the utility
                    // gets both by ref and sets them for the chosen type.
                    uint time = 0;
                    int timeOffset = Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet;
                    TimeCalculatorUtility.SetTimeClockEventTimeType(value, ref time, ref timeOffset);

                    // When start time and end time is fixed time, end time should be always after the the start time.
                    // Since start and end time only support minus and add offset and the time with add offset can not be earlier
                    // than the time before add offset, no need to check start time offset when end time offset was greater than start time offset. 
                    if (startTimeClockEventTimeType == BelridorTime.FixedTime
                        && EndTimeClockEventTimeType == BelridorTime.FixedTime
                        && Singleton<NaturalLightOptimizerSetting>.Instance.EndTime <= time)
                    {
                        // Keeps a fixed start one hour before a fixed end: for example, with end
                        // 600 (10:00) and computed start 600, the start becomes 540 (09:00).
                        time = Singleton<NaturalLightOptimizerSetting>.Instance.EndTime - 60;
                    }

                    // Both the time and the offset are written before notifying, so bound views
                    // read a consistent pair.
                    Singleton<NaturalLightOptimizerSetting>.Instance.StartTime = time;
                    Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet = timeOffset;
                    PropertyChangeStartTime();
                }
            }
        }

        /// <summary>
        /// Start Time Clock Event Time String
        /// </summary>
        public string StartTimeClockEventTimeString
        {
            get
            {
                // The type's own formatting gives the text for fixed times; sunrise and sunset
                // types swap it for the localized event name.
                string startTimeString = StartTimeClockEventTimeType.GetTimeString(StartTimeHours, StartTimeMinutes, StartTimeAMPM);
                switch (StartTimeClockEventTimeType.Id)
                {
                    case (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.BelridorTimeIds.SUNRISE_TIME_ID:
                        startTimeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUNRISE);
                        break;
                    case (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.BelridorTimeIds.SUNSET_TIME_ID:
                        startTimeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUNSET);
                        break;
                }
                return startTimeString;
            }
        }

        /// <summary>
        /// Start Time Of Day
        /// </summary>
        public uint StartTimeOfDay
        {
            // Raw stored value: minutes since midnight in fixed mode, otherwise the astronomic
            // event code, which the load method casts to an event type.
            get { return Singleton<NaturalLightOptimizerSetting>.Instance.StartTime; }
            set { Singleton<NaturalLightOptimizerSetting>.Instance.StartTime = value; }
        }

        /// <summary>
        /// Start Time Offset Value
        /// </summary>
        public int StartTimeOffsetValue
        {
            get
            {
                // Returns only the magnitude; the sign (before or after the event) stays in
                // `StartTimeOffset`.
                return Math.Abs(Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet);
            }

            set
            {
                if (Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet != value)
                {
                    // The sign comes from the cached type: with `IsBeforeEvent` true, an input of
                    // 90 is stored as -90, otherwise as 90.
                    Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet = startTimeClockEventTimeType.IsBeforeEvent() ? -Math.Abs(value) : Math.Abs(value);
                }
            }
        }

        /// <summary>
        /// Start Time Offset
        /// </summary>
        public int StartTimeOffset
        {
            get { return Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet; }
            set { Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet = value; }
        }

        /// <summary>
        /// Start Time Hours
        /// </summary>
        public int StartTimeHours
        {
            get
            {
                int startTime;
                // The mode is chosen from the stored start value, not from the cached type, so the
                // two have to agree.
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.StartTime) == TimeStandard.FixedTime)
                {
                    // Turns minutes into a 12-hour display hour. For example, 810 (13:30) gives
                    // 13, is PM, and shows as 1. 30 (00:30) gives 0, is AM, and shows as 12.
                    // 720–779 stays 12 PM.
                    startTime = (int)StartTimeOfDay / 60;
                    // To display in 12 hour at AM, set hourStartTime = 12, 
                    // while in 24 hour at AM, hourStartTime can be anything from 00 to 11
                    if (string.Compare(StartTimeAMPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0 && startTime == 0)
                    {
                        startTime = 12;
                    }

                    // To display in 12 hour at PM, set hourStartTime = 12, 
                    // while in 24 hour at PM, hourStartTime can be anything from 13 to 23
                    if (string.Compare(StartTimeAMPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0 && startTime > 12)
                    {
                        startTime -= 12;
                    }
                }
                else
                {
                    // In offset mode the hour is the whole hours of the offset magnitude, for
                    // example 135 minutes gives 2.
                    startTime = StartTimeOffsetValue / 60;
                }
                return startTime;
            }
            set
            {
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.StartTime) == TimeStandard.FixedTime)
                {
                    // Accepts 0–24; 24 then wraps to 0 through the modulo. Out-of-range values are
                    // ignored.
                    if (value >= 0 && value <= 24)
                    {
                        value %= 24;
                        int time = value * 60;
                        // AM/PM is worked out from the new hour and the current designator before
                        // `TimeOfDay` combines hour, minutes and that designator into the stored
                        // minutes.
                        StartTimeAMPM = TimeCalculatorUtility.TimeAsAMPM(time, StartTimeAMPM);
                        StartTimeOfDay = TimeCalculatorUtility.TimeOfDay(time, StartTimeMinutes, StartTimeAMPM);
                        OnPropertyChanged("StartTimeAMPM");
                    }
                }
                else
                {
                    // Offsets allow 0–12 hours; the offset becomes minutes plus hours × 60, for
                    // example 2 hours with 15 minutes gives 135, and the offset setter then
                    // re-signs it.
                    if (value >= 0 && value <= 12)
                    {
                        StartTimeOffsetValue = StartTimeMinutes + (value * 60);
                    }
                }
                // Notifications fire even when the value was rejected, so bound views fall back to
                // the stored value.
                PropertyChangeStartTime();
            }
        }

        /// <summary>
        /// Start Time Minutes
        /// </summary>
        public int StartTimeMinutes
        {
            get
            {
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.StartTime) == TimeStandard.FixedTime)
                {
                    return (int)(StartTimeOfDay % 60);
                }
                return StartTimeOffsetValue % 60;
            }
            set
            {
                // Values outside 0–59 leave the time unchanged.
                if (value >= 0 && value < 60)
                {
                    int newStartTimeMinutes = value;
                    int oldStartTimeMinutes = StartTimeMinutes;
                    if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.StartTime) == TimeStandard.FixedTime)
                    {
                        // Applies only the change in minutes so the hour stays the same: 800
                        // (13:20) set to 45 adds 25, giving 825 (13:45).
                        StartTimeOfDay += (uint)(newStartTimeMinutes - oldStartTimeMinutes);
                    }
                    else
                    {
                        // In offset mode the same change goes to the offset magnitude, and its
                        // setter restores the sign.
                        StartTimeOffsetValue += (newStartTimeMinutes - oldStartTimeMinutes);
                    }
                }
                PropertyChangeStartTime();
            }
        }

        /// <summary>
        /// Start Time AMPM
        /// </summary>
        public string StartTimeAMPM
        {
            get
            {
                // Stored values below 720 minutes count as AM, all others as PM.
                return (StartTimeOfDay < endTimeOffset) ? DomainUtilityFunctions.AMDesignator : DomainUtilityFunctions.PMDesignator;
            }
            set
            {
                // Normalizes the designator, then lets the utility adjust a local copy of the time
                // of day (given the raw stored value) before writing it back.
                value = DomainUtilityFunctions.SetTimeDesignator(value);
                uint startTimeOfDay = StartTimeOfDay;
                TimeCalculatorUtility.SetTimeOfDay12HourFormat(value, Singleton<NaturalLightOptimizerSetting>.Instance.StartTime, ref startTimeOfDay);
                StartTimeOfDay = startTimeOfDay;
                PropertyChangeStartTime();
            }
        }

        #endregion Start Time Properties

        #region End Time Properties
        /// <summary>
        /// End Time Clock Event Time Type
        /// </summary>
        public BelridorTime EndTimeClockEventTimeType
        {
            // Works like the start type setter, except that a fixed end is pushed 12 hours past
            // the computed time and then kept after a fixed start.
            get { return endTimeClockEventTimeType; }
            set
            {
                if (endTimeClockEventTimeType != value && value != null)
                {
                    endTimeClockEventTimeType = value;
                    uint time = 0;
                    int timeOffset = Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet;
                    TimeCalculatorUtility.SetTimeClockEventTimeType(value, ref time, ref timeOffset);
                    if (endTimeClockEventTimeType == BelridorTime.FixedTime)
                    {
                        // A new fixed end defaults to 720 minutes after the utility's time, for
                        // example 0 becomes 720 (12:00).
                        time += endTimeOffset;

                        // When start time and end time is fixed time, end time should be always after the the start time.
                        // Since start and end time only support minus and add offset and the time with add offset can not be earlier
                        // than the time before add offset, no need to check start time offset when end time offset was greater than start time offset. 
                        if (StartTimeClockEventTimeType == BelridorTime.FixedTime
                            && Singleton<NaturalLightOptimizerSetting>.Instance.StartTime >= time)
                        {
                            time = Singleton<NaturalLightOptimizerSetting>.Instance.StartTime + 60;
                        }
                    }
                    Singleton<NaturalLightOptimizerSetting>.Instance.EndTime = time;
                    Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet = timeOffset;
                    PropertyChangeEndTime();
                }
            }
        }

        /// <summary>
        /// End Time Clock Event Time String
        /// </summary>
        public string EndTimeClockEventTimeString
        {
            get
            {
                // Same logic as `StartTimeClockEventTimeString`, using the end hour, minutes and
                // designator.
                string endTimeString = EndTimeClockEventTimeType.GetTimeString(EndTimeHours, EndTimeMinutes, EndTimeAMPM);
                switch (EndTimeClockEventTimeType.Id)
                {
                    case (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.BelridorTimeIds.SUNRISE_TIME_ID:
                        endTimeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUNRISE);
                        break;
                    case (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.BelridorTimeIds.SUNSET_TIME_ID:
                        endTimeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUNSET);
                        break;
                }
                return endTimeString;
            }
        }

        /// <summary>
        /// End Time Of Day
        /// </summary>
        public uint EndTimeOfDay
        {
            get { return Singleton<NaturalLightOptimizerSetting>.Instance.EndTime; }
            set { Singleton<NaturalLightOptimizerSetting>.Instance.EndTime = value; }
        }

        /// <summary>
        /// End Time Offset Value
        /// </summary>
        public int EndTimeOffsetValue
        {
            get
            {
                // Magnitude only; the signed value is in `EndTimeOffset`.
                return Math.Abs(Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet);
            }

            set
            {
                if (Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet != value)
                {
                    // For a before-event type, an input of 45 is stored as -45.
                    Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet = endTimeClockEventTimeType.IsBeforeEvent() ? -Math.Abs(value) : Math.Abs(value);
                }
            }
        }

        /// <summary>
        /// End Time Offset
        /// </summary>
        public int EndTimeOffset
        {
            get { return Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet; }
            set { Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet = value; }
        }

        /// <summary>
        /// End Time Hours
        /// </summary>
        public int EndTimeHours
        {
            get
            {
                int endTime;
                // The mode comes from the stored end value; hours are worked out as in
                // `StartTimeHours`, for example 1380 (23:00) shows as 11 PM.
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.EndTime) == TimeStandard.FixedTime)
                {
                    endTime = (int)EndTimeOfDay / 60;
                    // To display in 12 hour at AM, set hourEndTime = 12, 
                    // while in 24 hour at AM, hourEndTime can be anything from 00 to 11
                    if (string.Compare(EndTimeAMPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0 && endTime == 0)
                    {
                        endTime = 12;
                    }

                    // To display in 12 hour at PM, set hourEndTime = 12, 
                    // while in 24 hour at PM, hourEndTime can be anything from 13 to 23
                    if (string.Compare(EndTimeAMPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0 && endTime > 12)
                    {
                        endTime -= 12;
                    }
                }
                else
                {
                    endTime = EndTimeOffsetValue / 60;
                }
                return endTime;
            }
            set
            {
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.EndTime) == TimeStandard.FixedTime)
                {
                    // 0–24 accepted, with 24 wrapping to 0; AM/PM is set before the time of day is
                    // rebuilt from hour, minutes and designator.
                    if (value >= 0 && value <= 24)
                    {
                        value %= 24;
                        int time = value * 60;
                        EndTimeAMPM = TimeCalculatorUtility.TimeAsAMPM(time, EndTimeAMPM);
                        EndTimeOfDay = TimeCalculatorUtility.TimeOfDay(time, EndTimeMinutes, EndTimeAMPM);
                        OnPropertyChanged("EndTimeAMPM");
                    }
                }
                else
                {
                    // Offset hours 0–12; for example 1 hour and 30 minutes becomes an offset of
                    // 90.
                    if (value >= 0 && value <= 12)
                    {
                        EndTimeOffsetValue = EndTimeMinutes + (value * 60);
                    }
                }
                PropertyChangeEndTime();
            }
        }

        /// <summary>
        /// End Time Minutes
        /// </summary>
        public int EndTimeMinutes
        {
            get
            {
                if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.EndTime) == TimeStandard.FixedTime)
                {
                    return (int)(EndTimeOfDay % 60);
                }
                return EndTimeOffsetValue % 60;
            }
            set
            {
                // Only the change in minutes is applied: 1380 (23:00) set to 10 gives 1390.
                if (value >= 0 && value < 60)
                {
                    int newEndTimeMinutes = value;
                    int oldEndTimeMinutes = EndTimeMinutes;
                    if (TimeCalculatorUtility.TimeClockEventType(Singleton<NaturalLightOptimizerSetting>.Instance.EndTime) == TimeStandard.FixedTime)
                    {
                        EndTimeOfDay += (uint)(newEndTimeMinutes - oldEndTimeMinutes);
                    }
                    else
                    {
                        EndTimeOffsetValue += (newEndTimeMinutes - oldEndTimeMinutes);
                    }
                }
                PropertyChangeEndTime();
            }
        }

        /// <summary>
        /// End Time AMPM
        /// </summary>
        public string EndTimeAMPM
        {
            get
            {
                // The same 720-minute AM/PM boundary as the start side.
                return (EndTimeOfDay < endTimeOffset) ? DomainUtilityFunctions.AMDesignator : DomainUtilityFunctions.PMDesignator;
            }
            set
            {
                value = DomainUtilityFunctions.SetTimeDesignator(value);
                uint endTimeOfDay = EndTimeOfDay;
                TimeCalculatorUtility.SetTimeOfDay12HourFormat(value, Singleton<NaturalLightOptimizerSetting>.Instance.EndTime, ref endTimeOfDay);
                EndTimeOfDay = endTimeOfDay;
                PropertyChangeEndTime();
            }
        }
        #endregion End Time Properties

        private void PropertyChangeEndTime()
        {
            // Hours, minutes, AM/PM and text all come from the same stored end values, so every
            // one is re-announced together.
            OnPropertyChanged("EndTimeClockEventTimeType");
            OnPropertyChanged("EndTimeClockEventTimeString");
            OnPropertyChanged("EndTimeHours");
            OnPropertyChanged("EndTimeMinutes");
            OnPropertyChanged("EndTimeAMPM");
        }

        private void PropertyChangeStartTime()
        {
            // Re-announces every start property derived from the stored start time and offset.
            OnPropertyChanged("StartTimeClockEventTimeType");
            OnPropertyChanged("StartTimeClockEventTimeString");
            OnPropertyChanged("StartTimeHours");
            OnPropertyChanged("StartTimeMinutes");
            OnPropertyChanged("StartTimeAMPM");
        }

        /// <summary>
        /// Load Start Time EventTimeType
        /// </summary>
        /// <param name="forceReload"> flag to determine whether to reload event time type</param>
        public void LoadStartTimeEventTimeType(bool forceReload = false)
        {
            // Rebuilds the cached type only when forced or not yet loaded, using the stored time
            // (cast to an event type) and the stored offset.
            if (forceReload || startTimeClockEventTimeType == null)
            {
                BelridorTime retrievedTimeType = BelridorTime.GetBelridorTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)StartTimeOfDay, StartTimeOffset);
                if (startTimeClockEventTimeType != retrievedTimeType)
                {
                    // Assigns the field directly, skipping the property setter's recomputation of
                    // the stored time and offset; no notification is raised in this branch.
                    startTimeClockEventTimeType = retrievedTimeType;
                }
                else // refresh all the properties
                {
                    // The type did not change, so only the notifications are raised for views to
                    // re-read.
                    PropertyChangeStartTime();
                }
            }
        }

        /// <summary>
        /// Load End Time EventTimeType
        /// </summary>
        /// <param name="forceReload"> flag to determine whether to reload event time type</param>
        public void LoadEndTimeEventTimeType(bool forceReload = false)
        {
            if (forceReload || endTimeClockEventTimeType == null)
            {
                BelridorTime retrievedTimeType = BelridorTime.GetBelridorTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)EndTimeOfDay, EndTimeOffset);
                if (endTimeClockEventTimeType != retrievedTimeType)
                {
                    endTimeClockEventTimeType = retrievedTimeType;
                }
                else // refresh all the properties
                {
                    PropertyChangeEndTime();
                }
            }
        }

        /// <summary>
        /// Cleans up the shared setting singleton together with this manager, since every property
        /// here reads and writes it.
        /// </summary>
        protected override void OnCleanUp()
        {
            Singleton<NaturalLightOptimizerSetting>.Cleanup();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event handler for IPropertyChanged members
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method to notify bound property changes
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged Members
    }
}
