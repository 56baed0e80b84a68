/*
 * Models a time-clock schedule that runs on an explicit list of execution dates, with a flag to
 * override weekly events. The execution list is a lazily loaded single child. New schedules create
 * it empty in the constructor, while objects built for loading fetch it on first access or receive
 * it through LoadChildInternal. Instances come from the cache when present, otherwise from one
 * reader row, and InitializeFromDatabase puts them in the cache. Adding dates and making them
 * recurring go through the same command types the static constructor ties business rules to, while
 * removals and clears act on the lists directly.
 */
#region TimeClockEventScheduleByDate

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClockEventScheduleByDate : TimeClockEventSchedule
    {
        #region start up

        /// <summary>
        /// Runs once for the type and ties two rules to command types: one checked with
        /// AddDisableDatesCommand on this schedule type and one with MakeDatesAsRecurringCommand,
        /// each carrying the message key shown.
        /// </summary>
        static TimeClockEventScheduleByDate()
        {
            VerifyDatesInSchedules.Create(typeof(TimeClockEventScheduleByDate), typeof(AddDisableDatesCommand), I18NStringKeys.MakeNewDateListNonRecurring);

            CannotMakeDatesAsRecurringIfNoDatesArePresent.Create(typeof(MakeDatesAsRecurringCommand), typeof(TimeClockEventScheduleByDate), I18NStringKeys.DatesMakeAsRecurringForNonRecurringSchedule);
        }

        /// <summary>
        /// Used by FetchInternal for objects about to be loaded; it sets only the object type and
        /// leaves the execution list unset, so the list's first access fetches it from the store.
        /// </summary>
        internal TimeClockEventScheduleByDate()
        {
            ObjectType = ObjectType.EventScheduleByDate;
        }

        #endregion


        #region Private and protected data members

        private const string DefaultName = "TimeClkEvntScheduleByDate";

        // performance tune
        private DateListSingleChild executionDateListSingleChild;

        /// <summary>
        /// Saved as the DoesOverrideWeeklyEvents column and carried to copies by
        /// CopySingleChildPropertyInternal.
        /// </summary>
        private bool doesOverrideWeeklyEvents;

        #endregion

        #region Private and Protected Properties

        /// <summary>
        /// Creates the holder on first access and calls Fetch at once; every use of
        /// ExecutionDateList, including the constructor's SetNew, goes through this getter, so
        /// reach the list through the property rather than the field.
        /// </summary>
        private DateListSingleChild ExecutionDateListSingleChild
        {
            get
            {
                if (executionDateListSingleChild == null)
                {
                    executionDateListSingleChild = new DateListSingleChild(this, "ExecutionDateList", DateListType.TimeClockEventExecutionDates, OnExecutionDateListPropertyChanged);
                    executionDateListSingleChild.Fetch();
                }
                return executionDateListSingleChild;
            }
        }

        #endregion

        #region Show All Dates option related members

        /// <summary>
        /// Re-raises a change of the child list's Dates as ExecutionDateList on this schedule, so
        /// listeners bound to the schedule see edits made inside the list; other child property
        /// changes are ignored.
        /// </summary>
        private void OnExecutionDateListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Dates")
            {
                OnPropertyChanged("ExecutionDateList");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Uses DefaultName as the name.
        /// </summary>
        internal TimeClockEventScheduleByDate(ProjectDomainObjectBase parent)
            : this(DefaultName, parent)
        {
        }
        /// <summary>
        /// The base constructor runs first, then the new schedule gets an empty Execution list
        /// through SetNew.
        /// </summary>
        private TimeClockEventScheduleByDate(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EventScheduleByDate, name, belridorParent)
        {
            this.ExecutionDateListSingleChild.SetNew(DateListType.TimeClockEventExecutionDates);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Setting a different list replaces the child and marks this schedule dirty; assigning the
        /// same reference does nothing.
        /// </summary>
        public DateList ExecutionDateList
        {
            get { return ExecutionDateListSingleChild.Value; }
            set
            {
                if (ExecutionDateListSingleChild.Value != value)
                {
                    ExecutionDateListSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("ExecutionDateList");
                }
            }
        }

        /// <summary>
        /// Raises a change and marks the schedule dirty only when the value actually changes.
        /// </summary>
        public bool DoesOverrideWeeklyEvents
        {
            get { return doesOverrideWeeklyEvents; }
            set
            {
                if (doesOverrideWeeklyEvents != value)
                {
                    doesOverrideWeeklyEvents = value;
                    this.RaisePropertyChangeAndMarkDirty("DoesOverrideWeeklyEvents");
                }
            }
        }

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Loads this object from the sel_TCESByDate procedure by id, using only the first row; if
        /// no row comes back the fields keep their defaults and the object is not added to the
        /// cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider =
                DataAccessManager.NewProjectProvider("sel_TCESByDate"))
            {
                provider.Add("@InpTimeClockEventScheduleID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Returns null for ids held by DeleteManager. Otherwise it returns the cached instance, or
        /// a new one filled from the given reader row or, when reader is null, from the database;
        /// every non-null path ends in ValidateAndReturn.
        /// </summary>
        private static TimeClockEventScheduleByDate FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.EventScheduleByDate, id))
            {
                return null;
            }

            TimeClockEventScheduleByDate timeClockEventScheduleByDate = Cache.GetCache().Get(ObjectType.EventScheduleByDate, id) as TimeClockEventScheduleByDate;

            if (timeClockEventScheduleByDate == null)
            {
                timeClockEventScheduleByDate = new TimeClockEventScheduleByDate();
                if (reader == null)
                {
                    timeClockEventScheduleByDate.DBFetch(id);
                }
                else
                {
                    timeClockEventScheduleByDate.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn<TimeClockEventScheduleByDate>(timeClockEventScheduleByDate);
        }

        /// <summary>
        /// Takes the id from the reader's current row and fills a new object from that same row
        /// only when the id is not already cached.
        /// </summary>
        internal static TimeClockEventScheduleByDate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetTimeClockEventScheduleByDateIdFromReader(reader), reader);
        }

        internal static TimeClockEventScheduleByDate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static uint GetTimeClockEventScheduleByDateIdFromReader(IBelridorDataReader reader)
        {
            // The Value access requires TimeClockEventScheduleID to be non-null in the row.
            return reader.GetUInt32("TimeClockEventScheduleID").Value;
        }
        /// <summary>
        /// A null or empty name falls back to DefaultName through the parent-only constructor.
        /// </summary>
        internal static TimeClockEventSchedule Create(string name, ProjectDomainObjectBase parent)
        {
            if (string.IsNullOrEmpty(name))
            {
                return new TimeClockEventScheduleByDate(parent);
            }
            return new TimeClockEventScheduleByDate(name, parent);
        }
        internal static TimeClockEventSchedule Create(ProjectDomainObjectBase parent)
        {
            return new TimeClockEventScheduleByDate(parent);
        }

        #endregion

        #region Public methods

        public void AddExecutionDates(CustomDate date)
        {
            AddExecutionnDatesCommand command = new AddExecutionnDatesCommand(this, date);
            command.Execute();
        }
        /// <summary>
        /// When isRecurring is true, the caller's date object is made recurring in place before the
        /// command runs, so the caller sees the change too.
        /// </summary>
        public void AddExecutionDates(CustomDate date, bool isRecurring)
        {
            if (isRecurring)
            {
                date.ToRecurring();
            }

            AddExecutionnDatesCommand command = new AddExecutionnDatesCommand(this, date);
            command.Execute();
        }

        public void AddExecutionDates(IList<CustomDate> dates)
        {
            AddExecutionnDatesCommand command = new AddExecutionnDatesCommand(this, dates);
            command.Execute();
        }

        /// <summary>
        /// Removes the date from the execution list and then the same date from the disable list,
        /// so the disable list keeps no entry for a date that is no longer executed.
        /// </summary>
        public void RemoveExecutionDates(CustomDate date)
        {
            ExecutionDateList.RemoveDate(date);
            RemoveDisableDates(date);
        }

        public void RemoveExecutionDates(IList<CustomDate> dates)
        {
            ExecutionDateList.RemoveDate(dates);
            RemoveDisableDates(dates);
        }

        /// <summary>
        /// Runs as a command over the execution list, the command type for which the static
        /// constructor registers its recurring rule.
        /// </summary>
        public override void MakeDatesAsRecurring()
        {
            MakeDatesAsRecurringCommand command = new MakeDatesAsRecurringCommand(this, ExecutionDateList);
            command.Execute();
        }

        /// <summary>
        /// Converts the execution list's recurring dates to the given year; the parameterless
        /// overload passes null instead.
        /// </summary>
        public override void MakeDatesNonRecurring(ushort year)
        {
            ExecutionDateList.ToNonRecurring(year);
        }

        public void MakeDatesNonRecurring()
        {
            ExecutionDateList.ToNonRecurring(null);
        }

        /// <summary>
        /// Clears the base lists first, then the execution list.
        /// </summary>
        public override void ClearAllDates()
        {
            base.ClearAllDates();
            ExecutionDateList.Clear();
        }

        /// <summary>
        /// Adds dates straight to the execution list with no command and no rule check.
        /// </summary>
        internal void AddExecutionDatesInternal(IList<CustomDate> dates)
        {
            ExecutionDateList.AddDate(dates);
        }

        #endregion

        #region DomainObject framework methods

        /// <summary>
        /// A deleted schedule writes only Id and NeedsTransfer; otherwise every stored column is
        /// written, with DesignRevision fixed at 1.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                writer.Write("DoesOverrideWeeklyEvents", DoesOverrideWeeklyEvents);
            }
            writer.Write("NeedsTransfer", NeedsTransfer);
        }

        /// <summary>
        /// Walks every result set of the reader and every row in each, loading each schedule
        /// through the cache check so rows already in memory are not rebuilt. A null reader throws
        /// BelridorInvalidArgumentException.
        /// </summary>
        internal static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKeys.NullReader, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    TimeClockEventScheduleByDate timeClockEventScheduleByDate = TimeClockEventScheduleByDate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // RuntimeDomainObject is read only when the cache asks for runtime objects;
                    // the value is discarded, so any effect comes from the getter itself.
                    if (timeClockEventScheduleByDate != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        IRuntimeDomainObject runtimeDomainObject = timeClockEventScheduleByDate.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// After the base handles the child, a DateList of type Execution becomes this schedule's
        /// execution list; other lists are left to the base.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            base.LoadChildInternal(child);
            if (child.ObjectType == ObjectType.DateList)
            {
                DateList dateList = (DateList)child;
                if (dateList.DateListType == DateListType.TimeClockEventExecutionDates)
                {
                    ExecutionDateListSingleChild.Set(dateList);
                }
            }
        }

        /// <summary>
        /// The target must be a TimeClockEventScheduleByDate; it receives the override flag and a
        /// copy of the execution list made through the list's own CopySingleChildProperty.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
            TimeClockEventScheduleByDate timeClockEventScheduleByDate = target as TimeClockEventScheduleByDate;
            timeClockEventScheduleByDate.DoesOverrideWeeklyEvents = this.DoesOverrideWeeklyEvents;
            this.ExecutionDateList.CopySingleChildProperty(timeClockEventScheduleByDate.ExecutionDateList);
        }
        /// <summary>
        /// Pushes the new NeedsTransfer value down to both date lists so they follow the schedule;
        /// a list that is null is skipped.
        /// </summary>
        protected override void OnNeedsTransferChanged()
        {
            base.OnNeedsTransferChanged();
            if (ExecutionDateList != null)
                ExecutionDateList.NeedsTransfer = NeedsTransfer;

            if (DisableDateList != null)
                DisableDateList.NeedsTransfer = NeedsTransfer;
        }

        /// <summary>
        /// The base deletes its descendants first; then the execution holder is cleared.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
            // performance tune
            this.ExecutionDateListSingleChild.Clear();
        }
        /// <summary>
        /// Fills backing fields straight from a reader row, bypassing the setters so nothing is
        /// marked dirty, with events suppressed until MarkOld has run. The object goes into the
        /// cache last, once every field is set.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetTimeClockEventScheduleByDateIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            uint? parentID = reader.GetUInt32("ParentID");
            ushort parentObjectType = reader.GetNotNullUInt16("ParentType");
            SetParent((ObjectType)parentObjectType, parentID);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.needsTransfer = reader.GetBool("NeedsTransfer");

            this.doesOverrideWeeklyEvents = reader.GetBool("DoesOverrideWeeklyEvents");

            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Transfer is allowed exactly when the parent allows it.
        /// </summary>
        internal override bool CanTransferToProcessor()
        {
            return BelridorParent.CanTransferToProcessor();
        }

        #endregion

        private ushort GetYear(CustomDate executionDate, CustomDate startIntervalDate)
        {
            ushort year;
            if (executionDate.Year != null)
            {
                year = executionDate.Year.Value;
            }
            else
            {
                year = startIntervalDate.Year.Value;
                if (executionDate.MonthOfYear < startIntervalDate.MonthOfYear)
                {
                    year++;
                }
            }
            return year;
        }

        private CustomDate GetDate(Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear monthOfYear, byte dayOfMonth, ushort year)
        {
            CustomDate customDate;
            if (CustomDate.TryNew(monthOfYear, dayOfMonth, year, out customDate))
            {
                return customDate;
            }
            return null;
        }
    }
}

#endregion
