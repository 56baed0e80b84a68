/*
 * Represents one sensor input on a device, which holds at most one assigned sensor, and keeps it
 * in a shared object cache. Loading goes through FetchInternal, which checks the delete manager
 * and then the cache before it builds a new instance from a reader row or from its own query.
 * InitializeFromDatabase stores the parent and the sensor as lazy references. Assignment changes
 * come in through the delegates handed out by SetAssociationCallback and reach
 * SetAssociatedSensor, which refreshes drawings, power data and emergency data for both the
 * outgoing and the incoming sensor. The validation rules are registered once, in the static
 * constructor, against the reconnect command, and ReconnectInternal swaps the sensors of two
 * inputs.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Serves both as an association object and as a connection. A sensor can therefore be attached
    /// through the association callbacks or through Connect/Disconnect, and both routes end in the
    /// sensor's own assign or unassign methods.
    /// </summary>
    public class DeviceSensorAssociation : AssignableObjectBase, IAssociationObject<DeviceSensorAssociation, Sensor>, IComponent, IConnection
    {
        /// <summary>
        /// Gets the communications master.
        /// </summary>
        /// <value>The communications master.</value>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            // The parent is set by the constructor or, during loading, by SetParent. This is a
            // hard cast, so a parent that is not a DomainDeviceBase throws InvalidCastException.
            get { return (DomainDeviceBase)this.BelridorParent; }
        }

        /// <summary>
        /// This method calculates the component number for a device 
        /// </summary>
        /// <returns>Associated Sensor Component Number</returns>
        public ushort CalculateComponentNumber()
        {
            // The number comes only from the info object, so associations built from the same info
            // object report the same value.
            return (ushort)this.DeviceSensorAssociationInfo.ComponentNumber;
        }

        /// <summary>
        /// This method calculates the component number of a sensor wrt its link
        /// </summary>
        /// <returns>Associated Sensor Component Number in its link</returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // A deleted association reports 0. Otherwise the result equals
            // CalculateComponentNumber.
            if (IsDeleted)
            {
                return 0;
            }

            return this.CalculateComponentNumber();
        }

        /// <summary>
        /// Lazy reference to the assigned sensor. It is either built from a stored SensorID with
        /// Sensor.Fetch during loading, or wrapped around an in-memory sensor by the setter below.
        /// Null means no sensor has been loaded or set.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Sensor> associatedSensor;

        /// <summary>
        /// Gets or sets the lazy loaded assigned sensor.
        /// </summary>
        /// <value>The lazy loaded assigned sensor.</value>
        public Sensor LazyLoadedAssociatedSensor
        {
            // With no wrapper yet, the getter returns null without creating one.
            get { return this.associatedSensor == null ? null : this.associatedSensor.Value; }
            set
            {
                // The wrapper is created on the first assignment and reused after that, so later
                // sets replace the wrapped value, not the wrapper.
                if (this.associatedSensor == null)
                {
                    this.associatedSensor = new ReferenceLazyLoad<uint, ObjectType, Sensor>(value);
                }
                else
                {
                    this.associatedSensor.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets the associated sensor.
        /// </summary>
        /// <value>The associated sensor.</value>
        public Sensor AssociatedSensor
        {
            // Read-only alias. Writes go through SetAssociatedSensor, by way of the association
            // callbacks, or through LoadAssociatedSensor.
            get
            {
                return this.GetAssociatedSensor();
            }
        }

        private DeviceSensorAssociationInfo deviceSensorAssociationInfo;
        /// <summary>
        /// Gets the device sensor association info.
        /// </summary>
        /// <value>
        /// The device sensor association info.
        /// </value>
        public DeviceSensorAssociationInfo DeviceSensorAssociationInfo
        {
            get { return this.deviceSensorAssociationInfo; }
        }

        /// <summary>
        /// Position of this input among the sensor inputs of its parent device. 0 means unset, and
        /// UpdateSensorSortOrder fills it from the device's NextSensorSortOrder.
        /// </summary>
        private int sensorSortOrder;
        public int SensorSortOrder
        {
            get { return this.sensorSortOrder; }
            internal set
            {
                // Only a real change raises the notification and marks the object dirty, so
                // setting the same value again creates no pending save.
                if (this.sensorSortOrder != value)
                {
                    this.sensorSortOrder = value;
                    this.RaisePropertyChangeAndMarkDirty("SensorSortOrder");
                }
            }
        }

        /// <summary>
        /// Runs once per type and registers each validation rule for the pairing of this type with
        /// ReconnectDeviceSensorAssociationCommand, along with the message key shown when that rule
        /// fails. The argument order differs between rules and follows each rule's own Create
        /// signature.
        /// </summary>
        static DeviceSensorAssociation()
        {
            // For I Go For cannot to associate multiple TELNERIA-ELI sensors
            LUTELICompatibleDeviceRule.Create(typeof(DeviceSensorAssociation), typeof(ReconnectDeviceSensorAssociationCommand), I18NStringKey.ENGERR_INVALISSENSORTYPEASSOCIATION);

            // Cannot assign more than 3 Sensors near one Infrared Wallstation or more than 5 Occupancy/Vacancy sensors to a phototap
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(DeviceSensorAssociation), typeof(ReconnectDeviceSensorAssociationCommand), I18NStringKey.ENGERR_INVALID_SENSOR_TYPE_TO_LINKDEVICE);

            // Cannot assign more than 3 IR wall remotes to Pico wall control (section 3.2.2 from IOM 048663)
            MaxPicoIRWallControlsOnLink.Create(typeof(DeviceSensorAssociation), typeof(ReconnectDeviceSensorAssociationCommand), I18NStringKey.ENGERR_ONLY_3_PICO_IR_WALLCONTROLS_TO_LINK);

            //Rule to verify Some devices cannot have any sensor/s assigned depending on its room link
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectDeviceSensorAssociationCommand), typeof(DeviceSensorAssociation), I18NStringKey.ENGERR_ONE_SENSOR_CAN_BE_ASSIGNED);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(DeviceSensorAssociation), typeof(ReconnectDeviceSensorAssociationCommand), I18NStringKey.ENGERR_INVALID_SENSOR_TYPE_TO_NON_ECO_DEVICE);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectDeviceSensorAssociationCommand), typeof(DeviceSensorAssociation), I18NStringKey.ENGERR_MUST_CONNECT_SENSOR_TO_THE_OUTLET_DEVICE);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectDeviceSensorAssociationCommand), typeof(DeviceSensorAssociation), I18NStringKey.ENGERR_INVALID_SENSOR_TYPE_TO_LINKDEVICE);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(DeviceSensorAssociation), typeof(ReconnectDeviceSensorAssociationCommand), I18NStringKey.ENGERR_BLIND_OUTPUT_AND_INPUT_SENSOR_FC_SHOULD_BE_IN_SAME_AREA);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectDeviceSensorAssociationCommand), typeof(DeviceSensorAssociation), I18NStringKey.ENGERR_INVALID_SENSOR_TYPE_TO_LINKDEVICE);
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(ReconnectDeviceSensorAssociationCommand), typeof(DeviceSensorAssociation), I18NStringKey.ENGERR_LUTELI_MAX_SENSORS_ASSIGNED);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSensorAssociation"/> class.
        /// </summary>
        private DeviceSensorAssociation()
        {
            // Used only by FetchInternal before the fields are filled from a reader row, so it
            // sets nothing but the object type.
            this.ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceSensorAssociation;
        }

        private DeviceSensorAssociation(string name, DomainDeviceBase belridorParent, DeviceSensorAssociationInfo deviceSensorAssocitationInfo)
            : base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceSensorAssociation, name, belridorParent)
        {
            this.deviceSensorAssociationInfo = deviceSensorAssocitationInfo;
        }

        /// <summary>
        /// The caller adds the result to its parent's list, as DeviceSensorAssociationList.AddNew
        /// does.
        /// </summary>
        internal static DeviceSensorAssociation Create(string name, DomainDeviceBase belridorParent, DeviceSensorAssociationInfo info)
        {
            var obj = new DeviceSensorAssociation(name, belridorParent, info);

            return obj;
        }

        /// <summary>
        /// Consumes every row of every result set, so one batch query can return associations
        /// spread over several result sets. Each row either yields a new cached instance or matches
        /// one already cached.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ENGERRGEN_PARM_NOT_NULL, "reader");
            }

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            // NextResult moves to the following result set, and rows already read are not
            // revisited.
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        /// <summary>
        /// Creates the new if not in cache else return cached version.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        internal static DeviceSensorAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The ID is read first so that FetchInternal can check the delete manager and the
            // cache before using the rest of the row. On a cache hit the other columns are never
            // read.
            return FetchInternal(GetDeviceSensorAssociationIdFromReader(reader), reader);
        }

        public static uint GetDeviceSensorAssociationIdFromReader(IBelridorDataReader reader)
        {
            // get the ID
            return reader.GetUInt32("DeviceSensorAssociationID").Value;
        }

        /// <summary>
        /// Fetches the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public static DeviceSensorAssociation Fetch(uint id)
        {
            // A null reader makes FetchInternal run DBFetch when the object is not in the cache.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Swaps the sensor and then refreshes everything that depends on it: area item types,
        /// reference notes on the drawings of the new sensor, the old sensor and the owning device,
        /// enclosure power supply, graphical power data and emergency switch-leg data. It then
        /// notifies the link and the connection views.
        /// </summary>
        private void SetAssociatedSensor(Sensor newSensor)
        {
            // The types come from the current sensor when there is one, otherwise from the
            // incoming one. For example, clearing an override sensor (newSensor null) takes the
            // flags of the outgoing sensor, so the next check sees HyperionOverride.
            SensorTypes sensorTypes;
            if (this.LazyLoadedAssociatedSensor != null)
            {
                sensorTypes = this.LazyLoadedAssociatedSensor.SensorInfo.SensorTypes;
            }
            else
            {
                sensorTypes = newSensor.SensorInfo.SensorTypes;
            }

            // Runs before the reference changes, so the outgoing sensor is still available for
            // walking its shade groups.
            if (newSensor == null
                && (sensorTypes & SensorTypes.HyperionOverride) == SensorTypes.HyperionOverride)
            {
                UpdateHyperionOverrideInArea(this.LazyLoadedAssociatedSensor, false);
            }
            // Everything in this block runs only when the sensor actually changes. The link
            // notification and the connectables update after it run in every case.
            if (this.LazyLoadedAssociatedSensor != newSensor)
            {
                // The outgoing sensor is kept so that its drawing and power data can be refreshed
                // after the swap.
                Sensor oldSensor = this.LazyLoadedAssociatedSensor;
                this.LazyLoadedAssociatedSensor = newSensor;

                if (this.LazyLoadedAssociatedSensor != null
                    && (sensorTypes & SensorTypes.HyperionOverride) == SensorTypes.HyperionOverride)
                {
                    UpdateHyperionOverrideInArea(this.LazyLoadedAssociatedSensor, true);
                }

                this.RaisePropertyChangeAndMarkDirty("AssociatedSensor");

                // The incoming sensor's drawing host updates its reference note, and a sensor
                // whose parent is an enclosure device makes that enclosure recalculate its power
                // supply.
                if (newSensor != null)
                {
                    GraphicalDomainObjectBase graphicalHost = newSensor.GetAssignedGraphicalObject();

                    if (graphicalHost != null)
                    {
                        graphicalHost.AddOrRemoveReferenceNote();
                    }
                    if (newSensor.BelridorParent is EnclosureDevice)
                    {
                        ((EnclosureDevice)newSensor.BelridorParent).RecalculatePowerSupplyForLUTELISensor();
                    }
                }


                // An old sensor that is already deleted is skipped, so its drawing and enclosure
                // are left alone.
                if (oldSensor != null && !oldSensor.IsDeleted)
                {
                    GraphicalDomainObjectBase graphicalHost = oldSensor.GetAssignedGraphicalObject();

                    if (graphicalHost != null)
                    {
                        graphicalHost.AddOrRemoveReferenceNote();
                    }
                    if (oldSensor.BelridorParent is EnclosureDevice)
                    {
                        ((EnclosureDevice)oldSensor.BelridorParent).RecalculatePowerSupplyForLUTELISensor();
                    }
                }

                // The owning connection's drawing updates its reference note unless this
                // association is deleted.
                if (!IsDeleted)
                {
                    GraphicalDomainObjectBase graphicalHost = this.ConnectionOwner.GetAssignedGraphicalObject();

                    if (graphicalHost != null)
                    {
                        graphicalHost.AddOrRemoveReferenceNote();
                    }
                }
                // Only one sensor's power information is refreshed: the new sensor's when it has a
                // drawing, otherwise the old sensor's.
                if (newSensor != null && newSensor.GetAssignedGraphicalObject() != null)
                {
                    newSensor.GetAssignedGraphicalObject().UpdateGraphicalPowerInformationInternal(false);
                }
                else if (oldSensor != null && oldSensor.GetAssignedGraphicalObject() != null)
                {
                    oldSensor.GetAssignedGraphicalObject().UpdateGraphicalPowerInformationInternal(false);
                }

                // Because && binds tighter than ||, this reads as (an emergency sensor removed
                // while this association is not deleted) or (an emergency sensor added). Either
                // case recomputes ELCD data on the device's switch legs and refreshes the
                // enclosure and emitter graphics.
                if (newSensor == null && oldSensor != null &&
                    oldSensor.SensorInfo.SensorTypes.IsEmergency() && !IsDeleted ||
                    newSensor != null && newSensor.SensorInfo.SensorTypes.IsEmergency())
                {
                    // switch legs ELC status/order/device names must be recalculated
                    this.CommunicationsMasterDevice.GetAssignedSwitchLegs().ForEach((SwitchLeg swl) => swl.UpdateELCDInfo(false));
                    ((CommunicationsMasterDevice.BelridorParent as Enclosure))?.RefreshGraphicalData();
                    this.CommunicationsMasterDevice.UpdateGraphicalDataForAssignedEmitters();
                }
            }

            // Runs whether or not the sensor changed, and passes the link the sensor types chosen
            // above.
            Link link = this.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
            if (link != null)
            {
                link.RaisePropertyChangeForSensorType(sensorTypes);
            }

            // Raises Connectables so that connection views rebuild their lists.
            this.UpdateConnectedConnectables();
        }
        /// <summary>
        /// Updates the hyperion override in area.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="isAdded">if set to <c>true</c> [is added].</param>
        private void UpdateHyperionOverrideInArea(Sensor sensor, bool isAdded)
        {
            // Acts only when the sensor belongs to at least one shade group and the device has a
            // controlling processor. Each such shade group that has sensor associations of its own
            // passes isAdded to its area's ValidateAreaItemType for the HyperionOverride item
            // type.
            if (sensor.ObservableAssignedShadeGroupSensorAssociations.Count > 0 && this.CommunicationsMasterDevice.ControllingProcessor != null)
            {
                var shadeGroups = sensor.ObservableAssignedShadeGroupSensorAssociations.Select(sgsa => sgsa.BelridorParent);
                foreach (ShadeGroup shadeGroup in shadeGroups)
                {
                    if (shadeGroup.ObservableChildShadeGroupSensorAssociations.Count > 0)
                    {
                        (shadeGroup.BelridorParent as Area).ValidateAreaItemType(isAdded, new[] { AreaItemType.HyperionOverride });
                    }
                }
            }
        }
        private Sensor GetAssociatedSensor()
        {
            return this.LazyLoadedAssociatedSensor;
        }

		/// <summary>
		/// Loads the assigned sensor.
		/// </summary>
		/// <param name="sensor">The sensor.</param>
        private void LoadAssociatedSensor(Sensor sensor)
		{
			// Sets the reference without any of the notifications, drawing updates or power
			// updates that SetAssociatedSensor performs.
			this.LazyLoadedAssociatedSensor = sensor;
		}

        /// <summary>
        /// Fills the fields from the current reader row with events suppressed, so loading neither
        /// notifies listeners nor marks the object dirty.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // do not register on loaded objects
            this.SuppressEvent = true;

            // get the ID
            this.id = GetDeviceSensorAssociationIdFromReader(reader);
            // get unique parent id
            uint wUId = reader.GetNotNullUInt32("WhereUsedId");
            // The template columns are copied straight into the base fields and may be null.
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // now that we've initialized the id set in the dictionary of Objects (the cache)
            this.SetWhereUsed(wUId);
            this.name = reader.GetString("Name");

            // get the unique parent id
            ObjectType parentType = (ObjectType)reader.GetUInt16("ParentType").Value;
            uint? parentID = reader.GetUInt32("ParentDeviceId");
            // The parent is stored as a lazy reference whose fetch function depends on ParentType;
            // see SetParent.
            this.SetParent(parentType, parentID);

            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.sensorSortOrder = reader.GetInt32("SensorSortOrder").Value;

            // The info object is fetched right away, unlike the parent and the sensor.
            this.deviceSensorAssociationInfo = DeviceSensorAssociationInfo.Fetch((uint)reader.GetNotNullInt32("DeviceSensorAssociationInfoID"));
            this.MarkOld();

            // cache the object
            Cache.GetCache().Add(this);

            // Sensor
            uint? sensorID = reader.GetUInt32("SensorID");
            // A null SensorID leaves associatedSensor null, so AssociatedSensor reads null and
            // AllowMoreConnectable is true.
            if (sensorID != null)
            {
                this.associatedSensor = new ReferenceLazyLoad<uint, ObjectType, Sensor>(sensorID, Sensor.Fetch);
            }

            // Marked old again after the sensor reference is attached. Events are switched back on
            // only as the last step.
            this.MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Returns null for an ID held by the delete manager and the cached instance when there is
        /// one. Otherwise it builds a new instance from the given row or, when the reader is null,
        /// from a query. Every non-null result goes through ValidateAndReturn.
        /// </summary>
        private static DeviceSensorAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            DeviceSensorAssociation deviceSensorAssociation = null;

            if (DeleteManager.IsContained(ObjectType.DeviceSensorAssociation, id))
            {
                return deviceSensorAssociation;
            }

            deviceSensorAssociation = (DeviceSensorAssociation)Cache.GetCache().Get(ObjectType.DeviceSensorAssociation, id);

            if (deviceSensorAssociation == null)
            {
                deviceSensorAssociation = new DeviceSensorAssociation();
                if (reader == null)
                {
                    deviceSensorAssociation.DBFetch(id);
                }
                else
                {
                    deviceSensorAssociation.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(deviceSensorAssociation);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceSensorAssociation"))
            {
                provider.Add("@InpDeviceSensorAssociationID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row of the query result is used.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted association writes only its Id.
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Note: this line is new from 1.129 to 1.130
                // since in 1.129 SWRD makes use of it to pull the sensor details off during compilation
                this.SetTemplateIDBasedOnParent();
                // SetTemplateIDBasedOnParent runs first, so the template values written here match
                // the current parent.
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // The design revision is always written as 1.
                ushort designRev = (ushort)1;
                writer.Write("DesignRevision", designRev);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("ComponentNumber", this.CalculateComponentNumber());
                writer.Write("ComponentNumberInCommunicationsMaster", this.CalculateComponentNumberInCommunicationsMaster());

                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                writer.Write("Name", this.Name);
                writer.Write("DeviceSensorAssociationInfoID", this.DeviceSensorAssociationInfo.Id);

                // An empty input writes a null SensorID, which InitializeFromDatabase reads back
                // as no sensor reference.
                if (this.AssociatedSensor != null)
                {
                    writer.Write("SensorID", this.AssociatedSensor.Id);
                }
                else
                {
                    writer.Write("SensorID", (int?)null);
                }

                writer.Write("SensorSortOrder", this.SensorSortOrder);
            }
        }

        /// <summary>
        /// There are no children to delete; the sensor reference is cleared in DeleteInternal
        /// instead.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        ///<summary>
        /// only needs to be called when added to a new device
        /// typically should not be called from processor, device, sensor, deviceSensorAssoc
        /// called from the RelocateCommand.Execute().  If the desired sort order is already set to something
        /// not default or will be set to something other than default it is reset to default at that time anyway
        /// triggered when sensor I/O is instantiated not added to value of SortOrder (referenced from other ret calls) restarts at 1 for each program
        ///</summary>
        /// <param name="resetSensorSortOrder">if set to <c>true</c> [reset sensor sort order].</param>
        internal void UpdateSensorSortOrder(bool resetSensorSortOrder)
        {
            // update the SensorSortOrder
            // only updated to highest number if not instantiated and not being reset
            if (resetSensorSortOrder)
            {
                // A reset sets the order to 0. Otherwise only an unset order is filled, so an
                // existing order is never overwritten. For example, an input at 0 on a device
                // whose NextSensorSortOrder is 4 gets 4, and a second call leaves it at 4.
                SensorSortOrder = 0;
            }
            else if (SensorSortOrder == 0)
            {
                DomainDeviceBase device = this.BelridorParent as DomainDeviceBase;
                SensorSortOrder = device.NextSensorSortOrder;
            }
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Devices of the QSM class and of the OPT_1_Pro and QS_Wireless families add nothing
            // to the processor map.
            if (!((DomainDeviceBase)this.BelridorParent).DeviceClassType.IsDeviceClassForQSM() && ((DomainDeviceBase)this.BelridorParent).DeviceFamilyType != DeviceFamily.OPT_1_Pro && ((DomainDeviceBase)this.BelridorParent).DeviceFamilyType != DeviceFamily.QS_Wireless)
            {
                IList<uint> processorsToTransferTo = ((DomainDeviceBase)this.BelridorParent).ProcessorsToTransferToIds;
                uint? masterProcessorID = ((DomainDeviceBase)this.BelridorParent).MasterProcessorId;
                // Maps the association to the parent's processors when the parent has at least one
                // target processor and a master processor, and when either it is not a residential
                // HVAC controller or a sensor is assigned. Failing that, only the Id is
                // registered.
                if (processorsToTransferTo.Count > 0 && masterProcessorID != null
                    && (!((DomainDeviceBase)this.BelridorParent).ModelInfo.IsResidentialHVACController() || this.AssociatedSensor != null))
                {
                    ObjectToProcessorMap.Add(this, processorsToTransferTo, masterProcessorID);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }

        void IAssociationObject<DeviceSensorAssociation, Sensor>.SetAssociationCallback(AssociationCallbackMethods<DeviceSensorAssociation, Sensor> callbackMethods)
        {
            // The unassign delegate is bound to the sensor assigned at the moment of this call, or
            // to the framework's null delegate when none is assigned.
            callbackMethods.SetCallbackMethods(this.GetAssociatedSensor,
                                               this.SetAssociatedSensor,
                                               this.AssociatedSensor != null ? this.AssociatedSensor.UnassignDeviceSensorAssociation : callbackMethods.NullUnassignDelegate,
                                               this.LoadAssociatedSensor);
        }

        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            DeviceSensorAssociation targetDeviceSensorAssociation = target as DeviceSensorAssociation;

            // Two associations count as clones when their sensors, their parent devices and their
            // sensor sort orders all match.
            if (
                (this.AssociatedSensor == null || targetDeviceSensorAssociation.AssociatedSensor == null
                    ? this.AssociatedSensor != targetDeviceSensorAssociation.AssociatedSensor
                    : !this.AssociatedSensor.IsCloneOf(targetDeviceSensorAssociation.AssociatedSensor))
                || !this.CommunicationsMasterDevice.IsCloneOf(targetDeviceSensorAssociation.CommunicationsMasterDevice)
                || this.SensorSortOrder != targetDeviceSensorAssociation.SensorSortOrder
                )
            {
                return false;
            }
            return true;
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Chooses the fetch function for the lazy parent reference. Device and
            // ControlStationDevice both resolve through ControlStationDevice.Fetch, and any other
            // type leaves the parent unset.
            switch (parentObjectType)
            {
                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.Fetch));
                    break;

                case ObjectType.Device:
                case ObjectType.ControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;

                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;

                case ObjectType.ThirdPartyDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
                    break;
            }
        }

        #region IConnection Members

        public override ControlType ControlType
        {
            get { return ControlType.DeviceSensorAssociation; }
        }

        /// <summary>
        /// Hands the work to the sensor, so assignment follows the sensor's own assign logic.
        /// </summary>
        public void Connect(IConnectionParameters connectionParameters)
        {
            ((Sensor)connectionParameters.Connectable).AssignDeviceSensorAssociation(this);
        }

        public void Disconnect(IConnectable item)
        {
            ((Sensor)item).UnassignDeviceSensorAssociation(this);
        }

        public IConnectionOwner ConnectionOwner
        {
            get
            {
                // For a stairwell fixture device, the owner is the first fixture assignment of the
                // switch leg held by the device's first switch-leg controller. Any other parent is
                // returned as IConnectionOwner, or null if it does not implement that interface.
                var connectionOwner = (DomainDeviceBase)this.BelridorParent;

                if (connectionOwner.IsStairwellFixtureDevice)
                {
                    return connectionOwner.ObservableSwitchLegControllers[0].AssignedSwitchLeg.GetFixtureAssignments()[0];
                }

                return this.BelridorParent as IConnectionOwner;
            }
        }

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            // The types are derived from the info object's sensor types, not from the assigned
            // sensor.
            get { return this.DeviceSensorAssociationInfo.SensorTypes.GetInputConnectionType().OfType<ConnectionType>(); }
        }

        public void UpdateConnectedConnectables()
        {
            OnPropertyChanged("Connectables");
        }

        public bool AllowMoreConnectable
        {
            get
            {
                // One sensor per input: another connectable is allowed only while the input is
                // empty.
                return this.AssociatedSensor == null;
            }
        }

        public int Order
        {
            get
            {
                // Returns the general SortOrder, not SensorSortOrder.
                return this.SortOrder;
            }
        }

        #endregion

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            return ((DomainDeviceBase) this.BelridorParent).GetLinksAssignedTo();
        }

        /// <summary>
        /// Reconnect
        /// </summary>
        /// <param name="targetConnection">Connection to switch, null when this call is setup as a validation</param>
        /// <returns>ReConnectResult</returns>
        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            // Only a DeviceSensorAssociation target runs the reconnect command, the command type
            // the static-constructor rules are registered against. Any other target returns a
            // result with both connections null.
            if (targetConnection is DeviceSensorAssociation)
            {
                ReconnectDeviceSensorAssociationCommand command = new ReconnectDeviceSensorAssociationCommand(this, (DeviceSensorAssociation)targetConnection);
                command.Execute();
                return command.ReConnectResult;
            }
            else
            {
                return new ReConnectResult { SourceConnection = null, TargetConnection = null };
            }
        }

        /// <summary>
        /// Switch one set of connections on a button with a second one in illumination
        /// </summary>
        /// <param name="targetDeviceSensorAssociation">Connection to switch</param>
        /// <returns>ReConnectResult</returns>
        internal ReConnectResult ReconnectInternal(DeviceSensorAssociation targetDeviceSensorAssociation)
        {
            // Both inputs are emptied first and each sensor is then assigned to the other input,
            // with auto-save disabled for the duration. For example, A with S1 and B with S2 ends
            // as A with S2 and B with S1. If B was empty, A ends empty and B holds S1.
            ReConnectResult reConnectResult;

            DeviceSensorAssociation connection;
            connection = this;

            Sensor connectablable = connection.AssociatedSensor;
            Sensor absentConnectionable = targetDeviceSensorAssociation.AssociatedSensor;

            using (AutoSaveManager.Instance.DisableBlock())
            {
                connectablable.UnassignDeviceSensorAssociation(connection);

                if (absentConnectionable != null)
                {
                    absentConnectionable.UnassignDeviceSensorAssociation(targetDeviceSensorAssociation);
                }

                connectablable.AssignDeviceSensorAssociation(targetDeviceSensorAssociation);

                if (absentConnectionable != null)
                {
                    absentConnectionable.AssignDeviceSensorAssociation(connection);
                }
            }

            reConnectResult.SourceConnection = connection;
            reConnectResult.TargetConnection = targetDeviceSensorAssociation;
            return reConnectResult;
        }

        protected override void DeleteInternal()
        {
            // Base deletion runs first. A sensor still assigned is then cleared through
            // SetAssociatedSensor, so drawings, power data and emergency data update for the
            // removed sensor.
            base.DeleteInternal();
            if (this.LazyLoadedAssociatedSensor != null)
            {
                this.SetAssociatedSensor(null);
            }
        }
    }
}
