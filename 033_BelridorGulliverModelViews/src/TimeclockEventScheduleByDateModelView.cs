/*
 * Wraps a date-based timeclock schedule for WPF bindings. Setters and public methods change the
 * domain object's execution date list and then raise notifications for both ExecutionDateList and
 * IsRecurring, because the recurrence state is read from the dates themselves. Changes made
 * elsewhere come back through DomainObject_PropertyChanged, which raises the same notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    public class TimeclockEventScheduleByDateModelView : TimeclockEventScheduleModelView
    {
        #region Properties
        /// <summary>
        /// The cast succeeds only if this view was built over a TimeClockEventScheduleByDate; any
        /// other domain object throws InvalidCastException.
        /// </summary>
        private TimeClockEventScheduleByDate TimeclockEventScheduleByDate
        {
            get { return (TimeClockEventScheduleByDate)DomainObject; }
        }

        public IEnumerable<CustomDate> ExecutionDateList
        {
            get { return TimeclockEventScheduleByDate.ExecutionDateList.Dates; }
        }

        public Boolean DoesOverrideWeeklyEvents
        {
            get { return TimeclockEventScheduleByDate.DoesOverrideWeeklyEvents; }
            set { TimeclockEventScheduleByDate.DoesOverrideWeeklyEvents = value; }
        }

        public Boolean? IsRecurring
        {
            get { return TimeclockEventScheduleByDate.ExecutionDateList.IsRecurring(); }
            // The assigned value is never read, so the setter flips the current state. A list
            // reported as recurring becomes non-recurring, and one reported false or null becomes
            // recurring. The finally block raises notifications even if the domain call throws, so
            // bindings re-read the real state.
            set
            {
                try
                {
                    if (IsRecurring.HasValue && IsRecurring.Value)
                    {
                        TimeclockEventScheduleByDate.MakeDatesNonRecurring();
                    }
                    else
                    {
                        MakeDatesAsRecurring();
                    }
                }
                finally
                {
                    RaiseExecutionDatesUpdate();
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This single-date add notifies at once, while the private list overload leaves
        /// notification to its caller.
        /// </summary>
        internal void AddExecutionDates(CustomDate date, Boolean isRecurring)
        {
            TimeclockEventScheduleByDate.AddExecutionDates(date, isRecurring);
            RaiseExecutionDatesUpdate();
        }

        private void AddExecutionDates(IList<CustomDate> dates)
        {
            TimeclockEventScheduleByDate.AddExecutionDates(dates);
        }

        /// <summary>
        /// When the whole list is recurring, the caller's date object is changed in place to its
        /// recurring form before removal.
        /// </summary>
        public void RemoveExecutionDates(CustomDate date)
        {
            if (IsRecurring.HasValue && IsRecurring.Value)
            {
                date.ToRecurring();
            }

            TimeclockEventScheduleByDate.RemoveExecutionDates(date);
            RaiseExecutionDatesUpdate();
        }

        private void RemoveExecutionDates(IList<CustomDate> dates)
        {
            TimeclockEventScheduleByDate.RemoveExecutionDates(dates);
        }

        /// <summary>
        /// Makes the list match the given dates using CustomDate equality: with stored {A, B} and
        /// dates {B, C}, C is added and A is removed. Both differences are copied with ToList
        /// before the domain list changes. New dates are made recurring when IsRecurring is true or
        /// null.
        /// </summary>
        public void UpdateExecutionDates(IEnumerable<CustomDate> dates)
        {
            try
            {
                var addDates = dates.Except(ExecutionDateList).ToList();

                if (IsRecurring == null || IsRecurring.Value)
                {
                    addDates.ForEach(date => date.ToRecurring());
                }

                AddExecutionDates(addDates);
                RemoveExecutionDates(ExecutionDateList.Except(dates).ToList());
            }
            finally
            {
                RaiseExecutionDatesUpdate();
            }
        }

        internal override void MakeDatesAsRecurring()
        {
            TimeclockEventScheduleByDate.MakeDatesAsRecurring();
        }

        internal override void MakeDatesNonRecurring(UInt16 year)
        {
            TimeclockEventScheduleByDate.MakeDatesNonRecurring(year);
        }

        public override void ClearAllDates()
        {
            TimeclockEventScheduleByDate.ClearAllDates();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// On IsDeleted this view is removed from ModelViewCache before the base handler runs.
        /// </summary>
        protected override void DomainObject_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ExecutionDateList":
                    RaiseExecutionDatesUpdate();
                    break;
                case "IsDeleted":
                    ModelViewCache.Remove(this);
                    break;
            }
            base.DomainObject_PropertyChanged(sender, e);
        }

        #endregion

        #region RaisePropertyChange

        private void RaiseExecutionDatesUpdate()
        {
            OnPropertyChanged("IsRecurring");
            OnPropertyChanged("ExecutionDateList");
        }

        #endregion
    }
}
