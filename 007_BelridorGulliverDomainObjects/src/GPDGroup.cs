/*
 * Models a group that owns four programming models: an entry model, an initial vacant model, a
 * delayed vacant model and a default model. Each model sits in its own container, created on first
 * access. Create builds a new group with four local SingleActionProgrammingModel models and names their
 * preset containers. FetchInternal returns a cached instance, or loads a row through
 * InitializeFromDatabase when none is cached. Property setters pass a name to SetProperty, and
 * SetPropertyInternal switches on those same names. WriteProperties serializes the timeouts and
 * the four model ids, and CompileProcessorsToTransferTo chooses how the group is mapped to
 * processors.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// GPD Group.
    /// </summary>
    public class GPDGroup : DomainControlBase
    {
        #region fields
        /// <summary>
        /// Starts at 15 and neither constructor assigns it, so a new group keeps 15 until it is
        /// set.
        /// </summary>
        private ushort gracePeriodTimeout = 15;
        /// <summary>
        /// The creating constructor sets both timeouts to 15; a loaded group takes its stored
        /// values instead.
        /// </summary>
        private ushort initialTimeout;
        private ushort delayedVacantTimeout;
        /// <summary>
        /// Each backing field is read only by its container property, which creates the container
        /// when the field is still null.
        /// </summary>
        private ProgrammingModelContainer entryProgrammingModelContainer;
        private ProgrammingModelContainer initialVacantProgrammingModelContainer;
        private ProgrammingModelContainer delayedVacantProgrammingModelContainer;
        private ProgrammingModelContainer defaultProgrammingModelContainer;
        #endregion

        /// <summary>
        /// Prevents a default instance of the <see cref="GPDGroup"/> class from being created. 
        /// </summary>
        protected GPDGroup()
        {
            // Used for loading: only the object type is set and no models are created, because
            // InitializeFromDatabase fetches the stored models afterwards.
            this.ObjectType = Infrastructure.DomainObjectFramework.ObjectType.GPDGroup;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="GPDGroup" /> class from being created. 
        /// </summary>
        /// <param name="name">The name of the <see cref="GPDGroup"/>.</param>
        /// <param name="belridorParent">The <see cref="ProjectDomainObjectBase"/> that contains this domain object.</param>
        private GPDGroup(string name, ProjectDomainObjectBase belridorParent)
            : base(Infrastructure.DomainObjectFramework.ObjectType.GPDGroup, name, belridorParent)
        {
            // All four models must exist before SetContainerName runs, because that method casts
            // each model to SingleActionProgrammingModel to name its preset container.
            this.EntryProgrammingModelContainer.CreateNewLocalProgrammingModel(Infrastructure.DomainObjectFramework.ObjectType.SingleActionProgrammingModel);
            this.InitialVacantProgrammingModelContainer.CreateNewLocalProgrammingModel(ObjectType.SingleActionProgrammingModel);
            this.DelayedVacantProgrammingModelContainer.CreateNewLocalProgrammingModel(ObjectType.SingleActionProgrammingModel);
            this.DefaultProgrammingModelContainer.CreateNewLocalProgrammingModel(ObjectType.SingleActionProgrammingModel);
            
            // The initial values go through the property setters, so they take the same
            // SetProperty path as any later edit.
            this.InitialTimeout = 15;
            this.DelayedVacantTimeout = 15;
            
            // Runs after model creation for the reason given above; InitializeFromDatabase runs it
            // again after loading.
            this.SetContainerName();
            this.SetIntegrationId();
        }

        #region Properties

        /// <summary>
        /// Set the hard coded name for the containers;
        /// </summary>
        private void SetContainerName()
        {
            ((SingleActionProgrammingModel)this.EntryProgrammingModel).PresetContainer.DefaultName = VisualIdManager.GetManager().GetString(I18NStringKey.OccupiedPresetContainerName);
            ((SingleActionProgrammingModel)this.InitialVacantProgrammingModel).PresetContainer.DefaultName = VisualIdManager.GetManager().GetString(I18NStringKey.InitialVacantPresetContainerName);
            ((SingleActionProgrammingModel)this.DelayedVacantProgrammingModel).PresetContainer.DefaultName = VisualIdManager.GetManager().GetString(I18NStringKey.DelayedVacantPresetContainerName);
            ((SingleActionProgrammingModel)this.DefaultProgrammingModel).PresetContainer.DefaultName = VisualIdManager.GetManager().GetString(I18NStringKey.GPDDefaultPresetContainerName);
        }

        /// <summary>
        /// Gets or sets the initial timeout.
        /// </summary>
        /// <value>
        /// The initial timeout.
        /// </value>
        public ushort InitialTimeout
        {
            get
            {
                return this.initialTimeout;
            }

            set
            {
                // The string passed here is the case label SetPropertyInternal switches on, so a
                // rename must change both.
                this.SetProperty("InitialTimeout", value);
            }
        }

        /// <summary>
        /// Gets or sets the delayed vacant timeout.
        /// </summary>
        /// <value>
        /// The delayed vacant timeout.
        /// </value>
        public ushort DelayedVacantTimeout
        {
            get
            {
                return this.delayedVacantTimeout;
            }

            set
            {
                // Same name-matching rule as InitialTimeout: the string must equal the case label
                // in SetPropertyInternal.
                this.SetProperty("DelayedVacantTimeout", value);
            }
        }

        /// <summary>
        /// Unlike the two timeouts above, WriteProperties stores this one under a key labelled in
        /// seconds.
        /// </summary>
        public ushort GracePeriodTimeout
        {
            get
            {
                return this.gracePeriodTimeout;
            }

            set
            {
                // The string passed here must equal the GracePeriodTimeout case in
                // SetPropertyInternal.
                this.SetProperty("GracePeriodTimeout", value);
            }
        }

        #endregion

        #region Children
        /// <summary>
        /// Gets the entry programming model container.
        /// </summary>
        /// <value>
        /// The entry programming model container.
        /// </value>
        internal ProgrammingModelContainer EntryProgrammingModelContainer
        {
            get
            {
                // Lazy creation means the constructor, DeleteDescendants and the model getters
                // never see a null container.
                if (null == this.entryProgrammingModelContainer)
                {
                    // The list name passed here is fixed and does not have to match the property
                    // name.
                    this.entryProgrammingModelContainer = new ProgrammingModelContainer(this, "EntryProgrammingModel");
                }

                return this.entryProgrammingModelContainer;
            }
        }

        /// <summary>
        /// Gets the initial vacant programming model container.
        /// </summary>
        /// <value>
        /// The initial vacant programming model container.
        /// </value>
        internal ProgrammingModelContainer InitialVacantProgrammingModelContainer
        {
            get
            {
                if (null == this.initialVacantProgrammingModelContainer)
                {
                    // This container's list name, InitialProgrammingModel, differs from the
                    // property name; the delayed and default containers follow the same fixed-name
                    // pattern.
                    this.initialVacantProgrammingModelContainer = new ProgrammingModelContainer(this, "InitialProgrammingModel");
                }

                return this.initialVacantProgrammingModelContainer;
            }
        }

        /// <summary>
        /// Gets the delayed vacant programming model container.
        /// </summary>
        /// <value>
        /// The delayed vacant programming model container.
        /// </value>
        internal ProgrammingModelContainer DelayedVacantProgrammingModelContainer
        {
            get
            {
                if (null == this.delayedVacantProgrammingModelContainer)
                {
                    this.delayedVacantProgrammingModelContainer = new ProgrammingModelContainer(this, "DelayedProgrammingModel");
                }

                return this.delayedVacantProgrammingModelContainer;
            }
        }

        /// <summary>
        /// Gets the default programming model container.
        /// </summary>
        /// <value>
        /// The default programming model container.
        /// </value>
        internal ProgrammingModelContainer DefaultProgrammingModelContainer
        {
            get
            {
                if (null == this.defaultProgrammingModelContainer)
                {
                    this.defaultProgrammingModelContainer = new ProgrammingModelContainer(this, "DefaultProgrammingModel");
                }

                return this.defaultProgrammingModelContainer;
            }
        }

        /// <summary>
        /// Gets the entry programming model.
        /// </summary>
        /// <value>
        /// The entry programming model.
        /// </value>
        public ProgrammingModel EntryProgrammingModel
        {
            get
            {
                // Reading through the container property creates the container if needed.
                return this.EntryProgrammingModelContainer.ProgrammingModel;
            }
        }

        /// <summary>
        /// Gets the initial vacant programming model.
        /// </summary>
        /// <value>
        /// The initial vacant programming model.
        /// </value>
        public ProgrammingModel InitialVacantProgrammingModel
        {
            get
            {
                return this.InitialVacantProgrammingModelContainer.ProgrammingModel;
            }
        }

        /// <summary>
        /// Gets the delayed vacant programming model.
        /// </summary>
        /// <value>
        /// The delayed vacant programming model.
        /// </value>
        public ProgrammingModel DelayedVacantProgrammingModel
        {
            get
            {
                return this.DelayedVacantProgrammingModelContainer.ProgrammingModel;
            }
        }

        /// <summary>
        /// Gets the default programming model.
        /// </summary>
        /// <value>
        /// The default programming model.
        /// </value>
        public ProgrammingModel DefaultProgrammingModel
        {
            get
            {
                return this.DefaultProgrammingModelContainer.ProgrammingModel;
            }
        }
        #endregion

        /// <summary>
        /// Load the objects to the specified collection form the reader
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                // A null reader is rejected before any reading begins.
                throw new BelridorInvalidArgumentException(I18NStringKey.NullReference, "reader");
            }

            // The outer loop covers every result set the reader holds, not just the first. Each
            // row is loaded or found in the cache, and the returned instances are discarded
            // because the aim is to fill the cache.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Fetches the GPD group with the specified Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static GPDGroup Fetch(uint id)
        {
            // No reader is passed, so an id that is not cached is loaded by DBFetch running its
            // own query.
            return FetchInternal(id, null);
        }

        internal static GPDGroup Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Returns a new, unsaved group with fresh models; attaching it to a parent is up to
            // the caller, as GPDGroupSingleChild.SetNew does.
            return new GPDGroup(name, belridorParent);
        }

        /// <summary>
        /// Reads the database and returns a new instance of the GPDGroup inside the current unit-of-work.
        /// </summary>
        /// <param name="reader">A data reader that has been set up and initialized by a call to Read().</param>
        /// <returns>The new GPDGroup (already in the cache inside the current unit of work).</returns>
        internal static GPDGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be on a row, and the cast of the nullable GPDGroupID throws
            // if that column is null.
            return FetchInternal((uint)reader.GetUInt32("GPDGroupID"), reader);
        }

        /// <summary>
        /// Fetches the internal.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>The new GPDGroup or previously loaded instance of the GPDGroup.</returns>
        private static GPDGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A group listed for deletion is reported as absent by returning null, even if it is
            // still in the cache.
            if (DeleteManager.IsContained(ObjectType.GPDGroup, id))
            {
                return null;
            }

            // The as-cast gives null both when nothing is cached for the id and when the cached
            // entry is not a GPDGroup.
            GPDGroup instance = Cache.GetCache().Get(ObjectType.GPDGroup, id) as GPDGroup;

            if (null == instance)
            {
                // The protected constructor gives an empty shell. With no reader it runs its own
                // query; otherwise it reads the reader's current row.
                instance = new GPDGroup();
                if (null == reader)
                {
                    instance.DBFetch(id);
                }
                else
                {
                    instance.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(instance);
        }

        /// <summary>
        /// Calculates and sets the processors to transfer to for this object.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Stays false for products that are not processor-system based, which sends the group
            // down the id-only branch below.
            bool occVacOnlyAcceptedBySystem = false;
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                // Both scans look only at the first domain's first processor system, and First
                // throws if either is missing. Acceptance needs some leaf area with a door sensor
                // and some leaf area with an occ/vac or under-desk sensor; these need not be the
                // same area.
                bool hasOccMsd = Project.Fetch().GetDomains().First().GetChildProcessorSystems().First().RootArea.GetAllLeafAreas().Any(area => area.GetAllSensors().Any(sensor => sensor.IsMyRoomDoorSensor));
                bool hasVacMsd = Project.Fetch().GetDomains().First().GetChildProcessorSystems().First().RootArea.GetAllLeafAreas().Any(area => area.GetAllSensors().Any(sensor => sensor.IsOccVacSensor || sensor.SensorTypes == SensorTypes.UnderDeskVTAwareMsd));
                occVacOnlyAcceptedBySystem = hasOccMsd && hasVacMsd;
            }

            ReadOnlyCollection<uint> processorsToTransferTo = BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcessor = BelridorParent.MasterProcessorId;

            // Any missing piece (no target processors, no master, or not accepted) maps the group
            // by its id alone. Example: two processors and a master but no door sensor still takes
            // the id-only branch.
            if (processorsToTransferTo.Count() == 0 || !masterProcessor.HasValue || !occVacOnlyAcceptedBySystem)
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                ObjectToProcessorMap.Add(this, processorsToTransferTo, masterProcessor);
            }
        }

        /// <summary>
        /// Helper method for copy.  Copies this current instance information to the target.
        /// </summary>
        /// <param name="target">The target.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((GPDGroup)target).Name = this.Name;
            (target as GPDGroup).InitialTimeout = this.InitialTimeout;
            (target as GPDGroup).DelayedVacantTimeout = this.DelayedVacantTimeout;
            (target as GPDGroup).GracePeriodTimeout = this.GracePeriodTimeout;
        }

        /// <summary>
        /// Determines whether the current object is a clone of another object.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <returns>
        /// True if the current object is a clone of another object.
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            // The direct cast throws InvalidCastException when target is not a GPDGroup.
            GPDGroup other = (GPDGroup)target;

            // Only the base comparison and the three timeouts are compared; the four programming
            // models are not.
            bool isClone =
                base.IsCloneOfInternal(target)
                && (this.InitialTimeout == other.InitialTimeout)
                && (this.DelayedVacantTimeout == other.DelayedVacantTimeout)
                && (this.GracePeriodTimeout == other.GracePeriodTimeout);
            return isClone;
        }

        /// <summary>
        /// Load the specific object from DB
        /// </summary>
        /// <param name="id"></param>
        private void DBFetch(uint id)
        {
            using IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GPDGroup");

            provider.Add("@InpGPDGroupID", id);
            IBelridorDataReader reader = provider.ExecuteReader();

            // When no row comes back, the instance stays unloaded and is never added to the cache,
            // since only InitializeFromDatabase adds it.
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Loads the attributes.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed and fields are written directly, so loading raises no change
            // notifications and skips pre-validation.
            this.SuppressEvent = true;
            // .Value throws if GPDGroupID is null; the template columns below stay nullable.
            this.id = reader.GetUInt32("GPDGroupID").Value;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");

            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            
            // The parent is held as a lazy reference resolved through ProcessorSystem.Fetch, so
            // the processor system is not loaded at this point.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ProcessorSystem.Fetch));
            this.initialTimeout = reader.GetNotNullUInt16("InitialTimeout");
            this.delayedVacantTimeout = reader.GetNotNullUInt16("DelayedVacantTimeout");
            this.gracePeriodTimeout = reader.GetNotNullUInt16("GracePeriodTimeout");

            // The group is added to the cache before the four model fetches, so any FetchInternal
            // for this id during those fetches returns this instance rather than building a second
            // one.
            Cache.GetCache().Add(this);

            // Every model id column is required, since .Value throws on null. The failsafe column
            // feeds the default container.
            this.EntryProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("EntryActionProgrammingModelID").Value);
            this.InitialVacantProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("InitialVacantActionProgrammingModelID").Value);
            this.DelayedVacantProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("DelayedVacantActionProgrammingModelID").Value);
            this.DefaultProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("FailsafeActionProgrammingModelID").Value);
            // Container names are applied again because the fetched models replace the ones whose
            // names were set.
            this.SetContainerName();
            this.MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Sets the specified property to the specified value.
        /// </summary>
        /// <param name="propertyName">Name of the property to be set.</param>
        /// <param name="propertyValue">The new value of the property.</param>
        /// <returns>
        /// The old property value.
        /// </returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name, including names the base class handles,
            // before any value changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldvalue;
            switch (propertyName)
            {
                case "InitialTimeout":
                    oldvalue = this.InitialTimeout;
                    // propertyValue must be a boxed ushort; unboxing a boxed int throws
                    // InvalidCastException.
                    ushort initialTimeout = (ushort)propertyValue;
                    // An equal value leaves the object unmarked and raises no event, but the old
                    // value is still returned.
                    if (this.initialTimeout != initialTimeout)
                    {
                        this.initialTimeout = initialTimeout;
                        this.RaisePropertyChangeAndMarkDirty("InitialTimeout");
                    }

                    break;
                case "DelayedVacantTimeout":
                    oldvalue = this.DelayedVacantTimeout;
                    ushort delayedVacantTimeout = (ushort)propertyValue;
                    if (this.delayedVacantTimeout != delayedVacantTimeout)
                    {
                        this.delayedVacantTimeout = delayedVacantTimeout;
                        this.RaisePropertyChangeAndMarkDirty("DelayedVacantTimeout");
                    }

                    break;
                case "GracePeriodTimeout":
                    oldvalue = this.GracePeriodTimeout;
                    ushort gracePeriodTimeout = (ushort)propertyValue;
                    if (this.gracePeriodTimeout != gracePeriodTimeout)
                    {
                        this.gracePeriodTimeout = gracePeriodTimeout;
                        this.RaisePropertyChangeAndMarkDirty("GracePeriodTimeout");
                        
                    }

                    break;
                default:
                    // Names not listed above go to the base class, which also supplies the old
                    // value.
                    oldvalue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldvalue;
        }

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted group writes only its id.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recomputed from the parent immediately before they are written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);
                // BelridorParent must be set here; its id and type identify the owner.
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

                writer.Write("SortOrder", this.SortOrder);
                writer.Write("IntegrationId", this.IntegrationId);
               
                writer.Write("Name", this.Name);

                // Initial and delayed timeouts are written under minute keys and the grace period
                // under a seconds key. The four model ids assume each container holds a model.
                writer.Write("InitialTimeoutInMinutes", this.InitialTimeout);
                writer.Write("DelayedVacantTimeoutInMinutes", this.DelayedVacantTimeout);
                writer.Write("EntryActionProgrammingModelID", this.EntryProgrammingModel.Id);
                writer.Write("InitialVacantActionProgrammingModelID", this.InitialVacantProgrammingModel.Id);
                writer.Write("DelayedVacantActionProgrammingModelID", this.DelayedVacantProgrammingModel.Id);
                writer.Write("FailsafeActionProgrammingModelID", this.DefaultProgrammingModel.Id);
                writer.Write("GracePeriodTimeoutInSeconds", this.GracePeriodTimeout);
            }
        }

        /// <summary>
        /// Override to clear child object data for delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Going through the properties creates any container that does not exist yet before it
            // is cleared.
            this.EntryProgrammingModelContainer.Clear();
            this.InitialVacantProgrammingModelContainer.Clear();
            this.DelayedVacantProgrammingModelContainer.Clear();
            this.DefaultProgrammingModelContainer.Clear();
        }
    }
}
