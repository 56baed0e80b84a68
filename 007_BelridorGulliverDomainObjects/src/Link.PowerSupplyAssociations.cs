/*
 * Keeps a link's power-supply associations and its ordered list of devices up to date as devices
 * and link nodes come and go. The associations are loaded lazily through a stored procedure the
 * first time Members is read. Add and remove notifications either append to or drop from
 * devicesOnLink directly, or renumber device orders and recalculate power assignment groups. When
 * a link node is assigned, T-link nodes are built in the power-supply tree, and area item types
 * are re-validated according to the link type. Power-supply association changes add T-link nodes
 * and raise the link's power totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This object represents a Belridor device link.  A Belridor device link provides a physical connection between multiple Belridor devices.  
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// Name handed to every AssociationList that FetchGroupMembers creates for this link.
        /// </summary>
        private const string LinkPropertyPowerSupplyLinkAssociations = "PowerSupplyLinkAssociations";

        /// <summary>
        /// The first read calls FetchGroupMembers. After that, the cached list is returned for as
        /// long as members stays non-null.
        /// </summary>
        internal override AssociationList<PowerSupplyLinkAssociation, Link> Members
        {
            get
            {
                if (this.members == null)
                {
                    this.FetchGroupMembers();
                }
                return this.members;
            }
        }

        /// <summary>
        /// Delegates to the shared association resolver and returns whatever issue details it
        /// reports.
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        //for link, reconnection is not supported.
        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            // Every call throws, so no caller can reconnect a link through IConnection.
            throw new NotImplementedException("Reconnection is not supported for this type");
        }
        /// <summary>
        /// Reads the value of PK_LinkAssignedTo and populates the group members with the Associated objects.
        /// </summary>
        protected override void FetchGroupMembers()
        {
            // The list is created before the IsNew check, so an unsaved link ends up with an
            // empty, non-null list and Members will not fetch again.
            this.members = new AssociationList<PowerSupplyLinkAssociation, Link>(this, Link.LinkPropertyPowerSupplyLinkAssociations);

            // An unsaved link has no stored id to query, so the database read is skipped.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PwrSplyLinkAssnForLink"))
                {
                    provider.Add("@InpLinkAssignedToID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Each row carries only an association id, so one Fetch call is made per
                        // row to load the full association.
                        PowerSupplyLinkAssociation associatedObject = PowerSupplyLinkAssociation.Fetch(reader.GetNotNullUInt32("PowerSupplyLinkAssociationID"));
                        this.LoadItemInternal(associatedObject);
                    }
                }
            }
        }        

        /// <summary>
        /// Does nothing unless floor plans are supported. On T-tap links, or for the listed product
        /// types, a device that is not yet on the list is appended and the method returns without
        /// reordering. A device that is already listed falls through to the reordering path, and so
        /// does every device on any other link.
        /// </summary>
        internal void OnAddingNewDeviceOnLink(DomainDeviceBase effectedDevice)
        {
            if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
            {
                if (this.RequiresTTapLink || GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (!this.devicesOnLink.Contains(effectedDevice))
                    {
                        this.devicesOnLink.Add(effectedDevice);
                        return;
                    }
                }
                ReOrderDevicesOnAddingNewDeviceOnLink(effectedDevice);
            }
        }

        /// <summary>
        /// Mirrors the add handler. On T-tap links or the listed product types, a listed device is
        /// removed and the method returns early. An unlisted device goes on to the reorder call,
        /// which does nothing for a device that is not in the list, and then to the enclosure
        /// refresh.
        /// </summary>
        internal void OnRemovingDeviceFromLink(DomainDeviceBase effectedDevice)
        {
            if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
            {
                if (this.RequiresTTapLink || GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (this.devicesOnLink.Contains(effectedDevice))
                    {
                        this.devicesOnLink.Remove(effectedDevice);
                        return;
                    }
                }
                this.ReOrderDevicesOnRemovingDeviceFromLink(effectedDevice);
                RaiseDeviceChangePropertyOnProcessor();
            }
        }

        //called when above two methods are called to update the UI for LED when a device which draws power is added or removed from link.
        private void RaiseDeviceChangePropertyOnProcessor()
        {
            // The owner must be an EnclosureDevice whose parent is an Enclosure. Otherwise the
            // null-conditional access and the cast leave this null and nothing is refreshed.
            Enclosure parentEnclosure = (this.ConnectionOwner as EnclosureDevice)?.BelridorParent as Enclosure;
            if(parentEnclosure!=null)
                parentEnclosure.RefreshGraphicalDataIfRequired("HasAWNEmergencyFixture");
        }
        /// <summary>
        /// Only an ItemAdded change on a T-tap link, with link events not suppressed, creates
        /// T-link nodes. The sensor-count notifications, the power refresh and the standalone
        /// handling run for every change, removals included.
        /// </summary>
        internal void OnAssignedLinkNodesListChanged(LinkNode linkNode, BelridorListChangedType changeType)
        {
            DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;
            if (device != null && changeType == BelridorListChangedType.ItemAdded && this.RequiresTTapLink && !Link.SuppressLinkEvents)
            {
                // When IsFirstLinkOfQP2 is true, processor devices get no T-link node. Every other
                // device continues.
                if (!this.IsFirstLinkOfQP2 || !device.IsProcessor)
                {
                    // The index is computed up front. Only the branch that adds a node directly
                    // uses it, and the DIN rail path replaces it.
                    int index = TLink.GetIndexOfTLinkNodeAfterAssigningPower(device);

                    //Now if the device is not assigned to a power supply tlink directly,
                    if (!device.IsDeviceDrawingPowerFromPowerSupplyingTLink)
                    {
                        //1. Add a new TLinkNode on the Power supply for each device directly assigned to link when a power supply is selected
                        TLink tLink = this.TLink;
                        // A shade enclosure device that already has a power supply output gets its
                        // node on the T-link holding that power supply's node, not on this link's
                        // own T-link.
                        if (device.IsShadeEnclosureDevice() && device.PowerSupplyOutputAssignedTo != null)
                            tLink = TLinkNode.GetTLinkNodeOfDevice(device.PowerSupplyOutputAssignedTo.BelridorParent).BelridorParent as TLink;

                        // Add Din Rail ESN in it's enclosure
                        var enclosure = device.BelridorParent as Enclosure;
                        // ESN modules in DIN rail panels are nested under an ESN node instead of
                        // sitting directly on the T-link.
                        if (enclosure != null
                            && (enclosure.IsQSDinRailPanel || enclosure.IsLVDinRailPanel) // If Din Rail Panel
                            && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel()) // And ESN
                        {
                            //Add Din Rail ESN to panel tlink if not present.
                            TLinkNode dinRailESNNode = device.GetDinRailESNNode(this);
                            // An existing ESN node is reused. Otherwise a node with no device is
                            // inserted at the computed index to act as the container.
                            if (dinRailESNNode == null)
                            {
                                dinRailESNNode = tLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Device), index, null);
                            }
                            // The device goes at the end of the ESN node's first child T-link. For
                            // example, with 3 children already present the index becomes 3.
                            tLink = dinRailESNNode.ObservableChildTLinks[0];
                            index = tLink.ObservableChildTLinkNodes.Count;
                        }
                        TLinkNode childTLinkNode = tLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Device), index, device);

                        // A newly added power-supply node takes over the power-drawing nodes in
                        // its own area, unless reordering is being skipped.
                        if (IsPowerSupplyDevice(childTLinkNode.Device) && !this.skipReordering)
                        {
                            tLink.AssignPowerToPowerDrawingTLinkNodesOfSameArea(childTLinkNode);
                        }
                    }
                    else
                    {
                        //2. Create tlinknodes for devices assigned directly to link after a power supply when a power supply is selected.
                        DomainDeviceBase powerSupplyDevice = (DomainDeviceBase)device.PowerSupplyOutputAssignedTo.BelridorParent;
                        // The device already draws from a power-supplying T-link, so the power
                        // supply's own node creates the device's node rather than inserting at the
                        // index.
                        TLinkNode powerSupplytLinkNode = TLinkNode.GetTLinkNodeOfDevice(powerSupplyDevice);
                        powerSupplytLinkNode.CreateTLinkNodeForAlreadyAssignedDevicesOnPowerSupplyTLink(device);
                    }

                    // Only these two device classes change an assigned count. Other classes raise
                    // nothing here.
                    switch (device.DeviceClassType)
                    {
                        case DeviceClass.BELRIDOR_LIGHTING_SWITCH:
                            OnPropertyChanged("NumberOfAssignedNWK");
                            break;
                        case DeviceClass.BELRIDOR_AREA_LIGHTING_LV_CONTROLLER_DEVICE:
                            OnPropertyChanged("NumberOfAssignedDMX");
                            break;
                    }
                }
            }
            // These are raised for every change type, including removals and suppressed events.
            OnPropertyChanged("NumberOfAssignedDaylightSensors");
            OnPropertyChanged("NumberOfAssignedOccVacSensors");
            OnPropertyChanged("NumberOfAssignedWallIRSensors");
            // Refreshes the power-supply data after every change, whatever the outcome of the
            // T-link handling above.
            RefreshPowerSupplyData();

            // Runs last, after any T-link node for the device has been created.
            OnAssignedLinkNodesListChangedForStandaloneQS(linkNode, changeType);
        }

        private void OnAssignedLinkNodesListChangedForStandaloneQS(LinkNode linkNode, BelridorListChangedType changeType)
        {
            // Area re-validation happens only for these product types. For all others, this method
            // does nothing.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // Any change type other than ItemAdded passes false to every validation below.
                bool isAdded = changeType == BelridorListChangedType.ItemAdded;
                DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;
                // Each link type re-checks a different set of area item types for the areas
                // touched by the device.
                switch (this.LinkInfo.LinkType)
                {
                    case LinkType.StandardLink:
                    case LinkType.QuantumConnection:
                    case LinkType.Convert485:
                    case LinkType.QSLite485:

                        // Each area holding one of the device's non-shade zones re-checks the time
                        // clock and occ/vac settings. With no Distinct applied, an area reached
                        // through two zones is validated twice.
                        device.GetAssignedNonShadeZones().Select(zone => (Area)zone.GetAncestorObject(ObjectType.Area)).ToList().ForEach(area =>
                        {
                            area.ValidateAreaItemType(isAdded, AreaItemType.TimeClock, AreaItemType.OccVacAdvancedSettings);
                        });
                        break;
                    case LinkType.DigitalBus:
                        // For a hybrid control station, the areas of this link's own non-shade
                        // zones and of the device's zones both re-check the time clock.
                        if (device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Hybrid)
                        {
                            GetAssignedNonShadeZones().Select(zone => (Area)zone.GetAncestorObject(ObjectType.Area)).ToList().ForEach(area =>
                            {
                                area.ValidateAreaItemType(isAdded, AreaItemType.TimeClock);
                            });
                            device.GetAssignedNonShadeZones().Select(zone => (Area)zone.GetAncestorObject(ObjectType.Area)).ToList().ForEach(area =>
                            {
                                area.ValidateAreaItemType(isAdded, AreaItemType.TimeClock);
                            });
                        }
                        else if (DevicesOnLink.Any(device => device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Hybrid))
                        {
                            device.GetAssignedNonShadeZones().Select(zone => (Area)zone.GetAncestorObject(ObjectType.Area)).ToList().ForEach(area =>
                            {
                                area.ValidateAreaItemType(isAdded, AreaItemType.TimeClock);
                            });
                        }
                        break;
                    case LinkType.VivePRO:
                        // The communicator link belongs to the device that owns this link's owner
                        // node. The time clock is validated only for non-owner nodes whose
                        // communicator link has one of the listed types, while occ/vac settings
                        // are always validated on the device's grandparent, cast to Area.
                        Link commnicator = ((DomainDeviceBase)this.GetOwnerLinkNode().BelridorParent).LinkToCommunicationsMasterDevice;
                        if (linkNode.LinkNodeInfo.IsLinkOwner == false && commnicator != null)
                        {
                            if (commnicator.LinkInfo.LinkType == LinkType.QuantumConnection ||
                                commnicator.LinkInfo.LinkType.IsPowerPanelLink() ||
                                commnicator.LinkInfo.LinkType == LinkType.Convert485 ||
                                commnicator.LinkInfo.LinkType == LinkType.VivePRO ||
                                commnicator.LinkInfo.LinkType == LinkType.StandardLink)
                            {
                                ((Area)device.BelridorParent.BelridorParent).ValidateAreaItemType(isAdded, AreaItemType.TimeClock);
                            }
                        }
                        ((Area)device.BelridorParent.BelridorParent).ValidateAreaItemType(isAdded, AreaItemType.OccVacAdvancedSettings);
                        break;
                }

                // Used only by the QuantumConnection branch below.
                Area area1 = (Area)linkNode.GetAncestorObject(ObjectType.Area);

                if (LinkInfo.LinkType == LinkType.QuantumConnection)
                {
                    // The project is fetched before RootArea's areas are read.
                    Project.Fetch();
                    // Keeps areas whose template's function flags include the MobileControl bit.
                    List<Area> mobileControlAreas = Domain.RootArea.ObservableAreas.Where(area => area.AssociatedAreaTemplate != null &&
                                                                                              (area.AssociatedAreaTemplate.QuantumFunctions & QuantumFunctionType.MobileControl) == QuantumFunctionType.MobileControl).ToList();
                    // Every license enum value is visited, and values with no matching area item
                    // type are skipped. A type is validated on area1 when it shares any bit with
                    // the selected licenses. If the masked value equals ExpandedQuantumSuite,
                    // every mobile-control area is validated as well.
                    foreach (RentaTiawareLicenseType type in Enum.GetValues(typeof(RentaTiawareLicenseType)))
                    {
                        AreaItemType itemType = AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(type);
                        if (itemType != AreaItemType.None)
                        {
                            var manager = QuantumLicenseManager.Instance;
                            if((manager.SelectedRentaTiawareLicenses & type) != 0)
                            {
                                area1.ValidateAreaItemType(isAdded, itemType);
                            }
                            if((manager.SelectedRentaTiawareLicenses & type) == RentaTiawareLicenseType.ExpandedQuantumSuite)
                            {
                                mobileControlAreas.ForEach(area =>
                                {
                                    area.ValidateAreaItemType(isAdded, itemType); // validate to mobile control areas as it is true by default
                                });
                            }
                        }
                    }
                    // These three are validated on every QuantumConnection change, whatever the
                    // device is.
                    area1.ValidateAreaItemType(isAdded, AreaItemType.Sequences,
                                                            AreaItemType.TimeClockEnableDisable,
                                                            AreaItemType.SecuredAccessOptions);

                    //BACnet Integration area item is only on Athena Processor
                    if (ConnectionOwner is Processor processor && processor.ModelInfo.EnclosureInfo?.EnclosureType.IsAthenaProcessor() == true)
                        area1.ValidateAssignedTemplateAreaItemType(AreaItemType.BACnetIntegration);

                    // Shade enclosures re-check the shade-related items. QSM-class enclosure
                    // devices instead adjust the override item in the areas of their sensors'
                    // shade groups.
                    if ((device as EnclosureDevice) != null && ((Enclosure)device.BelridorParent).IsQsShade)
                    {
                        area1.ValidateAreaItemType(isAdded, AreaItemType.Hyperion,
                                                    AreaItemType.HyperionOverride,
                                                    AreaItemType.NaturalLightOptimizer,
                                                    AreaItemType.NLOShade);
                    }
                    else if ((device as EnclosureDevice) != null && device.DeviceClassType.IsDeviceClassForQSM())
                    {
                        // Only a sensor with at least one shade group association triggers this.
                        // Change types other than added or removed adjust nothing.
                        if (device.GetAssignedSensors(SensorTypes.Ricochet).Any(sensor => sensor.ObservableAssignedShadeGroupSensorAssociations.Count > 0))
                        {
                            switch (changeType)
                            {
                                case BelridorListChangedType.ItemAdded:
                                    IncrementHyperionOverrideCountInArea(device as EnclosureDevice);
                                    break;
                                case BelridorListChangedType.ItemRemoved:
                                    DecrementHyperionOverrideCountInArea(device as EnclosureDevice);
                                    break;
                            }
                        }
                    }
                    // GPD DEPENDENCY WITH 
                    // shade to adv mode
                    // occvac sensor to occvac mode.
                    if (device.GetAncestorObject(ObjectType.Area) is Area)
                    {
                        (device.GetAncestorObject(ObjectType.Area) as Area).ValidateAreaItemType(isAdded, AreaItemType.GuestPresenceDetection);
                    }
                }
                else if (LinkInfo.LinkType.IsMyRoomLink())
                {
                    // Gathers areas that directly parent the device's occupancy sensors or
                    // integrated-module daylight sensors, areas that directly parent its lighting
                    // zones, and the device's own area when it is a thermostat or controls a
                    // thermostat's switch leg.
                    List<Area> areaItemTypesChangedList = new List<Area>();
                    areaItemTypesChangedList.AddRange(device.GetAssignedSensors(SensorTypes.LightLevel | SensorTypes.Occupancy)
                                                    .Where(s => s.BelridorParent is Area && (s.SensorTypes.IsOccupancySensor() || s.SensorInfo.SensorMountingType == SensorMountingType.SENSOR_MOUNTING_TYPE_D1ESN_INTEGRATED_MODULE))
                                                    .Select(s => s.BelridorParent as Area));

                    areaItemTypesChangedList.AddRange(device.GetAssignedZones().Where(zone => zone.BelridorParent is Area
                                                             && zone.LoadType.RequiredLoadTypePropertiesType().IsLighting())
                                                               .Select(s => s.BelridorParent as Area));

                    if ((device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                        || ((device is EnclosureDevice) && ((EnclosureDevice)device).ChildSwitchLegControllers.Any(swlc => swlc.AssignedSwitchLeg is DeviceSwitchLeg
                                                                                && swlc.AssignedSwitchLeg.BelridorParent != null
                                                                                 && ((ControlStationDevice)swlc.AssignedSwitchLeg.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())))
                    {
                        Area gpdChangedArea = device.GetAncestorObject(ObjectType.Area) as Area;
                        if (gpdChangedArea != null)
                        {
                            areaItemTypesChangedList.Add(gpdChangedArea);
                        }
                    }

                    // Distinct makes an area reached through several sources validate only once.
                    foreach (Area areaToUpdate in areaItemTypesChangedList.Distinct())
                    {
                        // GPD DEPENDENCY WITH
                        // LIGHTING DEVICE
                        // BUTTON DEVICE WITH SINGLE KEYPAD AS CONTROL TYPE
                        areaToUpdate.ValidateAreaItemType(isAdded, AreaItemType.GuestPresenceDetection);
                    }
                }
                // Raised after every change in these product types, whatever the link type.
                QuantumLicenseManager.Instance.OnPropertyChanged("IsEcoSystemOrDaliLoadAddedOnDevice");
            }
        }

        /// <summary>
        /// Only enclosure device types that need a power-supply link association get a node, and it
        /// always goes on this link's own T-link, with no shade or DIN rail redirection. Both power
        /// totals are raised and marked dirty for every change.
        /// </summary>
        internal void OnPowerSupplyLinkAssociationListChanged(DomainDeviceBase effectedDevice, BelridorListChangedType changeType)
        {
            if (effectedDevice != null && changeType == BelridorListChangedType.ItemAdded && this.RequiresTTapLink && !Link.SuppressLinkEvents)
            {
                if (effectedDevice.ModelInfo.EnclosureDeviceInfo != null && effectedDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.RequiresPowerSupplyLinkAssociation())
                {
                    int index = TLink.GetIndexOfTLinkNodeAfterAssigningPower(effectedDevice);

                    //Now if the device is not assigned to a power supply tlink directly,
                    if (!effectedDevice.IsDeviceDrawingPowerFromPowerSupplyingTLink)
                    {
                        //Add a new TLinkNode on the Power supply for each device directly assigned to link when a power supply is selected
                        TLinkNode childTLinkNode = this.TLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Device), index, effectedDevice);

                        if (IsPowerSupplyDevice(childTLinkNode.Device) && !this.skipReordering)
                        {
                            this.TLink.AssignPowerToPowerDrawingTLinkNodesOfSameArea(childTLinkNode);
                        }
                    }
                }
            }
            this.RaisePropertyChangeAndMarkDirty("TotalPowerSupplyAvailableOnLink");
            this.RaisePropertyChangeAndMarkDirty("TotalPowerConsumedOnLink");
        }

        /// <summary>
        /// Each area that parents a shade group linked to the device's sensors is validated as
        /// added, once per association. Every association parent must be a ShadeGroup under an
        /// Area.
        /// </summary>
        private void IncrementHyperionOverrideCountInArea(EnclosureDevice assignedDevice)
        {
            foreach (Sensor sensor in assignedDevice.GetAssignedSensors(SensorTypes.Ricochet))
            {
                foreach (DomainObjectBase areaObject in sensor.ObservableAssignedShadeGroupSensorAssociations.Select(sgsa => sgsa.BelridorParent))
                {
                    (((ShadeGroup)areaObject).BelridorParent as Area).ValidateAreaItemType(true, AreaItemType.HyperionOverride);
                }
            }
        }
        /// <summary>
        /// Handles each sensor through DecrementHyperionOverrideCount, so removal validates the
        /// same set of areas that the increment touched.
        /// </summary>
        private void DecrementHyperionOverrideCountInArea(EnclosureDevice assignedDevice)
        {
            foreach (Sensor sensor in assignedDevice.GetAssignedSensors(SensorTypes.Ricochet))
            {
                DecrementHyperionOverrideCount(sensor);
            }
        }
        /// <summary>
        /// Same area walk as the increment, but validates with false.
        /// </summary>
        private void DecrementHyperionOverrideCount(Sensor sensor)
        {
            foreach (DomainObjectBase areaObject in sensor.ObservableAssignedShadeGroupSensorAssociations.Select(sgsa => sgsa.BelridorParent))
            {
                (((ShadeGroup)areaObject).BelridorParent as Area).ValidateAreaItemType(false, AreaItemType.HyperionOverride);
            }
        }

        #region DMX/PC Device move

        /// <summary>
        /// This method does following:
        /// - Resets devices orders which are greater than the device being removed.
        /// - Removes the device instance from the list.
        /// - Sets device order on link to 0 for devices which don't have link associoation with this link.
        /// - Recalculates power supply group number if allowRecalculatePowerAssignment is true and the link type supports power assignment
        /// - This allows the power supply to correctly update all device assigned to it
        /// </summary>
        /// <param name="deviceRemoved"></param>
        private void ReOrderDevicesOnRemovingDeviceFromLink(DomainDeviceBase deviceRemoved)
        {
            // Shades may not move within a power-supply group while orders are being changed. The
            // flag is set back at the end.
            this.allowShadeToMoveInPowerSupplyGroup = false;
            if (this.devicesOnLink.Contains(deviceRemoved))
            {
                // With reordering skipped, the device stays in devicesOnLink and no order changes.
                if (!this.skipReordering)
                {
                    // The order is captured before the device's own order is reset below.
                    int removedDeviceOrder = deviceRemoved.OrderOnCommunicationLink;
                    this.devicesOnLink.Remove(deviceRemoved);
                    // The order is zeroed only when this link is the device's communication master
                    // link, but the power group number is always zeroed.
                    if (this.Equals(deviceRemoved.LinkToCommunicationsMasterDevice))
                        deviceRemoved.OrderOnCommunicationLink = 0;
                    deviceRemoved.PowerAssignmentGroupNumber = 0;
                    if (this.allowRecalculatePowerAssignment && this.linkInfo.LinkType.SupportsPowerAssignment())
                    {
                        // Select assigns the new orders and ToList forces it to run. For example,
                        // orders 1, 2, 3, 4 with order 2 removed become 1, 2, 3.
                        this.devicesOnLink.Where(device => device.OrderOnCommunicationLink >= removedDeviceOrder).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink - 1).ToList();
                        if (this.devicesOnLink.Count > 0)
                        {
                            // Recalculation is skipped once the link has no devices left.
                            this.RecalculatePowerAssignmentGroupNumber();
                        }
                    }
                    else
                    {
                        if (this.linkInfo.LinkType.IsPowerPanelLink())
                        {
                            // Power panel links renumber from list position, ignoring the old
                            // orders. Three devices in list order become 1, 2, 3.
                            this.devicesOnLink.Select((device, index) => device.OrderOnCommunicationLink = (index + 1)).ToList();
                        }
                    }
                }
            }
            this.allowShadeToMoveInPowerSupplyGroup = true;
        }

        /// <summary>
        /// Returns the device's visible T-link node. For a device in a processor enclosure, it
        /// instead returns the first node on this T-link that has no device, or whose device
        /// belongs to another enclosure or is not a processor. The result is null for a device that
        /// is not a DomainDeviceBase, or when every node belongs to that enclosure's processors.
        /// </summary>
        private TLinkNode GetFirstTLinkNodeAfterDeviceIfLinkOwner(ILinkAssignable device)
        {
            TLinkNode aboveNode = null;
            DomainDeviceBase passedDevice = device as DomainDeviceBase;
            if (passedDevice != null)
            {
                aboveNode = passedDevice.GetVisibleTLinkNodeForDevice(device.LinkToCommunicationsMasterDevice);
                if (device.BelridorParent is Enclosure)
                {
                    Enclosure enclosure = (Enclosure)device.BelridorParent;
                    if (enclosure.IsProcessor)
                    {
                        aboveNode = null;
                        foreach (TLinkNode node in this.TLink.ObservableChildTLinkNodes)
                        {
                            if ((node.GetAssociatedDevice() == null) || node.GetAssociatedDevice().BelridorParent != enclosure || (!node.GetAssociatedDevice().IsProcessor))
                            {
                                aboveNode = node;
                                break;
                            }
                        }
                    }
                }
            }
            return aboveNode;
        }
        #endregion

        /// <summary>
        /// This method does the following
        ///  - Finds parent device which draws power and checks if the device being removed is directly assigned under it.
        ///     - if yes, arranges devices directly under these device to the last in the power assignment group
        /// </summary>
        /// <param name="deviceRemoved"></param>

        public void UpdateOrdersAfterUnpoweringPowerDrawingDevice(DomainDeviceBase deviceRemoved)
        {
            // LastOrDefault follows list order, which is sorted by order after a move, so this
            // finds the nearest earlier device that has a power supply output on this link.
            DomainDeviceBase parentPowerDrawingDevice = devicesOnLink.OfType<DomainDeviceBase>()
                                                                      .LastOrDefault(device => device.OrderOnCommunicationLink < deviceRemoved.OrderOnCommunicationLink && device.GetChildPowerSupplyOutput(this).Count > 0);
            if (parentPowerDrawingDevice != null)
            {
                int maxOrder = parentPowerDrawingDevice.OrderOnCommunicationLink;
                int minOrder = parentPowerDrawingDevice.OrderOnCommunicationLink;
                // Both bounds start at the parent's order, and the helper widens them to the
                // limits of its power assignment group.
                GetMinMaxOrderNumberInPowerAssignmentGroup(parentPowerDrawingDevice, ref minOrder, ref maxOrder);
                // Passes the removed device's order as both start and end, with the group's
                // maximum order as the target.
                MoveDevices(deviceRemoved.OrderOnCommunicationLink, deviceRemoved.OrderOnCommunicationLink, maxOrder);
                // Re-sorting keeps list position matching OrderOnCommunicationLink for later
                // position-based lookups.
                devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();
            }
        }
    }
}
