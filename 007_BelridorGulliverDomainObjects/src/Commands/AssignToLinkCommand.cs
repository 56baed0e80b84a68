/*
 * Assigns the command target to a link, choosing the path by runtime type. Zones, link nodes,
 * switch legs and emitters each forward to their own internal link assignment, using the stored
 * address and, for link nodes, an optional sort order. Enclosures take the most steps: each
 * enclosure device for the link's type is assigned in order of position. When an address is given,
 * the group is then moved as a block after the device at that address minus one, by TLink moves on
 * TTap links or by reordering on other links. Finally the device order is reversed from the first
 * device by position.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Represents a command to assign a <see cref="DomainDeviceBase"/> to a <see cref="Link"/>
    /// </summary>
    internal class AssignToLinkCommand : CommandBase
    {
        private Link link;
        /// <summary>
        /// Nullable; null means no address was chosen, which the link node path forwards unchanged
        /// and the enclosure path treats as no repositioning.
        /// </summary>
        private uint? addressOnLink;
        private DomainDeviceBase? deviceAtTargetLocation;
        /// <summary>
        /// Gets the link.
        /// </summary>
        internal Link Link
        {
            get
            {
                return this.link;
            }
        }

        /// <summary>
        /// Gets the address on the link.
        /// </summary>
        internal uint? AddressOnLink
        {
            get
            {
                return this.addressOnLink;
            }
        }

        /// <summary>
        /// Read-only here: it is set only through the constructors and is not consulted by
        /// ExecuteDo.
        /// </summary>
        internal bool PreValidateAllRules
        {
            get { return this.preValidateAllRules; }
        }

        internal DomainDeviceBase? DeviceAtTargetLocation
        {
            get
            {
                if (deviceAtTargetLocation is null)
                {
                    if (AddressOnLink.HasValue)
                    {
                        deviceAtTargetLocation = Link.GetDirectAssignedDevices(true)
                            .OfType<DomainDeviceBase>()
                            .FirstOrDefault(device =>
                            {
                                var value = device.GetLinkOrder();
                                // Example: address 3 finds the device whose link order is 2, and
                                // the enclosure devices are then placed after it.
                                return value.HasValue && (uint)(AddressOnLink.Value - 1) == value.Value;
                            });
                    }
                }
                return deviceAtTargetLocation;
            }
        }

        /// <summary>
        /// -1 means no sort order was given, which selects the link node overload that takes none.
        /// </summary>
        private int sortOrder = -1;
        /// <summary>
        /// Defaults to true; only the constructors that take the flag change it.
        /// </summary>
        private bool preValidateAllRules = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignToLinkCommand"/> class.
        /// </summary>
        /// <param name="domainObject">[in] The device to assign to the link.</param>
        /// <param name="link">[in] The link to which the device is to be assigned.</param>
        public AssignToLinkCommand(DomainObjectBase domainObject, Link link)
            : base(domainObject)
        {
            this.link = link;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignToLinkCommand"/> class.
        /// </summary>
        /// <param name="domainObject">[in] The device to assign to the link.</param>
        /// <param name="link">[in] The link to which the device is to be assigned.</param>
        /// <param name="addressOnLink">[in] The address on the link where the device is to be assigned</param>
        public AssignToLinkCommand(DomainObjectBase domainObject, Link link, uint? addressOnLink)
            : this(domainObject, link)
        {
            this.addressOnLink = addressOnLink;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignToLinkCommand"/> class.
        /// </summary>
        /// <param name="domainObject">[in] The device to assign to the link.</param>
        /// <param name="link">[in] The link to which the device is to be assigned.</param>
        /// <param name="addressOnLink">[in] The address on the link where the device is to be assigned</param>
        /// <param name="prevalidateAllrules"> Flag to indicate if the pre-validation should happen prior to executing this command</param>
        public AssignToLinkCommand(DomainObjectBase domainObject, Link link, uint? addressOnLink, bool prevalidateAllrules)
            : this(domainObject, link, addressOnLink)
        {
            preValidateAllRules = prevalidateAllrules;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignToLinkCommand"/> class.
        /// </summary>
        /// <param name="domainObject">[in] The link node to assign to the link.</param>
        /// <param name="link">[in] The link to which the link node is to be assigned.</param>
        /// <param name="addressOnLink">[in] The address on the link where the link node is to be assigned</param>
        /// <param name="sortOrder">[in] The device order on the link</param>
        public AssignToLinkCommand(DomainObjectBase domainObject, Link link, uint? addressOnLink, int sortOrder)
            : this(domainObject, link, addressOnLink)
        {
            this.sortOrder = sortOrder;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignToLinkCommand"/> class.
        /// </summary>
        /// <param name="domainObject">[in] The link node to assign to the link.</param>
        /// <param name="link">[in] The link to which the link node is to be assigned.</param>
        /// <param name="addressOnLink">[in] The address on the link where the link node is to be assigned</param>
        /// <param name="sortOrder">[in] The device order on the link</param>
        /// <param name="prevalidateAllrules"> Flag to indicate if the pre-validation should happen prior to executing this command</param>
        public AssignToLinkCommand(DomainObjectBase domainObject, Link link, uint? addressOnLink, int sortOrder, bool prevalidateAllrules)
            : this(domainObject, link, addressOnLink, sortOrder)
        {
            preValidateAllRules = prevalidateAllrules;
        }

        /// <summary>
        /// Assigns the device to the link
        /// </summary>
        protected override void ExecuteDo()
        {
            // The zone path reads the address value directly, so a zone must be given an address.
            if (Target is Zone)
            {
                ((Zone)Target).AssignZoneToLinkInternal(addressOnLink.Value, link);
            }
            else if (Target is LinkNode linkNode)
            {
                if (sortOrder == -1)
                {
                    linkNode.AssignToLinkInternal(addressOnLink, link);
                }
                else
                {
                    linkNode.AssignToLinkInternal(addressOnLink, link, sortOrder);
                }
            }
            else if (Target is SwitchLeg)
            {
                ((SwitchLeg)Target).AssignToLinkInternal(link, addressOnLink);
            }
            else if (Target is Emitter)
            {
                ((Emitter)Target).AssignToLinkInternal(link);
            }
            else if (Target is Enclosure enclosure)
            {
                // Read before the enclosure devices are reassigned, so the anchor reflects link
                // orders as they stood before this command changed them.
                var targetPlaceMentDevice = DeviceAtTargetLocation;

                // Sorted by ascending position, so assignment, moves and the later reversal all
                // follow the same order.
                var enclosureDevices = enclosure.GetEnclosureDevicesForLink(Link.LinkInfo.LinkType).OrderBy(device => device.Position).ToList();

                foreach (var device in enclosureDevices)
                {
                    var deviceLinkNode = device.LinkNodeToCommunicationsMasterDevice;
                    // A device without a link node is added only when it is a power supply device;
                    // any other such device is skipped.
                    if (deviceLinkNode is null)
                    {
                        if (device.IsPowerSupplyDevice())
                        {
                            link.AssignPowerSupplyDevice(device);
                        }
                    }
                    else
                    {
                        // Each device with a link node gets the first free address the link offers
                        // for that node, not the requested address.
                        deviceLinkNode.AssignToLinkInternal(Link.GetFirstFreeAddress(deviceLinkNode), Link);
                    }
                }

                if (AddressOnLink.HasValue)
                {
                    // First throws if the enclosure has no devices for this link type. If the
                    // first device already has the requested order, or its order is zero or
                    // unknown, no move happens, but the reversal below still runs.
                    var minimumLinkOrderOfMovedEnclosureDevices = enclosureDevices.First().GetLinkOrder();
                    if (minimumLinkOrderOfMovedEnclosureDevices > 0 && minimumLinkOrderOfMovedEnclosureDevices != AddressOnLink.Value)
                    {
                        if (Link.RequiresTTapLink)
                        {
                            var targetTLink = Link.TLink;
                            var sortOrderBeforeMove = 0;
                            TLinkNode targetPlacementTLinkNode = null;
                            // The devices are chained: the first goes right after the anchor and
                            // each later one right after the device moved before it, so the block
                            // keeps its order. Without an anchor, the first goes to sort order 0
                            // of the link's TLink.
                            foreach (var device in enclosureDevices)
                            {
                                if (targetPlaceMentDevice is not null)
                                {
                                    targetPlacementTLinkNode = targetPlaceMentDevice.GetVisibleTLinkNodeForDevice(Link);
                                    if (targetPlacementTLinkNode is not null)
                                    {
                                        sortOrderBeforeMove = targetPlacementTLinkNode.SortOrder + 1;
                                        targetTLink = (TLink)targetPlacementTLinkNode.BelridorParent;
                                    }
                                }
                                var tlinkNode = device.GetVisibleTLinkNodeForDevice(Link);
                                // Power is not rearranged for a node that is the parent of a power
                                // supply TLink.
                                var shouldRearrangePower = !tlinkNode.IsParentOfPowerSupplyTLink();
                                Link.TLink.MoveTLinkNodeToDaisyChain(tlinkNode, targetTLink, sortOrderBeforeMove, true, shouldRearrangePower);

                                targetPlaceMentDevice = device;
                            }
                        }
                        else
                        {
                            foreach (var device in enclosureDevices)
                            {
                                // On links without TTap, each device is reordered after the
                                // previous one, starting after the anchor, which is null when no
                                // device matched.
                                Link.ReOrderDevicesOnLinkInternal(device, targetPlaceMentDevice, null);
                                targetPlaceMentDevice = device;
                            }
                        }
                    }
                    // Runs whenever an address was given, even when no move was needed, and uses
                    // the device with the smallest position.
                    Link.ReverseDevicesOnLinkInternal(enclosureDevices.OrderBy(d => d.Position).First());
                }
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
            return "AssignToLinkCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                if (sortOrder != -1)
                {
                    return new object[] { Target, link, addressOnLink, sortOrder };
                }
                return new object[] { Target, link, addressOnLink };
            }
        }
    }
}
