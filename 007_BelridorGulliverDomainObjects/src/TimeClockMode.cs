/*
 * Models time clock modes as cached project domain objects and keeps a list of them for each
 * domain. Objects come either from Create, for new modes, or from FetchInternal, which returns
 * null for ids pending deletion, reuses a cached instance when there is one, and otherwise fills a
 * fresh object from a database row and caches it. Each mode lazily loads its time clock event mode
 * associations, and assignment, unassignment and deletion all go through that list. Property
 * changes run business-rule pre-validation in SetPropertyInternal before the field is stored and
 * marked dirty. WriteProperties sends the stored fields, plus the id of the preset that calls the
 * mode, to a writer. TimeClockModeList fills itself from its domain's rows and builds new modes
 * through Create.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for project objects that represent Time Clock Modes.
    /// </summary>
    public class TimeClockMode : ProjectDomainObjectBase
    {
        // Written here from WriteProperties: the columns the mode is written to, the names its
        // InitializeFromDatabase reads back.
        private const string IDProp = "TimeClockModeID";
        private const string WhereUsedIdProp = "WhereUsedId";
        private const string ObjectTypeProp = "ObjectType";
        private const string ParentIdProp = "ParentDomainID";
        private const string ParentTypeProp = "ParentType";
        private const string DesignRevisionProp = "DesignRevision";
        private const string DatabaseRevisionProp = "DatabaseRevision";
        private const string SortOrderProp = "SortOrder";
        private const string NameProp = "Name";

        /// <summary>
        /// Localized description of the time clock mode type.
        /// </summary>
        private string description;

        /// <summary>
        /// Number of minutes component.
        /// </summary>
        private int randomizedMinutes;

        /// <summary>
        /// Application specific time clock mode type.
        /// </summary>
        private TimeClockModeType timeClockModeType;

        /// <summary>
        /// identifies if it is catch up mode or not.
        /// </summary>        
        private bool isCatchUpMode;

        /// <summary>
        /// List of time clock event mode associations of this mode.
        /// </summary>
        private AssociationList<TimeClockEventModeAssociation, TimeClockMode> timeClockEventModeAssociations;

        #region BusinessRules

        /// <summary>
        /// Runs once per type, before the first TimeClockMode is used, and registers three business
        /// rules with the rule framework: two bound to DeleteCommand and one on the Name property.
        /// Each rule carries the message key reported when it fails.
        /// </summary>
        static TimeClockMode()
        {
            CannotDeleteDefaultTimeClockModes.Create(typeof(DeleteCommand), typeof(TimeClockMode), I18NStringKey.DELETE_TIME_CLOCK_MODE_FAILED_DUE_TO_TIME_CLOCK_MODE_CANNOT_BE_DELETED_MESSAGE);
            CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent.Create(typeof(DeleteCommand), typeof(TimeClockMode), I18NStringKey.TIME_CLOCK_EVENT_DELETE_FAILED_TIME_CLOCK_FOR_EVENT_CANNOT_BE_DELETED_MESSAGE);
            // The property name string must match the real property name for the uniqueness rule
            // to apply to renames.
            UniqueName.Create(typeof(TimeClockMode), "Name", I18NStringKey.RENAME_FAILED_DUE_TO_CONSTRAINT);
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Private constructor to prevent object creation outside the domain.
        /// To be used only by Fetch and Create private methods.
        /// </summary>
        private TimeClockMode()
        {
            // Only the object type is set here; FetchInternal fills every other field afterwards
            // through DBFetch or InitializeFromDatabase.
            ObjectType = ObjectType.TimeClockMode;
        }

        /// <summary>
        /// Private constructor to prevent object creation outside the domain.
        /// To be used only by Fetch and Create private methods.
        /// </summary>
        /// <param name="name">OPTIONAL: Name of a existing time clock mode scene</param>
        /// <param name="belridorParent">Domain this DO belongs to </param>
        private TimeClockMode(string name, int randomizedMinutes, TimeClockModeType timeClockModeType, Domain belridorParent) : base(ObjectType.TimeClockMode, name, belridorParent)
        {
            // The fields are assigned directly rather than through the property setters, so no
            // change notification or dirty marking happens for them.
            this.randomizedMinutes = randomizedMinutes;
            this.timeClockModeType = timeClockModeType;            

            // Only CATCHUP_MODE turns the flag on; every other type leaves isCatchUpMode at false.
            if(this.timeClockModeType == TimeClockModeType.CATCHUP_MODE)
            {
                // This goes through the property setter rather than the field, so the change
                // passes through SetPropertyInternal, including rule pre-validation and change
                // notification.
                IsCatchUpMode = true;
            }

            // The description is derived from the type at construction; a type not handled in
            // SetDescription leaves it null.
            SetDescription(timeClockModeType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the localized description of the time clock mode type.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Whether this should be considered as a catch up mode or not.
        /// </summary>
        public bool IsCatchUpMode
        {
            get
            {
                return isCatchUpMode;
            }

            set
            {
                // The name passed here is the case label SetPropertyInternal switches on; a
                // mismatched name would fall through to the base handler.
                SetProperty("IsCatchUpMode", value);
            }
        }

        /// <summary>
        /// Get and set randomised minutes.
        /// </summary>
        public int RandomizedMinutes
        {
            get
            {
                return randomizedMinutes;
            }

            set
            {
                // Like IsCatchUpMode, the value is stored by SetPropertyInternal, which returns
                // early without marking dirty when the value is unchanged.
                this.SetProperty("RandomizedMinutes", value);
            }
        }

        /// <summary>
        /// Gets the presetid for the preset which is assigned to this mode
        /// </summary>        
        /// <returns>presetid. If not exist returns 0</returns>
        public uint PresetIdForProcessor
        {
            get
            {
                // Looks through the domain's global presets for an assignment that targets a
                // TimeClock with the TIME_CLOCK_CALL_MODE command and a level parameter equal to
                // this mode's id. For example, if this mode has id 7 and preset 12 holds such an
                // assignment with parameter 7, the result is 12. The scan is redone on every read.
                foreach (Preset presetObject in this.Domain.ObservableGlobalPresets)
                {
                    foreach (PresetAssignment presetAssignmentObject in presetObject.GetChildPresetAssignments())
                    {
                        if ((presetAssignmentObject.AssignableObject is TimeClock) && (presetAssignmentObject.AssignmentCommandType == AssignmentCommandType.TIME_CLOCK_CALL_MODE) && 
                            (presetAssignmentObject.LevelParameter.ParameterValue == this.Id))                                                    
                        {
                            return presetObject.Id;
                        }
                        else
                            continue;
                    }
                }
                // 0 is the value for "no preset calls this mode".
                return 0;
            }
        }

        /// <summary>
        /// Gets the time clock mode type of this time clock.
        /// </summary>
        public TimeClockModeType TimeClockModeType
        {
            get
            {
                return timeClockModeType;
            }
        }

        #endregion
        #region Association List

        /// <summary>
        /// Lazy loading Time Clock Event Mode Association List.
        /// </summary>
        private AssociationList<TimeClockEventModeAssociation, TimeClockMode> TimeClockEventModeAssociations
        {
            get
            {
                // A null field means the associations have not been loaded yet. After the first
                // load the list is kept, so later reads never query the database again.
                if (timeClockEventModeAssociations == null)
                {
                    FetchTimeClockEventModeAssociationsForThisMode();
                }

                return timeClockEventModeAssociations;
            }
        }
        
        #endregion
        #region Create/Fetch Methods
        
        /// <summary>
        /// Create a new instance of <see cref="TimeClockMode"/>. Use this method instead of
        /// constructor to get caching functionality.
        /// </summary>
        /// <param name="name">OPTIONAL:Time Clock Mode name</param> 
        /// <param name="randomizedMinutes">Number of randomised minutes for time clock</param>
        /// <param name="timeClockModeType">Mode type for time clock</param>
        /// <param name="belridorParent">Domain This Object belongs to</param>
        /// <returns>Instance of <see cref="TimeClockMode"/></returns>        
        internal static TimeClockMode Create(string name, int randomizedMinutes, TimeClockModeType timeClockModeType, Domain belridorParent)
        {
            // Builds the object through the full constructor, so the description and catch-up flag
            // follow from the given type.
            return new TimeClockMode(name, randomizedMinutes, timeClockModeType, belridorParent);
        }

        /// <summary>
        /// Create a new Time clock Mode Object if not already existing and cached,
        /// otherwise return cached one.
        /// </summary>
        /// <param name="reader">db reader</param>
        /// <returns>Newly created or cached version of the object</returns>
        internal static TimeClockMode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read first so FetchInternal can check the delete set and the cache before
            // reading any other column.
            return FetchInternal(GetTimeClockModeIdFromReader(reader), reader);
        }

        /// <summary>
        /// Internal fetch method for fetching time clock mode.
        /// </summary>
        /// <param name="id">Id of time clock mode to fetch</param>
        /// <param name="reader"> If object is being fetched from a list, then only reader is passed else pass null.</param>
        /// <returns>Return new time clock mode object if was not already in cache. otherwise returns cached object</returns>
        private static TimeClockMode FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids pending deletion return null rather than an object, so callers of Fetch and
            // CreateNewIfNotInCacheElseReturnCachedVersion must handle null.
            if(DeleteManager.IsContained(ObjectType.TimeClockMode, id))
            {
                return null;
            }

            // On a cache hit the existing instance is returned as is and the reader row is not
            // applied, so in-memory changes survive a reload.
            TimeClockMode timeClockModeObject = Cache.GetCache().Get(ObjectType.TimeClockMode, id) as TimeClockMode;
            
            if (timeClockModeObject == null)
            {
                timeClockModeObject = new TimeClockMode();

                // Without a reader the object runs its own query by id; with one it reads the
                // caller's current row.
                if (reader == null)
                {
                    timeClockModeObject.DBFetch(id);
                }
                else
                {
                    timeClockModeObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(timeClockModeObject);
        }

        /// <summary>
        /// Provides users of the library with a method to obtain a reference to
        /// a Time Clock Mode object. The method first checks the 
        /// cache and attempts to retrieve the object from there, if available.
        /// If not, then it is fetched from the persistant storage.
        /// </summary>
        /// <param name="id">Id of the Time Clock Mode object being fetched</param>
        /// <returns>An instance of Time Clock Mode  </returns>
        public static TimeClockMode Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Helper method to fetch Time Clock mode Id from the reader object
        /// </summary>        
        /// <param name="reader">Reference to <see cref="IBelridorDataReader"/> object</param>        
        /// <returns>Time Clock mode Id</returns>
        public static uint GetTimeClockModeIdFromReader(IBelridorDataReader reader)
        {
            // The call to Value assumes the column is present and not null.
            return reader.GetUInt32("TimeClockModeID").Value;
        }

        #endregion
        #region Data Access Methods

        /// <summary>
        /// Fetches time clock event mode associations of the time clock mode.
        /// </summary>
        private void FetchTimeClockEventModeAssociationsForThisMode()
        {
            // The current suppression and dirty state are saved so that loading existing
            // associations neither raises events nor leaves this mode dirty. Both are restored at
            // the end.
            bool wasObjectDirty = false;
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasObjectDirty = IsDirty;

            // The list is created before the IsNew check, so a new mode gets an empty list and the
            // lazy getter does not try to load it again.
            timeClockEventModeAssociations = new AssociationList<TimeClockEventModeAssociation, TimeClockMode>(this, "TimeClockEventModeAssociations");

            // A new mode has no rows in the database, so there is nothing to query.
            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TmClkEventModeAssociations"))
                {
                    dbProvider.Add("@InpTimeClockModeID", Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        TimeClockEventModeAssociation timeClockEventModeAssociation = TimeClockEventModeAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        // Null results are skipped, so only real associations reach the list.
                        if (timeClockEventModeAssociation != null)
                        {
                            // The child's flag is read before LoadItemInternal because adding the
                            // child to the list can change it.
                            bool wasChildDirty = timeClockEventModeAssociation.IsDirty;
                            LoadItemInternal(timeClockEventModeAssociation);

                            // Cache items don't have MarkClean called as SQL filter is applied on DB fetched association object.
                            if (!wasChildDirty)
                            {
                                timeClockEventModeAssociation.MarkClean();
                            }

                            // Marks the association as already stored, so it is not treated as new
                            // when the project is saved.
                            timeClockEventModeAssociation.MarkOld();
                        }
                    }
                }
            }

            // The mode is marked clean only if it was clean before the load, so edits made earlier
            // are kept.
            if (!wasObjectDirty)
            {
                MarkClean();
            }

            SuppressEvent = suppressEvent;
        }

        /// <summary>
        /// Method to fetch a time clock mode from db.
        /// </summary>
        /// <param name="id">id of the Time Clock Mode object being fetched</param>        
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TimeClockMode"))
            {
                dbProvider.Add("@InpTimeClockModeID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // When no row matches, the object keeps its defaults from the parameterless
                // constructor.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Loads the time clock event mode association item in the appropriate list.
        /// </summary>
        /// <param name="child"></param>
        /// <exception cref="ArgumentException">If the ObjectType is unknown
        /// indicating that the child object was not of a type that was expected
        /// by the scene mode event.</exception>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Only association children are accepted; a child of any other type ends in
            // BelridorInvalidArgumentException. LoadItem is used for rows read from storage, while
            // AssignItemInternal uses AddItem.
            if (child.ObjectType == ObjectType.DT_TMPSETONTIMECLOCKMODEASSOC)
            {
                // Going through the property triggers the lazy load first, so the child is added
                // to the fully loaded list.
                TimeClockEventModeAssociations.LoadItem((TimeClockEventModeAssociation)child);
                return;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.PARENT_IS_INVALID, new object[] { typeof(Link).ToString() });
        }

        /// <summary>
        /// Assign,TimeClockEventModeAssociation to their respective lists.
        /// </summary>
        /// <param name="child"></param>
        /// <exception cref="ArgumentException">If the ObjectType is unknown
        /// indicating that the child object was not of a type that was expected
        /// by the time clock mode.</exception>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Same type check as LoadItemInternal, but AddItem is used for a new assignment rather
            // than a loaded row.
            if (child.ObjectType == ObjectType.DT_TMPSETONTIMECLOCKMODEASSOC)
            {
                TimeClockEventModeAssociations.AddItem((TimeClockEventModeAssociation)child);
                return;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PARENT_IS_INVALID, new object[] { typeof(TimeClockMode).ToString() });
            }
        }

        /// <summary>
        /// Unassign, TimeClockEventModeAssociation to their respective lists.
        /// </summary>
        /// <param name="itemToUnassign"></param>
        /// <exception cref="ArgumentException">If the ObjectType is unknown
        /// indicating that the child object was not of a type that was expected
        /// by the time clock mode.</exception>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            // Removal goes through the lazily loaded list, so the stored associations are loaded
            // before the item is removed.
            if (itemToUnassign.ObjectType == ObjectType.DT_TMPSETONTIMECLOCKMODEASSOC)
            {
                TimeClockEventModeAssociations.RemoveItem((TimeClockEventModeAssociation)itemToUnassign);
                return;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PARENT_IS_INVALID, new object[] { typeof(TimeClockMode).ToString() });
            }
        }

        /// <summary>
        /// Sets the given <paramref name="propertyValue"/> to the properties and returns
        /// the old value.
        /// </summary>
        /// <param name="propertyName">name of the property which has to be changed</param>
        /// <param name="propertyValue">propertyvalue which has to be set</param>
        /// <returns>old value of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {            
            // Pre-validation runs before any field changes, and for every property name, including
            // those passed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            
            switch (propertyName)
            {
                // Returns the old value whether or not it changed. For example, with 5 stored,
                // setting "10" converts to 10, stores it, marks the object dirty and returns 5.
                // Setting 5 changes nothing and still returns 5.
                case "RandomizedMinutes":
                    object oldRandomizedMinutes = RandomizedMinutes;
                    if (RandomizedMinutes != Convert.ToInt32(propertyValue))
                    {
                        randomizedMinutes = Convert.ToInt32(propertyValue);
                        RaisePropertyChangeAndMarkDirty("RandomizedMinutes");
                    }
                    return oldRandomizedMinutes;

                // Convert.ToBoolean accepts values such as true or "True". Notification and dirty
                // marking happen only on an actual change.
                case "IsCatchUpMode":
                    object oldIsCatchUpMode = IsCatchUpMode;
                    if (IsCatchUpMode != Convert.ToBoolean(propertyValue))
                    {
                        isCatchUpMode = Convert.ToBoolean(propertyValue);
                        RaisePropertyChangeAndMarkDirty("IsCatchUpMode");
                    }
                    return oldIsCatchUpMode;

                // Other names, such as Name, are handled by the base class.
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// sets the time clock mode properties according to the reader.
        /// </summary>
        /// <param name="reader">IBelridorDataReader</param>        
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled from the row, so loading raises no
            // property changes. They are turned back on before MarkOld.
            SuppressEvent = true;

            id = reader.GetUInt32("TimeClockModeID").Value;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            // The where-used id comes from the row and is passed to SetWhereUsed before the other
            // fields are set.
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            randomizedMinutes = reader.GetNotNullInt32("RandomizedMinutes");
            isCatchUpMode = reader.GetBool("IsCatchUpMode");
            // The stored integer is cast straight to the enum, and the description is then rebuilt
            // from that type.
            timeClockModeType = (TimeClockModeType)reader.GetNotNullInt32("TimeClockModeType");

            SetDescription(timeClockModeType);

            sortOrder = reader.GetInt32("SortOrder").Value;

            // The parent is stored as a lazy reference with Domain.Fetch as the loader, so the
            // domain is fetched only when it is first used.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDomainID").Value, Domain.Fetch));

            // Mark the object as Not Dirty
            SuppressEvent = false;
            // Marks the object as already in the database, so a later save treats it as an
            // existing row.
            MarkOld();

            // The object is cached only after it is fully set up, so later FetchInternal calls
            // with this id return this same instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Deletes the object.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The associations are copied into a separate list first, so the loop does not depend
            // on any removal that deleting an association makes in this mode's list.
            List<TimeClockEventModeAssociation> listOfTimeClockModeAssociations = new List<TimeClockEventModeAssociation>();
            listOfTimeClockModeAssociations.AddRange(TimeClockEventModeAssociations.GetContents());
            foreach (TimeClockEventModeAssociation timeClockModeAssociationObject in listOfTimeClockModeAssociations)
            {
                timeClockModeAssociationObject.Delete();
            }

            // The base deletion runs only after every association has been deleted.
            base.DeleteInternal();
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Utility function to be used by the InvokeGetProjWriterData to transfer
        /// data to the writer being used to store to the database.
        /// </summary>
        /// <param name="writer">Instance of the writer object that will transfer the
        /// object related information to the database.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written. A deleted mode writes only its id, so its row can still be
            // identified.
            writer.Write(IDProp, Id);
            if (!IsDeleted)
            {
                writer.Write(WhereUsedIdProp, GetWhereUsedId());
                writer.Write(ObjectTypeProp, (ushort)this.ObjectType);
                writer.Write(ParentIdProp, this.BelridorParent.Id);
                writer.Write(ParentTypeProp, (ushort)this.BelridorParent.ObjectType);
                ushort designRevision = 1;
                writer.Write(DesignRevisionProp, designRevision);
                writer.Write(DatabaseRevisionProp, DatabaseRevision);
                writer.Write(SortOrderProp, SortOrder);
                writer.Write(NameProp, Name);
                // The minutes are narrowed to ushort and the type to byte, so values must fit
                // those ranges to be written unchanged; for example, 30 minutes is written as 30.
                writer.Write("RandomizedMinutes", (ushort)randomizedMinutes);
                writer.Write("TimeClockModeType", (byte)timeClockModeType);
                // Reading this property runs the preset scan, so the written preset id reflects
                // the assignments at write time.
                writer.Write("PresetIdForProcessor", this.PresetIdForProcessor);
                writer.Write("IsCatchUpMode", IsCatchUpMode);
            }
        }

        /// <summary>
        /// Uses the provided <see cref="IBelridorDataReader"/> to create/update all objects without loading children.
        /// </summary>
        /// <param name="reader">The data reader containing output from the database.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with BelridorInvalidArgumentException before any reading
            // starts.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NULL_ARGUMENT, new object[] { "reader" });               
            }

            // Iterate over every result set returned by the reader.
            do
            {
                while (reader.Read())
                {
                    // The returned object is discarded, since the goal is only to fill the cache
                    // with every row.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// To get the time clock event mode association for a time clock mode
        /// </summary>
        /// <returns>Readonly collection containing TimeClockEventModeAssociation</returns>
        internal ReadOnlyCollection<TimeClockEventModeAssociation> GetAssignedTimeClockEventModeAssociations()
        {            
            // Reading the property loads the associations on first use before returning them as a
            // read-only collection.
            return TimeClockEventModeAssociations.GetContents();
        }
        #endregion
        #region Other Methods

        /// <summary>
        /// Private method to set the TimeClockMode description
        /// </summary>
        /// <param name="timeClockModeType">Time Clock Mode Type</param>        
        private void SetDescription(TimeClockModeType timeClockModeType)
        {
            // Each case reads its string from the localization reader at the time it runs, so the
            // description uses the language active at construction or load. Types without a case
            // leave the description unchanged.
            switch (timeClockModeType)
            {
                case TimeClockModeType.RANDOM_MODE:
                    this.description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_CLOCK_MODE_ACTION_RANDOM, null);
                    break;

                case TimeClockModeType.CATCHUP_MODE:
                    this.description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_CLOCK_MODE_ACTION_CATCHUP, null);
                    break;

                case TimeClockModeType.PRIVATE_MODE:
                    this.description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_CLOCK_MODE_ACTION_PRIVATE, null);
                    break;

                case TimeClockModeType.DEDICATED_MODE_PRIVATE_MODE_COMBINATION:
                    this.description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_CLOCK_MODE_ACTION_DEDICATED_PRIVATE, null);
                    break;

                case TimeClockModeType.NONE_MODE:
                    this.description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_CLOCK_MODE_ACTION_NONE, null);
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Collection of <see cref="TimeClockMode"/> objects.
    /// </summary>
    public class TimeClockModeList : DomainObjectListBase<TimeClockMode, Domain>
    {
        /// <summary>
        /// Creates the list for the given parent domain.
        /// </summary>
        internal TimeClockModeList(Domain parent, string listName) : base(parent, listName)
        {
            // New items' generated names are built from this localized base name.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEFAULT_TIME_CLOCK_NAME, null);
        }

        #region Data Access Methods

        /// <summary>
        /// method for fetching, timeclockmodes
        /// </summary>
        public override void Fetch()
        {
            // The owner's id is read before the fetch, and the owner is set again afterwards from
            // a fresh Domain.Fetch.
            uint parentDomainId = this.OwnerOfTheList.Id;
            Domain parentDomainObject = Domain.Fetch(parentDomainId);
            this.FetchTimeClockModeList(parentDomainId);
            this.OwnerOfTheList = parentDomainObject;
        }

        /// <summary>
        /// Does actual fetch of the TimeClockModes from DB.
        /// </summary>
        private void FetchTimeClockModeList(uint parentDomainId)
        {
            // A domain not yet stored has no rows, so the list stays empty.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider data = DataAccessManager.NewProjectProvider("sel_TimeClockModesInDomain"))
                {
                    data.Add("@DomainID", parentDomainId);

                    IBelridorDataReader reader = data.ExecuteReader();

                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);
                    // List-change events on the domain are suppressed during the bulk add and
                    // switched back on after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Every row goes through the cache, so modes already in memory are reused
                        // rather than rebuilt.
                        TimeClockMode timeClockModeObject = TimeClockMode.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(timeClockModeObject);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new <see cref="TimeClockMode"/> object to this collection.        
        /// </summary>
        /// <returns>The new <see cref="TimeClockMode"/>.</returns>
        public override TimeClockMode AddNew()
        {
            // A default new mode is a private mode with 0 randomized minutes and a generated name.
            return AddNew(GetNextObjectName(3), 0, TimeClockModeType.PRIVATE_MODE);
        }

        /// <summary>
        /// Adds a new <see cref="TimeClockMode"/> object with given randomised minutes to this collection.
        /// </summary>
        /// <param name="randomizedMinutes">Randomised minutes for the time clock.</param>
        /// <returns>The new <see cref="TimeClockMode"/>.</returns>
        internal TimeClockMode AddNew(int randomizedMinutes)
        {
            // Same as AddNew, but with the caller's randomized minutes.
            return AddNew(GetNextObjectName(3), randomizedMinutes, TimeClockModeType.PRIVATE_MODE);
        }

        /// <summary>
        /// Adds a new <see cref="TimeClockMode"/> object to this collection with the specified name.        
        /// </summary>
        /// <param name="name">Name of the time clock mode</param>
        /// <param name="randomizedMinutes">Randomised minutes of the time clock mode</param>
        /// <param name="timeClockModeType">Type of the time clock mode</param>
        /// <returns>The new <see cref="TimeClockMode"/>.</returns>
        internal TimeClockMode AddNew(string name, int randomizedMinutes, TimeClockModeType timeClockModeType)
        {            
            // The mode gets the list's owning domain as its parent before it is added to this
            // list.
            TimeClockMode timeClockModeObject = TimeClockMode.Create(name, randomizedMinutes, timeClockModeType, OwnerOfTheList);
            base.Add(timeClockModeObject);

            return timeClockModeObject;
        }
        #endregion
    }
}
