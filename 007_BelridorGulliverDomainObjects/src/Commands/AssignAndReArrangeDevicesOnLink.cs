/*
 * Command that assigns a LinkNode target to a Link at an optional address, then moves its device
 * to a requested position on that link and can reverse the device order afterwards. Before
 * assigning, it records the device already at the requested position and, on T-tap links, that
 * device's visible T-link node. When reordering must be avoided, the assignment runs with the
 * link's SkipReordering flag set temporarily. Repositioning then goes through the T-link daisy
 * chain on T-tap links, or through the link's reorder method otherwise. Finally, neighbouring
 * T-taps and graphical power data are refreshed.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AssignAndReArrangeDevicesOnLink : Gulliver.Infrastructure.CommandFramework.CommandBase
    {
        /// <summary>
        /// Link on which the link node is to be assigned
        /// </summary>
        internal Link Link { get; private set; }

        /// <summary>
        /// The device address on the link for the assigned link node
        /// </summary>
        internal uint? AddressOnLink { get; private set; }

        /// <summary>
        /// The desired index of the assigned link node on the link
        /// </summary>
        internal int? IndexOnLink { get; private set; }

        /// <summary>
        /// The device in the index to be assigned
        /// </summary>

        DomainDeviceBase deviceToMove;

        /// <summary>
        /// Resolved lazily from the target node's parent and cached after the first read. It is
        /// null when that parent is not a DomainDeviceBase.
        /// </summary>
        internal DomainDeviceBase DeviceToMove
        {
            get
            {
                if (deviceToMove == null)
                {
                    deviceToMove = ((LinkNode)Target).BelridorParent as DomainDeviceBase;
                }
                return deviceToMove;
            }
        }

        /// <summary>
        ///  The device present in the target index
        /// </summary>
        DomainDeviceBase deviceAtTargetLocation;

        /// <summary>
        /// Searched lazily among the link's directly assigned devices, matching a device whose
        /// GetLinkOrder equals IndexOnLink minus one; for example, index 3 finds the device with
        /// link order 2. The result is cached once it is non-null, so while it is null each read
        /// searches again. It stays null when no index was given or no device has that order.
        /// </summary>
        internal DomainDeviceBase DeviceAtTargetLocation
        {
            get
            {
                if (deviceAtTargetLocation == null)
                {
                    if (IndexOnLink != null)
                    {
                        deviceAtTargetLocation = Link.GetDirectAssignedDevices(true).OfType<DomainDeviceBase>().
                            FirstOrDefault(device =>
                            {
                                int? deviceLinkOrder = device.GetLinkOrder();
                                return deviceLinkOrder != null && (IndexOnLink.Value - 1 == deviceLinkOrder.Value);
                            });
                    }
                }
                return deviceAtTargetLocation;
            }
        }

        PowerSupplyOutput powerSupplyOutputAtTargetLocation;

        bool isLinkReversingRequired;

        internal bool IsLinkReversingRequired
        {
            get
            {
                return isLinkReversingRequired;
            }
        }

        /// <summary>
        /// The target is expected to be a LinkNode, and ExecuteDo does nothing for any other domain
        /// object.
        /// </summary>
        internal AssignAndReArrangeDevicesOnLink(DomainObjectBase domainObject,
            Link link, uint? addressOnLink, 
            int? desiredIndexOnLink, bool isLinkReversingRequired)
            : base(domainObject)
        {
            this.Link = link;
            this.AddressOnLink = addressOnLink;
            this.IndexOnLink = desiredIndexOnLink;
            this.isLinkReversingRequired = isLinkReversingRequired;
        }

        protected override void ExecuteDo()
        {
            var deviceOnLink = Target as LinkNode;
            if (deviceOnLink != null)
            {
                TLinkNode previousAdjacentTLinkNode = null;
                TLinkNode deviceTLinkNode = null;

                // The link's current SkipReordering value is saved so that the finally block can
                // restore it even if the assignment throws.
                bool skipReorderingIsOn = Link.SkipReordering;
                // The neighbour's T-link node is captured before the assignment, so the later move
                // is placed relative to where that device stood when the command started.
                if (DeviceAtTargetLocation != null && Link.RequiresTTapLink)
                {
                    previousAdjacentTLinkNode = DeviceAtTargetLocation.GetVisibleTLinkNodeForDevice(Link);
                }
                // When reordering is not wanted, the flag is forced on for the duration of the
                // assignment only.
                if (!IsReorderingRequired())
                {
                    Link.SkipReordering = true;
                }
                try
                {
                    deviceOnLink.AssignToLinkInternal(AddressOnLink, Link);
                    // The moved device's visible T-link node is read right after assignment. If it
                    // comes back null, the T-link move and the neighbour update below are skipped.
                    deviceTLinkNode = ((DomainDeviceBase)(deviceOnLink.BelridorParent)).GetVisibleTLinkNodeForDevice(Link);

                }
                finally
                {
                    // Restores the saved flag only when it was changed.
                    if (Link.SkipReordering != skipReorderingIsOn)
                    {
                        Link.SkipReordering = skipReorderingIsOn;
                    }
                }

                int? modifiedDeviceIndex = IndexOnLink;
                // Repositioning happens only when an index was requested and the device's link
                // order differs from it.
                if (modifiedDeviceIndex != null && DeviceToMove.GetLinkOrder() != IndexOnLink)
                {
                    // If DeviceAtTargetLocation is null, Set PreviousTLinkNode to TLink.
                    if (Link.RequiresTTapLink && Link.TLink != null && deviceTLinkNode != null)
                    {
                        TLink newTLink = Link.TLink;
                        // Without a recorded neighbour, the device goes to position 0 of the
                        // link's top T-link. With a neighbour, it goes into the neighbour's parent
                        // T-link right after that node; for example, a neighbour with sort order 4
                        // gives 5.
                        int sortOrder = 0;

                        if (previousAdjacentTLinkNode != null)
                        {
                            newTLink = (TLink)previousAdjacentTLinkNode.BelridorParent;
                            sortOrder = previousAdjacentTLinkNode.SortOrder + 1;
                        }

                        // A device node that is not the parent of the power-supply T-link counts
                        // as tapped on, and that decides whether power direction is flipped during
                        // the move.
                        bool isDeviceTTapOn = !deviceTLinkNode.IsParentOfPowerSupplyTLink();
                        // rearrangePowerAfterMove (the power-direction flip) is set based on Current tap state.
                        PowerAssignmentManager.IsUpstreamPowerEnabledInDeviceRearrangement = false;
                        Link.TLink.MoveTLinkNodeToDaisyChain(deviceTLinkNode, newTLink, sortOrder, isRearrangeDeviceAfterMove: true, rearrangePowerAfterMove: isDeviceTTapOn);
                        PowerAssignmentManager.IsUpstreamPowerEnabledInDeviceRearrangement = true;
                    }
                    else
                    {
                        // On the non-T-tap path, the link reorders DeviceToMove relative to
                        // DeviceAtTargetLocation, which is null when no device held the requested
                        // index.
                        Link.ReOrderDevicesOnLinkInternal(DeviceToMove, DeviceAtTargetLocation, powerSupplyOutputAtTargetLocation);
                    }
                }
                // Reversal runs after any repositioning, so it acts on the already reordered link.
                if (IsLinkReversingRequired)
                {
                    Link.ReverseDevicesOnLinkInternal(DeviceToMove);
                }

                if (deviceTLinkNode != null)
                {
                    deviceTLinkNode.UpdateNeighbourTTaps();
                }

                // Uses the cached field, which was filled during this execution when
                // IsReorderingRequired read DeviceToMove.
                deviceToMove.UpdateGraphicalPowerInformations();
            }
        }

        /// <summary>
        /// Reordering is skipped when the moved device is a QS shade power supply. On T-tap links
        /// with a device at the target position, it is also skipped when that device is a
        /// shade-power-supply enclosure, or when the last node of the link's T-link is a QS shade
        /// power supply device.
        /// </summary>
        private bool IsReorderingRequired()
        {
            bool result = !DeviceToMove.IsQSShadePowerSupply;
            if (result && DeviceAtTargetLocation != null && Link.RequiresTTapLink)
            {
                if (DeviceAtTargetLocation is EnclosureDevice &&
                        ((EnclosureDevice)DeviceAtTargetLocation).IsShadePowerSupply)
                {
                    result = false;
                }
                else
                {
                    // Only the final child node of the top-level T-link is checked.
                    TLinkNode lastTLinkNode = Link.TLink.ObservableChildTLinkNodes.LastOrDefault();
                    if (lastTLinkNode != null && lastTLinkNode.TLinkNodeType == TLinkNodeType.Device &&
                        lastTLinkNode.Device.IsQSShadePowerSupply)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplementedException);
        }

        protected override string GetName()
        {
            return "AssignAndReArrangeDevicesOnLink";
        }

        public override object[] CommandParameters
        {
            // Reading these parameters evaluates the lazy device properties, which may search the
            // link's assigned devices.
            get { return new object[] { Target, Link, AddressOnLink, DeviceToMove, DeviceAtTargetLocation, powerSupplyOutputAtTargetLocation }; }
        }
    }
}
