/*
 * Represents the link from a sensor or sensor group to the sensor connection it is wired to. The
 * connection is held as a lazy reference, resolved by id only when first read. Loading runs
 * through FetchInternal: ids pending deletion are skipped, cached instances are reused, and
 * otherwise a new object is filled from a reader or from its own query. WriteProperties saves the
 * object back. Changing the link goes through SetAssociatedSensorConnection, which
 * SetAssociationCallback hands out. That method removes or adds doors, stores the new connection
 * with its ids, notes and power data, then rechecks the Hyperion override and guest-presence area
 * items. OldSensorConnection keeps the previous connection so those later steps and
 * IsSensorOfSameDeviceAsSensorConnection can still reach it after an unassignment.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Linq;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.Infrastructure.CachingFramework;

    /// <summary>
    /// This class is the object representation for the association between a Sensor and SensorConnection
    /// </summary>
    [BelridorLogging]
    public class SensorSensorConnectionAssociation : ProjectDomainObjectBase, IAssociationObject<SensorSensorConnectionAssociation, SensorConnection>
    {
        /// <summary>
        /// Position of the sensor among those on its connection's device; zero means no order has
        /// been given yet, which UpdateSensorSortOrder relies on.
        /// </summary>
        private int sensorSortOrder;
        /// <summary>
        /// Holds either a loaded connection or only its id plus a fetch function; null means no
        /// connection is linked, and both getters then return null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, SensorConnection> associatedSensorConnection;

        /// <summary>
        /// Private default constructor - required for Fetch
        /// </summary>
        private SensorSensorConnectionAssociation()
        {
            // Only the type is set here; id, name, parent, link and sort orders come from
            // InitializeFromDatabase, which FetchInternal calls right after construction.
            this.ObjectType = ObjectType.SensorSensorConnectionAssociation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorSensorConnectionAssociation"/> class.
        /// </summary>
        private SensorSensorConnectionAssociation(string name, SensorBase belridorParent)
            : base(ObjectType.SensorSensorConnectionAssociation, name, belridorParent)
        {
        }

        /// <summary>
        /// get/set property for SensorSortOrder
        /// </summary>
        public int SensorSortOrder
        {
            get
            {
                return this.sensorSortOrder;
            }

            set
            {
                // An equal value is ignored, so setting the same order again neither raises a
                // change event nor marks the object for saving.
                if (this.sensorSortOrder != value)
                {
                    this.sensorSortOrder = value;
                    this.RaisePropertyChangeAndMarkDirty("SensorSortOrder");
                }
            }
        }

        /// <summary>
        /// Gets the associated SensorConnection
        /// </summary>
        public SensorConnection AssociatedSensorConnection
        {
            get
            {
                return this.GetAssociatedSensorConnection();
            }
        }

        private SensorConnection LazyLoadedAssociatedSensorConnection
        {
            // Reading Value may run SensorConnection.Fetch on first access when the holder was
            // built from a database id rather than an object.
            get { return this.associatedSensorConnection != null ? this.associatedSensorConnection.Value : null; }
            set
            {
                // The first assignment creates the holder; later assignments replace the value
                // inside the existing holder.
                if (this.associatedSensorConnection == null)
                {
                    this.associatedSensorConnection = new ReferenceLazyLoad<uint, ObjectType, SensorConnection>(value);
                }
                else
                {
                    this.associatedSensorConnection.Value = value;
                }
            }
        }

        private static ILogger<SensorSensorConnectionAssociation> Log => BelridorLogging<SensorSensorConnectionAssociation>.Log;

        /// <summary>
        /// Create method for creating new instance
        /// </summary>
        /// <param name="name">Name of the new instance</param>
        /// <param name="belridorParent">Parent of the newly created object</param>
        /// <returns>Newly created SensorSensorConnectionAssociation object</returns>
        internal static SensorSensorConnectionAssociation Create(string name, SensorBase belridorParent)
        {
            // The base constructor receives type, name and parent; no connection is linked until
            // SetAssociatedSensorConnection runs.
            SensorSensorConnectionAssociation newSensorSensorConnectionAssociation = new SensorSensorConnectionAssociation(name, belridorParent);

            return newSensorSensorConnectionAssociation;
        }

        /// <summary>
        /// Fetches the associated sensor connection
        /// </summary>
        /// <returns>SensorConnection</returns>
        private SensorConnection GetAssociatedSensorConnection()
        {
            return this.LazyLoadedAssociatedSensorConnection;
        }

        private void LoadAssociatedSensorSensorConnection(SensorConnection sensorConnection)
        {
            // Stores the reference without any of the side effects of
            // SetAssociatedSensorConnection; this is the load delegate handed out in
            // SetAssociationCallback.
            this.LazyLoadedAssociatedSensorConnection = sensorConnection;
        }

        /// <summary>
        /// Changes the associated sensor connection
        /// </summary>
        ///<param name="newSensorConnnection">
        /// The new sensor connnection
        /// </param>
        private void SetAssociatedSensorConnection(SensorConnection newSensorConnnection)
        {
            // Captured before the change so the Hyperion and guest-presence steps can still see
            // the connection being left.
            SensorConnection oldSensorConnection = this.AssociatedSensorConnection;

            if (newSensorConnnection == null)
            {
                // Doors are removed while the old connection is still linked, because
                // RemoveDoorObject finds them through AssociatedSensorConnection.
                this.RemoveDoorObject();
            }

            this.SetAssignedSensorConnection(newSensorConnnection);

            if (newSensorConnnection != null)
            {
                // Runs only after the new link is stored, because AddDoorObject reads the
                // connection from AssociatedSensorConnection.
                this.AddDoorObject();
            }

            this.ResetHyperionCount(oldSensorConnection);

            this.ValidateGuestPresenceDetectionForAreaFunction(oldSensorConnection);

            // Both this association and its parent sensor are marked dirty so each is saved; the
            // parent is cast to Sensor for the second call.
            this.RaisePropertyChangeAndMarkDirty("AssociatedSensorConnection");

            (this.BelridorParent as Sensor).RaisePropertyChangeAndMarkDirty("SensorConnectionAssignedTo");
        }

        /// <summary>
        /// Will add Door Object if assigned to Sensor is marked DoesSupportDoorObject
        /// Do nothing if conditions are not met
        /// </summary>
        private void AddDoorObject()
        {
            // Any failure while replacing the programming model or creating the door is logged and
            // swallowed, so the assignment itself still completes.
            try
            {
                var assemblySensor = this.BelridorParent as Sensor;
                var cciSensorConnection = this.AssociatedSensorConnection as ContactClosureInputSensorConnection;

                // Doors are made only for sensors that support them and only when the connection
                // is a contact closure input; any other case changes nothing.
                if (assemblySensor.DoesSupportDoorObject && cciSensorConnection != null)
                {
                    var assignedProgrammingModel = cciSensorConnection.ProgrammingModel;
                    if (assignedProgrammingModel != null)
                    {
                        Log.LogDebug("Deleting CCI Sensor Connection ID: {cciSensorConnectionID} Programming Model ID: {pmID} before adding door object", cciSensorConnection.Id, assignedProgrammingModel.Id);

                        // Break the linkage as Programming model is already assigned to sensor connection
                        // AddNewDoor utility will fetch programming model as well which will cause -
                        // Issue while exporting to XML and Compilation.
                        cciSensorConnection.ProgrammingModel = null;

                        // delete the old programming model
                        assignedProgrammingModel.Delete();

                        Log.LogDebug("CCI Sensor Connection ID: {cciSensorConnectionID}'s programming model deleted successfully", cciSensorConnection.Id);
                    }

                    // To create door against CCI Sensor connection
                    ((assemblySensor.BelridorParent as Area)).AddNewDoor().SetAssociatedCCISensorConnection(cciSensorConnection);
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "AddNewDoor for Sensor: {SensorId} failed", this.BelridorParent.Id);
            }
        }

        /// <summary>
        /// Will handle door deletion whenever sensor is detached form CCI Sensor Connection
        /// </summary>
        private void RemoveDoorObject()
        {
            // Mirrors AddDoorObject: only door-capable sensors on a contact closure input
            // connection have doors to remove.
            if ((this.BelridorParent as Sensor).DoesSupportDoorObject)
            {
                var cciSensorConnection = this.AssociatedSensorConnection as ContactClosureInputSensorConnection;

                if (cciSensorConnection == null)
                {
                    return;
                }

                // Every door bound to this connection id is deleted, so a connection carrying
                // several doors loses all of them.
                var deleteDoorList = Door.GetDoorsForCciSensorConnection(cciSensorConnection.Id);

                foreach (var door in deleteDoorList)
                {
                    Log.LogDebug("Deleting Door ID: {DoorId} bound to CCI Sensor Connection ID: {cciSensorConnectionID}", door.Id, cciSensorConnection.Id);
                    door.Delete();
                }
            }
        }

        /// <summary>
        /// For Sensor GPD Area function will be validated 
        /// when assigning/unassigning of Sensor connection takes place
        /// </summary>
        /// <param name="oldSensorConnection">Type of Sensor Connection on which Sensor is attached/detached</param>
        private void ValidateGuestPresenceDetectionForAreaFunction(SensorConnection oldSensorConnection)
        {
            var sensor = this.BelridorParent as Sensor;
            var sensorType = sensor.SensorInfo.SensorTypes;
            SensorConnection sensorConnection;
            // After an unassignment the current link is null, so the previous connection decides
            // which area check runs.
            if (this.AssociatedSensorConnection == null)
            {
                sensorConnection = oldSensorConnection;
            }
            else
            {
                sensorConnection = this.AssociatedSensorConnection;
            }

            var assemblyArea = sensor.GetAncestorObject(ObjectType.Area) as Area;

            // Guest Presence Detection is validated if connection type is EnclosureDevice
            if (sensorConnection != null && sensorConnection.BelridorParent is EnclosureDevice)
            {
                // Updating Guest Presence Detection AreaItemType based on whether the sensor had no previous connection
                assemblyArea.ValidateAreaItemType(
                        oldSensorConnection == null,
                        AreaItemType.GuestPresenceDetection);
            }
            else if (sensorConnection != null && sensorConnection.BelridorParent is ControlStationDevice && (sensorConnection.BelridorParent as ControlStationDevice).ModelInfo.ControlStationDeviceInfo.IsPowerPackWithManualSwitch)
            {
                // in case of Power pack with VMB during assignment of occupancy sensor,
                // this function will be called which will only validate occupancy area item type
                // if PPAN has valid configuration.
                assemblyArea.ValidateAreaItemType(!assemblyArea.AreaValidationResult.IsAreaItemStateValid(AreaItemType.Occupancy, AreaItemType.LightsAutoOn), AreaItemType.Occupancy);
            }
        }

        /// <summary>
        /// This function will reset hyperion sensor count internally
        /// while assigning and unassigning of sensor to sensor connection
        /// </summary>
        /// <param name="oldSensorConnection">Type of Sensor Connection on which Sensor is attached/detached</param>
        private void ResetHyperionCount(SensorConnection oldSensorConnection)
        {
            Sensor sensor = this.BelridorParent as Sensor;
            SensorTypes sensorTypes = sensor.SensorInfo.SensorTypes;

            // This condition will be entered when we are unassigning sensor with sensor type hyperion mapped to it
            if (this.AssociatedSensorConnection == null && (sensorTypes & SensorTypes.Hyperion) == SensorTypes.Hyperion)
            {
                // Unassigning a Hyperion sensor: area overrides are recomputed from the connection
                // it was on.
                this.UpdateHyperionOverrideInAreaOnDelete(oldSensorConnection);
            }

            // This condition will be entered when we are assigning sensor with sensor type hyperion mapped to it
            if (this.AssociatedSensorConnection != null && (sensorTypes & SensorTypes.Hyperion) == SensorTypes.Hyperion)
            {
                // Assigning a Hyperion sensor. The mask test requires all Hyperion bits, so it
                // also holds for combined types that include Hyperion.
                this.UpdateHyperionOverrideInAreaOnAdd();
            }

            // This is to reset identify session config changed flag on link for associated processor type
            // in case of RPX to CC4 processor or Demo and Integrators
            if (this.AssociatedSensorConnection != null)
            {
                // The connection's parent is cast to DomainDeviceBase; when that device has a link
                // to a communications master, the link is told which sensor types were attached.
                Link commLink = ((DomainDeviceBase)this.AssociatedSensorConnection.BelridorParent).LinkToCommunicationsMasterDevice;
                if (commLink != null)
                {
                    commLink.RaisePropertyChangeForSensorType(sensorTypes);
                }
            }
        }

        /// <summary>
        /// Assign a new sensorConnection to current Sensor's AssociatedSensorConnection property
        /// </summary>
        /// <param name="newSensorConnection">new sensor connection</param>
        private void SetAssignedSensorConnection(SensorConnection newSensorConnection)
        {
            var sensor = this.BelridorParent as Sensor;

            // this will give old sensordevice, even if it is deleted and marked for SaveOnClose
            this.OldSensorConnection = this.AssociatedSensorConnection;

            // OldSensorConnection is overwritten on every call, even when nothing changes, in
            // which case it equals the current link. This block runs only for a real change; the
            // IR group, power supply, power draw and graphical power steps after it always run.
            if (this.OldSensorConnection != newSensorConnection)
            {
                // Captured now for the daylight-harvesting check at the end of this block.
                bool isSensorAssignedToSensorConnection = newSensorConnection != null;

                // Looked up before the link changes; it may be null when the sensor has no Area
                // ancestor, and the final check guards for that.
                Area assemblyArea = sensor.GetAncestorObject(ObjectType.Area) as Area;

                // set association object fields
                this.associatedSensorConnection = new ReferenceLazyLoad<uint, ObjectType, SensorConnection>(newSensorConnection);

                // Applies only when the parent is a SensorGroup; the flag is written back only
                // when it already reads true.
                if (this.BelridorParent as SensorGroup != null)
                {
                    SensorGroup sensorGroupAssignedTo = (SensorGroup)this.BelridorParent;

                    // reevaluating allSensorsAssigned Flag does not affect if flag is already false
                    if (sensorGroupAssignedTo.AreAllSensorsAssigned)
                    {
                        sensorGroupAssignedTo.AreAllSensorsAssigned = true;
                    }
                }

                if (newSensorConnection != null)
                {
                    // Assigning gives the sensor a BACnet id and the else branch removes it, so
                    // the id follows the link.
                    sensor.AssignBACNetidToSensorBase();

                    if (newSensorConnection.ConnectionOwner != null)
                    {
                        // The owning device's drawing object refreshes its reference note to show
                        // the new connection.
                        var ownerGO = newSensorConnection.ConnectionOwner.GetAssignedGraphicalObject() as GraphicalDomainObjectBase;
                        ownerGO?.AddOrRemoveReferenceNote();
                    }
                }
                else
                {
                    sensor.UnassignBACNetidFromSensorBase();
                }

                if (this.OldSensorConnection != null)
                {
                    // The connection left behind recounts what is connected to it.
                    this.OldSensorConnection.UpdateConnectedConnectables();

                    // if device is deleted then fetching GraphicalObject crashes
                    if (!this.OldSensorConnection.IsDeleted)
                    {
                        if (this.OldSensorConnection.ConnectionOwner != null)
                        {
                            // The old owner's drawing note is refreshed so it no longer shows this
                            // sensor.
                            var ownerGO = this.OldSensorConnection.ConnectionOwner.GetAssignedGraphicalObject() as GraphicalDomainObjectBase;
                            ownerGO?.AddOrRemoveReferenceNote();
                        }
                    }
                }

                if (!this.BelridorParent.IsDeleted)
                {
                    // The sensor's own drawing note is refreshed unless the sensor is being
                    // deleted.
                    var sensorGO = (this.BelridorParent as Sensor).GetAssignedGraphicalObject() as GraphicalDomainObjectBase;
                    sensorGO?.AddOrRemoveReferenceNote();
                }

                if (assemblyArea is not null)
                {
                    // Outdoor daylight harvesting is revalidated with true on assignment and false
                    // on removal.
                    assemblyArea.ValidateAreaItemType(isSensorAssignedToSensorConnection, AreaItemType.OutdoorDaylightHarvesting);
                }
            }

            // On unassignment the sensor is also removed from any IR control group, whether or not
            // the connection changed.
            if (newSensorConnection == null && sensor.IRControlGroupAssignedTo != null)
            {
                sensor.IRControlGroupAssignedTo.UnassignSensor(sensor);
            }

            // Only occupancy or vacancy sensors affect power supply outputs; the new and previous
            // connections are both passed so each side can update.
            if ((sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy || (sensor.SensorInfo.SensorTypes & SensorTypes.Vacancy) == SensorTypes.Vacancy)
            {
                sensor.ManagePowerSupplyOutputAssignedTo(newSensorConnection, this.OldSensorConnection);
            }

            // Power draw is refreshed on the new connection. On removal, the old one is refreshed
            // only when this association is itself being deleted.
            if (newSensorConnection != null)
            {
                newSensorConnection.RefreshDevicePowerDrawDataOnSensorChanged(sensor);
            }
            else if (this.IsDeleted)
            {
                this.OldSensorConnection.RefreshDevicePowerDrawDataOnSensorChanged(sensor);
            }

            if (sensor.GetAssignedGraphicalObject() != null)
            {
                // Graphical power information on the sensor's drawing object is recomputed last,
                // after the power draw data has changed.
                sensor.GetAssignedGraphicalObject().UpdateGraphicalPowerInformationInternal(false);
            }
        }

        /// <summary>
        /// To update override in area on Add
        /// If a shade group is associated with Sensor group where Hyperion Type sensor is associated
        /// And this association has shade group association with them
        /// Third condition is satisfied when an Hyperion Type Sensor is added and associated 
        /// towards the bridge the AreaItemType gets disabled in the Area.
        /// </summary>
        private void UpdateHyperionOverrideInAreaOnAdd()
        {
            // sensor object for which the SensorSensorConnectionAssociation is being created
            Sensor sensor = (Sensor)this.BelridorParent;

            // Requires at least one shade group link and a controlling processor on the
            // connection's device; otherwise nothing is validated.
            if (sensor.ObservableAssignedShadeGroupSensorAssociations.Count > 0 && ((DomainDeviceBase)this.AssociatedSensorConnection.BelridorParent).ControllingProcessor != null)
            {
                // The parent of each shade-group-sensor association is taken, and the loop casts
                // each one to ShadeGroup.
                var shadeGroupSensorAssocParentList = sensor.ObservableAssignedShadeGroupSensorAssociations.Select(sgsa => sgsa.BelridorParent);

                foreach (ShadeGroup shadeGroup in shadeGroupSensorAssocParentList)
                {
                    // Only shade groups that still have sensor associations mark their parent
                    // Area's Hyperion override with true.
                    if (shadeGroup.ObservableChildShadeGroupSensorAssociations.Count > 0)
                    {
                        (shadeGroup.BelridorParent as Area).ValidateAreaItemType(true, AreaItemType.HyperionOverride);
                    }
                }
            }
        }

        /// <summary>
        /// To update override in area on Delete
        /// If a shade group is associated with sensor group where Hyperion Type sensor is associated
        /// And this association has shade group association with them
        /// Third condition is satisfied When a Hyperion Type Sensor is deleted and the dependent bridge contacted together 
        /// It checks whether the bridge has any Hyperion Type sensor associated. If no, it enables the AreaItemType in the Area.
        /// </summary>
        /// <param name="oldSensorConnection">Sensor connection.</param>
        private void UpdateHyperionOverrideInAreaOnDelete(SensorConnection oldSensorConnection)
        {
            // sensor object for which the SensorSensorConnectionAssociation is being created
            Sensor sensor = (Sensor)this.BelridorParent;

            // A null old connection, no shade group links, or no controlling processor skips the
            // update.
            if (sensor.ObservableAssignedShadeGroupSensorAssociations.Count > 0 && oldSensorConnection != null && ((DomainDeviceBase)oldSensorConnection.BelridorParent).ControllingProcessor != null)
            {
                // Goes two parents up, from association to shade group to area. Distinct keeps
                // each area once even when several shade groups share it.
                var shadeGroupSensorAssocParentList = sensor.ObservableAssignedShadeGroupSensorAssociations.Select(sgsa => sgsa.BelridorParent.BelridorParent).Distinct();

                foreach (Area shadeGroup in shadeGroupSensorAssocParentList)
                {
                    // Each area gets false for Hyperion override, the opposite of the add path.
                    shadeGroup.ValidateAreaItemType(false, AreaItemType.HyperionOverride);
                }
            } 
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled, so loading raises no changes and
            // marks nothing dirty; they are switched back on at the end.
            this.SuppressEvent = true;

            // Value throws if the id column is null, so every row read here must carry an
            // association id.
            this.id = reader.GetUInt32("SensorSensorCnnAssnID").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            // Added for reading template utilization for repository
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // Resolves the where-used link from its id before the parent is set.
            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetString("Name");
            var parentObjectType = (ObjectType)reader.GetUInt32("ParentType").Value;
            // The parent is stored as type plus id, and SetParent turns it into a lazy reference.
            this.SetParent(parentObjectType, reader.GetUInt32("ParentID"));

            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            // Marked old and cached before the connection reference is built, so a lookup for this
            // id during the rest of loading finds this instance.
            this.MarkOld();
            Cache.GetCache().Add(this);

            uint? sensorConnectionID = reader.GetUInt32("SensorConnectionID");
            // Only the id and SensorConnection.Fetch are stored, so the connection loads on first
            // read; a null id leaves the holder null, meaning no connection.
            if (sensorConnectionID.HasValue)
            {
                this.associatedSensorConnection = new ReferenceLazyLoad<uint, ObjectType, SensorConnection>(sensorConnectionID, SensorConnection.Fetch);
            }

            this.sensorSortOrder = reader.GetInt32("SensorSortOrder").Value;
            // MarkOld runs again now that the last field is set, so the object counts as unchanged
            // from the database.
            this.MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Called during compile to get all assemblies this object relies on
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Registers only this association's id; no dependent objects are added.
            ObjectToProcessorMap.Add(this.Id);
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The three sensor object types all resolve through Sensor.Fetch and SensorGroup
            // through its own fetch; any other type sets no parent.
            switch (parentObjectType)
            {
                case ObjectType.Sensor:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                        break;
                    }

                case ObjectType.OccupancySensor:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                        break;
                    }

                case ObjectType.IndeterminateSensor:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                        break;
                    }

                case ObjectType.SensorGroup:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorGroup.Fetch));
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Deletes all the descendants to this object
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Runs with the connection still linked, so the areas it reaches have their Hyperion
            // override cleared before the link is dropped.
            this.UpdateHyperionOverrideInAreaOnDelete(this.AssociatedSensorConnection);
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
            // After the base delete, an existing link is cleared through
            // SetAssociatedSensorConnection so doors, ids, notes and power data are undone; with
            // no link those steps are skipped.
            if (this.LazyLoadedAssociatedSensorConnection != null)
            {
                this.SetAssociatedSensorConnection(null);
            }
        }

        /// <summary>
        /// Fetches object from database
        /// </summary>
        /// <param name="id">id to fetch</param>
        protected void DBFetch(uint id)
        {
            // Reads one row by id; when no row returns, the object keeps only the type set by its
            // constructor.
            using (IDBProvider sqlProvider = DataAccessManager.NewProjectProvider("sel_SensorSensorConnectionAssociation"))
            {
                sqlProvider.Add("@InpSensorSensorConnectionAssociationID", id);
                IBelridorDataReader reader = sqlProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Write itself to database through writer
        /// </summary>
        /// <param name="writer">IWriter to write to</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written, so a deleted object still identifies itself; every other
            // column is written only when the object is not deleted.
            writer.Write("Id", this.Id);

            if (this.IsDeleted == false)
            {
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("Name", this.Name);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

                // A null connection id is written explicitly when no connection is linked, rather
                // than leaving the column out.
                if (this.AssociatedSensorConnection != null)
                {
                    writer.Write("SensorConnectionID", this.AssociatedSensorConnection.Id);
                }
                else
                {
                    writer.Write("SensorConnectionID", (int?)null);
                }

                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)this.SortOrder);
                writer.Write("SensorSortOrder", (int?)this.SensorSortOrder);
                writer.Write("WhereUsedId", this.GetWhereUsedId());

                // Writing Template Utilization for repository
                this.SetTemplateIDBasedOnParent();
                // SetTemplateIDBasedOnParent runs first, so the template ids written reflect the
                // current parent.
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            }
        }

        /// <summary>
        /// To set sensorAssociatedTo Uncompile Sensor Association delegate methods
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<SensorSensorConnectionAssociation, SensorConnection> callbackMethods)
        {
            // Hands out getter, setter, unassign and loader. The unassign delegate is chosen now,
            // so it belongs to the connection linked at this moment, and a null link gets the null
            // delegate.
            callbackMethods.SetCallbackMethods(
                this.GetAssociatedSensorConnection,
                this.SetAssociatedSensorConnection,
                this.LazyLoadedAssociatedSensorConnection == null ? callbackMethods.NullUnassignDelegate : this.LazyLoadedAssociatedSensorConnection.UnassignSensorSensorConnectionAssociation,
                this.LoadAssociatedSensorSensorConnection);
        }

        internal static SensorSensorConnectionAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id column is read first so FetchInternal can decide whether to reuse a cached
            // object.
            return FetchInternal(reader.GetUInt32("SensorSensorCnnAssnID").Value, reader);
        }

        #region Internal Static Methods

        private static SensorSensorConnectionAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion yield null, so callers such as the list's Fetch can receive
            // null.
            if (DeleteManager.IsContained(ObjectType.SensorSensorConnectionAssociation, id))
            {
                return null;
            }

            // A cached instance is returned without reading the row, so in-memory state wins over
            // the database.
            SensorSensorConnectionAssociation result = (SensorSensorConnectionAssociation)Cache.GetCache().Get(
                ObjectType.SensorSensorConnectionAssociation, id);
            if (result == null)
            {
                result = new SensorSensorConnectionAssociation();
                // Without a reader, the object runs its own query by id.
                if (reader == null)
                {
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(result);
        }

        #endregion

        /// <summary>
        /// Load all objects from the database with given query
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected before any rows are read.
                throw new BelridorInvalidArgumentException(I18NStringKey.STRING_E252, new object[] { "reader" });
            }

            // Rows of the first result set are loaded, then rows of every following result set;
            // each object lands in the cache and nothing is returned.
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        /// <summary>
        /// Update SensorSortOrder
        /// </summary>
        internal void UpdateSensorSortOrder()
        {
            // if the associationLink sortorder is not assigned then only we update it
            if (this.SensorSortOrder == 0)
            {
                // Zero means no order yet, so an order is taken once from the device owning the
                // connection; a parent that is not a DomainDeviceBase leaves it at zero.
                DomainDeviceBase device = this.AssociatedSensorConnection.BelridorParent as DomainDeviceBase;
                if (device != null)
                {
                    this.SensorSortOrder = device.NextSensorSortOrderForSensorConnections;
                }
            }
        }

        /// <summary>
        /// Overwritten on every read of the property below.
        /// </summary>
        private bool isSensorOfSameDeviceAsSensorConnection;

        public bool IsSensorOfSameDeviceAsSensorConnection
        {
            get
            {
                // True when the connection's parent device is the same object as the parent of the
                // sensor or group that owns this association.
                if (this.AssociatedSensorConnection != null && AssociatedSensorConnection.BelridorParent.Equals(this.BelridorParent.BelridorParent))
                {
                    isSensorOfSameDeviceAsSensorConnection = true;
                }
                else if (this.AssociatedSensorConnection == null && this.OldSensorConnection != null && OldSensorConnection.BelridorParent.Equals(this.BelridorParent.BelridorParent))
                {
                    // After an unassignment the previous connection is compared instead, so the
                    // answer still holds while the removal's side effects run.
                    isSensorOfSameDeviceAsSensorConnection = true;
                }
                else
                {
                    isSensorOfSameDeviceAsSensorConnection = false;
                }

                return isSensorOfSameDeviceAsSensorConnection;
            }
        }

        /// <summary>
        /// Set only in SetAssignedSensorConnection to the link in place before the latest change;
        /// it stays null until then, including right after loading.
        /// </summary>
        public SensorConnection OldSensorConnection { get; private set; }
    }
}
