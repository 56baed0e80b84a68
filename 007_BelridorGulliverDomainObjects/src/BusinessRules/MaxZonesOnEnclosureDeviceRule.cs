/*
 * When a zone is assigned to a link, checks that the enclosure device owning the link has room for
 * another zone. The check runs only when the assign command asks for pre-validation, and it treats
 * a maximum of zero as unlimited.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxZonesOnEnclosureDeviceRule : PreValidationBusinessRuleBase
    {
        private MaxZonesOnEnclosureDeviceRule(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is Commands.AssignToLinkCommand assignToLinkCommand && target is Zone zone)
            {
                if (assignToLinkCommand.PreValidateAllRules)
                {
                    Link link = assignToLinkCommand.Link!;
                    // The cast assumes the owning link node's parent is an EnclosureDevice.
                    EnclosureDevice device = (EnclosureDevice)link.GetOwnerLinkNode().BelridorParent;

                    if (device.GetMaximumZoneCountOnDevice() == 0)
                    {
                        return true;
                    }

                    int totalZonesOnDevice = device.GetAssignedZones().Count;
                    // A zone already at the command's address on this link is replaced rather than
                    // added, so it is not counted toward the total.
                    foreach (Zone assignedZone in link.GetAssignedZones())
                    {
                        if (assignedZone.AddressOnLink == assignToLinkCommand.AddressOnLink)
                        {
                            totalZonesOnDevice--;
                            break;
                        }
                    }
                     
                    // The count is compared for equality with the maximum. For example, with a
                    // maximum of 8 and 8 zones, assigning to an address that is already occupied
                    // gives 7, which passes, while a free address gives 8, which is refused.
                    if (totalZonesOnDevice == device.GetMaximumZoneCountOnDevice())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        internal static MaxZonesOnEnclosureDeviceRule Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxZonesOnEnclosureDeviceRule(commandType, domainObjectType, errorMessageStringKey);
        }
    }
}
