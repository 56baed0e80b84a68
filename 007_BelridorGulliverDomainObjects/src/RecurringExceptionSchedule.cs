/*
 * Holds one recurring exception rule of a parent schedule: a start date, a recurrence type with
 * its interval, a weekday or day-of-month selector, an occurrence-in-month index and a priority,
 * plus an optional link to a reusable routine. Create builds a new unsaved instance. Fetch,
 * CreateNewIfNotInCacheElseReturnCachedVersion and LoadAllObjectsFromDB all go through
 * FetchInternal, which prefers the cached instance and otherwise loads a row and adds the object
 * to the cache. SetPropertyInternal applies changes by property name and marks the object dirty
 * only when a value really changes, and WriteProperties writes the fields back out.
 * ShouldScheduleHappenOnGivenDate sends a date to one of three private rule checks. The routine
 * link is never read from the row; it is filled only through the association callbacks registered
 * in SetAssociationCallback.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Globalization;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implements the schedule side of the association with ReusableRoutine, so the framework
    /// reaches the routine link only through the delegates handed over in SetAssociationCallback.
    /// </summary>
    public class RecurringExceptionSchedule : ProjectDomainObjectBase, IAssociationObject<RecurringExceptionSchedule, ReusableRoutine>
    {
        /// <summary>
        /// The start date is stored as separate parts and rebuilt into a DateTime by each rule
        /// check, so a day that does not exist in the month (30 with February) makes that DateTime
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        private ushort startYear;
        private MonthOfYear startMonth;
        private byte startDate;
        /// <summary>
        /// Defaults to Daily, so a new schedule is judged by ShouldRecurringDailyScheduleHappen
        /// until the type is changed.
        /// </summary>
        private EventRecurrenceType recurrenceType = EventRecurrenceType.Daily;
        /// <summary>
        /// Used as a divisor: in days for the Daily rule and in months for both monthly rules, so
        /// zero makes a rule check throw DivideByZeroException once it reaches the modulo.
        /// </summary>
        private byte recurrence;
        /// <summary>
        /// Weekday number 1 to 7 (DayOfWeek plus one, so 1 is Sunday and 7 Saturday) for the Daily
        /// and MonthlyByDay rules, and day of month for MonthlyByDate.
        /// </summary>
        private byte dayOrDate;
        /// <summary>
        /// One-based occurrence of the weekday within its month, read only by the MonthlyByDay
        /// rule.
        /// </summary>
        private byte dayOccurenceInMonth;
        /// <summary>
        /// Stored, converted and written, but not consulted by the date checks in this class.
        /// </summary>
        private byte priority;

        /// <summary>
        /// Assigned only by SetAssociatedReusableRoutine and LoadAssociatedReusableRoutine, both
        /// reached through the association callbacks; InitializeFromDatabase never assigns it.
        /// </summary>
        private ReusableRoutine associatedReusableRoutine;

        /// <summary>
        /// Culture Info
        /// </summary>
        private CultureInfo cui = I18NManager.CurrentCulture;

        /// <summary>
        /// Private constructor to create Recurring exception schedule
        /// </summary>
        private RecurringExceptionSchedule()
        {
            // Used only by FetchInternal; the fields keep their defaults until DBFetch or
            // InitializeFromDatabase fills them.
            ObjectType = ObjectType.RecurringExceptionSchedule;
        }

        private RecurringExceptionSchedule(string name, Schedule belridorParent)
            : base(ObjectType.RecurringExceptionSchedule, name, belridorParent)
        {
            // A new schedule starts on the first of January of the current local year, with the
            // Daily type from the field initializer.
            startDate = 1;
            startMonth = MonthOfYear.Jan;
            startYear = Convert.ToUInt16(DateTime.Now.Year);
        }

        /// <summary>
        /// Each internal setter passes a name string that equals a case label in
        /// SetPropertyInternal, so the two must be kept identical.
        /// </summary>
        public ushort StartYear
        {
            get { return startYear; }
            internal set { SetProperty("StartYear", value); }
        }

        public MonthOfYear StartMonth
        {
            get { return startMonth; }
            internal set { SetProperty("StartMonth", value); }
        }

        public byte StartDate
        {
            get { return startDate; }
            internal set { SetProperty("StartDate", value); }
        }

        public EventRecurrenceType RecurrenceType
        {
            get { return recurrenceType; }
            internal set { SetProperty("RecurrenceType", value); }
        }

        public byte Recurrence
        {
            get { return recurrence; }
            internal set { SetProperty("Recurrence", value); }
        }

        public byte DayOrDate
        {
            get { return dayOrDate; }
            internal set { SetProperty("DayOrDate", value); }
        }

        public byte DayOccurenceInMonth
        {
            get { return dayOccurenceInMonth; }
            internal set { SetProperty("DayOccurenceInMonth", value); }
        }

        public byte Priority
        {
            get { return priority; }
            internal set { SetProperty("Priority", value); }
        }

        /// <summary>
        /// Read-only to callers; the link changes only through the association callbacks.
        /// </summary>
        public ReusableRoutine AssociatedReusableRoutine
        {
            get { return this.associatedReusableRoutine; }
        }

        /// <summary>
        /// Return recurring schedule with specified id
        /// </summary>
        /// <param name="id">recurring schedule Id</param>
        /// <param name="reader">database reader </param>
        /// <returns>Recurring exception schedule</returns>
        private static RecurringExceptionSchedule FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A schedule pending deletion is never revived from the cache or the database, so
            // every caller of FetchInternal can get null.
            if (DeleteManager.IsContained(ObjectType.RecurringExceptionSchedule, id))
                return null;

            // A cached instance is reused as it is, so a later reader row for the same id does not
            // refresh its fields.
            RecurringExceptionSchedule rScheduleObject =
                Cache.GetCache().Get(ObjectType.RecurringExceptionSchedule, id) as RecurringExceptionSchedule;
            if (rScheduleObject == null)
            {
                rScheduleObject = new RecurringExceptionSchedule();
                // Without a reader the row is queried by id; with one, its current row is used, so
                // the caller must already have advanced it with Read.
                if (reader == null)
                    rScheduleObject.DBFetch(id);
                else
                    rScheduleObject.InitializeFromDatabase(reader);
            }
            return ValidateAndReturn<RecurringExceptionSchedule>(rScheduleObject);
        }


        #region Create a new RecurringSchedule instance

        /// <summary>
        /// Create a new R schedule with specified name and parent (schedule)
        /// </summary>
        /// <param name="name"> Name of the schedule</param>
        /// <param name="belridorParent"> Parent of the schedule </param>
        internal static RecurringExceptionSchedule Create(string name, Schedule belridorParent)
        {
            return new RecurringExceptionSchedule(name, belridorParent);
        }

        #endregion

        /// <summary>
        /// Create a new RecurringScheduleInstance
        /// </summary>
        /// <remarks>If an instance is alrteady in cache return that</remarks>
        /// <param name="reader">Reader which contain the data to initialize the object with it</param>
        /// <returns>An instance of RecurringExceptionSchedule</returns>
        internal static RecurringExceptionSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Only the id is read first, so a cached instance can be returned without reading the
            // rest of the row.
            return FetchInternal(GetRecurringExceptionScheduleIdFromReader(reader), reader);
        }

        /// <summary>
        /// Loads by id alone, querying the database only when no cached instance exists.
        /// </summary>
        public static RecurringExceptionSchedule Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetRecurringExceptionScheduleIdFromReader(IBelridorDataReader reader)
        {
            // Value throws InvalidOperationException when the id column is null, so every row must
            // carry an id.
            return reader.GetUInt32("RecurringExceptionScheduleID").Value;
        }

        protected void DBFetch(uint id)
        {
            using (var provider = DataAccessManager.NewProjectProvider("sel_RecurringExceptionSchedule"))
            {
                provider.Add("@InpRecurringExceptionScheduleID", id);
                var reader = provider.ExecuteReader();
                // When no row matches, the instance keeps its default fields and FetchInternal
                // still passes it on to ValidateAndReturn.
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Initialize the object with data from the reader
        /// </summary>
        /// <param name="reader">it contain values for the query specified by the pointer and value for all fields are stored in this table</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed for the whole load, including the where-used and parent calls
            // below, and are switched back on only at the very end, after the routine lookup.
            SuppressEvent = true;
            // base values
            this.id = GetRecurringExceptionScheduleIdFromReader(reader);
            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            this.startYear = reader.GetNotNullUInt16("StartYear");
            this.startMonth = (MonthOfYear)reader.GetByte("StartMonth");
            this.startDate = reader.GetByte("StartDate");
            // Stored bytes are cast straight to the enums without a range check; an unknown
            // RecurrenceType value is one that ShouldScheduleHappenOnGivenDate never treats as
            // applying.
            this.recurrenceType = (EventRecurrenceType)reader.GetByte("RecurrenceType");
            this.recurrence = reader.GetByte("Recurrence");
            this.dayOrDate = reader.GetByte("DayOrDate");
            this.dayOccurenceInMonth = reader.GetByte("DayOccurenceInMonth");
            this.priority = reader.GetByte("Priority");
            // Set the parent before adding the after instance to the cache so that the after is found in its parents list.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentScheduleID"), Schedule.Fetch));

            // The parent is held only by id here and resolved through Schedule.Fetch when first
            // used.
            MarkOld();
            // The instance is cached before the routine is fetched below, so it is already in the
            // cache when the routine's assigned schedules are loaded.
            Cache.GetCache().Add(this);
            // The routine column is nullable; a null value leaves the link empty.
            if (reader.GetUInt32("AssociatedReusableRoutineID") != null)
            {
                // The non-null read is reached only after the null check above; a missing or
                // deleted routine leaves the link untouched.
                ReusableRoutine tTCAssocObject = ReusableRoutine.Fetch(reader.GetNotNullUInt32("AssociatedReusableRoutineID"));
                if (tTCAssocObject != null && (tTCAssocObject.IsDeleted == false))
                {
                    // The returned list is discarded; only the loading done on the routine's side
                    // of the association matters here.
                    tTCAssocObject.GetAssignedRecurringExceptionSchedules();
                }
            }
            this.SuppressEvent = false;
        }

        #region Deletion

        /// <summary>
        /// Nothing to cascade, since the schedule owns no child objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // recurring schedule has no descendants.
        }
        #endregion

        #region Property setter

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule prevalidation runs before any field is touched, for every property
            // name including those passed to the base.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                // Every case follows the same pattern: convert the value, assign and raise change
                // plus dirty marking only when it differs, and return the previous value, so
                // setting an equal value changes nothing.
                case "StartYear":
                    var iStartYear = this.startYear;
                    // Convert.ToUInt16 throws OverflowException outside 0 to 65535, and
                    // FormatException for a non-numeric string, before the field changes; the byte
                    // cases below work the same way with the range 0 to 255.
                    var sStartYear = Convert.ToUInt16(propertyValue);
                    if (this.startYear != sStartYear)
                    {
                        this.startYear = sStartYear;
                        RaisePropertyChangeAndMarkDirty("StartYear");
                    }
                    return iStartYear;

                case "StartMonth":
                    var iStartMonth = this.startMonth;
                    // The enum cases unbox instead of converting, so the value must be boxed as
                    // the enum or its underlying integral type, or the cast throws
                    // InvalidCastException.
                    var sStartMonth = (MonthOfYear)propertyValue;
                    if (this.startMonth != sStartMonth)
                    {
                        this.startMonth = sStartMonth;
                        RaisePropertyChangeAndMarkDirty("StartMonth");
                    }
                    return iStartMonth;

                case "StartDate":
                    var iStartDate = this.startDate;
                    var sStartDate = Convert.ToByte(propertyValue);
                    if (this.startDate != sStartDate)
                    {
                        this.startDate = sStartDate;
                        RaisePropertyChangeAndMarkDirty("StartDate");
                    }
                    return iStartDate;

                case "RecurrenceType":
                    var iRecurrenceType = this.recurrenceType;
                    var sRecurrenceType = (EventRecurrenceType)propertyValue;
                    if (this.recurrenceType != sRecurrenceType)
                    {
                        this.recurrenceType = sRecurrenceType;
                        RaisePropertyChangeAndMarkDirty("RecurrenceType");
                    }
                    return iRecurrenceType;

                case "Recurrence":
                    var iRecurrence = this.recurrence;
                    var sRecurrence = Convert.ToByte(propertyValue);
                    if (this.recurrence != sRecurrence)
                    {
                        this.recurrence = sRecurrence;
                        RaisePropertyChangeAndMarkDirty("Recurrence");
                    }
                    return iRecurrence;

                case "DayOrDate":
                    var iDayOrDate = this.dayOrDate;
                    var sDayOrDate = Convert.ToByte(propertyValue);
                    if (this.dayOrDate != sDayOrDate)
                    {
                        this.dayOrDate = sDayOrDate;
                        RaisePropertyChangeAndMarkDirty("DayOrDate");
                    }
                    return iDayOrDate;

                case "DayOccurenceInMonth":
                    var iDayOccurenceInMonth = this.dayOccurenceInMonth;
                    var sDayOccurenceInMonth = Convert.ToByte(propertyValue);
                    if (this.dayOccurenceInMonth != sDayOccurenceInMonth)
                    {
                        this.dayOccurenceInMonth = sDayOccurenceInMonth;
                        RaisePropertyChangeAndMarkDirty("DayOccurenceInMonth");
                    }
                    return iDayOccurenceInMonth;

                case "Priority":
                    var iPriority = this.priority;
                    var sPriority = Convert.ToByte(propertyValue);
                    if (this.priority != sPriority)
                    {
                        this.priority = sPriority;
                        RaisePropertyChangeAndMarkDirty("Priority");
                    }
                    return iPriority;

                default:
                    // Any other property name is handled by the base implementation.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        #endregion

        public override void CompileProcessorsToTransferTo()
        {
            var processorIds = BelridorParent.ProcessorsToTransferToIds;
            var masterProcessorId = BelridorParent.MasterProcessorId;
            // With no target processors or no master processor, no mapping is added.
            if (processorIds.Count > 0 && masterProcessorId != null)
            {
                //Tell the ObjectToMap class to add a mapping between this object and the processor(s)
                //on which the object will be stored.  Since this object does not control its location,
                //we must provide the processor list to the object to map.  Database relationship 
                //propagation cannot be used.
                ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
            }
        }


        /// <summary>
        /// Returns if a schedule should be initialized for the given datetime.
        /// </summary>
        /// <remarks>
        /// The guided console is scheduled to run every minute. During which
        /// It loads all the day schedule and its time adjustment policies. As part
        /// of the time entries, reference schedule and exception schedules are returned.
        /// This function is used to check if the exception schedule is applicable for the
        /// given date time or not.
        /// </remarks>
        /// <param name="dateTime">Date to be checked for exception</param>
        /// <returns>true if the schedule is applicable for the given date</returns>
        public bool ShouldScheduleHappenOnGivenDate(DateTime dateTime)
        {
            // Starts false, so a rejected date or an unhandled recurrence type returns false.
            bool recurringScheduleShouldHappen = false;

            // Subtracting TimeOfDay gives midnight at the start of today by the local clock, so
            // any day before today is rejected while an earlier time today still passes.
            if (dateTime < DateTime.Now.Subtract(DateTime.Now.TimeOfDay))
            {
                return recurringScheduleShouldHappen;
            }

            // Only the three listed types are evaluated; any other value leaves the result false.
            if (RecurrenceType == EventRecurrenceType.Daily)
            {
                recurringScheduleShouldHappen = ShouldRecurringDailyScheduleHappen(dateTime);
            }
            else if (RecurrenceType == EventRecurrenceType.MonthlyByDate)
            {
                recurringScheduleShouldHappen = ShouldRecurringMonthlyByDateScheduleHappen(dateTime);
            }
            else if (RecurrenceType == EventRecurrenceType.MonthlyByDay)
            {
                recurringScheduleShouldHappen = ShouldRecurringMonthlyByDayScheduleHappen(dateTime);
            }
            return recurringScheduleShouldHappen;
        }


        /// <summary>
        /// Returns if a schedule recurring schedule should be initialized for the recurrence given in event
        /// </summary>
        /// <remarks>
        /// The guided console is scheduled to run every minute. During which
        /// It loads all the day schedule and its time adjustment policies. As part
        /// of the time entries, reference schedule and exception schedules are returned.
        /// This function is used to check if the exception schedule is applicable for the
        /// given date time or not.
        /// </remarks>
        private bool ShouldRecurringMonthlyByDayScheduleHappen(DateTime dateTime)
        {
            var shouldEventHappen = true;
            var startDateTime = new DateTime((int)StartYear, (int)StartMonth ,(int)StartDate );

            // Three conditions in turn: the date is not before the start, its weekday equals
            // DayOrDate (DayOfWeek is 0 for Sunday, hence the plus one), and it is the requested
            // occurrence of that weekday in its month.
            if (startDateTime > dateTime)
            {
                shouldEventHappen = false;
            }
            else if ((int)DayOrDate != (int)dateTime.DayOfWeek + 1)
            {
                shouldEventHappen = false;
            }
            else
            {
                var firstDayOfCurrentMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
                // Whole days since the first of the month divided by 7 give the zero-based
                // occurrence: days 1 to 7 give 0, the 15th gives 14 / 7 = 2 (third occurrence,
                // DayOccurenceInMonth 3), and the 29th to 31st give 4.
                if (((int)dateTime.Subtract(firstDayOfCurrentMonth).Days) / 7 != DayOccurenceInMonth - 1)
                {
                    shouldEventHappen = false;
                }
                else
                {
                    // Months elapsed since the start month must be a multiple of Recurrence: a
                    // start in March and a date in September give 6, which passes for Recurrence
                    // 2, 3 or 6 but not 4.
                    if (((dateTime.Year - startDateTime.Year) * 12 + dateTime.Month - startDateTime.Month) % Recurrence != 0)
                    {
                        shouldEventHappen = false;
                    }
                }
                
            }

            return shouldEventHappen;
        }

        /// <summary>
        /// Returns if a schedule recurring schedule should be initialized for the recurrence given in event
        /// </summary>
        /// <remarks>
        /// The guided console is scheduled to run every minute. During which
        /// It loads all the day schedule and its time adjustment policies. As part
        /// of the time entries, reference schedule and exception schedules are returned.
        /// This function is used to check if the exception schedule is applicable for the
        /// given date time or not.
        /// </remarks>
        private bool ShouldRecurringMonthlyByDateScheduleHappen(DateTime dateTime)
        {
            var shouldEventHappen = true;
            var startDateTime = new DateTime((int)StartYear, (int)StartMonth, (int)StartDate);
            
            // Dates before the start are rejected; otherwise only the day of month is compared, so a
            // DayOrDate beyond the month's length (31 in a 30-day month) never matches in that month.
            if(startDateTime > dateTime || DayOrDate != dateTime.Day)
            {
                shouldEventHappen = false;
            }
            else
            {
                var calculatedStartDate = startDateTime;
                // If the start day is already past DayOrDate, the first occurrence falls in the
                // next month and counting begins there: a start on the 20th with DayOrDate 5 and
                // Recurrence 2 matches the 5th of the first, third, fifth month after the start
                // month.
                if (startDateTime.Day > DayOrDate)
                {
                    calculatedStartDate = calculatedStartDate.AddMonths(1);
                }

                // Month counting ignores the day, so only the year and month of the possibly
                // shifted start matter.
                if (((dateTime.Year - calculatedStartDate.Year) * 12 + dateTime.Month - calculatedStartDate.Month) % Recurrence != 0)
                {
                    shouldEventHappen = false;
                }
            }   

            return shouldEventHappen;
        }

        /// <summary>
        /// Returns if a schedule recurring schedule should be initialized for the recurrence given in event
        /// </summary>
        /// <remarks>
        /// The guided console is scheduled to run every minute. During which
        /// It loads all the day schedule and its time adjustment policies. As part
        /// of the time entries, reference schedule and exception schedules are returned.
        /// This function is used to check if the exception schedule is applicable for the
        /// given date time or not.
        /// </remarks>
        private bool ShouldRecurringDailyScheduleHappen(DateTime dateTime)
        {
            var shouldEventHappen = true;
            var startDateTime = new DateTime((int)StartYear, (int)StartMonth, (int)StartDate);

            // Rejects dates before the start, and dates whose weekday is not DayOrDate, using the
            // same 1-is-Sunday numbering as the monthly-by-day check.
            if (startDateTime > dateTime)
            {
                shouldEventHappen = false;
            }
            else if (((int)DayOrDate) != (int)dateTime.DayOfWeek + 1)
            {
                shouldEventHappen = false;
            }
            else 
            {
                var calculatedStartDate = startDateTime;
                int startDateOffset = 0;
                // Days from the start to the next DayOrDate weekday: a Wednesday start (DayOfWeek
                // 3) with DayOrDate 6 (Friday) gives 6 - 3 - 1 = 2. A Friday start with DayOrDate
                // 2 (Monday) takes the else branch, 7 - (5 + 1 - 2) = 3. A start already on that
                // weekday gives 0, so the start day itself counts.
                if ( (int)DayOrDate - (int)startDateTime.DayOfWeek - 1 >= 0)
                {
                    startDateOffset = (int)DayOrDate - (int)startDateTime.DayOfWeek - 1;
                }
                else
                {
                    startDateOffset = 7 - ((int)startDateTime.DayOfWeek + 1 - (int)DayOrDate);
                }
                calculatedStartDate = calculatedStartDate.AddDays(startDateOffset);

                // Both dates fall on the same weekday, so the day difference is a multiple of 7:
                // Recurrence 1 or 7 passes every matching week, and 14 passes every second one.
                if (dateTime.Subtract(calculatedStartDate).Days % Recurrence != 0)
                {
                    shouldEventHappen = false;
                }
            }
            return shouldEventHappen;
        }

        #region Association External with internal API

        /// <summary>
        /// Gets the associated reusable routine
        /// </summary>
        /// <returns>Associated reusable routine</returns>
        private ReusableRoutine GetAssociatedReusableRoutine()
        {
            return this.associatedReusableRoutine;
        }

        /// <summary>
        /// Sets the associated reusable routine
        /// </summary>
        /// <param name="newAssociatedReusableRoutineID">Reusable routine to associate</param>
        private void SetAssociatedReusableRoutine(ReusableRoutine newAssociatedReusableRoutineID)
        {
            // Registered as the set callback; it raises a change for AssociatedReusableRoutineID
            // and marks the object dirty, unlike LoadAssociatedReusableRoutine.
            if (this.associatedReusableRoutine != newAssociatedReusableRoutineID)
            {
                this.associatedReusableRoutine = newAssociatedReusableRoutineID;
                RaisePropertyChangeAndMarkDirty("AssociatedReusableRoutineID");
            }
        }

        /// <summary>
        /// Loads the reusable routine which is associated with this object
        /// </summary>
        /// <param name="newReusableRoutine">Reusable routine loaded by the association base. So no need to set</param>
        private void LoadAssociatedReusableRoutine(ReusableRoutine newReusableRoutine)
        {
            // Registered as the load callback; it assigns the routine without raising a change or
            // marking dirty, so a link read from storage does not count as an edit.
            if (AssociatedReusableRoutine != newReusableRoutine)
            {
                this.associatedReusableRoutine = newReusableRoutine;
            }
        }

        #endregion

        #region implementation of IWritableObject
        /// <summary>
        /// Writes this instance to the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id and NeedsTransfer are always written; a deleted object writes only those two.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentScheduleID", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // DesignRevision comes from the current LastKnownDBVer rather than a stored field,
                // while DatabaseRevision is the value read on load.
                writer.Write("DesignRevision", (ushort) Belridor.Gulliver.Infrastructure.ProjectVersion.LastKnownDBVer);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                writer.Write("StartYear", StartYear);
                writer.Write("StartMonth", (byte)StartMonth);
                writer.Write("StartDate", StartDate);
                writer.Write("RecurrenceType", (byte)RecurrenceType);
                writer.Write("Recurrence", Recurrence);
                writer.Write("DayOrDate", DayOrDate);
                writer.Write("DayOccurenceInMonth", DayOccurenceInMonth);
                writer.Write("Priority", Priority);

                // write routine id
                if (AssociatedReusableRoutine != null)
                {
                    // With no routine, an explicit null uint? is written, so the key is present in
                    // either case.
                    writer.Write("AssociatedReusableRoutine", AssociatedReusableRoutine.Id);
                }
                else
                {
                    writer.Write("AssociatedReusableRoutine", (uint?)null);
                }
            }
            writer.Write("NeedsTransfer", NeedsTransfer);
        }     
        #endregion
        public static new void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected before any row is read.
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.InvalidParamNullOrOutOfBounds, "reader");
            }
            // The outer loop walks every result set with NextResult, and the inner loop every row
            // of each.
            do
            {
                while (reader.Read())
                {
                    // Calling fetchInternal will look up the cache for the new object, initialize a default object from the factory, and will
                    // call InitializeFromReader on projectObjectBase thus completing the initialization process. In otherwords, It doesn't 
                    // actually return anything we need to worry about (we don't even need to store it).
                    RecurringExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        void IAssociationObject<RecurringExceptionSchedule, ReusableRoutine>.SetAssociationCallback(AssociationCallbackMethods<RecurringExceptionSchedule, ReusableRoutine> callbackMethods)
        {
            // The unassign delegate is picked when this runs: the framework's null delegate when
            // no routine is linked, otherwise a delegate bound to the routine linked at that
            // moment, which does not follow later changes to the field.
            callbackMethods.SetCallbackMethods(
                new AssociationBase<RecurringExceptionSchedule, ReusableRoutine>.GetAssignedObjectMethod(this.GetAssociatedReusableRoutine), 
                new AssociationBase<RecurringExceptionSchedule, ReusableRoutine>.SetAssignedObjectMethod(this.SetAssociatedReusableRoutine), 
                (this.associatedReusableRoutine == null) ? callbackMethods.NullUnassignDelegate : new AssociationBase<RecurringExceptionSchedule, ReusableRoutine>.UnassignObjectMethod(this.associatedReusableRoutine.UnassignRecurringExceptionSchedule), 
                new AssociationBase<RecurringExceptionSchedule, ReusableRoutine>.LoadAssignedObjectMethod(this.LoadAssociatedReusableRoutine));
        }
    }
}
