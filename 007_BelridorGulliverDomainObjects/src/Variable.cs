/*
 * Represents a named variable that owns an ordered list of child states, one of which is the
 * default, along with a type and a scope, and reads and writes itself through stored-procedure
 * providers and a shared object cache. Loading goes through Fetch or the bulk loader: both check
 * the delete manager and the cache before reading a row. Child states and the timeclock,
 * conditional-programming and sensor-handler association lists are built lazily on first access,
 * and loading them does not leave an unchanged variable marked dirty. Property edits pass through
 * SetProperty into SetPropertyInternal, and structural changes go through command objects that
 * have internal add, move, assign and unassign overrides here. The variable watches its default
 * state so it can pick a new default, and a delete removes dependent programming and timeclock
 * links before the base delete runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using PCDesignerServices=Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;



namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Variable is a domain object that holds state as value. 
    /// Variables can be assigned to the Timeclocks and/or Actions or Conditions for the Programming
    /// The Variable will have multiple child Variable States. So conditeons/actions can be applied on these states to read or write to this variable.
    /// </summary>
    public class Variable : AssignableObjectBase
    {
        /// <summary>
        /// Backing value for Type. InitializeFromDatabase sets it directly, while the public setter
        /// goes through SetProperty.
        /// </summary>
        private VariableType type;
        /// <summary>
        /// Null until the first read of ChildVariableStates, which creates the list and fetches its
        /// contents.
        /// </summary>
        private VariableStateList childVariableStates;
        /// <summary>
        /// Holds either a stored id with VariableState.Fetch (after a database load) or an object
        /// assigned in memory. It is null only before the first assignment.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, VariableState> defaultVariableState;
        /// <summary>
        /// Null until TimeclockAssignableObjectAssociations is first read, which builds and fills
        /// it from the database.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
        /// <summary>
        /// Null until AssociatedSimpleConditionalProgrammingModels is first read, which builds and
        /// fills it from the database.
        /// </summary>
        private AssociationList<SimpleConditionalProgrammingModel, Variable> associatedSimpleConditionalProgrammingModels;
        private VariableScope scope;
        /// <summary>
        /// Created either at the end of InitializeFromDatabase or on first read of
        /// AssignedSensorEventHandlers. In both cases FetchAssignedSensorEventHandlers is its
        /// loader.
        /// </summary>
        private AssociationList<SensorModeManager, Variable> assignedSensorEventHandlers;
        /// <summary>
        /// Created on the first read of RuntimeDomainObject and reused for the life of this
        /// instance.
        /// </summary>
        private VariableRuntimeDomainObject runtimeVariable;


        /// <summary>
        /// Runs once for the type before first use. It registers a uniqueness rule on Name and the
        /// programming validation rule for variables.
        /// </summary>
        static Variable()
        {
            UniqueName.Create(typeof(Variable), "Name", I18NStringKey.Variable);
            ValidateProgrammingForVariable.Create();
        }

       
        /// <summary>
        /// Constructor that creates an enpty Variable instance.
        /// </summary>
        protected Variable()
        {
            // This path is used only by FetchInternal. It sets only the object type and creates no
            // states, because InitializeFromDatabase fills in everything else.
            this.ObjectType = ObjectType.Variable;
        }

        /// <summary>
        /// Constructor that creates an unsaved Variable in memory.
        /// </summary>
        /// <param name="objectType">The object type of the Variable.</param>
        /// <param name="name">The name of the Variable.</param>
        /// <param name="belridorParent">The parent domain object of the Variable.</param>
        protected Variable( ObjectType objectType, String name, ProjectDomainObjectBase belridorParent )
            : base( objectType, name, belridorParent )
        {
            // Every variable created in memory starts with two states, the first being the
            // default. This happens before Scope is assigned below.
            this.InitializeDefaultVariableStates();

            // Integration ids are assigned only for the product types that this configuration
            // check selects.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                SetIntegrationId();
            }

            // Assigned through the property rather than the field, so it takes the same
            // SetProperty path as a later edit.
            Scope = VariableScope.AllSubsystems;
        }

        /// <summary>
        /// Constructor that creates an unsaved Variable in memory with the Variable object type.
        /// </summary>
        /// <param name="name">The name of the Variable.</param>
        /// <param name="belridorParent">The parent domain object of the Variable.</param>
        protected Variable( String name, ProjectDomainObjectBase belridorParent )
            : this( ObjectType.Variable, name, belridorParent )
        {
        }

        /// <summary>
        /// The getter returns null when no reference exists yet. Otherwise it reads the reference's
        /// Value, which for an id-based reference resolves the state through VariableState.Fetch.
        /// </summary>
        private VariableState LazyLoadedDefaultVariableState
        {
            get
            {
                if (this.defaultVariableState == null)
                {
                    return null;
                }
                else
                {
                    return this.defaultVariableState.Value;
                }
            }
            // The first assignment wraps the value in a new reference, and later assignments
            // replace the value inside the existing one. This setter raises no change notification
            // itself, so public changes must go through SetPropertyInternal.
            set
            {
                if (this.defaultVariableState == null)
                {
                    this.defaultVariableState = new ReferenceLazyLoad<uint, ObjectType, VariableState>(value);
                }
                else
                {
                    this.defaultVariableState.Value = value;
                }
            }
        }

        /// <summary>
        /// The first read runs the database fetch, which also creates the list. Later reads return
        /// the same list without querying again.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                if (this.timeclockAssignableObjectAssociations == null)
                    this.FetchTimeclockAssignableObjectAssociationsForThisVariable();

                return this.timeclockAssignableObjectAssociations;
            }
        }

        /// <summary>
        /// Same lazy pattern as the timeclock list. The first read creates and fills the list, and
        /// later reads reuse it.
        /// </summary>
        private AssociationList<SimpleConditionalProgrammingModel, Variable> AssociatedSimpleConditionalProgrammingModels
        {
            get
            {
                if (this.associatedSimpleConditionalProgrammingModels == null)
                    this.FetchSimpleConditionalProgrammingModelsForThisVariable();

                return this.associatedSimpleConditionalProgrammingModels;
            }
        }


        /// <summary>
        /// Get/Set Type property.
        /// </summary>
        public VariableType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.SetProperty( "Type", value );
            }
        }

        public override ControlType ControlType
        {
            get
            {
                return ControlType.Variable;
            }
        }

        /// <summary>
        /// Reads go straight to the lazy reference. Writes go through SetProperty, so
        /// SetPropertyInternal can move the change handler from the old default state to the new
        /// one.
        /// </summary>
        public VariableState DefaultVariableState
        {
            get
            {               
                return this.LazyLoadedDefaultVariableState;
            }
            set
            {
                this.SetProperty("DefaultVariableState", value);
            }
        }

        #region Associations

        /// <summary>
        /// Returns a ReadOnlyCollection of TimeclockAssignableObjectAssociations.
        /// </summary>
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return this.TimeclockAssignableObjectAssociations.GetContents();
        }

        #endregion Associations

        #region Children

        /// <summary>
        /// The first access creates the list under the property name "ChildVariableStates" and
        /// fetches its contents immediately. Every later caller shares this one list.
        /// </summary>
        private VariableStateList ChildVariableStates
        {
            get
            {
                if (this.childVariableStates == null)
                {
                    this.childVariableStates = new VariableStateList(this, "ChildVariableStates");
                    this.childVariableStates.Fetch();
                }

                return this.childVariableStates;
            }
        }

        #endregion Children

        #region Sensor Event Handlers
        /// <summary>
        /// Reading this forces the sensor-handler association list to be created and loaded if that
        /// has not happened yet.
        /// </summary>
        public bool HasSensorEventHandler
        {
            get
            {
                return this.ObservableSensorEventHandlers.Count > 0;
            }
        }
        public ReadOnlyCollection<SensorModeManager> GetReadOnlySensorModeManager()
        {
            return this.AssignedSensorEventHandlers.GetContents();
        }

        internal BelridorObservableReadOnlyCollection<SensorModeManager> ObservableSensorEventHandlers
        {
            get
            {
                return this.AssignedSensorEventHandlers.GetObservableContents();
            }
        }

        /// <summary>
        /// Creates the list on first read when InitializeFromDatabase has not already done so,
        /// which is the case for a variable created in memory.
        /// </summary>
        private AssociationList<SensorModeManager, Variable> AssignedSensorEventHandlers
        {
            get
            {
                if (this.assignedSensorEventHandlers == null)
                {
                    this.CreateAssignedSensorEventHandlersList();
                }
                return this.assignedSensorEventHandlers;
            }
        }

        /// <summary>
        /// Routed through UnassignItemCommand rather than editing the list directly, matching
        /// AssignSensorEventHandler.
        /// </summary>
        public void UnassignSensorEventHandler(SensorModeManager sensorEventHandler)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, sensorEventHandler);
            unassignItemCommand.Execute();
        }

        private void CreateAssignedSensorEventHandlersList()
        {
            this.assignedSensorEventHandlers = new AssociationList<SensorModeManager, Variable>(this, "SensorEventHandlers", this.FetchAssignedSensorEventHandlers);
        }

        /// <summary>
        /// Loader for the sensor-handler list. It records the current dirty and event-suppression
        /// flags and suppresses events while loading. An unsaved variable has nothing stored, so
        /// the query only runs when IsNew is false.
        /// </summary>
        private void FetchAssignedSensorEventHandlers()
        {         
            bool wasIsDirty = false;
            bool wasSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasIsDirty = IsDirty;

            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EventHandlerForVariable"))
                {
                    provider.Add("@variableId", this.Id);

                    PCDesignerServices.IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read()) 
                    {
                        // Each stored SensorEventHandlerId is resolved through
                        // SensorModeManager.Fetch. Ids for which Fetch returns null are skipped
                        // rather than loaded.
                        SensorModeManager sensorEventHandler = SensorModeManager.Fetch(reader.GetNotNullUInt32("SensorEventHandlerId"));
                        if (sensorEventHandler != null)
                        {
                            LoadItemInternal(sensorEventHandler);
                        }
                    }
                }
            }

            // The variable is marked clean only if it was clean before the load, so loading
            // associations never makes an unchanged variable look edited. SuppressEvent is
            // restored to its saved value rather than forced false, which keeps a caller's
            // suppression in place.
            if (wasIsDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = wasSuppressEvent;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The setter routes through SetProperty. InitializeFromDatabase assigns the field
        /// directly, bypassing validation.
        /// </summary>
        public VariableScope Scope
        {
            get
            {
                return scope;
            }
            set
            {
                SetProperty("Scope", value);
            }
        }
        /// <summary>
        /// Gets the DisplayName of the Variable Object
        /// </summary>
        /// <value>DisplayName of the Variable object.</value>
        public override string DisplayName
        {
            // With at least one sensor handler assigned, the name comes from the first handler's
            // ControlStation ancestor: its display path without the root area, then the localized
            // sensor-mode text. For example, path "Lobby Keypad" and text "Sensor Mode" give
            // "Lobby Keypad Sensor Mode". If that ancestor is not a ControlStationDevice, or there
            // is no handler, the base name is used.
            get
            {
                if (this.HasSensorEventHandler)
                {
                    ControlStationDevice controlStationDevice = this.ObservableSensorEventHandlers[0].GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;

                    if (controlStationDevice != null)
                    {
                        return string.Format("{0} {1}", controlStationDevice.DisplayPathWithoutRootArea, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SensorModeName, null));
                    }
                    else
                    {
                        return base.DisplayName;
                    }
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }
        /// <summary>
        /// RuntimeDomainObject instance.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            // The runtime object is built from this variable on first read and cached in the
            // field, so every caller gets the same instance.
            get
            {
                if (this.runtimeVariable == null)
                {
                    this.runtimeVariable = new VariableRuntimeDomainObject(this);
                }

                return this.runtimeVariable;
            }
        }
        #endregion Overrides

        /// <summary>
        /// Returns null without reading when the delete manager holds the id, so an object pending
        /// deletion is never handed out again. Otherwise the cache is tried first. On a miss, a
        /// blank Variable is filled from the given reader or, when the reader is null, by its own
        /// query.
        /// </summary>
        private static Variable FetchInternal(uint id, PCDesignerServices.IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained( ObjectType.Variable, id))
            {
                return null;
            }
            else
            {
                Variable variable = Cache.GetCache().Get(ObjectType.Variable, id) as Variable;

                if (variable == null)
                {
                    variable = new Variable();

                    if (reader == null)
                    {
                        // Both branches end in InitializeFromDatabase, which adds the instance to
                        // the cache, so a later Fetch for the same id is served from there. If
                        // DBFetch finds no row, the blank instance is neither filled nor cached
                        // before ValidateAndReturn.
                        variable.DBFetch(id);
                    }
                    else
                    {
                        variable.InitializeFromDatabase(reader);
                    }
                }

                return ValidateAndReturn<Variable>( variable );
            }
        }
        /// <summary>
        /// Creates a variable with the given name and the belridor parent.
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <param name="belridorParent">Belridor Parent Instance</param>
        /// <returns>An instance of Variable</returns>
        internal static Variable Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Builds an unsaved variable through the full constructor, so it already has its two
            // initial states and its scope.
            return new Variable(name, belridorParent);
        }

        /// <summary>
        /// Takes the id from the reader's current row and passes the reader on, so a cache miss is
        /// filled from that row without a second query.
        /// </summary>
        internal static Variable CreateNewIfNotInCacheElseReturnCachedVersion(PCDesignerServices.IBelridorDataReader reader)
        {
            return FetchInternal(Variable.GetVariableIdFromReader(reader), reader);
        }

        /// <summary>
        /// Returns the Variable based on the object id that is passed.
        /// Before making a database call it checks whether the requested instance already exists in the application session or not.
        /// </summary>
        /// <param name="id">Gives the Variable object Id.</param>
        /// <returns>Variable instance.</returns>
        public static Variable Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Reads the VariableID column of the current row. Both the single-object and bulk loading
        /// paths use it.
        /// </summary>
        public static uint GetVariableIdFromReader(PCDesignerServices.IBelridorDataReader reader)
        {
            return reader.GetUInt32("VariableID").Value;
        }

        #region DataBaseMethods

        /// <summary>
        /// DataBase fetch method
        /// </summary>
        /// <param name="id"></param>
        protected virtual void DBFetch(uint id)
        {
            // If the query returns no row, the object is left as created, with only its object
            // type set.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Variable"))
            {
                provider.Add("@InpVariableID", id);

                PCDesignerServices.IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This function populates the data from the database 
        /// Hence it should not be called outside this class
        /// </summary>
        /// <param name="reader">PCDesignerServices.IBelridorDataReader reader containing all fields for a Variable</param>
        protected override void InitializeFromDatabase(PCDesignerServices.IBelridorDataReader reader)
        {
            // Fields are assigned directly with events suppressed. This bypasses SetProperty, so
            // loading raises no change notifications, runs no business rules and marks nothing
            // dirty.
            this.SuppressEvent = true;
            this.id = Variable.GetVariableIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            this.type = (VariableType)reader.GetNotNullInt32("Type");

            // The reference is built from the stored id and VariableState.Fetch. The null check
            // right after reads its Value, so the default state is resolved here and the change
            // handler is subscribed to it.
            this.defaultVariableState = new ReferenceLazyLoad<uint, ObjectType, VariableState>(reader.GetUInt32("DefaultStateId").Value, VariableState.Fetch);
            if (this.LazyLoadedDefaultVariableState != null)
            {               
                AddEventHandler();
            }

            // Only Domain and ProcessorSystem parents are recognized; see SetParent.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            this.scope = (VariableScope)reader.GetNotNullInt32("Scope");
            // Marked as persisted before events are re-enabled and before the instance is put into
            // the cache for other lookups.
            MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
            // Only the loader is attached here. Handler rows are read later through
            // FetchAssignedSensorEventHandlers.
            this.CreateAssignedSensorEventHandlersList();
        }

        /// <summary>
        ///     Implements base class method for forcing delete operation on children.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Unsubscribing first keeps the deletion of the default state from firing
            // DefaultVariableState_PropertyChanged. That handler would otherwise try to make the
            // first child the default while all children are being deleted.
            RemoveEventHandler();
            this.ChildVariableStates.DeleteAll();
        }
        
        /// <summary>
        ///     Implements base class internal method for actual delete databse operation for Variable Delete.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Works on a copy of the states and calls GetAssignedConditionalState on each,
            // discarding the results. This happens before any programming model below is deleted.
            List<VariableState> temp = new List<VariableState>(ChildVariableStates.GetContents());

            temp.ForEach(varibaleState =>
                {
                    varibaleState.GetAssignedConditionalState();
                });

            // The loops iterate over copies, so they are unaffected if deleting an item removes it
            // from its association list. Conditional programming models go first, then timeclock
            // associations, and the base delete runs last.
            List<SimpleConditionalProgrammingModel> bckup = new List<SimpleConditionalProgrammingModel>();

            bckup.AddRange(AssociatedSimpleConditionalProgrammingModels.GetContents());

            foreach (SimpleConditionalProgrammingModel assignableObjectBase in bckup)
            {
                assignableObjectBase.Delete();
            }

            List<TimeclockAssignableObjectAssociation> timeClockAssocBkp = new List<TimeclockAssignableObjectAssociation>();
            timeClockAssocBkp.AddRange(TimeclockAssignableObjectAssociations.GetContents());
            foreach (var item in timeClockAssocBkp)
            {
                item.Delete();
            }
            
            base.DeleteInternal();
        }

        #endregion DataBaseMethods

        /// <summary>
        /// Gives the value of the property.
        /// </summary>
        /// <param name="propertyName">Gives the property name for which value needs to be modified.</param>
        /// <param name="propertyValue">Specify the value that needs to be set to the given property.</param>
        /// <returns>It returns the old property value by setting to the new value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before any field changes, for every property name including
            // those handed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object returnValue = null;

            switch (propertyName)
            {
                // Each case returns the old value. It raises the change and marks the object dirty
                // only when the new value differs, so setting the same value does nothing beyond
                // validation.
                case "Type":
                    returnValue = this.Type;
                    VariableType newType = (VariableType)propertyValue;
                    if (type != newType)
                    {
                        this.type = newType;
                        this.RaisePropertyChangeAndMarkDirty("Type");
                    }
                    break;

                // The handler is removed from the old default before the swap and added to the new
                // one only if it is not null. This way the variable listens to at most one state,
                // the current default.
                case "DefaultVariableState":
                    returnValue = this.DefaultVariableState;
                    if( !Object.Equals( this.LazyLoadedDefaultVariableState, propertyValue ) )
                    {
                        if (this.LazyLoadedDefaultVariableState != null)
                        {
                            this.RemoveEventHandler();
                        }
                        this.LazyLoadedDefaultVariableState = (VariableState)propertyValue;
                        if (this.LazyLoadedDefaultVariableState != null)
                        {
                            this.AddEventHandler();
                        }
                        this.RaisePropertyChangeAndMarkDirty("DefaultVariableState");
                    }
                    break;
                case "Scope":
                    returnValue = this.Scope;
                    if (this.scope != (VariableScope)propertyValue)
                    {
                        this.scope = (VariableScope)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("Scope");
                    }
                    break;
                // Names not handled here, such as Name, are passed to the base implementation,
                // which supplies the returned old value.
                default:
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return returnValue;
        }

        private static void PopulateMasterProcerssorIdsMap(byte[] map, uint processorId)
        {
            Processor processor = Processor.FetchProcessor(processorId);

            if (processor != null)
            {
                ProcessorSystem system = processor.ProcessorSystemAssignedTo;

                if (system != null)
                {
                    map[system.AddressOfSystemInDomainZeroBased] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
                }
            }
        }

        /// <summary>
        /// Builds a byte map. The first byte is the entry count, followed by one master processor
        /// address per system address from 0 upward, with 0xFF where no processor was found. For
        /// example, processor 1 in system 0 and processor 3 in system 2 give [3, 1, 0xFF, 3]. With
        /// no usable processors the result is [0].
        /// </summary>
        private byte[] PrepareMasterProcessorIdPerSystem()
        {
            Dictionary<byte, byte> systemAddressToMasterProcessorAddress = new Dictionary<byte, byte>();

            // The dictionary overload keeps only the first processor found for each system, so the
            // order of ProcessorsToTransferToIds decides which one counts.
            foreach (uint id in base.BelridorParent.ProcessorsToTransferToIds)
            {
                PopulateMasterProcerssorIdsMap(systemAddressToMasterProcessorAddress, id);
            }

            byte mapSize = 0;

            if (systemAddressToMasterProcessorAddress.Count > 0)
            {
                // The size is one more than the highest system address. Casting to byte wraps when
                // that address is 255, because 256 becomes 0.
                mapSize = (byte)(systemAddressToMasterProcessorAddress.Keys.Max() + 1);
            }

            byte[] map = new byte[mapSize + 1];

            map[0] = mapSize;
            for (byte index = 0; index + 1 < map.Length; index++)
            {
                map[index + 1] = 0xFF;
                if (systemAddressToMasterProcessorAddress.ContainsKey(index))
                {
                    map[index + 1] = systemAddressToMasterProcessorAddress[index];
                }
            }

            return map;
        }

        /// <summary>
        /// Skips ids whose processor is not found or has no system. Convert.ToByte throws
        /// OverflowException for a processor address above 255.
        /// </summary>
        private static void PopulateMasterProcerssorIdsMap(Dictionary<byte, byte> systemAddressToMasterProcessorAddress, uint processorId)
        {
            Processor processor = Processor.FetchProcessor(processorId);

            if (processor != null)
            {
                ProcessorSystem system = processor.ProcessorSystemAssignedTo;

                if (system != null)
                {
                    byte index = (byte)system.AddressOfSystemInDomainZeroBased;
                    if (systemAddressToMasterProcessorAddress.ContainsKey(index) == false)
                    {
                        systemAddressToMasterProcessorAddress[index] = Convert.ToByte(processor.AddressOfProcessorInSystemZeroBased);
                    }
                }
            }
        }

        /// <summary>
        /// Collects triggers from the evaluations stored against this variable's id, keeping those
        /// whose parent is an ActionBase inside a Trigger. A trigger is added once per matching
        /// evaluation, so it can appear more than once.
        /// </summary>
        private List<Trigger> GetAllTrigerForConditions()
        {
            List<Trigger> triggers = new List<Trigger>();

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EvaluationForObject"))
            {
                provider.Add("@InpConditionObjectID", Id);

                PCDesignerServices.IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    EvaluationBase evaluationBase = EvaluationBase.Fetch(reader.GetNotNullUInt32("EvaluationID"));

                    if (evaluationBase.BelridorParent is ActionBase && evaluationBase.BelridorParent.BelridorParent is Trigger)
                    {
                        triggers.Add((Trigger)evaluationBase.BelridorParent.BelridorParent);
                    }
                }
            }

            return triggers;
        }

        internal override void WriteProperties( IWriter writer )
        {
            // Id and NeedsTransfer are always written. Every other column is written only when the
            // variable is not deleted, so a deleted variable writes just those two values.
            writer.Write("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                // The design revision is always written as 1.
                UInt16 designrevision = (UInt16)1;
                writer.Write("DesignRevision", designrevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);
                writer.Write("IntegrationId", IntegrationId);
                writer.Write("Name", Name);
                writer.Write("Type", (byte)Type);
                writer.Write("BACNetId", this.BACNetId);
                // The default state's id is written as a nullable int by casting it through int.
                writer.Write("DefaultStateId", (int?)(int)this.DefaultVariableState.Id);
                writer.Write("Scope", (byte)Scope);

            }
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        #region Public Properties

        /// <summary>
        /// Gets the list of Variable object's.
        /// </summary>
        /// <param name="reader">Reader object.</param>
        public static void LoadAllObjectsFromDB(PCDesignerServices.IBelridorDataReader reader)
        {
            // A null reader throws. The outer loop walks every result set the reader returns, and
            // the inner loop every row. Ids already in the cache reuse the cached instance instead
            // of being reloaded.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CantBeNull, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    Variable variable = Variable.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (variable != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The property is read only so that the runtime object gets created during
                        // the load when the cache asks for it. The value itself is discarded.
                        IRuntimeDomainObject trhowAwayObject = variable.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// This method returns the child variable state list.
        /// This property was exposed as an additional method becuase the corresponding 
        /// Property was already defined for getting the default variable state object.
        /// </summary>
        /// <returns>Returns the child variable state list.</returns>
        public ReadOnlyCollection<VariableState> GetChildVariableStates()
        {
            // Returns a read-only view of the states in list order, loading them on first use.
            return this.ChildVariableStates.GetContents();
        }

        public BelridorObservableReadOnlyCollection<VariableState> ObservableVariableStates
        {
            get
            {
                return ChildVariableStates.GetObservableContents();
            }
        }

        //This method returns the specified suffix followed by the delimiter for GPD variable.
        public static String GetPrefixWithDelimeterForGPDVariable(String suffix)
        {
            // Despite its name, the argument goes in front of the delimiter. The method returns it
            // followed by the configured delimiter, or an empty string for null or empty input.
            // With a delimiter of "-", input "Hall" yields "Hall-".
            String returnPrefix = String.Empty;

            if (!String.IsNullOrEmpty(suffix))
            {
                returnPrefix = String.Format("{0}{1}", suffix, GulliverConfiguration.Instance.DelimiterForGPDVariable);
            }

            return returnPrefix;
        }

        public override ReadOnlyCollection<InfoObjects.ReferenceInfo.ParameterValueDisplayObject> GetListOfDisplayParameterValues(InfoObjects.ReferenceInfo.AssignmentCommandGroup assignmentCommandGroup)
        {
            // Only the Variable group produces values: the default parameters for the Variable
            // control type, then one entry per child state built from its name, its id as int and
            // the VariableState command type. Any other group gets an empty collection.
            List<InfoObjects.ReferenceInfo.ParameterValueDisplayObject> listOfDisplayParameterValues = new List<InfoObjects.ReferenceInfo.ParameterValueDisplayObject>();

            if (assignmentCommandGroup == InfoObjects.ReferenceInfo.AssignmentCommandGroup.Variable)
            {
                listOfDisplayParameterValues.AddRange(InfoObjects.ReferenceInfo.ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup));

                foreach (VariableState vs in this.GetChildVariableStates())
                {
                    InfoObjects.ReferenceInfo.ParameterValueDisplayObject pvdo = new InfoObjects.ReferenceInfo.ParameterValueDisplayObject(vs.Name, (int)vs.Id, InfoObjects.ReferenceInfo.AssignmentCommandType.VariableState);
                    listOfDisplayParameterValues.Add(pvdo);
                }
            }

            return listOfDisplayParameterValues.AsReadOnly();
        }
        #endregion Public Properties

        #region Command methods
        /// <summary>
        /// All four overloads accept only VariableState and throw for any other child type. They
        /// differ in whether a name is given and whether the new state is appended or inserted at
        /// the index.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            DomainObjectBase newChild = null;
            if (childObjectType == ObjectType.VariableState)
            {
                newChild = this.ChildVariableStates.AddNew();
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }

            return newChild;
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, String name)
        {
            DomainObjectBase newChild = null;
            if (childObjectType == ObjectType.VariableState)
            {
                newChild = this.ChildVariableStates.AddNew(name);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }

            return newChild;
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, Int32 index)
        {
            DomainObjectBase newChild = null;
            if (childObjectType == ObjectType.VariableState)
            {
                newChild = this.ChildVariableStates.InsertNew(index);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }

            return newChild;
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, Int32 index, String name)
        {
            DomainObjectBase newChild = null;
            if (childObjectType == ObjectType.VariableState)
            {
                newChild = this.ChildVariableStates.InsertNew( index, name  );
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }

            return newChild;
        }

        /// <summary>
        /// Moves follow the same rule: only a VariableState is accepted, and it is appended or
        /// inserted at the given index.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.VariableState)
            {
                this.ChildVariableStates.Add((VariableState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, Int32 index)
        {
            if (child.ObjectType == ObjectType.VariableState)
            {
                this.ChildVariableStates.Insert(index, (VariableState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }
        }

        /// <summary>
        /// The command's result is cast back to Variable, and the new state is read as the last
        /// element. This relies on the command appending to the end.
        /// </summary>
        public VariableState AddNewVariableState()
        {
            Variable afterExecSelf = ((Variable)new AddNewChildCommand(this, ObjectType.VariableState).Execute());
            return afterExecSelf.ChildVariableStates[afterExecSelf.ChildVariableStates.Count - 1];
        }

        /// <param name="name"></param>
        public VariableState AddNewVariableState( String name )
        {
            Variable afterExecSelf = ( (Variable)new AddNewChildCommand(this, ObjectType.VariableState, name).Execute() );
            return afterExecSelf.ChildVariableStates[afterExecSelf.ChildVariableStates.Count - 1];
        }

        /// <param name="index"></param>
        public VariableState AddNewVariableState( Int32 index )
        {
            // The index overloads read back the state at the requested index, relying on the
            // insert landing exactly there.
            return ((Variable)new AddNewChildCommand(this, ObjectType.VariableState, index).Execute()).ChildVariableStates[index];
        }

        /// <param name="index"></param>
        public VariableState AddNewVariableState( Int32 index, String name )
        {
            // The command takes the name before the index, the reverse of this method's parameter
            // order.
            return ((Variable)new AddNewChildCommand( this, ObjectType.VariableState, name, index).Execute()).ChildVariableStates[index];
        }

        public void MoveVariableState(VariableState child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <param name="index"></param>
        public void MoveVariableState(Int32 index, VariableState child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Dispatches a stored association to its list's LoadItem, which is used while reading
        /// existing links; AssignItemInternal uses AddItem for new ones. Only the three association
        /// types are accepted, and any other type throws.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    AssociatedSimpleConditionalProgrammingModels.LoadItem((SimpleConditionalProgrammingModel)child);
                    break;
                case ObjectType.SensorModeManager:
                    AssignedSensorEventHandlers.LoadItem((SensorModeManager)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildToAssignance, typeof(Variable).ToString() );
            }
        }

        /// <summary>
        /// Adds a new assignment to the list matching its object type. Only the sensor-handler case
        /// raises a change for HasSensorEventHandler, because that value depends on that list's
        /// count.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    this.TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)itemToAssign);
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    this.AssociatedSimpleConditionalProgrammingModels.AddItem((SimpleConditionalProgrammingModel)itemToAssign);
                    break;
                case ObjectType.SensorModeManager:
                    this.AssignedSensorEventHandlers.AddItem((SensorModeManager)itemToAssign);
                    OnPropertyChanged("HasSensorEventHandler");
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildToAssignance, typeof(Variable).ToString());
            }
        }

        /// <summary>
        /// Removes an assignment from the list matching its object type and throws for any type not
        /// listed.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            switch (itemToUnassign.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    this.TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)itemToUnassign);
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    this.AssociatedSimpleConditionalProgrammingModels.RemoveItem((SimpleConditionalProgrammingModel)itemToUnassign);
                    break;
                case ObjectType.SensorModeManager:
                    this.AssignedSensorEventHandlers.RemoveItem((SensorModeManager)itemToUnassign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildToAssignance, typeof(Variable).ToString());
            }
        }
        #endregion Command methods
        /// <summary>
        /// Method used to Initialize the Default Variable States 
        /// </summary>
        private void InitializeDefaultVariableStates()
        {
			// Creates two states through the same command path as any later add. The first becomes
			// the default and is subscribed before the second is added.
			VariableState executedChild = this.AddNewVariableState();
            LazyLoadedDefaultVariableState = executedChild;
            AddEventHandler();
            this.AddNewVariableState();
        }

        /// <summary>
        /// Subscribes to the current default. Callers must make sure the default is not null;
        /// SetPropertyInternal and InitializeFromDatabase check this first.
        /// </summary>
        private void AddEventHandler()
        {
            this.LazyLoadedDefaultVariableState.PropertyChanged += this.DefaultVariableState_PropertyChanged;
        }
        /// <summary>
        /// Goes through the public DefaultVariableState, which reads the same lazy reference as
        /// AddEventHandler.
        /// </summary>
        private void RemoveEventHandler()
        {
            this.DefaultVariableState.PropertyChanged -= this.DefaultVariableState_PropertyChanged;
        }

        /// <summary>
        /// Fetching associations methods.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisVariable()
        {
            // Same flag-preserving pattern as the sensor-handler loader. Each row is resolved
            // through the cache, and each child's dirty flag is recorded before LoadItemInternal
            // and restored after it. MarkOld then marks the child as persisted.
            bool wasIsDirty = false;
            bool wasSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasIsDirty = IsDirty;

            this.timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");

            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    provider.Add("@InpAssignableObjectAssignedToID", this.Id);

                    PCDesignerServices.IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        bool childIsDirty = timeclockAssignableObjectAssociation.IsDirty;
                        this.LoadItemInternal(timeclockAssignableObjectAssociation);

                        if (!childIsDirty)
                        {
                            timeclockAssignableObjectAssociation.MarkClean();
                        }

                        timeclockAssignableObjectAssociation.MarkOld();
                    }
                }
            }

            if (wasIsDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = wasSuppressEvent;
        }

        /// <summary>
        /// Same pattern for conditional programming models. The factory result is cast, so a row
        /// yielding a different model type throws InvalidCastException.
        /// </summary>
        private void FetchSimpleConditionalProgrammingModelsForThisVariable()
        {
            bool wasIsDirty = false;
            bool wasSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasIsDirty = IsDirty;

            this.associatedSimpleConditionalProgrammingModels = new AssociationList<SimpleConditionalProgrammingModel, Variable>(this, "AssociatedSimpleConditionalProgrammingModels");

            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SCPMAssignedToVariable"))
                {
                    provider.Add("@VariableObjectID", this.Id);

                    PCDesignerServices.IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        SimpleConditionalProgrammingModel simpleConditionalProgrammingModel = (SimpleConditionalProgrammingModel)ProgrammingModel.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        bool childIsDirty = simpleConditionalProgrammingModel.IsDirty;
                        this.LoadItemInternal(simpleConditionalProgrammingModel);

                        if (!childIsDirty)
                        {
                            simpleConditionalProgrammingModel.MarkClean();
                        }

                        simpleConditionalProgrammingModel.MarkOld();
                    }
                }
            }

            if (wasIsDirty == false)
            {
                MarkClean();
            }

            SuppressEvent = wasSuppressEvent;
        }


        /// <summary>
        /// Assignment goes through AssignItemCommand rather than the list, like the sensor-handler
        /// and unassign methods below.
        /// </summary>
        internal void AssignSimpleConditionalProgrammingModel( SimpleConditionalProgrammingModel simpleConditionalProgrammingModel )
        {
            AssignItemCommand assignCommand = new AssignItemCommand(this, simpleConditionalProgrammingModel);
            assignCommand.Execute();
        }

        public void AssignSensorEventHandler(SensorModeManager sensorEventHandler)
        {
            AssignItemCommand assignCommand = new AssignItemCommand(this, sensorEventHandler);
            assignCommand.Execute();
        }

        public void UnAssignSimpleConditionalProgrammingModel(SimpleConditionalProgrammingModel simpleConditionalProgrammingModel)
        {
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, simpleConditionalProgrammingModel);
            unassignCommand.Execute();
        }

        public ReadOnlyCollection<SimpleConditionalProgrammingModel> GetAssignedSimpleConditionalProgrammingModel()
        {
            return this.AssociatedSimpleConditionalProgrammingModels.GetContents();
        }

        /// <summary>
        /// Resetting through the public setter reruns SetPropertyInternal, so the subscription
        /// moves to the new default. If the first child is already the default, the Equals check
        /// there leaves everything unchanged.
        /// </summary>
        private void DefaultVariableState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If the child variable state is deleted, we need to select some other amongst existing child
            if (e.PropertyName == "IsDeleted" && ((VariableState)(sender)).IsDeleted ||
                // If the child variable state's state number is changed, we need to reset our DefaultVariableState
                e.PropertyName == "VariableStateNumber")
            {
                this.DefaultVariableState = this.ChildVariableStates[0];
            }
        }

        /// <summary>
        /// Each recognized parent type gets a lazy reference pairing the id with the matching Fetch
        /// method. Any other parent type leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This overload accepts only timeclock associations and conditional programming models. A
        /// sensor handler passed as a DomainObjectBase throws here.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    this.TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    {
                        this.AssociatedSimpleConditionalProgrammingModels.LoadItem((SimpleConditionalProgrammingModel)child);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildToAssignance, typeof(Variable).ToString());
            }
        }

        /// <summary>
        /// Adds an existing state straight into the child list without a command. Only a
        /// VariableState is accepted.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.VariableState)
            {
                this.ChildVariableStates.LoadItem((VariableState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InValidChildObjectType, typeof(Variable).ToString());
            }
        }

        /// <summary>
        /// For StatesCategory, the operand holds every child state in list order, stored as
        /// objects. Every other property is answered by the base class.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            if (propertyEnum == RuntimePropertyNumberEnum.StatesCategory)
            {
                IList<Object> variableStates = new List<Object>();

                foreach (VariableState variableState in ChildVariableStates.GetContents())
                {
                    variableStates.Add(variableState);
                }

                return new DomainObjectBasedConditionOperand(variableStates);
            }
            else
            {
                return base.GetConditionOperandValue(propertyEnum, conditionType);
            }
        }
    }
}
