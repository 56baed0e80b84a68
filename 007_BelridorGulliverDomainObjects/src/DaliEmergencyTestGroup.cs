/*
 * Keeps one group of emergency fixtures on a shared test plan: its function and duration test day
 * and time, the switch legs, emitters and timeclock associations assigned to it, and two child
 * test schedules. Instances come from the cache or the database through FetchInternal, and each
 * association list is loaded lazily on first access with the group's dirty flag restored
 * afterwards. ConfigureTestGroupTimeclockEvents turns the parent Domain's recurrence settings into
 * a recurring exception schedule, a reusable routine and a timeclock event carrying a start-test
 * preset for this group, and reuses any of these that already match. GetNextExecutionDateTime and
 * IsEmergencyTestPastDue repeat the same schedule arithmetic, counting days for weekly plans and
 * weekday occurrences for monthly ones, to find the next test date or a missed one.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{

    /// <summary>
    /// The schedule, timeclock and past-due methods read the parent as a Domain, through
    /// BelridorParent cast with as or through the Domain property, and use its
    /// DaliEmergencyTestingSystemTimeclock, so they expect a group whose parent is a Domain that
    /// has that timeclock.
    /// </summary>
    public class DaliEmergencyTestGroup : AssignableObjectBase
    {
        #region Static Methods and Fields Declarations

        /// <summary>
        /// Runs once for the type before its first use and calls UniqueName.Create for the Name
        /// property of DaliEmergencyTestGroup, passing the test group string key.
        /// </summary>
        static DaliEmergencyTestGroup()
        {
            Belridor.Gulliver.DomainObjects.BusinessRules.UniqueName.Create(typeof(DaliEmergencyTestGroup), IDomainObjectFrameworkConstants.Name, Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DALIECTestGroup);
        }

        #endregion Static Methods and Fields Declarations

        #region Field Declarations
       
        #region Persisted Properties

        /// <summary>
        /// Null until RuntimeDomainObject is first read; after that the same runtime object is
        /// returned for the life of this group.
        /// </summary>
        RuntimeDomainObjects.DaliEmergencyTestGroupRuntimeDomainObject runtimeDaliEmergencyTestGroup;

        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType durationTestDayOfWeek = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Sunday;
        /// <summary>
        /// Null until the ChildSchedules property is first read, which both creates and fetches it;
        /// the creating constructor and AddChildSchedules add a Function and a Duration schedule to
        /// it.
        /// </summary>
        private DaliEmergencyTestScheduleList childSchedules;
        /// <summary>
        /// Set by the creating constructor or read from the TestGroupNumber column; the property
        /// has no setter, so other code can only read it.
        /// </summary>
        private byte testGroupNumber;

        /// <summary>
        /// Kept as a raw ushort and handed unchanged to the timeclock event's TimeOfDay, so it
        /// carries whatever unit that event uses.
        /// </summary>
        private ushort durationTestTimeOfDay;

        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType functionTestDayOfWeek = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Sunday;

        /// <summary>
        /// Same raw ushort form as durationTestTimeOfDay; it becomes the TimeOfDay of the function
        /// test event.
        /// </summary>
        private ushort functionTestTimeOfDay;

        /// <summary>
        /// This list and the three below stay null until their property is first read, which runs
        /// the matching Fetch method and queries the database for groups that are not new.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> daliEmergencySwitchLegControllers;

        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.SwitchLegController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> switchLegControllers;

        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.EmitterController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> emitterControllers;

        /// <summary>
        /// Holds this group's links to timeclock assignable object associations; DeleteInternal
        /// deletes every item in it before the group itself goes.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.TimeclockAssignableObjectAssociation, Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
        #endregion Persisted Properties
        /// <summary>
        /// GetSchedule passes these priorities into the timeclock's schedule lookup, and
        /// ConfigureTestGroupTimeclockEventsForSpecificTestType writes them onto the schedules, so
        /// a function and a duration schedule with the same day and recurrence stay apart; changing
        /// a value stops existing schedules from being found and new ones get added.
        /// </summary>
        private const int FunctionTestPriority = 2;
        private const int DurationTestPriority = 1;
        #endregion Field Declarations
        #region Constructor

        /// <summary>
        /// Used by FetchInternal, which fills the remaining fields from a reader or by id; only the
        /// ObjectType is set here.
        /// </summary>
        private DaliEmergencyTestGroup() //This is Required for Fetch
        {
            this.ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencyTestGroup;
        }

        /// <summary>
        /// Numbers the new group one above the count of test groups the parent Domain reports at
        /// this point: with two existing groups it gets 3.
        /// </summary>
        private DaliEmergencyTestGroup(string name, Domain belridorParent) :
            base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencyTestGroup, name, belridorParent)
        {
            //By default, when new Dali Emergency test group is created, it will be assigned a testGroupNumber // CLOUD-1241
            testGroupNumber = (byte)(((Domain)BelridorParent).GetChildDaliEmergencyTestGroups().Count + 1);
            // Only when the configured product type passes this check does a new group get its two
            // child schedules here; otherwise AddChildSchedules must be called to add them.
            if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                //Add two schedules to child schedules: function and duration
                this.ChildSchedules.AddNew(DaliEmergencyTestType.Function);
                this.ChildSchedules.AddNew(DaliEmergencyTestType.Duration);
            }
        }

        /// <summary>
        /// Lazily builds the schedule list named ChildSchedules and fetches its contents once;
        /// every later read returns the same list.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.DaliEmergencyTestScheduleList ChildSchedules
        {
            get
            {
                if (childSchedules == null)
                {
                    childSchedules = new Belridor.Gulliver.DomainObjects.DaliEmergencyTestScheduleList(this, "ChildSchedules");
                    childSchedules.Fetch(); //call in a reader
                }

                return childSchedules;
            }
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Creates the runtime counterpart on first read, passing this group, and returns that
        /// single instance from then on.
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeDaliEmergencyTestGroup == null)
                {
                    runtimeDaliEmergencyTestGroup = new RuntimeDomainObjects.DaliEmergencyTestGroupRuntimeDomainObject(this);
                }

                return runtimeDaliEmergencyTestGroup;
            }
        }
        /// <summary>
        /// Reports the test group control type that the framework uses for this object.
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType ControlType => Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.DaliEmergencyTestGroup;

        /// <summary>
        /// Read-only view of testGroupNumber; the number is written out by WriteProperties and
        /// stored again on the next load.
        /// </summary>
        public byte TestGroupNumber
        {

            get
            {
                return testGroupNumber;
            }
        }
        /// <summary>
        /// Day of week when the schedule for a test group occurs. Same as FunctionTestDayOfWeek. This property is just an alias for that other one.
        /// date of the month for the Emergency Test recurrence. Another way of thinking about this appears below.
        /// For a program with a Emergency Test recurrence of quarterly, these are the two values defined for the Emergency test Recurrence attribute of the program:
        /// testdate = the date specified in the Duration/Function Test Day of Week attribute of the program
        /// recurrence = every 3rd month, starting on the second day specified in the Emergency Test Day of Week attribute of the program. 
        /// The program initial scheduled date is based on these 2 attributes.
        /// </summary>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType DurationTestDayOfWeek
        {
            get
            {
                return FunctionTestDayOfWeek;
            }
        }

        /// <summary>
        /// Stores the time of day at which the duration test event fires for this group.
        /// </summary>
        public ushort DurationTestTimeOfDay
        {

            get
            {
                return durationTestTimeOfDay;
            }
            set
            {
                // The name passed here is the case SetPropertyInternal matches, so the string must
                // stay identical to that case label.
                SetProperty("DurationTestTimeOfDay", value);

            }
        }

        /// <summary>
        /// Day of week when the schedule for a test group occurs. defined pretty much as a day of the month for the Emergency Test recurrence. 
        /// For a program with a Emergency Test recurrence of quarterly, these are the two values defined for the Emergency test Recurrence attribute of the program:
        /// testdate = the date specified in the Duration/Function Test Day of Week attribute of the program
        /// recurrence = every 3rd month, starting on the second day specified in the Emergency Test Day of Week attribute of the program. 
        /// The program initial scheduled date is based on these 2 attributes.
        /// </summary>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType FunctionTestDayOfWeek
        {

            get
            {
                return functionTestDayOfWeek;
            }
            set
            {
                // Goes through SetProperty like the time setters, so pre-validation and change
                // notification apply; the same value also serves as the duration test day through
                // the DurationTestDayOfWeek alias.
                SetProperty("FunctionTestDayOfWeek", value);

            }
        }

        /// <summary>
        /// The time when the schedule for a test group occurs.
        /// </summary>
        public ushort FunctionTestTimeOfDay
        {

            get
            {
                return functionTestTimeOfDay;
            }
            set
            {
                // Changing this value alone does not move an existing timeclock event;
                // ConfigureTestGroupTimeclockEvents has to run again to carry it into the event's
                // TimeOfDay.
                SetProperty("FunctionTestTimeOfDay", value);

            }
        }
        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// Lazy accessor: the first read runs
        /// FetchDaliEmergencySwitchLegControllerForThisTestGroup, later reads return the cached
        /// list.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> AssignedDaliEmergencySwitchLegControllers
        {
            get
            {
                if (daliEmergencySwitchLegControllers == null)
                {
                    FetchDaliEmergencySwitchLegControllerForThisTestGroup();
                }

                return daliEmergencySwitchLegControllers;
            }
        }

        /// <summary>
        /// Lazy accessor backed by FetchSwitchLegControllerForThisTestGroup; AssignItemInternal and
        /// UnassignItemInternal reach the list through here, so they trigger the load too.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.SwitchLegController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> AssignedSwitchLegControllers
        {
            get
            {
                if (switchLegControllers == null)
                {
                    FetchSwitchLegControllerForThisTestGroup();
                }

                return switchLegControllers;
            }
        }

        /// <summary>
        /// Lazy accessor backed by FetchEmitterControllerForThisTestGroup.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.AssociationList<Belridor.Gulliver.DomainObjects.EmitterController, Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup> AssignedEmitterControllers
        {
            get
            {
                if (emitterControllers == null)
                {
                    FetchEmitterControllerForThisTestGroup();
                }

                return emitterControllers;
            }
        }

        /// <summary>
        /// Lazy accessor backed by FetchTimeclockAssignableObjectAssociationsForThisTestGroup;
        /// DeleteInternal and LoadItemInternal read it, so deleting or loading into a fresh group
        /// queries the database first.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisTestGroup();
                }
                return timeclockAssignableObjectAssociations;
            }
        }

        #endregion

        #region Static Methods


        /// <summary>
        /// Shared by Fetch and CreateNewIfNotInCacheElseReturnCachedVersion: a group pending
        /// deletion yields null, a cached instance is reused without touching the reader, and only
        /// a cache miss builds a new object, reading by id when no reader is given or from the
        /// reader's current row otherwise.
        /// </summary>
        private static DaliEmergencyTestGroup FetchInternal(uint id, Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // If this object is already contained in the delete manager, return null.
            if (DeleteManager.IsContained(Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencyTestGroup, id))
            {
                // Callers must handle null here even for an id that exists in the database,
                // because a group queued in DeleteManager is treated as gone.
                return null;
            }

            DaliEmergencyTestGroup daliEmergencyTestGroup = null;
            // A cache hit wins over the reader's row, so values in the row are ignored for a group
            // already loaded.
            if (Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Get(Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencyTestGroup, id) is
                DaliEmergencyTestGroup daliEmergencyTestGroupCacheVersion)
            {
                daliEmergencyTestGroup = daliEmergencyTestGroupCacheVersion;

            }

            if (daliEmergencyTestGroup == null)
            {
                daliEmergencyTestGroup = new DaliEmergencyTestGroup();
                // A null reader means the call came from Fetch(uint), so a separate query by id is
                // needed.
                if (reader == null)
                {
                    daliEmergencyTestGroup.DBFetch(id);
                }
                else
                {
                    daliEmergencyTestGroup.InitializeFromDatabase(reader);
                }
            }

            // Both cached and newly loaded groups pass through ValidateAndReturn before reaching
            // the caller.
            return ValidateAndReturn(daliEmergencyTestGroup);
        }

        /// <summary>
        /// Entry point for new groups; the private constructor numbers the group and may add its
        /// child schedules.
        /// </summary>
        internal static DaliEmergencyTestGroup Create(string name, Domain belridorParent)
        {
            return new DaliEmergencyTestGroup(name, belridorParent);
        }
        /// <summary>
        /// Reads the id from the reader's current row, then defers to FetchInternal, so the reader
        /// must already be positioned on a row.
        /// </summary>
        internal static DaliEmergencyTestGroup CreateNewIfNotInCacheElseReturnCachedVersion(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            return FetchInternal(GetDaliEmergencyTestGroupIdFromReader(reader), reader);
        }

        /// <summary>
        /// Looks up one group by id with no reader, which makes FetchInternal run DBFetch on a
        /// cache miss.
        /// </summary>
        public static DaliEmergencyTestGroup Fetch(uint id)
        {
            return FetchInternal(id, null); ;
        }
        public static uint GetDaliEmergencyTestGroupIdFromReader(
            Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Column name shared by every loader in this class; InitializeFromDatabase reads the
            // id through this same method.
            return reader.GetUInt32("DaliEmergencyTestGroupID").Value;
        }
        #endregion Static Methods

        #region Database Stuff

        /// <summary>
        /// Runs the select procedure for a single id and fills this object from the first row; if
        /// no row matches, the object keeps its default field values.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider database =
                   Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_DaliEmergencyTestGroup"))
            {
                database.Add("@InpDaliEmergencyTestGroupID", id);

                Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = database.ExecuteReader();
                // Only the first row is used; any further rows from the procedure are not read.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Copies every column into the fields directly, bypassing SetProperty, so no
        /// pre-validation runs and no property-change events are raised for the load.
        /// </summary>
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Event suppression covers the whole load and is turned off again just before the
            // object enters the cache.
            SuppressEvent = true;
            this.id = GetDaliEmergencyTestGroupIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            // The where-used id is applied before the other fields so the association is in place
            // when the name and revision are read.
            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.testGroupNumber = reader.GetByte("TestGroupNumber");
            this.durationTestDayOfWeek = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)reader.GetByte("DurationTestDayOfWeek");
            this.durationTestTimeOfDay = reader.GetNotNullUInt16("DurationTestTimeOfDay");
            this.functionTestDayOfWeek = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)reader.GetByte("FunctionTestDayOfWeek");
            this.functionTestTimeOfDay = reader.GetNotNullUInt16("FunctionTestTimeOfDay");
            this.needsTransfer = reader.GetBool("NeedsTransfer");

            // The parent Domain is not fetched now; the lazy reference stores the ParentDomainID
            // and calls Domain.Fetch when the parent is first needed.
            SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(
                    reader.GetUInt32("ParentDomainID"), Belridor.Gulliver.DomainObjects.Domain.Fetch));

            // Marks the object as already persisted, so a later save treats it as an update rather
            // than an insert.
            this.MarkOld();
            SuppressEvent = false;

            // The object is added to the cache only after every field is set, so the instance
            // FetchInternal later returns from the cache already carries all its columns.
            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);
        }


        /// <summary>
        /// Removes both child test schedules when the group is deleted; the list is fetched first
        /// if it was not loaded yet.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // delete all test schedules
            ChildSchedules.DeleteAll();
        }

        /// <summary>
        /// Deletes the group's timeclock associations first, then hands over to the base class to
        /// delete the group itself.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Remove associations to controlstations
            List<TimeclockAssignableObjectAssociation> tempControlStationAssociations = new();
            // The associations are copied into a separate list before deleting, so the loop does
            // not walk a collection that each Delete call may change.
            tempControlStationAssociations.AddRange(TimeclockAssignableObjectAssociations.GetContents());

            foreach (TimeclockAssignableObjectAssociation item in tempControlStationAssociations)
            {
                // Each association is deleted individually so its own delete logic runs, rather
                // than clearing the list in one step.
                item.Delete();
            }

            // Use the base's DeleteInternal method to delete this object.
            base.DeleteInternal();
        }

        #endregion

        #region Internal Virtual Methods

        /// <summary>
        /// Routes a child into the list that matches its ObjectType; the cast after each case
        /// relies on ObjectType agreeing with the child's actual class.
        /// </summary>
        internal override void AssignItemInternal(Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencySwitchLegController:
                    // Reading the property first fetches the existing assignments, so the new
                    // controller is appended to the loaded list rather than to an empty one.
                    AssignedDaliEmergencySwitchLegControllers.AddItem(((Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLegController:
                    AssignedSwitchLegControllers.AddItem(((Belridor.Gulliver.DomainObjects.SwitchLegController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.EmitterController:
                    AssignedEmitterControllers.AddItem(((Belridor.Gulliver.DomainObjects.EmitterController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.TimeclockAssignableObjectAssociation:
                    // FetchTimeclockAssignableObjectAssociationsForThisTestGroup also comes
                    // through this case while it loads rows from the database.
                    TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
                    break;

                // Any other object type is rejected with an invalid argument exception naming this
                // class.
                default:
                    throw
                        new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(
                            Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DOM_InvalidObjectType, typeof(DaliEmergencyTestGroup).ToString());
            }

        }

        /// <summary>
        /// Mirror of AssignItemInternal: the same four object types are accepted and everything
        /// else throws.
        /// </summary>
        internal override void UnassignItemInternal(Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DaliEmergencySwitchLegController:
                    AssignedDaliEmergencySwitchLegControllers.RemoveItem(((Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLegController:
                    AssignedSwitchLegControllers.RemoveItem(((Belridor.Gulliver.DomainObjects.SwitchLegController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.EmitterController:
                    AssignedEmitterControllers.RemoveItem(((Belridor.Gulliver.DomainObjects.EmitterController)(child)));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
                    break;

                default:
                    throw
                        new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(
                            Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DOM_InvalidObjectType, typeof(DaliEmergencyTestGroup).ToString());
            }

        }

        #endregion


        #region Set/Retrieve

        /// <summary>
        /// Pre-validates through the business rule manager, then writes the field only when the new
        /// value differs, raising the change and marking the object dirty only in that case; it
        /// returns the previous value whether or not anything changed.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Perform the pre-validation through the business rule manager
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            // Filled in every branch, including the base class fallback, so the caller always gets
            // back the value before the call.
            object oldValue;
            switch (propertyName)
            {
                case "DurationTestTimeOfDay":
                    oldValue = this.DurationTestTimeOfDay;
                    // Convert.ToUInt16 accepts any convertible number or numeric string but throws
                    // OverflowException outside 0 to 65535, for example on 70000.
                    ushort durationTestTimeOfDayValue = Convert.ToUInt16(propertyValue);
                    // An equal value is a no-op: no event, and the dirty flag is left as it was.
                    if (this.durationTestTimeOfDay!= durationTestTimeOfDayValue)
                    {
                        this.durationTestTimeOfDay = durationTestTimeOfDayValue;
                        RaisePropertyChangeAndMarkDirty("DurationTestTimeOfDay");
                    }
                    break;

                case "FunctionTestDayOfWeek":
                    oldValue = this.FunctionTestDayOfWeek;
                    // The day is cast directly from the boxed value, unlike the two time
                    // properties, which go through Convert.ToUInt16.
                    Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType FunctionTestDayOfWeekValue =
                        (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)propertyValue;
                    if (functionTestDayOfWeek != FunctionTestDayOfWeekValue)
                    {
                        functionTestDayOfWeek = FunctionTestDayOfWeekValue;
                        RaisePropertyChangeAndMarkDirty("FunctionTestDayOfWeek");
                    }
                    break;

                case "FunctionTestTimeOfDay":
                    oldValue = this.FunctionTestTimeOfDay;
                    ushort functionTestTimeOfDayValue = Convert.ToUInt16(propertyValue);
                    if (this.functionTestTimeOfDay != functionTestTimeOfDayValue)
                    {
                        this.functionTestTimeOfDay = functionTestTimeOfDayValue;

                        RaisePropertyChangeAndMarkDirty("FunctionTestTimeOfDay");
                    }
                    break;
                default:
                    {
                        // Any other property name, Name for example, is handled by the base class,
                        // which supplies the returned old value.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return oldValue;
        }

        #endregion Set/Retrieve
        #region Internal

        // ObjectToTransfer and Compiler.
        public override void CompileProcessorsToTransferTo()
        {

            // First if this is a Quantum project
            if (Domain.ProcessorsToTransferToIds != null &&
                Domain.MasterProcessorId != null)
            {

                // Now we write this object to the Master Processor
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, Domain.ProcessorsToTransferToIds, Domain.MasterProcessorId);

            }
            else
            {
                // When the Domain lacks either the processors-to-transfer-to list or the master
                // processor id, only this group's id is registered with the map.
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }

        }

        /// <summary>
        /// The id is always written; the remaining properties are written only for a group not
        /// marked deleted, and NeedsTransfer is written in both cases.
        /// </summary>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            //id is not writable...the db takes care of it.
            writer.Write(IDomainObjectFrameworkConstants.Id, this.Id);

            // If the object has been marked for deletion, don't bother outputting the other properties
            if (!IsDeleted)
            {
                // Parent id and type are written separately, so the parent must be present at
                // write time for BelridorParent to be read.
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write(IDomainObjectFrameworkConstants.Name, Name);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentDomainID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

                // Every write emits a design revision of 1; nothing in this class changes it.
                ushort designRevision = 1;

                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("IntegrationId", this.IntegrationId);

                writer.Write("FunctionTestTimeOfDay", this.FunctionTestTimeOfDay);
                writer.Write("DurationTestTimeOfDay", this.DurationTestTimeOfDay);
                writer.Write("FunctionTestDayOfWeek", (byte)this.FunctionTestDayOfWeek);
                // Written through the DurationTestDayOfWeek property, so this column gets the same
                // value as FunctionTestDayOfWeek.
                writer.Write("DurationTestDayOfWeek", (byte)this.DurationTestDayOfWeek);
                writer.Write("TestGroupNumber", this.TestGroupNumber);
            }

            // Written even for deleted groups, alongside the id, so the transfer state travels
            // with every record.
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        #endregion Internal

        /// <summary>
        /// Loads groups from every result set the reader returns: first the rows of the current
        /// set, then each following set in turn, registering each row through the cache-aware
        /// creator.
        /// </summary>
        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw
                    new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(
                        Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DOM_CannotBeNull, "reader");
            }

            // The first loop handles the set the reader is already on; NextResult is called only
            // after that set is used up.
            while (reader.Read())
            {
                // The returned instance is not kept here; creating it is enough, because
                // InitializeFromDatabase adds it to the cache.
                Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    Belridor.Gulliver.DomainObjects.DaliEmergencyTestGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }
        /// <summary>
        /// Adds the function and duration schedules to a group whose constructor skipped them;
        /// calling it on a group that already has them adds a second pair.
        /// </summary>
        public void AddChildSchedules()
        {
            //Add two schedules to child schedules: function and duration
            this.ChildSchedules.AddNew(DaliEmergencyTestType.Function);
            this.ChildSchedules.AddNew(DaliEmergencyTestType.Duration);
        }

        #region Associations
        /// <summary>
        /// Unassignment goes through an UnassignItemCommand executed at once rather than changing
        /// the list directly; the two methods below work the same way for the other controller
        /// types.
        /// </summary>
        public void UnassignDaliEmergencySwitchLegController(Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController daliEmergencySwitchLegController)
        {
           Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand(this, daliEmergencySwitchLegController);
            command.Execute();
        }
        public void UnassignSwitchLegController(Belridor.Gulliver.DomainObjects.SwitchLegController switchLegController)
        {
            Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand(this, switchLegController);
            command.Execute();
        }
        public void UnassignEmitterController(Belridor.Gulliver.DomainObjects.EmitterController emitterController)
        {
            Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand(this, emitterController);
            command.Execute();
        }

        /// <summary>
        /// Assignment is wrapped in an AssignItemCommand and executed immediately; the two methods
        /// below do the same for switch leg and emitter controllers.
        /// </summary>
        public void AssignDaliEmergencySwitchLegController(Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController daliEmergencySwitchLegController)
        {
            Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand(this, daliEmergencySwitchLegController);
            command.Execute();
        }
        public void AssignSwitchLegController(Belridor.Gulliver.DomainObjects.SwitchLegController switchLegController)
        {
            Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand(this, switchLegController);
            command.Execute();
        }
        public void AssignEmitterController(Belridor.Gulliver.DomainObjects.EmitterController emitterController)
        {
            Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand(this, emitterController);
            command.Execute();
        }


        /// <summary>
        /// Returns the list's contents as a read-only collection, loading the assignments from the
        /// database on first call.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController> GetAssignedDaliEmergencySwitchLegControllers()
        {
            return AssignedDaliEmergencySwitchLegControllers.GetContents();
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.SwitchLegController> GetAssignedSwitchLegControllers()
        {
            return AssignedSwitchLegControllers.GetContents();
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.EmitterController> GetAssignedEmitterControllers()
        {
            return AssignedEmitterControllers.GetContents();
        }

        /// <summary>
        /// Empties the DALI emergency switch leg assignments by issuing one unassign command per
        /// controller.
        /// </summary>
        public void UnassignAllDaliEmergencySwitchLegControllers()
        {
            System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.DaliEmergencySwitchLegController> daliEmergencySwitchLegControllers = AssignedDaliEmergencySwitchLegControllers.GetContents();
            // The count is read once before the first unassignment, so the loop runs exactly that
            // many times whatever happens to the list meanwhile.
            int count = daliEmergencySwitchLegControllers.Count;
            for (int i = 0; i < count; i++)
            {
                // always remove item at index 0
                UnassignDaliEmergencySwitchLegController(daliEmergencySwitchLegControllers[0]);
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return TimeclockAssignableObjectAssociations.GetContents();
        }
        /// <summary>
        /// Observable counterpart of GetAssignedTimeclockAssignableObjectAssociations, drawn from
        /// the same lazily loaded list.
        /// </summary>
        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations => TimeclockAssignableObjectAssociations.GetObservableContents();

        /// <summary>
        /// Exposes the child test schedules as an observable read-only collection; reading it loads
        /// the schedules if needed.
        /// </summary>
        public BelridorObservableReadOnlyCollection<DaliEmergencyTestSchedule> ObservableTestSchedules
        {
            get { return ChildSchedules.GetObservableContents(); }
        }

        /// <summary>
        /// Sets up the timeclock events for Function and Duration testing required for DaliEmergency Test group
        /// </summary>
        public void ConfigureTestGroupTimeclockEvents()
        {
            // Configures each test type separately and skips any whose Domain-wide recurrence is
            // Manual, so a Domain with both set to Manual leaves the timeclock untouched.
            Domain currentDomain = this.BelridorParent as Domain;
            // The Manual check has to come first, because GetEventRecurrenceForTestRecurrence
            // throws on that value.
            if (currentDomain.FunctionTestRecurrence != EmergencyTestRecurrence.Manual)
            {
                ConfigureTestGroupTimeclockEventsForSpecificTestType(Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function);
            }
            if (currentDomain.DurationTestRecurrence != EmergencyTestRecurrence.Manual)
            {
                ConfigureTestGroupTimeclockEventsForSpecificTestType(Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration);
            }

        }

        /// <summary>
        /// Makes sure one recurring exception schedule, one reusable routine and one timeclock
        /// event exist for this group and test type on the Domain's testing timeclock, creating the
        /// missing pieces and updating the time and links of any it finds.
        /// </summary>
        private void ConfigureTestGroupTimeclockEventsForSpecificTestType(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting testType)
        {
            Domain currentDomain = this.BelridorParent as Domain;

            // All schedules, routines and events for every test group live on this single Domain
            // timeclock, which is why the event search below must filter by group and test type.
            TimeClock daliTestFunctionTimeclock = currentDomain.DaliEmergencyTestingSystemTimeclock;

            // Put timeclock events in a routine

            ushort testTimeofDay = 0;
            Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType dayOfWeek = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Sunday;
            // These defaults are replaced in both branches below; they only stand when testType is
            // neither Function nor Duration.
            EmergencyTestRecurrence systemWideRecurrence = EmergencyTestRecurrence.Weekly;

            if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function)
            {
                testTimeofDay = this.FunctionTestTimeOfDay;
                dayOfWeek = this.FunctionTestDayOfWeek;
                systemWideRecurrence = currentDomain.FunctionTestRecurrence;
            }
            else if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration)
            {
                testTimeofDay = this.DurationTestTimeOfDay;
                dayOfWeek = this.DurationTestDayOfWeek;
                systemWideRecurrence = currentDomain.DurationTestRecurrence;
            }

            // Looks for a schedule that already has this test type's recurrence, day and priority;
            // a null result means none exists yet.
            RecurringExceptionSchedule testGroupSchedule = GetSchedule(testType);

            if (testGroupSchedule == null)
            {
                // A newly added schedule gets its recurrence, day and priority set in the lines
                // that follow.
                testGroupSchedule = daliTestFunctionTimeclock.Schedule.AddNewRecurringExceptionSchedule();
            }

            EventRecurrenceType eventRecurence = EventRecurrenceType.Daily;
            byte recurrence = 0;
            byte dayOccurenceInMonth = 0;

            // Translates the Domain setting into timeclock terms, for example Quarterly into
            // MonthlyByDay every 3 months with occurrence 1.
            GetEventRecurrenceForTestRecurrence(systemWideRecurrence, out eventRecurence, out recurrence, out dayOccurenceInMonth);

            testGroupSchedule.RecurrenceType = eventRecurence;

            testGroupSchedule.Recurrence = recurrence;

            // The DayOfWeekType value is stored as its byte in DayOrDate, which the date
            // calculations later read back as the weekday.
            testGroupSchedule.DayOrDate = (byte)dayOfWeek;

            testGroupSchedule.DayOccurenceInMonth = dayOccurenceInMonth;

            // Ceate requisite timeclock events for the test group

            if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function)
            {
                // Priority is set after the recurrence fields so that GetSchedule, which matches
                // on priority, finds this schedule on the next run.
                testGroupSchedule.Priority = DaliEmergencyTestGroup.FunctionTestPriority;
            }
            if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration)
            {
                testGroupSchedule.Priority = DaliEmergencyTestGroup.DurationTestPriority;
            }


            ReusableRoutine testGroupRoutine = null;
            // A schedule without a routine gets a new routine on the same timeclock, and the
            // schedule is assigned to it so the routine runs on that schedule.
            if (testGroupSchedule.AssociatedReusableRoutine == null)
            {
                // Add new routine with test schedule 
                testGroupRoutine = daliTestFunctionTimeclock.AddNewReusableRoutine();
                // Linking schedule to routine here is what UpdateTimeclockEventForTestGroup later
                // checks through GetAssignedRecurringExceptionSchedules.
                testGroupRoutine.AssignRecurringExceptionSchedule(testGroupSchedule);
            }
            else
            {
                // if routine exists, prefetch child routine events and check if timeclockevent is matching else append it a new timeclock event
                testGroupRoutine = testGroupSchedule.AssociatedReusableRoutine;
            }



            // With no events on the timeclock at all there is nothing to reuse, so a new event is
            // created without searching.
            if (daliTestFunctionTimeclock.GetChildTimeClockEvents().Count == 0)
            {
                // If there are no preexisting timeclockevents
                CreateDaliEmergencyTestingTimeClockEvent(testGroupRoutine, testTimeofDay, testType);

            }
            else
            {
                // strategy, iterate all timeclock events, try to find if any matching timeclockevent associated with this testgroup exist, grab that timeclock event and send it for modification
                bool matchingTimeClockEventFound = false;
                TimeClockEvent timeClockEventToModify = null;
                // Stops at the first event whose preset assigns StartDaliEmergencyTest to this
                // group with a Level0 parameter equal to testType, the same pair
                // CreateDaliEmergencyTestingTimeClockEvent writes.
                foreach (TimeClockEvent item in daliTestFunctionTimeclock.GetChildTimeClockEvents())
                {
                    // Each event on this timeclock is expected to use a single action programming
                    // model with a preset; the loop reads that preset's assignments.
                    SingleActionProgrammingModel presetProgrammingModel = item.ProgrammingModel as SingleActionProgrammingModel;
                    int effectiveTestType = 0;
                    foreach (PresetAssignment presetAssignment in presetProgrammingModel.Preset.GetChildPresetAssignments())
                    {
                        IAssignableObject assignableObject = presetAssignment.AssignableObject;
                        // Level0 is where CreateDaliEmergencyTestingTimeClockEvent stores the test
                        // type as an int, so this value tells function and duration events apart.
                        effectiveTestType = presetAssignment.GetAssignmentCommandParameter(Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.Level0).ParameterValue;
                        // The direct cast expects every preset assignment on this timeclock to
                        // target a test group; the group itself, the command type and the test
                        // type must all match.
                        if (((DaliEmergencyTestGroup)assignableObject).Equals(this) && presetAssignment.AssignmentCommandType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.StartDaliEmergencyTest && effectiveTestType == (int)testType)
                        {
                            matchingTimeClockEventFound = true;
                            timeClockEventToModify = item;
                            break;
                        }
                    }

                    // Leaves the outer loop once the inner loop has found a match, so
                    // timeClockEventToModify holds the first matching event.
                    if (matchingTimeClockEventFound)
                    {
                        break;
                    }
                }

                // A group and test type with no event of their own get a new one, even though the
                // timeclock already has events for other groups.
                if (!matchingTimeClockEventFound)
                    CreateDaliEmergencyTestingTimeClockEvent(testGroupRoutine, testTimeofDay, testType);
                else
                {
                    //Fetch schedule and match with test type being configured
                    UpdateTimeclockEventForTestGroup(timeClockEventToModify, testGroupSchedule, testGroupRoutine, testTimeofDay);
                }
            }
        }

        /// <summary>
        /// Moves an existing event onto the current routine: it updates the event's time, and if
        /// the event sits in a routine that lacks this test schedule, it removes that link, deletes
        /// the old routine with its schedules when it has become empty, and links the event to
        /// testGroupRoutine.
        /// </summary>
        private void UpdateTimeclockEventForTestGroup(TimeClockEvent timeclockEventToModify, RecurringExceptionSchedule testGroupSchedule, ReusableRoutine testGroupRoutine, ushort timeOfDay)
        {
            // Branch here, if there are any routines already containing this event...modify them!


            if (timeclockEventToModify.RoutineEventAssociations != null && timeclockEventToModify.RoutineEventAssociations.Count > 0)
            {
                // Possibible flow 1: timeclockevent is connected to a 1:N routine events

                // modify time of the event as requested
                if (timeclockEventToModify.TimeOfDay != timeOfDay)
                {
                    // The time is written only when it differs, so an unchanged time raises no
                    // property change on the event.
                    timeclockEventToModify.TimeOfDay = timeOfDay;
                }

                // Now branch for once schedule or multi schedule routines
                RoutineEventAssociation routineEventToDelete = null;
                ReusableRoutine existingReusableRoutine = null;
                // Picks the first routine link whose routine does not carry testGroupSchedule; an
                // event already linked only to routines that carry it is left as is.
                foreach (RoutineEventAssociation routineEventAssociation in timeclockEventToModify.RoutineEventAssociations)
                {
                    // here we assume that timeclock event belongs to one routine because DALI Emergency program UI does not support
                    // multiple routines per event (possible in repair app and cloud and clepio)
                    existingReusableRoutine = routineEventAssociation.BelridorParent as ReusableRoutine;
                    // The routine is taken from the association's parent; a routine that already
                    // includes this schedule is the right one and needs no change.
                    if (!existingReusableRoutine.GetAssignedRecurringExceptionSchedules().Contains(testGroupSchedule))
                    {
                        // mark routine event for deletion as it does not point to the schedule we want to modify
                        routineEventToDelete = routineEventAssociation;
                        break;
                    }
                }

                // Nothing further happens when no stale link was found, so no second association
                // to testGroupRoutine is added.
                if (routineEventToDelete != null)
                {
                    // delete reusable event and if reusable event becomes empty, delete it
                    routineEventToDelete.Delete();
                    // existingReusableRoutine is the routine of the stale link, because the loop
                    // broke right after setting it.
                    if (existingReusableRoutine.GetChildRoutineEventAssociations().Count == 0)
                    {
                        var routinesToUnassignFromEvents = existingReusableRoutine.GetAssignedRecurringExceptionSchedules();

                        int countRoutinesToUnassignFromEvents = routinesToUnassignFromEvents.Count;

                        RecurringExceptionSchedule recurringExceptionScheduleToUnAssign = null;
                        // Walking from the last index down means removing a schedule never shifts
                        // an index still to be visited: with 3 schedules it unassigns indexes 2, 1
                        // and 0 in turn.
                        for (int counter = countRoutinesToUnassignFromEvents; counter > 0; counter--)
                        {
                            recurringExceptionScheduleToUnAssign = routinesToUnassignFromEvents[counter - 1];
                            existingReusableRoutine.UnassignRecurringExceptionSchedule(recurringExceptionScheduleToUnAssign);

                            // finally delete
                            recurringExceptionScheduleToUnAssign.Delete();

                        }
                        // The routine is deleted only after all its schedules are unassigned and
                        // deleted, so no schedule is left pointing at a removed routine.
                        existingReusableRoutine.Delete();
                    }
                    // associate wait to current routine
                    testGroupRoutine.AddNewRoutineEventAssociation(timeclockEventToModify);



                }
            }
            else
            {
                // flow 2: timeclock event is not associated to any routines, update its time and associate it to current routine

                if (timeclockEventToModify.TimeOfDay != timeOfDay)
                {
                    timeclockEventToModify.TimeOfDay = timeOfDay;
                }

                testGroupRoutine.AddNewRoutineEventAssociation(timeclockEventToModify);
            }
        }

        /// <summary>
        /// Rebuilds the recurrence type, interval, day, occurrence and priority that
        /// ConfigureTestGroupTimeclockEventsForSpecificTestType writes, and asks the Domain
        /// timeclock's schedule for a recurring exception schedule with exactly those values,
        /// returning null when none matches.
        /// </summary>
        private RecurringExceptionSchedule GetSchedule(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting testType)
        {
            Domain currentDomain = this.BelridorParent as Domain;
            EventRecurrenceType eventRecurence = EventRecurrenceType.Daily;
            byte recurrence = 0;
            byte dayOccurenceInMonth = 0;
            // Starts from the function priority and switches to the duration priority only in the
            // Duration branch, the same pairing the configure method applies.
            byte priority = DaliEmergencyTestGroup.FunctionTestPriority;
            EmergencyTestRecurrence systemWideTestRecurrence = EmergencyTestRecurrence.Weekly;
            Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType dayOfWeek = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Sunday;

            if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function)
            {
                dayOfWeek = this.FunctionTestDayOfWeek;
                systemWideTestRecurrence = currentDomain.FunctionTestRecurrence;
            }
            else if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration)
            {
                dayOfWeek = this.DurationTestDayOfWeek;
                systemWideTestRecurrence = currentDomain.DurationTestRecurrence;
                priority = DaliEmergencyTestGroup.DurationTestPriority;

            }

            // A Manual recurrence would throw here, so every caller checks it before reaching
            // this method.
            GetEventRecurrenceForTestRecurrence(systemWideTestRecurrence, out eventRecurence, out recurrence, out dayOccurenceInMonth);

            // Because the test group itself is not part of the lookup, two groups with the same
            // day and recurrence settings match the same schedule.
            return currentDomain.DaliEmergencyTestingSystemTimeclock.Schedule.GetRecurringExceptionScheduleForDayOfWeek(eventRecurence, recurrence, dayOfWeek, dayOccurenceInMonth, priority);
        }

        /// <summary>
        /// Creates the timeclock event that starts a test for this group: it fires at timeofDay,
        /// its preset assigns StartDaliEmergencyTest to this group with the test type in Level0,
        /// and it is linked to the given routine.
        /// </summary>
        private void CreateDaliEmergencyTestingTimeClockEvent(ReusableRoutine routine, ushort timeofDay, Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting testType)
        {
            Domain currentDomain = this.BelridorParent as Domain;
            TimeClock daliTestFunctionTimeclock = currentDomain.DaliEmergencyTestingSystemTimeclock;
            int eventLocation = 0;
            // Every event is added at location 0 with the Weekday schedule type; the routine link
            // added below connects it to its recurring schedule.
            TimeClockEvent timeClockEvent = daliTestFunctionTimeclock.AddNewTimeClockEvent(eventLocation, timeofDay, Belridor.Gulliver.Infrastructure.DomainObjectFramework.TimeclockEventScheduleType.ByDay);
            // A single-action programming model is requested, and the cast to
            // SingleActionProgrammingModel gives access to its Preset for the assignment.
            SingleActionProgrammingModel singleActionPM = (SingleActionProgrammingModel)timeClockEvent.CreateProgrammingModel(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SingleActionProgrammingModel);
            //This is DALI  programming model
            PresetAssignment testFunctionPresetAssignment = singleActionPM.Preset.AddNewPresetAssignment(this);
            testFunctionPresetAssignment.SetProperty(IDomainObjectFrameworkConstants.AssignmentCommandType, Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.StartDaliEmergencyTest);
            // Stored as the enum's int value, which is what the search in
            // ConfigureTestGroupTimeclockEventsForSpecificTestType compares against.
            testFunctionPresetAssignment.SetAssignmentCommandParameter(Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.Level0, (int)testType);
            // Without this link the event would not be found by UpdateTimeclockEventForTestGroup
            // through its routine associations.
            routine.AddNewRoutineEventAssociation(timeClockEvent);

        }

        /// <summary>
        /// Maps a Domain test recurrence to timeclock schedule fields: weekly plans become Daily
        /// with a 7 or 14 day step, and monthly plans become MonthlyByDay with a 1, 3, 6 or 12
        /// month step and occurrence 1.
        /// </summary>
        private static void GetEventRecurrenceForTestRecurrence(EmergencyTestRecurrence testRecurrence, out EventRecurrenceType eventRecurrenceType, out byte recurrence, out byte dayOccurenceInMonth)
        {

            switch (testRecurrence)
            {
                // Daily schedules leave DayOccurenceInMonth at 0; the date calculations use it
                // only for MonthlyByDay.
                case EmergencyTestRecurrence.Weekly:
                    eventRecurrenceType = EventRecurrenceType.Daily;
                    recurrence = 7;
                    dayOccurenceInMonth = 0;
                    break;
                case EmergencyTestRecurrence.BiWeekly:

                    eventRecurrenceType = EventRecurrenceType.Daily;
                    recurrence = 14;
                    dayOccurenceInMonth = 0;
                    break;
                // All four month-based cases share MonthlyByDay and occurrence 1 and differ only
                // in the month step.
                case EmergencyTestRecurrence.Monthly:

                    eventRecurrenceType = EventRecurrenceType.MonthlyByDay;
                    recurrence = 1;
                    dayOccurenceInMonth = 1;
                    break;

                case EmergencyTestRecurrence.Quarterly:

                    eventRecurrenceType = EventRecurrenceType.MonthlyByDay;
                    recurrence = 3;
                    dayOccurenceInMonth = 1;
                    break;
                case EmergencyTestRecurrence.SemiAnnually:
                    eventRecurrenceType = EventRecurrenceType.MonthlyByDay;
                    recurrence = 6;
                    dayOccurenceInMonth = 1;
                    break;
                case EmergencyTestRecurrence.Annually:
                    eventRecurrenceType = EventRecurrenceType.MonthlyByDay;
                    recurrence = 12;
                    dayOccurenceInMonth = 1;
                    break;
                // Manual and any other unlisted value land here and throw, which is why callers
                // test for Manual first.
                default:
                    throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.
                        I18NStringKey.GV_DAOUTILITY_INVALID_EMERGENCY_TEST_RECURRENCE);
            }
        }
        /// <summary>
        /// Returns the next date on which this group's function or duration test runs, or null when
        /// that test type is set to Manual or no matching schedule exists on the timeclock.
        /// </summary>
        public DateTime? GetNextExecutionDateTime(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting testType)
        {
            DateTime? returnValue = null;
            Domain currentDomain = this.BelridorParent as Domain;
            EmergencyTestRecurrence testRecurrence = EmergencyTestRecurrence.Weekly;

            if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function)
            {
                testRecurrence = currentDomain.FunctionTestRecurrence;
            }
            else if (testType == Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration)
            {
                testRecurrence = currentDomain.DurationTestRecurrence;
            }

            // Guarding Manual here keeps GetSchedule from reaching the throwing default branch of
            // GetEventRecurrenceForTestRecurrence.
            if (testRecurrence != EmergencyTestRecurrence.Manual)
            {
                returnValue = GetNextExecutionDateTime(GetSchedule(testType ));
            }

            return returnValue;
        }

        private static DateTime? GetNextExecutionDateTime(RecurringExceptionSchedule schedule)
        {
            // Uses today's local date at midnight as the reference, so the result is a date with
            // no time of day.
            return GetNextExecutionDateTime(schedule, DateTime.Now.Date);
        }

        /// <summary>
        /// Finds the first scheduled date on or after startDate: a start date still ahead is
        /// returned unchanged, Daily schedules step from the first matching weekday in whole
        /// intervals, and MonthlyByDay schedules step by months from the first matching weekday
        /// occurrence.
        /// </summary>
        private static DateTime? GetNextExecutionDateTime(RecurringExceptionSchedule schedule, DateTime startDate)
        {
            DateTime? returnValue = null;

            // A missing schedule gives null rather than an exception, which callers can pass
            // straight through.
            if (schedule == null)
            {
                return null;
            }

            // The schedule's start year, month and day become a midnight DateTime, so comparisons
            // against startDate are date to date.
            DateTime scheduleStartTime = new DateTime(schedule.StartYear, (int)schedule.StartMonth, schedule.StartDate);

            DateTime date = startDate;
            
            // checking if the schedule start date is in the past
            if (scheduleStartTime > date)
            {
                // While the schedule has not started yet, its start date is returned as stored,
                // without moving it to the configured weekday.
                return scheduleStartTime;
            }

            EventRecurrenceType eventRecurrence = schedule.RecurrenceType;
            byte dayOccurenceInMonth = schedule.DayOccurenceInMonth;
            byte recurrence = schedule.Recurrence;
            byte dayOfWeek = schedule.DayOrDate;

            // Any recurrence type other than Daily and MonthlyByDay leaves the result null.
            switch (eventRecurrence)
            {
                case EventRecurrenceType.Daily:      //CLOUD-1018 读取的时候严重错误                          
                    int addDay = 0;
                    // DayOrDate minus one is compared with the .NET DayOfWeek index, where Sunday
                    // is 0, to find the first target weekday on or after the start date.
                    if ((byte)scheduleStartTime.DayOfWeek > dayOfWeek - 1)//同一周前面的时间
                    {
                        // Example: start on a Wednesday (index 3) with DayOrDate 2, target index
                        // 1; since 3 is greater than 1, addDay is 7 minus 3 plus 2 minus 1, which
                        // is 5, landing on the next Monday.
                        addDay = 7 - (byte)scheduleStartTime.DayOfWeek + dayOfWeek - 1;//添加那周剩余
                    }
                    else
                    {
                        // Example: start on a Monday (index 1) with DayOrDate 5, target index 4,
                        // gives addDay 3, the Thursday of the same week; an equal index gives 0.
                        addDay = dayOfWeek - 1 - (byte)scheduleStartTime.DayOfWeek;
                    }
                    returnValue = scheduleStartTime.Date.AddDays(addDay);
                    // Example with a 7 day step: first occurrence on day 0 and today day 10 gives
                    // 10 mod 7, which is 3, so the next run is today plus 4, day 14; when today is
                    // before the first occurrence the remainder is negative and the first
                    // occurrence stays the result.
                    int tempDay = date.Subtract(returnValue.Value).Days % recurrence;
                    if (tempDay > 0)
                    {
                        returnValue = date.AddDays(recurrence - tempDay);
                    }
                    else if (tempDay == 0)
                    {
                        // A remainder of 0 means today is itself a scheduled day, so today is
                        // returned.
                        returnValue = date;
                    }
                    break;
                case EventRecurrenceType.MonthlyByDay:
                    // Locates the configured weekday occurrence inside the schedule's start month
                    // as the first candidate.
                    returnValue = CalculateDateOfMonth(scheduleStartTime, dayOccurenceInMonth, dayOfWeek);

                    // the date that we calculated may not match up with the date that the user has entered.
                    // eg. date is 5/1/2008 and dayofweek is Tuesday and now we have to calculate the date of the month; 
                    // solution is to calculate date of the 5/1/2008+1 month
                    // we can straight away calculate like this because this is the date that was chosen by the user.

                    if (scheduleStartTime.Day > returnValue.Value.Day)
                    {
                        // When the start day lies after that occurrence, the first real run falls
                        // in the following month.
                        returnValue = CalculateDateOfMonth(scheduleStartTime.AddMonths(1), dayOccurenceInMonth, dayOfWeek);
                    }

                    // we have the date of the month now. but the date may be from the past.
                    // eg. 
                    //  schedule is for Dali Emergency Test for quarter with day of week Tuesday and day occurence in month 1st; and chosen date is 5/1/2008. 
                    //  date of the month is already set; so we have 5/1/2008
                    //  but lets say the program is executed on 10/1/2008; so the date is wrong.
                    //  The required date is 10/1/2008;
                    //  to calculate the date pass the month difference say 4 months with recurrence factor 3 quarterly; so the required date is 7/1/2008 ;The recurrence doesnt match.
                    //  needs to be incremented by 1 course to get 10/1/2008 which matches the recurrence set

                    int monthDiff = ((date.Year - returnValue.Value.Year) * 12) + date.Month - returnValue.Value.Month;

                    // we need 10/1/2008 
                    int moduloLeft = monthDiff % recurrence;

                    if (moduloLeft > 0)
                    {
                        // Example: first occurrence in month 2, today in month 6, step 3; the
                        // month difference is 4, remainder 1, so the candidate moves 2 months
                        // ahead to month 8.
                        returnValue = CalculateDateOfMonth(date.AddMonths(recurrence - moduloLeft), dayOccurenceInMonth, dayOfWeek);
                    }
                    else
                    {
                        // A remainder of 0 means the current month is a scheduled month, so its
                        // occurrence is the candidate.
                        returnValue = CalculateDateOfMonth(date, dayOccurenceInMonth, dayOfWeek);
                    }

                    // the system date may be 10/10/08 whereas the last execution date may be 10/1/08 for quarterly recurrence; 
                    // this may result in passing dates. so we need to check that and pass the next date i.e 1/1/2009
                    if (DateTime.Compare(date, returnValue.Value) > 0)
                    {
                        // When that month's occurrence has already passed today, one full step of
                        // months is added, for example from month 6 to month 9 on a 3 month plan.
                        returnValue = CalculateDateOfMonth(returnValue.Value.AddMonths(recurrence), dayOccurenceInMonth, dayOfWeek);
                    }

                    break;
                default:
                    break;
            }

            return returnValue;
        }


        /// <summary>
        /// Combines both checks into flag values: None, Function, Duration, or both together when
        /// each test type is overdue.
        /// </summary>
        internal EmergencyTestPastDueType IsEmergencyTestPastDue(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.DaliEmergencyTestResult daliEmergencyTestResult)
        {
            EmergencyTestPastDueType returnValue = EmergencyTestPastDueType.None;

            if (IsFunctionEmergencyTestPastDue(daliEmergencyTestResult))
            {

                // Flags are added with bitwise or, so the duration check below can add its flag
                // without clearing this one.
                returnValue |= EmergencyTestPastDueType.Function;
            }

            if (IsDurationEmergencyTestPastDue(daliEmergencyTestResult))
            {

                returnValue |= EmergencyTestPastDueType.Duration;
            }
            return returnValue;

        }


        /// <summary>
        /// A Manual duration setting short-circuits to false before any schedule is looked up,
        /// since the lookup would throw on that value.
        /// </summary>
        internal bool IsDurationEmergencyTestPastDue(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.DaliEmergencyTestResult daliEmergencyTestResult)
        {
            bool returnValue = false;

            if (this.Domain.DurationTestRecurrence != EmergencyTestRecurrence.Manual && IsEmergencyTestPastDue(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration, daliEmergencyTestResult))
            {
                returnValue = true;
            }


            return returnValue;
        }


        /// <summary>
        /// Same pattern as IsDurationEmergencyTestPastDue for the function test, using the Domain's
        /// function recurrence.
        /// </summary>
        internal bool IsFunctionEmergencyTestPastDue(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.DaliEmergencyTestResult daliEmergencyTestResult)
        {
            bool returnValue = false;

            if (this.Domain.FunctionTestRecurrence != EmergencyTestRecurrence.Manual && IsEmergencyTestPastDue(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function, daliEmergencyTestResult))
            {
                returnValue = true;
            }


            return returnValue;
        }

        /// <summary>
        /// Decides whether the most recent scheduled run before today has no recorded execution: it
        /// finds the last scheduled date strictly before today and reports true when the last
        /// recorded test time is earlier than it.
        /// </summary>
        private bool IsEmergencyTestPastDue(Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting testType, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.DaliEmergencyTestResult daliEmergencyTestResult)
        {
            RecurringExceptionSchedule schedule = GetSchedule(testType);

            if (schedule == null)
            {
                // No schedule on the timeclock means nothing can be overdue.
                return false;
            }

            DateTime scheduleStartTime = new DateTime(schedule.StartYear, (int)schedule.StartMonth, schedule.StartDate);

            // Stays at DateTime.MinValue when there is no result or no timestamp for this test
            // type, so any scheduled date already passed counts as missed.
            DateTime lastExecutionTime = default(DateTime);

            // Today at midnight; scheduled dates are also midnight values, while the recorded
            // timestamp may include a time of day.
            DateTime systemTime = DateTime.Now.Date;

            // checking if the schedule start date is in the past
            if (scheduleStartTime > systemTime)
            {
                // A schedule starting after today has had no run yet, so it cannot be overdue.
                return false;
            }

            EventRecurrenceType eventRecurrence = schedule.RecurrenceType;
            byte recurrence = schedule.Recurrence;
            byte dayOccurenceInMonth = schedule.DayOccurenceInMonth;
            byte dayOfWeek = schedule.DayOrDate;

            // Only the timestamp that belongs to the test type being checked is used; the other
            // one is ignored.
            if (testType == Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Function && daliEmergencyTestResult != null)
            {
                if (daliEmergencyTestResult.FunctionTestTimeStamp != null)
                { 
                    lastExecutionTime = (DateTime)daliEmergencyTestResult.FunctionTestTimeStamp;
                }
            }
            if (testType == Gulliver.InfoObjects.ReferenceInfo.LevelValuesForDaliEmergencyTesting.Duration && daliEmergencyTestResult != null)
            {
                if (daliEmergencyTestResult.DurationTestTimeStamp != null)
                { 
                    lastExecutionTime = (DateTime)daliEmergencyTestResult.DurationTestTimeStamp;
                }
            }

            switch (eventRecurrence)
            {
                case EventRecurrenceType.Daily://CLOUD-1018 读取的时候严重错误
                    int addDay = 0;
                    // Same first-weekday search as the Daily case in GetNextExecutionDateTime,
                    // anchored on DayOrDate minus one as a .NET DayOfWeek index.
                    if ((byte)scheduleStartTime.DayOfWeek > dayOfWeek - 1)//同一周前面的时间
                    {
                        addDay = 7 - (byte)scheduleStartTime.DayOfWeek + dayOfWeek - 1;//添加那周剩余
                    }
                    else
                    {
                        addDay = dayOfWeek - 1 - (byte)scheduleStartTime.DayOfWeek;
                    }
                    var dayofweek = scheduleStartTime.Date.AddDays(addDay);
                    // Days since the first occurrence modulo the step, for example 10 mod 7, which
                    // is 3.
                    var moduloLeftDay = systemTime.Subtract(dayofweek).Days % recurrence;

                    // Moving back by the remainder gives the latest scheduled day on or before
                    // today: today day 10 becomes day 7.
                    var compareDay = systemTime.AddDays(-moduloLeftDay);

                    // if compareDay date is greater than system date, compute 1 recurrence before compareDay date
                    if (DateTime.Compare(systemTime, compareDay) <= 0)
                    {
                        // When today is itself a scheduled day, its run may still be ahead, so the
                        // check moves to the run one step earlier, day 14 back to day 7.
                        compareDay = compareDay.AddDays(-1 * recurrence);
                    }

                    // Overdue only when the last test came before that scheduled day and the day
                    // is already behind today; a test recorded on day 7 at any hour is not earlier
                    // than day 7 at midnight, so it counts as done.
                    if (DateTime.Compare(lastExecutionTime, compareDay) < 0 &&
                        DateTime.Compare(compareDay, systemTime) < 0)
                    {
                        return true;
                    }

                    break;
                case EventRecurrenceType.MonthlyByDay:
                    // Same first-occurrence rule as GetNextExecutionDateTime: the weekday
                    // occurrence in the start month, moved to the next month when the start day is
                    // later.
                    DateTime date = CalculateDateOfMonth(scheduleStartTime, dayOccurenceInMonth, dayOfWeek);

                    // the date that we calculated may not match up with the date that the user has entered.
                    // eg. date is 5/1/2008 and dayofweek is Tuesday and now we have to calculate the date of the month; 
                    // solution is to calculate date of the 5/1/2008+1 month
                    // we can straight away calculate like this because this is the date that was chosen by the user.

                    if (scheduleStartTime.Day > date.Day)
                    {
                        // Example: a start day of 20 with the occurrence on day 5 of that month
                        // moves the first run to the next month's occurrence.
                        date = CalculateDateOfMonth(scheduleStartTime.AddMonths(1), dayOccurenceInMonth, dayOfWeek);
                    }

                    // we have the date of the month now. but the date may be from the past.
                    // eg. 
                    //  schedule is for Dali Emergency Test for quarter with day of week Tuesday and day occurence in month 1st; and chosen date is 5/1/2008. 
                    //  date of the month is already set; so we have 5/1/2008
                    //  but lets say the program is executed on 10/1/2008; so the date is wrong.
                    //  The required date is 10/1/2008;
                    //  to calculate the date pass the month difference say 4 months with recurrence factor 3 quarterly; so the required date is 7/1/2008 ;The recurrence doesnt match.
                    //  needs to be incremented by 1 course to get 10/1/2008 which matches the recurrence set

                    int monthDiff = ((systemTime.Year - date.Year) * 12) + systemTime.Month - date.Month;

                    // we need 10/1/2008 
                    int moduloLeft = monthDiff % recurrence;

                    // Going back by the month remainder lands in the latest scheduled month: first
                    // run in month 2, today in month 6, step 3, remainder 1, gives the occurrence
                    // in month 5.
                    DateTime compare = CalculateDateOfMonth(systemTime.AddMonths(-moduloLeft), dayOccurenceInMonth, dayOfWeek);

                    // if compare date is greater than system date, compute 1 recurrence before compare date
                    if (DateTime.Compare(systemTime, compare) <= 0)
                    {
                        // If today is on or before that month's occurrence, the previous scheduled
                        // month is used instead, here month 2.
                        compare = CalculateDateOfMonth(compare.AddMonths(-1 * recurrence), dayOccurenceInMonth, dayOfWeek);
                    }

                    // Overdue when the recorded test came before that occurrence and the
                    // occurrence is strictly before today.
                    if (DateTime.Compare(lastExecutionTime, compare) < 0 &&
                        DateTime.Compare(compare, systemTime) < 0)
                    {
                        return true;
                    }

                    break;
            }

            // Reached when the recurrence type is neither Daily nor MonthlyByDay or when the last
            // scheduled run was covered by a recorded test.
            return false;
        }

        /// <summary>
        /// Asks CalculateDayOfMonth for the day number of the given weekday occurrence in the month
        /// of dateTime and builds that date at midnight; the day and time of dateTime do not affect
        /// the result.
        /// </summary>
        private static DateTime CalculateDateOfMonth(System.DateTime dateTime, byte weekOfMonth, byte dayOfWeek)
        {
            int dayOfMonth = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicUtilities.CalculateDayOfMonth(dateTime, (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth)(weekOfMonth), (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)(dayOfWeek));

            // Throws ArgumentOutOfRangeException if the returned day number does not exist in that
            // month.
            return new DateTime(dateTime.Year, dateTime.Month, dayOfMonth);
        }
        /// <summary>
        /// Loads the DALI emergency switch leg controllers for this group and then restores the
        /// clean state if the group was clean before, so a lazy load does not make it look
        /// modified.
        /// </summary>
        private void FetchDaliEmergencySwitchLegControllerForThisTestGroup()
        {
            bool wasDirty = false;
            // The dirty flag is captured before the list is created, because creating and filling
            // the list may mark the group dirty.
            wasDirty = IsDirty;

            daliEmergencySwitchLegControllers = new AssociationList<DaliEmergencySwitchLegController, DaliEmergencyTestGroup>(this, "ControllersAssignedToDaliEmergencyTestGroup");

            // A group not yet saved has no rows to read, so it just gets an empty list.
            if (!IsNew)
            {
                using (IDBProvider database =
                       Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_DaliEmgncySlcAsndToTestGrp"))
                {
                    // reader
                    database.Add("@InpDaliEmergencyTestGroupId", Id);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = database.ExecuteReader();
                    while (reader.Read())
                    {
                        // create
                        DaliEmergencySwitchLegController daliEmergencySwitchLegController = (DaliEmergencySwitchLegController)SwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // create new or load into collection
                        daliEmergencySwitchLegControllers.LoadItem(daliEmergencySwitchLegController);
                    }
                }
            }

            // Only a group that was clean before the load is marked clean again; earlier unsaved
            // changes keep it dirty.
            if (!wasDirty)
            {
                this.MarkClean();
            }
        }

        /// <summary>
        /// Loads the timeclock associations with events suppressed, adds each through
        /// AssignItemInternal, puts back each association's own clean state and marks it persisted,
        /// then restores this group's dirty flag and event setting.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisTestGroup()
        {
            bool wasDirty = false;
            // The previous suppression setting is kept so that a caller already suppressing
            // events, such as InitializeFromDatabase, is not switched back on.
            bool wasEventFired = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;

            // The list is assigned before the query, so when AssignItemInternal reads
            // TimeclockAssignableObjectAssociations it finds this list and does not start a second
            // fetch.
            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, IDomainObjectFrameworkConstants.TimeclockAssignableObjectAssociations);
            if (!IsNew)
            {
                using (IDBProvider database =
                       Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    // reader
                    database.Add("@InpAssignableObjectAssignedToID", Id);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = database.ExecuteReader();
                    while (reader.Read())
                    {
                        // create
                        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // create new or load into collection

                        // This line has to be moved here because load item will fire the event since the object was dirty
                        bool wasAssociationDirty = timeclockAssignableObjectAssociation.IsDirty;

                        // AssignItemInternal is used instead of LoadItem, which can leave the
                        // association dirty; its prior state was saved just above.
                        AssignItemInternal(timeclockAssignableObjectAssociation);

                        // Since we are loading from the database, we need to mark the item unmodified...as it is just like it comes from the database

                        if (!wasAssociationDirty)
                        {
                            // An association that was clean before being added is marked clean
                            // again, since it matches the database.
                            timeclockAssignableObjectAssociation.MarkClean();
                        }
                        // Just because we assigned it to another object, it should be marked as old.
                        timeclockAssignableObjectAssociation.MarkOld();
                    }
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }
            // Restores exactly the suppression setting found on entry rather than forcing it off.
            SuppressEvent = wasEventFired;
        }

        /// <summary>
        /// Same load pattern as FetchDaliEmergencySwitchLegControllerForThisTestGroup and the same
        /// stored procedure, but the rows are kept as plain SwitchLegController items in their own
        /// list.
        /// </summary>
        private void FetchSwitchLegControllerForThisTestGroup()
        {
            bool wasDirty = false;
            wasDirty = IsDirty;

            switchLegControllers = new AssociationList<SwitchLegController, DaliEmergencyTestGroup>(this, "SwitchLegControllersAssignedToDaliEmergencyTestGroup");

            if (!IsNew)
            {
                using (IDBProvider database =
                       Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_DaliEmgncySlcAsndToTestGrp"))
                {
                    // reader
                    database.Add("@InpDaliEmergencyTestGroupId", Id);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = database.ExecuteReader();
                    while (reader.Read())
                    {
                        // create
                        SwitchLegController switchLegController = SwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // create new or load into collection
                        switchLegControllers.LoadItem(switchLegController);
                    }
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }
        }

        /// <summary>
        /// Same load pattern for emitter controllers, using the emitter controller procedure with
        /// the group's id as the parameter.
        /// </summary>
        private void FetchEmitterControllerForThisTestGroup()
        {
            bool wasDirty = false;
            wasDirty = IsDirty;

            emitterControllers = new AssociationList<EmitterController, DaliEmergencyTestGroup>(this, "EmitterControllersAssignedToDaliEmergencyTestGroup");

            if (!IsNew)
            {
                using (IDBProvider database =
                       Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_EmitterControllersAsndToTestGrp"))
                {
                    // reader
                    database.Add("@InpDaliEmergencyTestGroupId", Id);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = database.ExecuteReader();
                    while (reader.Read())
                    {
                        // create
                        EmitterController emitterController = EmitterController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // create new or load into collection
                        emitterControllers.LoadItem(emitterController);
                    }
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }
        }

        /// <summary>
        /// Accepts only timeclock assignable object associations and loads them through LoadItem on
        /// the lazily fetched list; every other object type throws.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;
                default:
                    throw
                        new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(
                            Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DOM_InvalidObjectType, typeof(DaliEmergencyTestGroup).ToString());
            }
        }
        #endregion Associations
    }
}
