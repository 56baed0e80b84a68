/*
 * Wraps a weekday-based timeclock schedule for WPF bindings. It maps the domain object's nullable
 * CustomDate start and end dates to DateTime? and builds the calendar's blocked range from them.
 * It also edits the exception date list the same way the by-date view edits execution dates. Each
 * setter or domain-side change raises a group of notifications, because DoesStartToday,
 * HasAlwaysBeenEnabled, BlockedDates and DoesExecuteForever are all computed from the start and
 * end dates. DomainObject_PropertyChanged routes domain events to these groups, sends WeekDays
 * changes to the parent event view, and drops deleted views from ModelViewCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class TimeclockEventScheduleByDayModelView : TimeclockEventScheduleModelView
    {
        #region Properties

        private TimeClockEventScheduleByDay TimeclockEventScheduleByDay
        {
            get { return (TimeClockEventScheduleByDay)DomainObject; }
        }

        public IEnumerable<CustomDate> ExceptionDateList
        {
            get { return TimeclockEventScheduleByDay.ExceptionDateList.Dates; }
        }

        public DateTime? StartDate
        {
            // A missing start date maps to null rather than a default DateTime.
            get { return TimeclockEventScheduleByDay.StartDate == null ? (DateTime?)null : TimeclockEventScheduleByDay.StartDate.ToDateTime(); }
            set
            {
                TimeclockEventScheduleByDay.StartDate = CustomDate.FromDateTime(value);
                RaiseStartDateChange();
            }
        }

        public DateTime? EndDate
        {
            get { return TimeclockEventScheduleByDay.EndDate == null ? (DateTime?)null : TimeclockEventScheduleByDay.EndDate.ToDateTime(); }
            set
            {
                TimeclockEventScheduleByDay.EndDate = CustomDate.FromDateTime(value);
                RaiseEndDateChange();
            }
        }

        /// <summary>
        /// A single CalendarDateRange for WPF Calendar blackout dates. It covers everything before
        /// the earlier of the start date and today. If today is day 10 and the start is day 4, days
        /// up to 3 are blocked. If the start is day 15 or unset, days up to 9 are blocked.
        /// </summary>
        public IEnumerable<CalendarDateRange> BlockedDates
        {
            get
            {
                var BlockedDates = new List<CalendarDateRange>();
                var CalculatedStartDate = (StartDate.HasValue && StartDate < DateTime.Today) ? StartDate.Value : DateTime.Today;
                BlockedDates.Add(new CalendarDateRange(DateTime.MinValue, CalculatedStartDate.AddDays(-1)));
                return BlockedDates;
            }
        }

        public Boolean DoesExecuteForever
        {
            get { return TimeclockEventScheduleByDay.EndDate == null; }
            // Any assignment, true or false, clears the end date. Notifications are raised even
            // when nothing changed, so bound controls refresh.
            set
            {
                if (TimeclockEventScheduleByDay.EndDate != null)
                {
                    TimeclockEventScheduleByDay.EndDate = null;
                }

                RaiseEndDateChange();
            }
        }

        public Boolean HasAlwaysBeenEnabled
        {
            get { return TimeclockEventScheduleByDay.StartDate == null; }
        }

        public Boolean DoesStartToday
        {
            get { return Equals(TimeclockEventScheduleByDay.StartDate, CustomDate.FromDateTime(DateTime.Today)); }
            // Any assignment sets the start date to today. The equality check skips a redundant
            // write to the domain object.
            set
            {
                var Today = CustomDate.FromDateTime(DateTime.Today);
                if (!Equals(TimeclockEventScheduleByDay.StartDate, Today))
                {
                    TimeclockEventScheduleByDay.StartDate = Today;
                }

                RaiseStartDateChange();
            }
        }

        public WeekDays WeekDays
        {
            get { return TimeclockEventScheduleByDay.WeekDays; }
            set
            {
                TimeclockEventScheduleByDay.WeekDays = value;
                OnPropertyChanged("WeekDays");
            }
        }

        public Boolean? IsExceptionRecurring
        {
            get { return TimeclockEventScheduleByDay.ExceptionDateList.IsRecurring(); }
            // Same flip as the by-date IsRecurring: the assigned value is ignored, and the current
            // state decides the direction.
            set
            {
                try
                {
                    if (IsExceptionRecurring.HasValue && IsExceptionRecurring.Value)
                    {
                        TimeclockEventScheduleByDay.MakeDatesNonRecurring();
                    }
                    else
                    {
                        MakeDatesAsRecurring();
                    }
                }
                finally
                {
                    RaiseExceptionDatesUpdate();
                }
            }
        }

        #endregion

        #region Methods

        internal void AddExceptionDates(CustomDate date)
        {
            try
            {
                TimeclockEventScheduleByDay.AddExceptionDates(date);
            }
            finally
            {
                RaiseExceptionDatesUpdate();
            }
        }

        /// <summary>
        /// When the exception list reports null for recurrence, new dates are added as recurring.
        /// </summary>
        private void AddExceptionDates(IList<CustomDate> dates)
        {
            TimeclockEventScheduleByDay.AddExceptionDates(dates, IsExceptionRecurring ?? true);
        }

        /// <summary>
        /// When the list is recurring, the caller's date is converted in place to its recurring
        /// form before removal. Notifications are raised in finally even if removal fails.
        /// </summary>
        public void RemoveExceptionDates(CustomDate date)
        {
            try
            {
                if (IsExceptionRecurring != null && IsExceptionRecurring.Value)
                {
                    date.ToRecurring();
                }

                TimeclockEventScheduleByDay.RemoveExceptionDates(date);
            }
            finally
            {
                RaiseExceptionDatesUpdate();
            }
        }

        private void RemoveExceptionDates(IList<CustomDate> dates)
        {
            TimeclockEventScheduleByDay.RemoveExceptionDates(dates);
        }

        /// <summary>
        /// Adds exception dates missing from the list and removes those not in dates. Example:
        /// stored {A, B} and dates {B, C} adds C and removes A. dates and addDates are copied before
        /// the added dates are made recurring, and the removal set is copied before the domain list
        /// changes.
        /// </summary>
        public void UpdateExceptionDates(IEnumerable<CustomDate> dates)
        {
            try
            {
                dates = dates.ToList();
                var addDates = dates.Except(ExceptionDateList).ToList();

                if (IsExceptionRecurring == null || IsExceptionRecurring.Value)
                {
                    addDates.ForEach(date => date.ToRecurring());
                }

                AddExceptionDates(addDates.ToList());
                RemoveExceptionDates(ExceptionDateList.Except(dates).ToList());
            }
            finally
            {
                RaiseExceptionDatesUpdate();
            }
        }

        internal override void MakeDatesAsRecurring()
        {
            TimeclockEventScheduleByDay.MakeDatesAsRecurring();
        }

        internal override void MakeDatesNonRecurring(UInt16 year)
        {
            TimeclockEventScheduleByDay.MakeDatesNonRecurring(year);
        }

        public override void ClearAllDates()
        {
            TimeclockEventScheduleByDay.ClearAllDates();
        }

        /// <summary>
        /// Open bounds count as included: no start date means every earlier date passes, and no end
        /// date means every later date passes. A date on the exception list is always excluded,
        /// even inside the range.
        /// </summary>
        internal Boolean IsDateIncludedInEventDuration(DateTime date)
        {
            return (!StartDate.HasValue || date >= StartDate) && (EndDate == null || date <= EndDate) &&
                !ExceptionDateList.Contains(CustomDate.FromDateTime(date));
        }

        #endregion

        #region RaisePropertyChange

        /// <summary>
        /// Every property computed from StartDate is raised together so bindings stay consistent.
        /// </summary>
        private void RaiseStartDateChange()
        {
            OnPropertyChanged("StartDate");
            OnPropertyChanged("BlockedDates");
            OnPropertyChanged("DoesStartToday");
            OnPropertyChanged("HasAlwaysBeenEnabled");
        }

        private void RaiseEndDateChange()
        {
            OnPropertyChanged("EndDate");
            OnPropertyChanged("DoesExecuteForever");
        }

        private void RaiseExceptionDatesUpdate()
        {
            OnPropertyChanged("IsExceptionRecurring");
            OnPropertyChanged("ExceptionDateList");
        }

        #endregion

        #region Event Handlers

        protected override void DomainObject_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartDate":
                    RaiseStartDateChange();
                    break;
                case "EndDate":
                    RaiseEndDateChange();
                    break;
                // The parent view is cast with as, and the weekday change is forwarded to it so
                // the owning event can refresh.
                case "WeekDays":
                    (ParentModelView as TimeClockEventModelView).RaiseWeekDaysPropertyChange();
                    break;
                case "ExceptionDateList":
                    RaiseExceptionDatesUpdate();
                    break;
                case "IsDeleted":
                    ModelViewCache.Remove(this);
                    break;
            }
            base.DomainObject_PropertyChanged(sender, e);
        }

        #endregion
    }
}
