/*
 * Edits one time clock event: a fixed time of day or an offset from sunrise or sunset, the
 * weekdays or dates it runs on, its BACnet ID, its clock-mode links and its exception-date
 * routines. Most properties read and write the wrapped TimeClockEvent directly and then raise
 * change notifications for every dependent display property. Choosing a time type through
 * TimeClockEventTimeType rewrites TimeOfDay and Offset unless LoadedFromDB is set. Hours, Minutes
 * and AMPM then edit either a cached FixedTime helper or the offset magnitude. Exception-date
 * methods work through the parent TimeClockModelView, which finds or creates the exception
 * schedule and its routine for a date. Many members cast the parent to TimeClockModelView or the
 * schedule model view to the by-day or by-date type, so calling them on the wrong kind of event
 * throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using TimeStandard = Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The parent model view is expected to be a TimeClockModelView; several members cast
    /// ParentModelView to it without checking.
    /// </summary>
    public class TimeClockEventModelView : ProgrammableItemModelViewBase
        , IParentModelViewType<TimeClockModelView, Belridor.Gulliver.DomainObjects.TimeClock>
    {
        private const int DefaultProgrammedDevicesCount = 0;
        /// <summary>
        /// TimeOfDay holds minutes since midnight for fixed-time events, so 720 is 12:00 noon.
        /// </summary>
        private const int TwelveHoursInMinutes = 720;
        private const int MaximumEventScheduleYears = 5;
        private const int MINUTES_PER_HOUR = 60;
        private const int HOURS_PER_DAY = 24;
        private const int MAX_HOURS_FOR_OFFSET_FIELD = 12;
        /// <summary>
        /// Sunrise and sunset events store one of these markers in TimeOfDay instead of a minute
        /// count; the signed Offset then carries the minutes before or after.
        /// </summary>
        private const uint SunriseTimeOfDay = 2000;
        private const uint SunsetTimeOfDay = 2001;
        private const int FixedTimeId = 0;
        private const int BeforeSunriseId = 1;
        private const int AtSunriseId = 2;
        private const int AfterSunriseId = 3;
        private const int BeforeSunsetId = 4;
        private const int AtSunsetId = 5;
        private const int AfterSunsetId = 6;
        /// <summary>
        /// When true, the TimeClockEventTimeType setter changes only the selected type and leaves
        /// the stored TimeOfDay and Offset untouched.
        /// </summary>
        public bool LoadedFromDB { get; set; }
        /// <summary>
        /// Unchecked cast: the domain object given at initialization must be a TimeClockEvent.
        /// </summary>
        internal TimeClockEvent TimeClockEvent => (TimeClockEvent)DomainObject;
        
        /// <summary>
        /// Computed from the local clock on every read, so it moves forward while the screen is
        /// open; five years after now.
        /// </summary>
        public DateTime? MaxAllowFeatureDate
        {
            get
            {
                return DateTime.Now.AddYears(MaximumEventScheduleYears);

            }
        }
        /// <summary>
        /// Fetches the cached model view that matches the concrete schedule type; any schedule that
        /// is not by-day is treated as by-date.
        /// </summary>
        public TimeclockEventScheduleModelView TimeclockEventScheduleModelView
        {
            get
            {
                
                if (TimeClockEvent.TimeClockEventScheduleContainer.TimeClockEventSchedule is Belridor.Gulliver.DomainObjects.TimeClockEventScheduleByDay)
                    return ModelViewCache.GetModelView<TimeclockEventScheduleByDayModelView>(TimeClockEvent.TimeClockEventScheduleContainer.TimeClockEventSchedule);
                else
                    return ModelViewCache.GetModelView<TimeclockEventScheduleByDateModelView>(TimeClockEvent.TimeClockEventScheduleContainer.TimeClockEventSchedule);

            }
        }

        public override string GetFullPath()
        {
            return TimeClockEvent.Path.FullPath;
        }
        /// <summary>
        /// Created on first access and kept; it wraps the domain's observable mode associations, so
        /// later association changes show up without rebuilding.
        /// </summary>
        public TimeClockEventModeAssociationModelViewCollection TimeClockEventModeAssociationModelViewCollection
        {
            get
            {
                if (associatedTimeClockModeModelViewCollection == null)
                    associatedTimeClockModeModelViewCollection = new TimeClockEventModeAssociationModelViewCollection(TimeClockEvent.ObservableTimeClockEventModeAssociations, this);
                return associatedTimeClockModeModelViewCollection;
            }
        }
        /// <summary>
        /// Hidden rather than Collapsed keeps the layout space; both visibilities are re-raised
        /// from the PropertyChanged handler when the type changes.
        /// </summary>
        public Visibility TimeOfDayVisibility
        {
            get
            {
                return TimeClockEventTimeType == BelridorTime.FixedTime ? Visibility.Visible : Visibility.Hidden;
            }
        }
        public Visibility OffsetVisibility
        {
            get
            {
                // Offset fields show only for the before and after variants; the "at" variants
                // always carry a zero offset.
                if (TimeClockEventTimeType == BelridorTime.FixedTime || TimeClockEventTimeType == BelridorTime.AtSunrise || TimeClockEventTimeType == BelridorTime.AtSunset)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        BelridorTime timeClockEventTimeType;
        public BelridorTime TimeClockEventTimeType
        {
            get
            {
                return timeClockEventTimeType;
            }
            set
            {
                // Null and unchanged values are ignored, so reselecting the same type never resets
                // a user's time.
                if (timeClockEventTimeType != value && value != null)
                {
                    timeClockEventTimeType = value;

                    // Skipped while LoadedFromDB is set, so stored values read from the database
                    // are not replaced by defaults.
                    if (!LoadedFromDB)
                        switch (value.Id)
                        {
                            case FixedTimeId:
                                // Switching to fixed time always resets the event to noon and
                                // clears the cached FixedTime so it is rebuilt from the new
                                // TimeOfDay.
                                TimeClockEvent.TimeOfDay = TwelveHoursInMinutes; //12:00pm
                                TimeClockEvent.Offset = 0;
                                fixedTime = null;
                                break;

                            case BeforeSunriseId:
                                TimeClockEvent.TimeOfDay = SunriseTimeOfDay;
                                // The existing offset magnitude is kept and only its sign is
                                // forced; a zero offset becomes one hour. For example, After
                                // Sunset with +30 switched to Before Sunrise gives -30, while At
                                // Sunrise (0) switched to Before Sunrise gives -60.
                                TimeClockEvent.Offset = TimeClockEvent.Offset == 0 ? - 60 : -Math.Abs(TimeClockEvent.Offset);
                                break;

                            case AtSunriseId:
                                TimeClockEvent.TimeOfDay = SunriseTimeOfDay;
                                TimeClockEvent.Offset = 0;
                                break;

                            case AfterSunriseId:
                                TimeClockEvent.TimeOfDay = SunriseTimeOfDay;
                                TimeClockEvent.Offset = TimeClockEvent.Offset == 0 ? 60 : Math.Abs(TimeClockEvent.Offset);
                                break;

                            case BeforeSunsetId:
                                TimeClockEvent.TimeOfDay = SunsetTimeOfDay;
                                TimeClockEvent.Offset = TimeClockEvent.Offset == 0 ? -60 : -Math.Abs(TimeClockEvent.Offset);
                                break;

                            case AtSunsetId:
                                TimeClockEvent.TimeOfDay = SunsetTimeOfDay;
                                TimeClockEvent.Offset = 0;
                                break;

                            case AfterSunsetId:
                                TimeClockEvent.TimeOfDay = SunsetTimeOfDay;
                                TimeClockEvent.Offset = TimeClockEvent.Offset == 0 ? 60 : Math.Abs(TimeClockEvent.Offset);
                                break;
                        }

                    // Hours, Minutes and AMPM depend on the type and stored values, so all are
                    // re-raised even though only the type was assigned.
                    OnPropertyChanged(nameof(TimeClockEventTimeType));
                    OnPropertyChanged(nameof(TimeClockEventTimeString));
                    OnPropertyChanged(nameof(Hours));
                    OnPropertyChanged(nameof(Minutes));
                    OnPropertyChanged(nameof(AMPM));
                }
            }
        }
        public uint TimeOfDay
        {
            get
            {
                return TimeClockEvent.TimeOfDay;

            }

            set
            {
                TimeClockEvent.TimeOfDay = value;
            }
        }
        /// <summary>
        /// Always the unsigned magnitude; the sign lives in Offset and is chosen by the selected
        /// type.
        /// </summary>
        public int OffsetValue
        {
            get
            {
                return Math.Abs(TimeClockEvent.Offset);
            }

            set
            {
                if (TimeClockEvent.Offset != value)
                {
                    // The sign comes from the currently selected type, so an Offset setter call
                    // with a negative value on an "after" type is stored as positive. This needs
                    // timeClockEventTimeType to be non-null.
                    if (timeClockEventTimeType.IsBeforeEvent())
                        TimeClockEvent.Offset = -Math.Abs(value);
                    else
                        TimeClockEvent.Offset = Math.Abs(value);
                }
            }
        }
        /// <summary>
        /// Raw signed offset in minutes; negative before and positive after sunrise or sunset.
        /// Writing here bypasses the sign rule applied by OffsetValue.
        /// </summary>
        public int Offset
        {
            get
            {
                return TimeClockEvent.Offset;
            }
            set
            {
                TimeClockEvent.Offset = value;
            }
        }
        
        private FixedTime fixedTime;
        /// <summary>
        /// Built lazily, and only for fixed-time events; otherwise this returns null. The callback
        /// writes every change made inside FixedTime back into TimeOfDay.
        /// </summary>
        private FixedTime FixedTime
        {
            get
            {
                if (fixedTime == null && TimeClockEvent.TimeClockEventType == TimeStandard.FixedTime)
                {
                    fixedTime = new FixedTime((int)TimeOfDay, delegate (int x) { TimeOfDay = (uint)x; });
                }

                return fixedTime;
            }
        }
        public int Hours
        {
            get
            {
                // Default is whole hours of TimeOfDay, e.g. 810 minutes gives 13; the AM/PM and
                // offset branches replace it.
                int hours = (int)(TimeOfDay) / MINUTES_PER_HOUR;

                if (TimeClockEvent.TimeClockEventType == TimeStandard.FixedTime && UtilityFunctions.ShowAMPMDesignator)
                {
                    hours = FixedTime.Hours;
                }
                else if (TimeClockEvent.TimeClockEventType == TimeStandard.Offset)
                {
                    // Offset events show the hour part of the magnitude, e.g. an offset of -90
                    // shows 1.
                    hours = OffsetValue / MINUTES_PER_HOUR;
                }

                return hours;
            }
            set
            {
                // Out-of-range values are dropped silently, but the notifications below still fire
                // so the bound control reverts to the stored value.
                if (value >= 0 && value <= HOURS_PER_DAY)
                {
                    // The current minutes are captured before any change so the offset can be
                    // rebuilt as hours plus the old minutes.
                    int m = Minutes;
                    if (TimeClockEvent.TimeClockEventType == TimeStandard.FixedTime)
                    {
                        FixedTime.Hours = value;
                        OnPropertyChanged("AMPM");
                    }
                    else if (value <= MAX_HOURS_FOR_OFFSET_FIELD)
                        OffsetValue = m + (value * MINUTES_PER_HOUR);
                }

                OnPropertyChanged("Hours");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
            }
        }
        public int Minutes
        {
            get
            {
                int minutes = 0;
                if (TimeClockEvent.TimeClockEventType == TimeStandard.FixedTime)
                {
                    // Fixed-time events read minutes through FixedTime; all other types take the
                    // remainder of the offset magnitude, e.g. 150 gives 30.
                    minutes = FixedTime.Minutes;
                }
                else
                {
                    minutes = OffsetValue % MINUTES_PER_HOUR;
                }

                return minutes;
            }
            set
            {
                if (value >= 0 && value < MINUTES_PER_HOUR)
                {
                    int m = value;
                    // h holds the current minute part, not hours, so OffsetValue + m - h swaps
                    // only the minutes: offset 90 (1:30) set to 15 minutes gives 90 + 15 - 30 = 75
                    // (1:15).
                    int h = Minutes;

                    if (TimeClockEvent.TimeClockEventType == TimeStandard.FixedTime)
                    {
                        FixedTime.Minutes = m;
                    }
                    else
                        OffsetValue = OffsetValue + m - h;
                }

                OnPropertyChanged("Minutes");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
            }
        }

        public string AMPM
        {
            get
            {
                // Null when the 12-hour designator is turned off, and also null for non-fixed
                // events because FixedTime is null then.
                if (!UtilityFunctions.ShowAMPMDesignator)
                    return null;
                else
                    return FixedTime?.AMPM;
            }
            set
            {
                // The entered text is normalized by SetTimeDesignator before FixedTime applies it;
                // a change of AM/PM can change the stored hour, so every time property is
                // re-raised.
                FixedTime.AMPM = UtilityFunctions.SetTimeDesignator(value);
                OnPropertyChanged("Minutes");
                OnPropertyChanged("AMPM");
                OnPropertyChanged("Hours");
                OnPropertyChanged("TimeClockEventTimeString");
                OnPropertyChanged("TimeClockEventTimeType");
            }
        }

        public string TimeClockEventTimeString
        {
            get
            {
                string timeDescription;
                // An empty designator is passed for 24-hour display so GetTimeString formats
                // without AM/PM.
                if (UtilityFunctions.ShowAMPMDesignator)
                    timeDescription = TimeClockEventTimeType.GetTimeString(Hours, Minutes, AMPM, null);
                else
                    timeDescription = TimeClockEventTimeType.GetTimeString(Hours, Minutes, string.Empty, null);

                // On five-point system clocks, the At Sunrise and At Sunset types are shown with
                // localized occupied and unoccupied labels instead of a time; other types keep the
                // formatted time.
                if (((TimeClockModelView)ParentModelView).TimeClockType == TimeClockType.FivePointSystemTimeClock)
                {
                    switch (TimeClockEventTimeType.Id)
                    {
                        case AtSunriseId:
                            timeDescription = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FivePointOccupiedEvent, null);
                            break;
                        case AtSunsetId:
                            timeDescription = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FivePointUnoccupiedEvent, null);
                            break;
                    }
                }

                return timeDescription;
            }
        }

        

        public int NumberOfProgrammedDevices
        {
            get
            {
                // Counts the objects assigned in the programming model view; an event with no
                // programming model view reports zero.
                if (ProgrammingModelView != null)
                    return ProgrammingModelView.AssignedAssignableObjectList.Count;
                else
                    return DefaultProgrammedDevicesCount;
            }
        }

        public bool DoesExecuteOnSunday
        {
            get
            {
                // Each weekday property reads one flag of the event's WeekDays mask. Its setter
                // writes through SetWeekDay and notifies only when the flag actually changes; the
                // six properties below follow the same rule.
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Sunday);
            }
            set
            {
                if (DoesExecuteOnSunday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Sunday, value);
                    OnPropertyChanged("DoesExecuteOnSunday");
                }

            }
        }
        public bool DoesExecuteOnMonday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Monday);
            }
            set
            {
                if (DoesExecuteOnMonday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Monday, value);
                    OnPropertyChanged("DoesExecuteOnMonday");
                }

            }
        }
        public bool DoesExecuteOnTuesday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Tuesday);
            }
            set
            {
                if (DoesExecuteOnTuesday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Tuesday, value);
                    OnPropertyChanged("DoesExecuteOnTuesday");
                }

            }
        }
        public bool DoesExecuteOnWednesday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Wednesday);
            }
            set
            {
                if (DoesExecuteOnWednesday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Wednesday, value);
                    OnPropertyChanged("DoesExecuteOnWednesday");
                }

            }
        }
        public bool DoesExecuteOnThursday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Thursday);
            }
            set
            {
                if (DoesExecuteOnThursday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Thursday, value);
                    OnPropertyChanged("DoesExecuteOnThursday");
                }

            }
        }
        public bool DoesExecuteOnFriday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Friday);
            }
            set
            {
                if (DoesExecuteOnFriday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Friday, value);
                    OnPropertyChanged("DoesExecuteOnFriday");
                }

            }
        }
        public bool DoesExecuteOnSaturday
        {
            get
            {
                return TimeClockEvent.WeekDays.HasFlag(WeekDays.Saturday);
            }
            set
            {
                if (DoesExecuteOnSaturday != value)
                {
                    TimeClockEvent.SetWeekDay(WeekDays.Saturday, value);
                    OnPropertyChanged("DoesExecuteOnSaturday");
                }

            }
        }
        public bool IsWeeklyEvent
        {
            get
            {
                // Weekly means the schedule is by day; by-date events use execution dates instead
                // of the weekday flags.
                return TimeclockEventScheduleModelView is TimeclockEventScheduleByDayModelView;
            }
        }

        public bool HasBACNetId
        {
            get
            {
                return TimeClockEvent.HasBACNetId;
            }
            set
            {
                if (HasBACNetId != value)
                {
                    // Autosave is suspended for the whole change so it cannot save while the
                    // BACnet ID manager is mid-edit.
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        if (value)
                        {
                            // If the manager is already in an edit session, that session is
                            // reused; otherwise a session is opened here and always closed in
                            // finally, so the manager ends in the mode it started in even when the
                            // assignment throws.
                            if (BACNetIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                            {
                                TimeClockEvent.HasBACNetId = value;
                            }
                            else
                            {
                                try
                                {
                                    BACNetIdManager.GetManager().BeginEdit();
                                    TimeClockEvent.HasBACNetId = value;
                                }
                                finally
                                {
                                    BACNetIdManager.GetManager().EndEdit();
                                }
                            }
                        }
                        else
                        {
                            // Turning the ID off needs no manager edit session.
                            TimeClockEvent.HasBACNetId = value;
                        }
                    }
                    OnPropertyChanged("HasBACNetId");
                }
            }
        }

        public uint? BACNetId
        {
            get
            {
                return TimeClockEvent.BACNetId;
            }
            set
            {
                // Null and unchanged values are ignored; a new value is validated first, so an ID
                // that is in use or out of range throws before anything is changed.
                if (BACNetId != value && value.HasValue)
                {
                    ValidateBACnetId(value);
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        // Same edit-session rule as HasBACNetId: reuse an open manager session or
                        // open and close one around the assignment.
                        if (BACNetIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                        {
                            TimeClockEvent.BACNetId = value;
                        }
                        else
                        {
                            try
                            {
                                BACNetIdManager.GetManager().BeginEdit();
                                TimeClockEvent.BACNetId = value;
                            }
                            finally
                            {
                                BACNetIdManager.GetManager().EndEdit();
                            }
                        }
                    }
                    OnPropertyChanged("BACNetId");
                }
            }
        }

        public bool IsRecurring
        {
            get
            {
                // Valid only for by-date events; an undefined IsRecurring counts as false.
                return ((TimeclockEventScheduleByDateModelView)TimeclockEventScheduleModelView).IsRecurring.GetValueOrDefault();
            }
        }
        
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The base call must come first, because it sets the domain object that TimeClockEvent
            // casts.
            base.InitializeMyself(domainObject);
            TimeClockEvent.RoutineEventAssociations.CollectionChanged += RoutineEventAssociations_CollectionChanged;
            PropertyChanged += TimeClockEventModelView_PropertyChanged;
            // Drag is allowed only by CanDrag's rule.
            CanDragObject = CanDrag;
        }

        private void TimeClockEventModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relays a change to the properties derived from it; the names raised here are not
            // handled again, so the handler does not loop.
            switch (e.PropertyName)
            {
                case "TimeClockEventTimeType":
                    {
                        OnPropertyChanged("TimeOfDayVisibility");
                        OnPropertyChanged("OffsetVisibility");
                    }
                    break;

                case "Offset":
                    {
                        OnPropertyChanged("OffsetValue");
                    }
                    break;
                case "Name":
                    {
                        foreach (RoutineEventAssociation routineEventAssociation in TimeClockEvent.RoutineEventAssociations)
                        {

                            ReusableRoutine associatedDailyRoutine = routineEventAssociation.BelridorParent as ReusableRoutine;

                            // Only routines that have no default schedules assigned get their
                            // calendar properties refreshed after a rename.
                            if (associatedDailyRoutine != null && associatedDailyRoutine.GetAssignedDefaultSchedules().Count == 0)
                            {
                                TimeClockModelView timeClockModelView = ParentModelView as TimeClockModelView;
                                ReusableRoutineModelView reusableRoutineModelView = timeClockModelView.ReusableRoutineModelViewCollection.GetModelView(associatedDailyRoutine);
                                reusableRoutineModelView.UpdateCalendarProperties();
                            }
                        }
                        // The full path includes the event name, so it is re-raised after a
                        // rename.
                        OnPropertyChanged("FullPath");
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Raises one notification named after each day of week whose default schedule is assigned
        /// to an added or removed association's routine. The association's parent must be a
        /// ReusableRoutine or the cast throws.
        /// </summary>
        private void RoutineEventAssociations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (RoutineEventAssociation newItem in e.NewItems)
                {
                    foreach (DefaultSchedule schedule in ((ReusableRoutine)newItem.BelridorParent).GetAssignedDefaultSchedules())
                        OnPropertyChanged(schedule.DayOfWeek.ToString());
                }
            } 

            if (e.OldItems != null)
            {
                foreach (RoutineEventAssociation oldItem in e.OldItems)
                {
                    foreach (DefaultSchedule schedule in ((ReusableRoutine)oldItem.BelridorParent).GetAssignedDefaultSchedules())
                        OnPropertyChanged(schedule.DayOfWeek.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the first association whose routine has the clock's default schedule for the
        /// given day, or null when none does. The parent must be a TimeClock.
        /// </summary>
        private RoutineEventAssociation GetRoutineEventAssociationForDayOfWeek(DayOfWeekType dayOfWeekType)
        {
            RoutineEventAssociation routineEventAssociation = null;
            foreach (RoutineEventAssociation currentRoutineEventAssociation in TimeClockEvent.RoutineEventAssociations)
            {
                Belridor.Gulliver.DomainObjects.TimeClock timeClock = (Belridor.Gulliver.DomainObjects.TimeClock)TimeClockEvent.BelridorParent;
                DefaultSchedule associatedSchedule = timeClock.GetDefaultScheduleForDayOfWeek(dayOfWeekType);
                if (((ReusableRoutine)currentRoutineEventAssociation.BelridorParent).GetAssignedDefaultSchedules().Contains(associatedSchedule))
                {
                    routineEventAssociation = currentRoutineEventAssociation;
                    break;
                }
            }
            return routineEventAssociation;
        }
        private bool CanDrag(object o)
        {
            TimeClockEventModelView modelView = o as TimeClockEventModelView;
            // Only time clock event model views that are not being edited can be dragged.
            return modelView != null && !(modelView.Mode == ModelViewModes.Edit);
        }

        private void ValidateBACnetId(uint? value)
        {
            // In-use is checked before range, so a used ID reports as in use even if it is also
            // out of range.
            if (BACNetIdManager.GetManager().IsBACNetIdInUse(value.Value, ObjectType))
                throw new BelridorInvalidArgumentException(BelridorStrings.BACNetIDInUse, ExceptionSeverity.Error);
            else
            {
                uint min = 0;
                uint max = 0;
                BACNetIdManager.GetManager().GetMinMaxBacNetId(ObjectType, out min, out max);

                // Both bounds from the manager are inclusive: with a reported range of 1 to 100,
                // both 1 and 100 pass while 0 and 101 throw.
                if (value < min || value > max)
                    throw new BelridorException(BelridorStrings.BACNetIDRange, ExceptionSeverity.Error, min, max);
            }
        }

        /// <summary>
        /// Add or remove the queue for the given date. 
        /// </summary>
        /// <param name="date">date to add or remove queue</param>
        /// <param name="repeatEveryYear">repeat occurrence every year</param>
        public void AddRemoveExceptionScheduleOnSpecificDate(DateTime date, bool repeatEveryYear)
        {
            TimeClockModelView view = ParentModelView as TimeClockModelView;
            // One exception schedule is kept per date; when none exists, a new routine and
            // schedule are created for it.
            ExceptionSchedule exceptionSchedule = view.Schedule.GetExceptionScheduleForDate(date);        

            if (exceptionSchedule == null)
            {
                ReusableRoutineModelView routineModelView = view.AddNewReusableRoutineModelView();
                if (repeatEveryYear)
                {
                    // The exception schedule type is 0 for a yearly repeat and the date's year for
                    // a single occurrence.
                    routineModelView.SetExceptionScheduleType(0);
                }
                else
                {
                    routineModelView.SetExceptionScheduleType(date.Year);
                }
                exceptionSchedule = view.AddNewExceptionScheduleForRoutine(date, routineModelView);
            }

            // Matches by event Id. A schedule created just above has no associations, so a first
            // call always adds.
            RoutineEventAssociation routineEventAssociation =
                exceptionSchedule
                .AssociatedReusableRoutine.GetChildRoutineEventAssociations()
                .FirstOrDefault(x => x.TimeClockEventAssignedTo.Id == Id);
            
            // This call toggles the event: an existing association is removed and the method
            // returns, otherwise one is added.
            if (routineEventAssociation !=null)
            {
                exceptionSchedule.AssociatedReusableRoutine.RemoveEventAssociation(routineEventAssociation);
                return;
            }

            exceptionSchedule.AssociatedReusableRoutine.AddNewRoutineEventAssociation(TimeClockEvent);
        }
        /// <summary>
        /// Add queue for specific date
        /// </summary>
        /// <param name="date">date to add occurrence</param>
        /// <param name="repeatEveryYear">repeat occurrence every year</param>
        public void AddExceptionScheduleOnSpecificDate(DateTime date, bool repeatEveryYear)
        {
            TimeClockModelView view = ParentModelView as TimeClockModelView;
            ExceptionSchedule exceptionSchedule = view.Schedule.GetExceptionScheduleForDate(date);

            if (exceptionSchedule == null)
            {
                ReusableRoutineModelView routineModelView = view.AddNewReusableRoutineModelView();               
                if (repeatEveryYear)
                {
                    routineModelView.SetExceptionScheduleType(0);
                }
                else
                {
                    routineModelView.SetExceptionScheduleType(date.Year);
                }
                exceptionSchedule = view.AddNewExceptionScheduleForRoutine(date, routineModelView);
            }

            // Unlike the toggle above, this always adds an association and never looks for an
            // existing one first.
            exceptionSchedule.AssociatedReusableRoutine.AddNewRoutineEventAssociation(TimeClockEvent);
        }

        /// <summary>
        /// Remove queue for specified date.
        /// </summary>
        /// <param name="date"></param>
        public void RemoveExceptionScheduleOnSpecificDate(DateTime date)
        {
            TimeClockModelView view = ParentModelView as TimeClockModelView;
            ExceptionSchedule exceptionSchedule = view.Schedule.GetExceptionScheduleForDate(date);

            // The null-conditional makes a date with no exception schedule a no-op; this method
            // never creates schedules and leaves the routine in place after removing the event.
            RoutineEventAssociation routineEventAssociation =
                exceptionSchedule?
                .AssociatedReusableRoutine.GetChildRoutineEventAssociations()
                .FirstOrDefault(x => x.TimeClockEventAssignedTo.Id == Id);

            if (routineEventAssociation != null)
            {
                exceptionSchedule.AssociatedReusableRoutine.RemoveEventAssociation(routineEventAssociation);
            }
        }

        public bool DoesEventOccurOnDate(DateTime date)
        {
            // By-date events only; the cast throws for weekly events.
            CustomDate customDate = CustomDate.FromDateTime(date);

            TimeclockEventScheduleByDateModelView eventScheduleByDateModelView = (TimeclockEventScheduleByDateModelView)TimeclockEventScheduleModelView;

            //If IsRecurring is undefined, its date range schedule.
            if (eventScheduleByDateModelView.IsRecurring != null && eventScheduleByDateModelView.IsRecurring.Value == true)
            {
                //date is convert to recurring if ExecutionDate corresponding exist in list , check for recurring date
                customDate.ToRecurring();
            }
            // The lookup depends on CustomDate equality within the execution date list; for
            // recurring schedules the date is first turned into its recurring form so it can match
            // yearly entries.
            return eventScheduleByDateModelView.ExecutionDateList.Contains(customDate);
        }
        public bool IsScheduledOnDate(CustomDate dateTime)
        {
            // Same check as DoesEventOccurOnDate, but ToRecurring is applied to the parameter
            // itself rather than to a copy made here.
            TimeclockEventScheduleByDateModelView eventScheduleByDateModelView = (TimeclockEventScheduleByDateModelView)TimeclockEventScheduleModelView;

            //If IsRecurring is undefined, its date range schedule. No conversion is Required for date range event schedule
            if (eventScheduleByDateModelView.IsRecurring != null && eventScheduleByDateModelView.IsRecurring.Value == true) 
            {
                //date is convert to recurring if ExecutionDate corresponding exist in list
                dateTime.ToRecurring();
            }
            return eventScheduleByDateModelView.ExecutionDateList.Contains(dateTime);
        }

        public void AddExecutionDate(CustomDate date, bool isRecurring)
        {
            // Both execution-date methods do nothing for weekly events, so callers need not check
            // the schedule type first.
            if (!IsWeeklyEvent)
                ((TimeclockEventScheduleByDateModelView)TimeclockEventScheduleModelView).AddExecutionDates(date, isRecurring);
        }

        public void RemoveExecutionDate(CustomDate date)
        {
            if (!IsWeeklyEvent)
                ((TimeclockEventScheduleByDateModelView)TimeclockEventScheduleModelView).RemoveExecutionDates(date);
        }

        public void LoadTimeClockEventTimeType(bool forceReload)
        {
            // Without forceReload, the type is derived only once, when none is selected yet.
            if (forceReload || TimeClockEventTimeType == null)
            {
                // The type is derived from the stored values: TimeOfDay is read as an astronomic
                // event marker together with the signed Offset.
                BelridorTime time = BelridorTime.GetBelridorTime((AstronomicEventType)TimeOfDay, Offset);
                if (TimeClockEventTimeType != time)
                {
                    // Assigning a new type goes through the setter, so unless LoadedFromDB is set,
                    // a fixed-time type resets TimeOfDay to 720 and discards the stored time.
                    TimeClockEventTimeType = time;
                }
                else
                {
                    // When the type is unchanged, the setter would do nothing, so the FixedTime
                    // cache is dropped first, to be rebuilt from the current TimeOfDay, and the
                    // notifications are raised here.
                    fixedTime = null;
                    OnPropertyChanged(nameof(TimeClockEventTimeType));
                    OnPropertyChanged(nameof(TimeClockEventTimeString));
                    OnPropertyChanged(nameof(Hours));
                    OnPropertyChanged(nameof(Minutes));
                    OnPropertyChanged(nameof(AMPM));
                }
            }
        }

        #region Day Of The Week
        /// <summary>
        /// For callers that change the WeekDays mask without going through the weekday setters,
        /// which are the only places that notify on their own.
        /// </summary>
        internal void RaiseWeekDaysPropertyChange()
        {
            RaisePropertyChangedEvent("DoesExecuteOnSunday");
            RaisePropertyChangedEvent("DoesExecuteOnMonday");
            RaisePropertyChangedEvent("DoesExecuteOnTuesday");
            RaisePropertyChangedEvent("DoesExecuteOnWednesday");
            RaisePropertyChangedEvent("DoesExecuteOnThursday");
            RaisePropertyChangedEvent("DoesExecuteOnFriday");
            RaisePropertyChangedEvent("DoesExecuteOnSaturday");
        }
        #endregion
        #region Timeclock Mode Logic
        private TimeClockEventModeAssociationModelViewCollection associatedTimeClockModeModelViewCollection = null;

        public void AssociateTimeClockModeModelView(TimeClockModeModelView timeClockModeModelView)
        {
            // Mode links are stored on the domain event; the lazily built collection picks them up
            // through the observable associations.
            TimeClockEvent.AddTimeClockModeAssociation(timeClockModeModelView.TimeClockMode);
        }

        public void DisassociateTimeClockModeModelView(TimeClockModeModelView timeClockModeModelView)
        {
            TimeClockEvent.RemoveTimeClockModeAssociation(timeClockModeModelView.TimeClockMode);
        }

        public bool IsTimeClockModeAssociated(TimeClockModeModelView timeClockModeModelView)
        {
            // Linear scan that compares model view references, so it matches only the model view
            // instance the collection holds for that mode.
            foreach (TimeClockEventModeAssociationModelView associatedTimeClockModeModelView in TimeClockEventModeAssociationModelViewCollection)
            {
                if (associatedTimeClockModeModelView.AssociatedTimeClockMode == timeClockModeModelView)
                    return true;
            }

            return false;
        }
        #endregion

        #region WeekdayPicker
        public int AssignedWeekdaysCount
        {
            get
            {
                var weekDayValues = Enum.GetValues(typeof(WeekDays)).Cast<Enum>();
                // Counts the WeekDays enum values whose flags are set in the by-day schedule, e.g.
                // Monday, Wednesday and Friday give 3. Weekly events only, because of the cast.
                return weekDayValues.Count(x => ((TimeclockEventScheduleByDayModelView)TimeclockEventScheduleModelView).WeekDays.HasFlag(x));
            }
        }

        public bool IsEventAssociatedWithDayOfWeek(WeekDays dayOfWeek)
        {
            bool result = false;
            // Only single-day values match; any other WeekDays value returns false, and the setter
            // below ignores it.
            switch (dayOfWeek)
            {
                case WeekDays.Sunday: result = DoesExecuteOnSunday; break;
                case WeekDays.Monday: result = DoesExecuteOnMonday; break;
                case WeekDays.Tuesday: result = DoesExecuteOnTuesday; break;
                case WeekDays.Wednesday: result = DoesExecuteOnWednesday; break;
                case WeekDays.Thursday: result = DoesExecuteOnThursday; break;
                case WeekDays.Friday: result = DoesExecuteOnFriday; break;
                case WeekDays.Saturday: result = DoesExecuteOnSaturday; break;
            }

            return result;
        }

        public void SetEventAssociationWithDayOfWeek(WeekDays dayOfWeek, bool associate)
        {
            switch (dayOfWeek)
            {
                case WeekDays.Sunday: DoesExecuteOnSunday = associate; break;
                case WeekDays.Monday: DoesExecuteOnMonday = associate; break;
                case WeekDays.Tuesday: DoesExecuteOnTuesday = associate; break;
                case WeekDays.Wednesday: DoesExecuteOnWednesday = associate; break;
                case WeekDays.Thursday: DoesExecuteOnThursday = associate; break;
                case WeekDays.Friday: DoesExecuteOnFriday = associate; break;
                case WeekDays.Saturday: DoesExecuteOnSaturday = associate; break;
            }
        }

        #endregion WeekdayPicker

        #region Normal Programming Model
        /// <summary>
        /// To check, is currently selected programming model object is a normal object
        /// </summary>
        /// <returns>
        /// true : if object is assigned with normal programming model
        /// false : if object is not assigned with normal programming model, but assigned with either special programming or area scene programming
        /// </returns>
        public bool IsNormalProgrammingModelSelected()
        {
            bool result = false;
            // Without a programming model view this returns false; special programming and area
            // scenes also return false, and every other object type returns true.
            if (ProgrammingModelView != null)
            {
                switch (ProgrammingModelView.ObjectType)
                {
                    case ObjectType.ObjIDSpecialProgramming: // Object is not-normal programming model
                    case ObjectType.ObjIDAreaScenes: // Object is not-normal programming model
                        {
                            result = false;
                        }
                        break;
                    default:
                        {
                            result = true;
                        }
                        break;
                }
            }
            return result;
        }
        #endregion

        #region Where Programmed
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            // Five-point system clock events are left out of the where-programmed tree.
            if (((TimeClockModelView)ParentModelView).TimeClockType == TimeClockType.FivePointSystemTimeClock)
                return false; // UnSupported in WhereProgrammed and ZoneGroup if event is 5PSTimeclock

            return true;
        }

        public override string WhereProgrammedDisplayString()
        {
            return string.Format("{0} - {1}", Name, GetTimeClockTimeString());
        }

        public void TraverseForOverrideEvent(WhereProgrammedDisplayObject treeNode, string overrideRoutineName, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // This overload adds a child node without passing this model view, and its label
            // includes the override routine name; the other overload passes this model view to
            // AddChildNode.
            treeNode = treeNode.AddChildNode();            
            treeNode.DisplayText = string.Format("{0} - {1} - {2}", Name, overrideRoutineName, GetTimeClockTimeString());
            // Every child item is traversed under the new node, carrying the same display object
            // type.
            ChildItemsForWhereProgrammed.ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));
        }
        public void TraverseForOverrideEvent(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            treeNode = treeNode.AddChildNode(this);
            treeNode.DisplayText = string.Format("{0} - {1}", Name, GetTimeClockTimeString());
            ChildItemsForWhereProgrammed.ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));
        }

        internal string GetTimeClockTimeString()
        {
            // The type is derived again from the stored TimeOfDay and Offset rather than taken
            // from TimeClockEventTimeType, and no five-point labels are substituted. Hours,
            // Minutes and AMPM still come from the properties above.
            BelridorTime time = BelridorTime.GetBelridorTime((AstronomicEventType)TimeOfDay, Offset);
            if (UtilityFunctions.ShowAMPMDesignator)
            {
                return time.GetTimeString(Hours, Minutes, AMPM, null);
            }
            else
            {
                return time.GetTimeString(Hours, Minutes, string.Empty, null);
            }
        }

        #endregion
    }
}
