/*
 * Models a schedule routine owned by a time clock that default, exception and recurring exception
 * schedules can point to, and keeps those links. A routine is built in one of two ways: new
 * through Create, which takes its color from the parent time clock, or from a database row through
 * FetchInternal. FetchInternal checks the delete list and the object cache first, and the finished
 * object is added to the cache. The three link lists stay null until first read, then load from
 * the project database once and are held in memory. Changing the exception schedule type rewrites
 * the Year of the linked exception schedules. ReusableRoutineList loads and creates the routines
 * of one time clock.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects {
    /// <summary>
    /// Represents the contents of the ReusableRoutine object created in the design elements and available in the device settings.
    /// </summary>
    public class ReusableRoutine : DailyRoutine, IExceptionScheduleContainer {

        #region Static Fields

        /// <summary>
        /// Registers a unique-name rule for the Name property of this type, with a localized string
        /// key. It runs once, before the type is first used.
        /// </summary>
        static ReusableRoutine() {
            UniqueName.Create(typeof(ReusableRoutine), "Name", I18NStringKey.STR_NUM_SCHEDULE3);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Backing field for Color. Loading from the database sets it directly, and so does the
        /// create constructor; only changes made through the property raise change events.
        /// </summary>
        private TimeClockGridColor color;

        /// <summary>
        /// Stays null until AssociatedDefaultSchedules is first read. A null field is what tells
        /// the getter to load the links.
        /// </summary>
        private AssociationList<DefaultSchedule, ReusableRoutine> associatedDefaultSchedules;

        private AssociationList<ExceptionSchedule, ReusableRoutine> associatedExceptionSchedules;

        private AssociationList<RecurringExceptionSchedule, ReusableRoutine> associatedRecurringExceptionSchedules;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor used for fetch
        /// </summary>
        private ReusableRoutine()
            : base() {
            // The fetch constructor gives no type to the base, so the object type is set here; the
            // database row supplies everything else.
            this.ObjectType = ObjectType.ReusableRoutine;
        }

        /// <summary>
        /// A new routine starts as RepeatAnnually until a database row or
        /// SetExceptionScheduleTypeInternal changes it.
        /// </summary>
        ExceptionScheduleType exceptionScheduleType = ExceptionScheduleType.RepeatAnnually;
        /// <summary>
        /// Year value given to exception schedules when the routine repeats annually. Switching to
        /// DifferentForEachYear replaces only this value.
        /// </summary>
        public const ushort ALL_YEARS = 0;
        /// <summary>
        /// Constructor used for create new reusable routine object
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent">TimeClock</param>
        private ReusableRoutine(string name, TimeClock belridorParent)
            : base(name, ObjectType.ReusableRoutine, belridorParent) {

            // Each new routine takes the next color from its time clock.
            color = belridorParent.GetNextColorForReusableRoutine();
        }

        #endregion

        #region Properties

        public TimeClockGridColor Color {
            get {
                return color;
            }
            internal set {
                // Assigning the same color again is a no-op, so no change event is raised and the
                // object is not marked dirty.
                if (color != value) {
                    color = value;
                    RaisePropertyChangeAndMarkDirty("Color");
                }
            }
        }

        public Color ColorDrawing {
            get {
                // Converted from the enum on every read; nothing is cached.
                return ColorConversionForDB.GetTimeClockGridColor(this.Color);
            }
        }

        /// <summary>
        /// DefaultSchedule that have links to this reusable routine
        /// Since DefaultSchedule-reusable routine association is created during design,
        /// all DefaultScheule have to be read when ReusableRoutine object and its children object
        /// are fetched.
        /// So after reading everything from database once and hold them in memory,
        /// there will not be read operation anymore. This operation design is to decrease 
        /// client-server communication.
        /// </summary>
        private AssociationList<DefaultSchedule, ReusableRoutine> AssociatedDefaultSchedules {
            get {
                // First access loads the links; every later access returns the list held in
                // memory.
                if (this.associatedDefaultSchedules == null) {
                    this.FetchAssociatedDefaultSchedulesForThisReusableRoutine();
                }
                return this.associatedDefaultSchedules;
            }
        }

        /// <summary>
        /// ExceptionSchedule that have links to this reusable routine
        /// Since ExceptionSchedule-reusable routine association is created during design,
        /// all ExceptionSchedule have to be read when ReusableRoutine object and its children object
        /// are fetched.
        /// So after reading everything from database once and hold them in memory,
        /// there will not be read operation anymore. This operation design is to decrease 
        /// client-server communication.
        /// </summary>
        private AssociationList<ExceptionSchedule, ReusableRoutine> AssociatedExceptionSchedules {
            get {
                if (this.associatedExceptionSchedules == null) {
                    this.FetchAssociatedExceptionSchedulesForThisReusableRoutine();
                }
                return this.associatedExceptionSchedules;
            }
        }

        /// <summary>
        /// RecurringExceptionSchedule that have links to this reusable routine
        /// Since RecurringExceptionSchedule-reusable routine association is created during design,
        /// all RecurringExceptionSchedule have to be read when ReusableRoutine object and its children object
        /// are fetched.
        /// So after reading everything from database once and hold them in memory,
        /// there will not be read operation anymore. This operation design is to decrease 
        /// client-server communication.
        /// </summary>
        private AssociationList<RecurringExceptionSchedule, ReusableRoutine> AssociatedRecurringExceptionSchedules {
            get {
                if (this.associatedRecurringExceptionSchedules == null) {
                    this.FetchAssociatedRecurringExceptionSchedulesForThisReusableRoutine();
                }
                return this.associatedRecurringExceptionSchedules;
            }
        }
        #endregion

        #region Methods

        private static ReusableRoutine FetchInternal(uint id, IBelridorDataReader reader) {
            // An object already queued for deletion is not brought back: the caller gets null even
            // if a row still exists.
            if (DeleteManager.IsContained(ObjectType.ReusableRoutine, id)) {
                return null;
            }
            // A cached instance is returned as is, without being re-read, so in-memory changes are
            // kept.
            ReusableRoutine r = Cache.GetCache().Get(ObjectType.ReusableRoutine, id) as ReusableRoutine;
            if (r == null) {
                r = new ReusableRoutine();
                // With no reader the row is fetched by id. With a reader, the current row is used
                // and no extra query is made.
                if (reader == null) {
                    r.DBFetch(id);
                } else {
                    r.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn<ReusableRoutine>(r);
        }

        /// <summary>
        /// Creates an instance of the object
        /// </summary>
        /// <param name="name">Name of the object</param>
        /// <param name="belridorParent">Parent of the object in PCD object Hierarchy Tree</param>
        /// <returns>Returns an instance of ReusableRoutine object</returns>
        internal static ReusableRoutine Create(string name, TimeClock belridorParent) {
            return new ReusableRoutine(name, belridorParent);
        }

        internal static ReusableRoutine CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) {
            // Reads the id from the current row and passes the same reader on, so a cache miss is
            // filled from this row.
            uint scheduleId = GetReusableRoutineIdFromReader(reader);
            return FetchInternal(scheduleId, reader);
        }

        public static ReusableRoutine Fetch(uint id) {
            return FetchInternal(id, null);
        }

        public static uint GetReusableRoutineIdFromReader(IBelridorDataReader reader) {
            // The DailyRoutineID column must hold a value, or reading Value throws.
            return reader.GetUInt32("DailyRoutineID").Value;
        }

        ///// <summary>
        ///// Fetches a single record from the database.
        ///// </summary>
        ///// <param name="id"> The id of the record to fetch. </param>
        protected void DBFetch(uint id) {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DailyRoutine")) {
                provider.Add("@InpDailyRoutineID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used. If the query returns none, InitializeFromDatabase is
                // not called.
                if (reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes the object from the database
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            // Events are off while fields are filled, so loading does not raise property changes
            // or mark the object dirty.
            this.SuppressEvent = true;

            // The id is set before anything else, because the base initialization and the cache
            // key both rely on it.
            this.id = ReusableRoutine.GetReusableRoutineIdFromReader(reader);

            uint whereUsedIdRef = reader.GetNotNullUInt32(DBInputOutputProperties.WhereUsedId);
            SetWhereUsed(whereUsedIdRef);

            base.InitializeFromDatabase(reader);

            // Color and the exception schedule type are written to their fields directly, so no
            // change is recorded.
            this.color = (TimeClockGridColor)reader.GetNotNullInt32(DBInputOutputProperties.Color);
            this.exceptionScheduleType = (ExceptionScheduleType)reader.GetByte(ExceptionScheduleTypeProperty);
            this.needsTransfer = reader.GetBool(DBInputOutputProperties.NeedsTransfer);
            // The parent time clock is kept as a lazy reference and is fetched through
            // TimeClock.Fetch only when first used.
            base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(DBInputOutputProperties.ParentId), TimeClock.Fetch));
            // MarkOld comes after all fields are set, so the routine counts as loaded from the
            // database and not new.
            this.MarkOld();

            this.SuppressEvent = false;
            // The object goes into the cache only when it is fully built, so later FetchInternal
            // calls get a complete instance.
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants() {
            // Base descendants are deleted first, then every linked exception schedule.
            base.DeleteDescendants();
            // Walks the list backwards because each pass removes an item. With three links it
            // visits positions 2, 1 and 0, and removals never shift an item that has not been
            // visited yet.
            for (int i = this.AssociatedExceptionSchedules.GetContents().Count - 1; i >= 0; i--) {
                ExceptionSchedule exceptionSchedule = this.AssociatedExceptionSchedules.GetContents()[i];
                // The link is removed before the schedule is deleted, so the list never holds a
                // deleted schedule.
                this.associatedExceptionSchedules.RemoveItem(exceptionSchedule);
                exceptionSchedule.Delete();
            }
        }

        /// <summary>
        /// Clones this object and its children recursively. 
        /// </summary>
        /// <returns> 
        /// Returns atleast one cloned object that has the parent with the id 
        /// that was passed to it. 
        /// </returns>
        /// <remarks> 
        /// REUSABLE ROUTINES REQUIRE SPECIAL ATTENTION AS THEY ARE ATTACHED ONLY TO 
        /// THE TIMECLOCK. ALSO THEY DO NOT CONTAIN AN INTERNAL CLONE METHOD BECAUSE 
        /// OF THEIR UNIQUENESS. 
        /// </remarks>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
            // Cloning is left entirely to the base routine.
            return base.CloneInternal(parent);
        }

        /// <summary>
        /// Copies the single child property of this daily routine to the target daily routine
        /// </summary>
        /// <param name="target"> the daily routine object the data is copied to </param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target) {
            // The target must be a ReusableRoutine. The copy goes through the Color setter, so the
            // target is marked dirty only when its color differs.
            ReusableRoutine obj = target as ReusableRoutine;
            obj.Color = this.Color;
        }



        /// <summary>
        /// when clone the design, we should also clone the links
        /// </summary>
        internal override void CloneAssociations() {
            IClipboardContext context = ClipboardContext.Instance;
            // The clipboard cache maps each original object to its clone. A routine that was not
            // cloned has nothing to re-link.
            if (context.Cache.ContainsKey(this)) {
                ReusableRoutine clonedRto = (ReusableRoutine)context.Cache[this];

                // A link is rebuilt only when the default schedule was cloned too. The clone is
                // then linked to the cloned schedule, not to the original.
                foreach (DefaultSchedule ds in this.AssociatedDefaultSchedules) {
                    if (context.Cache.ContainsKey(ds)) {
                        //if the default schedule is in the clone set, assign it to new clone
                        //otherwise this is not spport now
                        DefaultSchedule newds =
                            (DefaultSchedule)context.Cache[ds];
                        clonedRto.AssignDefaultSchedule(newds);
                    }
                }

                // Exception schedule links follow the same rule: only schedules that are in the
                // clone set are linked to the cloned routine.
                foreach (ExceptionSchedule es in this.AssociatedExceptionSchedules) {
                    if (context.Cache.ContainsKey(es)) {
                        //if the exception schedule is in the clone set, assign it to new clone
                        //otherwise this is not spport now
                        ExceptionSchedule newds =
                            (ExceptionSchedule)context.Cache[es];
                        clonedRto.AssignExceptionSchedule(newds);
                    }
                }
            }
        }

        protected override Boolean IsCloneOfInternal(DomainObjectBase target) {
            // Only Color is compared here; equality of the remaining fields is left to the callers
            // of this method.
            ReusableRoutine r = (ReusableRoutine)target;
            if (this.Color != r.Color)
                return false;
            return true;

        }

        /// <summary>
        /// Method that does the work of setting the values of the fields
        /// given the name of the field and the value to set
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override object SetPropertyInternal(string propertyName, object propertyValue) {
            // Business rules check the new value before anything changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object savedValue;
            // Only Color is handled at this level. Any other property goes to the base routine,
            // which also returns that property's previous value.
            if (propertyName == "Color") {
                savedValue = this.Color;
                this.Color = (TimeClockGridColor)propertyValue;
            } else {
                savedValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return savedValue;
        }

        /// <summary>
        /// Cancel any properties where changes were recorded
        /// </summary>
        public override void CancelChanges() {
            // Only the exception schedule type can be restored. Any other recorded property throws
            // NotSupportedException.
            foreach (String propertyName in propertyDictionary.Keys) {
                if (propertyName == ExceptionScheduleTypeProperty) {
                    ExceptionScheduleType setValue = (ExceptionScheduleType)propertyDictionary[propertyName];

                    // Restoring RepeatAnnually uses year 0. Any other type uses the current
                    // calendar year as the year for schedules that had year 0.
                    if (setValue == ExceptionScheduleType.RepeatAnnually) {
                        this.SetExceptionScheduleType(setValue, ALL_YEARS);
                    } else {
                        this.SetExceptionScheduleType(setValue, DateTime.Now.Year);
                    }

                } else {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// change exception schedule type without undo/redo
        /// </summary>
        /// <param name="exceptionScheduleType"></param>
        /// <param name="year"></param>
        internal void SetExceptionScheduleTypeInternal(ExceptionScheduleType exceptionScheduleType, int year) {
            // Setting the type it already has does nothing: no schedule is touched and no event is
            // raised.
            if (exceptionScheduleType != this.ExceptionScheduleType) {

                // The field is set before the schedules are updated, so handlers that run during
                // the loops already see the new type.
                this.exceptionScheduleType = exceptionScheduleType;
                if (exceptionScheduleType == ExceptionScheduleType.RepeatAnnually) {
                    // Under RepeatAnnually every linked exception schedule gets year 0, whatever
                    // year it had.
                    foreach (ExceptionSchedule exceptionSchedule in this.GetExceptionSchedules()) {
                        exceptionSchedule.SetProperty(YearProperty, ALL_YEARS);
                    }
                } else if (exceptionScheduleType == ExceptionScheduleType.DifferentForEachYear) {
                    foreach (ExceptionSchedule exceptionSchedule in this.GetExceptionSchedules()) {
                        // Only schedules at year 0 take the given year; schedules that already
                        // have a year keep it. For example, with year Y given, schedules at 0 and
                        // X become Y and X.
                        if (exceptionSchedule.Year == ALL_YEARS) {
                            exceptionSchedule.SetProperty(YearProperty, year);
                        }
                    }
                }

                this.RaisePropertyChangeAndMarkDirty(ExceptionScheduleTypeProperty);

            }
        }
        /// <summary>
        /// Get all associated DefaultSchedules of this routine from the database and put them
        /// in the AssociatedDefaultSchedules list. This association list must be built to avoid 
        /// read back issue. Considering such defaultS schedule reusable routine association 
        /// is created during design only.
        /// </summary>
        private void FetchAssociatedDefaultSchedulesForThisReusableRoutine() {
            // The list is assigned first, so a new routine still gets an empty list. This also
            // matters for the loop below: LoadItemInternal reads AssociatedDefaultSchedules, which
            // would start this fetch again if the field were still null.
            this.associatedDefaultSchedules = new AssociationList<DefaultSchedule, ReusableRoutine>(this, "AssociatedDefaultSchedules");
            // A routine that is not saved yet has no rows to read.
            if (!this.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AsstdDefSchedInRsbleRtn")) {
                    provider.Add("@DailyRoutineID", this.Id);
                    IBelridorDataReader fetchedAssociatedDefaultSchedulesListReader = provider.ExecuteReader();
                    while (fetchedAssociatedDefaultSchedulesListReader.Read()) {
                        // Cached schedules are reused, so the list holds the same instances as the
                        // rest of the model.
                        DefaultSchedule newDefaultSchedule = DefaultSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(fetchedAssociatedDefaultSchedulesListReader);
                        this.LoadItemInternal(newDefaultSchedule);
                    }
                }
            }
        }

        /// <summary>
        /// Get all associated ExceptionSchedules of this routine from the database and put them
        /// in the AssociatedExceptionSchedules list. This association list must be built to avoid 
        /// read back issue. Considering such exception schedule reusable routine association 
        /// is created during design only.
        /// </summary>
        private void FetchAssociatedExceptionSchedulesForThisReusableRoutine() {
            // The list is assigned before loading, for the same reason as the default schedule
            // fetch: LoadItemInternal reads the property.
            this.associatedExceptionSchedules = new AssociationList<ExceptionSchedule, ReusableRoutine>(this, "AssociatedExceptionSchedules");
            if (!this.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AssociatedExSchedInRsbleRtn")) {
                    provider.Add("@DailyRoutineID", this.Id);
                    IBelridorDataReader fetchedAssociatedExceptionSchedulesListReader = provider.ExecuteReader();
                    while (fetchedAssociatedExceptionSchedulesListReader.Read()) {
                        ExceptionSchedule newExceptionSchedule = ExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(fetchedAssociatedExceptionSchedulesListReader);
                        this.LoadItemInternal(newExceptionSchedule);
                    }
                }
            }
        }

        /// <summary>
        /// Get all associated RecurringExceptionSchedules of this routine from the database and put them
        /// in the AssociatedRecurringExceptionSchedules list. This association list must be built to avoid 
        /// read back issue. Considering such exception schedule reusable routine association 
        /// is created during design only.
        /// </summary>
        private void FetchAssociatedRecurringExceptionSchedulesForThisReusableRoutine() {
            // This list is also assigned before loading. Unlike the other two fetches, it runs the
            // query even for a new routine.
            this.associatedRecurringExceptionSchedules = new AssociationList<RecurringExceptionSchedule, ReusableRoutine>(this, "AssociatedRecurringExceptionSchedules");

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RcringExSchedAsndToRsbleRtn")) {
                // The parameter name differs from the other two fetches because this query looks
                // up schedules by their assigned routine id.
                provider.Add("@InpAssociatedReusableRoutineID", this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read()) {
                    RecurringExceptionSchedule newExceptionSchedule = RecurringExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.LoadItemInternal(newExceptionSchedule);
                }
            }
        }

        public void AssignDefaultSchedule(DefaultSchedule defaultSchedule) {
            // Reading the property first loads any existing links, so the new link is added to the
            // full list.
            this.AssociatedDefaultSchedules.AddItem(defaultSchedule);
        }

        public void UnassignDefaultSchedule(DefaultSchedule defaultSchedule) {
            this.AssociatedDefaultSchedules.RemoveItem(defaultSchedule);
        }

        public ReadOnlyCollection<DefaultSchedule> GetAssignedDefaultSchedules() {
            // Returns a read-only view of the links. Callers change links only through the assign
            // and unassign methods.
            return this.AssociatedDefaultSchedules.GetContents();
        }

        public void AssignExceptionSchedule(ExceptionSchedule exceptionSchedule) {
            this.AssociatedExceptionSchedules.AddItem(exceptionSchedule);
        }

        public void UnassignExceptionSchedule(ExceptionSchedule exceptionSchedule) {
            this.AssociatedExceptionSchedules.RemoveItem(exceptionSchedule);
        }

        public void AssignRecurringExceptionSchedule(RecurringExceptionSchedule recurringExceptionSchedule) {
            this.AssociatedRecurringExceptionSchedules.AddItem(recurringExceptionSchedule);
        }

        public void UnassignRecurringExceptionSchedule(RecurringExceptionSchedule recurringExceptionSchedule) {
            this.AssociatedRecurringExceptionSchedules.RemoveItem(recurringExceptionSchedule);
        }

        public ReadOnlyCollection<RecurringExceptionSchedule> GetAssignedRecurringExceptionSchedules() {
            return this.AssociatedRecurringExceptionSchedules.GetContents();
        }
        internal void LoadItemInternal(ProjectDomainObjectBase child) {
            // Each child is routed by its object type to the matching list, through the property,
            // so the list is loaded first if needed.
            switch (child.ObjectType) {
                case ObjectType.DefaultSchedule:
                    this.AssociatedDefaultSchedules.LoadItem((DefaultSchedule)child);
                    break;
                case ObjectType.ExceptionSchedule:
                    this.AssociatedExceptionSchedules.LoadItem((ExceptionSchedule)child);
                    break;
                case ObjectType.RecurringExceptionSchedule:
                    this.AssociatedRecurringExceptionSchedules.LoadItem((RecurringExceptionSchedule)child);
                    break;
                // Any other object type is rejected with an exception.
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXC_STR_NUM_218, new object[] { typeof(TimeClockEvent).ToString() });
            }
        }

        /// <summary>
        /// Writes the properties of the object to the database. 
        /// This only includes the properties of the immediate table.  
        /// Lookup data will have to be overridden. 
        /// </summary>
        /// <param name="writer"> The writer to write the properties to. </param>
        internal override void WriteProperties(IWriter writer) {
            // The id is always written, so a deleted routine can still be found by its id.
            writer.Write(DBInputOutputProperties.Id, id);
            // The other fields are written only when the routine is not deleted. Color and the
            // exception schedule type are narrowed to bytes.
            if (!IsDeleted) {
                writer.Write(DBInputOutputProperties.WhereUsedId, GetWhereUsedId());
                writer.Write(DBInputOutputProperties.ObjectType, (UInt16)ObjectType);
                writer.Write(DBInputOutputProperties.ParentId, BelridorParent.Id);
                writer.Write(DBInputOutputProperties.ParentType, (UInt16)BelridorParent.ObjectType);
                writer.Write(DBInputOutputProperties.DesignRevision, (UInt16)DesignRevision);
                writer.Write(DBInputOutputProperties.DatabaseRevision, DatabaseRevision);
                writer.Write(DBInputOutputProperties.SortOrder, SortOrder);
                writer.Write(DBInputOutputProperties.Name, name);
                writer.Write(DBInputOutputProperties.ColorId, (byte)color);
                writer.Write(ExceptionScheduleTypeProperty, (byte)exceptionScheduleType);
            }
            // DailyRoutine writes the NEEDSTRANSFER field because it exists in the table.
            writer.Write(DBInputOutputProperties.NeedsTransfer, this.NeedsTransfer);
        }

        /// <summary>
        /// Walks every result set, not only the first. Each row goes through the cache, so the
        /// useful effect is the filled cache; the returned objects are not kept here.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader) {
            do {
                while (reader.Read()) {
                    ReusableRoutine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        public override string ToString() {
            // Shows the routine by its name.
            return this.Name;
        }

        #endregion

        #region Exception Schedule

        public ExceptionScheduleType ExceptionScheduleType {
            get { return exceptionScheduleType; }
        }


        public ReadOnlyCollection<ExceptionSchedule> GetExceptionSchedules() {
            // Returns the same links as the exception schedule list, loading them on first use.
            return this.AssociatedExceptionSchedules.GetContents();
        }

        /// <summary>
        /// Key used for the exception schedule type, both as a property name for change events and
        /// as a database column.
        /// </summary>
        public const string ExceptionScheduleTypeProperty = "ExceptionScheduleType";

        public void SetExceptionScheduleType(ExceptionScheduleType exceptionScheduleType, int year) {
            // Goes through a command object, unlike SetExceptionScheduleTypeInternal; the command
            // carries the type and the year.
            SetExceptionScheduleTypePropertyCommand command = new SetExceptionScheduleTypePropertyCommand(this, exceptionScheduleType, year);
            command.Execute();
        }



        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected) {
            // The base routine handles the change first; then the routine checks whether it should
            // remove itself.
            base.OnBelridorListChanged<C>(sender, listName, belridorListChangedType, index, objectAffected);
            // Any change to a list that involves a time clock event triggers the check, whatever
            // kind of change it is.
            if (objectAffected.ObjectType == ObjectType.TimeClockEvent) {
                //delete the reusable routine on deleting the reusable routine event 
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                    this.ChildRoutineEventAssociations.Count == 0 &&
                    this.GetAssignedDefaultSchedules().Count == 0
                    ) {
                    // The routine deletes itself only for product types where
                    // IsQuantumResiOrRadioRa3 holds, and only when it has no routine events and no
                    // default schedule links left.
                    this.Delete();
                }
            }
        }
        /// <summary>
        /// Property name passed to SetProperty when the year of a linked exception schedule is
        /// rewritten.
        /// </summary>
        public const string YearProperty = "Year";
        #endregion
    }
    /// <summary>
    /// Holds the routines of one time clock and creates new ones with the time clock as parent.
    /// </summary>
    internal class ReusableRoutineList : DomainObjectListBase<ReusableRoutine, TimeClock> {
        public ReusableRoutineList(TimeClock parent, string listName)
            : base(parent, listName) {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_NUM_REUSABLE_ROUTINE);
        }
        public override void Fetch() {
            uint id = this.OwnerOfTheList.Id;
            // The time clock is fetched before loading, because FetchReusableRoutineList replaces
            // OwnerOfTheList. It is put back as the owner afterwards.
            TimeClock preservedTimeClock = TimeClock.Fetch(id);

            this.FetchReusableRoutineList(id);

            this.OwnerOfTheList = preservedTimeClock;
        }

        private void FetchReusableRoutineList(uint parentTimeClockId) {
            // An unsaved time clock has no routines in the database, so nothing is read.
            if (!this.OwnerOfTheList.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DailyRoutines")) {
                    provider.Add("@InpParentID", parentTimeClockId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner is re-fetched by id before events are switched off, so suppression
                    // is set on the instance that TimeClock.Fetch returns.
                    this.OwnerOfTheList = TimeClock.Fetch(parentTimeClockId);
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read()) {
                        // Each row becomes a routine through the cache and is added to this list;
                        // list-changed events stay off until all rows are in.
                        ReusableRoutine reusableRoutine = ReusableRoutine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(reusableRoutine);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override ReusableRoutine AddNew() {
            // Without a name, the routine gets one from GetNextObjectName and takes the list's
            // time clock as its parent, from which it also draws its color.
            ReusableRoutine reusableRoutine = ReusableRoutine.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            base.Add(reusableRoutine);
            return reusableRoutine;
        }

        public override ReusableRoutine InsertNew(int index) {
            ReusableRoutine reusableRoutine = ReusableRoutine.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            base.Insert(index, reusableRoutine);
            return reusableRoutine;
        }
        public override ReusableRoutine AddNew(string name) {
            ReusableRoutine reusableRoutine = ReusableRoutine.Create(name, this.OwnerOfTheList);
            base.Add(reusableRoutine);
            return reusableRoutine;
        }
        public override ReusableRoutine InsertNew(int index, string name) {
            ReusableRoutine reusableRoutine = ReusableRoutine.Create(name, this.OwnerOfTheList);
            base.Insert(index, reusableRoutine);
            return reusableRoutine;
        }
    }
}
