/*
 * Keeps the ordered device list of a wired link consistent when a device is added, and answers
 * queries about what is assigned on the link. On a green link with power recalculation allowed,
 * the reorder method places new power supplies and power-drawing devices next to a suitable supply
 * of the same area. It then hands runs of unpowered devices to that supply through the assignment
 * helpers and renumbers the power assignment groups. Every placement works the same way: the
 * device order numbers after an anchor are shifted up by one, the new device takes the gap, and
 * the list is re-sorted by order number. The query methods walk the link's active, non-owner link
 * nodes and collect sensors, switch legs, emitters and zonables, removing duplicates where asked.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.SQLiteDataReaders;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Link class represents the link component of a system
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        #region Link Methods

        #region Methods


        /// <summary>
        /// Reorders the devices on adding new device on link
        /// </summary>
        /// <param name="deviceAdded">Device Added</param>
        private void ReOrderDevicesOnAddingNewDeviceOnLink(DomainDeviceBase deviceAdded)
        {
            // Cleared for the whole reorder and set again at the end, so anything that checks this
            // flag sees it off while order numbers are being shifted.
            allowShadeToMoveInPowerSupplyGroup = false;
            // A device already on the list, or a call made while skipReordering is set, leaves the
            // list and all order numbers unchanged.
            if (!devicesOnLink.Contains(deviceAdded) && !skipReordering)
            {
                devicesOnLink.Add(deviceAdded);
                // Most devices are first appended at the end, so with 7 devices already listed the
                // new one gets order 8. The device that owns the link keeps its existing order
                // number unless it is a subnet bridge or the link type is owner-less.
                if (deviceAdded.ObjectType == ObjectType.SUBNET_BRIDGE || linkInfo.LinkType.IsOwnerLess()
                    || GetOwnerLinkNode().BelridorParent != deviceAdded)
                    deviceAdded.OrderOnCommunicationLink = devicesOnLink.Count;
                // Re-sorting makes list position match order number, which the FindLast, Reverse
                // and TakeWhile searches below depend on.
                devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();
                // Bug fix 55354 add 24 circuit link adding ADJ device DONT automatically add enough PSU for the 25th device
                if (this.allowRecalculatePowerAssignment && this.linkInfo.LinkType == Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.GreenLink)
                {
                    // A newly added power supply is placed after the last supply group of its
                    // area, or before the first suitable unpowered device if its area has no
                    // supply yet.
                    if (IsPowerSupplyDevice(deviceAdded))
                    {
                        DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
                        // The filter order < devicesOnLink.Count skips whatever holds the last
                        // slot, normally the device just appended, so a supply cannot pick itself
                        // as the anchor.
                        DomainDeviceBase lastPowerSupplyOfSameArea = devicesOnLink.OfType<DomainDeviceBase>().ToList().FindLast(device => device.GetAncestorObject(ObjectType.Area).Id == areaOfDeviceAdded.Id && IsPowerSupplyDevice(device) && device.OrderOnCommunicationLink < devicesOnLink.Count);
                        if (lastPowerSupplyOfSameArea != null)
                        {
                            int minorderNumberInGroupLastPowerSupplyOfSameArea = lastPowerSupplyOfSameArea.OrderOnCommunicationLink;
                            int maxOrderNumberInGroupLastPowerSupplyOfSameArea = lastPowerSupplyOfSameArea.OrderOnCommunicationLink;
                            // Both bounds start at the supply's own order, and the helper widens
                            // them to the whole power assignment group that supply heads.
                            GetMinMaxOrderNumberInPowerAssignmentGroup(lastPowerSupplyOfSameArea, ref minorderNumberInGroupLastPowerSupplyOfSameArea, ref maxOrderNumberInGroupLastPowerSupplyOfSameArea);
                            // The trailing ToList forces the lazy Select to run, so every device
                            // after the group really gets its order number raised by one.
                            devicesOnLink.Where(device => device.OrderOnCommunicationLink > maxOrderNumberInGroupLastPowerSupplyOfSameArea).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                            // With the anchor group spanning 3 to 6, devices 7 to 10 become 8 to
                            // 11 and the new supply takes 7, directly below its area's last group.
                            deviceAdded.OrderOnCommunicationLink = maxOrderNumberInGroupLastPowerSupplyOfSameArea + 1;
                            // Once the supply is in place, the unpowered devices of its area are
                            // attached to it and moved under it.
                            AssignUnpoweredDevicesOfAreaToPowerSupply(deviceAdded);
                        }
                        else
                        {
                            // With no supply in the area, the new supply is inserted before the
                            // first unpowered device that is either in its own area or sorts after
                            // it.
                            DomainDeviceBase deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted = null;
                            Area currentArea = deviceAdded.GetAncestorObject(ObjectType.Area) as Area;
                            // Subnet bridges and QSGW default shade supplies are never used as
                            // insertion anchors.
                            foreach (DomainDeviceBase deviceonLink in devicesOnLink.Where(device => device.ObjectType != ObjectType.SUBNET_BRIDGE && !IsDefaultShadePowerSupplyOfQP4(device)))
                            {
                                Area deviceOnLinkparentArea = deviceonLink.GetAncestorObject(ObjectType.Area) as Area;
                                // Devices that already draw from a supply output are passed over,
                                // so the new supply never splits an existing power group.
                                if (deviceonLink.PowerSupplyOutputAssignedTo == null )
                                {
                                    // The first unpowered device of the same area wins at once,
                                    // even if other devices would sort earlier.
                                    if (deviceOnLinkparentArea.Id == currentArea.Id)
                                    {
                                        deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted = deviceonLink;
                                        break;
                                    }
                                    else if (deviceonLink.CompareDeviceByCalculatedSortOrder(deviceAdded) > 0)
                                    {
                                        deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted = deviceonLink;
                                        break;
                                    }
                                }
                            }
                            // If no anchor is found, the supply stays at the end where it was
                            // appended. The added device can itself be the match when nothing else
                            // qualifies, and then the shift and the minus one leave its place
                            // unchanged.
                            if (deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted != null)
                            {
                                // Every device from the anchor onward moves up one, including the
                                // anchor, so the anchor's old number is free for the new supply.
                                devicesOnLink.Where(device => device.OrderOnCommunicationLink >= deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted.OrderOnCommunicationLink).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                                // If the anchor was at 5, it is now at 6 and the new supply takes
                                // 5.
                                deviceAdded.OrderOnCommunicationLink = deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted.OrderOnCommunicationLink - 1;
                            }
                            // This runs in both cases, so a supply added to an area with no other
                            // supply still collects that area's unpowered devices.
                            AssignUnpoweredDevicesOfAreaToPowerSupply(deviceAdded);
                        }
                    }
                    else if (deviceAdded.GetChildPowerSupplyOutput(this).Count == 0
                        && deviceAdded.PowerDrawFromLink > 0 && deviceAdded.PowerSupplyOutputAssignedTo == null)
                    {
                        // This branch handles a device that has no power outputs of its own on
                        // this link, draws power from the link and has no supply yet.
                        DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
                        // Candidate supplies are those of the same area, again excluding the
                        // device in the last slot.
                        IEnumerable<DomainDeviceBase> completeAreaList = devicesOnLink.OfType<DomainDeviceBase>().Where(device => device.GetAncestorObject(ObjectType.Area).Id == areaOfDeviceAdded.Id && IsPowerSupplyDevice(device) && device.OrderOnCommunicationLink < devicesOnLink.Count);
                        // On a shade power link or the first link of a QP2, subnet bridges are not
                        // offered as supplies for the new device.
                        if (IsShadePowerLink || IsFirstLinkOfQP2 ) 
                        {
                            completeAreaList = completeAreaList.Where(device=> device.ObjectType != ObjectType.SUBNET_BRIDGE);
                        }

                        if (completeAreaList.Count() > 0)
                        {
                            PowerSupplyOutput firstPowerSupplyOutput = null;
                            DomainDeviceBase firstPowerSupply = null;

                            // Because the list is sorted, reversing it tries the highest-ordered
                            // supply of the area first.
                            completeAreaList = completeAreaList.Reverse();
                            foreach (DomainDeviceBase powerSupply in completeAreaList)
                            {
                                foreach (PowerSupplyOutput powerSupplyOutput in powerSupply.GetChildPowerSupplyOutput(this))
                                {
                                    // An output is chosen only if it has power left for the device
                                    // and the device is compatible with the supply. The first
                                    // output that passes ends both loops.
                                    if (powerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceAdded) && deviceAdded.PowerDrawFromLink > 0 && deviceAdded.IsDeviceCompatibleWithPowerSupply(powerSupply) && powerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceAdded))
                                    {
                                        if (deviceAdded.PowerSupplyOutputAssignedTo == null || !devicesOnLink.Contains(deviceAdded.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase))
                                        {
                                            firstPowerSupplyOutput = powerSupplyOutput;
                                            firstPowerSupply = powerSupply;
                                            break;
                                        }
                                    }
                                }
                                if (firstPowerSupplyOutput != null)
                                    break;
                            }
                            if (firstPowerSupplyOutput != null)
                            {
                                // The group bounds are read before the device is assigned, so the
                                // maximum is the group's last member before the new device joins.
                                int minOrderNumberInGroupOfPowerSupply = firstPowerSupply.OrderOnCommunicationLink;
                                int maxOrderNumberInGroupOfPowerSupply = firstPowerSupply.OrderOnCommunicationLink;
                                GetMinMaxOrderNumberInPowerAssignmentGroup(firstPowerSupplyOutput, ref minOrderNumberInGroupOfPowerSupply, ref maxOrderNumberInGroupOfPowerSupply);
                                // The device joins the chosen output, then takes the slot straight
                                // after that output's group while everything later moves up one.
                                firstPowerSupplyOutput.AssignPowerDrawnDevice(deviceAdded);
                                devicesOnLink.Where(device => device.OrderOnCommunicationLink > maxOrderNumberInGroupOfPowerSupply).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                                deviceAdded.OrderOnCommunicationLink = maxOrderNumberInGroupOfPowerSupply + 1;
                            }
                            else
                            {
                                // When no supply has room, the last supply of the area is used as
                                // the anchor. It always exists here because the candidate list
                                // above was not empty, and it only had bridges removed.
                                DomainDeviceBase powerSupply = devicesOnLink.OfType<DomainDeviceBase>().ToList().FindLast(device => device.GetAncestorObject(ObjectType.Area).Id == areaOfDeviceAdded.Id && device.OrderOnCommunicationLink < devicesOnLink.Count && IsPowerSupplyDevice(device));
                                int minOrderNumberInGroupOfPowerSupply = powerSupply.OrderOnCommunicationLink;
                                int maxOrderNumberInGroupOfPowerSupply = powerSupply.OrderOnCommunicationLink;
                                GetMinMaxOrderNumberInPowerAssignmentGroup(powerSupply, ref minOrderNumberInGroupOfPowerSupply, ref maxOrderNumberInGroupOfPowerSupply);
                                // Collects the unbroken run of unpowered, non-supply devices of
                                // the same area that follow that supply's group. The run stops at
                                // the first device that fails the test, and the added device
                                // itself never counts.
                                IList<ILinkAssignable> unpoweredDevicesOfSameArea = devicesOnLink.Where(device => device.OrderOnCommunicationLink > maxOrderNumberInGroupOfPowerSupply)
                                                                                                .TakeWhile(device => device.GetAncestorObject(ObjectType.Area).Id == areaOfDeviceAdded.Id && device.PowerSupplyOutputAssignedTo == null && !IsPowerSupplyDevice(device) && device != deviceAdded)
                                                                                                .OrderBy(device => device.OrderOnCommunicationLink)
                                                                                                .ToList();
                                ILinkAssignable lastUnpoweredDevicesOfSameArea = null;
                                if (unpoweredDevicesOfSameArea.Count > 0)
                                    lastUnpoweredDevicesOfSameArea = unpoweredDevicesOfSameArea.Last();
                                // With a run of unpowered devices present, the new device goes
                                // after its last member. For a run at 9 and 10, devices from 11
                                // move up and the new device takes 11.
                                if (lastUnpoweredDevicesOfSameArea != null)
                                {
                                    devicesOnLink.Where(device => device.OrderOnCommunicationLink > lastUnpoweredDevicesOfSameArea.OrderOnCommunicationLink).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                                    deviceAdded.OrderOnCommunicationLink = lastUnpoweredDevicesOfSameArea.OrderOnCommunicationLink + 1;
                                }
                                else
                                {
                                    // With no such run, the device sits directly after the
                                    // supply's group, still unpowered but kept next to its area's
                                    // supply.
                                    devicesOnLink.Where(device => device.OrderOnCommunicationLink > maxOrderNumberInGroupOfPowerSupply).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                                    deviceAdded.OrderOnCommunicationLink = maxOrderNumberInGroupOfPowerSupply + 1;
                                }
                            }
                        }
                        else
                        {
                            // With no supply in the area at all, the new device is placed before
                            // the first unpowered device that sorts after it, skipping bridges and
                            // QSGW default shade supplies.
                            DomainDeviceBase deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted = null;
                            foreach (DomainDeviceBase deviceonLink in devicesOnLink.Where(device => device.ObjectType != ObjectType.SUBNET_BRIDGE && !IsDefaultShadePowerSupplyOfQP4(device)).OfType<DomainDeviceBase>())
                            {
                                Area deviceOnLinkparentArea = deviceonLink.GetAncestorObject(ObjectType.Area) as Area;
                                if (deviceonLink.PowerSupplyOutputAssignedTo == null)
                                {
                                    if (deviceonLink.CompareDeviceByCalculatedSortOrder(deviceAdded) > 0)
                                    {
                                        deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted = deviceonLink;
                                        break;
                                    }
                                }
                            }
                            // When no such anchor exists, the else branch renumbers the whole list
                            // 1, 2, 3 and so on by its current position, which also closes any
                            // gaps.
                            if (deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted != null)
                            {
                                devicesOnLink.Where(device => device.OrderOnCommunicationLink >= deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted.OrderOnCommunicationLink).Select(device => device.OrderOnCommunicationLink = device.OrderOnCommunicationLink + 1).ToList();
                                deviceAdded.OrderOnCommunicationLink = deviceOnLinkBeforeWhichTheAdddDeviceWoudlbeInserted.OrderOnCommunicationLink - 1;
                            }
                            else
                                devicesOnLink.Select((device, index) => device.OrderOnCommunicationLink = index + 1).ToList();
                        }
                    }
                    // Re-sorting after the shifts keeps list position equal to order number before
                    // the group numbers are recalculated.
                    devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();

                    // Group numbers are rebuilt only on the green link path, after all order
                    // numbers are final.
                    RecalculatePowerAssignmentGroupNumber();
                }
            }
            // Set again whether or not the device was added or reordered.
            allowShadeToMoveInPowerSupplyGroup = true;
        }

        /// <summary>
        /// Check wether specific shade power supply
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsDefaultShadePowerSupplyOfQP4(ILinkAssignable device)
        {
            // True only for an EnclosureDevice whose parent enclosure is of type QSGW. Every other
            // device gives false.
            bool isDefaultShadePowerSupply = false;
            {
                if (device is EnclosureDevice enclosureDevice)
                {
                    var enclosure = enclosureDevice.BelridorParent as Enclosure;
                    if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSGW)
                        isDefaultShadePowerSupply = true;
                }
            }
            return isDefaultShadePowerSupply;
        }

        /// <summary>
        /// Three tests make a device count as a supply on this link: it has power supply outputs on
        /// this link; it is a power supply device fed from a device-specific plug-in output; or it
        /// is a shade power supply.
        /// </summary>
        private bool IsPowerSupplyDevice(ILinkAssignable linkAssignable)
        {
            if (linkAssignable is DomainDeviceBase domainDevice)
            {
                if (domainDevice.GetChildPowerSupplyOutput(this).Count > 0)
                    return true;
                if (domainDevice.DeviceClassType == DeviceClassType.PowerSupplyDevice && domainDevice.PowerSupplyOutputAssignedTo != null && domainDevice.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput == true)
                    return true;
                if (domainDevice.DeviceClassType == DeviceClassType.ShadePowerSupply)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Auto assigns the unpowered group after inserted power supply to power supply (This loop is used when we add device below first power supply of link)
        /// </summary>
        private void AssignAdjacentUnpoweredGroupToPowerSupply(ILinkAssignable deviceAdded)
        {
            // Takes only the devices ordered after the given supply.
            IList<ILinkAssignable> unpoweredDevices = devicesOnLink.Where(device => device.OrderOnCommunicationLink > deviceAdded.OrderOnCommunicationLink)
                                                                        .OrderBy(device => device.OrderOnCommunicationLink)
                                                                        .ToList();
            // TakeWhile keeps the leading stretch of same-area, unpowered, non-supply devices and
            // stops at the first device that breaks the run. Unlike the area-wide variant below,
            // gaps are never bridged.
            unpoweredDevices = unpoweredDevices.TakeWhile(device => device.GetAncestorObject(ObjectType.Area).Id == deviceAdded.GetAncestorObject(ObjectType.Area).Id && device.PowerSupplyOutputAssignedTo == null && !IsPowerSupplyDevice(device))
                                                                       .OrderBy(device => device.OrderOnCommunicationLink)
                                                                       .ToList();
            AssignUnpoweredDevicesToPowerSupply(deviceAdded, unpoweredDevices);
        }

        /// <summary>
        /// Auto assigns the unpowered group after inserted power supply to power supply ( This loop is used when we add device above the first power supply of link )
        /// </summary>
        private void AssignUnpoweredDevicesOfAreaToPowerSupply(DomainDeviceBase deviceAdded)
        {
            // Gathers every unpowered, non-supply device of the supply's area anywhere on the
            // link, in link order, so devices both above and below the supply can be collected.
            IList<ILinkAssignable> unpoweredDevices = devicesOnLink.Where(device => device.GetAncestorObject(ObjectType.Area).Id == deviceAdded.GetAncestorObject(ObjectType.Area).Id && device.PowerSupplyOutputAssignedTo == null && !IsPowerSupplyDevice(device)).OrderBy(device => device.OrderOnCommunicationLink).ToList();
            AssignUnpoweredDevicesToPowerSupply(deviceAdded, unpoweredDevices);
        }

        /// <summary>
        /// Assigns the unpowered devices to power supply
        /// <param name="linkAssigned">Device which is linked i.e. power supply in this case( Need it to find power outputs & its order number )</param> 
        /// <param name="unpoweredDevicesOfSameArea">unpowered devices in the same area</param>
        /// </summary>
        private void AssignUnpoweredDevicesToPowerSupply(ILinkAssignable linkAssigned, IList<ILinkAssignable> unpoweredDevicesOfSameArea)
        {
            // Anything other than a DomainDeviceBase has no power outputs to hand out, and then
            // nothing is assigned.
            DomainDeviceBase domainDevice = linkAssigned as DomainDeviceBase;
            if (domainDevice != null)
            {
                IList<PowerSupplyOutput> powerSupplyOutputs = domainDevice.GetChildPowerSupplyOutput(this);

                PowerSupplyOutput firstPowerOutput = null;
                ILinkAssignable unpoweredDeviceOfSameArea = null;
                int? startOrderNumber = null;
                int? endOrderNumber = null;
                // Both bounds start at the supply's own order and are widened each time a new run
                // starts, so the target reflects devices moved in by earlier runs.
                int minOrderNumberInGroupOfPowerSupply = domainDevice.OrderOnCommunicationLink;
                int maxOrderNumberInGroupOfPowerSupply = domainDevice.OrderOnCommunicationLink;

                for (int i = 0; i < unpoweredDevicesOfSameArea.Count(); i++)
                {
                    unpoweredDeviceOfSameArea = unpoweredDevicesOfSameArea[i];
                    // Each device gets the first output of the supply that still has power left
                    // for it. When every output is full, the device is treated as ineligible.
                    firstPowerOutput = powerSupplyOutputs.FirstOrDefault(output => output.IsRemainingPowerAvailableForDevice(unpoweredDeviceOfSameArea));
                    // Consecutive order numbers let neighbouring devices travel in one move. With
                    // unpowered devices at 10, 11 and 13, the run 10 to 11 is moved first, and 13
                    // then starts a new run.
                    bool isDeviceInsequenceOfPrevious = i == 0 || unpoweredDeviceOfSameArea.OrderOnCommunicationLink == unpoweredDevicesOfSameArea[i - 1].OrderOnCommunicationLink + 1; //Check is it in sequence of previous selection

                    // Devices with no power draw, or that are incompatible with this supply, or
                    // that no output has room for, stay where they are and end the current run.
                    if (unpoweredDeviceOfSameArea.PowerDrawFromLink > 0 && unpoweredDeviceOfSameArea.IsDeviceCompatibleWithPowerSupply(domainDevice) == true && firstPowerOutput != null)
                    {
                        /*If device is selected after selection of devices and with same region as previous selected so only one MoveDevices command will be used for all
                         * e.g.1,3(before)2,4 would be 1,3,4(operations)2 */
                        if (!isDeviceInsequenceOfPrevious && startOrderNumber != null && endOrderNumber != null)
                        {
                            // A gap in order numbers closes the open run: it is passed to
                            // MoveDevices with the group's current maximum before a new run
                            // starts.
                            MoveDevices(startOrderNumber.Value, endOrderNumber.Value, maxOrderNumberInGroupOfPowerSupply);
                            startOrderNumber = null;
                            endOrderNumber = null;
                        }
                       
                        if (startOrderNumber == null)
                        {
                            startOrderNumber = unpoweredDeviceOfSameArea.OrderOnCommunicationLink;
                            // The group bounds are refreshed only when a run starts, so each run
                            // is placed after whatever earlier runs added to the group.
                            GetMinMaxOrderNumberInPowerAssignmentGroup(domainDevice, ref minOrderNumberInGroupOfPowerSupply, ref maxOrderNumberInGroupOfPowerSupply);
                        }
                        // The device is assigned to the output before its order number is read as
                        // the run's end.
                        firstPowerOutput.AssignPowerDrawnDevice(unpoweredDeviceOfSameArea);
                        endOrderNumber = unpoweredDeviceOfSameArea.OrderOnCommunicationLink;
                        // The last list entry closes its run right away, since no later step would
                        // flush it.
                        if (i == unpoweredDevicesOfSameArea.Count() - 1)
                        {
                            MoveDevices(startOrderNumber.Value, endOrderNumber.Value, maxOrderNumberInGroupOfPowerSupply);
                        }
                    }
                    else if (startOrderNumber != null && endOrderNumber != null)
                    {
                        // An ineligible device closes any open run, so every run is moved exactly
                        // once.
                        MoveDevices(startOrderNumber.Value, endOrderNumber.Value, maxOrderNumberInGroupOfPowerSupply);
                        startOrderNumber = null;
                        endOrderNumber = null;
                    }
                }
            }
        }

        /// <summary>
        /// This method returns the link name
        /// </summary>
        /// <returns>link name corrsponds to the link instantiated.</returns>
        public string GetLinkNumber()
        {
            var number = string.Empty;

            // For a GRAFIKT enclosure the label comes from the owner link node's description; for
            // any other panel it comes from the link node's number. A number of 3 gives "Link 3".
            if (GetOwnerLinkNode().BelridorParent.BelridorParent is Enclosure panel
                && panel.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GRAFIKT)
            {
                number = GetOwnerLinkNode().LinkNodeInfo.Description;
            }
            else
            {
                number = GetOwnerLinkNode().LinkNodeInfo.LinkNodeInfoNumber.ToString();
            }
            return string.Format("Link {0}", number);
        }

        /// <summary>
        /// This method notifies the views for the latest Power Supply data
        /// </summary>
        internal void RefreshPowerSupplyData()
        {
            // These four notifications make bound views re-read the link's power totals and
            // exceeded-limit flag after supply assignments change.
            OnPropertyChanged("TotalPowerConsumedOnLink");
            OnPropertyChanged("TotalPowerSupplyAvailableOnLink");
            OnPropertyChanged("IsAnyPowerSupplyExceededLimit");
            OnPropertyChanged("TotalPowerRequiredByDevicesOnLink");
        }

        #region Eco/Dali Sensor Operations        
        /// <summary>
        /// For each active assigned link node, counts that device's child link nodes that own a
        /// link of a ballast link type. Two devices with 2 and 1 such nodes give 3.
        /// </summary>
        internal int GetTotalEcoOrDaliLoopOnLink()
        {
            int ecoCount = 0;
            foreach (var linkNode in from LinkNode linknode in AssignedLinkNodes where linknode.IsDeleted == false select linknode)
            {
                // This is a direct cast, so every active assigned link node is expected to have a
                // DomainDeviceBase parent.
                var device = (DomainDeviceBase)(linkNode.BelridorParent);
                ecoCount += device.ChildLinkNodes.Where(linknode => linknode.LinkNodeInfo.IsLinkOwner && linknode.LinkType.IsLinkTypeBallast()).Count();
            }
            return ecoCount;
        }
        #endregion

        /// <summary>
        /// Gets the assigned sensors on link.
        /// </summary>
        /// <returns>ReadOnly list of Sensors assigned on link.</returns>
        public ReadOnlyCollection<Sensor> GetAssignedSensorsOnLink(SensorTypes sensorTypes, bool distinct = true)
        {
            // Sensors are kept in the order they are first met across the link nodes.
            List<Sensor> assignedSensors = new List<Sensor>();
            foreach (LinkNode linkNode in from LinkNode linknode in AssignedLinkNodes where linknode.IsDeleted == false select linknode)  //LINQ for active linknode only
            {
                // The owner's link node is skipped, so only sensors of the devices attached to the
                // link are returned.
                if (!linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;
                    if (null != device)
                    {
                        foreach (Sensor sensor in (from Sensor deviceSensor in device.GetAssignedSensors(sensorTypes) where deviceSensor.IsDeleted == false select deviceSensor)) //LINQ for active sensor of device only                        
                        {
                            // With distinct set, a sensor shared by two devices is listed once.
                            // With distinct false it appears once for each device.
                            if (!(assignedSensors.Contains(sensor) && distinct == true))
                            {
                                assignedSensors.Add(sensor);
                            }
                        }
                    }
                }
            }
            return assignedSensors.AsReadOnly();
        }

        /// <summary>
        /// Gets all the assigned SwitchLegs on link.
        /// </summary>
        /// <returns>
        /// A ReadOnly list of SwitchLegs assigned on link.
        /// </returns>
        public ReadOnlyCollection<SwitchLeg> GetAssignedSwitchLegsOnLink(bool includeRemoteZoneSwitchlegs = true)
        {
            // Includes switch legs of remote zones unless the caller passes false.
            return GetSwitchLegsAssignedOnLinkNodes(GetAssignedLinkNodes(), includeRemoteZoneSwitchlegs);
        }

        /// <summary>
        /// Gets the assigned emitters on link.
        /// </summary>
        /// <returns>
        /// Readonly list of emitters on link.
        /// </returns>
        public ReadOnlyCollection<Emitter> GetAssignedEmittersOnLink()
        {
            // Collects the emitters of controllers on attached enclosure devices and follows links
            // owned by those devices.
            List<Emitter> emitters = new List<Emitter>();
            foreach (LinkNode linkNode in from LinkNode linknode in GetAssignedLinkNodes() where linknode.IsDeleted == false select linknode)     //LINQ for active linknode only
            {
                if (!linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    // Only EnclosureDevice parents can carry emitter controllers. Other devices on
                    // the link add nothing.
                    var device = linkNode.BelridorParent as EnclosureDevice;
                    if (device != null)
                    {
                        // Controllers with no assigned emitter are passed over.
                        device.ObservableEmitterControllers.ForEach(ctlr =>
                        {
                            if (ctlr.AssignedEmitter != null)
                            {
                                emitters.Add(ctlr.AssignedEmitter);
                            }
                        });
                        // For each child link node that owns a link assigned elsewhere, the
                        // emitters of that downstream link are gathered recursively, so the result
                        // covers the whole chain of links below this one.
                        foreach (LinkNode linkNodeChild1 in device.ChildLinkNodes)
                        {
                            if (linkNodeChild1.LinkAssignedTo != null && linkNodeChild1.LinkNodeInfo.IsLinkOwner)
                            {
                                emitters.AddRange(linkNodeChild1.LinkAssignedTo.GetAssignedEmittersOnLink());
                            }
                        }
                    }
                }
            }
            // Distinct removes emitters reached through more than one path, keeping the first
            // occurrence.
            return emitters.Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the assigned IZonables on link.
        /// </summary>
        /// <returns>Readonly collection of IZonables</returns>
        public ReadOnlyCollection<IZonable> GetAssignedZonablesOnLink()
        {
            // BUG FIX 49878-If Link is Occupied and Switchleg is assigned on Divider and any scene is done, links holding Emitter instead that divider will be turned off.
            return GetAssignedEmittersOnLink().OfType<IZonable>().Union(GetAssignedSwitchLegsOnLink().OfType<IZonable>()).Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the assigned IZonables on link.
        /// </summary>
        /// <returns>Readonly collection of IZonables</returns>
        public ReadOnlyCollection<IZonable> GetAssignedZonablesOrderByAddressOnLink()
        {
            // BUG FIX FB 54826.Emmiters should be before Output(zone) addressesed.

            return GetAssignedEmittersOnLink().OfType<IZonable>().Union(GetAssignedSwitchLegsOnLinkOrderByAddressOnLink().OfType<IZonable>()).Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the assigned SwitchLegs on link with zone address order.
        /// </summary>
        /// <returns>Readonly collection of switchlegs</returns>
        public ReadOnlyCollection<SwitchLeg> GetAssignedSwitchLegsOnLinkOrderByAddressOnLink()
        {
            // Link nodes are sorted by AddressOnLink before their switch legs are collected, and
            // remote zone switch legs are always included.
            return GetSwitchLegsAssignedOnLinkNodes(GetAssignedLinkNodes().OrderBy(linkNode => linkNode.AddressOnLink).ToList(), true);
        }

        #endregion
        #endregion

    }

}
