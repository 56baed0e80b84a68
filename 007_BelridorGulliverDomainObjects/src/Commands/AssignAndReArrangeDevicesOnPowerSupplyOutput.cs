/*
 * Assigns a device to a power supply output and then places its TLinkNode at a requested position
 * in the daisy chain, by one of two paths. In the first path the supply device has a link node but
 * no link, and the device already sits on a link and is not a shade enclosure device. The supply
 * is then put on that link, and the device and its neighbouring nodes are re-parented under the
 * supply's TLink one by one, with power rearranged for each node and device numbers recalculated.
 * In the second path the device becomes a power-drawn device of the output and, if an index is
 * given that differs from its link order, its node is moved right after the node of an anchor
 * device found by GetDeviceAtTargetLocation. Undo always throws.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Represents a command to assign a <see cref="DomainDeviceBase"/> to a <see cref="PowerSupplyOutput"/> and move the device to the specified index on its link.
    /// </summary>
    /// <remarks>
    /// <see cref="AssignToLinkCommand"/> knows how to assign a <see cref="DomainDeviceBase"/> to link, but the device assigned with <see cref="AssignToLinkCommand"/> is always appended to 
    /// the end of the device list and the power cut is also applied based on the position of the device on the link.
    /// <para>
    /// There are cases as when using the feature 'Additional Devices' where the <see cref="DomainDeviceBase"/> must be added to a position on the link which is not at the end of the list.
    /// This situation is handled by this command.
    /// </para>
    /// </remarks>
    internal class AssignAndReArrangeDevicesOnPowerSupplyOutput : CommandBase
    {
        /// <summary>
        /// Gets the device to move.
        /// </summary>
        public DomainDeviceBase DeviceToMove { get; private set; }

        /// <summary>
        /// Gets the power supply output.
        /// </summary>
        internal PowerSupplyOutput PowerSupplyOutput { get; private set; }

        /// <summary>
        /// Gets the index on link.
        /// </summary>
        internal int? IndexOnLink { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignAndReArrangeDevicesOnPowerSupplyOutput"/> class.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <param name="deviceToAssignAndMove"></param>
        /// <param name="desiredIndexOnLink"></param>
        internal AssignAndReArrangeDevicesOnPowerSupplyOutput(DomainObjectBase domainObject, DomainDeviceBase deviceToAssignAndMove, int? desiredIndexOnLink)
            : base(domainObject)
        {
            // The cast yields null when the target is not a power supply output, and ExecuteDo
            // then does nothing.
            PowerSupplyOutput = domainObject as PowerSupplyOutput;
            DeviceToMove = deviceToAssignAndMove;
            // With a null index no reordering is attempted: only the power-drawn assignment and
            // the graphics update run.
            IndexOnLink = desiredIndexOnLink;
        }

        /// <summary>
        /// Represents the code logic of this command.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Both the output and the device are required; if either is null the command finishes
            // without any change.
            if (PowerSupplyOutput != null && DeviceToMove != null)
            {
                // The output's parent is cast directly to a device, so a parent of any other type
                // throws an invalid cast exception.
                DomainDeviceBase assignedPSDevice = (DomainDeviceBase)PowerSupplyOutput.BelridorParent;

                // Shade-supply path: the supply device is reached through a link node but has no
                // link itself, and the device to move already has a link and is not a shade
                // enclosure device. The supply is then brought onto the device's link instead of
                // the device being added as power-drawn.
                if ((assignedPSDevice.LinkToCommunicationsMasterDevice == null) && (assignedPSDevice.LinkNodeToCommunicationsMasterDevice != null)
                    && DeviceToMove.LinkToCommunicationsMasterDevice != null && !DeviceToMove.IsShadeEnclosureDevice())
                {
                    AssignShadePowerSupplyOnLinkAndRearrangeDevicesOnPowerSupplyOutput();
                }
                else
                {
                    PowerSupplyOutput.AssignPowerDrawnDevice(DeviceToMove);

                    // Reordering needs an index, a known positive link order and a difference
                    // between the two. For example, index 3 with current order 3 skips the move,
                    // and a null or zero order skips it as well.
                    if (IndexOnLink.HasValue && DeviceToMove.GetLinkOrder() is { } deviceLinkOrder && deviceLinkOrder > 0 && IndexOnLink != deviceLinkOrder)
                    {

                        // if the index is less than the current index of the device on its assigned link, we must subtract one because GetNextDeviceOnLinkNonStandAloneDevice (in the Move command) 
                        // will not return the correct device if we use the actual place of the device, it returns the current Device's next device.
                        var indexOfTargetDevice = (IndexOnLink < deviceLinkOrder) ? IndexOnLink.Value - 1 : IndexOnLink.Value;

                        // Holds the node of the device being moved, which is the node that gets
                        // relocated.
                        var deviceAtMovedDeviceIndex = TLinkNode.GetTLinkNodeOfDevice(DeviceToMove);
                        // For a QS shade power supply the destination is the output's power supply
                        // TLink; otherwise the node stays under its current parent TLink.
                        var targetTLink = assignedPSDevice.IsQSShadePowerSupply ? PowerSupplyOutput.GetPowerSupplyTLink() : deviceAtMovedDeviceIndex?.BelridorParent as TLink;
                        TLink? parentTLinkBeforeMove = targetTLink;
                        // Default placement when no anchor is found: sort order 0 under a QS shade
                        // supply, otherwise the requested index itself.
                        var sortOrderBeforeMove = assignedPSDevice.IsQSShadePowerSupply ? 0 : IndexOnLink.Value;

                        if (deviceAtMovedDeviceIndex != null && targetTLink is not null)
                        {
                            // Worked example: a device at order 5 asked to go to 2 looks for the
                            // device at order 1, while a device at order 2 asked to go to 5 looks
                            // for the device at order 5; either way the moved node lands right
                            // after that anchor.
                            var deviceInTargetLocation = GetDeviceAtTargetLocation(indexOfTargetDevice);
                            if (deviceInTargetLocation is not null)
                            {
                                var tlinkNodeInTargetLocation = TLinkNode.GetTLinkNodeOfDevice(deviceInTargetLocation);
                                if (tlinkNodeInTargetLocation is not null)
                                {
                                    // Backup the current location
                                    parentTLinkBeforeMove = (TLink?)tlinkNodeInTargetLocation.BelridorParent;
                                    // The anchor's sort order plus one puts the moved node
                                    // immediately after the anchor inside the anchor's parent
                                    // TLink.
                                    sortOrderBeforeMove = tlinkNodeInTargetLocation.SortOrder + 1;
                                }
                            }

                            // The call is made on the target TLink but passes the anchor's parent
                            // as destination, and the two can differ when an anchor was found.
                            targetTLink.MoveTLinkNodeToDaisyChain(deviceAtMovedDeviceIndex, parentTLinkBeforeMove, sortOrderBeforeMove);
                        }
                    }
                    else if (IndexOnLink.HasValue && DeviceToMove.IsShadeEnclosureDevice())
                    {
                        // A shade enclosure device that is not reordered still has its power
                        // rearranged, starting from its own TLinkNode.
                        TLinkNode movedDeviceTLinkNode = TLinkNode.GetTLinkNodeOfDevice(DeviceToMove);
                        if (movedDeviceTLinkNode != null)
                        {
                            PowerAssignmentManager.RearrangePowerAfterMove(movedDeviceTLinkNode);
                        }
                    }
                }

                // Runs on every path once both inputs are present, so the graphics show whichever
                // power change took place.
                DeviceToMove.UpdateGraphicalPowerInformations();
            }
        }

        /// <summary>
        /// Puts the shade power supply onto the device's link and re-parents the selected sibling
        /// nodes under the supply's TLink, giving them new consecutive sort orders.
        /// </summary>
        private void AssignShadePowerSupplyOnLinkAndRearrangeDevicesOnPowerSupplyOutput()
        {
            var psLink = DeviceToMove.LinkToCommunicationsMasterDevice;
            // The saved value is restored in the finally block, even if a move throws, so
            // suspending reordering never leaks past this method.
            var originalSkipReorderValue = psLink.SkipReordering;
            try
            {
                psLink.SkipReordering = true;
                IEnumerable<TLinkNode> devicesAndGroupsToReArrange = null;
                // The device's node on this particular link is the reference point that decides
                // which siblings are carried along, by comparing sort orders.
                var movedTLinkNode = TLinkNode.GetTLinkNodeOfDevice(DeviceToMove, psLink);
                var tLinkOfMovedDevice = movedTLinkNode.BelridorParent as TLink;
                // For an owner-less link type, when the device is the last device node on the
                // link, the nodes up to and including it are taken in reverse order; in every
                // other case the nodes from it to the end are taken in ascending order.
                if (psLink.LinkInfo.LinkType.IsOwnerLess())
                {
                    var areTheDevicesAfteredMoved = ReferenceEquals(psLink.TLink.ObservableChildTLinkNodes.LastOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device)?.Device, DeviceToMove);
                    if (areTheDevicesAfteredMoved is true)
                    {
                        // Example: siblings at sort orders 0 to 3 with the moved node at 3 are
                        // taken as 3, 2, 1, 0.
                        devicesAndGroupsToReArrange = tLinkOfMovedDevice.ChildTLinkNodesWithoutShades.Where(node => node.SortOrder <= movedTLinkNode.SortOrder).Reverse();
                    }
                }
                // Example: a moved node at sort order 1 among 0 to 3 gives 1, 2, 3. The query is
                // deferred, so it is evaluated only when the loop below enumerates it, which
                // happens after the supply has been assigned to the link.
                devicesAndGroupsToReArrange ??= tLinkOfMovedDevice.ChildTLinkNodesWithoutShades.Where(node => node.SortOrder >= movedTLinkNode.SortOrder);
                ((DomainDeviceBase)PowerSupplyOutput.BelridorParent).LinkNodeToCommunicationsMasterDevice!.AssignToLinkInternal(DeviceToMove.LinkNodeToCommunicationsMasterDevice!.AddressOnLink, psLink);

                // Nodes get sort orders 0, 1, 2 and so on under the supply TLink, in the order
                // they are enumerated.
                var sortOrder = 0;
                var psTLink = PowerSupplyOutput.GetPowerSupplyTLink();
                foreach (var tLinkNode in devicesAndGroupsToReArrange)
                {
                    psTLink.MoveTLinkNodeToDaisyChainInternal(tLinkNode, sortOrder);

                    // A device node rearranges its own power. Any other node has each child of its
                    // first child TLink rearranged. In both cases the node itself is rearranged
                    // again after the branch.
                    if (tLinkNode.TLinkNodeType == TLinkNodeType.Device)
                    {
                        PowerAssignmentManager.RearrangePowerAfterMove(tLinkNode);
                    }
                    else
                    {
                        var groupTLinkNode = tLinkNode.ObservableChildTLinks.FirstOrDefault();
                        groupTLinkNode?.ObservableChildTLinkNodes.ForEach(node => PowerAssignmentManager.RearrangePowerAfterMove(node));
                    }
                    PowerAssignmentManager.RearrangePowerAfterMove(tLinkNode);
                    sortOrder++;
                }

                // Renumbering starts from the first child that remains under the device's original
                // TLink, so that TLink must still have at least one child here.
                DeviceNumberManager.RecalculateDeviceNumbersAfterMove(tLinkOfMovedDevice.ObservableChildTLinkNodes[0]);
            }
            finally
            {
                psLink.SkipReordering = originalSkipReorderValue;
            }
        }

        /// <summary>
        /// Undo is not supported for this command.
        /// </summary>
        protected override void UndoDo()
        {
            // Always throws the localized cannot-undo error, so this command can never be
            // reverted.
            throw new BelridorException((I18NStringKey)LTXDS_ErrorCodes.CannotCallUndoDoInAssignLinkCommand);
        }

        /// <summary>
        /// Returns the name of the command
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return "AssignAndReArrangeDevicesOnPowerSupplyOutput";
        }

        /// <inheritdoc/>
        public override object[] CommandParameters
        {
            get
            {
                return [Target, DeviceToMove, IndexOnLink];
            }
        }

        /// <summary>
        /// Returns the first power-drawn device of this output whose link order equals the
        /// requested order; a null order or no match leaves the result null.
        /// </summary>
        private DomainDeviceBase? GetDeviceAtTargetLocation(int? linkOrder)
        {
            DomainDeviceBase? deviceAtTargetLocation = null;
            if (linkOrder.HasValue)
            {
                deviceAtTargetLocation = PowerSupplyOutput.GetAssignedPowerDrawnDevices().FirstOrDefault(device =>
                {
                    var value = device.GetLinkOrder();
                    if (value.HasValue)
                    {
                        return linkOrder == value.Value;
                    }
                    return false;
                });
            }


            // With no match, an output that does not require a TTap link uses its own supply
            // device as the anchor, so the moved node lands right after the supply. A TTap output
            // returns null, and the default placement is used.
            if (deviceAtTargetLocation is null && !PowerSupplyOutput.RequiresTTapLink)
            {
                deviceAtTargetLocation = (DomainDeviceBase)PowerSupplyOutput.BelridorParent;
            }

            return deviceAtTargetLocation;
        }
    }
}
