/*
 * Models a time-clock schedule that runs on chosen weekdays between a start and an end date, with
 * a list of exception dates. Start date, end date and weekdays are handled in SetPropertyInternal,
 * which prevalidates the change, stores it and then prunes the disable list so it keeps only dates
 * inside the range and on selected weekdays. The exception list is a lazily fetched single child,
 * created empty for new schedules, and AddExceptionDatesInternal also drops added dates from the
 * disable list. Loading goes cache first, then a reader row or the sel_TCESByDay procedure, and
 * saving writes each date both as a DateTime and as processor bytes.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClockEventScheduleByDay : TimeClockEventSchedule
    {
        #region start up

        public const int MaxAllowedExceptionDates = 100;

        /// <summary>
        /// Registers StartDateShouldBeLessThanEndDate once for each of the two properties so an
        /// edit to either is checked. It also registers the disable-date rule tied to
        /// AddDisableDatesCommand and the recurring rule tied to MakeDatesAsRecurringCommand.
        /// </summary>
        static TimeClockEventScheduleByDay()
        {
            StartDateShouldBeLessThanEndDate.Create(typeof(TimeClockEventScheduleByDay), "StartDate", I18NStringKeys.BRTCESStartDateEndDate);
            StartDateShouldBeLessThanEndDate.Create(typeof(TimeClockEventScheduleByDay), "EndDate", I18NStringKeys.BRTCESEndDateStartDate);

            VerifyDatesInSchedules.Create(typeof(TimeClockEventScheduleByDay), typeof(AddDisableDatesCommand), I18NStringKeys.MakeNewDateListNonRecurring);

            CannotMakeDatesAsRecurringIfNoDatesArePresent.Create(typeof(MakeDatesAsRecurringCommand), typeof(TimeClockEventScheduleByDay), I18NStringKeys.ExceptionDatesMakeAsRecurringForNonRecurringSchedule);
        }

        /// <summary>
        /// Used by FetchInternal for objects about to be loaded; it leaves the exception list and
        /// all dates unset.
        /// </summary>
        internal TimeClockEventScheduleByDay()
        {
            ObjectType = ObjectType.EventScheduleByDay;
        }

        #endregion

        #region Private and protected data members

        private const string DefaultName = "TimeClkEvntScheduleByDay";

        // performance tune
        private DateListSingleChild exceptionDateListSingleChild;

        /// <summary>
        /// When null, disable dates have no lower bound when pruned, and the date is saved as a
        /// null DateTime.
        /// </summary>
        private CustomDate startDate;

        /// <summary>
        /// When null, disable dates have no upper bound when pruned, and the date is saved as a
        /// null DateTime.
        /// </summary>
        private CustomDate endDate;

        /// <summary>
        /// Flags value; a disable date survives a weekday change only if its Day shares a flag with
        /// it.
        /// </summary>
        private WeekDays weekDays;

        #endregion

        #region Private and Protected Properties

        /// <summary>
        /// Created and fetched on first access, so the constructor's SetNew also goes through this
        /// getter.
        /// </summary>
        private DateListSingleChild ExceptionDateListSingleChild
        {
            get
            {
                if (exceptionDateListSingleChild == null)
                {
                    exceptionDateListSingleChild = new DateListSingleChild(this, "ExceptionDateList", DateListType.TimeClockEventExceptionDates, OnExceptionDateListPropertyChanged);
                    exceptionDateListSingleChild.Fetch();
                }
                return exceptionDateListSingleChild;
            }
        }

        #endregion

        #region Constructors

        internal TimeClockEventScheduleByDay(ProjectDomainObjectBase parent)
            : this(DefaultName, parent)
        {

        }
        /// <summary>
        /// Order matters: the exception list is set up before InitializeStartDate, whose StartDate
        /// assignment prunes the disable list and raises a change.
        /// </summary>
        private TimeClockEventScheduleByDay(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EventScheduleByDay, name, belridorParent)
        {
            this.ExceptionDateListSingleChild.SetNew(DateListType.TimeClockEventExceptionDates);
            InitializeStartDate();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Replacing with a different list marks the schedule dirty; the same reference is ignored.
        /// </summary>
        public DateList ExceptionDateList
        {
            get { return ExceptionDateListSingleChild.Value; }
            set
            {
                if (ExceptionDateListSingleChild.Value != value)
                {
                    ExceptionDateListSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("ExceptionDateList");
                }
            }
        }

        /// <summary>
        /// The setter hands the value to SetProperty; the StartDate case of SetPropertyInternal
        /// does the comparison and pruning.
        /// </summary>
        public CustomDate StartDate
        {
            get { return startDate; }
            set { SetProperty("StartDate", value); }
        }

        public CustomDate EndDate
        {
            get { return endDate; }
            set { SetProperty("EndDate", value); }
        }

        public WeekDays WeekDays
        {
            get { return weekDays; }
            set { SetProperty("WeekDays", value); }
        }

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Collects disable dates before StartDate or after EndDate first and removes them
        /// afterward, so the list is not changed while it is enumerated; a null bound leaves that
        /// side open. Example: StartDate 1 March, EndDate 31 March, disable dates 15 February and
        /// 10 March, so only 15 February is removed.
        /// </summary>
        private void RemoveDatesOutOfStartAndEndDates()
        {
            IList<CustomDate> datesToRemove = new List<CustomDate>();
            foreach (CustomDate date in DisableDateList.Dates)
            {
                if ((StartDate != null && date < StartDate) || (EndDate != null && date > EndDate))
                {
                    datesToRemove.Add(date);
                }
            }
            RemoveDisableDates(datesToRemove);
        }

        /// <summary>
        /// Keeps a disable date only if its Day flag overlaps the current weekDays field. Example:
        /// with Monday and Friday selected, a disable date on a Wednesday ANDs to None and is
        /// removed; selecting no weekdays removes every disable date.
        /// </summary>
        private void UpdateDisableDatesWithRespectToWeekDays()
        {
            IList<CustomDate> datesToRemove
                = DisableDateList.Dates.Where(date => (date.Day & weekDays) == WeekDays.None).ToList();
            RemoveDisableDates(datesToRemove);
        }

        /// <summary>
        /// Goes through the StartDate setter rather than the field, so a new schedule starts today
        /// through the same change handling as a user edit.
        /// </summary>
        private void InitializeStartDate()
        {
            this.StartDate = CustomDate.FromDateTime(DateTime.Today);
        }

        #region Show All Dates option related members

        /// <summary>
        /// Re-raises a change of the child's Dates as ExceptionDateList on the schedule; other
        /// child changes are ignored.
        /// </summary>
        private void OnExceptionDateListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Dates")
            {
                OnPropertyChanged("ExceptionDateList");
            }
        }

        #endregion

        /// <summary>
        /// Exception dates are added through AddExceptionDatesCommand rather than written to the
        /// list directly.
        /// </summary>
        public void AddExceptionDates(CustomDate date)
        {
            AddExceptionDatesCommand command = new AddExceptionDatesCommand(this, date);
            command.Execute();
        }

        public void AddExceptionDates(IList<CustomDate> dates)
        {
            AddExceptionDatesCommand command = new AddExceptionDatesCommand(this, dates);
            command.Execute();
        }

        /// <summary>
        /// When isRecurring is true, each date in the caller's list is made recurring in place
        /// before the same command runs.
        /// </summary>
        public void AddExceptionDates(IList<CustomDate> dates, bool isRecurring)
        {
            if (isRecurring)
            {
                dates.ForEach(date => date.ToRecurring());
            }
            AddExceptionDates(dates);
        }

        /// <summary>
        /// Removes only from the exception list; the disable list is not touched.
        /// </summary>
        public void RemoveExceptionDates(CustomDate date)
        {
            ExceptionDateList.RemoveDate(date);
        }

        public void RemoveExceptionDates(IList<CustomDate> dates)
        {
            ExceptionDateList.RemoveDate(dates);
        }

        /// <summary>
        /// Makes the exception dates recurring through the command type that carries the recurring
        /// rule registered above.
        /// </summary>
        public override void MakeDatesAsRecurring()
        {
            MakeDatesAsRecurringCommand command = new MakeDatesAsRecurringCommand(this, ExceptionDateList);
            command.Execute();
        }

        /// <summary>
        /// Gives the exception list's recurring dates the given year; the parameterless overload
        /// passes null.
        /// </summary>
        public override void MakeDatesNonRecurring(ushort year)
        {
            ExceptionDateList.ToNonRecurring(year);
        }

        public void MakeDatesNonRecurring()
        {
            ExceptionDateList.ToNonRecurring(null);
        }

        /// <summary>
        /// Clears the base lists first, then the exception list.
        /// </summary>
        public override void ClearAllDates()
        {
            base.ClearAllDates();
            ExceptionDateList.Clear();
        }

        /// <summary>
        /// Adds straight to the exception list without a command, then removes the same dates from
        /// the disable list, so these dates do not stay in both lists.
        /// </summary>
        internal void AddExceptionDatesInternal(IList<CustomDate> dates)
        {
            ExceptionDateList.AddDate(dates);
            RemoveDisableDates(dates);
        }

        #endregion

        #region DomainObjet framework methods

        /// <summary>
        /// Deleted schedules write only Id and NeedsTransfer. A null start or end date is written
        /// as a null DateTime plus CustomDate.DefaultValueForProcessor in the processor column, so
        /// both columns are written either way; WeekDays is saved as its byte value.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("DesignRevision", DesignRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);

                if (StartDate != null)
                {
                    writer.Write("StartDate", StartDate.ToDateTime());
                    writer.Write("StartDate_Processor", StartDate.ToByteArray());
                }
                else
                {
                    writer.Write("StartDate", (DateTime?)null);
                    writer.Write("StartDate_Processor", CustomDate.DefaultValueForProcessor);
                }

                if (EndDate != null)
                {
                    writer.Write("EndDate", EndDate.ToDateTime());
                    writer.Write("EndDate_Processor", EndDate.ToByteArray());
                }
                else
                {
                    writer.Write("EndDate", (DateTime?)null);
                    writer.Write("EndDate_Processor", CustomDate.DefaultValueForProcessor);
                }
                writer.Write("WeekDays", (byte)WeekDays);
            }
            writer.Write("NeedsTransfer", NeedsTransfer);
        }

        /// <summary>
        /// After the base handles the child, a DateList of type Exception becomes this schedule's
        /// exception list.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            base.LoadChildInternal(child);
            if (child.ObjectType == ObjectType.DateList)
            {
                DateList dateList = (DateList)child;
                if (dateList.DateListType == DateListType.TimeClockEventExceptionDates)
                {
                    ExceptionDateListSingleChild.Set(dateList);
                }
            }
        }

        /// <summary>
        /// Reads every row of every result set; rows whose id is already cached reuse the cached
        /// object, and a null reader throws.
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
                    TimeClockEventScheduleByDay timeClockEventScheduleByDay = TimeClockEventScheduleByDay.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // RuntimeDomainObject is read and discarded, and only when the cache asks for
                    // runtime objects.
                    if (timeClockEventScheduleByDay != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        IRuntimeDomainObject runtimeDomainObject = timeClockEventScheduleByDay.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Copies the new NeedsTransfer to the exception and disable lists, skipping either one
        /// when it is null.
        /// </summary>
        protected override void OnNeedsTransferChanged()
        {
            base.OnNeedsTransferChanged();
            if (ExceptionDateList != null)
                ExceptionDateList.NeedsTransfer = NeedsTransfer;

            if (DisableDateList != null)
                DisableDateList.NeedsTransfer = NeedsTransfer;
        }

        /// <summary>
        /// The target must be a TimeClockEventScheduleByDay. WeekDays is assigned through the
        /// target's property setter rather than its field, then the exception list is copied with
        /// the list's own CopySingleChildProperty.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
            TimeClockEventScheduleByDay timeClockEventScheduleByDay = target as TimeClockEventScheduleByDay;
            timeClockEventScheduleByDay.WeekDays = WeekDays;
            this.ExceptionDateList.CopySingleChildProperty(timeClockEventScheduleByDay.ExceptionDateList);
        }
        /// <summary>
        /// Assigns fields directly with events suppressed, so loading skips the prevalidation and
        /// disable-date pruning of SetPropertyInternal and ends with MarkOld. The object goes into
        /// the cache last, once every field is set.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetTimeClockEventScheduleByDayIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            uint? parentID = reader.GetUInt32("ParentID");
            ushort parentObjectType = reader.GetNotNullUInt16("ParentType");
            SetParent((ObjectType)parentObjectType, parentID);
            this.startDate = CustomDate.FromDateTime(reader.GetDateTime("StartDate"));
            this.endDate = CustomDate.FromDateTime(reader.GetDateTime("EndDate"));
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.name = reader.GetNotNullString("Name");
            this.weekDays = (WeekDays)reader.GetByte("WeekDays");
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        /// <summary>
        /// Base descendants are deleted first, then the exception holder is cleared.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
            // performance tune
            this.ExceptionDateListSingleChild.Clear();
        }

        /// <summary>
        /// PreValidate runs before any field changes and for every property name, including names
        /// passed on to the base. For the three own properties the new value is stored first and
        /// the disable list pruned against it, then the change is raised and the object marked
        /// dirty. An equal value skips all three steps, and the previous value is returned either
        /// way.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue = null;

            switch (propertyName)
            {
                case "StartDate":
                    oldValue = StartDate;
                    // A value that is not a CustomDate becomes null through the as cast, which
                    // clears the start date.
                    CustomDate newStartDateValue = propertyValue as CustomDate;
                    if (startDate != newStartDateValue)
                    {
                        startDate = newStartDateValue;
                        RemoveDatesOutOfStartAndEndDates();
                        RaisePropertyChangeAndMarkDirty("StartDate");
                    }
                    break;

                case "EndDate":
                    oldValue = EndDate;
                    // As with StartDate, a value that is not a CustomDate becomes null and clears
                    // the end date.
                    CustomDate newEndDateValue = propertyValue as CustomDate;
                    if (endDate != newEndDateValue)
                    {
                        endDate = newEndDateValue;
                        RemoveDatesOutOfStartAndEndDates();
                        RaisePropertyChangeAndMarkDirty("EndDate");
                    }
                    break;

                case "WeekDays":
                    oldValue = weekDays;
                    // propertyValue must unbox to WeekDays; a null value throws here.
                    WeekDays newWeekDaysValue = (WeekDays)propertyValue;
                    if (weekDays != newWeekDaysValue)
                    {
                        weekDays = newWeekDaysValue;
                        UpdateDisableDatesWithRespectToWeekDays();
                        RaisePropertyChangeAndMarkDirty("WeekDays");
                    }
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Loads by id from sel_TCESByDay using only the first row; with no row the object keeps
        /// default fields and is not cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider =
                DataAccessManager.NewProjectProvider("sel_TCESByDay"))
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
        /// Deleted ids give null. Otherwise it returns the cached object, or a new one filled from
        /// the reader row or, with no reader, from the database, and passes it through
        /// ValidateAndReturn.
        /// </summary>
        private static TimeClockEventScheduleByDay FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.EventScheduleByDay, id))
            {
                return null;
            }

            TimeClockEventScheduleByDay timeClockEventScheduleByDay = Cache.GetCache().Get(ObjectType.EventScheduleByDay, id) as TimeClockEventScheduleByDay;

            if (timeClockEventScheduleByDay == null)
            {
                timeClockEventScheduleByDay = new TimeClockEventScheduleByDay();
                if (reader == null)
                {
                    timeClockEventScheduleByDay.DBFetch(id);
                }
                else
                {
                    timeClockEventScheduleByDay.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn<TimeClockEventScheduleByDay>(timeClockEventScheduleByDay);
        }

        /// <summary>
        /// Uses the id from the current row and reads the rest of that row only when nothing is
        /// cached for it.
        /// </summary>
        internal static TimeClockEventScheduleByDay CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetTimeClockEventScheduleByDayIdFromReader(reader), reader);
        }

        internal static TimeClockEventScheduleByDay Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static uint GetTimeClockEventScheduleByDayIdFromReader(IBelridorDataReader reader)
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
                return new TimeClockEventScheduleByDay(parent);
            }
            return new TimeClockEventScheduleByDay(name, parent);
        }
        internal static TimeClockEventSchedule Create(ProjectDomainObjectBase parent)
        {
            return new TimeClockEventScheduleByDay(parent);
        }

        #endregion
    }
}
