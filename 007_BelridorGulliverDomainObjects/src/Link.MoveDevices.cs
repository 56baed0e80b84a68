/*
 * Moves devices from one wired communication link to another and reorders them within a link. A
 * move first snapshots which supply powers which device, before anything is unassigned. If both
 * links need T-tap wiring, it carries the wiring nodes across. Otherwise it reassigns devices one
 * at a time, queues devices rejected for link-type or control-station reasons so they move as a
 * group, and then reapplies the power snapshot. While a move runs, link events and
 * power-assignment recalculation are switched off on both links and switched back on in a finally
 * block. Shades can also be reordered after their power-supply group, and a link's type can be
 * changed through its owner node.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// Places a shade in the link order directly after the last device powered by an earlier
        /// output of the same power supply, or directly after the supply itself when no earlier
        /// output powers anything. It only runs when shade moves are allowed and the product type
        /// is ProPlusNX.
        /// </summary>
        internal void MoveShadeInPowerSupplyGroup(DomainDeviceBase shade, DomainDeviceBase powerSupplyDevice)
        {
           
            if (!allowShadeToMoveInPowerSupplyGroup || GulliverConfiguration.Instance.ProductType != ProductType.ProPlusNX)
                return;
            int shadeOrderOnLink = shade.OrderOnCommunicationLink;

            ILinkAssignable targetDevice = powerSupplyDevice;
          
            // Outputs are read in order up to, but not including, the shade's own output, so only
            // devices on preceding outputs count. If the shade's output comes first, the list is
            // empty and the supply stays the target.
            var devicesInSameGroup = powerSupplyDevice.GetChildPowerSupplyOutput(this)
                                     .TakeWhile(output => output != shade.PowerSupplyOutputAssignedTo)
                                     .SelectMany(powerSupplyOutput => powerSupplyOutput.GetAssignedPowerDrawnDevices()).ToList();


            if (devicesInSameGroup.Count() > 0)
            {
                var maxOrderNumber = devicesInSameGroup.Max(device => device.OrderOnCommunicationLink);
                // The target is the device with the highest order number among them, looked up on
                // this link by that number.
                targetDevice = devicesOnLink.Where(device => device.OrderOnCommunicationLink == maxOrderNumber).First();
            }

            int targetDeviceOrderOnLink = targetDevice.OrderOnCommunicationLink;

          
            // Shade before target, e.g. shade at 3 and target at 6: devices at 4, 5 and 6 shift
            // down to 3, 4 and 5, the target included, so the shade takes 6, right after the
            // target's new 5.
            if (shadeOrderOnLink < targetDeviceOrderOnLink)
            {
                // ToList forces the lazy Select to run; the decrement is its side effect, and the
                // returned list is discarded.
                devicesOnLink.Where(device => device.OrderOnCommunicationLink > shadeOrderOnLink && device.OrderOnCommunicationLink <= targetDeviceOrderOnLink).Select(device => device.OrderOnCommunicationLink -= 1).ToList();
                shade.OrderOnCommunicationLink = targetDevice.OrderOnCommunicationLink + 1;
            }
            else if (shadeOrderOnLink > targetDeviceOrderOnLink)
            {
                // Shade after target, e.g. shade at 8 and target at 4: devices at 5, 6 and 7 shift
                // up to 6, 7 and 8, the target is untouched, and the shade takes 5. When both
                // orders are equal nothing moves.
                devicesOnLink.Where(device => device.OrderOnCommunicationLink < shadeOrderOnLink && device.OrderOnCommunicationLink > targetDeviceOrderOnLink).Select(device => device.OrderOnCommunicationLink += 1).ToList();
                shade.OrderOnCommunicationLink = targetDevice.OrderOnCommunicationLink + 1;
            }

            // The list is re-sorted so its order matches the new OrderOnCommunicationLink values.
            devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();
        }
        /// <summary>
        /// Starts a move of all devices from the given link onto this one through a command. It
        /// does nothing when the source is this link or holds nothing but its processor.
        /// </summary>
        public virtual void MoveAssignmentsOnLink(Link linkToMoveAssignmentsFrom)
        {
            if (linkToMoveAssignmentsFrom != this)
            {
                var assignedNodesCountOnSourceLink = 0;

                // A Processor in the first slot is not counted: a source of [Processor, A, B]
                // gives 2 and runs the command, while [Processor] gives 0 and nothing happens.
                if (linkToMoveAssignmentsFrom.devicesOnLink.Count > 0 && linkToMoveAssignmentsFrom.DevicesOnLink[0] is Processor)
                {
                    assignedNodesCountOnSourceLink = linkToMoveAssignmentsFrom.devicesOnLink.Count - 1;
                }
                else
                {
                    assignedNodesCountOnSourceLink = linkToMoveAssignmentsFrom.devicesOnLink.Count;

                }
                if (assignedNodesCountOnSourceLink > 0)
                {
                    MoveAssignmentsOnLinkCommand moveAssignmentsOnLinkCommand = new MoveAssignmentsOnLinkCommand(this, linkToMoveAssignmentsFrom);
                    moveAssignmentsOnLinkCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Moves everything from the source link, with no starting device and no parent T-link,
        /// leaving devices in the source owner's enclosure behind.
        /// </summary>
        internal virtual void MoveAssignmentsOnLinkInternal(Link linkToMoveAssignmentsFrom)
        {
            MoveAssignmentsOnLink(linkToMoveAssignmentsFrom, null, null, false);
        }


        /// <summary>
        /// Moves the devices reached from deviceOnSourceLink onward; as above, devices in the
        /// source owner's enclosure stay behind.
        /// </summary>
        internal void MoveAssignmentsOnLinkInternal(Link linkToMoveAssignmentsFrom, DomainDeviceBase deviceOnSourceLink)
        {
            MoveAssignmentsOnLink(linkToMoveAssignmentsFrom, deviceOnSourceLink, null, false);
        }


        /// <summary>
        /// Performs the move. When set, parentTLink receives the moved wiring instead of this
        /// link's own T-link. includeDevicesInPanel keeps devices that share the source owner's
        /// enclosure, and rearrangeDevicesOnLink controls whether the T-tap path reapplies power
        /// and rearranges the destination.
        /// </summary>
        private void MoveAssignmentsOnLink(Link linkToMoveAssignmentsFrom, DomainDeviceBase deviceOnSourceLink, TLink parentTLink = null, bool includeDevicesInPanel = false, bool rearrangeDevicesOnLink = true)
        {
            try
            {
                TLinkNode nodeBeforeMove = null;
                Enclosure parentEnc = null;
                // parentEnc is the enclosure holding the source link's owner node; devices inside
                // it normally stay on the source link.
                if (linkToMoveAssignmentsFrom.GetOwnerLinkNode() != null)
                {
                    parentEnc = linkToMoveAssignmentsFrom.GetOwnerLinkNode().GetAncestorObject(ObjectType.Enclosure) as Enclosure;
                }
                // The last device-bearing node on the destination T-link is noted before anything
                // moves, so its neighbouring T-taps can be refreshed once moved nodes follow it.
                if (parentTLink != null)
                {
                    nodeBeforeMove = parentTLink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null);
                }
                else if (RequiresTTapLink)
                {
                    nodeBeforeMove = TLink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null);
                }

                // Recalculation and events are held off on both links while devices are half
                // moved. The finally block sets events back to unsuppressed and recalculation back
                // to allowed, whatever they were before.
                allowRecalculatePowerAssignment = false;
                linkToMoveAssignmentsFrom.allowRecalculatePowerAssignment = false;
                SuppressLinkEvents = true;
                ReadOnlyCollection<ILinkAssignable> linkAssignableDevicesOnLink = null;
                // Devices chosen to move: from a starting device, its descendants on the source
                // link, minus those in parentEnc unless includeDevicesInPanel is set. For a
                // ProcessorInFlushPanel enclosure, everything except processors. Otherwise,
                // everything not inside parentEnc.
                if (deviceOnSourceLink != null)
                {
                    linkAssignableDevicesOnLink = includeDevicesInPanel ? linkToMoveAssignmentsFrom.GetDescendantDevicesOnLink(deviceOnSourceLink, true).ToList().AsReadOnly() : linkToMoveAssignmentsFrom.GetDescendantDevicesOnLink(deviceOnSourceLink, true).Where(device => device.BelridorParent != parentEnc).ToList().AsReadOnly();
                }
                else if (parentEnc != null && parentEnc.ModelInfo.EnclosureInfo != null && parentEnc.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ProcessorInFlushPanel)
                {
                    linkAssignableDevicesOnLink = linkToMoveAssignmentsFrom.DevicesOnLink.Where(device => !device.IsProcessor).ToList().AsReadOnly();
                }
                else
                {
                    linkAssignableDevicesOnLink = linkToMoveAssignmentsFrom.DevicesOnLink.Where(device => device.BelridorParent != parentEnc).ToList().AsReadOnly();
                }

                // The power map is taken before any device is unassigned, so supply-to-consumer
                // assignments can be rebuilt on this link afterwards.
                Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> powerSupplyAndPowerDrawnDevicesMap = PopulatePowerSupplyDeviceAndPowerDrawingDevicesMap(linkToMoveAssignmentsFrom, linkAssignableDevicesOnLink);

                // Both links use T-tap wiring, so the wiring nodes themselves are cut from the
                // source and re-added here in their existing order.
                if (linkToMoveAssignmentsFrom.RequiresTTapLink && RequiresTTapLink)
                {
                    ReadOnlyCollection<TLinkNode> tLinKNodesToCut = null;
                    TLink parentLinkOfNodesToAddToNewLink = null;
                    if (deviceOnSourceLink != null)
                    {
                        // With a starting device, the cut runs from the first T-link node after
                        // that device to the end of that node's parent T-link, and that parent is
                        // rearranged after the move.
                        var tLinKNodeOfDeviceToCut = linkToMoveAssignmentsFrom.GetFirstTLinkNodeAfterDeviceIfLinkOwner(deviceOnSourceLink);
                        parentLinkOfNodesToAddToNewLink = (TLink)tLinKNodeOfDeviceToCut.BelridorParent;
                        var tLinkNodes = parentLinkOfNodesToAddToNewLink.GetChildTLinkNodes();
                        var indexOfTLinkNodeToCut = tLinkNodes.IndexOf(tLinKNodeOfDeviceToCut);
                        // Nodes without a device always move. With includeDevicesInPanel, only a
                        // processor inside parentEnc stays behind; otherwise every node whose
                        // device is in parentEnc stays.
                        tLinKNodesToCut = includeDevicesInPanel ? tLinkNodes.Skip(indexOfTLinkNodeToCut).Where(tLinkNode => tLinkNode.GetAssociatedDevice() == null || (tLinkNode.GetAssociatedDevice().BelridorParent != parentEnc || !tLinkNode.GetAssociatedDevice().IsProcessor)).ToList().AsReadOnly() : tLinkNodes.Skip(indexOfTLinkNodeToCut).Where(tLinkNode => tLinkNode.GetAssociatedDevice() == null || tLinkNode.GetAssociatedDevice().BelridorParent != parentEnc).ToList().AsReadOnly();

                    }
                    else if (parentEnc != null && parentEnc.ModelInfo.EnclosureInfo != null && parentEnc.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ProcessorInFlushPanel)
                    {
                        tLinKNodesToCut = linkToMoveAssignmentsFrom.TLink.GetChildTLinkNodes().Where(tLinkNode => tLinkNode.GetAssociatedDevice() == null || !tLinkNode.GetAssociatedDevice().IsProcessor).ToList().AsReadOnly();
                    }
                    else
                    {
                        tLinKNodesToCut = linkToMoveAssignmentsFrom.TLink.GetChildTLinkNodes().Where(tLinkNode => tLinkNode.GetAssociatedDevice() == null || tLinkNode.GetAssociatedDevice().BelridorParent != parentEnc).ToList().AsReadOnly();
                    }

                    // Default graphical objects that carry notes are collected before unassigning,
                    // so their cross-floor reference notes can be updated once the devices sit on
                    // this link.
                    List<GraphicalDomainObjectBase> noteOwners = new List<GraphicalDomainObjectBase>();

                    GraphicalDomainObjectBase noteParent = null;
                    foreach (var deviceOnLink in linkAssignableDevicesOnLink)
                    {
                        noteParent = deviceOnLink.DefaultAssignedGraphicalObject;
                        if (noteParent != null && noteParent.ObservableGraphicalNotes.Count > 0)
                        {
                            noteOwners.Add(noteParent);
                        }
                    }

                    // Devices are unassigned first, then assigned and their wiring moved. Passing
                    // false means this is not a reconnection, so the compatibility checks in
                    // UnAssignLinkNodeFromSourceLink apply.
                    UnassignDevicesFromLink(linkToMoveAssignmentsFrom, linkAssignableDevicesOnLink, false);

                    MoveDevicesToLink(parentTLink, powerSupplyAndPowerDrawnDevicesMap, linkAssignableDevicesOnLink, tLinKNodesToCut, parentLinkOfNodesToAddToNewLink, rearrangeDevicesOnLink);

                    DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(noteOwners);
                }

                else
                {
                    // Groups of devices to move again together, keyed by a counter that rises on
                    // every failed assignment, so each key is unique.
                    Dictionary<int, List<ILinkAssignable>> devicesToRetry = new Dictionary<int, List<ILinkAssignable>>();
                    int index = 0;
                    linkAssignableDevicesOnLink.ToList().ForEach(deviceOnLink =>
                    {
                        // Only exact Processor instances are skipped; a subclass of Processor
                        // still moves.
                        if (deviceOnLink.GetType() != typeof(Processor))
                        {
                            // Power-supply devices are re-associated with this link; a rejection
                            // is reported through HandleCopyPasteException and the loop carries
                            // on.
                            if (DoesPowerSupplyDeviceNeedAssociation(deviceOnLink))
                            {
                                if (CanAssignPowerSupplyToLink(deviceOnLink as EnclosureDevice))
                                {
                                    linkToMoveAssignmentsFrom.UnassignPowerSupplyDevice(deviceOnLink);
                                }
                                try
                                {
                                    AssignPowerSupplyDevice(deviceOnLink as DomainDeviceBase);
                                }
                                catch (PreValidationException ex)
                                {
                                    HandleCopyPasteException(ex, null);
                                }

                            }
                            else
                            {
                                // Devices already on this link, or already queued in a retry
                                // group, are skipped here; queued devices move later with their
                                // group.
                                if ((deviceOnLink.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != this) && !devicesToRetry.Any(device => device.Value.Contains(deviceOnLink)))
                                {
                                    UnAssignLinkNodeFromSourceLink(linkToMoveAssignmentsFrom, deviceOnLink, false);
                                    try
                                    {
                                        AssignDeviceAsEnclosureOrLinkNode(this, deviceOnLink);
                                    }
                                    catch (PreValidationException ex)
                                    {
                                        index++;

                                        // The node was freed from the source but refused here, so
                                        // it is put back on the source link and the error
                                        // reported.
                                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LinkNodeAlreadyAssigned && deviceOnLink.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo == null)
                                        {
                                            linkToMoveAssignmentsFrom.AssignLinkNode(deviceOnLink.LinkNodeToCommunicationsMasterDevice);
                                            HandleCopyPasteException(ex, null);
                                        }
                                        else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceAssignedWithIncompatibleLinkTypeDevice)
                                        {
                                            // For an incompatible link type, the device goes back
                                            // to the source link, and PopulateLinkedDevices fills
                                            // a new retry group for it.
                                            devicesToRetry.Add(index, new List<ILinkAssignable>());
                                            AssignDeviceAsEnclosureOrLinkNode(linkToMoveAssignmentsFrom, deviceOnLink);
                                            PopulateLinkedDevices(deviceOnLink, devicesToRetry[index]);
                                        }
                                        else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DevicesAssignedAsSensorRepeatersAndDimmer)
                                        {
                                            // For sensor repeaters with a dimmer, the device
                                            // returns to the source, and every device of the same
                                            // ControlStation still on the source link is queued as
                                            // one group.
                                            devicesToRetry.Add(index, new List<ILinkAssignable>());
                                            AssignDeviceAsEnclosureOrLinkNode(linkToMoveAssignmentsFrom, deviceOnLink);

                                            foreach (ControlStationDevice device in ((deviceOnLink as ControlStationDevice).BelridorParent as ControlStation).ObservableControlStationDevices)
                                            {
                                                if (linkToMoveAssignmentsFrom.DevicesOnLink.Contains(device))
                                                {
                                                    devicesToRetry[index].Add(device);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            HandleCopyPasteException(ex, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    );
                    // Each retry group is handed to RetryMovingDeviceAssignments only after the
                    // single-device pass has finished.
                    foreach (var deviceList in devicesToRetry.Values)
                    {
                        RetryMovingDeviceAssignments(deviceList, linkToMoveAssignmentsFrom, this);
                    }
                    if (linkAssignableDevicesOnLink.Count != 0)
                    {
                        // Power assignments from the snapshot are reapplied and group numbers
                        // recalculated; both steps are skipped when no device was selected.
                        ReAssignPowerAssignmentAfterPaste(powerSupplyAndPowerDrawnDevicesMap);
                        RecalculatePowerAssignmentGroupNumber();
                    }
                }


                // Done after either path, since both can add nodes after this one.
                if (nodeBeforeMove != null)
                {
                    nodeBeforeMove.UpdateNeighbourTTaps();
                }
            }
            finally
            {
                SuppressLinkEvents = false;
                allowRecalculatePowerAssignment = true;
                linkToMoveAssignmentsFrom.allowRecalculatePowerAssignment = true;
            }
        }

        /// <summary>
        /// Frees each device from the source link. Power-supply devices are freed only when
        /// CanAssignPowerSupplyToLink allows it. Link nodes go through
        /// UnAssignLinkNodeFromSourceLink, which applies its own compatibility checks unless
        /// isReconnectionInProgress is set.
        /// </summary>
        internal void UnassignDevicesFromLink(Link linkToMoveAssignmentsFrom, ReadOnlyCollection<ILinkAssignable> devicesOnLink, Boolean isReconnectionInProgress)
        {
            foreach (var deviceOnLink in devicesOnLink)
            {
                if (DoesPowerSupplyDeviceNeedAssociation(deviceOnLink))
                {
                    if (CanAssignPowerSupplyToLink(deviceOnLink as EnclosureDevice))
                    {
                        linkToMoveAssignmentsFrom.UnassignPowerSupplyDevice(deviceOnLink);
                    }
                }
                else
                {
                    UnAssignLinkNodeFromSourceLink(linkToMoveAssignmentsFrom, deviceOnLink,isReconnectionInProgress);
                }
            }
        }

        /// <summary>
        /// Changes the link type by setting it on this link's owner node and returns the link that
        /// node is assigned to afterwards, which callers use in place of this. An unchanged type
        /// returns this.
        /// </summary>
        internal Link ChangeLinkTypeofLink(Belridor.Gulliver.InfoObjects.ModelInfo.LinkType linkType)
        {
            if (LinkInfo.LinkType != linkType)
            {
                // Link events are on while the owner's type is set, regardless of the caller's
                // setting, which is restored afterwards.
                var suppressEvents = SuppressLinkEvents;
                SuppressLinkEvents = false;
                // First throws if no assigned node has IsLinkOwner set.
                LinkNode targetLinkOwner = this.ObservableAssignedLinkNodes.First(node => node.LinkNodeInfo.IsLinkOwner);
                targetLinkOwner.LinkType = linkType;
                SuppressLinkEvents = suppressEvents;
                return targetLinkOwner.LinkAssignedTo;
            }
            return this;
        }
        /// <summary>
        /// Assigns every moved device to this link, then moves the cut wiring nodes into the
        /// destination T-link (parentTLink, or else this link's own), reapplies power and
        /// rearranges. Nothing after the assignments happens when there is no destination T-link.
        /// </summary>
        internal void MoveDevicesToLink(TLink parentTLink, Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> powerSupplyAndPowerDrawnDevicesMap, ReadOnlyCollection<ILinkAssignable> devicesOnLink, ReadOnlyCollection<TLinkNode> tLinKNodesToCut, TLink oldParentTLink, bool rearrangeDevicesOnLink = true)
        {
            foreach (var device in devicesOnLink.ToList())
            {
                var deviceOnLink = device as DomainDeviceBase;
                if (deviceOnLink != null && DoesPowerSupplyDeviceNeedAssociation(device))
                {
                    AssignPowerSupplyDevice(deviceOnLink);
                }
                else
                {
                    // Link-node devices already on this link are not assigned again.
                    if (device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != this)
                    {
                        AssignDeviceAsEnclosureOrLinkNode(this, device);
                    }
                }
            }

            TLink compatableTLinkForDevices = parentTLink != null ? parentTLink : TLink;

            if (compatableTLinkForDevices != null)
            {
                MoveChildTLinkNodesFromOldLinkToNewLink(compatableTLinkForDevices, tLinKNodesToCut);

                // Power reassignment, re-registration and rearranging run only when requested and
                // when at least one device moved; powering from the first cut node and rearranging
                // the old parent T-link run in either case.
                if (rearrangeDevicesOnLink && devicesOnLink.Count() != 0)
                {
                    ReAssignPowerAssignmentAfterPaste(powerSupplyAndPowerDrawnDevicesMap);
                    ReRegisterPowerSupplyLinkAssociationAfterMoveToNewLink(devicesOnLink);
                    compatableTLinkForDevices.RearrangeAfterMoveInDaisyChainOrTTap(true, true);
                }
                // An empty cut list gives null here, and then nothing is powered.
                DrawPowerForCutPatsedDevices(tLinKNodesToCut.FirstOrDefault());
                if (oldParentTLink != null)
                {
                    oldParentTLink.RearrangeAfterMoveInDaisyChainOrTTap(true, true);
                }
            }
        }

        /// <summary>
        /// A device node powers itself. A link node hands the job to the first child of its parent
        /// T-link, which powers every device from the power-supplying device. Null and other node
        /// types do nothing.
        /// </summary>
        private void DrawPowerForCutPatsedDevices(TLinkNode tLinkNodeToDrawPower)
        {
            if(tLinkNodeToDrawPower != null)
            {
                if (tLinkNodeToDrawPower.TLinkNodeType == TLinkNodeType.Device)
                {
                    tLinkNodeToDrawPower.PowerTLinkNode();
                }
                else if (tLinkNodeToDrawPower.TLinkNodeType == TLinkNodeType.Link)
                {
                    ((tLinkNodeToDrawPower.BelridorParent as TLink).ObservableChildTLinkNodes.First()).PowerAllDevicesFromPowerSupplyingDevice();
                }
            }
        }

        /// <summary>
        /// Moves devices from the source link onto the given T-link, leaving enclosure devices
        /// behind and rearranging afterwards.
        /// </summary>
        internal void MergeLinkAsTTapInternal(TLink tLinkOnWhichToMoveAssignment, Link linkToMoveAssignmentsFrom, DomainDeviceBase deviceOnSourceLink)
        {
            MoveAssignmentsOnLink(linkToMoveAssignmentsFrom, deviceOnSourceLink, tLinkOnWhichToMoveAssignment);
        }

        /// <summary>
        /// Builds a map of supply, then consumer, then output for the devices being moved. Supplies
        /// record every consumer on each of their outputs for this link. Remote power supplies are
        /// ignored.
        /// </summary>
        internal Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> PopulatePowerSupplyDeviceAndPowerDrawingDevicesMap(Link linkToMoveAssignmentsFrom, ReadOnlyCollection<ILinkAssignable> devicesOnLink)
        {
            Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> powerSupplyAndPowerDrawnDevicesMap = new Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>>();
            devicesOnLink.OfType<DomainDeviceBase>().ForEach(deviceOnLink =>
            {
                if (deviceOnLink.ObjectType != ObjectType.RemotePowerSupply)
                {
                    if (deviceOnLink.ModelInfo.PowerSupplyInfo != null)
                    {
                        deviceOnLink.GetChildPowerSupplyOutput(this).ToList().ForEach(childPowerSupply =>
                        {
                            if (childPowerSupply.ObservableAssignedPowerDrawnDevices.Count > 0)
                            {
                                List<DomainDeviceBase> powerDrawingDevices = new List<DomainDeviceBase>(childPowerSupply.ObservableAssignedPowerDrawnDevices);
                                powerDrawingDevices.ForEach(device => FillDeviceToPowerSupplyMap(powerSupplyAndPowerDrawnDevicesMap, deviceOnLink, device, childPowerSupply));
                            }
                        }
                        );
                    }
                    else
                    {
                        // A consumer counts only if its supply is also moving. It then records,
                        // under that supply, every device with an output that
                        // GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy returns for the
                        // supply's node on the source link. A supply already in the map is not
                        // scanned again.
                        if (deviceOnLink.PowerSupplyOutputAssignedTo != null && devicesOnLink.Contains((ILinkAssignable)deviceOnLink.PowerSupplyOutputAssignedTo.BelridorParent))
                        {
                            var powerSupplyDevice = deviceOnLink.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                            if (!powerSupplyAndPowerDrawnDevicesMap.Keys.Contains(powerSupplyDevice))
                            {
                                PowerAssignmentManager.GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy(TLinkNode.GetTLinkNodeOfDevice(powerSupplyDevice, linkToMoveAssignmentsFrom)).Where(device => device.PowerSupplyOutputAssignedTo != null).ForEach(device => FillDeviceToPowerSupplyMap(powerSupplyAndPowerDrawnDevicesMap, powerSupplyDevice, device, device.PowerSupplyOutputAssignedTo));
                            }
                        }

                    }
                }
            });
            return powerSupplyAndPowerDrawnDevicesMap;
        }

        /// <summary>
        /// Adds one consumer under a supply and creates the inner map on first use. A consumer
        /// added twice keeps the output from the last call, e.g. output 1 and then output 2 leaves
        /// output 2.
        /// </summary>
        void FillDeviceToPowerSupplyMap(Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> map, DomainDeviceBase powerSupply, DomainDeviceBase powerConsumer, PowerSupplyOutput powerSupplyOutput)
        {
            if (!map.Keys.Contains(powerSupply))
            {
                map.Add(powerSupply, new Dictionary<DomainDeviceBase, PowerSupplyOutput>());
            }

            map[powerSupply][powerConsumer] = powerSupplyOutput;
        }

        /// <summary>
        /// Unassigns a device's link node from the source only if it is not on this link and is
        /// assigned somewhere. It must also be in a reconnection, or fit this link: compatible link
        /// type, no incompatible sensors, and allowed by CanAssignDevice. Otherwise it stays where
        /// it is.
        /// </summary>
        void UnAssignLinkNodeFromSourceLink(Link linkToMoveAssignmentsFrom, ILinkAssignable device, Boolean isReconnectionInProgress)
        {
            if (device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != this)
            {
                if (device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null)
                {
                    if (isReconnectionInProgress || (device.LinkNodeToCommunicationsMasterDevice.IsCompatibleWithLinkType(linkInfo.LinkType) && !device.HasAssignedIncompatibleSensorsWithLink(LinkInfo) && CanAssignDevice(device as EnclosureDevice)))
                    {
                        UnAssignDeviceAsEnclosureOrLinkNode(linkToMoveAssignmentsFrom,device);
                    }
                }
            }
        }

        /// <summary>
        /// Moves each node with its own MoveChildCommand in the given order. It then refreshes the
        /// T-taps of the destination's previous last device node, now followed by moved nodes, and
        /// assigns device numbers for the moved nodes.
        /// </summary>
        void MoveChildTLinkNodesFromOldLinkToNewLink(TLink destinationTLink, IEnumerable<TLinkNode> tLinkNodesToAdd)
        {
            TLinkNode nodeBeforeMove = null;

            if (destinationTLink != null)
            {
                nodeBeforeMove = destinationTLink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null);
            }
            foreach (TLinkNode tLinkNode in tLinkNodesToAdd)
            {
                MoveChildCommand moveChildWiring = new MoveChildCommand(destinationTLink, tLinkNode);
                moveChildWiring.Execute();
            }

            if (nodeBeforeMove != null)
            {
                nodeBeforeMove.UpdateNeighbourTTaps();
            }
            DeviceNumberManager.AssignDeviceNumbersAfterMovingTLinkNodesAcrossLinks(this, tLinkNodesToAdd);
        }

        /// <summary>
        /// Renews the property-change registration of the T-link node of each power-supply device
        /// that needs association; devices without a T-link node are skipped.
        /// </summary>
        void ReRegisterPowerSupplyLinkAssociationAfterMoveToNewLink(ReadOnlyCollection<ILinkAssignable> devicesOnLink)
        {
            foreach (var device in devicesOnLink)
            {
                var deviceOnLink = device as DomainDeviceBase;
                if (deviceOnLink != null && DoesPowerSupplyDeviceNeedAssociation(device))
                {
                    var tLinkNodeOfDevice = TLinkNode.GetTLinkNodeOfDevice(deviceOnLink);
                    if (tLinkNodeOfDevice != null)
                    {
                        tLinkNodeOfDevice.RegisterForPropertyChanged();
                    }
                }
            }
        }
    }
}
