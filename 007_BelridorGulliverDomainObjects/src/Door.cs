/*
 * Represents a door control that belongs to an Area. It holds a door type, optional lazy
 * references to one contact-closure sensor connection or one integration device, its
 * presence-detection group associations and a programming model. Doors are created new through
 * Create, or rebuilt from database rows by FetchInternal, which looks in the cache before reading
 * a record. Edits go through SetPropertyInternal, which runs business-rule prevalidation, raises
 * the change and marks the door dirty. Changing the door type also moves the door into or out of
 * presence detection. WriteProperties saves the resolved state back, and the association setters
 * are handed to the association framework as callbacks.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PCDesigner.DatabaseAccessServices;
    using System.Linq;

    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Belridor Door
    /// </summary>
    [BelridorLogging]
    public class Door : DomainControlBase,
                        IAssignableObject,
                        IProgrammableItem,
                        IPresenceDetectionGroupIndicator,
                        IAssociationObject<Door, ContactClosureInputSensorConnection>,
                        IAssociationObject<Door, ThirdPartyDevice>
    {
        /// <summary>
        /// Changed during edits only through SetPropertyInternal, so that presence-detection
        /// membership and dirty state follow the change. During loads InitializeFromDatabase writes
        /// it directly.
        /// </summary>
        private DoorType doorType;

        /// <summary>
        /// Never read directly outside the ProgrammingModelContainer property, which creates it on
        /// first access.
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer;
        private string uniqueIdForIntegrationDevice;
        /// <summary>
        /// Stays null until the AssignedPDGroupPDIndicatorAssociations getter or
        /// InitializeFromDatabase calls FetchAssignedPDGroupPDIndicatorAssociations to build it.
        /// </summary>
        private AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> assignedPDGroupPDIndicatorAssociations;
        /// <summary>
        /// Null while no sensor connection is linked. On load it is built from the stored ID with
        /// SensorConnection.Fetch as its loader, so the connection is fetched only on first access.
        /// When a connection is assigned, the LazyLoadedAssociatedCCISensorConnection setter
        /// creates it.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, SensorConnection> associatedCCISensorConnection;
        /// <summary>
        /// Follows the same pattern as the sensor reference, with
        /// ThirdPartyDevice.FetchThirdPartyDevice as its loader. The Id of the resolved device
        /// becomes RefIntegrationDevice.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ThirdPartyDevice> associatedIntegrationDevice;
        #region Constructors

        /// <summary>
        /// Runs once, before any Door is used, and registers the localized base text used to give
        /// doors unique values in their Name property.
        /// </summary>
        static Door()
        {
            UniqueName.Create(typeof(Door), "Name", I18NStringKey.Door);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Door"/> class.
        /// </summary>
        protected Door()
        {
            // Used only by FetchInternal. It sets just the object type, and InitializeFromDatabase
            // fills in everything else from a record.
            this.ObjectType = ObjectType.Door;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Door"/> class.
        /// </summary>
        /// <param name="name">The name defined for the Door.</param>
        /// <param name="belridorParent">The parent of the Door.</param>
        protected Door(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.Door, name, belridorParent)
        {  
            // The integration id is assigned first. A programming model is created only when the
            // feature flag is enabled; otherwise ProgrammingModel stays null until one of the
            // Create methods below is called.
            this.SetIntegrationId();
            if (FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.BelridorPrecongigNondimmingControls))
            {
                this.CreateProgrammingModel();
            }
        }

        /// <summary>
        /// Reads go to the container. Writes go through SetPropertyInternal so that business rules
        /// run and the change is raised.
        /// </summary>
        public ProgrammingModel ProgrammingModel
        {
            get { return this.ProgrammingModelContainer.ProgrammingModel; }

            set { this.SetPropertyInternal("ProgrammingModel", value); }
        }

        /// <summary>
        /// Creates the container on first use, bound to this door and to the "ProgrammingModel"
        /// property name, so that every access shares one instance.
        /// </summary>
        private ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                if (this.programmingModelContainer == null)
                {
                    this.programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }
                return programmingModelContainer;
            }
        }

        #endregion


        /// <summary>
        /// On first access a saved door loads its stored associations, and a new door gets an empty
        /// list.
        /// </summary>
        internal AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> AssignedPDGroupPDIndicatorAssociations
        {
            get
            {
                if (this.assignedPDGroupPDIndicatorAssociations == null)
                {
                    this.FetchAssignedPDGroupPDIndicatorAssociations();
                }

                return this.assignedPDGroupPDIndicatorAssociations;
            }
        }

        /// <summary>
        /// Gets or sets an EDoorType defining the type of Door.
        /// </summary>
        public DoorType DoorType
        {
            get { return this.doorType; }
            // Goes through SetProperty and reaches the DoorType case of SetPropertyInternal, which
            // also updates presence-detection membership.
            set { this.SetProperty("DoorType", value); }
        }

        /// <summary>
        /// Gets Uniqueness ID of the integration device associated with this Door.
        /// </summary>
        public string UniqueIdForIntegrationDevice
        {
            get
            {
                // The result depends only on whether an integration device is linked.
                // WriteProperties saves this value, so the stored column is null exactly when
                // RefIntegrationDevice is null.
                if (this.RefIntegrationDevice.HasValue)
                {
                    return "!CELS";
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the ID of the integration device associated with this Door.
        /// </summary>
        public uint? RefIntegrationDevice
        {
            // Resolving the lazy reference may fetch the device. The result is null when no device
            // is linked.
            get { return this.AssociatedIntegrationDevice?.Id; }
        }

        /// <summary>
        /// Gets ContactClosureInputSensorConnection object for Associated Contact Closure Input Sensor Connection.
        /// </summary>
        public ContactClosureInputSensorConnection AssociatedCCISensorConnection
        {
            get { return this.GetAssociatedCCISensorConnection(); }
        }

        /// <summary>
        /// Gets IntegrationDevice object for Associated IntegrationDevice.
        /// </summary>
        public ThirdPartyDevice AssociatedIntegrationDevice
        {
            get { return this.GetAssociatedIntegrationDevice(); }
        }

        /// <summary>
        /// Gets Associated CCI sensor connection Unique ID.
        /// </summary>
        public uint? AssociatedCCISensorConnectionID
        {
            // Reading the Id resolves the lazy reference first. WriteProperties and
            // GetDoorsForCciSensorConnection both depend on this value.
            get { return this.AssociatedCCISensorConnection?.Id; }
        }

        /// <inheritdoc />
        public bool ShouldContributeToPresenceDetectionByDefault
        {
            // Only indoor doors contribute by default, which matches the choice made in
            // UpdatePDGroupAssociationsOnDoorTypeChange.
            get { return this.DoorType == DoorType.Indoor; }
        }

        /// <inheritdoc />
        public IEnumerable<RentableSpace> AssociatedRentableSpaces
        {
            // Walks up to the nearest Area ancestor and returns that area's rentable spaces.
            get { return (this.GetAncestorObject(ObjectType.Area) as Area).GetAssociatedRentableSpaces(); }
        }

        private static ILogger<Door> Log
        {
            get { return BelridorLogging<Door>.Log; }
        }

        /// <summary>
        /// Loads all Doors belonging to the passed in project.
        /// </summary>
        /// <param name="reader">The reader that contains all rows of Door data in the project.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any row is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorInternalCommandNotWithoutReader,
                    new object[] { "reader" });
            }
            // The outer loop steps through every result set and the inner loop through every row.
            // A row whose door is already cached returns the cached instance, so a door is never
            // loaded twice.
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
        /// Gets an existing Door from the database.
        /// </summary>
        /// <param name="id">Unique ID of the Door.</param>
        /// <returns>Door instance corresponding to the ID if one exists, null otherwise.</returns>
        public static Door Fetch(uint id)
        {
            // Passing a null reader makes FetchInternal query the database for this single door.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Loads every Door and every SensorConnection into the cache first, so the scan covers all
        /// doors and the ID comparison can resolve connections. For example, if doors 7 and 3 link
        /// to connection 12 and door 5 links to connection 9, asking for 12 returns [3, 7]. Deleted
        /// doors are left out.
        /// </summary>
        internal static IReadOnlyList<Door> GetDoorsForCciSensorConnection(uint cciSensorConnectionId)
        {
            if(!Cache.GetCache().AreAllObjectsLoaded(ObjectType.Door))
            {
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Door);
            }
            if (!Cache.GetCache().AreAllObjectsLoaded(ObjectType.SensorConnection))
            {
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SensorConnection);
            }
            return CacheManager.GetAll(ObjectType.Door)
                .OfType<Door>()
                .Where(door => !door.IsDeleted && door.AssociatedCCISensorConnectionID == cciSensorConnectionId)
                .OrderBy(door => door.Id)
                .ToList();
        }

        /// <summary>
        /// Creates a Door with the specified name and parent.
        /// </summary>
        /// <param name="name">The name to be given to the created Door object.</param>
        /// <param name="belridorParent">The project child to which the created Door has to be added.</param>
        /// <returns>Created Door object.</returns>
        internal static Door Create(
            string name,
            ProjectDomainObjectBase belridorParent)
        {
            // The constructor sets the integration id and may create the programming model. Adding
            // the door to a list is left to the caller, as DoorList.AddNewDoor does.
            return new Door(name, belridorParent);
        }

        /// <summary>
        /// Creates a new Door object from the passed database record, if one does not already exist for that record, 
        /// else returns the existing Door object as-is.
        /// </summary>
        /// <param name="reader">The database record that represents the Door to be returned.</param>
        /// <returns>Either a Door instance created from the data passed or an already existing Door instance.</returns>
        internal static Door CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The DoorID column must be non-null, because .Value is read without a check.
            return FetchInternal(reader.GetUInt32("DoorID").Value, reader);
        }

        /// <summary>
        /// Gets an existing Door by its ID, from the cache, the passed record or the database.
        /// </summary>
        /// <param name="id">Unique ID of the Door.</param>
        /// <param name="reader">The database record of the Door, or null to read it from the database.</param>
        /// <returns>Door instance corresponding to the ID if one exists, null otherwise.</returns>
        private static Door FetchInternal(
            uint id,
            IBelridorDataReader reader)
        {
            // A door the DeleteManager holds is treated as absent and returns null, even if it is
            // still cached.
            if (DeleteManager.IsContained(ObjectType.Door, id))
            {
                return null;
            }

            // On a cache hit the cached instance is used unchanged, and any reader row passed in
            // is ignored.
            Door door = Cache.GetCache().Get(ObjectType.Door, id) as Door;

            // Fetch the Door data from the database if there is no cache entry
            if (door == null)
            {
                // On a miss the record comes from the given reader, or from DBFetch when no reader
                // is given. InitializeFromDatabase adds the door to the cache, so later calls for
                // the same id hit it. If DBFetch finds no row, the unpopulated object is still
                // passed to ValidateAndReturn.
                door = new Door();
                if (reader == null)
                {
                    door.DBFetch(id);
                }
                else
                {
                    door.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(door);
        }

        /// <summary>
        /// Door copies no single child property here, so the programming model is not copied
        /// through this override.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            //Nothing to copy
        }

        #region BelridorBase Member Methods

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="propertyValue">New value of the property.</param>
        /// <returns>The value previously set.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Call business rules validation for this object and property
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this as IDomainObject, propertyName, propertyValue);

            object toReturn;

            // Each case returns the previous value. It raises a change and marks the door dirty
            // only when the new value differs, so setting the same value does nothing.
            switch (propertyName)
            {
                case "DoorType":
                    toReturn = this.doorType;
                    DoorType newDoorType = (DoorType)propertyValue;
                    if (this.doorType != newDoorType)
                    {
                        // The field must be updated before the presence-detection update, because
                        // that method reads DoorType to choose between starting and stopping
                        // contribution.
                        this.doorType = newDoorType;
                        this.UpdatePDGroupAssociationsOnDoorTypeChange();
                        this.RaisePropertyChangeAndMarkDirty("DoorType");
                    }
                    break;
                case "ProgrammingModel":
                    {
                        toReturn = this.ProgrammingModel;
                        ProgrammingModel newProgrammingModel = (ProgrammingModel)propertyValue;
                        // Compares the new model by reference against the container's current
                        // model.
                        if (this.ProgrammingModelContainer.ProgrammingModel != newProgrammingModel)
                        {
                            this.ProgrammingModelContainer.ProgrammingModel = newProgrammingModel;
                            this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                        }
                        break;
                    }
                default:
                    // All other properties, such as Name, are handled by the base class.
                    toReturn = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return toReturn;
        }

        private void UpdatePDGroupAssociationsOnDoorTypeChange()
        {
            // Does nothing when the project has no presence-detection group. An outdoor door stops
            // contributing, and an indoor door starts contributing if the utility finds it
            // applicable.
            if (Project.Fetch().PresenceDetectionGroupExists() == true)
            {
                if (this.DoorType == DoorType.Outdoor)
                {
                    Log.LogInformation("Door | Door with Id {DoorId} will stop contributing to GPD", this.Id);
                    DomainObjectUtilities.StopContributingToPresenceDetection(this);
                }
                else
                {
                    Log.LogInformation("Door | Door with Id {DoorId} will start to contribute to GPD", this.Id);
                    DomainObjectUtilities.ContributeToPresenceDetectionIfApplicable(this);
                }
            }
        }

        /// <summary>
        /// Presence-detection indicator associations go into this door's own list, and every other
        /// child type goes to the base class. UnassignItemInternal and LoadItemInternal below
        /// follow the same split, using RemoveItem and LoadItem in place of AddItem.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.PDGroupPDIndicatorAssociation)
            {
                this.AssignedPDGroupPDIndicatorAssociations.AddItem(child as PDGroupPDIndicatorAssociation);
            }
            else
            {
                base.AssignItemInternal(child);
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.PDGroupPDIndicatorAssociation)
            {
                this.AssignedPDGroupPDIndicatorAssociations.RemoveItem(child as PDGroupPDIndicatorAssociation);
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }

        internal override void LoadItemInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.PDGroupPDIndicatorAssociation)
            {
                this.AssignedPDGroupPDIndicatorAssociations.LoadItem(child as PDGroupPDIndicatorAssociation);
            }
            else
            {
                base.LoadItemInternal(child);
            }
        }

        /// <summary>
        /// Each Device has an array of Processors that the device can be transferred to directly.This method populates that array for Device. 
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Processor targets are taken from the linked device. The sensor connection is checked
            // first, and the integration device is used only when no sensor connection is linked.
            // For example, a connection with targets [4, 6] and master 4 maps the door to
            // processors 4 and 6 with master 4. A linked device with no targets registers only the
            // door's id, and a door with no link falls back to the base behavior.
            if (this.AssociatedCCISensorConnection != null)
            {
                if (AssociatedCCISensorConnection.ProcessorsToTransferToIds.Count > 0)
                {
                    ObjectToProcessorMap.Add(this, AssociatedCCISensorConnection.ProcessorsToTransferToIds, AssociatedCCISensorConnection.MasterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
            else if (this.AssociatedIntegrationDevice != null)
            {
                if (AssociatedIntegrationDevice.ProcessorsToTransferToIds.Count > 0)
                {
                    ObjectToProcessorMap.Add(this, AssociatedIntegrationDevice.ProcessorsToTransferToIds, AssociatedIntegrationDevice.MasterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
        #endregion BelridorBase Member Methods

        #region DatabaseAccess Methods

        /// <summary>
        /// Get methods.  Only reads one Door. You always need the Door ID.
        /// </summary>
        /// <param name="id">Unique ID of the Door.</param>
        private void DBFetch(uint id)
        {
            // Calls the sel_Door procedure with the door ID and reads only the first row. When no
            // row comes back, the door stays unpopulated.
            using (var db = DataAccessManager.NewProjectProvider("sel_Door"))
            {
                db.Add("@InpDoorID", id);

                var reader = db.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Populates (Loads) a Door from the passed database record.
        /// </summary>
        /// <param name="reader">The database record containing data for a Door instance.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while fields are set, and MarkOld records the door as already stored
            // before events are turned back on, so loading raises no changes.
            this.SuppressEvent = true;

            // Initialize from database
            this.id = reader.GetUInt32("DoorID").Value;
            // This value is read now but applied only after both association references are set
            // up.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // Stored as a byte and cast to the enum here. WriteProperties writes it back as an
            // int.
            this.doorType = (DoorType)reader.GetByte("DoorType");
            // A null ID leaves the reference null. Otherwise the connection is fetched only when
            // it is first accessed.
            uint? cciSensorConnectionId = reader.GetUInt32("AssociatedCCISensorConnectionID");
            if (cciSensorConnectionId.HasValue)
            {
                this.associatedCCISensorConnection = new ReferenceLazyLoad<uint, ObjectType, SensorConnection>(
                    cciSensorConnectionId, SensorConnection.Fetch);
            }
            this.uniqueIdForIntegrationDevice = reader.GetString("UniqueIdForIntegrationDevice");
            uint? refIntegrationDevice = reader.GetUInt32("RefIntegrationDevice");
            if (refIntegrationDevice.HasValue)
            {
                this.associatedIntegrationDevice = new ReferenceLazyLoad<uint, ObjectType, ThirdPartyDevice>(refIntegrationDevice, ThirdPartyDevice.FetchThirdPartyDevice);
            }
            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent is a lazy reference too, resolved through Area.Fetch.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Area.Fetch));

            this.xid = reader.GetString("Xid");
            // A record without an Xid gets one generated during the load.
            if (this.xid == null)
            {
                this.generateXID(true);
            }

            this.MarkOld();

            this.SuppressEvent = false;
            // The door enters the cache after its own columns are set and before its programming
            // model and presence-detection associations are fetched.
            Cache.GetCache().Add(this);

            //intializing programming model
            if (reader.GetUInt32("ProgrammingModelID") != null)
            {
                this.ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("ProgrammingModelID").Value);
            }

            // Loads the associations eagerly, and that method puts back the clean state that
            // MarkOld set.
            this.FetchAssignedPDGroupPDIndicatorAssociations();
        }

        /// <summary>
        /// To Write Door Properties to Database using IWriter object.
        /// </summary>
        /// <param name="writer">IWriter instance used to write the Door object to the database.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted door writes only its Id. Any other door writes its full row.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // The template ids are refreshed from the parent before they are written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("DoorType", (int)this.DoorType);
                // Reading these properties resolves the lazy references, which may fetch the
                // linked objects.
                writer.Write("AssociatedCCISensorConnectionID", this.AssociatedCCISensorConnectionID);
                writer.Write("RefIntegrationDevice", this.RefIntegrationDevice);
                writer.Write("UniqueIdForIntegrationDevice", this.UniqueIdForIntegrationDevice);

                writer.Write("ObjectType", (ushort)ObjectType);

                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                // ProgrammingModelID is written as null when the door has no model.
                if (this.ProgrammingModel != null)
                {
                    writer.Write("ProgrammingModelID", (int)this.ProgrammingModel.Id);
                }
                else
                {
                    writer.Write("ProgrammingModelID", (int?)null);
                }
                writer.Write("IntegrationId", this.IntegrationId);
                writer.Write("Name", this.Name);
                writer.Write("Xid", this.Xid);
            }
        }

        /// <summary>
        /// Deletes the descendant of the Door object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // The programming model container is the door's only descendant, and it is cleared
            // here.
            this.ProgrammingModelContainer.Clear();
        }

        protected override void DeleteInternal()
        {
            // We need to divorce Door from its pd indicator associations in addition to
            // deleting the pd indicator association.
            var assignedPDs = new List<PDGroupPDIndicatorAssociation>();
            // The associations are copied into a separate list first, so the loop does not
            // enumerate the collection that deleting each association may change. The base delete
            // runs only after every association is gone.
            assignedPDs.AddRange(this.AssignedPDGroupPDIndicatorAssociations.GetContents());

            foreach (var pdIndicatorAssociation in assignedPDs)
            {
                pdIndicatorAssociation.Delete();
            }

            base.DeleteInternal();
        }

        private void FetchAssignedPDGroupPDIndicatorAssociations()
        {
            // Building and loading the list can mark the door dirty. The earlier state is saved so
            // that a door that was clean is marked clean again. A new door skips the database
            // query and gets an empty list.
            var wasDirty = this.IsDirty;

            this.assignedPDGroupPDIndicatorAssociations =
                new AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>(this,
                    "PDGroupPDIndicatorAssociationsAssignedToAssociatedObjects");

            if (!this.IsNew)
            {
                // Load all PD group to PD Indicator associations of this Door

                IList<PDGroupPDIndicatorAssociation> pdIndicatorAssociations =
                    PDGroupPDIndicatorAssociation.FetchPDGroupPDIndicatorAssociationsForADevice(this.Id);

                foreach (PDGroupPDIndicatorAssociation pdIndicatorAssociation in pdIndicatorAssociations)
                {
                    this.assignedPDGroupPDIndicatorAssociations.LoadItem(pdIndicatorAssociation);
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }
        }

        #endregion DatabaseAccess Methods

        #region IAssignableObject Properties

        /// <inheritdoc/>
        public ControlType ControlType
        {
            // A door always reports Door, which selects the default parameter lists
            // returned by the methods below.
            get { return ControlType.Door; }
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            // Uses the default command group registered for this control type.
            return this.GetListOfDisplayParameterValues(Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(this.ControlType));
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup).AsReadOnly();
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandType).AsReadOnly();
        }

        public void AddPresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {
        }

        public void RemovePresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {
        }

        public List<PresetAssignment> GetAllAssociatedPresetAssignments()
        {
            return null;
        }
        #endregion

        #region AssociationProperties

        /// <summary>
        /// Gets the Associated Contact Closure Input Sensor Connection. If the Associated CCI is
        /// not loaded from DB, this method loads it before returning the value.
        /// </summary>
        /// <returns>Associated Contact Closure Input Sensor Connection</returns>
        private ContactClosureInputSensorConnection GetAssociatedCCISensorConnection()
        {
            return this.LazyLoadedAssociatedCCISensorConnection;
        }

        /// <summary>
        /// Gets or sets ContactClosureInputSensorConnection object for Associated Contact Closure Input Sensor Connection.
        /// If the object is not loaded this property loads the object from database for a get function call.
        /// Callable ONLY from within the get section of AssociatedCCISensorConnection
        /// </summary>
        private ContactClosureInputSensorConnection LazyLoadedAssociatedCCISensorConnection
        {
            get
            {
                // Returns null when nothing is linked, and also when the loaded connection is not
                // a ContactClosureInputSensorConnection.
                if (this.associatedCCISensorConnection != null)
                {
                    return this.associatedCCISensorConnection.Value as ContactClosureInputSensorConnection;
                }
                return null;
            }
            set
            {
                // To save list insert time, always try to load associated object first
                if (this.associatedCCISensorConnection == null)
                {
                    // The first assignment builds a reference from the object. Later assignments
                    // replace its Value, so the same reference instance is reused.
                    this.associatedCCISensorConnection = new ReferenceLazyLoad<uint, ObjectType, SensorConnection>(
                        value);
                }
                else
                {
                    this.associatedCCISensorConnection.Value = value;
                }
            }
        }

        /// <summary>
        /// This method only sets the Associated CCI Sensor Connection.  Use only for move associations AND delete.  Internal. 
        /// </summary>
        /// <param name="contactClosureInputSensorConnection">
        /// The CCI Sensor drive connection to set for Associated CCI Sensor Connection
        /// </param>
        internal void SetAssociatedCCISensorConnection(ContactClosureInputSensorConnection contactClosureInputSensorConnection)
        {
            // Acts only when the value changes, and raises the change under the private property's
            // name.
            if (this.AssociatedCCISensorConnection != contactClosureInputSensorConnection)
            {
                this.LazyLoadedAssociatedCCISensorConnection = contactClosureInputSensorConnection;

                this.RaisePropertyChangeAndMarkDirty("LazyLoadedAssociatedCCISensorConnection");
            }
        }

        /// <summary>
        /// Sets the associated CCI sensor connection when loading from the database.
        /// </summary>
        /// <param name="contactClosureInputSensorConnection">Associated sensor connection object.</param>
        private void LoadAssociatedCCISensorSensorConnection(ContactClosureInputSensorConnection contactClosureInputSensorConnection)
        {
            // Unlike SetAssociatedCCISensorConnection, this loading path neither raises a change
            // nor marks the door dirty.
            if (this.AssociatedCCISensorConnection != contactClosureInputSensorConnection)
            {
                this.LazyLoadedAssociatedCCISensorConnection = contactClosureInputSensorConnection;
            }
        }

        /// <summary>
        /// Sets the callback method that is required to manage the association
        /// </summary>
        /// <param name="callbackMethods">The methods used as a callback to manage the association</param>
        public void SetAssociationCallback(AssociationCallbackMethods<Door, ContactClosureInputSensorConnection> callbackMethods)
        {
            // Passes the getter, setter, unassign and load delegates to the association framework.
            // The unassign delegate is fixed at this call: the framework's null delegate if no
            // connection is linked now, otherwise UnassignDoor on the connection linked at this
            // moment.
            callbackMethods.SetCallbackMethods(
                this.GetAssociatedCCISensorConnection,
                this.SetAssociatedCCISensorConnection,
                this.LazyLoadedAssociatedCCISensorConnection == null ? callbackMethods.NullUnassignDelegate :
                this.LazyLoadedAssociatedCCISensorConnection.UnassignDoor,
                this.LoadAssociatedCCISensorSensorConnection);
        }

        /// <summary>
        /// Sets the callback method that is required to manage the association
        /// </summary>
        /// <param name="callbackMethods">The methods used as a callback to manage the association</param>
        public void SetAssociationCallback(AssociationCallbackMethods<Door, ThirdPartyDevice> callbackMethods)
        {
            // Passes the integration-device delegates to the association framework. The unassign
            // delegate is fixed at this call: the framework's null delegate if no device is linked
            // now, otherwise UnassignDoor on the device linked at this moment.
            callbackMethods.SetCallbackMethods(
                this.GetAssociatedIntegrationDevice,
                this.SetAssociatedIntegrationDevice,
                this.LazyLoadedAssociatedIntegrationDevice == null ? callbackMethods.NullUnassignDelegate :
                this.LazyLoadedAssociatedIntegrationDevice.UnassignDoor,
                this.LoadAssociatedIntegrationDevice);
        }

        internal ThirdPartyDevice GetAssociatedIntegrationDevice()
        {
            return this.LazyLoadedAssociatedIntegrationDevice;
        }

        /// <summary>
        /// Gets or sets ThirdPartyDevice object for Associated Integration device.
        /// If the object is not loaded this property loads the object from database for a get function call.
        /// Callable ONLY from within the get section of AssociatedIntegrationDevice
        /// </summary>
        private ThirdPartyDevice LazyLoadedAssociatedIntegrationDevice
        {
            get
            {
                if (this.associatedIntegrationDevice != null)
                {
                    // Returns null when no device reference exists; otherwise the reference loads
                    // the device on first access.
                    return this.associatedIntegrationDevice.Value;
                }
                return null;
            }
            set
            {
                // To save list insert time, always try to load associated object first
                if (this.associatedIntegrationDevice == null)
                {
                    // The first assignment creates the reference, and later assignments replace
                    // its Value.
                    this.associatedIntegrationDevice = new ReferenceLazyLoad<uint, ObjectType, ThirdPartyDevice>(
                        value);
                }
                else
                {
                    this.associatedIntegrationDevice.Value = value;
                }
            }
        }

        /// <summary>
        /// This method only sets the Associated Integration Device.  Use only for move associations AND delete.  Internal. 
        /// </summary>
        /// <param name="integrationDevice">Integration device to set for Associated Integration Device</param>
        internal void SetAssociatedIntegrationDevice(ThirdPartyDevice integrationDevice)
        {
            // Marks the door dirty only on a real change. The loading variant below skips this
            // step.
            if (this.AssociatedIntegrationDevice != integrationDevice)
            {
                this.LazyLoadedAssociatedIntegrationDevice = integrationDevice;

                this.RaisePropertyChangeAndMarkDirty("LazyLoadedAssociatedIntegrationDevice");
            }
        }

        /// <summary>
        /// Sets the associated Integration Device when loading from the database.
        /// </summary>
        /// <param name="integrationDevice">
        /// Associated integration device object.
        /// </param>
        private void LoadAssociatedIntegrationDevice(ThirdPartyDevice integrationDevice)
        {
            if (this.AssociatedIntegrationDevice != integrationDevice)
            {
                this.LazyLoadedAssociatedIntegrationDevice = integrationDevice;
            }
        }
        #endregion

        /// <inheritdoc/>
        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD()
        {
            var toReturn = new List<RentableSpace>();
            // Collects the rentable space of each presence-detection group in which this door is
            // the only door among the group's associations. For example, if group A holds this
            // door plus a sensor, A's space is returned; if group B holds two doors, it is not.
            foreach (var pdGroupPDIndicatorAssociation in this.AssignedPDGroupPDIndicatorAssociations)
            {
                var pdGroup = pdGroupPDIndicatorAssociation.BelridorParent as PresenceDetectionGroup;
                if (pdGroup.ObservablePDGroupPDIndicatorAssociations.Count(assoc => assoc.AssociatedObject?.ObjectType == ObjectType.Door) == 1)
                {
                    toReturn.Add(pdGroup.BelridorParent as RentableSpace);
                }
            }

            return toReturn;
        }

        /// <inheritdoc/>
        public IEnumerable<PDGroupPDIndicatorAssociation> GetAssignedPDGroupPDIndicatorAssociations()
        {
            return this.AssignedPDGroupPDIndicatorAssociations.GetContents();
        }

        #region IProgrammableItem members

        public void CreateProgrammingModel()
        {
            // New doors get a dual-action programming model by default.
            this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.DualActionProgrammingModel);
        }

        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // Creation runs as a command, and the command returns the door whose model is then
            // read.
            return ((Door)(new CreateProgrammingModelCommand(this, objectType)).Execute()).ProgrammingModel;
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // Keeps the existing model when its object type already matches the requested one.
            // Otherwise a new local model of that type replaces it and the change is raised.
            if (this.ProgrammingModel == null || this.ProgrammingModel.ObjectType != objectType)
            {
                this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType: objectType);
                this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }
            return this.ProgrammingModel;
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // A programming model is the only child a door accepts. Any other child type throws.
            if (child.ObjectType == ObjectType.ProgrammingModel)
            {
                this.ProgrammingModel = (ProgrammingModel)child;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorInternalDomainDeleteDependence,
                    new object[] { typeof(Door).ToString() });
            }
        }

        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
        {
            // Runs as a command and returns the model that the command leaves on the door.
            return (ProgrammingModel)((Door)(new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject).Execute())).ProgrammingModel;
        }

        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
        {
            // Always replaces the current model, unlike CreateProgrammingModelInternal, which
            // keeps a model whose type matches.
            this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject, ObjectType.DualActionProgrammingModel);
            this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");

            return this.ProgrammingModel;
        }
        #endregion IProgrammableItem members
    }
}
