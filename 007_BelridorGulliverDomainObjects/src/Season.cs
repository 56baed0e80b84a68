/*
 * Models one season of a time clock: a start day and month, an end day and month, a localized
 * description key, and a lazily loaded set of associated default schedules. New seasons are built
 * from a SeasonInfo reference record. Stored ones come through FetchInternal, which returns null
 * for deleted ids, reuses cached instances and otherwise loads from a reader row or the sel_Season
 * query. Date fields change through internal setters that raise a change event and mark the object
 * dirty only on a real change, and SetPropertyInternal routes generic property updates to them.
 * The default-schedule associations are read from the database on first use and kept in memory
 * afterwards.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using Infrastructure;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CachingFramework;
    using Infrastructure.DatabaseFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.I18N;
    using Infrastructure.RuntimeDomainObjectFramework;
    using Infrastructure.ReferenceLazyLoad;
    using Infrastructure.Utilities;
    using Infrastructure.Utilities.AstronomicUtilities;
    using global::Belridor.PCDesigner.DatabaseAccessServices;
    using InfoObjects.ReferenceInfo;

    #endregion

    /// <summary>
    /// The Season object holds the start and end dates of a season of a time clock.
    /// </summary>
    public class Season : ProjectDomainObjectBase {
        #region Private data members
        /// <summary>The day of the month at which this Season begins.</summary>
        private uint startDayOfStartMonth;

        /// <summary>The month in which this Season begins.</summary> 
        private MonthOfYear startMonth;

        /// <summary>The day of the month at which this Season ends.</summary> 
        private uint endDayOfEndMonth;

        /// <summary>The month in which this Season ends.</summary> 
        private MonthOfYear endMonth;

        /// <summary>The DefaultSchedule associatons.</summary> 
        private AssociationList<DefaultSchedule, Season> associatedDefaultSchedules;

        /// <summary>The string key of the description of this Season.</summary>
        private I18NStringKey descriptionStringKey;

        #endregion

        #region Construction and initialization

        /// <summary>
        /// Constructor for fetch of object.
        /// </summary>
        private Season() {
            // Fetch constructor; only the object type is set, and InitializeFromDatabase supplies
            // the rest.
            this.ObjectType = ObjectType.Season;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Season(Belridor.Gulliver.InfoObjects.ReferenceInfo.SeasonInfo seasonInfo, TimeClock lutronparent)
            : base(ObjectType.Season, BelridorI18NReader.GetReader().GetInstance().GetString(I18NConstant.DEFAULT_SEASON_DESCRIPTION), lutronparent) {
            // A null SeasonInfo throws before any field is copied. The base name is the localized
            // default season description, but Name is overridden below to read the description key
            // copied here.
            if (seasonInfo == null) {
                throw new BelridorInvalidArgumentException(I18NConstant.DomainFwkNullArgument);
            }
            this.descriptionStringKey = seasonInfo.DescriptionStringKey;
            this.startDayOfStartMonth = seasonInfo.StartDayOfStartMonth;
            this.startMonth = seasonInfo.StartMonth;
            this.endDayOfEndMonth = seasonInfo.EndDayOfEndMonth;
            this.endMonth = seasonInfo.EndMonth;

        }

        #endregion

        #region Public mutator methods
        /// <summary>
        /// The name is looked up from the description key on every read. Assigning a name always
        /// throws.
        /// </summary>
        public override string Name
        {
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(this.descriptionStringKey); }
            set { throw new BelridorException(I18NConstant.DomainFwkInvalidMethodcall); }
        }

        /// <summary>
        /// Gets or sets the ending day of the ending month for this Season.
        /// </summary>
        /// <value>The day of the end month.</value>
        public uint EndDayOfEndMonth {
            get { return this.endDayOfEndMonth; }
            // Internal setter. An equal value is ignored, so no event is raised and the object
            // stays clean.
            internal set {
                if(this.endDayOfEndMonth != value) {
                    this.endDayOfEndMonth = value;
                    this.RaisePropertyChangeAndMarkDirty("EndDayOfEndMonth");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ending month for this Season.
        /// </summary>
        /// <value>The end month.</value>      
        public MonthOfYear EndMonth {
            get { return this.endMonth; }
            // Only a different month raises EndMonth and marks the object dirty.
            internal set {
                if(this.endMonth != value) {
                    this.endMonth = value;
                    this.RaisePropertyChangeAndMarkDirty("EndMonth");
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting day of the starting month for this Season.
        /// </summary>
        /// <value>The day of the start month.</value>
        public uint StartDayOfStartMonth {
            get { return this.startDayOfStartMonth; }
            // Same rule as the end day: an unchanged value raises nothing.
            internal set {
                if(this.startDayOfStartMonth != value) {
                    this.startDayOfStartMonth = value;
                    this.RaisePropertyChangeAndMarkDirty("StartDayOfStartMonth");
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting month for this Season.
        /// </summary>
        /// <value>The start month.</value>      
        public MonthOfYear StartMonth {
            get { return this.startMonth; }
            // Same rule as the end month: an unchanged value raises nothing.
            internal set {
                if(this.startMonth != value) {
                    this.startMonth = value;
                    this.RaisePropertyChangeAndMarkDirty("StartMonth");
                }
            }
        }

        /// <summary>
        /// AssociatedDefaultSchedules - collection of default schedules assigned to season
        /// </summary>
        /// <value>The default schedules assigned to the season</value>      
        private AssociationList<DefaultSchedule, Season> AssociatedDefaultSchedules {
            // Loads lazily. The first read runs the association query, and later reads return the
            // same list, including any assignments made since.
            get {
                if(this.associatedDefaultSchedules == null) {
                    this.FetchAssociatedDefaultSchedulesForThisSeason();
                }
                return this.associatedDefaultSchedules;
            }
        }

        #endregion

        #region Factory methods

        internal static Season Create(Belridor.Gulliver.InfoObjects.ReferenceInfo.SeasonInfo seasonInfo, TimeClock belridorParent) {
            return new Season(seasonInfo, belridorParent);
        }

        #endregion

        #region Internal methods

        #region Fetch and Initialize

        /// <summary>
        /// Fetches and unitializes the AssociatedDefaultSchedules object.
        /// </summary>
        private void FetchAssociatedDefaultSchedulesForThisSeason() {
            // The list field is assigned before the query loop. AssignDefaultSchedule reads
            // AssociatedDefaultSchedules, finds it non-null and does not start a second fetch.
            this.associatedDefaultSchedules = new AssociationList<DefaultSchedule, Season>(this, "AssociatedDefaultSchedules");

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AsstdDefSchedulesInSeason")) {
                dbProvider.Add("@SeasonID", this.Id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read()) {
                    // Default schedules come through their own cache-aware factory, so rows for
                    // schedules already loaded reuse those instances.
                    DefaultSchedule defaultScheduleObject = DefaultSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.AssignDefaultSchedule(defaultScheduleObject);
                }
            }
        }

        /// <summary>
        /// Common path for Fetch and the reader-based factory. Deleted ids yield null and a cached
        /// Season is returned as it is. Only a miss creates a new one, filled from the given reader
        /// or from the sel_Season query.
        /// </summary>
        private static Season FetchInternal(uint id, IBelridorDataReader reader) {
            //return null if deleted item
            if(DeleteManager.IsContained(ObjectType.Season, id))
                return null;
            Season season = Cache.GetCache().Get(ObjectType.Season, Convert.ToUInt32(id)) as Season;
            if(season == null) {

                season = new Season();

                if(reader == null)
                    season.DBFetch( id );
                else
                    season.InitializeFromDatabase(reader);
            }

            return DomainObjectBase.ValidateAndReturn<Season>(season);
        }

        internal static Season CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) {
            // Reads the id from the current row; a null id column makes Value throw.
            return Season.FetchInternal(reader.GetUInt32("SeasonID").Value, reader);
        }

        public static Season Fetch(uint id) {
            return Season.FetchInternal(id, null);
        }


        /// <summary>
        /// Fetches this object from the database given a database ID.
        /// </summary>
        /// <param name="id">The ID of the item to fetch.</param>
        protected void DBFetch(uint id) {

            //  Create a provider for the specified stored procedure.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Season")) {
                dbProvider.Add("@InpSeasonID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used. With no row, the Season keeps its constructor
                // defaults.
                if (reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Returns the old value. The day values are unboxed with (uint), so they must arrive as
        /// boxed uint; a boxed int throws InvalidCastException.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue) {

            // PreValidate runs before the switch, so a rule rejection leaves every field
            // unchanged.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object previousValue;

            switch (propertyName) {
                case "StartDayOfStartMonth":
                    previousValue = this.StartDayOfStartMonth;
                    this.StartDayOfStartMonth = (uint)propertyValue;
                    break;
                case "StartMonth":
                    previousValue = this.StartMonth;
                    this.StartMonth = (MonthOfYear)propertyValue;
                    break;
                case "EndDayOfEndMonth":
                    previousValue = this.EndDayOfEndMonth;
                    this.EndDayOfEndMonth = (uint)propertyValue;
                    break;
                case "EndMonth":
                    previousValue = this.EndMonth;
                    this.EndMonth = (MonthOfYear)propertyValue;
                    break;

                default:
                    previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return previousValue;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            // Fields are written directly with events suppressed. A load therefore raises no
            // change events, and after MarkOld the Season counts as unchanged.
            this.SuppressEvent = true;

            this.id = reader.GetUInt32("SeasonId").Value;
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.SortOrder = reader.GetInt32("SortOrder").Value;

            this.endDayOfEndMonth = reader.GetNotNullUInt32("EndDayOfEndMonth");
            // Months are optional columns. A null month leaves the field as it was, which for a
            // freshly constructed Season is the enum's default.
            if (reader.GetInt32("EndMonth").HasValue) {
                this.endMonth = (MonthOfYear)reader.GetNotNullInt32("EndMonth");
            }

            this.startDayOfStartMonth = reader.GetNotNullUInt32("StartDayOfStartMonth");
            if (reader.GetInt32("StartMonth").HasValue) {
                this.startMonth = (MonthOfYear)reader.GetNotNullInt32("StartMonth");
            }
            uint parentTimeClockID = reader.GetNotNullUInt32("ParentTimeClockID");
            // The parent is a lazy reference, resolved through TimeClock.Fetch on first use.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentTimeClockID, TimeClock.Fetch));
            // The description key read here is what the Name getter translates.
            this.descriptionStringKey = reader.GetI18NStringKey(null, "DescriptionStringID");

            this.MarkOld();

            this.SuppressEvent = false;
            // The Season enters the cache only after it is fully initialized and events are
            // re-enabled.
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants() {
        }

        /// <summary>
        /// The Id is always written, and the other fields only when the Season is not deleted. Name
        /// is the localized description from the getter, and months are written as their int
        /// values. DesignRevision, DescriptionVisualID and DescriptionStringID are written as fixed
        /// values.
        /// </summary>
        internal override void WriteProperties(IWriter writer) {
            writer.Write("Id", this.Id);
            if( !this.IsDeleted ) {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("Name", Name);
                ushort designRevisionNumber = (ushort)1;
                writer.Write("DesignRevision", designRevisionNumber);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("StartDayOfStartMonth", this.StartDayOfStartMonth);
                writer.Write("StartMonth", (int)this.StartMonth);
                writer.Write("EndDayOfEndMonth", this.EndDayOfEndMonth);
                writer.Write("EndMonth", (int)this.EndMonth);
                writer.Write("ParentTimeClockID", this.BelridorParent.Id);
                sbyte descStrType = 6;
                writer.Write("DescriptionVisualID", descStrType);
                int seasonUserNameStringId = 0;
                writer.Write("DescriptionStringID", seasonUserNameStringId);
            }

        }

        #endregion

        #region Load records at startup
        /// <summary>
        /// Startup bulk load. Every row in every result set becomes a cached Season through the
        /// reader-based factory. A null reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader) {
            if(reader == null)
                throw new BelridorInvalidArgumentException(I18NConstant.InfraFwkInvalidArgument, "reader");

            do {
                while (reader.Read()) {
                    Season.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                } // end while
            } while (reader.NextResult());  // end do..while
        }

        #endregion

        /// <summary>
        /// Assign a default schedule to this season.
        /// </summary>
        /// <param name="defaultSchedule">The default schedule to be associated with this season.</param>
        public void AssignDefaultSchedule(DefaultSchedule defaultSchedule) {
            // Goes through the lazy property, so the first assignment triggers loading of the
            // stored associations.
            this.AssociatedDefaultSchedules.AddItem(defaultSchedule);
        }

        /// <summary>
        /// Unassign a default schedule from this season.
        /// </summary>
        /// <param name="defaultSchedule">The default schedule to be unassociated with this season.</param>
        public void UnassignDefaultSchedule(DefaultSchedule defaultSchedule) {
            // Removal also triggers the lazy load first, so it acts on the full stored set.
            this.AssociatedDefaultSchedules.RemoveItem(defaultSchedule);
        }

        /// <summary>
        /// Gets the list of default schedules currently assigned to this season.
        /// </summary>
        /// <returns>List of default schedules currently assigned to this season.</returns>
        public ReadOnlyCollection<DefaultSchedule> GetAssignedDefaultSchedules() {
            // Returns the association list's contents as a read-only collection, loading them
            // first if needed.
            return this.AssociatedDefaultSchedules.GetContents();
        }

        #endregion

    }
}
