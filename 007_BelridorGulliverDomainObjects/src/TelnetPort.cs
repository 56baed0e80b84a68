/*
 * Represents an integration login port on a processor as a persistent domain object. It holds a
 * user name and password, checked by rules that the static constructor registers once, a link to
 * port info, a multi-area setting and a list of area associations loaded on first use. Objects
 * come from the Create factories, or are loaded by Fetch and LoadAllObjectsFromDB, which share
 * FetchInternal so the cache keeps one instance per id. Property edits pass through
 * SetPropertyInternal, where business rules run before any field changes. WriteProperties
 * serializes the port, including the monitoring-object list that GetMonitorableObjects collects
 * from areas, timeclocks, sequences and variables each time it runs.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.DomainObjects.Interfaces;

    /// <summary>
    /// Definition of Telnet port class.
    /// </summary>
    public class TelnetPort : Port
    {
        #region Variable declaration
        
        /// <summary>
        /// Allow tweak build permission.
        /// </summary>
        private ushort allowTweakBuildPermission = 1799;
        
        /// <summary>
        /// Telnet Port Info Object.
        /// </summary>
        private TelnetPortInfo telnetPortInfo;

        /// <summary>
        /// Telnet Port Area Association List Object.
        /// </summary>
        private TelnetPortAreaAssociationList childTelnetPortAreaAssociations = null;

        /// <summary>
        /// MultiAreaIntegration Object.
        /// </summary>
        private MultiAreaIntegration multiAreaIntegration;

        /// <summary>
        /// The system defined telnet logins.
        /// </summary>
        internal static string[] SystemDefinedTelnetLoginNames = new string[] { "belridor", "admin", "eng" };
        #endregion

        #region Constructors
        
        /// <summary>
        /// Initializes static members of the TelnetPort class.
        /// </summary>
        static TelnetPort()
        {
            /////BUSINESS RULE VALIDATIONS FOR CLIENT SINGLE PROPERTY SET
            StringValidationRules.Create(typeof(TelnetPort), "UserName", I18NStringKey.ERR_38, "^.+$");
            // This rule and the one above use "^.+$", which needs at least one character, so an
            // empty password fails with ERR_40. Each Create call registers a rule for the
            // TelnetPort type under a property name and an error key.
            StringValidationRules.Create(typeof(TelnetPort), "Password", I18NStringKey.ERR_40, "^.+$");

            /////BUSINESS RULE VALIDATIONS FOR PROCESSOR SINGLE PROPERTY SET
            StringValidationRules.Create(typeof(TelnetPort), "UserName", I18NStringKey.ERR_2695, "^[^\\s]+$");
            // "^[^\\s]+$" needs one or more characters with no whitespace anywhere, so "eng user"
            // fails and "enguser" passes. An empty value fails both this rule and the "^.+$" rule
            // above.
            StringValidationRules.Create(typeof(TelnetPort), "Password", I18NStringKey.ERR_5439, "^[^\\s]+$");

            // The rule classes registered here and on the next rule line are attached to UserName
            // with their own error keys. SystemDefinedTelnetLoginNames is internal static, so code
            // in this assembly can read the reserved list. Further down, "^.{0,33}$" allows at
            // most 33 characters: a 34-character user name passes the earlier patterns but fails
            // ERR_AR0129.
            DuplicateTelnetPortUserNamesInDevice.Create(typeof(TelnetPort), "UserName", I18NStringKey.ERR_2203);

            /////Cannot Use Default TelnetLogin Name
            CannotUseSystemDefinedTelnetLogins.Create(typeof(TelnetPort), "UserName", I18NStringKey.ERR_AR0099);

            /////Maximum length for user name string.
            StringValidationRules.Create(typeof(TelnetPort), "UserName", I18NStringKey.ERR_AR0129, "^.{0,33}$");

            /////Maximum length for password string.
            StringValidationRules.Create(typeof(TelnetPort), "Password", I18NStringKey.ERR_AR0130, "^.{0,33}$");

            /////BUSINESS RULE VALIDATIONS FOR ADD/DELETE OPERATIONS
            DuplicateTelnetPortAreaAssociationsInTelnetPort.Create(typeof(TelnetPort), typeof(AddNewTelnetPortAreaAssociationCommand), I18NStringKey.ERR_1050);
        }
        
        /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPort"/> class from being created.
        /// </summary>
        private TelnetPort()
        {
            // Used only by FetchInternal when loading. It sets only ObjectType. The id, name,
            // parent and all other columns are filled in later by InitializeFromDatabase or
            // DBFetch.
            this.ObjectType = ObjectType.TelnetPort;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPort"/> class from being created.
        /// </summary>
        /// <param name="name">Stores the name of the object</param>
        /// <param name="telnetPortInfo">Telnet Port Info object</param>
        /// <param name="belridorParent">Parent object which is project domain object base</param>
        private TelnetPort(string name, TelnetPortInfo telnetPortInfo, ProjectDomainObjectBase belridorParent) : base(ObjectType.TelnetPort, name, belridorParent)
        {
            // Keeps the given info object as it is. This overload assigns no user name or password
            // itself.
            this.telnetPortInfo = telnetPortInfo;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPort"/> class from being created.
        /// </summary>
        /// <param name="name">Stores the name of the object</param>
        /// <param name="telnetPortInfo">Telnet Port Info object</param>
        /// <param name="userName">User Name To created TelnetPort</param>
        /// <param name="password">Password To created TelnetPort</param>
        /// <param name="belridorParent">Parent object which is project domain object base</param>
        private TelnetPort(string name, TelnetPortInfo telnetPortInfo, string userName, string password, ProjectDomainObjectBase belridorParent) : base(ObjectType.TelnetPort, name, belridorParent)
        {
            this.telnetPortInfo = telnetPortInfo;
            this.UserName = userName;
            this.Password = password;
        }

         /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPort"/> class from being created.
        /// </summary>
        /// <param name="name">Stores the name of the object</param>
        /// <param name="belridorParent">Parent object which is project domain object base</param>
        /// <param name="isDefault">Boolean to indcate whether Telnetport is a DefaultPort</param>
        private TelnetPort(string name, ProjectDomainObjectBase belridorParent, bool isDefault) : base(ObjectType.TelnetPort, name, belridorParent)
        {
            // A default login gets the fixed user name that IsDefaultTelentPort tests for, and an
            // empty password. This overload never sets telnetPortInfo, so ports built here save a
            // null TelnetPortInfoID.
            if (isDefault)
            {
                this.UserName = "itsthebishop";
                this.password = string.Empty;
            }
            else
            {
                this.UserName = userName;
                this.Password = password;
            }
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Gets the telnet port info
        /// </summary>
        /// <value>Telnet Port Info Object</value>
        public TelnetPortInfo TelnetPortInfo
        {
            get
            {
                return this.telnetPortInfo;
            }
        }

        /// <summary>
        /// Gets or sets multi area integration
        /// </summary>
        public override MultiAreaIntegration MultiAreaIntegration
        {
            get
            {
                return this.multiAreaIntegration;
            }

            set
            {
                // The field is written only inside SetPropertyInternal. This setter hands the
                // value to SetProperty instead of writing the field.
                this.SetProperty("MultiAreaIntegration", value);
            }
        }

        /// <summary>
        /// Gets child telnet port area associations
        /// </summary>
        private TelnetPortAreaAssociationList ChildTelnetPortAreaAssociations
        {
            get
            {
                // Lazy load: on first access the list is created and filled from the database.
                // Every later access returns that same list, so its contents persist for the life
                // of the port.
                if (this.childTelnetPortAreaAssociations == null)
                {
                    this.childTelnetPortAreaAssociations = new TelnetPortAreaAssociationList(this, "ChildTelnetPortAreaAssociations");
                    this.childTelnetPortAreaAssociations.Fetch();
                }

                return this.childTelnetPortAreaAssociations;
            }
        }

        /// <summary>
        /// Gets observable child telnet port area associations
        /// </summary>
        public BelridorObservableReadOnlyCollection<TelnetPortAreaAssociation> ObservableChildTelnetPortAreaAssociations
        {
            get
            {
                // Reads through ChildTelnetPortAreaAssociations, so the first call here also
                // triggers the database fetch.
                return this.ChildTelnetPortAreaAssociations.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets or sets allow tweak per quantum TIC 1153
        /// </summary>
        public ushort AllowTweakBuildPermission
        {
            get
            {
                return this.allowTweakBuildPermission;
            }

            set
            {
                // As with MultiAreaIntegration, the value reaches the field only in
                // SetPropertyInternal, where Convert.ToUInt16 converts it and range-checks it.
                this.SetProperty("AllowTweakBuildPermission", value);
            }
        }
        
        /// <summary>
        /// Gets the number of command processor used
        /// </summary>
        internal override byte ActualNumberOfCommandProcessors
        {
            get
            {
                // A fixed count that WriteProperties writes as
                // Actual_Number_Of_Command_Processors.
                return 3;
            }
        }

        /// <summary>
        /// Gets the residual and queries for the maximum value of CP
        /// </summary>
        internal override Dictionary<int, uint> CommandProcessorsValues
        {
            get
            {
                // A new dictionary is built on every read, so a caller that changes the returned
                // dictionary does not affect what the next caller sees. WriteProperties turns each
                // entry into a numbered key. For example, entry 3 becomes "Command_Processors_3"
                // with value 6. All ten keys from 1 to 10 are therefore always written, seven of
                // them as 0.
                Dictionary<int, uint> commandProcessorValues = new Dictionary<int, uint>
                {
                    { 1, 1u },
                    { 2, 2u },
                    { 3, 6u },
                    { 4, 0u },
                    { 5, 0u },
                    { 6, 0u },
                    { 7, 0u },
                    { 8, 0u },
                    { 9, 0u },
                    { 10, 0u }
                };

                return commandProcessorValues;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates Telnet Port object based on the following.
        /// 1. ID - Unique ID for Object
        /// 2. Reader - Object to read the Database where the Telnet Port object is stored
        /// </summary>
        /// <param name="id">Unique ID which identifies Telnet Port object</param>
        /// <param name="reader">An object to read the database where the Telnet Port object is stored.</param>
        /// <returns>TelnetPort object</returns>
        private static TelnetPort FetchInternal(uint id, IBelridorDataReader reader)
        {
            // For an id that DeleteManager holds under ObjectType.TelnetPort, the method returns
            // null before it looks in the cache or the database.
            if (DeleteManager.IsContained(ObjectType.TelnetPort, id))
            {
                return null;
            }

            // A cached instance is returned as is. The reader's current row is then not parsed, so
            // loading never overwrites an object that is already in memory.
            TelnetPort telnetPortBase = Cache.GetCache().Get(ObjectType.TelnetPort, id) as TelnetPort;

            /// If the same object is not present in the cache
            /// Read the values from the database and initiate the object.
            if (telnetPortBase == null)
            {
                telnetPortBase = new TelnetPort();
                // Fetch passes a null reader, so the row is queried by id. The loaders pass a
                // reader that is already positioned on the row.
                if (reader == null)
                {
                    telnetPortBase.DBFetch(id);
                }
                else
                {
                    telnetPortBase.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(telnetPortBase);
        }

        /// <summary>
        /// Creates TelnetPort object
        /// </summary>
        /// <param name="name">Name of the telent port that has been created.</param>
        /// <param name="telnetPortInfo">Telnet port information</param>
        /// <param name="belridorParent">belridor parent</param>
        /// <returns>Telnet port object</returns>
        internal static TelnetPort Create(string name, TelnetPortInfo telnetPortInfo, ProjectDomainObjectBase belridorParent)
        {
            // The factories wrap the private constructors one to one and add no checks of their
            // own.
            TelnetPort telnetPortBase = new TelnetPort(name, telnetPortInfo, belridorParent);
            return telnetPortBase;
        }
        
        /// <summary>
        /// Creates TelnetPort object
        /// </summary>
        /// <param name="name">Name of the telent port that has been created.</param>
        /// <param name="telnetPortInfo">Telnet port information</param>
        /// <param name="userName">User Name for the Telnet Port</param>
        /// <param name="password">Password for the Telnet Port</param>
        /// <param name="belridorParent">belridor parent</param>
        /// <returns>Telnet port object</returns>
        internal static TelnetPort Create(string name, TelnetPortInfo telnetPortInfo, string userName, string password, ProjectDomainObjectBase belridorParent)
        {
            TelnetPort telnetPortBase = new TelnetPort(name, telnetPortInfo, userName, password, belridorParent);
            return telnetPortBase;
        }

        /// <summary>
        /// Creates TelnetPort object
        /// </summary>
        /// <param name="name">Name of the telent port that has been created.</param>
        /// <param name="belridorParent">belridor parent</param>
        /// <param name="isDefault">Telnetport is "default login"</param>
        /// <returns>Telnet port object</returns>
        internal static TelnetPort Create(string name, ProjectDomainObjectBase belridorParent, bool isDefault)
        {
            TelnetPort telnetPortBase = new TelnetPort(name, belridorParent, isDefault);
            return telnetPortBase;
        }

        /// <summary>
        /// Gets called from LoadAll function internally.Called to get the object from DB if the object is not available 
        /// in cache otherwise get from cache
        /// </summary>
        /// <param name="reader">DBProvider</param>
        /// <returns>TelnetPort object</returns>
        internal static TelnetPort CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads only the id column first, so that FetchInternal can check the deletion list
            // and the cache before the rest of the row is parsed.
            uint telnetPortId = GetTelnetPortIdFromReader(reader);
            return FetchInternal(telnetPortId, reader);
        }

        /// <summary>
        /// Creates Telnet Port object based on the following.
        /// 1. ID - Unique ID for Object
        /// </summary>
        /// <param name="id">Unique ID which identifies Telnet Port object</param>
        /// <returns>TelnetPort object</returns>
        public static TelnetPort Fetch(uint id)
        {
            // Goes through the same deletion, cache and load path as the bulk loader. The only
            // difference is that the row is queried by id.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the telnet port id
        /// </summary>
        /// <param name="reader">reader containing telnet port id</param>
        /// <returns>TelnetPortId</returns>
        public static uint GetTelnetPortIdFromReader(IBelridorDataReader reader)
        {
            // Taking .Value throws InvalidOperationException when the TelnetPortID column is null,
            // so every row must carry an id.
            return reader.GetUInt32("TelnetPortID").Value;
        }

        /// <summary>
        /// To get the child telnet port area associations of a telnet port
        /// </summary>
        /// <returns>ReadOnlyCollection of Telnet Port Area Associations</returns>
        public ReadOnlyCollection<TelnetPortAreaAssociation> GetChildTelnetPortAreaAssociations()
        {
            // Returns the contents of the lazily loaded list. The first call triggers its database
            // fetch.
            return this.ChildTelnetPortAreaAssociations.GetContents();
        }

        /// <summary>
        /// Gets called from Fetch function internally.Called to get the object from DB if the object is not available 
        /// in cache otherwise get from cache based on ID
        /// </summary>
        /// <param name="id">primary key has to pass for DBRead</param>
        protected void DBFetch(uint id)
        {
            // Queries one row by id through the provider named sel_TelnetPort, which is disposed
            // when the using block ends. When no row comes back, the object keeps its default
            // state and FetchInternal still passes it on.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TelnetPort"))
            {
                dbProvider.Add("@InpTelnetPortID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets called from CreateNewIfNotInCacheElseReturnCachedVersion.Initialise the Object from database
        /// The Object will be initialised for attributes in the Database
        /// </summary>
        /// <param name="reader">BelridorDataReader object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events are suppressed while the fields are written directly, so loading
            // raises no property changes. They are switched back on only at the very end.
            this.SuppressEvent = true;
            this.id = GetTelnetPortIdFromReader(reader);

            // WhereUsedId is read with the not-null accessor. The template columns are read as
            // nullable values and stored as they are.
            uint whereUsed = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsed);
            this.name = reader.GetString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The stored byte is cast to the enum with no range check, so whatever number is
            // stored is kept as it is.
            this.multiAreaIntegration = (MultiAreaIntegration)reader.GetByte("MultiAreaIntegration");
            this.allowTweakBuildPermission = reader.GetNotNullUInt16("AllowTweakBuildPermission");
           
            // The base class reads its own columns after this class has set its fields.
            base.InitializeFromDatabase(reader);
            
            uint? telnetPortInfoID = reader.GetUInt32("TelnetPortInfoID");

            // A null TelnetPortInfoID leaves the port without info instead of failing. Otherwise
            // the info object is fetched now rather than on first use.
            if (telnetPortInfoID != null)
            {
                this.telnetPortInfo = TelnetPortInfo.Fetch(telnetPortInfoID.Value);
            }
            else
            {
                this.telnetPortInfo = null;
            }

            // The parent is kept as an id paired with a fetch delegate that SetParent chooses by
            // type. ParentDeviceType must be non-null because .Value is taken, and an unlisted
            // type throws ERR_3845.
            this.SetParent((ObjectType)reader.GetUInt16("ParentDeviceType").Value, reader.GetUInt32("ParentDeviceID"));
            this.MarkOld();
            // Once the object is in the cache, any later FetchInternal for this id returns this
            // instance instead of reading the database again.
            Cache.GetCache().Add(this);
            this.MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Deletes all child telnet port area associations in DB
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Removes every association through the list, which also makes the list load first if
            // it has not loaded yet.
            this.ChildTelnetPortAreaAssociations.DeleteAll();
        }

        /// <summary>
        /// Monitoring objects are Leaf areas(actual configured areas), Zone, DSD, EID, Shade Group, Timer and Sequence(excluding those inside plugin and task group)
        /// </summary>
        /// <returns>HashSet of unique ids of monitoring objects</returns>
        internal override HashSet<uint> GetMonitorableObjects()
        {
            // A HashSet, so an integration id reached twice is kept only once. For example, if two
            // associated areas both yield id 12, the set holds 12 a single time.
            HashSet<uint> arrayOfMonitoringObjectIds = new HashSet<uint>();

            // The product-type check chooses where areas come from. When the configured type fails
            // the check, only areas linked through this port's associations are used, together
            // with timeclocks and sequences from this port's Domain.
            if (!Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsQuantumOrHWQSOrRadioRa3(Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType))
            {
                Area containerArea;

                /////Loop through the associated areas of this telnet port and get the monitoring objects from those areas
                foreach (TelnetPortAreaAssociation association in this.ChildTelnetPortAreaAssociations)
                {
                    containerArea = association.AreaAssociatedTo;
                    // Each associated area adds its own id and the ids of its contents. Areas are
                    // not walked recursively here.
                    this.AddMonitoringObject(arrayOfMonitoringObjectIds, containerArea);
                }

                foreach (TimeClock timeClock in this.Domain.GetChildTimeclocks())
                {
                    if (timeClock.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(timeClock.IntegrationId.Value);
                    }
                }

                foreach (Sequence sequence in this.Domain.GetChildSequences())
                {
                    if (sequence.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(sequence.IntegrationId.Value);
                    }
                }
            }
            else
            {
                // This branch ignores the port's associations. It monitors every leaf area under
                // one root area, plus timeclocks, sequences and variables.
                IRootAreaParent rootAreaParent = this.RootAreaParent;

                Area domainRootArea = null;

                // The root area comes from RootAreaParent when the product type passes the
                // hierarchy check. Otherwise it is the root area of the project's first domain.
                if (ProductTypeExtensionMethods.IsProcessorSystemBasedHierarchy(GulliverConfiguration.Instance.ProductType))
                {
                    domainRootArea = rootAreaParent.RootArea;
                }
                else
                {
                    /////Required for QSA.
                    domainRootArea = Project.Fetch().GetDomains()[0].RootArea;
                }

                // GetAllLeafAreas is called with false. Each leaf contributes itself, its zones,
                // its devices and its shade groups through AddMonitoringObject.
                foreach (Area leafArea in domainRootArea.GetAllLeafAreas(false))
                {
                    this.AddMonitoringObject(arrayOfMonitoringObjectIds, leafArea);
                }

                /////Timeclocks and sequence objects are global across Domains in ProcessorSystemBasedHierarchy  TIC 1153 
                foreach (TimeClock timeClock in Project.Fetch().GetDomains()[0].GetChildTimeclocks())
                {
                    // Timeclocks always come from the project's first domain in this branch,
                    // whichever root area was picked above. Sequences and variables come from
                    // rootAreaParent.
                    if (timeClock.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(timeClock.IntegrationId.Value);
                    }
                }

                foreach (Sequence sequence in rootAreaParent.GetChildSequences())
                {
                    if (sequence.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(sequence.IntegrationId.Value);
                    }
                }

                foreach (Variable variable in rootAreaParent.GetChildVariables())
                {
                    // Variables of type VacationMode are left out even when they have an
                    // integration id.
                    if (variable.HasIntegrationId && variable.Type != VariableType.VacationMode)
                    {
                        arrayOfMonitoringObjectIds.Add(variable.IntegrationId.Value);
                    }
                }
            }

            // Only objects with an integration id are ever added. The set is rebuilt on every
            // call, so WriteProperties always sees the current model.
            return arrayOfMonitoringObjectIds;
        }

        /// <summary>
        /// Sets object's property based on the input parameters.
        /// 1. Property Name - Name of the property which needs to be updated
        /// 2. Property Value - Value of the property which needs to be updated
        /// This function will get called from ChangePropertyCommand for processing.
        /// </summary>
        /// <param name="propertyName">Property which has to be updated</param>
        /// <param name="propertyValue">Value to Update</param>
        /// <returns>PreviousValue of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules run before anything changes, for every property name, including names that the
            // base class handles.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "MultiAreaIntegration":
                    oldValue = this.MultiAreaIntegration;

                    // Setting the current value again returns the old value and does nothing else:
                    // it deletes no associations, raises no event and does not mark the object
                    // dirty.
                    if ((MultiAreaIntegration)propertyValue == this.MultiAreaIntegration)
                    {
                        break;
                    }

                    this.multiAreaIntegration = (MultiAreaIntegration)propertyValue;

                    // Switching to Disable deletes every area association. Switching back later
                    // does not restore them.
                    if (this.multiAreaIntegration == MultiAreaIntegration.Disable)
                    {
                        this.ChildTelnetPortAreaAssociations.DeleteAll();
                    }

                    // The field is already updated when the change is raised, so listeners read
                    // the new value.
                    this.RaisePropertyChangeAndMarkDirty("MultiAreaIntegration");
                    break;
                case "AllowTweakBuildPermission":
                    oldValue = this.allowTweakBuildPermission;

                    // Convert.ToUInt16 accepts numbers and numeric strings. A value outside 0 to
                    // 65535, such as 70000, throws OverflowException before the field changes.
                    if (this.allowTweakBuildPermission == Convert.ToUInt16(propertyValue))
                    {
                        break;
                    }

                    this.allowTweakBuildPermission = Convert.ToUInt16(propertyValue);
                    this.RaisePropertyChangeAndMarkDirty("AllowTweakBuildPermission");
                    break;
                default:
                    // Every other name, including UserName and Password, goes to the base class,
                    // and its returned old value is passed back unchanged.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Internally Adds Telnet Port Area Association to the Telnet Port by name and area
        /// </summary>
        /// <param name="name">name for the created Telnet Port Area Association</param>
        /// <param name="associatedArea">Area for the Telnet Port Area Association</param>
        /// <returns>TelnetPortAreaAssociation object</returns>
        internal TelnetPortAreaAssociation AddNewTelnetPortAreaAssociationInternal(string name, Area associatedArea)
        {
            // Both overloads add straight to the child list, which loads first if needed.
            // AddNewTelnetPortAreaAssociation uses a command instead.
            return this.ChildTelnetPortAreaAssociations.AddNew(name, associatedArea);
        }

        /// <summary>
        /// Internally Adds Telnet Port Area Association to the Telnet Port by name and area
        /// </summary>
        /// <param name="associatedArea">Area for the Telnet Port Area Association</param>
        /// <returns>TelnetPortAreaAssociation object</returns>
        internal TelnetPortAreaAssociation AddNewTelnetPortAreaAssociationInternal(Area associatedArea)
        {
            return this.ChildTelnetPortAreaAssociations.AddNew(associatedArea);
        }

        /// <summary>
        /// Check whether the TelnetPort can be deleted from Processor Configuration
        /// </summary>
        /// <returns>Returns true</returns>
        public override bool CanBeDeletedExternally()
        {
            return true;
        }

        /// <summary>
        /// Called only for newly created telnet ports, which are the ones created in a container area.
        /// Container areas automatically associates to the new telnet port created, to translate it's functionality in QSA and later.
        /// NOte: Telnet ports created in older versions (with no container areas) where the customer could add area association works the same as before (no automatic association)
        /// </summary>
        private void EstablishAssociationWithContainerArea()
        {
            this.AddNewTelnetPortAreaAssociation(this.GetAncestorObject(ObjectType.Area) as Area);
        }

        /// <summary>
        /// Called internally by GetWhatsChanged()
        /// </summary>
        /// <param name="writer">To write to the database</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted port, which then carries nothing else.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template IDs are recalculated from the parent just before they are written, so
                // the saved values follow the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);
                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                // The flags are written twice: once as a ulong, and once narrowed to uint under
                // the processor key.
                writer.Write("PortMonitoringFlags", (ulong)this.PortMonitoringFlags);

                /////Converting the port monitoring flags to integer for processor configuration
                writer.Write("PortMonitoringFlagsForProcessor", (uint)this.PortMonitoringFlags);
                writer.Write("MultiAreaIntegration", (byte)this.MultiAreaIntegration);

                /////Accomodate any changes to a dictionary after specific update
                foreach (KeyValuePair<int, uint> commandProcessorValue in this.CommandProcessorsValues)
                {
                    // Each entry becomes a Command_Processors_N key. See CommandProcessorsValues
                    // for the values.
                    writer.Write(string.Format("Command_Processors_{0}", commandProcessorValue.Key), commandProcessorValue.Value);
                }
                
                writer.Write("Actual_Number_Of_Command_Processors", this.ActualNumberOfCommandProcessors);
                // The count is written before the entries. Each id is followed by the port's
                // flags, so entries come as id and flags pairs, in the set's enumeration order.
                HashSet<uint> arrayOfMonitoringIDs = this.GetMonitorableObjects();
                writer.Write("No_Of_Monitoring_Objects", (uint)arrayOfMonitoringIDs.Count);

                foreach (uint monitoringObjectID in arrayOfMonitoringIDs)
                {
                    writer.Write("MonitoringObjectID", monitoringObjectID);

                    /////Converting to uint as MonitoringFlagsOfMonitoringObject is of type uint in processor configuration
                    writer.Write("MonitoringFlagsOfMonitoringObject", (uint)this.portMonitoringFlags);
                }
                
                // The user name and password are each written twice with the same values, once
                // under the processor keys and once under the plain keys.
                writer.Write("UserNameForProcessor", this.UserName);
                writer.Write("PasswordForProcessor", this.Password);
                writer.Write("UserName", this.UserName);
                writer.Write("Password", this.Password);
                writer.Write("Name", this.Name);

                // A port without info saves a null TelnetPortInfoID, which InitializeFromDatabase
                // reads back as a null TelnetPortInfo.
                if (this.TelnetPortInfo != null)
                {
                    writer.Write("TelnetPortInfoID", this.TelnetPortInfo.Id);
                }
                else
                {
                    writer.Write("TelnetPortInfoID", (uint?)null);
                }

                // Written last, from the property, so a value loaded from the database is saved
                // back as it was.
                writer.Write("AllowTweakBuildPermission", this.AllowTweakBuildPermission);
            }
        }

        /// <summary>
        /// Sets the parent of a telnet port
        /// </summary>
        /// <param name="parentObjectType">Parent Object type</param>
        /// <param name="parentID">Parent ID</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The control station, wall station, wall station template and gang box types all
            // resolve through ControlStationDevice.Fetch. Each case stores the id together with
            // its fetch delegate. Any type not listed throws ERR_3845 with the parent type and
            // this object's type.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.WallStationSubIoUnitConfigurationTemplate:
                case ObjectType.WallstationDevice:
                case ObjectType.GangBox:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
                case ObjectType.ProcessorSystem:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ERR_3845, parentObjectType, this.ObjectType);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets whether TelnetPort is default port
        /// </summary>
        public bool IsDefaultTelentPort
        {
            get
            {
                // A case-sensitive ordinal comparison with the user name that the default-login
                // constructor assigns. UserName must not be null, because Equals is called on it.
                return this.UserName.Equals("itsthebishop");
            }
        }

        /// <summary>
        /// Adds monitoring object for the telnet port
        /// </summary>
        /// <param name="arrayOfMonitoringObjectIds">List of monitoring ids</param>
        /// <param name="containerArea">containers</param>
        private void AddMonitoringObject(HashSet<uint> arrayOfMonitoringObjectIds, Area containerArea)
        {
            // The area's own id is added first, then the ids of its zones, control stations,
            // enclosures and shade groups. Anything without an integration id is skipped.
            if (containerArea.HasIntegrationId)
            {
                arrayOfMonitoringObjectIds.Add(containerArea.IntegrationId.Value);
            }

            foreach (Zone zone in containerArea.GetZones())
            {
                if (zone.HasIntegrationId)
                {
                    arrayOfMonitoringObjectIds.Add(zone.IntegrationId.Value);
                }
            }

            foreach (ControlStationDevice controlStation in containerArea.GetAllControlStationDevices())
            {
                if (controlStation.HasIntegrationId)
                {
                    arrayOfMonitoringObjectIds.Add(controlStation.IntegrationId.Value);
                }
            }

            foreach (EnclosureDevice enclosure in containerArea.GetAllEnclosureDevices())
            {
                if (enclosure.HasIntegrationId)
                {
                    arrayOfMonitoringObjectIds.Add(enclosure.IntegrationId.Value);
                }
            }

            foreach (ShadeGroup shadeGroup in containerArea.GetShadeGroups())
            {
                if (shadeGroup.HasIntegrationId)
                {
                    arrayOfMonitoringObjectIds.Add(shadeGroup.IntegrationId.Value);
                }
            }
        }

        /// <summary>
        /// Loads all the telnet port objects from DB by constructing objects from reader 
        /// </summary>
        /// <param name="reader">Reader to access the database.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A do-while, so the first result set is read before NextResult is checked. Rows whose
            // ids are cached or pending deletion create no new object.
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
        /// Adds a new Telnet Port Area Association
        /// </summary>
        /// <param name="associatedArea">area associated to the telnet port</param>
        /// <returns>TelnetPortAreaAssociation Object</returns>
        public TelnetPortAreaAssociation AddNewTelnetPortAreaAssociation(Area associatedArea)
        {
            // The result of Execute is cast to TelnetPort, and the new association is taken as the
            // last item of the list. This relies on the command appending the association at the
            // end.
            TelnetPort telnetPort = new AddNewTelnetPortAreaAssociationCommand(this, associatedArea).Execute() as TelnetPort;
            return telnetPort.ChildTelnetPortAreaAssociations[telnetPort.ChildTelnetPortAreaAssociations.Count - 1];
        }
        #endregion
    }
}
