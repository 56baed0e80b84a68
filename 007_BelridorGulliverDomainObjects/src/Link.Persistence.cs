/*
 * Persists and loads a communication link and keeps the rest of the design in step whenever link
 * nodes, address maps, power supply associations or whole enclosures join or leave it. Loading
 * rebuilds the fields from a data reader, registers the link in the cache and then builds its lazy
 * list of assigned link nodes and its sensors. Assigning or unassigning a child dispatches on its
 * ObjectType, updates the matching association list and then runs shade handling, daylighting
 * sensor upkeep, power supply refresh and CCA repeater reordering in a fixed order. Deletion first
 * revalidates affected areas and detaches power supply associations and ballasts, and only
 * afterwards runs the base delete. The remaining queries find the first hybrid repeater and list
 * the devices downstream of a device by their OrderOnCommunicationLink.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// This function writes the properties in DB
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written, so a deleted link still produces a row that carries only
            // its key.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                // Everything below is written only for a live link; the where-used id is written
                // first and mirrors the SetWhereUsed call made when loading.
                writer.Write("WhereUsedId", GetWhereUsedId());

                // Template ids are refreshed from the parent before they are written, so the
                // stored values always reflect the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);
                // BelridorParent must be set here; a link without a parent would fail on this line.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // DesignRevision is always written as 1, whatever the object holds.
                ushort val = 1;
                writer.Write("DesignRevision", val);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("LinkInfoID", LinkInfo.Id);

                // Written from the computed maximum node count for the link, narrowed to a byte.
                writer.Write("MaxNumberOfDevicesOnLink", (byte)GetMaximumNumberOfLinkNodes());

                writer.Write("SubnetAddress", SubnetAddress);
                writer.Write("SystemRFChannel", SystemRFChannel);
                writer.Write("NumberOfRepeaters", NumberOfRepeaters);
                writer.Write("Name", Name);
                writer.Write("MaximumDeviceNumber", MaximumDeviceNumber);
                // A missing area is written as an explicit null uint so the column is still
                // present for the writer.
                if (AssociatedArea != null)
                    writer.Write("AssociatedAreaID", AssociatedArea.Id);
                else
                    writer.Write("AssociatedAreaID", (uint?)null);
                // The refresh rate enum is stored as a byte, matching the byte read in
                // InitializeFromDatabase.
                writer.Write("RefreshRate", (byte)refreshRate);
                writer.Write("Xid", Xid);

                // Every link type other than PegasusLink hands the writer to
                // PegasusLink.WriteNullProperties, so the columns handled there are still written
                // for them.
                if (ObjectType != ObjectType.PegasusLink)
                {
                    PegasusLink.WriteNullProperties(writer);
                }
            }
        }
        /// <summary>
        /// This function loads all the link objects from the DB
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected up front with an invalid-argument exception naming the
            // parameter.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ExternalInputInvalid, new object[] { "reader" });
            }

            // The outer loop walks every result set the reader returns, and the inner loop walks
            // every row in each set.
            do
            {
                while (reader.Read())
                {
                    // A cached instance is reused when one exists, so loading the same row twice
                    // yields one Link object.
                    Link theLink = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (theLink != null && Gulliver.Infrastructure.CachingFramework.Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        var runtimeObject = theLink.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled in from the reader and are turned
            // back on only after the cache registration and the Xid check below.
            SuppressEvent = true;

            // The id is read before anything else because the cache registration and SetWhereUsed
            // further down depend on it.
            id = GetLinkIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The stored LinkInfoID is cast to LinkType and resolved to its model info through the
            // ModelInfoController.
            linkInfo = ModelInfoController.GetController().GetLinkInfo((LinkType)reader.GetNotNullUInt32("LinkInfoID"));
            subnetAddress = reader.GetUInt16("SubnetAddress");
            systemRFChannel = reader.GetNullableByte("SystemRFChannel");
            maximumDeviceNumber = reader.GetNotNullInt32("MaximumDeviceNumber");
            refreshRate = (LinkRefreshRate)reader.GetByte("RefreshRate");


            UInt32? associatedAreaId = (UInt32?)reader.GetInt32("associatedAreaID");
            // The area is not fetched here; a lazy reference holds the id and calls Area.Fetch
            // only when the area is first needed.
            if (associatedAreaId != null)
                associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(associatedAreaId, Area.Fetch);

            // The parent is resolved from its stored type and id before the link is added to the
            // cache.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            MarkOld();

            Cache.GetCache().Add(this);
            MarkOld();
            // A missing Xid is generated on load, so every loaded link ends up with one.
            xid = reader.GetString("Xid");

            if (xid == null)
            {
                generateXID(true);
            }

            SuppressEvent = false;

            // The node list and the sensor lookup are built only after SuppressEvent is reset, so
            // any events they raise are not swallowed.
            CreateAssociatedLinkNodeList();

            GetAssociatedSensors();
        }

        protected virtual void CreateAssociatedLinkNodeList()
        {
            // The list is lazy: FetchAssignedLinkNodesForThisLink supplies its contents, and this
            // link is passed as the owner of the association.
            assignedLinkNodes = new AssociationList<LinkNode, Link>(this, "AssignedLinkNodes", FetchAssignedLinkNodesForThisLink);
        }

        protected override void DeleteDescendants()
        {
            // Clears both single-child holders and deletes every sensor-to-link association that
            // this link owns.
            TLinkSingleChild.Clear();
            GraphicalLinkColorAssociationSingleChild.Clear();
            ChildSensorLinkAssociations.DeleteAll();
        }

        protected override void DeleteInternal()
        {
            // The graphical objects are captured before anything is deleted, because once the link
            // is gone these devices can no longer be found through it.
            var graphicalDevices = GetDirectAssignedDevicesGraphicalObjects();

            // The areas are revalidated while the zones, devices and sensors are still on the
            // link, since the validation reads them from the link.
            UpdateAreaItemInfoAndAreaItemsToValidate();

            //We have to handle PowerSupplyLinkAssociation delete separately until base DomainObjectGroupBase is changed
            //Base method only deletes objects that are in Group property. This is done because there would handle delete
            //of the circular objects
            List<PowerSupplyLinkAssociation> powerSupplyLinkAssociations = new List<PowerSupplyLinkAssociation>();
            //Copy prevents enumeration changed exception
            powerSupplyLinkAssociations.AddRange(GetMembers());

            // Each association is deleted from the copied list, so the link's own member
            // collection can change during the loop without breaking it.
            foreach (var powerSupplyLinkAssociation in powerSupplyLinkAssociations)
            {
                powerSupplyLinkAssociation.Delete();
            }
            // Ballasts are unassigned before base.DeleteInternal, while the switch legs and
            // emitters can still be found on the link.
            UnAssignBallastsFromLink(); // As part of delete link, make sure Ballasts get unassigned from the link.

            base.DeleteInternal();

            // Reference notes are refreshed only after the link is gone, so each device's note
            // reflects its state without the link.
            foreach (var graphicalDevice in graphicalDevices)
            {
                graphicalDevice.AddOrRemoveReferenceNote();
            }
        }

        /// <summary>
        /// As Ballasts are specifically assigned to shared and dedicated link of linktype
        /// DigitalSwitchingExpansion or DigitalSwitching or CBusSwitchingExpansionLink or Emitter Digital Switching Link or Xlio Link (ballast specific), we need to unassign them from the link while deleting. 
        /// </summary>
        void UnAssignBallastsFromLink()
        {
            //If are deleting a link, and needs to delete ballasts
            if (LinkInfo.LinkType.IsLinkTypeBallast())
            {
                // The assigned switch legs are grouped by their zone; legs with no zone end up
                // together in a group whose key is null.
                var switchlegLoadtypelist = GetAssignedSwitchLegsOnLink(true).GroupBy(swl => swl.AssociatedZone).ToList();
                foreach (var switchlegStrllist in switchlegLoadtypelist)
                {
                    // A zone that has its own AddressOnLink is unassigned as a whole, which also
                    // takes its legs off the link, so its legs are skipped.
                    if (switchlegStrllist.Key != null)
                    {
                        //unassigning the zones if it is archway, then the linkassociation list also gets deleted.
                        if (switchlegStrllist.Key.AddressOnLink != null)
                        {
                            switchlegStrllist.Key.UnAssignZoneFromLink();
                            continue;
                        }
                    }
                    //unassigning the SW legs which does not have zones associated on the link.
                    switchlegStrllist.ToList().ForEach(swl => swl.UnassignFromLink());
                }

                //unassigning the emitter if we have the emitters on the link.
                GetAssignedEmitters().ForEach(emitter => emitter.UnassignFromLink());
            }
        }

        private void UpdateAreaItemInfoAndAreaItemsToValidate()
        {
            // Only Quantum, stand-alone and MyRoom products revalidate area items; for any other
            // product type, deletion skips this step.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // Each non-shade zone contributes its ancestor area; an area can appear more than
                // once in this list.
                List<Area> areas = GetAssignedNonShadeZones().Select(zone => (Area)zone.GetAncestorObject(ObjectType.Area)).ToList();
                areas.ForEach(area => area.ValidateAreaItemType(false, AreaItemType.TimeClock, AreaItemType.OccVacAdvancedSettings));


                // SmartBridge links also revalidate time clock enable, sequences and secured
                // access for the distinct areas of every device on the link.
                if (LinkInfo.LinkType == LinkType.SmartBridgeLink)
                {
                    areas = DevicesOnLink.Select(device => (Area)device.GetAncestorObject(ObjectType.Area)).Distinct().ToList();
                    areas.ForEach(area => area.ValidateAreaItemType(false, AreaItemType.TimeClockEnableDisable, AreaItemType.Sequences, AreaItemType.SecuredAccessOptions));

                    //Hyperion flipping for the Area
                    areas = DevicesOnLink.Where(device => device is EnclosureDevice && ((Enclosure)device.BelridorParent).IsQsShade).
                        Select(device => (Area)device.GetAncestorObject(ObjectType.Area)).ToList();
                    areas.ForEach(area => area.ValidateAreaItemType(false, AreaItemType.Hyperion, AreaItemType.NaturalLightOptimizer));

                    // Collects the Hyperion button sensors of QSM-class enclosure devices that
                    // have at least one such sensor; each entry is that device's sensor list.
                    var deviceList = DevicesOnLink.OfType<DomainDeviceBase>().Where(device =>
                    {
                        var enclosure = device as EnclosureDevice;
                        return enclosure != null && enclosure.DeviceClassType.IsDeviceClassForQSM() && enclosure.GetAssignedSensors(SensorTypes.HyperionButton).Count > 0;
                    }).Select(device => device.GetAssignedSensors(SensorTypes.HyperionButton)).ToList();

                    //Decrementing the HyperionOverrideCount its seen for the devices on the link
                    foreach (var sensor in deviceList.ToList().SelectMany(d => d).ToList())
                    {
                        DecrementHyperionOverrideCount(sensor);
                    }
                }

                // The areas variable is reused: it is cleared and then refilled only with areas
                // that need GuestPresenceDetection revalidated.
                if (LinkInfo.LinkType.IsMyRoomLink() || LinkInfo.LinkType == LinkType.SmartBridgeLink)
                {
                    areas.Clear();

                    if (LinkInfo.LinkType.IsMyRoomLink())
                    {
                        // On MyRoom links, the areas of button, master mode and master Pico
                        // sensors count, and so do the parent areas of lighting zones directly
                        // under an Area.
                        foreach (var sensor in GetAssignedSensorsOnLink(SensorTypes.Button | SensorTypes.MasterMode | SensorTypes.MasterPico, true))
                        {
                            Area area = (Area)sensor.GetAncestorObject(ObjectType.Area);
                            areas.Add(area);
                        }
                        areas.AddRange(GetAssignedZones().Where(zone => zone.BelridorParent is Area && zone.LoadType.RequiredLoadTypePropertiesType().IsLighting()).Select(z => z.BelridorParent as Area));
                    }

                    // Thermostat areas are added for both MyRoom and SmartBridge links.
                    foreach (var device in GetThermostatDevicesOnLink())
                    {
                        Area area = (Area)device.GetAncestorObject(ObjectType.Area);
                        areas.Add(area);
                    }

                    // Distinct keeps each area from being revalidated twice when several sensors,
                    // zones or thermostats share it.
                    areas.Distinct().ToList().ForEach(area => area.ValidateAreaItemType(false, AreaItemType.GuestPresenceDetection));

                }
            }
        }

        /// <summary>
        ///  This method is used to get all the thermostat devices on the link.
        /// </summary>
        /// <returns>Thermostat devices</returns>
        private IEnumerable<DomainDeviceBase> GetThermostatDevicesOnLink()
        {

            // A thermostat is found in two ways: either it sits on the link directly, or it is
            // reached through an enclosure device's switch leg controllers.
            var thermostatDevices = new List<DomainDeviceBase>();

            foreach (var device in DevicesOnLink.OfType<DomainDeviceBase>())
            {
                // A device counts directly when its model has control station info and that device
                // type is a thermostat.
                if (device.ModelInfo.ControlStationDeviceInfo != null &&
                    device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                {
                    thermostatDevices.Add(device);
                }
                else if (device is EnclosureDevice)
                {
                    foreach (var switchLegController in ((EnclosureDevice)device).ChildSwitchLegControllers)
                    {
                        // A controller counts only when its switch leg is a DeviceSwitchLeg with a
                        // parent; that parent is then cast to ControlStationDevice and checked for
                        // a thermostat type.
                        if (switchLegController.AssignedSwitchLeg is DeviceSwitchLeg && switchLegController.AssignedSwitchLeg.BelridorParent != null
                            && (((ControlStationDevice)switchLegController.AssignedSwitchLeg.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat()))
                        {
                            thermostatDevices.Add((ControlStationDevice)switchLegController.AssignedSwitchLeg.BelridorParent);
                        }
                    }
                }
            }
            // The same thermostat can be added more than once; callers that need unique areas
            // apply Distinct afterwards.
            return thermostatDevices;
        }

        //This method will assign the sensor on the link corresponding to device daylighting
        private void AssignDaylightingSensorOnLink(IDaylightable daylightable)
        {
            // Nothing happens unless the daylightable supports daylighting and belongs to a gain
            // group; then the region's Sensor1 is always assigned and Sensor2 is assigned only
            // when present.
            if (daylightable.SupportsDaylighting() && daylightable.GainGroupAssignedTo != null)
            {
                AssignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1);

                if (daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2 != null)
                    AssignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2);
            }
        }

        private void UnassignDaylightingSensorFromLink(IDaylightable daylightable)
        {
            if (daylightable.SupportsDaylighting() && daylightable.GainGroupAssignedTo != null)
            {
                // The daylightables still reachable from this link decide whether a sensor may
                // leave; for example, two zones on this link that share a region keep its sensors
                // until neither still uses them.
                var daylightables = DomainObjectUtilities.GetDaylightables(this);

                if (!daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1)))
                {
                    UnassignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1);
                }

                // Sensor2 gets the same check as Sensor1, but only when the region has one.
                if (daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2 != null && !daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2)))
                {
                    UnassignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2);
                }
            }
        } 

        internal bool SupportsSensorLinkAssociation()
        {
            bool supportsSensorLinkAssociation = false;
            // This returns false when the link has no owner node, or when the owner node's parent
            // is not a Processor whose EnclosureType IsAthenaProcessor.
            var ownerLinkNode = GetOwnerLinkNode();

            if (ownerLinkNode != null)
            {
                var processorDevice = ownerLinkNode.BelridorParent as Processor;
                supportsSensorLinkAssociation = processorDevice != null && processorDevice.EnclosureType.IsAthenaProcessor();
            }

            return supportsSensorLinkAssociation;
        }

        internal void HandleDaylightingZonables(DomainDeviceBase device, bool isUnassigning = false)
        {
            //For CCA or Phoenix, we need to add sensors to all links for any discrete area that is daylighting
            //This alg is used whenever we assign a device or add a sensor
            if (SupportsSensorLinkAssociation())
            {
                // Each zonable of the device is handled separately, and isUnassigning chooses
                // whether its region sensors are added to or removed from this link.
                foreach (var device_zonable in device.GetAssignedZonables())
                {
                    if (isUnassigning)
                        UnassignDaylightingSensorFromLink(device_zonable as IDaylightable);
                    else
                        AssignDaylightingSensorOnLink(device_zonable as IDaylightable);
                }
            }
            else if (LinkInfo.LinkType.IsLinkTypeBallast())
            {
                //For Ballast links, we need to back up the the process node and check if we have CCA or Phoenix upstream
                //and then add the sensor to each of those links
                LinkNode lnode = GetOwnerLinkNode();

                if (lnode != null)
                {
                    Link link = ((DomainDeviceBase)lnode.BelridorParent).LinkToCommunicationsMasterDevice;

                    // The recursion ends at a link that supports sensor associations, at a link
                    // that is neither kind, or where there is no owner node or upstream link.
                    if (link != null)
                        link.HandleDaylightingZonables(device, isUnassigning);
                }
            }
        }

        #region Assign Devices To Link
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.LinkNode:
                    {
                        var device = child.BelridorParent as DomainDeviceBase;
                        var linkNode = (LinkNode)child;
                        // A shade enclosure device with a power supply output gets shade handling
                        // before its node is added, and the node is added only if it is absent.
                        if (device?.IsShadeEnclosureDevice() == true &&
                            device.PowerSupplyOutputAssignedTo != null)
                        {
                            HandleShadeCaseWhileAssigning(device);

                            if (!AssignedLinkNodes.Contains(linkNode))
                                AssignedLinkNodes.AddItem(linkNode);
                        }
                        else if (LinkInfo.LinkType != LinkType.IntelligentBallastLink ||
                            !AssignedLinkNodes.Contains(linkNode))
                        {
                            AssignedLinkNodes.AddItem(linkNode);

                            // Processors never get shade handling when their node is assigned.
                            if (device != null && !(device.IsProcessor))
                                HandleShadeCaseWhileAssigning(device);
                        }

                        // Daylighting and CCA refresh run for every LinkNode, whichever branch
                        // above was taken.
                        HandleDaylightingZonables(device);

                        RefreshCCAConnections();
                        break;
                    }
                case ObjectType.PegasusLinkNode:
                    {   
                        var ln = (PegasusLinkNode) child;

                        // A PegasusLinkNode is added only if it is not already in the list.
                        if (!AssignedLinkNodes.Contains(ln))
                            AssignedLinkNodes.AddItem(ln);

                        DomainObjectBase parent = child.BelridorParent;
                        switch (parent)
                        {
                            // The SmartLamp case is tested before the general device case, so a
                            // SmartLamp parent never takes the DomainDeviceBase branch.
                            case SmartLamp sl:
                                ValidateTimeClockAndOccVacSettingsForQuantumOrStandaloneQS(ln, true);
                                AssignDaylightingSensorOnLink(sl.Emitter);
                                break;
                            case DomainDeviceBase device:
                                // For other devices, only zonables that implement IDaylightable
                                // pull their sensors onto the link; the processor is then told
                                // that a device property changed.
                                device.GetAssignedZonables().OfType<IDaylightable>().ForEach(zonable => AssignDaylightingSensorOnLink(zonable));
                                RaiseDeviceChangePropertyOnProcessor();
                                break;
                        }
                        break;
                    }
                case ObjectType.ShortFormPropertyAddressMap:
                    AssignedShortFormPropertyAddressMaps.AddItem((ShortFormPropertyAddressMap)child);
                    break;
                
                case ObjectType.PowerSupplyLinkAssociation:
                    // The base group adds the association first; then shade handling runs for
                    // enclosure devices, except the Clive enclosure type and processors.
                    base.AssignItemInternal(child);
                    var deviceForAssigningPSLinkAssociation = child.BelridorParent as DomainDeviceBase;
                    if (deviceForAssigningPSLinkAssociation is EnclosureDevice && !(deviceForAssigningPSLinkAssociation.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Clive)
                        && !deviceForAssigningPSLinkAssociation.IsProcessor)
                    {
                        HandleShadeCaseWhileAssigning(deviceForAssigningPSLinkAssociation);
                    }
                    break;

                default:
                    // Any other object type cannot be assigned to a link and raises an
                    // invalid-argument exception.
                    throw new BelridorInvalidArgumentException(I18NStringKey.UnAcceptableValue, typeof(Link).ToString());
            }
        }
        #endregion Assign Devices To Link

        #region Unassign Devices from Link
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.LinkNode:
                    {
                        var linkNode = (LinkNode)child;
                        var deviceToUnassign = linkNode.BelridorParent as DomainDeviceBase;
                        
                        // The node is removed first, so the shade, power supply and daylighting
                        // steps below see the link without this node.
                        AssignedLinkNodes.RemoveItem(linkNode);
                        OnAssignedLinkNodesListChanged(linkNode, BelridorListChangedType.ItemRemoved);

                        // Clearing AddressOnLink frees the node's address on this link.
                        linkNode.AddressOnLink = null;

                        HandleShadeCaseWhileUnassigning(deviceToUnassign);

                        RefreshPowerSupplyData();

                        HandleDaylightingZonables(deviceToUnassign, true);

                        AssignOrUnassignRemoteZoneBasedOnHVACControllerLink(deviceToUnassign);

                        RefreshCCAConnections();
                        break;
                    }
                case ObjectType.PegasusLinkNode:
                    {
                        var ln = (PegasusLinkNode)child;
                        // Unlike LinkNode, this path raises no list-changed notification and does
                        // no shade or power supply refresh.
                        AssignedLinkNodes.RemoveItem(ln);
                        ln.AddressOnLink = null;

                        DomainObjectBase parent = child.BelridorParent;
                        switch (parent)
                        {
                            case SmartLamp sl:
                                ValidateTimeClockAndOccVacSettingsForQuantumOrStandaloneQS(ln, false);
                                UnassignDaylightingSensorFromLink(sl.Emitter);
                                break;
                            case DomainDeviceBase device:
                                device.GetAssignedZonables().OfType<IDaylightable>().ForEach(zonable => UnassignDaylightingSensorFromLink(zonable));
                                RaiseDeviceChangePropertyOnProcessor();
                                break;
                        }
                        break;
                    }

                case ObjectType.ShortFormPropertyAddressMap:
                    var shortFormPropertyAddressMap = ((ShortFormPropertyAddressMap)child);
                    AssignedShortFormPropertyAddressMaps.RemoveItem(shortFormPropertyAddressMap);                      
                    // A map leaving the link has its PropertyAddress reset to 0xFF.
                    shortFormPropertyAddressMap.PropertyAddress = 0xFF;
                    break;
                case ObjectType.PowerSupplyLinkAssociation:
                    var linkAssociation = (PowerSupplyLinkAssociation)child;
                    // The base group drops the association before the device-removal and
                    // list-changed notifications run for its parent device.
                    base.UnassignItemInternal(child);
                    OnRemovingDeviceFromLink((DomainDeviceBase)linkAssociation.BelridorParent);
                    OnPowerSupplyLinkAssociationListChanged((DomainDeviceBase)linkAssociation.BelridorParent, BelridorListChangedType.ItemRemoved);
                    RefreshPowerSupplyData();
                    break;

                case ObjectType.Enclosure:
                    {
                        var enclosure = (Enclosure)child;
                        // Removing an enclosure unassigns each of its devices that
                        // GetEnclosureDevicesForLink returns for this link's type, one by one.
                        foreach (var enclosureDevice in enclosure.GetEnclosureDevicesForLink(LinkInfo.LinkType))
                        {
                            UnassignDevice(this, enclosureDevice);
                        }
                    }

                    break;
                default:
                    // Any other object type cannot be unassigned from a link and raises an
                    // invalid-argument exception.
                    throw new BelridorInvalidArgumentException(I18NStringKey.UnAcceptableValue, typeof(Zone).ToString());
            }
        }

        #endregion Unassign devices from Link

        internal void RefreshCCAConnections()
        {
            // Only CCA links whose owner node's parent is an EnclosureDevice are refreshed; other
            // links are left untouched.
            if (IsCcaLink)
            {
                var processor = GetOwnerLinkNode()?.BelridorParent as EnclosureDevice;

                if (processor != null)
                {
                    var hybridRepeater = GetFirstRepeaterOnCCALink();

                    if (hybridRepeater != null)
                    {
                        // The first hybrid repeater is moved to the second position in the device
                        // list, and its order is set one past the processor's; for example, a
                        // processor at 1 puts the repeater at 2.
                        devicesOnLink.Remove(hybridRepeater);
                        devicesOnLink.Insert(1, hybridRepeater);
                        hybridRepeater.OrderOnCommunicationLink = processor.OrderOnCommunicationLink + 1;
                    }

                    // The processor's graphics are updated and its connections rebuilt after the
                    // reorder, so the drawn chain follows the new order.
                    processor.DefaultAssignedGraphicalObject?.UpdateGraphicalData(true);
                    processor.DefaultAssignedGraphicalObject?.RecreateAllConnections();

                    if (hybridRepeater != null)
                        hybridRepeater.DefaultAssignedGraphicalObject?.RecreateAllConnections();
                }
            }
        }

        /// <summary>
        /// This method gets the first repeater on the CCA link.
        /// </summary>
        /// <returns>First repeater in the link.</returns>
        public EnclosureDevice GetFirstRepeaterOnCCALink()
        {
            EnclosureDevice firstRepeater = null;

            if (IsCcaLink)
            {
                // Only a Phoenix wired processor as owner makes this search; any other owner
                // returns null.
                var processor = GetOwnerLinkNode()?.BelridorParent as Processor;

                if (processor != null && processor.DeviceClassType.IsPhoenixWiredProcessor())
                {
                    // Devices are sorted by OrderOnCommunicationLink, and the first enclosure
                    // device whose model is a hybrid repeater is taken, or null if there is none.
                    firstRepeater = DevicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).OfType<EnclosureDevice>().FirstOrDefault(device => device.ModelInfo.IsHybridRepeater());
                }
            }

            return firstRepeater;
        }

        /// <summary>
        /// Returns the descendent devices on link.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="includeCurrentNodeDevice">Should include current node device or not.</param>
        public IEnumerable<ILinkAssignable> GetDescendantDevicesOnLink(ILinkAssignable device, bool includeCurrentNodeDevice = true)
        {
            List<ILinkAssignable> descendants = new List<ILinkAssignable>();

            // A null device gives an empty result.
            if (device != null)
            {
                // When a TLink exists, the work goes to it, starting from the first TLinkNode
                // after the device.
                if (TLink != null)
                {
                    TLinkNode tlinkNode = GetFirstTLinkNodeAfterDeviceIfLinkOwner(device);
                    descendants.AddRange(TLink.GetDescendantDevicesOnLink(tlinkNode, includeCurrentNodeDevice));
                }
                else
                {
                    List<ILinkAssignable> allDevices = new List<ILinkAssignable>();
                    // Without a TLink, the devices are ordered by OrderOnCommunicationLink, and a
                    // device not on the link gives an empty result.
                    allDevices.AddRange(DevicesOnLink.OrderBy(deviceOnLink => deviceOnLink.OrderOnCommunicationLink));
                    int index = allDevices.IndexOf(device);

                    if (index > -1)
                    {
                        // On a wireless link, with includeCurrentNodeDevice set, the result is
                        // just the device itself.
                        if (LinkInfo.LinkType.IsWirelessLinkConnection() && includeCurrentNodeDevice)
                        {
                            descendants.Add(device);
                        }
                        else
                        {
                            // Otherwise the result is the device and everything after it; for
                            // example, with orders 1 to 4 and the device at order 2, the index is
                            // 1 and devices 2, 3 and 4 are returned.
                            descendants.AddRange(allDevices.Skip(index));
                        }
                    }
                }
            }
            return descendants;
        }
    } // end class Link
}
