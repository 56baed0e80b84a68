/*
 * Attaches a device, the command target, to a link and can then move its TLinkNode to a requested
 * position and reverse the device order. ExecuteDo adds the link to the device and captures the
 * device's visible node on that link. On a TTap link whose requested index differs from the
 * device's link order, it moves the node right after the device found at index minus one through
 * DeviceAtTargetLocation. Reversal runs when requested, and the captured node's neighbouring TTaps
 * are updated last. The two-argument constructor gives no index and no reversal, so only the
 * attach and the neighbour update happen.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Represents a command to assign a <see cref="DomainDeviceBase"/> to a <see cref="Link"/> and move the device to the specified index on the link.
    /// </summary>
    /// <remarks>
    /// <see cref="AssignToLinkCommand"/> knows how to assign a <see cref="DomainDeviceBase"/> to link, but the device assigned with <see cref="AssignToLinkCommand"/> is always appended to 
    /// the end of the device list and the power cut is also applied based on the position of the device on the link.
    /// <para>
    /// There are cases as when using the feature 'Additional Devices' where the <see cref="DomainDeviceBase"/> must be added to a position on the link which is not at the end of the list.
    /// This situation is handled by this command.
    /// </para>
    /// </remarks>
    internal class AssignPowerSupplyDeviceAndReArrange : CommandBase
    {
        /// <summary>
        /// Filled from the target the first time DeviceToMove is read.
        /// </summary>
        private DomainDeviceBase? deviceToMove;
        /// <summary>
        /// Cache for the anchor lookup; while no device matches it stays null and the lookup runs
        /// again on each read.
        /// </summary>
        private DomainDeviceBase? deviceAtTargetLocation;
        private bool isLinkReversingRequired;

        /// <summary>
        /// Gets the link.
        /// </summary>
        internal Link Link { get; private set; }


        /// <summary>
        /// Gets the index of the device on the link.
        /// </summary>
        internal int? IndexOnLink { get; private set; }

        internal DomainDeviceBase DeviceToMove
        {
            get
            {
                // The target is cast directly, so a target that is not a device throws on first
                // access.
                deviceToMove ??= (DomainDeviceBase)Target;
                return deviceToMove;
            }
        }
        internal DomainDeviceBase? DeviceAtTargetLocation
        {
            get
            {
                if (deviceAtTargetLocation is null)
                {
                    if (IndexOnLink.HasValue)
                    {
                        // Finds the directly assigned device whose link order is one less than the
                        // requested index. Example: index 4 finds the device at order 3, and the
                        // moved node is then placed right after it.
                        deviceAtTargetLocation = Link.GetDirectAssignedDevices(true)
                            .OfType<DomainDeviceBase>()
                            .FirstOrDefault(device =>
                            {
                                var value = device.GetLinkOrder();
                                return value.HasValue && (IndexOnLink.Value - 1) == value.Value;
                            });
                    }
                }
                return deviceAtTargetLocation;
            }
        }

        internal bool IsLinkReversingRequired
        {
            get
            {
                return isLinkReversingRequired;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignPowerSupplyDeviceAndReArrange"/> class.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <param name="link"></param>
        /// <param name="desiredIndexOnLink"></param>
        /// <param name="isLinkReversingRequired"></param>
        internal AssignPowerSupplyDeviceAndReArrange(DomainObjectBase domainObject, Link link, int? desiredIndexOnLink, bool isLinkReversingRequired)
            : base(domainObject)
        {
            Link = link;
            IndexOnLink = desiredIndexOnLink;
            this.isLinkReversingRequired = isLinkReversingRequired;
        }

        /// <summary>
        /// For a plain attach: the index stays null and reversal stays false.
        /// </summary>
        internal AssignPowerSupplyDeviceAndReArrange(DomainObjectBase domainObject, Link link)
            : base(domainObject)
        {
            Link = link;
        }

        /// <summary>
        /// Represents the code logic of this command.
        /// </summary>
        protected override void ExecuteDo()
        {
            if (Link != null && DeviceToMove is not null)
            {
                // The link is added to the device before any lookup of the device's node or order
                // on that link.
                DeviceToMove.AddNewChildInternal(Link);
                // This node, taken before any move, is the one whose neighbouring TTaps are
                // updated at the end.
                var TLinkNodeBeforeAssignment = DeviceToMove.GetVisibleTLinkNodeForDevice(Link);

                if (IndexOnLink.HasValue)
                {
                    var deviceLinkOrder = DeviceToMove.GetLinkOrder();
                    // A null link order also differs from any index and enters this branch.
                    if (deviceLinkOrder != IndexOnLink.Value)
                    {
                        var movedDeviceTlinkNode = DeviceToMove.GetVisibleTLinkNodeForDevice();
                        // Moves only happen on links that require a TTap link and have a TLink; on
                        // any other link the index causes no move here.
                        if (Link.RequiresTTapLink && Link.TLink is not null && movedDeviceTlinkNode is not null)
                        {
                            var targetTLink = Link.TLink;
                            // Without an anchor the node goes to sort order 0 of the link's TLink,
                            // which is the front of the chain.
                            var sortOrderBeforeMove = 0;
                            if (DeviceAtTargetLocation is not null)
                            {
                                var tlinkNodeInTargetLocation = DeviceAtTargetLocation.GetVisibleTLinkNodeForDevice(Link);
                                if (tlinkNodeInTargetLocation is not null)
                                {
                                    // Backup the current location
                                    targetTLink = (TLink?)tlinkNodeInTargetLocation.BelridorParent;
                                    // Plus one places the node right after the anchor inside the
                                    // anchor's parent TLink.
                                    sortOrderBeforeMove = tlinkNodeInTargetLocation.SortOrder + 1;
                                }
                            }

                            Link.TLink.MoveTLinkNodeToDaisyChain(movedDeviceTlinkNode, targetTLink, sortOrderBeforeMove, true);
                        }

                    }
                }

                if (IsLinkReversingRequired)
                {
                    // Reversal runs whether or not a move happened and takes the moved device as
                    // its reference.
                    Link.ReverseDevicesOnLinkInternal(DeviceToMove);
                }
                // Null-conditional because the device may have had no visible node on the link
                // when it was captured.
                TLinkNodeBeforeAssignment?.UpdateNeighbourTTaps();
            }
        }

        /// <summary>
        /// Undo is not supported for this command.
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException((I18NStringKey)LTXDS_ErrorCodes.CannotCallUndoDoInAssignLinkCommand);
        }

        /// <summary>
        /// Returns the name of the command
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return "AssignPowerSupplyDeviceAndReArrange";
        }

        /// <inheritdoc/>
        public override object[] CommandParameters
        {
            get
            {
                return [Target, DeviceToMove, Link];
            }
        }
    }
}
