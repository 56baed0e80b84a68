/*
 * Holds the one schedule of a parent domain object, which is either a weekday (by-day) schedule or
 * a date (by-date) schedule, and switches between the two when needed. The private single-child
 * class loads that schedule from the project database when the container is built, and it swaps in
 * a factory-made schedule when the type has to change. Date calls are routed by the current type.
 * Adding execution dates forces a by-date schedule, and adding exception dates forces a by-day
 * schedule. Removing dates of the wrong kind throws, and clearing them does nothing. Disable-date
 * and recurrence calls work on either type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections;
namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClockEventScheduleContainer
    {

        /// <summary>
        /// Owns the current schedule. Every property and method below reads and replaces the
        /// schedule through this field, so nothing else keeps a separate reference.
        /// </summary>
        private TimeClockEventScheduleSingleChild timeClockEventScheduleSingleChild;

        /// <summary>
        /// Fetch runs right away, so the container holds whatever schedule the database has for the
        /// parent from the moment it is built. For a parent that is still new, that schedule is
        /// null.
        /// </summary>
        internal TimeClockEventScheduleContainer(ProjectDomainObjectBase parent, string defaultName)
        {
            this.timeClockEventScheduleSingleChild = new TimeClockEventScheduleSingleChild(parent, defaultName);
            this.timeClockEventScheduleSingleChild.Fetch();
        }

        #region Properties
        /// <summary>
        /// The check is made against ObjectType on every call, so it always follows the most recent
        /// Replace.
        /// </summary>
        internal bool IsScheduledByDay
        {
            get
            {
                return this.TimeClockEventSchedule.ObjectType == ObjectType.EventScheduleByDay;
            }
        }

        public TimeClockEventSchedule TimeClockEventSchedule
        {
            get
            {
                return this.timeClockEventScheduleSingleChild.Value;
            }
            set
            {
                // Set is skipped when the same value is assigned again, so reassigning the current
                // schedule has no effect.
                if (value != this.timeClockEventScheduleSingleChild.Value)
                {
                    this.timeClockEventScheduleSingleChild.Set(value);
                }
            }
        }

        /// <summary>
        /// The setter does nothing for a by-date schedule, because only a by-day schedule has a
        /// start and end date.
        /// </summary>
        internal CustomDate StartDate
        {
            get { return IsScheduledByDay ? (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).StartDate : default(CustomDate); }
            set { if (IsScheduledByDay) { (TimeClockEventSchedule as TimeClockEventScheduleByDay).StartDate = value; } }
        }

        internal CustomDate EndDate
        {
            get { return IsScheduledByDay ? (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).EndDate : default(CustomDate); }
            set { if (IsScheduledByDay) { (TimeClockEventSchedule as TimeClockEventScheduleByDay).EndDate = value; } }
        }

        internal TimeclockEventScheduleType ScheduleType
        {
            get
            {
                // Any ObjectType other than by-day is reported as ByDate.
                if (this.TimeClockEventSchedule.ObjectType == ObjectType.EventScheduleByDay)
                {
                    return TimeclockEventScheduleType.ByDay;
                }
                return TimeclockEventScheduleType.ByDate;
            }
        }

        internal bool DoesOverrideWeeklyEvent
        {
            get
            {
                // A by-day schedule always reports false, and the setter ignores writes to it, so
                // this flag only has meaning for by-date schedules.
                if (this.ScheduleType == TimeclockEventScheduleType.ByDay) return false;
                return (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).DoesOverrideWeeklyEvents;
            }
            set
            {
                if (this.ScheduleType == TimeclockEventScheduleType.ByDate) { (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).DoesOverrideWeeklyEvents = value; }
            }
        }
        #endregion

        /// <summary>
        /// Always builds a fresh schedule through the factory, even when the type asked for matches
        /// the current one. The old schedule and its dates are replaced.
        /// </summary>
        internal void CreateNewTimeClockEventSchedule(TimeclockEventScheduleType scheduleType)
        {
            this.ReplaceNewTimeClockEventSchedule(scheduleType);
        }

        internal void Clear()
        {
            this.timeClockEventScheduleSingleChild.Clear();
        }

        /// <summary>
        /// Disable dates are defined on the base schedule type, so these calls never change the
        /// schedule type.
        /// </summary>
        internal void AddDisableDates(IList<CustomDate> dates)
        {
            TimeClockEventSchedule.AddDisableDates(dates);
        }

        internal void AddDisableDate(CustomDate date)
        {
            TimeClockEventSchedule.AddDisableDates(date);
        }

        internal void RemoveDisableDates(IList<CustomDate> dates)
        {
            TimeClockEventSchedule.RemoveDisableDates(dates);
        }

        internal void RemoveDisableDate(CustomDate date)
        {
            TimeClockEventSchedule.RemoveDisableDates(date);
        }

        /// <summary>
        /// Clears the list directly. No schedule-type check or replacement is needed here.
        /// </summary>
        internal void ClearAllDisableDates()
        {
            this.TimeClockEventSchedule.DisableDateList.Clear();
        }

        /// <summary>
        /// If the schedule is by-day, it is first replaced by a new by-date schedule, so the
        /// weekday schedule and its exception dates are dropped. Only after that does the cast to
        /// TimeClockEventScheduleByDate succeed.
        /// </summary>
        internal void AddExecutionDates(IList<CustomDate> dates)
        {
            if (IsScheduledByDay)
            {
                this.ReplaceNewTimeClockEventSchedule(TimeclockEventScheduleType.ByDate);
            }
            (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).AddExecutionDates(dates);
        }

        internal void AddExecutionDate(CustomDate date)
        {
            if (IsScheduledByDay)
            {
                this.ReplaceNewTimeClockEventSchedule(TimeclockEventScheduleType.ByDate);
            }
            (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).AddExecutionDates(date);
        }

        /// <summary>
        /// Unlike the Add methods, removal never converts the schedule. On a by-day schedule it
        /// throws BelridorException.
        /// </summary>
        internal void RemoveExecutionDates(IList<CustomDate> dates)
        {
            if (!IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).RemoveExecutionDates(dates);
                return;
            }
            throw new BelridorException("Cannot remove execution dates");
        }

        internal void RemoveExecutionDate(CustomDate date)
        {
            if (!IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).RemoveExecutionDates(date);
                return;
            }
            throw new BelridorException("Cannot remove execution dates");
        }

        /// <summary>
        /// On a by-day schedule this quietly does nothing instead of throwing like
        /// RemoveExecutionDates.
        /// </summary>
        internal void ClearAllExecutionDates()
        {
            if (!IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDate).ExecutionDateList.Clear();
            }
        }

        /// <summary>
        /// This mirrors AddExecutionDates: a by-date schedule is first replaced by a new by-day
        /// schedule, so its execution dates are lost, and then the exception dates are added.
        /// </summary>
        internal void AddExceptionDates(IList<CustomDate> dates)
        {
            if (!IsScheduledByDay)
            {
                this.ReplaceNewTimeClockEventSchedule(TimeclockEventScheduleType.ByDay);
            }
            (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).AddExceptionDates(dates);
        }

        internal void AddExceptionDate(CustomDate date)
        {
            if (!IsScheduledByDay)
            {
                this.ReplaceNewTimeClockEventSchedule(TimeclockEventScheduleType.ByDay);
            }
            (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).AddExceptionDates(date);
        }

        /// <summary>
        /// Removal throws BelridorException when the schedule is by-date. It never switches the
        /// type.
        /// </summary>
        internal void RemoveExceptionDates(IList<CustomDate> dates)
        {
            if (IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).RemoveExceptionDates(dates);
                return;
            }
            throw new BelridorException("Cannot remove exception dates");
        }

        internal void RemoveExceptionDate(CustomDate date)
        {
            if (IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).RemoveExceptionDates(date);
                return;
            }
            throw new BelridorException("Cant remove exception dates");
        }

        /// <summary>
        /// A by-date schedule is left unchanged, with no exception thrown.
        /// </summary>
        internal void ClearAllExceptionDates()
        {
            if (IsScheduledByDay)
            {
                (this.TimeClockEventSchedule as TimeClockEventScheduleByDay).ExceptionDateList.Clear();
            }
        }

        /// <summary>
        /// Forwards to the schedule, so it works the same for both schedule types.
        /// </summary>
        internal void MakeDatesRecurring()
        {
            this.TimeClockEventSchedule.MakeDatesAsRecurring();
        }

        internal void MakeDatesNonRecurring(ushort year)
        {
            this.TimeClockEventSchedule.MakeDatesNonRecurring(year);
        }

        internal void ClearAllDates()
        {
            this.TimeClockEventSchedule.ClearAllDates();
        }

        /// <summary>
        /// The single place where the schedule type changes. It goes through the child's
        /// ReplaceNew, so the factory decides which concrete class is built.
        /// </summary>
        private void ReplaceNewTimeClockEventSchedule(TimeclockEventScheduleType scheduleType)
        {
            this.timeClockEventScheduleSingleChild.ReplaceNew(scheduleType);
        }

        /// <summary>
        /// Wraps the single schedule child of the parent. It adds the database load order (by-day
        /// first, then by-date) and a factory-based replace.
        /// </summary>
        private class TimeClockEventScheduleSingleChild : DomainObjectSingleChildBase<TimeClockEventSchedule, ProjectDomainObjectBase>
        {
            internal TimeClockEventScheduleSingleChild(ProjectDomainObjectBase parent, string defaultName)
                : base(parent, defaultName)
            {
            }

            /// <summary>
            /// For a saved owner this first queries by-day schedules and queries by-date schedules
            /// only when none came back. When several rows are returned, the last one read wins. A
            /// new owner skips both queries, so Replace receives null.
            /// </summary>
            public override void Fetch()
            {
                TimeClockEventSchedule timeClockEventSchedule = null;

                if (!this.Owner.IsNew)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TCESByDayInParent"))
                    {
                        provider.Add("@InpParentID", this.Owner.Id);
                        var reader = provider.ExecuteReader();
                        // List-changed events on the owner are muted while rows are materialised,
                        // and afterwards the previous setting is restored rather than forced to
                        // false.
                        var origSuppress = this.Owner.SuppressListChangedEvent;
                        this.Owner.SuppressListChangedEvent = true;

                        while (reader.Read())
                        {
                            timeClockEventSchedule = TimeClockEventScheduleByDay.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        }
                        this.Owner.SuppressListChangedEvent = origSuppress;
                    }
                    // Only falls through to the by-date query when the by-day query produced no
                    // row.
                    if (timeClockEventSchedule == null)
                    {
                        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TCESByDateInParent"))
                        {
                            provider.Add("@InpParentID", this.Owner.Id);
                            var reader = provider.ExecuteReader();
                            var origSuppress = this.Owner.SuppressListChangedEvent;
                            this.Owner.SuppressListChangedEvent = true;

                            while (reader.Read())
                            {
                                timeClockEventSchedule = TimeClockEventScheduleByDate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            }
                            this.Owner.SuppressListChangedEvent = origSuppress;
                        }
                    }
                }

                this.Replace(timeClockEventSchedule);
            }

            /// <summary>
            /// Builds a new schedule of the requested type for the same owner, makes it the current
            /// value and also returns it.
            /// </summary>
            internal TimeClockEventSchedule ReplaceNew(TimeclockEventScheduleType scheduleType)
            {
                var value = TimeclockEventScheduleFactory.Create(scheduleType, this.Owner);
                this.Replace(value);
                return value;
            }
        }
    }
}
