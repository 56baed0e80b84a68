/*
 * Orders the devices on a communication link, hands out link addresses, and assigns or unassigns
 * link nodes, enclosures, power supply associations and short-form property address maps. Almost
 * every change goes through an assign or unassign command object, and many are followed by a
 * property-change notification. The device ordering runs three passes over a working copy of the
 * assigned nodes, and each pass removes the nodes it places. First come the power supply devices,
 * then each supply's power-drawn devices right after it, then every remaining device at the end.
 * ReShuffleCalculatedSortOderOfDevicesOnLink writes the resulting positions back to the devices.
 * Loading from the database uses LoadItemInternal and keeps the objects' dirty flags as they were.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;


#nullable enable
namespace Belridor.Gulliver.DomainObjects
{
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// Returns all devices connected to the Link, ordered by power supply.
        /// </summary>
        public ReadOnlyCollection<ILinkAssignable> GetAllConnectedDevicesOrderedByPowerSupply()
        {
            // The working copy is what the sort passes remove placed nodes from, so
            // AssignedLinkNodes itself is never altered, and whatever is left reaches the last
            // pass.
            List<LinkNode> linkNodeColl = new List<LinkNode>();
            List<ILinkAssignable> orderedDevices = new List<ILinkAssignable>();

            // 1. Build the list of all connected devices ordering by power
            foreach (LinkNode linkNode in AssignedLinkNodes)
                linkNodeColl.Add(linkNode);

            // 1.a Sort all the devices that define the power supply
            SortAllPowerSupplyDevices(linkNodeColl, orderedDevices);

            // 1.b: Sort all the Assigned power drawn devices
            SortAllAssignedPowerDrawnDevices(linkNodeColl, orderedDevices);

            // 1.c: Sort all the remaining devices that do not draw/supply any power at the end of each increasing order
            SortAllUnPoweredDevicesInEnd(linkNodeColl, orderedDevices);

            // Spurious case-check for defensiveness
            // Create a list of that logically has the processor at the top of each power supply foreach power supply.
            if (orderedDevices.Count > 0 && !orderedDevices[0].IsProcessor)
            {
                // FirstOrDefault takes the first processor in list order, and that one device is
                // moved to index 0. When the list is empty or already starts with a processor, the
                // order is left as it is.
                ILinkAssignable? processor = orderedDevices.FirstOrDefault(device => device.IsProcessor);
                if (processor != null)
                {
                    orderedDevices.Remove(processor);
                    orderedDevices.Insert(0, processor);
                }
            }

            // The read-only wrapper is returned, so callers cannot insert into or reorder the
            // list.
            return orderedDevices.AsReadOnly();
        }

        /// <summary>
        /// Writes each device's position in the ordered list back into CalculatedSortOrder. The
        /// comparisons made by CompareDeviceByCalculatedSortOrder during the next ordering then
        /// start from this sequence.
        /// </summary>
        public void ReShuffleCalculatedSortOderOfDevicesOnLink()
        {
            // Get All devices in the proper order as they are displayed in the designer grid
            ReadOnlyCollection<ILinkAssignable> orderedDevices = GetAllConnectedDevicesOrderedByPowerSupply();

            // loop all device to see if any thing needs a ReShuffle
            foreach (ILinkAssignable orderedDevice in orderedDevices)
            {
                // IndexOf is a linear search, so this loop is quadratic. If a device appeared
                // twice in the list, both visits would get the index of its first appearance.
                int calculatedOrder = orderedDevices.IndexOf(orderedDevice);

                // Check if ReShuffling is needed for "Power consuming devices" of each power supply(any)
                if (orderedDevice is DomainDeviceBase device
                        && orderedDevice.ModelInfo.PowerSupplyInfo != null
                        && device.ObservablePowerSupplyLinkAssociations.Count > 0)
                {
                    // Only the first power supply association takes the position. Any further
                    // associations of the same device keep their old sort order.
                    device.ObservablePowerSupplyLinkAssociations[0].CalculatedSortOrder = calculatedOrder;
                }

                // Check if ReShuffling is needed for "Power supplying device"(MUR,Non-TxRx,Panels) and LapMasterDevice and Communication Master Node 
                if ((orderedDevice.LinkNodeToCommunicationsMasterDevice != null))
                {
                    // This is a separate check, not an else. A power supply device that also has a
                    // node to the communications master gets the same position written to both.
                    orderedDevice.LinkNodeToCommunicationsMasterDevice.CalculatedSortOrder = calculatedOrder;
                }
            }
        }

        /// <summary>
        /// Places devices whose nodes are still in the working list after everything placed so far.
        /// They are insertion-sorted among themselves by CompareDeviceByCalculatedSortOrder, and
        /// the working list is emptied at the end.
        /// </summary>
        private void SortAllUnPoweredDevicesInEnd(List<LinkNode> linkNodeCollection, List<ILinkAssignable> orderedDevices)
        {
            // Everything before this index was placed by the two power passes, and this pass never
            // inserts in front of it.
            int powerSupplyDevicesCount = orderedDevices.Count;
            int count = linkNodeCollection.Count;
            for (int i = 0; i < count; ++i)
            {
                DomainDeviceBase device = linkNodeCollection[i].BelridorParent as DomainDeviceBase; // Device specified in the current LinkNode
                bool assigned = false;
                // If first device; add to the end of power devices.
                if (orderedDevices.Contains(device))
                {

                    assigned = true;

                    linkNodeCollection.Remove(linkNodeCollection[i]);
                    count--;
                    i--;
                }
                else
                {
                    // Here i equals the number of devices this pass has already inserted, because
                    // skipped nodes step i back. The scan walks that tail and inserts before the
                    // first device the new one compares at or below. For example, with tail A, B
                    // and a device comparing above A but not above B, the result is A, new, B.
                    for (int j = 0; j < i; ++j)
                    {
                        if (device.CompareDeviceByCalculatedSortOrder(orderedDevices[powerSupplyDevicesCount + j]) <= 0)
                        {
                            orderedDevices.Insert(powerSupplyDevicesCount + j, device);
                            assigned = true;
                            break;
                        }
                    }

                    // When no tail device compared at or above it, the device goes to the end of
                    // the tail.
                    if (!assigned)
                        orderedDevices.Insert(powerSupplyDevicesCount + i, device);
                }

            }
            // Every node has been consumed by now; the list is cleared so the caller's copy ends
            // empty.
            linkNodeCollection.Clear();
        }

        /// <summary>
        /// For each power supply association, inserts that supply's power-drawn devices into the
        /// slots right after the supply device. This way each supply is followed by its own
        /// consumers from all of its outputs, in comparison order.
        /// </summary>
        private void SortAllAssignedPowerDrawnDevices(List<LinkNode> linkNodeCollection, List<ILinkAssignable> orderedDevices)
        {
            foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in PowerSupplyLinkAssociations)
            {
                DomainDeviceBase device1 = powerSupplyLinkAssociation.BelridorParent as DomainDeviceBase;

                // This is looked up again for each association, because inserting consumers after
                // an earlier supply shifts the later supplies along. The device is present, since
                // SortAllPowerSupplyDevices placed every association's device.
                int powerSupplyDevicesCount = orderedDevices.IndexOf(device1);
                // Offset 0 is the supply device itself. The counter is the offset of the next free
                // slot after the consumers placed so far for this supply.
                int powerConsumingDevicesCount = 1;

                // To Get devices from each powersupplies that are also powered on link
                foreach (PowerSupplyOutput powerSupplyOutput in device1.ObservablePowerSupplyOutputs)
                {
                    foreach (DomainDeviceBase device2 in powerSupplyOutput.ObservableAssignedPowerDrawnDevices)
                    {
                        bool assigned = false;

                        // Scans this supply's consumers already placed (offsets 1 to count minus
                        // 1). For example, with the supply at index 2 and consumers at 3 and 4,
                        // count is 3, and a device comparing at or below the one at 4 is inserted
                        // at index 4.
                        for (int i = 1; i < powerConsumingDevicesCount; ++i)
                        {
                            if (device2.CompareDeviceByCalculatedSortOrder(orderedDevices[powerSupplyDevicesCount + i]) <= 0)
                            {
                                orderedDevices.Insert(powerSupplyDevicesCount + i, device2);
                                assigned = true;
                                break;
                            }
                        }

                        if (!assigned)
                            orderedDevices.Insert(powerSupplyDevicesCount + powerConsumingDevicesCount, device2);

                        powerConsumingDevicesCount++;
                        // Removing the consumer's node marks it as placed, so the unpowered pass
                        // no longer sees it. List Remove does nothing when the node is not in the
                        // list.
                        linkNodeCollection.Remove(device2.LinkNodeToCommunicationsMasterDevice!);
                    }
                }
            }
        }

        /// <summary>
        /// Insertion-sorts each association's device into orderedDevices, which is empty on entry.
        /// After this pass the list holds only power supply devices, in ascending comparison order.
        /// </summary>
        private void SortAllPowerSupplyDevices(List<LinkNode> linkNodeCollection, List<ILinkAssignable> orderedDevices)
        {
            foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in this.PowerSupplyLinkAssociations)
            {
                DomainDeviceBase device = powerSupplyLinkAssociation.BelridorParent as DomainDeviceBase;
                bool assigned = false;

                // The break right after Insert stops the foreach before it resumes over the list
                // it just changed. Going on would make the List enumerator throw.
                foreach (DomainDeviceBase powerAssginedDevices in orderedDevices)
                {
                    if (device.CompareDeviceByCalculatedSortOrder(powerAssginedDevices) <= 0)
                    {
                        // The new device goes in front of the first placed device it compares at
                        // or below. When there is none, it is appended after the loop.
                        orderedDevices.Insert(orderedDevices.IndexOf(powerAssginedDevices), device);
                        assigned = true;
                        break;
                    }
                }

                if (!assigned)
                    orderedDevices.Insert(orderedDevices.Count, device);


                // The supply's own node is taken out of the working list so the unpowered pass
                // does not place it a second time.
                if (device.LinkNodeToCommunicationsMasterDevice != null)
                    linkNodeCollection.Remove(device.LinkNodeToCommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Checks every assigned node, the owner included, and returns false at the first node
        /// found at this address. With no nodes, every address is free.
        /// </summary>
        public bool IsAddressFree(uint address)
        {
            // Check whether any of the link nodes assigned to the link is already at this address
            foreach (LinkNode linkNode in AssignedLinkNodes)
            {
                if (linkNode.AddressOnLink == address)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Searches start to end inclusive and returns the lowest free address, using uint.MaxValue
        /// to mean none. That value also comes back when start is 0, end exceeds the node maximum,
        /// start is greater than end, or every address is taken. Example: nodes at 1, 2 and 4 with
        /// range 1 to 10 give 3.
        /// </summary>
        protected uint GetFirstFreeAddress(uint startAddress, uint endAddress)
        {
            uint firstFreeAddress = uint.MaxValue;

            if (startAddress < 1 || endAddress > GetMaximumNumberOfLinkNodes())
                return firstFreeAddress;

            // Each step calls IsAddressFree, which scans all nodes, so the cost is the range
            // length times the node count.
            for (uint address = startAddress; address <= endAddress; address++)
            {
                if (IsAddressFree(address))
                {
                    firstFreeAddress = address;
                    break;
                }
            }
            return firstFreeAddress;
        }

        /// <summary>
        /// Chooses an address range from the link type and the device's family and product, then
        /// runs the range search. A result of uint.MaxValue means nothing is free in that range.
        /// </summary>
        public virtual uint GetFirstFreeAddress(LinkNode linkNodeToBeAssigned)
        {
            uint startAddress = default;
            uint endAddress = default;

            LinkType linkType = LinkInfo.LinkType;
            GetOwnerLinkNode();

            if (linkType.IsRFLink())
            {
                // This is a direct cast, so on an RF link the node's parent must be a
                // DomainDeviceBase or an InvalidCastException is thrown.
                DomainDeviceBase deviceToBeLinked = (DomainDeviceBase)linkNodeToBeAssigned.BelridorParent;

                DeviceFamily deviceFamilyOnLink = deviceToBeLinked.DeviceFamilyType;
                DeviceProduct deviceProductTypeOnLink = deviceToBeLinked.DeviceProductType;

                // These two family and product pairs may only use address 1. If address 1 is
                // taken, the result is uint.MaxValue rather than some other address.
                if ((deviceFamilyOnLink == DeviceFamily.DaliWallstation && deviceProductTypeOnLink == DeviceProduct.PicoDaliControl) 
                    ||
                    (deviceFamilyOnLink == DeviceFamily.QsRfControlStation && deviceProductTypeOnLink == DeviceProduct.PicoControl))
                {
                    // Moved to be a special case as find the next available address never selects nodes assigned to 2 button advanced picos.
                    startAddress = 1;
                    endAddress = 1;
                }
                else
                {
                    // QsRf control stations of these three products use 2 to 5. Every other RF
                    // device starts at 6, above both reserved ranges.
                    if(deviceFamilyOnLink == DeviceFamily.QsRfControlStation
                        && (deviceProductTypeOnLink == DeviceProduct.PicoDaliControl
                            || deviceProductTypeOnLink == DeviceProduct.HybridWorkstationDesignerKeypad
                            || deviceProductTypeOnLink == DeviceProduct.SeeTouchKeypad))
                    {
                        startAddress = 2;
                        endAddress = 5;
                    }
                    else
                    {
                        startAddress = 6;
                        endAddress = GetMaximumNumberOfLinkNodes();
                    }
                }
            }
            else
            {
                // Non-RF links use the full range starting at 1, with no reserved addresses.
                startAddress = 1;
                endAddress = GetMaximumNumberOfLinkNodes();
            }
                return GetFirstFreeAddress(startAddress, endAddress);
        }

        /// <summary>
        /// Assigns a Link Node to the Link.
        /// </summary>

        public virtual void AssignLinkNode(LinkNode linkNode)
        {
            // This overload has no address of its own; it asks GetAddressOnLinkFor for one and
            // passes it to the command.
            AssignLinkNode(linkNode, GetAddressOnLinkFor(linkNode));
        }


        /// <summary>
        /// The command performs the assignment with the given address, which may be null.
        /// NumberOfRepeaters is raised afterwards, once the node is on the link.
        /// </summary>
        public void AssignLinkNode(LinkNode linkNode, uint? addressOnLink)
        {
            AssignToLinkCommand assignLinkNodeCommand = new(linkNode, this, addressOnLink);
            assignLinkNodeCommand.Execute();
            RaisePropertyChangeAndMarkDirty("NumberOfRepeaters");
        }

        /// <summary>
        /// Same as the overload above, except that the sort order is also passed to the command.
        /// </summary>
        public void AssignLinkNode(LinkNode linkNode, uint? addressOnLink, int sortOrder)
        {
            AssignToLinkCommand assignLinkNodeCommand = new(linkNode, this, addressOnLink, sortOrder);
            assignLinkNodeCommand.Execute();
            RaisePropertyChangeAndMarkDirty("NumberOfRepeaters");
        }


        /// <summary>
        /// Unassigns a Link Node from the Link.
        /// </summary>
        public void UnassignLinkNode(LinkNode linkNode)
        {
            // Unassigning raises NumberOfRepeaters just as assigning does, so the notification
            // matches both directions.
            UnassignItemCommand unassignLinkNodeCommand = new(this, linkNode);
            unassignLinkNodeCommand.Execute();
            RaisePropertyChangeAndMarkDirty("NumberOfRepeaters");
        }


        /// <summary>
        /// Enclosures are assigned without an address, and unlike node assignment no repeater
        /// notification is raised.
        /// </summary>
        public void AssignEnclosure(DomainObjectBase enclosure)
        {
            AssignToLinkCommand assignEnclosureCommand = new(enclosure, this);
            assignEnclosureCommand.Execute();
        }

        /// <summary>
        /// The int index is cast to uint? for the command, and a null index stays null.
        /// </summary>
        private void AssignEnclosure(DomainObjectBase enclosure, int? indexOnLink)
        {
            AssignToLinkCommand assignEnclosureCommand = new(enclosure, this, (uint?)indexOnLink);
            assignEnclosureCommand.Execute();
        }

        public void UnassignEnclosure(ProjectDomainObjectBase enclosure)
        {
            UnassignItemCommand unassignEnclosureCommand = new(this, enclosure);
            unassignEnclosureCommand.Execute();
        }

        /// <summary>
        /// Skips RadioRa2Vcrx links entirely and returns an empty list for them. Otherwise collects
        /// zones from non-owner devices' zone control UIs that have an assigned zone marked remote.
        /// There is no de-duplication, so a zone reached through two UIs appears twice.
        /// </summary>
        private ReadOnlyCollection<Zone> GetRemotelyAssignedZones()
        {
            List<Zone> remotelyAssignedZones = new();
            if (LinkInfo.LinkType != LinkType.RadioRa2Vcrx)
            {
                foreach (LinkNode linkNode in GetAssignedLinkNodes())
                {
                    if (linkNode.LinkNodeInfo.IsLinkOwner == false)
                    {
                        // Each node's parent is read as a DomainDeviceBase and its zone control
                        // UIs are walked.
                        DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;
                        foreach (ZoneControlUI zoneControlUI in device.ChildZoneControlUIs)
                        {
                            if (null != zoneControlUI.AssignedZone && true == zoneControlUI.IsRemoteZone)
                            {
                                remotelyAssignedZones.Add(zoneControlUI.AssignedZone);
                            }
                        }
                    }
                }
            }
            return remotelyAssignedZones.AsReadOnly();
        }

        /// <summary>
        /// GetAssignedZones: Returns all the zones assigned to the resident Zone bearing devices on the current link.
        /// </summary>
        /// <returns>A read only collection of zones that belong to the resident ZoneBearingDevices on the current link</returns>
        public virtual ReadOnlyCollection<Zone> GetAssignedZones()
        {
            return GetAssignedZonesList().AsReadOnly();
        }

        /// <summary>
        /// Only link types that allow zone assignment yield zones; all others give an empty list.
        /// Non-owner nodes are visited in AddressOnLink order, so zones come out grouped by device
        /// address, each kept at its first appearance, and nulls are dropped.
        /// </summary>
        private List<Zone> GetAssignedZonesList()
        {
            List<Zone> assignedZones = [];
            if (LinkInfo.LinkType.IsApplicableForZoneAssignment())
            {
                foreach (LinkNode resident in GetAssignedLinkNodes().OrderBy(ln => ln.AddressOnLink))
                {
                    if (resident.LinkNodeInfo.IsLinkOwner == false)
                    {
                        DomainDeviceBase device = resident.BelridorParent as DomainDeviceBase;
                        //Uses ZoneInterface here as it might be managed on guest uis
                        foreach (Zone zone in device.GetAssignedZones())
                        {
                            // The Contains check is linear, so de-duplication is quadratic in the
                            // number of zones.
                            if (null != zone && false == assignedZones.Contains(zone))
                                assignedZones.Add(zone);
                        }
                    }
                }
            }

            return assignedZones;
        }

        public ReadOnlyCollection<Zone> GetAssignedNonShadeZones()
        {
            // Filters the de-duplicated zone list, keeping only zones whose control type is not a
            // shade type.
            return GetAssignedZones().
                Where(zone => !zone.ControlType.IsShadeControlType()).
                ToList().AsReadOnly();
        }
        public ReadOnlyCollection<SwitchLeg> GetAssignedNonShadeSwithLegs(bool includeRemoteZonesSwl = true)
        {
            // The flag is passed on unchanged, so remote zones' switch legs are included unless
            // the caller turns this off.
            return GetAssignedSwitchLegsOnLink(includeRemoteZonesSwl).
                Where(switchLeg => !switchLeg.ControlType.IsShadeControlType()).
                ToList().AsReadOnly();
        }

        /// <summary>
        /// Returns Non Shade Switch Legs + Emitters that are assigned to the LAP Link
        /// </summary>
        /// <returns>A read only collection of Non Shade Switch Legs + Emitters that belong to the resident ZoneBearingDevices on the current link</returns>
        internal ReadOnlyCollection<IZonable> GetAssignedLightingLoads(bool includeRemoteZones = true)
        {
            // Switch legs come first and emitters are appended after them, which sets the order of
            // the result.
            var loadList = new List<IZonable>(GetAssignedNonShadeSwithLegs(includeRemoteZones));

            // Add all Emitters assigned to the Link
            loadList.AddRange(GetAssignedEmitters());

            // Distinct drops loads that appear both as a switch leg and as an emitter, by their
            // own equality, and keeps the first occurrence.
            return loadList.Distinct().ToList().AsReadOnly();
        }
       
        /// <summary>
        /// Returns Emitters that are assigned to the LAP Link
        /// </summary>
        /// <returns>A read only collection of Emitters that belong to the resident Enclosure Devices on the current link</returns>
        internal ReadOnlyCollection<Emitter> GetAssignedEmitters()
        {
            // Deleted nodes and the owner node are skipped, and only parents that are
            // EnclosureDevice contribute. Distinct removes emitters reported by more than one
            // enclosure device.
            return GetAssignedLinkNodes().Where(ln => !ln.IsDeleted && ln.LinkNodeInfo.IsLinkOwner == false)
                                         .Select(ln => ln.BelridorParent)
                                         .OfType<EnclosureDevice>()
                                         .SelectMany(d => d.GetAssignedEmitters())
                                         .Distinct()
                                         .ToList().AsReadOnly();
        }

        /// <summary>
        /// Returns the number of slots occupied by emitters and zones
        /// </summary>
        /// <returns>An integer with the count of zone slots occupied</returns>
        public virtual int NumberOfOccupiedZoneSlotsOnLink
        {
            get
            {
                int zoneSlotsOccupied = 0;

                // RadioRa3 counts non-CCO zones plus one slot per RadioRa2Vcrx node; for example,
                // 12 zones of which 2 are CCO, plus one Vcrx node, give 11. Other types count
                // every assigned zone plus the slots that devices report as unoccupied; for
                // example, 8 zones and devices reporting 1 and 2 give 11.
                if (LinkInfo.LinkType == LinkType.RadioRa3)
                    zoneSlotsOccupied = GetAssignedNonCCOZones().Count + GetRadioRA2VCRXAssignedDevices().Count;
                else
                    zoneSlotsOccupied = GetAssignedZones().Count + GetUnoccupiedZoneSlotsCountForAssignedDevices();

                return zoneSlotsOccupied;
            }
        }

        public ReadOnlyCollection<Zone> GetAssignedNonCCOZones()
        {
            return GetAssignedZones().
                Where(zone => !zone.ControlType.IsCCOControlType()).
                ToList().AsReadOnly();
        }


        public ReadOnlyCollection<LinkNode> GetRadioRA2VCRXAssignedDevices()
        {
            // Includes every assigned node, the owner too, whose parent's device class is
            // RadioRa2Vcrx. The cast throws if any parent is not a DomainDeviceBase.
            return AssignedLinkNodes.
                Where(linkNode => ((DomainDeviceBase)linkNode.BelridorParent).DeviceClassType == DeviceClass.RadioRA2VCRX).
                ToList().AsReadOnly();
        }

        private int GetUnoccupiedZoneSlotsCountForAssignedDevices()
        {
            // Sums over all assigned nodes including the owner, casting each parent, so a parent
            // that is not a DomainDeviceBase throws here too.
            int count = 0;
            foreach (LinkNode linkNode in AssignedLinkNodes)
            {
                DomainDeviceBase attachedDevice = (DomainDeviceBase)linkNode.BelridorParent;

                count += attachedDevice.GetUnoccupiedZoneSlotsOnLink();
            }

            return count;
        }
        /// <summary>
        /// Returns a read only collection of LinkNodes assigned to a Link.
        /// </summary>
        public ReadOnlyCollection<LinkNode> GetAssignedLinkNodes()
        {
            return AssignedLinkNodes.GetContents();
        }

        /// <summary>
        /// Use this if need single list of all Activatables on the LAP Link
        /// </summary>
        public IEnumerable<IActivatableObject> GetAssignedActivatables()
        {
            List<IActivatableObject> activatableObjects = [];

            // The owner node is excluded, and parents that do not implement IActivatableObject are
            // skipped.
            GetAssignedLinkNodes().Where(ln => ln.LinkNodeInfo.IsLinkOwner == false).ForEach(ln =>
            {
                if (ln.BelridorParent is IActivatableObject activatableObject)
                    activatableObjects.Add(activatableObject);
            });

            return activatableObjects;
        }

        public bool IsAnyActivatedActivatablesAssignedOnLink()
        {
            // The full list is built first, then Any stops at the first activatable whose serial
            // number state is Verified.
            bool isAnyActivatedActivatablesAssigned = GetAssignedActivatables().Any(activatable => activatable.SerialNumberState == SerialNumberState.Verified);

            return isAnyActivatedActivatablesAssigned;
        }


        /// <summary>
        /// Returns an Observable read only collection of LinkNodes assigned to a Link.
        /// </summary>
        public BelridorObservableReadOnlyCollection<LinkNode> ObservableAssignedLinkNodes
        {
            get
            {
                return AssignedLinkNodes.GetObservableContents();
            }
        }
        public BelridorObservableReadOnlyCollection<Zone> ObservableAssignedZones
        {
            get
            {
                // A new collection is built from a freshly computed zone list on every get. Each
                // read is therefore a separate snapshot under the "AssignedZones" name, not one
                // shared instance.
                return new BelridorObservableReadOnlyCollection<Zone>(GetAssignedZonesList(), this, "AssignedZones");
            }
        }

        /// <summary>
        /// GetOwnerLinkNode: Returns the owner Link node for the Link
        /// </summary>
        /// <returns>The LinkNode that is tagged as the owner of the Link</returns>
        public LinkNode? GetOwnerLinkNode()
        {
            // Guards against the node list not existing yet, returning null just as when no owner
            // node is found.
            if (AssignedLinkNodes == null)
                return null;

            foreach (LinkNode linkNode in AssignedLinkNodes.GetContents())
            {
                // Returns the first owner node in list order; any later owners are ignored.
                if (linkNode.LinkNodeInfo.IsLinkOwner == true)
                    return linkNode;
            }

            return null;
        }

        //PID: 42703 HVAC Support
        public int GetNumberOfDevicesOnViveLink()
        {
            // The four sensor types are combined into one bit mask, so a sensor matching any of
            // them is counted.
            var sensorTypes = SensorTypes.Antenna | SensorTypes.Occupancy | SensorTypes.StpDragAction | SensorTypes.ThermostatSystem;

          // The total is non-owner nodes plus sensors matching the mask, with the owner never
          // counted. For example, 4 non-owner nodes and 3 matching sensors give 7.
          return  ObservableAssignedLinkNodes.Count(ln => !ln.LinkNodeInfo.IsLinkOwner)
                     + GetAssignedSensorsOnLink(sensorTypes).Count;
        }


        /// <summary>
        /// Puts an already loaded child straight into its list without a command, and only these
        /// three object types are accepted. Nodes and power supply associations also record their
        /// parent device in devicesOnLink when floor plans are supported. Short-form maps never do.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            bool loadDevice = false;

            switch (child.ObjectType)
            {
                case ObjectType.LinkNode:
                case ObjectType.LinkNodeForRF:
                    AssignedLinkNodes.LoadItem((LinkNode)child);
                    loadDevice = true;
                    break;
                case ObjectType.ShortFormPropertyAddressMap:
                    AssignedShortFormPropertyAddressMaps.LoadItem((ShortFormPropertyAddressMap)child);
                    break;
                case ObjectType.PowerSupplyLinkAssociation:
                    Members.LoadItem((PowerSupplyLinkAssociation)child);
                    loadDevice = true;
                    break;
                default:
                    // Any other object type throws, so a misrouted child stops the load instead of
                    // being dropped.
                    throw new BelridorInvalidArgumentException(I18NStringKey.LoadingItemIsNotAllowed, typeof(Link).ToString());
            }

            if ((GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported()))
            {
                // The Contains check keeps each device once, even when both a node and a power
                // association of it are loaded.
                if (loadDevice && child.BelridorParent is DomainDeviceBase && !devicesOnLink.Contains((DomainDeviceBase)child.BelridorParent))
                {
                    devicesOnLink.Add((DomainDeviceBase)child.BelridorParent);
                    // The list is re-sorted after every addition so devicesOnLink stays ordered by
                    // OrderOnCommunicationLink. OrderBy is stable, so devices with equal values
                    // keep the order they were added in.
                    devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();

                    // The group numbers are recalculated every time a new device joins, so they
                    // follow the re-sorted list.
                    RecalculatePowerAssignmentGroupNumber();
                }
            }
        }

        internal void AssignPowerSupplyLinkAssociation(PowerSupplyLinkAssociation powerSupplyLinkAssociation)
        {
            AssignItemCommand assignPowerSupplyLinkAssociationCommand = new(this, powerSupplyLinkAssociation);
            assignPowerSupplyLinkAssociationCommand.Execute();
        }

        internal void UnassignPowerSupplyLinkAssociation(PowerSupplyLinkAssociation powerSupplyLinkAssociation)
        {
            UnassignItemCommand unassignPowerSupplyLinkAssociationCommand = new(this, powerSupplyLinkAssociation);
            unassignPowerSupplyLinkAssociationCommand.Execute();
        }

        #region Device Assignment

        internal void AssignDeviceInternal(DomainDeviceBase device)
        {
            // Picks the first node that is not the owner and is compatible with this link's type;
            // it may be null.
            LinkNode? linkNode = device.ChildLinkNodes.FirstOrDefault(ln =>
                                                                        !ln.LinkNodeInfo.IsLinkOwner &&
                                                                        ln.IsCompatibleWithLinkType(LinkInfo.LinkType));

            // The enclosure check comes first, so a device in such an enclosure causes the whole
            // enclosure to be assigned even when it has a suitable node of its own.
            if (device.BelridorParent is Enclosure enclosure && enclosure.ShouldBeAssignedAsSingleUnit())
            {
                AssignEnclosure(enclosure);
            }
            else
            {
                if (linkNode != null)
                {
                    AssignLinkNode(linkNode);
                }
                else
                {
                    // Only a device with no nodes at all, with power supply info, and not a
                    // plug-in power supply is assigned as a power supply. A device whose nodes all
                    // fail the compatibility test is left unassigned.
                    if (device.ChildLinkNodes.Count == 0 && device.ModelInfo.PowerSupplyInfo != null && !device.IsDeviceSpecificPluginPowerSupply)
                        AssignPowerSupplyDevice(device);
                }
            }
        }


        #endregion
        private void SetAssociatedArea(Area newAssociatedArea)
        {
            // The cast to object forces a reference comparison, avoiding any overloaded equality.
            // Setting the same instance again therefore raises no change and does not mark the
            // link dirty.
            if ((object)AssociatedArea != (object)newAssociatedArea)
            {
                _ = AssociatedArea;
                AssociatedArea = newAssociatedArea;

                RaisePropertyChangeAndMarkDirty("AssociatedArea");
            }
        }

        //PID 42359 => Setters should be private because they create INCORRECT STATE of Objects
        private Area? GetAssociatedArea()
        {
            return AssociatedArea;
        }


        /// <summary>
        /// Used while loading: it sets the area with no property change and no dirty mark.
        /// </summary>
        private void LoadAssociatedArea(Area area)
        {
            AssociatedArea = area;
        }


        /// <summary>
        /// The unassign delegate is chosen once, from the area held at this moment. With no area it
        /// is the null delegate; otherwise it is UnassignLink bound to that particular area.
        /// </summary>
        void IAssociationObject<Link, Area>.SetAssociationCallback(AssociationCallbackMethods<Link, Area> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedArea,
                                               SetAssociatedArea,
                                               AssociatedArea == null ? callbackMethods.NullUnassignDelegate : AssociatedArea.UnassignLink,
                                               LoadAssociatedArea);
        }

        #region Assigned Short Form Property Address Maps

        /// <summary>
        /// Rebuilds the list of address maps from the database, leaving the dirty flags of the link
        /// and of each map as they were before the load.
        /// </summary>
        private void FetchAssignedShortFormPropertyAddressMapsForThisLink()
        {
            bool currentlyIsDirty = false;
            currentlyIsDirty = this.IsDirty;

            // A new list replaces the old one on every call, so earlier contents are dropped
            // rather than merged.
            assignedShortFormPropertyAddressMaps = new AssociationList<ShortFormPropertyAddressMap, Link>(this, "AssignedShortFormPropertyAddressMaps");
            // A new link has nothing stored yet, so the query is skipped and the list stays empty.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShrtFrmPropAddrMapForLink"))
                {
                    provider.Add("@LinkID", Id);

                    IBelridorDataReader sqlResultsetReader = provider.ExecuteReader();
                    while (sqlResultsetReader.Read())
                    {
                        // The cache returns the existing instance when the map is already loaded,
                        // so the same object is shared rather than duplicated.
                        ShortFormPropertyAddressMap? shortFormMap = ShortFormPropertyAddressMap.CreateNewIfNotInCacheElseReturnCachedVersion(sqlResultsetReader);
                        if (shortFormMap != null)
                        {
                            // The map's dirty state is saved first, so it can be restored after
                            // LoadItemInternal adds the map to the list.
                            bool isShortFormMapDirty = shortFormMap.IsDirty;

                            LoadItemInternal(shortFormMap);

                            if (!isShortFormMapDirty)
                            {
                                shortFormMap.MarkClean(); // there should be no need to mark it as dirty
                            }
                        }
                    }
                }
            }

            // A link that was clean before the load is marked clean again, so loading does not
            // look like an edit; a link that was already dirty stays dirty.
            if (!currentlyIsDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// AssignShortFormPropertyAddressMap: Assigns a short form property address map to the link
        /// This API should be used internally by Gulliver only.
        /// </summary>
        /// <param name="shortFormPropertyAddressMap"> The short form property address map being assigned to the link</param>
        public void AssignShortFormPropertyAddressMap(ShortFormPropertyAddressMap shortFormPropertyAddressMap)
        {
            AssignItemCommand assignShortFormPropertyAddressMapCommand = new(this, shortFormPropertyAddressMap);
            assignShortFormPropertyAddressMapCommand.Execute();
        }

        /// <summary>
        /// The property address is set before the command runs, so the assignment already sees the
        /// new address.
        /// </summary>
        public void AssignShortFormPropertyAddressMap(ShortFormPropertyAddressMap shortFormPropertyAddressMap, byte propertyAddressOnLink)
        {
            shortFormPropertyAddressMap.PropertyAddress = propertyAddressOnLink;
            AssignShortFormPropertyAddressMap(shortFormPropertyAddressMap);
        }

        /// <summary>
        /// UnassignShortFormPropertyAddressMap: Unassigns a short form property address map from the link
        /// This API should be used internally by Gulliver only.
        /// </summary>
        public void UnassignShortFormPropertyAddressMap(ShortFormPropertyAddressMap shortFormPropertyAddressMap)
        {
            UnassignItemCommand unassignShortFormPropertyAddressMapCommand = new(this, shortFormPropertyAddressMap);
            unassignShortFormPropertyAddressMapCommand.Execute();
        }

        /// <summary>
        /// GetAssignedShortFormPropertyAddressMaps: Returns all the short form property address maps assigned to a link
        /// </summary>
        /// <returns> A read only collection of short form property address maps</returns>
        public ReadOnlyCollection<ShortFormPropertyAddressMap> GetAssignedShortFormPropertyAddressMaps()
        {
            return AssignedShortFormPropertyAddressMaps.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ShortFormPropertyAddressMap> ObservableAssignedShortFormPropertyAddressMaps
        {
            get
            {
                return AssignedShortFormPropertyAddressMaps.GetObservableContents();
            }
        }

        #endregion

        public bool IsTimeClockAreaFuncitonSupported()
        {
            // Returns true for the listed link types. SelvLbus qualifies only with a
            // Homeworks-family control station device on the link, and RadioRa2 only with a
            // SeeTouchUIForRa2Panel enclosure device; every other case is false.
            if (LinkInfo.LinkType == LinkType.QSLink ||
                LinkInfo.LinkType == LinkType.BaseStation ||
                LinkInfo.LinkType.IsPowerPanelLink() ||
                LinkInfo.LinkType == LinkType.EthernetLink ||
                LinkInfo.LinkType == LinkType.Rs232Link ||
                (LinkInfo.LinkType == LinkType.SelvLbusLink && DevicesOnLink.Any(device => device.ModelInfo.ControlStationDeviceInfo != null &&
                device.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.HomeWorks)) ||
                (LinkInfo.LinkType == LinkType.RadioRA2 &&
                DevicesOnLink.Any(device => device.ModelInfo.EnclosureDeviceInfo != null &&
                device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SeeTouchUIForRa2Panel)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// AssignPowerSupplyDevice: Assigns a power supply device to a link
        /// </summary>
        /// <param name="device">The device instance to be set as the power supply to a link</param>
        public void AssignPowerSupplyDevice(ILinkAssignable device)
        {
            // Devices that are not a DomainDeviceBase are silently ignored. Otherwise the device
            // itself creates its association to this link.
            if (device is DomainDeviceBase domainDevice)
                (domainDevice).AddNewPowerSupplyLinkAssociation(this);
        }

        /// <summary>
        /// UnassignPowerSupplyDevice: Unassigns a power supply device from a link
        /// </summary>
        /// <param name="device">The device instance to be unassigned</param>
        public void UnassignPowerSupplyDevice(ILinkAssignable device)
        {
            // Associations are matched by the parent's Id. The cast throws if the device does not
            // implement that identifier interface.
            foreach (PowerSupplyLinkAssociation association in PowerSupplyLinkAssociations)
            {
                if (association.BelridorParent.Id == ((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)device).Id)
                {
                    // The break ends the loop right after the delete, so at most one association
                    // is removed and iteration does not continue over a collection the delete may
                    // have changed.
                    association.Delete();
                    RaisePropertyChangeAndMarkDirty("TotalPowerSupplyAvailableOnLink");
                    RaisePropertyChangeAndMarkDirty("TotalPowerConsumedOnLink");
                    break;
                }
            }
        }

        /// <summary>
        /// Swaps device's location with target location on LAP Link.
        /// </summary>
        /// <param name="deviceToMove">Device assigned where the swap was initiated</param>
        /// <param name="deviceAtTargetLocation">Device assigned where the swap was targeted</param>
        public void ReArrangeDevicesOnLink(ILinkAssignable deviceToMove, ILinkAssignable deviceAtTargetLocation, PowerSupplyOutput powerSupplyOutPutAtTargetLocation)
        {
            try
            {
                // The flag stays false only while the command runs; the finally block sets it back
                // to true even if the command throws.
                allowShadeToMoveInPowerSupplyGroup = false; // By Default Shades not allowed to move into PowerSupply group. As per Requirement 
                // When floor plans are not supported nothing is reordered, and the only effect is
                // setting the flag and restoring it.
                if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
                {
                    ReOrderDevicesOnLinkCommand reOrderDevicesOnLinkCommand = new(this,
                                                                                  deviceToMove,
                                                                                  deviceAtTargetLocation,
                                                                                  powerSupplyOutPutAtTargetLocation);
                    reOrderDevicesOnLinkCommand.Execute();
                }
            }
            finally
            {
                allowShadeToMoveInPowerSupplyGroup = true;
            }
        }
    }
}
