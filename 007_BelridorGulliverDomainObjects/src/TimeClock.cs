/*
 * Models one time clock in a lighting-control project: its scheduled events, reusable daily
 * routines, seasons with their default schedules, vacation-mode setup and links to time-clock
 * verification settings. Each child collection is created and fetched from the project database
 * the first time its private property is read, so nothing loads until it is needed. Public add,
 * move, assign and unassign calls wrap framework commands, and the commands call back into the
 * Internal overrides to change the collections. Property changes go through SetPropertyInternal,
 * which runs business-rule pre-validation first and returns the value held before the change. Rows
 * are read in InitializeFromDatabase and written in WriteProperties, and
 * CompileProcessorsToTransferTo chooses the processors that receive the clock.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClock : AssignableObjectBase
    {
        /// <summary>
        /// Registers the business rules for TimeClock once per type: duplicate-name checks when an
        /// event is added or a child is moved, an offset range check on added events with the limit
        /// 720, uniqueness of the Name property, a compatibility check when verification settings
        /// are assigned, and a rule that can block deletion.
        /// </summary>
        static TimeClock()
        {
            UniqueName.Create(typeof(TimeClock), typeof(AddNewTimeClockEventCommand), I18NStringKey.StrErrorAddingObjectDuplicateNameFound);
            UniqueName.Create(typeof(TimeClock), typeof(MoveChildCommand), I18NStringKey.StrErrorAddingObjectDuplicateNameFound);
            OffsetRangeValidationRule.Create(typeof(TimeClock), typeof(AddNewTimeClockEventCommand), 720);
            UniqueName.Create(typeof(TimeClock), "Name", I18NStringKey.StrTimeClock);
            TimeClockVerificationSettingsAssignedToCompatibleTimeClock.Create(typeof(TimeClock), typeof(AssignItemCommand), I18NStringKey.StrTimeClockMismatch_1);
            CannotDeleteTimeClock.Create(typeof(DeleteCommand), typeof(TimeClock), I18NStringKey.StrTimeClockCannotBeDeleted);
        }
        #region DataMembers
        /// <summary>
        /// Decides which events exist: changing it through SetPropertyInternal deletes every event,
        /// and VacationMode then rebuilds the prebuilt vacation events.
        /// </summary>
        TimeClockType timeClockType;
        /// <summary>
        /// Set to 0 by the constructor and replaced on load only when the DayStartTime column is
        /// not null.
        /// </summary>
        uint dayStartTime;
        /// <summary>
        /// Forced to Disabled whenever the clock is in VacationMode, both by the
        /// DefaultInitialState setter and by the TimeClockType change.
        /// </summary>
        TimeclockEnableStateEnum defaultInitialState = TimeclockEnableStateEnum.AstroOnOrOff;
        /// <summary>
        /// This field and the other child-list fields stay null until their private property is
        /// first read, which then builds and fetches the list.
        /// </summary>
        ReusableRoutineList childReusableRoutines;
        ScheduleSingleChild scheduleSingleChild;
        SeasonList childSeasons;
        Guid guid;
        /// <summary>
        /// When true, every season owns its own copy of the default schedules. When false, only the
        /// plain weekly set is kept.
        /// </summary>
        bool useAdvancedDefaultSchedule;
        /// <summary>
        /// Starts true for user clocks, but the main constructor sets it to false for system time
        /// clocks.
        /// </summary>
        bool catchUpOnPowerUp = true;
        TimeClockEventList childTimeClockEvents;
        TimeclockAssignableObjectAssociationList childTimeclockAssignableObjectAssociations;
        /// <summary>
        /// Set only at construction or when loaded from the database; no setter exposes it.
        /// </summary>
        bool isSystemTimeclock;
        /// <summary>
        /// Loaded only on first access through AssociatedTimeClockVerificationSettings, which runs
        /// a separate database query.
        /// </summary>
        AssociationList<TimeClockVerificationSettings, TimeClock> associatedTimeClockVerificationSettings;
        /// <summary>
        /// Number of passes AddWeeklyReusableRoutines makes, one routine per default schedule.
        /// </summary>
        private const int NumberOfDaysInAWeek = 7;
        /// <summary>
        /// Time of day given to the prebuilt vacation-mode start event in
        /// CreateTimeclockEventsForVacationMode.
        /// </summary>
        private const uint VacationModeDefaultStartTime = 1080;
        /// <summary>
        /// Created on first read of RuntimeDomainObject and then reused.
        /// </summary>
        RuntimeDomainObjects.TimeClockRuntimeDomainObject runtimeTimeClock;
        #endregion

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills the object from the database straight after
        /// construction, so only the object type is set here.
        /// </summary>
        private TimeClock()
        {
            ObjectType = ObjectType.TimeClock;
        }

        /// <summary>
        /// Calls the main constructor with isSystemTimeclock false, which leaves CatchUpOnPowerUp
        /// true. An integration id is assigned only when the configured product type check passes.
        /// </summary>
        private TimeClock(string name, ProjectDomainObjectBase belridorParent) : this(name, false, belridorParent)
        {
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                SetIntegrationId();
            }
        }

        /// <summary>
        /// The GUID is generated here for every newly created clock. Loaded clocks instead take the
        /// GUID stored in their database row.
        /// </summary>
        private TimeClock(string name, bool isSystemTimeclock, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.TimeClock, name, belridorParent)
        {
            this.isSystemTimeclock = isSystemTimeclock;
            this.catchUpOnPowerUp = !isSystemTimeclock;
            this.dayStartTime = 0;
            this.timeClockType = TimeClockType.Default;
            this.guid = GuidGenerator.NewGuid();
        }
        #endregion

        /// <summary>
        /// Adds seven default schedules to the clock's Schedule, one for each weekday from Sunday
        /// to Saturday. GetDefaultScheduleForDayOfWeek relies on these later.
        /// </summary>
        void AddDefaultSchedules()
        {
            this.Schedule.AddNewDefaultSchedule("SundaySchedule").DayOfWeek = DayOfWeekType.Sunday;
            this.Schedule.AddNewDefaultSchedule("MondaySchedule").DayOfWeek = DayOfWeekType.Monday;
            this.Schedule.AddNewDefaultSchedule("TuesdaySchedule").DayOfWeek = DayOfWeekType.Tuesday;
            this.Schedule.AddNewDefaultSchedule("WednesdaySchedule").DayOfWeek = DayOfWeekType.Wednesday;
            this.Schedule.AddNewDefaultSchedule("ThursdaySchedule").DayOfWeek = DayOfWeekType.Thursday;
            this.Schedule.AddNewDefaultSchedule("FridaySchedule").DayOfWeek = DayOfWeekType.Friday;
            this.Schedule.AddNewDefaultSchedule("SaturdaySchedule").DayOfWeek = DayOfWeekType.Saturday;
        }

        /// <summary>
        /// Makes seven gray routines, all with the same localized name, and links each one to a
        /// default schedule. The loop casts dayIndex + 1, so 1 through 7, to DayOfWeekType. It
        /// relies on those values matching the days created in AddDefaultSchedules.
        /// </summary>
        void AddWeeklyReusableRoutines()
        {
            DefaultSchedule defaultSchedule;
            for (int dayIndex = 0; dayIndex < NumberOfDaysInAWeek; dayIndex++)
            {
                ReusableRoutine reusableRoutine = AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrWeeklyRoutine));
                // With dayIndex 0 this asks for (DayOfWeekType)1, and with dayIndex 6 it asks for
                // (DayOfWeekType)7.
                defaultSchedule = GetDefaultScheduleForDayOfWeek((DayOfWeekType)(dayIndex + 1));
                reusableRoutine.AssignDefaultSchedule(defaultSchedule);
                reusableRoutine.Color = TimeClockGridColor.Gray;
            }
        }

        /// <summary>
        /// Adds five routines that get no default schedule, so GetExceptionReusableRoutines reports
        /// them as exception routines.
        /// </summary>
        void AddSpecialReusableRoutines()
        {
            AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrSpecialRoutine1));
            AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrSpecialRoutine2));
            AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrSpecialRoutine3));
            AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrSpecialRoutine4));
            AddNewReusableRoutine(DomainObjectBase.stringManager.GetString(I18NStringKey.StrSpecialRoutine5));
        }

        #region public/internal properties
        /// <summary>
        /// Read from the Domain on every access rather than stored per clock. WriteProperties
        /// stores its Id.
        /// </summary>
        public TimeClockMode DefaultTimeClockMode
        {
            get
            {
                return Domain.GetDefaultTimeClockMode();
            }
        }

        public TimeClockType TimeClockType
        {
            get { return this.timeClockType; }
            set
            {
                if (timeClockType != value)
                {
                    // Goes through SetProperty rather than the field, so the type change runs its
                    // side effects in SetPropertyInternal: events are deleted and vacation events
                    // rebuilt.
                    SetProperty("TimeClockType", value);
                }
            }
        }

        public TimeclockEnableStateEnum DefaultInitialState
        {
            get { return defaultInitialState; }
            set
            {
                if (defaultInitialState != value)
                {
                    // In VacationMode the requested value is ignored and Disabled is stored
                    // instead. For example, asking for AstroOnOrOff on a vacation-mode clock still
                    // leaves Disabled.
                    if (TimeClockType == TimeClockType.VacationMode)
                        SetProperty("DefaultInitialState", TimeclockEnableStateEnum.Disabled);
                    else
                        SetProperty("DefaultInitialState", value);
                }
            }
        }

        internal Guid Guid
        {
            get { return guid; }
        }

        public uint DayStartTime
        {
            get { return this.dayStartTime; }
            // Only code in the same assembly can change this. The property-change event is raised
            // only when the value actually differs.
            internal set
            {
                if (this.dayStartTime != value)
                {
                    this.dayStartTime = value;
                    RaisePropertyChangeAndMarkDirty("DayStartTime");
                }
            }
        }

        ReusableRoutineList ChildReusableRoutines
        {
            get
            {
                if (childReusableRoutines == null)
                {
                    // The second argument names the list. The first read also runs Fetch, so later
                    // reads reuse the loaded list without another database query.
                    childReusableRoutines = new ReusableRoutineList(this, "ChildReusableRoutines");
                    childReusableRoutines.Fetch();
                }

                return childReusableRoutines;
            }
        }

        ScheduleSingleChild ScheduleSingleChild
        {
            get
            {
                if (scheduleSingleChild == null)
                {
                    // Unlike the other child holders, this single child is named with a localized
                    // string, the schedule label.
                    scheduleSingleChild = new ScheduleSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.StrSchedule));
                    scheduleSingleChild.Fetch();
                }

                return scheduleSingleChild;
            }
        }

        public Schedule Schedule
        {
            // Reading Schedule forces ScheduleSingleChild to load the schedule if it has not been
            // loaded yet.
            get { return this.ScheduleSingleChild.Value; }
            set
            {
                if (this.ScheduleSingleChild.Value != value)
                {
                    // Replaces the held schedule and marks the clock dirty only when the new
                    // schedule is a different object.
                    this.ScheduleSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("Schedule");
                }
            }
        }

        SeasonList ChildSeasons
        {
            get
            {
                if (childSeasons == null)
                {
                    childSeasons = new SeasonList(this, "ChildSeasons");
                    childSeasons.Fetch();
                }

                return childSeasons;
            }
        }

        public bool UseAdvancedDefaultSchedule
        {
            get
            {
                return this.useAdvancedDefaultSchedule;
            }
            // The field is updated first, then seasonal default schedules are created or removed,
            // and only then is the change raised. Listeners therefore see the schedules already in
            // their new state.
            internal set
            {
                if (this.useAdvancedDefaultSchedule != value)
                {
                    this.useAdvancedDefaultSchedule = value;
                    if (value)
                    {
                        CreateDefaultSchedulesForAllSeasons();
                    }
                    else
                    {
                        RemoveDefaultSchedulesForSeasons();
                    }
                    RaisePropertyChangeAndMarkDirty("UseAdvancedDefaultSchedule");
                }
            }
        }

        TimeClockEventList ChildTimeClockEvents
        {
            get
            {
                if (childTimeClockEvents == null)
                {
                    childTimeClockEvents = new TimeClockEventList(this, "ChildTimeClockEvents");
                    childTimeClockEvents.Fetch();
                }

                return childTimeClockEvents;
            }
        }

        TimeclockAssignableObjectAssociationList ChildTimeclockAssignableObjectAssociations
        {
            get
            {
                if (childTimeclockAssignableObjectAssociations == null)
                {
                    childTimeclockAssignableObjectAssociations = new TimeclockAssignableObjectAssociationList(this, "ChildTimeclockAssignableObjectAssociations");
                    childTimeclockAssignableObjectAssociations.Fetch();
                }

                return childTimeclockAssignableObjectAssociations;
            }
        }

        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableChildTimeclockAssignableObjectAssociations
        {
            get
            {
                // Returns the observable view of the association list, loading the list first if
                // needed.
                return this.ChildTimeclockAssignableObjectAssociations.GetObservableContents();
            }
        }

        public bool CatchUpOnPowerUp
        {
            get { return catchUpOnPowerUp; }
            set
            {
                if (catchUpOnPowerUp != value)
                {
                    catchUpOnPowerUp = value;
                    RaisePropertyChangeAndMarkDirty("CatchUpOnPowerUp");
                }
            }
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // The runtime wrapper is built on first use. LoadAllObjectsFromDB reads this
                // property only to force that creation.
                if (runtimeTimeClock == null) runtimeTimeClock = new TimeClockRuntimeDomainObject(this);
                return runtimeTimeClock;
            }
        }
        public bool IsSystemTimeclock
        {
            get
            {
                return this.isSystemTimeclock;
            }
        }

        #endregion

        #region public/internal methods

        #region static methods

        /// <summary>
        /// Returns null for a clock queued for deletion. Otherwise it returns the cached instance
        /// if one exists. If not, it builds a new clock and fills it by querying the database by id
        /// when reader is null, or from the reader's current row. InitializeFromDatabase adds the
        /// new clock to the cache, so a second fetch of the same id returns the same object.
        /// </summary>
        static TimeClock FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.TimeClock, id))
            {
                return null;
            }

            TimeClock newTimeClock = Cache.GetCache().Get(ObjectType.TimeClock, id) as TimeClock;
            if (newTimeClock == null)
            {
                newTimeClock = new TimeClock();
                if (reader == null)
                {
                    newTimeClock.DBFetch(id);
                }
                else
                {
                    newTimeClock.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(newTimeClock);
        }

        /// <summary>
        /// Creates an in-memory clock only. It is not added to any parent list here; callers such
        /// as the domain are expected to do that.
        /// </summary>
        internal static TimeClock Create(string name, ProjectDomainObjectBase belridorParent)
        {
            TimeClock newTimeClock = new TimeClock(name, belridorParent);

            return newTimeClock;
        }

        /// <summary>
        /// Lets the domain create system time clocks, which start with CatchUpOnPowerUp false.
        /// </summary>
        internal static TimeClock Create(string name, bool isSystemTimeclock, Domain domain)
        {
            TimeClock newTimeClock = new TimeClock(name, isSystemTimeclock, domain);

            return newTimeClock;
        }


        /// <summary>
        /// Takes the id from the reader's current row, so the reader must already be positioned on
        /// a row by Read.
        /// </summary>
        internal static TimeClock CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetTimeClockIdFromReader(reader), reader);
        }

        public static TimeClock Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion static methods

        #region TimeClock Export and Import methods
        /// <summary>
        /// Returns the clock with this id only if it appears as a key in the given dictionary, and
        /// null otherwise.
        /// </summary>
        public static TimeClock Fetch(uint id, Dictionary<TimeClock, UserTimeClockAssociation> userTimeClockAssociationDictionary)
        {
            if (userTimeClockAssociationDictionary.ContainsKey(Fetch(id)))
            {
                return Fetch(id);
            }
            return null;
        }
        public static uint GetTimeClockIdFromReader(IBelridorDataReader reader)
        {
            // The TimeClockID column is read as a nullable value and its Value is taken directly,
            // so a null id throws instead of returning a default.
            return reader.GetUInt32("TimeClockID").Value;
        }
        #endregion

        /// <summary>
        /// Runs the sel_TimeClock procedure for one id. If no row comes back, the object is left as
        /// built by the parameterless constructor.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClock"))
            {
                provider.Add("@InpTimeClockID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void OnNeedsTransferChanged()
        {
            base.OnNeedsTransferChanged();

            // The base handling runs first, then a NeedsTransfer change notification is raised so
            // bound views refresh.
            OnPropertyChanged("NeedsTransfer");
        }
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }
        
        /// <summary>
        /// Copies one database row into the fields while events are suppressed, so loading raises
        /// no change notifications. MarkOld then flags the object as already stored. Adding it to
        /// the cache last lets FetchInternal find it on later calls.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            this.id = GetTimeClockIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32(Param.WhereUsedId);
            // Both the where-used id and the name are read with not-null getters, so the row must
            // carry both.
            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString(Param.Name);
            timeClockType = (TimeClockType)reader.GetNotNullUInt16("TimeClockType");
            this.databaseRevision = reader.GetNotNullUInt16(DomainObjectConstants.DatabaseRevisionColumn);
            this.sortOrder = reader.GetNotNullInt32(Param.SortOrder);
            // When the column is null, dayStartTime keeps its earlier value, which is 0 for a
            // freshly built clock.
            if (reader.GetUInt32("DayStartTime").HasValue)
                this.dayStartTime = reader.GetNotNullUInt32("DayStartTime");
            catchUpOnPowerUp = reader.GetBool("CatchUpOnPowerUp");
            this.needsTransfer = reader.GetBool(Param.NeedsTransfer);
            // The parent is set as a lazy reference from its type and id. SetParent accepts only
            // Domain or ProcessorSystem parents.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            this.isSystemTimeclock = reader.GetBool("IsSystemTimeclock");
            this.guid = reader.GetGuid(Param.Guid);
            this.useAdvancedDefaultSchedule = reader.GetBool("UseAdvancedDefaultSchedule");
            this.defaultInitialState = (TimeclockEnableStateEnum)reader.GetByte("DefaultInitialState");
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Reads the verification-settings associations first, which loads them if they are not
        /// loaded yet. It then clears routines, the schedule, seasons, events and assignable-object
        /// associations in that order.
        /// </summary>
        protected override void DeleteDescendants()
        {
            GetAssignedTimeClockVerificationSettingsAssociations();

            ChildReusableRoutines.DeleteAll();
            ScheduleSingleChild.Clear();
            ChildSeasons.DeleteAll();
            ChildTimeClockEvents.DeleteAll();
            ChildTimeclockAssignableObjectAssociations.DeleteAll();
        }

        /// <summary>
        /// Only TimeClockVerificationSettings can be assigned. Any other object type throws an
        /// assignment-type mismatch.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.TimeClockVerificationSettings)
            {
                AssociatedTimeClockVerificationSettings.AddItem((TimeClockVerificationSettings)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorAssignmentParameterTypeDoNotMatch, new object[] { typeof(TimeClock).ToString() });
            }
        }

        /// <summary>
        /// Removes the settings from the association list. Any other object type throws an
        /// assignment-type mismatch, the same as in AssignItemInternal.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.TimeClockVerificationSettings)
            {
                AssociatedTimeClockVerificationSettings.RemoveItem((TimeClockVerificationSettings)itemToUnassign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorAssignmentParameterTypeDoNotMatch, new object[] { typeof(TimeClock).ToString() });
            }
        }

        /// <summary>
        /// Adds already-stored settings to the list while it is being loaded, through LoadItem
        /// rather than AddItem. FetchAssociatedTimeClockVerificationSettings calls it for each row.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase itemToLoad)
        {
            if (itemToLoad.ObjectType == ObjectType.TimeClockVerificationSettings)
            {
                AssociatedTimeClockVerificationSettings.LoadItem((TimeClockVerificationSettings)itemToLoad);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorAssignmentParameterTypeDoNotMatch, new object[] { typeof(TimeClock).ToString() });
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked against the proposed value before any field changes. A
            // rule that fails stops the change before the switch runs.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "DayStartTime":
                    oldValue = DayStartTime;
                    // Convert.ToUInt32 accepts any convertible number, so an int or ushort from a
                    // command is also accepted.
                    DayStartTime = Convert.ToUInt32(propertyValue);
                    break;
                case "Schedule":
                    oldValue = Schedule;
                    Schedule = (Schedule)propertyValue;
                    break;
                case "UseAdvancedDefaultSchedule":
                    oldValue = UseAdvancedDefaultSchedule;
                    UseAdvancedDefaultSchedule = (bool)propertyValue;
                    break;
                case "CatchUpOnPowerUp":
                    oldValue = CatchUpOnPowerUp;
                    CatchUpOnPowerUp = (bool)propertyValue;
                    break;
                // If the type is unchanged, the method returns the old value and nothing else
                // happens. Otherwise every event is deleted before the new type is stored. For
                // VacationMode the prebuilt events and variable are then created and the initial
                // state is forced to Disabled. Finally the default event base name is reset and
                // the change is raised.
                case "TimeClockType":
                    oldValue = TimeClockType;
                    TimeClockType tcType = (TimeClockType)propertyValue;
                    if (TimeClockType == tcType) break;
                    ChildTimeClockEvents.DeleteAll();
                    this.timeClockType = tcType;
                    if (timeClockType == TimeClockType.VacationMode)
                    {
                        CreateTimeclockEventsForVacationMode();
                        defaultInitialState = TimeclockEnableStateEnum.Disabled;
                    }
                    ChildTimeClockEvents.SetDefaultItemBaseName();
                    RaisePropertyChangeAndMarkDirty("TimeClockType");
                    break;
                case "DefaultInitialState":
                    oldValue = DefaultInitialState;
                    this.defaultInitialState = (TimeclockEnableStateEnum)propertyValue;
                    RaisePropertyChangeAndMarkDirty("DefaultInitialState");
                    break;
                default:
                    // Properties this class does not handle, such as Name, fall through to the
                    // base class, which returns the previous value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Clears the integration id inside a BeginEdit/EndEdit pair on the integration id manager.
        /// It then builds the vacation-mode setup: a dummy event at index 0, and a VacationMode
        /// variable on the parent domain's first processor system. The parent must be a Domain with
        /// at least one processor system, and the new variable must have at least two states.
        /// </summary>
        void CreateTimeclockEventsForVacationMode()
        {
            IntegrationIdManager.GetManager().BeginEdit();
            HasIntegrationId = false;
            IntegrationIdManager.GetManager().EndEdit();
            AddNewTimeClockEvent(0, 0, 0, "PreBuiltVacationModeDummyTimeClockEvent001");
            Variable vacationModeVariable = ((Domain)BelridorParent).GetChildProcessorSystems()[0].AddNewVariable("PreBuiltVacationModeVariable");
            vacationModeVariable.Type = VariableType.VacationMode;
            // State index 1 becomes the default. The end event also sets the variable to state
            // index 1, so after the end event the variable is back at its default.
            vacationModeVariable.DefaultVariableState = vacationModeVariable.GetChildVariableStates()[1];
            // The first argument is the list index, so the start event sits at index 1 and fires
            // at VacationModeDefaultStartTime with offset 0. The end event is placed at index 2
            // with time 0.
            TimeClockEvent vacationModeTimeClockStartEvent = AddNewTimeClockEvent(1, 0, VacationModeDefaultStartTime, "PreBuiltVacationModeTimeClockEvent001");
            TimeClockEvent vacationModeTimeClockEndEvent = AddNewTimeClockEvent(2, 0, 0, "PreBuiltVacationModeTimeClockEvent002");

            // The start event sets the variable to state index 0, and the end event sets it to
            // state index 1.
            CreateSingleActionProgrammingModel(vacationModeTimeClockStartEvent, vacationModeVariable, (int)vacationModeVariable.GetChildVariableStates()[0].Id);
            CreateSingleActionProgrammingModel(vacationModeTimeClockEndEvent, vacationModeVariable, (int)vacationModeVariable.GetChildVariableStates()[1].Id);


            // Both events repeat every day. This is set last, after their programming models are
            // in place.
            vacationModeTimeClockStartEvent.WeekDays = WeekDays.All;
            vacationModeTimeClockEndEvent.WeekDays = WeekDays.All;
        }

        /// <summary>
        /// Adds a new event named like the vacation dummy event at index 0, then creates a
        /// programming model of the requested type on that event and returns the model.
        /// </summary>
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            return AddNewTimeClockEvent(0, 0, 0, "PreBuiltVacationModeDummyTimeClockEvent001").CreateProgrammingModel(objectType);
        }

        /// <summary>
        /// Creates a single-action model on the event and adds one preset assignment that sets the
        /// variable to the given state id. The model is attached to the event only after the
        /// assignment is added.
        /// </summary>
        void CreateSingleActionProgrammingModel(TimeClockEvent vacationModeTimeClockStartEvent, Variable vacationModeVariable, int variableStateId)
        {
            SingleActionProgrammingModel vmProgModel = (SingleActionProgrammingModel)vacationModeTimeClockStartEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
            vmProgModel.Preset.AddNewPresetAssignment(vacationModeVariable, AssignmentCommandType.SetVariableState).UpdateParameter(AssignmentCommandParameterType.VariableState, variableStateId);
            vacationModeTimeClockStartEvent.ProgrammingModel = vmProgModel;
        }

        /// <summary>
        /// Links the event to the reusable routine of each of the seven weekday default schedules.
        /// Each of those schedules must exist and have an associated routine.
        /// </summary>
        internal void SetRoutineEventAssociationForTimeClockEvent(TimeClockEvent timeClockEvent)
        {
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Sunday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Monday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Tuesday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Wednesday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Thursday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Friday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
            GetDefaultScheduleForDayOfWeek(DayOfWeekType.Saturday).AssociatedReusableRoutine.AddNewRoutineEventAssociation(timeClockEvent);
        }

        /// <summary>
        /// The master processor comes from the first event that has one. If no event has one, the
        /// parent's master processor is used. The clock is mapped to the parent's transfer
        /// processors only when the parent has that list and a master id was found; otherwise only
        /// the clock's id is registered with ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {

            uint? masterProcessorId = null;
            foreach (TimeClockEvent tcEvent in GetChildTimeClockEvents())
            {
                // The loop stops at the first event with a master processor, so the order of
                // events decides which one is used.
                if (null != tcEvent.MasterProcessorId && tcEvent.MasterProcessorId != null)
                {
                    masterProcessorId = tcEvent.MasterProcessorId.Value;
                    break;
                }
            }
            if (!masterProcessorId.HasValue)
            {
                masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
            }

            if (((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds != null && masterProcessorId.HasValue)
            {
                ObjectToProcessorMap.Add(this, ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Keeps the default schedules of the season for month 1 but unassigns them from that
        /// season. Every other default schedule is collected during the loop and deleted only
        /// afterwards, so the schedule collection is not changed while it is being enumerated.
        /// </summary>
        void RemoveDefaultSchedulesForSeasons()
        {
            Season winterSeason = GetSeasonOfMonth(1);
            List<DefaultSchedule> indefaultSchedules = new List<DefaultSchedule>();
            foreach (DefaultSchedule defSchedule in this.Schedule.GetChildDefaultSchedules())
            {
                // Comparison is by season id, so any schedule whose season differs from the
                // month-1 season is marked for deletion.
                if (defSchedule.AssociatedSeason.Id != winterSeason.Id)
                {
                    indefaultSchedules.Add(defSchedule);
                }

                else
                {
                    // handle the case when winter season exists
                    defSchedule.AssociatedSeason.UnassignDefaultSchedule(defSchedule);
                }
            }

            foreach (DefaultSchedule defSchedule in indefaultSchedules)
            {
                defSchedule.Delete();

            }
        }
        /// <summary>
        /// The existing default schedules are copied to a list first, so clones added inside the
        /// loop are not enumerated again. The first season returned gets the original schedules.
        /// Every later season gets a new default schedule for each original, with the same
        /// occurrence, day of week and routine. For example, 7 originals and 4 seasons end with 7 +
        /// 21 = 28 default schedules.
        /// </summary>
        void CreateDefaultSchedulesForAllSeasons()
        {
            //First prepare a list of all of the schedules for winter season
            List<DefaultSchedule> winterSeasonDefaultSchedules = new List<DefaultSchedule>(this.Schedule.GetChildDefaultSchedules());
            DefaultSchedule clonedSchedule = null;            
            bool winterScheduleInPlace = false;
            foreach (Season season in ChildSeasons.GetContents())
            {
                if (!winterScheduleInPlace)
                {
                    foreach (DefaultSchedule defSchedule in winterSeasonDefaultSchedules)
                    {
                        season.AssignDefaultSchedule(defSchedule);
                        
                    }
                    winterScheduleInPlace = true;
                }
                else
                {
                    foreach (DefaultSchedule defSchedule in winterSeasonDefaultSchedules)
                    {
                        // A new default schedule is added to the clock's Schedule, and the fields
                        // that identify its slot are copied from the original.
                        clonedSchedule = this.Schedule.AddNewDefaultSchedule();
                        clonedSchedule.Occurrence = defSchedule.Occurrence;
                        clonedSchedule.DayOfWeek = defSchedule.DayOfWeek;
                        // The routine link is copied only when the original has a routine. A clone
                        // of a schedule without one stays unlinked.
                        if(defSchedule.AssociatedReusableRoutine!=null)
                        {                        
                            defSchedule.AssociatedReusableRoutine.AssignDefaultSchedule(clonedSchedule);                       
                        }                        
                        season.AssignDefaultSchedule(clonedSchedule);
                    }
                }
            }
        }

        public ReadOnlyCollection<Season> GetChildSeasons()
        {
            return ChildSeasons.GetContents();
        }

        /// <summary>
        /// Deletes every event linked to an exception routine, meaning a routine with no default
        /// schedule. The associations are copied to a list first because deleting an event can
        /// change the routine's association collection during the loop.
        /// </summary>
        public void DeleteSpecialTimeClockEvents()
        {
            foreach (var reusableRoutine in GetExceptionReusableRoutines())
            {
                var childRoutineEventAssociations = new List<RoutineEventAssociation>();
                childRoutineEventAssociations.AddRange(reusableRoutine.GetChildRoutineEventAssociations());
                foreach (var routineEventAssociation in childRoutineEventAssociations)
                {
                    routineEventAssociation.TimeClockEventAssignedTo.Delete();
                }
            }
        }

        /// <summary>
        /// Events are deleted before exception schedules, so the exception routines' links are used
        /// to find the events while those links still exist.
        /// </summary>
        public void ChangeTimeClockModeFromSpecialToNormal()
        {
            DeleteSpecialTimeClockEvents();
            DeleteExceptionSchedules();
        }

        /// <summary>
        /// The exception schedules are copied to a list before deletion, so the loop does not walk
        /// a collection that Delete changes.
        /// </summary>
        private void DeleteExceptionSchedules()
        {
            List<ExceptionSchedule> exceptionSchedules = new List<ExceptionSchedule>();
            exceptionSchedules.AddRange(this.Schedule.GetExceptionSchedules());
            foreach (ExceptionSchedule exSchedule in exceptionSchedules)
            {
                exSchedule.Delete();
            }
        }

        /// <summary>
        /// True as soon as any exception routine has at least one event association. It returns
        /// false when there are no exception routines at all.
        /// </summary>
        public bool IsSpecialTimeClockEventsExist()
        {
            foreach (var reusableRoutine in GetExceptionReusableRoutines())
            {
                if (reusableRoutine.GetChildRoutineEventAssociations().Count > 0)
                    return true;
            }
            return false;
        }
            
        public bool ContainsPresetAssignment(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            // Delegates the check to each event and stops at the first event that reports a match.
            return ChildTimeClockEvents.FirstOrDefault(timeclockEvent => timeclockEvent.ContainsPresetAssignment(assignableObject, assignmentCommandType)) != null;
        }

        public bool ContainsPresetAssignment(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Looks only at events with a single-action programming model. It matches an
            // assignment only when it has the same assignable object, compared by reference, and
            // the same command group.
            return ChildTimeClockEvents.Where(timeClockEvent => timeClockEvent.ProgrammingModel is SingleActionProgrammingModel).SelectMany(timeClockEvent => ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset.ObservablePresetAssignments).Any(presetAssignment => presetAssignment.AssignableObject == assignableObject && presetAssignment.AssignmentCommandGroup == assignmentCommandGroup);
        }

        /// <summary>
        /// The only child kind created through the generic add path is ReusableRoutine. Any other
        /// type throws, and the three overloads below follow the same rule.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {		
            if (childObjectType == ObjectType.ReusableRoutine)
            {
                return ChildReusableRoutines.AddNew();
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {	
            if (childObjectType == ObjectType.ReusableRoutine)
            {
                return ChildReusableRoutines.AddNew(name);
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {			
            if (childObjectType == ObjectType.ReusableRoutine)
            {
                return ChildReusableRoutines.InsertNew(index);
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {			
            if (childObjectType == ObjectType.ReusableRoutine)
            {
                return ChildReusableRoutines.InsertNew(index, name);
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
        }

        /// <summary>
        /// Used while loading stored children: routines and events go into their lists, and a
        /// Schedule replaces the single schedule child. Any other type throws.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ReusableRoutine:
                    ChildReusableRoutines.LoadItem((ReusableRoutine)child);
                    break;
                case ObjectType.TimeClockEvent:
                    ChildTimeClockEvents.LoadItem((TimeClockEvent)child);
                    break;
                case ObjectType.Schedule:
                    this.ScheduleSingleChild.Set((Schedule)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
            }
        }

        /// <summary>
        /// Appends a moved routine or event to the end of its list. The index overload below
        /// inserts it at a given position instead.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ReusableRoutine:
                    ChildReusableRoutines.Add((ReusableRoutine)child);
                    break;
                case ObjectType.TimeClockEvent:
                    ChildTimeClockEvents.Add((TimeClockEvent)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ReusableRoutine:
                    ChildReusableRoutines.Insert(index, (ReusableRoutine)child);
                    break;
                case ObjectType.TimeClockEvent:
                    ChildTimeClockEvents.Insert(index, (TimeClockEvent)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorUnknownObjectTypeReceived, new object[] { typeof(TimeClock).ToString() });
            }
        }

        /// <summary>
        /// This and the following overloads are the targets that AddNewTimeClockEventCommand calls.
        /// They differ only in whether an index, a name or a default-mode flag is passed to the
        /// event list.
        /// </summary>
        internal DomainObjectBase AddNewTimeClockEventInternal(int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
            return ChildTimeClockEvents.AddNew(offset, timeOfDay, scheduleType);

        }

        internal DomainObjectBase AddNewTimeClockEventInternal(int index, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
            return ChildTimeClockEvents.InsertNew(index, offset, timeOfDay, scheduleType);

        }

        internal DomainObjectBase AddNewTimeClockEventInternal(int offset, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType)
        {
            return ChildTimeClockEvents.AddNew(eventName, offset, timeOfDay, scheduleType);

        }

        internal DomainObjectBase AddNewTimeClockEventInternal(int index, int offset, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType)
        {
            return ChildTimeClockEvents.InsertNew(index, eventName, offset, timeOfDay, scheduleType);

        }

        internal DomainObjectBase AddNewTimeClockEventInternal(int offset, uint timeOfDay, string eventName, bool isDefaultModeAssociated, TimeclockEventScheduleType scheduleType)
        {
            return ChildTimeClockEvents.AddNew(eventName, offset, timeOfDay, isDefaultModeAssociated, scheduleType);

        }

        /// <summary>
        /// Called by AddNewTimeclockAssignableObjectAssociationCommand to create the association in
        /// the child list.
        /// </summary>
        internal DomainObjectBase AddNewTimeClockAssignableObjectAssociationInternal(string name, ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            return ChildTimeclockAssignableObjectAssociations.AddNew(name, assignableObject, assignmentCommandGroup);

        }

        internal DomainObjectBase AddNewTimeClockAssignableObjectAssociationInternal(ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            return ChildTimeclockAssignableObjectAssociations.AddNew(assignableObject, assignmentCommandGroup);

        }

        public BelridorObservableReadOnlyCollection<ReusableRoutine> ObservableChildReusableRoutines
        {
            get
            {
                return ChildReusableRoutines.GetObservableContents();
            }
        }

        public ReadOnlyCollection<ReusableRoutine> GetChildReusableRoutines()
        {
            return ChildReusableRoutines.GetContents();
        }

        /// <summary>
        /// An exception routine is one with no assigned default schedule. The result is a new list
        /// in child order, and it is empty when every routine drives a weekday.
        /// </summary>
        public List<ReusableRoutine> GetExceptionReusableRoutines()
        {
            List<ReusableRoutine> exceptionRoutines = new List<ReusableRoutine>();

            foreach (var reusableRoutine in ChildReusableRoutines.GetContents())
            {
                if (reusableRoutine.GetAssignedDefaultSchedules().Count == 0)
                {
                    exceptionRoutines.Add(reusableRoutine);
                }
            }
            return exceptionRoutines;
        }

        public ReadOnlyCollection<TimeClockEvent> GetChildTimeClockEvents()
        {
            return ChildTimeClockEvents.GetContents();
        }
        public BelridorObservableReadOnlyCollection<TimeClockEvent> ObservableTimeClockEvents
        {
            get
            {
                return ChildTimeClockEvents.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<TimeClockEvent> GetObservableTimeClockEvents()
        {
            return ChildTimeClockEvents.GetObservableContents();
        }

        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetChildTimeclockAssignableObjectAssociations()
        {
            return ChildTimeclockAssignableObjectAssociations.GetContents();
        }

        /// <summary>
        /// Only routines and events have name sequences. Asking for another child type throws with
        /// that type's name.
        /// </summary>
        public string GetNextChildObjectName(ObjectType childObjectType, string baseName, int numberLength)
        {
            string name = string.Empty;
            switch (childObjectType)
            {
                case ObjectType.ReusableRoutine:
                    name = ChildReusableRoutines.GetNextObjectName(baseName, numberLength);
                    break;
                case ObjectType.TimeClockEvent:
                    name = ChildTimeClockEvents.GetNextObjectName(baseName, numberLength);
                    break;
                default:
                    throw new BelridorException(I18NStringKey.StrErrorGetNextObjectNameFailedWithChildObjectType, new object[] { childObjectType.ToString() });
            }
            return name;
        }

        public DefaultSchedule GetDefaultScheduleForDayOfWeek(DayOfWeekType dayOfWeekType)
        {
            // Reads through ScheduleSingleChild, so the schedule loads first if needed. It depends
            // on a default schedule existing for the given day.
            return ScheduleSingleChild.Value.GetDefaultScheduleForDayOfWeek(dayOfWeekType);
        }
        /// <summary>
        /// Executes the add command, then returns the last routine of the TimeClock that the
        /// command returns, which is where AddNew appends.
        /// </summary>
        public ReusableRoutine AddNewReusableRoutine()
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.ReusableRoutine);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildReusableRoutines[clone.ChildReusableRoutines.Count - 1];
        }

        public ReusableRoutine AddNewReusableRoutine(string name)
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.ReusableRoutine, name);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildReusableRoutines[clone.ChildReusableRoutines.Count - 1];
        }

        /// <summary>
        /// Moves the routine to the end of this clock's routine list through MoveChildCommand, so
        /// the registered duplicate-name rule is checked.
        /// </summary>
        public void MoveReusableRoutine(ReusableRoutine child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child);
            command.Execute();
        }

        public void MoveReusableRoutine(int index, ReusableRoutine child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        /// <summary>
        /// Only a clock whose parent is the Domain can be cloned. The copy gets a fresh unique name
        /// and the same CatchUpOnPowerUp value. Registering the original-to-copy pair in the
        /// clipboard cache before the events are pasted lets later association cloning map
        /// references to the copy. Any other parent throws NotImplementedException.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            TimeClock clone = null;

            if (parent.ObjectType == ObjectType.Domain)
            {
                Domain domain = (Domain)parent;

                // Create a new TimeClock on the DomainRoot.
                clone = domain.AddNewTimeClock();
                
                // Set properties of new TimeClock to be those of the "this" TimeClock, the object being cloned.
                clone.Name = domain.GetNextAvailableNameInList(ObjectType.TimeClock, Name);
                clone.CatchUpOnPowerUp = CatchUpOnPowerUp;

                // Build master reference map for the paste operation.
                ((IDictionary<object, object>)ClipboardContext.Instance.Cache).Add(this, clone);

                // Copy the TimeClockEvents of the original TimeClock to the clone.
                ChildTimeClockEvents.PasteAllIn(clone);
            }
            else
            {
                throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            return clone;
        }

        /// <summary>
        /// Clones routine associations, then the associations of each event's programming model,
        /// skipping events that have none.
        /// </summary>
        internal override void CloneAssociations()
        {
            ChildReusableRoutines.CloneAssociations();
            foreach (TimeClockEvent tce in ChildTimeClockEvents)
            {
                if (tce.ProgrammingModel != null) tce.ProgrammingModel.CloneAssociations();
            }
        }

        /// <summary>
        /// Two clocks count as clones when their event lists match. No other property is compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            TimeClock clone = (TimeClock)target;

            if (!ChildTimeClockEvents.IsCloneOf(clone.ChildTimeClockEvents))
                return false;

            return true;
        }

        /// <summary>
        /// Only event names are generated from the list. For any other type the base name comes
        /// back unchanged.
        /// </summary>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            if (objectType == ObjectType.TimeClockEvent)
                return ChildTimeClockEvents.GenerateNextObjectNameInList(baseName);
            else
                return baseName;
        }
        /// <summary>
        /// The Id and NeedsTransfer are written for every object. For a deleted object nothing else
        /// is written. Otherwise the full row is written, including the parent, revisions, the
        /// domain's default time-clock mode id and the GUID.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(Param.Id, Id);
            if (!IsDeleted)
            {
                writer.Write(Param.WhereUsedId, GetWhereUsedId());
                writer.Write(Param.ObjectType, (ushort)ObjectType);
                writer.Write(Param.ParentId, BelridorParent.Id);
                writer.Write(Param.ParentType, (ushort)BelridorParent.ObjectType);
                writer.Write(DomainObjectConstants.DesignRevisionColumn, (ushort)DesignRevision);
                writer.Write(DomainObjectConstants.DatabaseRevisionColumn, DatabaseRevision);
                writer.Write(Param.SortOrder, SortOrder);
                writer.Write(Param.IntegrationId, IntegrationId);
                writer.Write(Param.Name, Name);
                writer.Write("DayStartTime", (ushort)DayStartTime);
                writer.Write("CatchUpOnPowerUp", CatchUpOnPowerUp);
                writer.Write("UseAdvancedDefaultSchedule", UseAdvancedDefaultSchedule);
                writer.Write(Param.BACNetId, BACNetId);
                writer.Write("DefaultTimeClockModeId", DefaultTimeClockMode.Id);
                writer.Write("IsSystemTimeclock", IsSystemTimeclock);
                writer.Write("TimeClockType", (ushort)TimeClockType);
                writer.Write("DefaultInitialState", (byte)DefaultInitialState);
                writer.Write(Param.Guid, Guid);
            }
            writer.Write(Param.NeedsTransfer, NeedsTransfer);
        }

        /// <summary>
        /// Fills map, indexed by the system's zero-based address, with that system's master
        /// processor. An entry is set only while it still holds byte.MaxValue, so the first preset
        /// that names a system wins. Conditional models are walked state by state through
        /// recursion, and other model types add nothing.
        /// </summary>
        void PrepareMasterProcessorIdByProgrammingModel(ProgrammingModel programmingModel, byte[] map)
        {
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    Preset preset = ((SingleActionProgrammingModel)programmingModel).Preset;
                    if (preset != null)
                    {
                        foreach (KeyValuePair<uint, uint> keyValuePair in preset.GetMasterProcessorPerSystemForAllPresetAssignments())
                        {
                            if (map[keyValuePair.Key] == byte.MaxValue)
                                map[keyValuePair.Key] = Convert.ToByte(keyValuePair.Value);
                        }
                    }
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    foreach (ConditionalState cs in (programmingModel as SimpleConditionalProgrammingModel).GetChildConditionalStates())
                    {
                        PrepareMasterProcessorIdByProgrammingModel(cs.ProgrammingModel, map);
                    }
                    break;
                default:
                    break;
            }
        }

        byte[] PrepareMasterProcessorIdPerSystem()
        {          
            // Every slot starts at byte.MaxValue, meaning no processor has been chosen for that
            // system address yet.
            byte[] map = new byte[1000];
            for (int i = 0; i < map.Length; i++) map[i] = byte.MaxValue;
            ProjectDomainObjectBase BelridorParent = (this.BelridorParent) as ProjectDomainObjectBase;            
            // With no events, only the parent's master processor, if it has a system, fills a
            // slot. For example, a master processor at address 1 in the system at address 3 sets
            // map[3] = 1.
            if (this.ChildTimeClockEvents.Count == 0)
            {
                //If area is assigned some processors available, set the first one as the routed processor in the system. 
                //Else leave the value of 255 as a flag for filling it later with the first processor of the system. 
                if (BelridorParent.MasterProcessorId.HasValue)
                {
                    Processor masterProcessor = Processor.FetchProcessor(BelridorParent.MasterProcessorId.Value);                    
                    if (masterProcessor != null && masterProcessor.ProcessorSystemAssignedTo != null)
                    {
                        ProcessorSystem system = masterProcessor.ProcessorSystemAssignedTo;
                        map[system.AddressOfSystemInDomainZeroBased] = Convert.ToByte(masterProcessor.AddressOfProcessorInSystemZeroBased);
                    }
                }
            }
            else
            { 
                foreach (TimeClockEvent tcEvent in GetChildTimeClockEvents())
                {
                    ProgrammingModel pm = tcEvent.ProgrammingModel;
                    if (pm != null)
                    {
                        PrepareMasterProcessorIdByProgrammingModel(pm, map);
                    }
                }
            }
           
            //go through all systems
            //to fill in the value as 1:st Processor in the system if still marked as 255.
            foreach (ProcessorSystem system in Domain.GetChildProcessorSystems())
            {
                if (map[system.AddressOfSystemInDomainZeroBased] == byte.MaxValue && system.GetAssignedProcessors().Count>0)
                    map[system.AddressOfSystemInDomainZeroBased] = Convert.ToByte(system.GetAssignedProcessors()[0].AddressOfProcessorInSystemZeroBased);
            }            
            return map;
        }

        #region static methods
        /// <summary>
        /// Reads every row of every result set, creating or reusing each clock through the cache.
        /// The outer loop ends only when NextResult reports no further set.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // Fail via exception.  This method does not support a DB-connectionless env. such as
                // Process shutdown.  Checking for connection == null won't work because ilutronDataReader could
                // have a null connection.
                throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorBadDBConnection, new object[] { "reader" });
            }

            while (true)
            {
                while (reader.Read())
                {
                    TimeClock timeClockObject = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (timeClockObject != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The value is discarded; reading the property is what builds the runtime
                        // object when the cache asks for runtime objects.
                        var runtimeObject = timeClockObject.RuntimeDomainObject;
                    }
                }

                if (reader.NextResult() == false)
                {
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// For a Default-type clock with a DateRange schedule, the command is rebuilt with a
        /// generated name that uses a three-digit counter. The new event, taken from the end of the
        /// list, always has DoesOverrideWeeklyEvent turned off before it is returned.
        /// </summary>
        public TimeClockEvent AddTimeClockEvent(int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            ICommand command = new AddNewTimeClockEventCommand(this, offset, timeOfDay, scheduleType);
            
            if (TimeClockType == TimeClockType.Default && scheduleType == TimeclockEventScheduleType.ByDate)
            {
                string newTimeCLockEventName = this.ChildTimeClockEvents.GetNextObjectName(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StrNewTimeclockeventName), 3);
                command = new AddNewTimeClockEventCommand(this, offset, timeOfDay, newTimeCLockEventName, scheduleType);
            }

            TimeClock clone = (TimeClock)command.Execute();
            TimeClockEvent newEvent = clone.ChildTimeClockEvents[clone.ChildTimeClockEvents.Count - 1];

            newEvent.TimeClockEventScheduleContainer.DoesOverrideWeeklyEvent = false;

            return newEvent;
        }

        public TimeClockEvent AddNewTimeClockEvent(int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            AddNewTimeClockEventCommand command = new AddNewTimeClockEventCommand(this, offset, timeOfDay, scheduleType);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeClockEvents[clone.ChildTimeClockEvents.Count - 1];
        }

        public TimeClockEvent AddNewTimeClockEvent(int offset, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            AddNewTimeClockEventCommand command = new AddNewTimeClockEventCommand(this, offset, timeOfDay, eventName, scheduleType);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeClockEvents[clone.ChildTimeClockEvents.Count - 1];
        }
        /// <summary>
        /// This overload returns the event at the requested index rather than the last one, because
        /// the command inserts it at that index.
        /// </summary>
        public TimeClockEvent AddNewTimeClockEvent(int index, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            AddNewTimeClockEventCommand command = new AddNewTimeClockEventCommand(this, index, offset, timeOfDay, scheduleType);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeClockEvents[index];
        }
        public TimeClockEvent AddNewTimeClockEvent(int index, int offset, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            AddNewTimeClockEventCommand command = new AddNewTimeClockEventCommand(this, index, offset, timeOfDay, eventName, scheduleType);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeClockEvents[index];
        }

        public TimeClockEvent AddNewTimeClockEvent(int offset, uint timeOfDay, string eventName, bool isDefaultModeAssociated, TimeclockEventScheduleType scheduleType = TimeclockEventScheduleType.ByDay)
        {
            AddNewTimeClockEventCommand command = new AddNewTimeClockEventCommand(this, offset, timeOfDay, eventName, isDefaultModeAssociated, scheduleType);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeClockEvents[clone.ChildTimeClockEvents.Count - 1];
        }

        /// <summary>
        /// Creates the event through the command first, then links it to the given routine.
        /// </summary>
        public TimeClockEvent AddNewTimeClockEventAssociatedWithRoutine(ReusableRoutine routine, int offset, uint timeOfDay)
        {
            var timeClockEvent = AddNewTimeClockEvent(offset, timeOfDay);
            routine.AddNewRoutineEventAssociation(timeClockEvent);
             return timeClockEvent;
        }

        public void MoveTimeClockEvent(TimeClockEvent child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child);
            command.Execute();
        }

        public void MoveTimeClockEvent(int index, TimeClockEvent child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        public TimeclockAssignableObjectAssociation AddNewTimeclockAssignableObjectAssociation(ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            AddNewTimeclockAssignableObjectAssociationCommand command = new AddNewTimeclockAssignableObjectAssociationCommand(this, assignableObject, assignmentCommandGroup);
            TimeClock clone = (TimeClock)command.Execute();
            return clone.ChildTimeclockAssignableObjectAssociations[clone.ChildTimeclockAssignableObjectAssociations.Count - 1];
        }
        /// <summary>
        /// Delegates to the season list. RemoveDefaultSchedulesForSeasons uses month 1 to find the
        /// season whose schedules survive.
        /// </summary>
        public Season GetSeasonOfMonth(int month)
        {
            return ChildSeasons.GetSeasonOfMonth(month);
        }

        /// <summary>
        /// Counts how many routines use each color. It then walks the colors in enum order: the
        /// first color that no routine uses is returned at once. If every color is used, the first
        /// color with the lowest count wins, because only a strictly smaller count replaces the
        /// choice. For example, with the order A, B, C and counts A=2, B=1, C=1, it returns B. With
        /// counts A=2, B=1 and C unused, it returns C.
        /// </summary>
        internal TimeClockGridColor GetNextColorForReusableRoutine()
        {
            SortedList<TimeClockGridColor, int> colorTable = new SortedList<TimeClockGridColor, int>();
            foreach (ReusableRoutine reusableRoutine in ChildReusableRoutines)
            {
                if (!colorTable.ContainsKey(reusableRoutine.Color))
                {
                    colorTable.Add(reusableRoutine.Color, 1);
                }
                else
                {
                    colorTable[reusableRoutine.Color]++;
                }
            }

            TimeClockGridColor nextColor = TimeClockGridColor.Blue;
            int count = int.MaxValue;
            foreach (TimeClockGridColor color in Enum.GetValues(typeof(TimeClockGridColor)))
            {
                if (colorTable.ContainsKey(color))
                {
                    if (colorTable[color] < count)
                    {
                        nextColor = color;
                        count = colorTable[color];
                    }
                }
                else
                {
                    nextColor = color;
                    break;
                }
            }

            return nextColor;
        }

        #endregion

        #region Specific to Conditional Programming Model Associations
        public override ControlType ControlType
        {
            get { return ControlType.TimeClockState ; }
        }

        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            AssignmentCommandGroup assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(ControlType);
            // Vacation-mode clocks hide the toggle, cycle and increment values from the list of
            // choices. Other types get the full list for the default command group of the
            // TimeClockState control type.
            if (TimeClockType.Equals(TimeClockType.VacationMode))
            {
                return new ReadOnlyCollection<ParameterValueDisplayObject>(GetListOfDisplayParameterValues(assignmentCommandGroup).Where(p =>
                p.DisplayValue != (uint)LevelValuesForTimeClockStateControlType.ToggleForTimeClock &&
                p.DisplayValue != (uint)LevelValuesForTimeClockStateControlType.Cycle &&
                p.DisplayValue != (uint)LevelValuesForTimeClockStateControlType.Increment).ToList());
            }
            else
            {
                return GetListOfDisplayParameterValues(assignmentCommandGroup);
            }
        }
        #endregion

        #region TimeClockVerificationSettings

        AssociationList<TimeClockVerificationSettings, TimeClock> AssociatedTimeClockVerificationSettings
        {
            get
            {
                if (associatedTimeClockVerificationSettings == null)
                    FetchAssociatedTimeClockVerificationSettings();
                return associatedTimeClockVerificationSettings;
            }
        }

        /// <summary>
        /// Saves the dirty flag and the event-suppression state and restores both at the end, so
        /// loading the list does not mark the clock dirty. The field is assigned before any item is
        /// loaded because LoadItemInternal reads it through the property; assigning it afterwards
        /// would start the fetch again. A new clock skips the query because it has no stored rows
        /// yet.
        /// </summary>
        private void FetchAssociatedTimeClockVerificationSettings()
        {
            bool dirty = false;
            var oldValue = SuppressEvent;
            SuppressEvent = true;
            dirty = IsDirty;
            associatedTimeClockVerificationSettings = new AssociationList<TimeClockVerificationSettings, TimeClock>(this, "AssociatedTimeClockVerificationSettings");

            if(!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClockVSForTimeClock"))
                {
                    provider.Add("@InpTimeClockID", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        TimeClockVerificationSettings tcvs = TimeClockVerificationSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each settings object keeps its earlier clean state after being loaded,
                        // and is marked as already stored.
                        bool itemDirty = tcvs.IsDirty;
                        LoadItemInternal(tcvs);
                        if (!itemDirty) { tcvs.MarkClean(); }
                        tcvs.MarkOld();
                    }
                }
            }

            if (!dirty) { MarkClean(); }
            SuppressEvent = oldValue;
        }

        /// <summary> 
        /// Gets a collection of TimeClockVerificationSettings associated with a TimeClock
        /// </summary>
        public ReadOnlyCollection<TimeClockVerificationSettings> GetAssignedTimeClockVerificationSettingsAssociations()
        {
            return this.AssociatedTimeClockVerificationSettings.GetContents();
        }

        /// <summary> 
        /// Gets a observable collection of TimeClockVerificationSettings associated with a TimeClock
        /// </summary>
        public BelridorObservableReadOnlyCollection<TimeClockVerificationSettings> ObservableAssignedTimeClockVerificationSettingsAssociations
        {
            get
            {
                return this.AssociatedTimeClockVerificationSettings.GetObservableContents();
            }
        }


        public void UnassignTimeClockVerificationSettings(TimeClockVerificationSettings timeClockVerificationSettings)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, timeClockVerificationSettings);
            command.Execute();
        }


        public void AssignTimeClockVerificationSettings(TimeClockVerificationSettings timeClockVerificationSettings)
        {
            AssignItemCommand command = new AssignItemCommand(this, timeClockVerificationSettings);
            command.Execute();
        }


        /// <summary>
        /// Searches the programming model of timeClockEventBeingDeleted for verification preset assignments and unassigns the matching settings if no other event of the TimeClock still uses them
        /// </summary>
        /// <param name="timeClockEventBeingDeleted"></param>
        internal void VerifyAndUnassignTimeClockVerificationSettings(TimeClockEvent timeClockEventBeingDeleted)
        {
            //If a delete all operation for TimeClockEvent list do not check anything here.
            if (timeClockEventBeingDeleted.ParentList != null && ((TimeClockEventList)timeClockEventBeingDeleted.ParentList).IsDeletingAll)
                return;

            // The list is copied because unassigning inside the loop changes the association list.
            // The copy holds only settings whose parent area is activated for verification in this
            // event.
            List<TimeClockVerificationSettings> copyOfTCVS = new List<TimeClockVerificationSettings>(AssociatedTimeClockVerificationSettings.GetContents());
            foreach (var tcvs in copyOfTCVS)
            {
                Area tcvsArea = tcvs.BelridorParent as Area;
                if (timeClockEventBeingDeleted.ContainsPresetAssignment(tcvsArea, AssignmentCommandType.ActivateVerification))
                {
                    VerifyAndUnassignTimeClockVerificationSettings(timeClockEventBeingDeleted, tcvs);
                }
            }
        }

        /// <summary>
        /// Finds the verification settings for the area of the preset assignment and unassigns them if no other TimeClockEvent of the TimeClock still uses them
        /// </summary>
        /// <param name="presetAssignment"></param>
        internal void VerifyAndUnassignTimeClockVerificationSettings(PresetAssignment presetAssignment)
        {
            // With no associated settings, the method returns before looking up the area or the
            // event.
            if (AssociatedTimeClockVerificationSettings.GetContents().Count == 0)
                return;
            Area presetAssignmentArea = presetAssignment.AssignableObject as Area;
            // Matches settings by their parent object, compared by reference with the assignment's
            // area, and takes the first match.
            TimeClockVerificationSettings tcvs = AssociatedTimeClockVerificationSettings.GetContents().FirstOrDefault(t => t.BelridorParent == presetAssignmentArea);
            if(tcvs != null)
                VerifyAndUnassignTimeClockVerificationSettings(presetAssignment.GetAncestorObject(ObjectType.TimeClockEvent) as TimeClockEvent, tcvs);
        }


        /// <summary>
        /// Unassigns the settings only if no other event of this clock still activates verification
        /// on the same area. For example, if events E1 and E2 both do, deleting E1 keeps the
        /// settings and deleting E2 afterwards unassigns them.
        /// </summary>
        private void VerifyAndUnassignTimeClockVerificationSettings(TimeClockEvent timeClockEventBeingDeleted, TimeClockVerificationSettings timeClockVerificationSettings)
        {
            Area tcvsArea = timeClockVerificationSettings.BelridorParent as Area;
            bool deleteFlag = true;
            foreach (TimeClockEvent timeClockEvent in ChildTimeClockEvents)
            {
                if (timeClockEvent != timeClockEventBeingDeleted && timeClockEvent.ContainsPresetAssignment(tcvsArea, AssignmentCommandType.ActivateVerification))
                {
                    deleteFlag = false;
                    break;
                }
            }
            if(deleteFlag)
                UnassignTimeClockVerificationSettings(timeClockVerificationSettings);
        }

        #endregion

        #region Object Methods
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region Class Specific implementation of the ProjectDomainObjectBase
        /// <summary>
        /// A clock can sit under a Domain or a ProcessorSystem. The parent is loaded lazily through
        /// that type's Fetch, and any other type throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StrErrorSetParentMethodCalledWithParentObjectType_1_ButOnlyAllowedForThisObject_2, new object[] { parentObjectType, this.ObjectType });
            }
        }
        #endregion
        #region ConditionAssociations
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum,
                                                                           ConditionType conditionType)
        {
            // A TimeClockState condition offers only the ForceAllOn and Off values. Every other
            // property falls back to the base class.
            if (propertyEnum == RuntimePropertyNumberEnum.TimeClockState)
            {
                var enumList = new List<object>();
                enumList.Add(LevelValuesForTimeClockStateControlType.ForceAllOn);
                enumList.Add(LevelValuesForTimeClockStateControlType.Off);
                return new EnumBasedConditionOperand(enumList);
            }
            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }
        #endregion
        #region TimeClockAssignableObjectAssociation

        /// <summary>
        /// This method is used by the TimeClockAssignableObjectAssociation to handle the deletion of all its Preset Assignments
        /// </summary>
        /// <param name="timeclockAssignableObjectAssociation"></param>
        internal void DeleteAllPresetAssignments(TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation)
        {
            // For each event with a programming model, removes the preset assignment that matches
            // the association's assignable object and command group. Events without a model or
            // without a matching assignment are skipped.
            ProjectDomainObjectBase assignableObjectAssignedToTCAOA = timeclockAssignableObjectAssociation.AssignableObjectAssignedTo;
            AssignmentCommandGroup assignmentCommandGroupOfTCAOA = timeclockAssignableObjectAssociation.AssignmentCommandGroup;
            foreach (TimeClockEvent timeClockEvent in GetChildTimeClockEvents())
            {
                if (timeClockEvent.ProgrammingModel != null)
                {
                    PresetAssignment presetAssignment = ((SingleActionProgrammingModel)(timeClockEvent.ProgrammingModel)).Preset.GetPresetAssignment((IAssignableObject)assignableObjectAssignedToTCAOA, assignmentCommandGroupOfTCAOA);
                    if (presetAssignment != null)
                    {
                        presetAssignment.Delete();
                    }
                }
            }
        }
        #endregion      
    }
}
