/*
 * Represents one emergency test schedule belonging to a DaliEmergencyTestGroup: its test type, an
 * execution-time value and a container of timeclock event schedules. New schedules come from
 * Create, which names them from the test type; the constructor then adds a recurring day schedule.
 * Stored schedules come through Fetch or the reader-based loaders. These check the delete manager
 * and the cache before reading a row, and the initialized object is added to the cache.
 * SetPropertyInternal handles ExecutionTime itself, running business-rule prevalidation before
 * storing the value and marking it dirty. WriteProperties serializes the stored columns, and
 * CanTransferToProcessor gates transfer on a feature flag and on devices assigned to the parent
 * group.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DaliEmergencyTestSchedule
    /// </summary>
    public class DaliEmergencyTestSchedule : ProjectDomainObjectBase
    {
        #region Private Properties

        [ObjectStateCopy]
        private uint executionTime;
        /// <summary>
        /// Created on first access of ScheduleContainer and not replaced afterwards.
        /// </summary>
        private TimeClockEventScheduleContainer scheduleContainer;

        #endregion //Private Properties

        /// <summary>
        /// Default execution-time values chosen by test type in the public constructor; any type
        /// other than Function gets ExecutionTimeForDurationTest.
        /// </summary>
        public const uint ExecutionTimeForFunctionalTest = 120;
        public const uint ExecutionTimeForDurationTest = 135;

        #region Public Constructor
        /// <summary>
        /// Default Constructor for DaliEmergencyTestSchedule object.
        /// </summary>
        private DaliEmergencyTestSchedule()
        {
            // Used only by FetchInternal, which fills the object from the database afterwards, so
            // only the object type is set here.
            ObjectType = ObjectType.DaliEmergencyTestSchedule;
        }

        /// <summary>
        /// CreateDaliEmergencyTestSchedule Constructor
        /// Use this routine to create the new object DaliEmergencyTestSchedule
        /// </summary>
        public DaliEmergencyTestSchedule(DaliEmergencyTestType testType, string name, DaliEmergencyTestGroup parent)
            : base(ObjectType.DaliEmergencyTestSchedule, name, parent)
        {
            TestType = testType;
            // Function gets 120; every other test type gets 135.
            ExecutionTime = (uint)(testType == DaliEmergencyTestType.Function ? ExecutionTimeForFunctionalTest : ExecutionTimeForDurationTest);
            // Every newly created schedule starts with one recurring day schedule in its
            // container; schedules loaded from the database do not get one from this path.
            ScheduleContainer.CreateNewTimeClockEventSchedule(TimeclockEventScheduleType.ByDay);
        }

        #endregion //Public Constructor

        #region Public Properties
        /// <summary>
        /// ExecutionTime - Getter Setter Property
        /// </summary>
        public uint ExecutionTime
        {
            get
            {
                return executionTime;
            }

            set
            {
                // Writes through SetProperty rather than assigning the field directly.
                SetProperty("ExecutionTime", value);
            }
        }

        /// <summary>
        /// TestType - Getter Setter Property
        /// </summary>
        public DaliEmergencyTestType TestType { get; private set; }

        /// <summary>
        /// ScheduleContainer - Getter Only Property
        /// </summary>
        public TimeClockEventScheduleContainer ScheduleContainer
        {
            get
            {
                // The container exists only once something reads this property, as the constructor
                // and DeleteDescendants do.
                if (scheduleContainer == null)
                {
                    scheduleContainer = new TimeClockEventScheduleContainer(this, "DaliEmergencyTestSchedule");
                }

                return scheduleContainer;
            }
        }

        /// <summary>
        /// Property that describes the order of the item within the parent's child list.  Must be implemented by the derived class.
        /// </summary>
        public override int SortOrder
        {
            get
            {
                return sortOrder;
            }

            internal set
            {
                // The change notification is raised only when the value actually differs.
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }

        #endregion // Public Properties

        #region DB and Deserialization Methods

        /// <summary>
        /// Deletes all of the object's descendants from the container.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Clearing goes through the property, so an empty container is created first if none
            // existed.
            ScheduleContainer.Clear();
        }

        /// <summary>
        /// Initializes the DaliEmergencyTestSchedule object from the database (or other source)
        /// </summary>
        /// <param name="reader">Data Reader object.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled from the row so loading raises no
            // change notifications. The previous suppression state is restored afterwards rather
            // than being forced to false.
            bool oldSuppress = this.SuppressEvent;
            this.SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("Id");
            this.name = reader.GetString("Name");
            // The parent is held as a ReferenceLazyLoad over ParentID, with
            // DaliEmergencyTestGroup.Fetch as its loader.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), DaliEmergencyTestGroup.Fetch));
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            // Fields are written directly, bypassing SetPropertyInternal, so no prevalidation or
            // dirty marking happens on load.
            this.executionTime = reader.GetNotNullUInt32("ExecutionTime");
            // The stored byte is cast straight to the enum with no range check.
            this.TestType = (DaliEmergencyTestType)reader.GetByte("TestType");

            // MarkOld runs only after every field is set, and the object is cached last, so a
            // cached instance from this path is fully populated.
            MarkOld();
            this.SuppressEvent = oldSuppress;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Create/Fetch DaliEmergencyTestSchedule object from reader/Database
        /// </summary>
        /// <returns>Created/Fetched DaliEmergencyTestSchedule object</returns>
        internal static DaliEmergencyTestSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the row first, so a cached instance is returned without using
            // the rest of the row.
            return FetchInternal(reader.GetNotNullUInt32("Id"), reader);
        }

        /// <summary>
        /// Create objects from the given <see cref="IBelridorDataReader"/>
        /// </summary>
        /// <param name="reader">Data Reader</param>
        internal static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an invalid-argument exception naming the parameter.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DeserializeReaderIsNull, "reader");
            }

            // The outer loop walks every result set of the reader and the inner loop every row,
            // creating or reusing each schedule. The returned objects are discarded, since this
            // call exists to fill the cache.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion DB and Deserialization Methods 

        #region Fetch/Create methods

        /// <summary>
        /// Fetch DaliEmergencyTestSchedule object from the database
        /// </summary>
        /// <param name="id">The Dali Emergency Test Schedule Id that needs to be fetched</param>
        /// <returns>Fetched DaliEmergencyTestSchedule object</returns>
        public static DaliEmergencyTestSchedule Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Fetch DaliEmergencyTestSchedule object
        /// </summary>
        /// <param name="id">Id of the DaliEmergencyTestSchedule that needs to be fetched</param>
        /// <param name="reader">Database data reader/null</param>
        /// <returns>DaliEmergencyTestSchedule object</returns>
        private static DaliEmergencyTestSchedule FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted objects should not be retrieved.
            if (DeleteManager.IsContained(ObjectType.DaliEmergencyTestSchedule, id))
            {
                // Ids held by the delete manager yield null even when a cached or stored copy
                // exists.
                return null;
            }

            // The cache is checked before the database so each id maps to one shared instance.
            DaliEmergencyTestSchedule domainObject = Cache.GetCache().Get(ObjectType.DaliEmergencyTestSchedule, id) as DaliEmergencyTestSchedule;
            if (domainObject == null)
            {
                domainObject = new DaliEmergencyTestSchedule();

                // With no reader the row is queried by id; with a reader the current row is used
                // as is, so it must carry this id.
                if (reader == null)
                {
                    domainObject.DBFetch(id);
                }
                else
                {
                    domainObject.InitializeFromDatabase(reader);
                }
            }

            // Both cached and freshly loaded objects pass through ValidateAndReturn.
            return ValidateAndReturn(domainObject);
        }

        /// <summary>
        /// Fetches the Dali Emergency Test Schedule information from DB
        /// </summary>
        /// <param name="id">The Dali Emergency Test Schedule Id that needs to be fetched</param>
        private void DBFetch(uint id)
        {
            using (IDBProvider statementProvider = DataAccessManager.NewProjectProvider("sel_DaliEmergencyTestSchedule"))
            {
                // Add parameter
                statementProvider.Add("@InpID", id);

                // Fetch from DB
                IBelridorDataReader reader = statementProvider.ExecuteReader();

                // If no row matches, the object keeps its defaults and is not added to the cache.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Create a new <see cref="DaliEmergencyTestSchedule"/> object
        /// </summary>
        /// <param name="belridorParent">DaliEmergencyTestGroup object to which the new <see cref="DaliEmergencyTestSchedule"/> belongs to</param>
        /// <returns>New DaliEmergencyTestSchedule object</returns>
        internal static DaliEmergencyTestSchedule Create(DaliEmergencyTestType testType, DaliEmergencyTestGroup belridorParent)
        {
            // A null parent is rejected before any name is built.
            if (belridorParent == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PodGroupIsNull);
            }

            string testTypeString = BelridorEnum.GetValueString(testType, null);
            // The name joins the test type's enum value string and the localized Test string with
            // a single space.
            return new DaliEmergencyTestSchedule(testType, testTypeString + " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Test), belridorParent);
        }

        #endregion Fetch/Create methods

        #region Overloaded Methods

        /// <summary>
        /// Performs same function being inherited but sets the event arguments to suppress providing undo capabilities.
        /// This routine is virtual and can be recursive.
        /// </summary>
        /// <param name="propertyName">Name of the property to set</param>
        /// <param name="propertyValue">Value to set to the property</param>
        /// <returns>Old Property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            // Only ExecutionTime is handled here; every other property name falls through to the
            // base implementation.
            if (propertyName == "ExecutionTime")
            {
                oldValue = this.executionTime;
                // Convert.ToUInt32 throws for negative or out-of-range numbers and for unparsable
                // strings instead of wrapping.
                uint uintValue = Convert.ToUInt32(propertyValue);
                // Setting the same value raises no change event and marks nothing dirty, but the
                // old value is still returned.
                if (this.executionTime != uintValue)
                {
                    this.executionTime = uintValue;
                    this.RaisePropertyChangeAndMarkDirty("ExecutionTime");
                }
            }
            else
            {
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldValue;
        }

        /// <summary>
        /// Performs the serialization of a DaliEmergencyTestSchedule object.  Overriding any base class functionality and adding local serialization
        /// if necessary.
        /// </summary>
        /// <param name="writer">An object used to write properties.</param>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // Id is always written, so a deleted schedule serializes as its id alone.
            if (!this.IsDeleted)
            {
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("Name", this.Name);
                writer.Write("ExecutionTime", this.ExecutionTime);
                writer.Write("TestType", (byte)TestType);
            }
        }

        /// <summary>
        /// Transferable only when the feature is enabled and the parent test group has assigned devices
        /// </summary>
        /// <returns>True if can transfer to the processor.</returns>
        internal override bool CanTransferToProcessor()
        {
            bool parentAssignedToDevices = false;
            // The feature flag is checked first. The parent must then have at least one assigned
            // switch-leg controller or emitter controller, and the emitter check runs only when
            // there are no switch-leg controllers.
            if (Gulliver.FeatureFlagServiceProvider.FeatureFlagType.DaliEmergencyTesting.IsFeatureFlagEnabled()
                    && (((DaliEmergencyTestGroup)BelridorParent).GetAssignedSwitchLegControllers().Any()
                    || ((DaliEmergencyTestGroup)BelridorParent).GetAssignedEmitterControllers().Any()))
            {
                parentAssignedToDevices = true;
            }
            return parentAssignedToDevices;
        }

        #endregion Overloaded Methods
    }
}
