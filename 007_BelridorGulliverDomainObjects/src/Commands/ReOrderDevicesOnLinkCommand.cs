/*
 * Moves a device to a new position on a link through Link.ReOrderDevicesOnLinkInternal and treats
 * enclosure devices as a group. A target position on an enclosure device is replaced by the last
 * of that enclosure's devices on the link. Moving an enclosure device moves every device of its
 * enclosure that is on the link, in order. Targets other than a Link make execution a no-op, and
 * Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class ReOrderDevicesOnLinkCommand : CommandBase
    {
        private ILinkAssignable deviceToMove;
        private ILinkAssignable deviceAtTargetLocation;
        private PowerSupplyOutput powerSupplyOutputAtTargetLocation;

        internal ILinkAssignable DeviceToMove
        {
            get { return deviceToMove; }
        }

        internal ILinkAssignable DeviceAtTargetLocation
        {
            get { return deviceAtTargetLocation; }
        }

        internal PowerSupplyOutput PowerSupplyOutputAtTargetLocation
        {
            get { return powerSupplyOutputAtTargetLocation; }
        }

        public ReOrderDevicesOnLinkCommand(IDomainObject domainObject, ILinkAssignable deviceToMove, ILinkAssignable deviceAtTargetLocation, PowerSupplyOutput powerSupplyOutputAtTargetLocation)
            : base(domainObject)
        {
            this.deviceToMove = deviceToMove;
            this.deviceAtTargetLocation = deviceAtTargetLocation;
            this.powerSupplyOutputAtTargetLocation = powerSupplyOutputAtTargetLocation;
        }

        protected override void ExecuteDo()
        {
            if (Target is Link)
            {
                Link link = (Link)Target;
                if (deviceAtTargetLocation is EnclosureDevice)
                {
                    Enclosure enclosure = deviceAtTargetLocation.BelridorParent as Enclosure;
                    // Example: an enclosure holds E1, E2 and E3, and only E1 and E3 are on the
                    // link; a target of E1 becomes E3, so moved devices land after the whole
                    // group. The field itself is overwritten.
                    deviceAtTargetLocation = enclosure.ObservableEnclosureDevices.Where(ed => link.DevicesOnLink.Contains(ed)).Last();
                }

                if (deviceToMove is EnclosureDevice)
                {
                    var enclosureDevices = (((Enclosure)deviceToMove.BelridorParent).ObservableEnclosureDevices).Where(ed => link.DevicesOnLink.Contains(ed));
                    // When none of the enclosure's devices is on the link, the single device is
                    // moved as given.
                    if (enclosureDevices != null && enclosureDevices.Any())
                    {
                        foreach (EnclosureDevice ed in enclosureDevices)
                        {
                            link.ReOrderDevicesOnLinkInternal(ed, deviceAtTargetLocation, powerSupplyOutputAtTargetLocation);
                            // Chains the moves: D1 goes to the original target, D2 to D1, and so
                            // on, which keeps the group's order. Example: moving [D1, D2] to X
                            // places D1 at X and then D2 at D1. After the loop the field holds the
                            // last moved device.
                            deviceAtTargetLocation = ed;
                        }
                    }
                    else
                    {
                        link.ReOrderDevicesOnLinkInternal(deviceToMove, deviceAtTargetLocation, powerSupplyOutputAtTargetLocation);
                        return;
                    }                    
                }
                else
                {
                    link.ReOrderDevicesOnLinkInternal(deviceToMove, deviceAtTargetLocation, powerSupplyOutputAtTargetLocation);
                }
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
        }

        protected override string GetName()
        {
            return "ReOrderDevicesOnLinkCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Omits the target and, once executed, reports the target location as adjusted by
                // ExecuteDo rather than as passed in.
                return new object[] { deviceToMove, deviceAtTargetLocation, powerSupplyOutputAtTargetLocation };
            }
        }
    }
}
