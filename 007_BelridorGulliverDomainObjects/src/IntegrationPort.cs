/*
 * Models an integration port owned by a system device: it links itself to areas through a child
 * association list fetched on first use, holds a lazily loaded link to an assigned port
 * controller, and writes the settings sent to the processor. Loading goes through FetchInternal,
 * which returns null for ids held by DeleteManager, reuses cached ports and otherwise fills a new
 * port from a reader or a stored-procedure query, then adds it to the cache. On creation, and
 * whenever MultiAreaIntegration becomes Off, the port rebuilds a single association with its
 * containing area. WriteProperties gathers monitorable integration IDs from areas, sequences and
 * timeclocks and writes each one with the port's monitoring flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class defines an IntegrationPort. System controls will have IntegrationPort(s) as
    /// children.
    /// IntegrationPort has properties such as whether monitoring should
    /// be on or not for a particular event like buttons, LED's, occupancy etc.
    /// The properties are used to calculate the port monitor flags that are sent to
    /// the processor for a particular integration port object.
    /// </summary>
    public class IntegrationPort : Port, IAssociationObject<IntegrationPort, IntegrationPortController>
    {
        #region Constructor

        /// <summary>
        /// Used only by FetchInternal, which fills the new object through DBFetch or
        /// InitializeFromDatabase; this constructor sets nothing but the object type.
        /// </summary>
        private IntegrationPort()
        {
            this.ObjectType = ObjectType.IntegrationPort;
        }

        /// <summary>
        /// Used by Create for new ports; the parent is handed to the base constructor before
        /// EstablishAssociationWithContainerArea runs, and that method looks up the Area ancestor
        /// through the parent.
        /// </summary>
        private IntegrationPort(string name, IntegrationPortInfo integrationPortInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.IntegrationPort, name, belridorParent)
        {
            this.integrationPortInfo = integrationPortInfo;
            EstablishAssociationWithContainerArea();
        }

        /// <summary>
        /// Runs once, before the type is first used, and registers the
        /// DuplicateIntegrationPortAreaAssociationsInIntegrationPort rule for this type and for
        /// AddNewIntegrationPortAreaAssociationCommand, with its error key.
        /// </summary>
        static IntegrationPort()
        {
            DuplicateIntegrationPortAreaAssociationsInIntegrationPort.Create(typeof(IntegrationPort),
                                                                             typeof(
                                                                                 AddNewIntegrationPortAreaAssociationCommand
                                                                                 ), I18NStringKey.BELRIDOR_ERROR_7098);
        }
        #endregion Constructor

        #region Private Fields

        /// <summary>
        /// Device Info of the integration port
        /// </summary>
        private IntegrationPortInfo integrationPortInfo;

        /// <summary>
        /// Stays null until a controller id is read from the database or a controller is assigned;
        /// LazyLoadedIntegrationPortControllerAssignedTo reports null as no controller.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, IntegrationPortController> integrationPortControllerAssignedTo;

        /// <summary>
        /// Always read through ChildIntegrationPortAreaAssociations, which creates and fetches the
        /// list on first access.
        /// </summary>
        private IntegrationPortAreaAssociationList childIntegrationPortAreaAssociations;
        /// <summary>
        /// Backing value for MultiAreaIntegration; only InitializeFromDatabase and
        /// SetPropertyInternal write it directly.
        /// </summary>
        private MultiAreaIntegration multiAreaIntegration;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Returns SerialNumber of container Device.
        /// </summary>
        public uint AssignedDeviceSerialNumber
        {
            get
            {
                // The cast throws if BelridorParent is not a DomainDeviceBase.
                return ((DomainDeviceBase) this.BelridorParent).SerialNumber;
            }
        }

        /// <summary>
        /// Returns the name of the Integration Port Controller.
        /// </summary>
        public IntegrationPortController IntegrationPortControllerAssignedTo
        {
            get
            {
                // When the reference was built from a stored id, the first read can run
                // IntegrationPortController.Fetch.
                return this.LazyLoadedIntegrationPortControllerAssignedTo;
            }
        }

        /// <summary>
        /// Get the Device Info 
        /// </summary>
        public IntegrationPortInfo IntegrationPortInfo
        {
            get { return integrationPortInfo; }
        }

        /// <summary>
        /// Returns the Child Integration port area associations.
        /// </summary>
        private IntegrationPortAreaAssociationList ChildIntegrationPortAreaAssociations
        {
            get
            {
                // The list is built and filled the first time it is needed, so a port that never
                // touches its associations never fetches them.
                if (childIntegrationPortAreaAssociations == null)
                {
                    // The list receives this port as its owner and the property's name.
                    childIntegrationPortAreaAssociations = new IntegrationPortAreaAssociationList(this,
                                                                                       nameof(ChildIntegrationPortAreaAssociations));
                    childIntegrationPortAreaAssociations.Fetch();
                }
                return childIntegrationPortAreaAssociations;
            }
        }

        /// <summary>
        /// Returns the observable collection of child IntegrationPortAreaAssociation.
        /// </summary>
        public BelridorObservableReadOnlyCollection<IntegrationPortAreaAssociation>
            ObservableChildIntegrationPortAreaAssociations
        {
            // Reading this also triggers the first fetch of the list if it has not happened yet.
            get { return ChildIntegrationPortAreaAssociations.GetObservableContents(); }
        }

        public override MultiAreaIntegration MultiAreaIntegration
        {
            get { return multiAreaIntegration; }
            // The setter goes through SetProperty instead of assigning the field, and
            // SetPropertyInternal handles this property name: it validates the value, re-links the
            // container area when the value is Off, and marks the port dirty.
            set { SetProperty(nameof(MultiAreaIntegration), value); }
        }

        #endregion Properties

        #region Non-Visible Properties

        /// <summary>
        /// Returns the number of command processors actually used
        /// by this integration port object.
        /// </summary>
        internal override byte ActualNumberOfCommandProcessors => 2;

        /// <summary>
        /// Returns a dictionary which holds the command processor values.
        /// A value of 0 means that corresponding command processor is not to be included
        /// in the message to the processor and 1 means that it needs to be included.
        /// The map is like 
        /// pair.First -> command processor number(1-10)
        /// pair.Second -> value
        /// </summary>
        internal override Dictionary<int, uint> CommandProcessorsValues
        {
            get
            {
                // A new dictionary is built on every read, so a caller that changes it does not
                // affect the port. Keys 1 to 10 are always present, and WriteProperties writes one
                // Command_Processors_N value for each entry.
                Dictionary<int, uint> mydict = new Dictionary<int, uint>();

                mydict.Add(1, 1); //since cp1 is used for monitoring
                mydict.Add(2, 2); //since cp2 is used for command

                // Command processors 3 to 10 are not used by this port and are written as 0.
                mydict.Add(3, 0);
                mydict.Add(4, 0);
                mydict.Add(5, 0);
                mydict.Add(6, 0);
                mydict.Add(7, 0);
                mydict.Add(8, 0);
                mydict.Add(9, 0);
                mydict.Add(10, 0);

                return mydict;
            }
        }

        IntegrationPortController LazyLoadedIntegrationPortControllerAssignedTo
        {
            get
            {
                // With no reference object the port reports no controller; otherwise the reference
                // supplies its value.
                if (integrationPortControllerAssignedTo != null)
                {
                    return integrationPortControllerAssignedTo.Value;
                }
                else return null;
            }

            set
            {
                // Assigns through the existing reference object when one exists, and creates a new
                // reference that wraps the value only when none exists yet.
                if (integrationPortControllerAssignedTo != null)
                {
                    integrationPortControllerAssignedTo.Value = value;
                }
                else
                    integrationPortControllerAssignedTo = new ReferenceLazyLoad<uint, ObjectType, IntegrationPortController>(value);
            }
        }
        #endregion Non-Visible Properties

        #region Protected and Private Methods

        /// <summary>
        /// Copies the name, the multi-area setting and the seven monitoring switches onto another
        /// IntegrationPort; the cast throws for any other type. Area associations and the
        /// controller link are not copied. MultiAreaIntegration goes through its setter, so if the
        /// value differs and is Off, the target rebuilds its own container-area association.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            IntegrationPort targetPort = (IntegrationPort)target;

            targetPort.Name = Name;
            targetPort.MultiAreaIntegration = MultiAreaIntegration;
            targetPort.IsButtonMonitoringOn = IsButtonMonitoringOn;
            targetPort.IsLEDMonitoringOn = IsLEDMonitoringOn;
            targetPort.IsZoneMonitoringOn = IsZoneMonitoringOn;
            targetPort.IsOccupancyMonitoringOn = IsOccupancyMonitoringOn;
            targetPort.IsSceneMonitoringOn = IsSceneMonitoringOn;
            targetPort.IsSystemPromptOn = IsSystemPromptOn;
            targetPort.IsSystemReplyOn = IsSystemReplyOn;
        }

        /// <summary>
        /// Method used to fetch an integration port object with the 
        /// given id.
        /// </summary>
        /// <param name="id">id of the IntegrationPort.</param>
        /// <param name="reader"> The reader that has already read the first row of the data. Can be null.</param>
        /// <returns>IntegrationPort object.</returns>
        static IntegrationPort FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by DeleteManager returns null before the cache is consulted.
            if (DeleteManager.IsContained(ObjectType.IntegrationPort, id))
                return null;

            // The cache is checked first so that each id maps to a single in-memory port;
            // InitializeFromDatabase adds newly loaded ports to it.
            IntegrationPort port = Cache.GetCache().Get(ObjectType.IntegrationPort, id) as IntegrationPort;

            if (port == null)
            {
                port = new IntegrationPort();

                // Without a reader the row is queried by id; with a reader the caller's current
                // row is used.
                if (reader == null)
                    port.DBFetch(id);
                else
                    port.InitializeFromDatabase(reader);
            }
            return ValidateAndReturn(port);
        }

        /// <summary>
        /// Creates an instance of this class using the following parameters
        /// </summary>
        /// <param name="name">name of the IntegrationPort</param>
        /// <param name="integrationPortInfo">Device Info of the IntegrationPort</param>
        /// <param name="belridorParent">DomainDeviceBase parent object</param>
        /// <returns></returns>
        internal static IntegrationPort Create(string name, IntegrationPortInfo integrationPortInfo,
                                              DomainDeviceBase belridorParent)
        {
            // The new port is not cached or saved here, but its constructor adds an association
            // with its ancestor area right away.
            return new IntegrationPort(name, integrationPortInfo, belridorParent);
        }

        /// <summary>
        /// Creates a new object if it is not found in cache else returns cached object.
        /// </summary>
        /// <param name="reader">Used for loading object from database</param>
        /// <returns>IntegrationPort object</returns>
        internal static IntegrationPort CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be on a row, because the id is read from it first; if that
            // id is cached, the cached port is returned and the rest of the row is ignored.
            return FetchInternal(GetIntegrationPortIdFromReader(reader), reader);
        }
        #endregion Protected and Private Methods

        #region Public Methods

        /// <summary>
        /// Gets an IntegrationPort associated with the ID parameter 
        /// from the cache or fetch it from the db.If it is a new one, add to the cache.
        /// </summary>
        public static IntegrationPort Fetch(uint id)
        {
            // No reader is supplied, so a port that is not cached is queried from the database by
            // id.
            return FetchInternal(id, null);
        }

        public static uint GetIntegrationPortIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetNotNullUInt32("IntegrationPortID");
        }

        /// <summary>
        /// Returns a read only copy of the latest list of child integration port area associations.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<IntegrationPortAreaAssociation> GetChildIntegrationPortAreaAssociations()
        {
            // Reading the list here also fetches it first if it has not been loaded.
            return ChildIntegrationPortAreaAssociations.GetContents();
        }
        #endregion Public Methods

        #region Protected ABriDGE Methods

        /// <summary>
        /// Method to fetch data froml the database.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // Runs sel_IntegrationPort for this id; if no row comes back, InitializeFromDatabase
            // is never called and the port stays empty and is not cached.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IntegrationPort"))
            {
                provider.Add("@InpIntegrationPortID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Method to initialize this object with values read from DB.
        /// </summary>
        /// <param name="reader">reader for the data</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled so that loading raises no change
            // notifications; they are turned back on at the end.
            SuppressEvent = true;
            id = GetIntegrationPortIdFromReader(reader);
            // WhereUsedId is required and is applied through SetWhereUsed after the template
            // columns are read.
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");


            //templates properties
            this.templateID = reader.GetUInt32("TemplateID");
            // GetUInt32 returns a nullable uint, so these template columns may be null, unlike the
            // NotNull reads.
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedID);
            name = reader.GetString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            //populate fields
            multiAreaIntegration = (MultiAreaIntegration)reader.GetByte("MultiAreaIntegration");

            // The base class reads its own columns from the same row at this point.
            base.InitializeFromDatabase(reader);

            // The info is resolved from its id column through IntegrationPortInfo.Fetch.
            integrationPortInfo = IntegrationPortInfo.Fetch(reader.GetNotNullUInt32("IntegrationPortInfoID"));

            ObjectType parentDeviceType = (ObjectType)reader.GetNotNullUInt16("ParentDeviceType");

            // The parent is stored as a lazy reference chosen by the stored device type; an
            // unsupported type throws from SetParent.
            SetParent(parentDeviceType, reader.GetUInt32("ParentDeviceID"));
            MarkOld();

            // The port is cached before the controller link is set up, so any lookup of this id
            // during the rest of the load finds this instance.
            Cache.GetCache().Add(this);
            uint? integrntPortCtrllerIDAssgndTo = reader.GetUInt32("IntgrnPortControllerAsndToID");
            // A null controller id leaves the reference unset, which reads as no controller;
            // otherwise IntegrationPortController.Fetch resolves it from the id when it is first
            // read.
            if (integrntPortCtrllerIDAssgndTo != null)
                integrationPortControllerAssignedTo = new ReferenceLazyLoad<uint, ObjectType, IntegrationPortController>(integrntPortCtrllerIDAssgndTo.Value, IntegrationPortController.Fetch);

            // MarkOld runs again after the last field is set, so the port ends the load marked as
            // unchanged.
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Method to delete all children of integration port object
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deleting the port removes all of its area associations, fetching the list first if
            // needed.
            ChildIntegrationPortAreaAssociations.DeleteAll();
        }

        /// <summary>
        /// Overridden method from DomainObjectBase used to
        /// set a property value on this object.
        /// </summary>
        /// <param name="propertyName">Name of the property to be set</param>
        /// <param name="propertyValue">Value of the property to be set</param>
        /// <returns>old value of the property to be set, if set was called on the property and set was succesfull.
        /// returns null, if set was called on a property and Get was called before by some other object.
        /// throws BelridorInvalidOperationException, if set is called on a property this is marked as read only.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every set is pre-validated here, including the ones passed on to the base class, so
            // a rule can reject a value before anything changes.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName,
                                                            propertyValue);
            object oldValue;
            if (propertyName == nameof(MultiAreaIntegration))
            {
                oldValue = MultiAreaIntegration;
                // Setting the same value returns the old value without re-linking areas or marking
                // dirty, and a value that is not a MultiAreaIntegration makes the cast throw.
                // Example: changing from Off to another mode keeps the current associations, while
                // changing to Off deletes them all and links only the container area again.
                if (MultiAreaIntegration != (MultiAreaIntegration)propertyValue)
                {
                    multiAreaIntegration = (MultiAreaIntegration)propertyValue;

                    // The field is updated first so that the Off check inside
                    // UpdateAssociationWithContainerArea sees the new value.
                    UpdateAssociationWithContainerArea();

                    RaisePropertyChangeAndMarkDirty(nameof(MultiAreaIntegration));
                }
            }
            else
            {
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return oldValue;
        }

        /// <summary>
        /// Adds a new integration port area association. 
        /// The association is not persisted to the db until
        /// the object is committed.
        /// </summary>
        /// <param name="name">Name of the port area association</param>
        /// <param name="associatedArea">The associated area</param>
        /// <returns></returns>
        internal IntegrationPortAreaAssociation AddNewIntegrationPortAreaAssociationInternal(string name,
                                                                                             ProjectDomainObjectBase
                                                                                                 associatedArea)
        {
            // Adds straight to the list, not through AddNewIntegrationPortAreaAssociationCommand.
            return ChildIntegrationPortAreaAssociations.AddNew(name, associatedArea);
        }

        /// <summary>
        /// Adds a new integration port area association. 
        /// The association is not persisted to the db until
        /// the object is committed.
        /// Used to add associations when importing from old versions
        /// </summary>
        /// <param name="associatedArea">The associated area</param>
        /// <returns></returns>
        internal IntegrationPortAreaAssociation AddNewIntegrationPortAreaAssociationInternal(ProjectDomainObjectBase associatedArea)
        {
            return ChildIntegrationPortAreaAssociations.AddNew(associatedArea);
        }

        public override bool CanBeDeletedExternally()
        {
            // Always false, so this port cannot be deleted on its own from outside.
            return false;
        }

        private void EstablishAssociationWithContainerArea()
        {
            // Looks up the Area ancestor through the parent chain, so the parent must already be
            // set.
            DomainControlBase containerArea =
                (DomainControlBase)GetAncestorObject(ObjectType.Area);

            // Uses the public add method, which runs the command type that the static constructor
            // registered the duplicate rule for.
            AddNewIntegrationPortAreaAssociation(containerArea);

            // For the product types this check accepts, a container area without an integration ID
            // is given one.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && containerArea.HasIntegrationId == false)
            {
                SetIntegrationIdForAssociatedArea(containerArea);
            }
        }

        private void SetIntegrationIdForAssociatedArea(DomainControlBase area)
        {
            try
            {
                // The flag is set between BeginEdit and EndEdit on the integration ID manager, and
                // EndEdit runs even if setting it throws.
                IntegrationIdManager.GetManager().BeginEdit();
                area.HasIntegrationId = true;
            }
            finally
            {
                IntegrationIdManager.GetManager().EndEdit();
            }
        }

        /// <summary>
        /// Adds the project wide monitorable objects,
        /// e.g. sequences and timeclocks.
        /// </summary>
        /// <param name="monitorableObjects"></param>
        private void GetProjectWideMonitorableObjects(HashSet<uint> monitorableObjects)
        {
            // Each kind of object is added only when the product supports monitoring it, and
            // objects without an integration ID are skipped; the HashSet drops duplicate IDs.
            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.Sequence))
            {
                foreach (Sequence sequence in Domain.GetChildSequences())
                {
                    if (sequence.HasIntegrationId)
                    {
                        monitorableObjects.Add(sequence.IntegrationId.Value);
                    }
                }
            }

            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.TimeClock))
            {
                // Timeclocks come from the first domain of the project, while sequences come from
                // this port's Domain.
                foreach (TimeClock timeClock in Project.Fetch().GetDomains()[0].GetChildTimeclocks())
                {
                    if (timeClock.HasIntegrationId)
                    {
                        monitorableObjects.Add(timeClock.IntegrationId.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the area's own integration ID and then those of its zones, control station devices,
        /// shade groups and enclosure devices. Each kind is added only when the product supports
        /// monitoring it, and each object only when it has an ID. Devices are reached through their
        /// control stations and enclosures.
        /// </summary>
        private void GetAreaWideMonitorableObjects(HashSet<uint> arrayOfMonitoringObjectIds, Area area)
        {
            // Monitor areas
            if (area.HasIntegrationId && GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.Area))
            {
                arrayOfMonitoringObjectIds.Add(area.IntegrationId.Value);
            }

            // Monitor zones
            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.Zone))
            {
                foreach (Zone zone in area.GetZones())
                {
                    if (zone.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(zone.IntegrationId.Value);
                    }
                }
            }

            // Monitor control stations
            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.ControlStationDevice))
            {
                foreach (ControlStation controlStation in area.GetControlStations())
                {
                    foreach (ControlStationDevice controlStationDevice in controlStation.GetControlStationDevices())
                    {
                        if (controlStationDevice.HasIntegrationId)
                        {
                            arrayOfMonitoringObjectIds.Add(controlStationDevice.IntegrationId.Value);
                        }
                    }
                }
            }

            // Monitor Shade Group
            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.ShadeGroup))
            {
                foreach (ShadeGroup shadeGroup in area.GetShadeGroups())
                {
                    if (shadeGroup.HasIntegrationId)
                    {
                        arrayOfMonitoringObjectIds.Add(shadeGroup.IntegrationId.Value);
                    }
                }
            }

            // Monitor enclosures
            if (GulliverConfiguration.Instance.ProductType.IsMonitoringSupportedOnObject(ObjectType.EnclosureDevice))
            {
                foreach (Enclosure enclosure in area.GetEnclosures())
                {
                    foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices())
                    {
                        if (enclosureDevice.HasIntegrationId)
                        {
                            arrayOfMonitoringObjectIds.Add(enclosureDevice.IntegrationId.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Internal variant of GetMonitorableObjects
        /// </summary>
        /// <returns>An Array of IDs of the objects that need to be monitored for outgoing events for this control.
        /// </returns>
        internal override HashSet<uint> GetMonitorableObjects()
        {
            // A HashSet is used so that an ID reached through more than one area is returned once.
            HashSet<uint> arrayOfMonitoringObjectIds = new HashSet<uint>();

            // Step 1 - Fetch all areas
            if (GulliverConfiguration.Instance.ProductType.IsIntegrationPortAreaAssociationSupported())
            {
                // When area associations are supported, only the associated areas are scanned, and
                // associations whose area is null are skipped.
                foreach (IntegrationPortAreaAssociation integrationPortAreaAssociation in this.ChildIntegrationPortAreaAssociations)
                {
                    Area area = integrationPortAreaAssociation.AreaAssociatedTo;
                    if (area != null)
                        GetAreaWideMonitorableObjects(arrayOfMonitoringObjectIds, area);
                }
            }
            else
            {
                // Otherwise every leaf area returned by the root area is scanned, so an area that
                // is not a leaf adds no ID of its own.
                foreach (Area area in RootAreaParent.RootArea.GetAllLeafAreas(false))
                {
                    GetAreaWideMonitorableObjects(arrayOfMonitoringObjectIds, area);
                }
            }

            // Sequences and timeclocks are added in both cases.
            GetProjectWideMonitorableObjects(arrayOfMonitoringObjectIds);

            return arrayOfMonitoringObjectIds;
        }

        internal override void WriteProperties(IWriter writer)
        {
            IntegrationPort port = this;
            // The Id is always written, and a deleted port writes nothing else.
            writer.Write("Id", port.Id);

            if (!port.IsDeleted)
            {
                writer.Write("WhereUsedId", port.GetWhereUsedId());
                // The template ID is set from the parent first, so the value written next is the
                // one it just set.
                port.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", port.TemplateID);
                writer.Write("TemplateUsedID", port.TemplateUsedID);
                writer.Write("TemplateReferenceID", port.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", port.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)port.ObjectType);
                writer.Write("ParentDeviceID", port.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)port.BelridorParent.ObjectType);
                // The design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", port.DatabaseRevision);
                writer.Write("SortOrder", port.SortOrder);

                // The same flags are written twice: in full as a ulong, and cast to uint for the
                // processor, which keeps only the low 32 bits. Example: flags of 0x1_0000_0003 are
                // written as 0x1_0000_0003 and as 3.
                writer.Write("PortMonitoringFlags", (ulong)port.PortMonitoringFlags);
                writer.Write("PortMonitoringFlagsForProcessor", (uint)port.PortMonitoringFlags);
                writer.Write("MultiAreaIntegration", (byte)port.MultiAreaIntegration);
                // Writes Command_Processors_1 to Command_Processors_10 from
                // CommandProcessorsValues, for example Command_Processors_2 as 2 and
                // Command_Processors_3 as 0.
                foreach (KeyValuePair<int, uint> shouldBeIncluded in port.CommandProcessorsValues)
                {
                    writer.Write(String.Format("Command_Processors_{0}", shouldBeIncluded.Key), shouldBeIncluded.Value);
                }

                // Written as 2, which matches the two command processors that have nonzero values.
                writer.Write("Actual_Number_Of_Command_Processors", port.ActualNumberOfCommandProcessors);

                //PRepare the Monitorable objects
                HashSet<uint> arrayOfMonitoringObjectIds = port.GetMonitorableObjects();
                // Throw in the monitoring objects now
                writer.Write("No_Of_Monitoring_Objects", (uint)arrayOfMonitoringObjectIds.Count);

                // The count is written before the pairs so that the reader knows how many ID and
                // flag pairs follow; every object gets the port's own monitoring flags, cast to
                // uint.
                foreach (uint monitorableObjectId in arrayOfMonitoringObjectIds)
                {
                    writer.Write("MonitoringObjectID", monitorableObjectId); // Monitoring Object id 
                    writer.Write("MonitoringFlagsOfMonitoringObject", (uint)portMonitoringFlags); //Monitoring Flags of Monitoring object
                }

                // The user name and password are each written twice: once with the extra true
                // argument under the processor names, and once plainly.
                writer.Write("UserNameForProcessor",UserName, true);
                writer.Write("PasswordForProcessor", Password, true);
                writer.Write("AssignedDeviceSerialNumber", AssignedDeviceSerialNumber);
                writer.Write("UserName", port.UserName);
                writer.Write("Password", port.Password);
                writer.Write("Name", port.Name);
                // Null-conditional access writes null when there is no info or no assigned
                // controller; reading the controller can first trigger its lazy fetch.
                writer.Write("IntegrationPortInfoID", port.IntegrationPortInfo?.Id);
                writer.Write("IntegrationPortControllerAssignedToID", port.IntegrationPortControllerAssignedTo?.Id);
            }
        }
        #endregion Protected ABriDGE Methods

        #region Public Static Methods

        /// <summary>
        /// Loads objects from the data reader.
        /// </summary>
        /// <param name="reader">data to read from</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // The outer loop moves through every result set and the inner loop reads every row of
            // each one; ports that are already cached are returned as they are, and their rows are
            // not reloaded.
            do
            {
                while (reader.Read())
                {
                    // create new, initialize from database, add to cache, or return cached copy!
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion Public Static Methods
        #region IAssociationObject<IntegrationPort, IntegrationPortController> Members

        void IAssociationObject<IntegrationPort, IntegrationPortController>.SetAssociationCallback(
            AssociationCallbackMethods<IntegrationPort, IntegrationPortController> callbackMethods)
        {
            // Gives the association framework the get, set and load callbacks for the controller
            // link. The unassign callback is fixed when this runs: the framework's null delegate
            // when no controller is linked, otherwise the current controller's
            // UnassignItemInternal. Reading the link here can trigger its lazy fetch.
            callbackMethods.SetCallbackMethods(GetAssociatedIntegrationPortController,
                                               SetAssociatedIntegrationPortController,
                                               this.LazyLoadedIntegrationPortControllerAssignedTo == null
                                                   ? callbackMethods.NullUnassignDelegate :
                                                   new AssociationBase<IntegrationPort, IntegrationPortController>.UnassignObjectMethod(this.LazyLoadedIntegrationPortControllerAssignedTo.UnassignItemInternal),
                                                LoadAssociatedIntegrationPortController);
        }

        private IntegrationPortController GetAssociatedIntegrationPortController()
        {
            return LazyLoadedIntegrationPortControllerAssignedTo;
        }

        private void SetAssociatedIntegrationPortController(IntegrationPortController integrationPortController)
        {
            // Only a real change replaces the link, raises a change for
            // IntegrationPortControllerAssignedTo and marks the port dirty.
            if (LazyLoadedIntegrationPortControllerAssignedTo != integrationPortController)
            {
                LazyLoadedIntegrationPortControllerAssignedTo = integrationPortController;
                RaisePropertyChangeAndMarkDirty(nameof(IntegrationPortControllerAssignedTo));
            }
        }

        /// <summary>
        /// Unlike SetAssociatedIntegrationPortController, this sets the link without raising a
        /// change or marking the port dirty.
        /// </summary>
        private void LoadAssociatedIntegrationPortController(IntegrationPortController integrationPortController)
        {
            if (LazyLoadedIntegrationPortControllerAssignedTo != integrationPortController)
            {
                LazyLoadedIntegrationPortControllerAssignedTo = integrationPortController;
            }
        }

        #endregion

        public IntegrationPortAreaAssociation AddNewIntegrationPortAreaAssociation(ProjectDomainObjectBase associatedArea)
        {
            // Runs the add command and takes the last association of the port that the command
            // returns. This relies on the command appending the new association to that port's
            // list.
            IntegrationPort thisEditableIntegrationPort = (IntegrationPort)new AddNewIntegrationPortAreaAssociationCommand(this, associatedArea).Execute();
            return thisEditableIntegrationPort.ChildIntegrationPortAreaAssociations[thisEditableIntegrationPort.ChildIntegrationPortAreaAssociations.Count - 1];
        }

        internal void UpdateAssociationWithContainerArea()
        {
            // Only Off collapses the list: every association is deleted and a single one with the
            // container area is added back. Other modes leave the list unchanged.
            if (MultiAreaIntegration == MultiAreaIntegration.Off)
            {
                ChildIntegrationPortAreaAssociations.DeleteAll();
                EstablishAssociationWithContainerArea();
            }
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Control station, phantom button, dry contact closure and FCIntegration devices all
            // resolve their parent through ControlStationDevice.Fetch. Any type other than these,
            // enclosure devices and processors throws.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.PhantomButtonDevice:
                case ObjectType.DryContactClosureDevice:
                case ObjectType.FCIntegrationDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_PARENT_ASSIGNMENT_927, parentObjectType,
                                                                   ObjectType);
            }
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only IntegrationPortAreaAssociation children are accepted, and they are loaded into
            // the list without going through the add command; any other child type throws.
            if (child.ObjectType == ObjectType.IntegrationPortAreaAssociation)
            {
                ChildIntegrationPortAreaAssociations.LoadItem((IntegrationPortAreaAssociation)child);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_OBJECT_PARENT_CHILD_ASSOCIATION_719,
                                                        typeof(IntegrationPortAreaAssociation).ToString());
        }
    }
}
