/*
 * Checks that a zone's address on its link lies within the link's load range and is free. The
 * check runs both when the address property is edited and when an AssignToLinkCommand assigns the
 * zone. Two constructors hand the base class either a property name or a command type, and each
 * pairs with its own ValidateRule override. For a property edit, the link is reached through the
 * zone's first assigned switch leg, the controller it is assigned to and that controller's
 * enclosure; for a command, the link comes from the command. Out-of-range addresses throw a
 * PreValidationException, while an in-range address returns the link's IsZoneAddressFree answer.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if the address on loop is free 
    /// </summary>
    /// <remarks>
    /// Valid for following scenarios:
    /// A. When User assign zones via context menu or from grid
    /// 1. Address is non zero & valid   : Valid. Can assign with valid address
    /// 2. Address is invalid            : Invalid. Cannot assign
    /// <para></para>
    /// B. Invalid Cases :
    /// 1. Valid range: 1..Link.MaximumNumberOfLoads
    /// </remarks>
    internal class IsZoneAddressFreeOnLinkRule : PreValidationBusinessRuleBase
    {
        private IsZoneAddressFreeOnLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        : base(domainObjectType, propertyName, errorMessageStringKey) { }

        public static IsZoneAddressFreeOnLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsZoneAddressFreeOnLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A cleared address is accepted without looking up any link.
            if (propertyValue == null)
            {
                return true;
            }
            // The value must be boxed as a uint, because unboxing to uint throws
            // InvalidCastException for any other boxed type.
            uint? addressOnLink = (uint)propertyValue;
            Zone zone = (Zone)target;
            // Only a zone whose first assigned switch leg sits on a controller inside an
            // EnclosureDevice can be checked. Zones with no switch legs, no controller or no
            // enclosure parent pass unchecked.
            if (zone.GetAssignedSwitchLegs().Any() && zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null
                && zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice != null)
            {
                EnclosureDevice enclosure = zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                // The link is taken from the enclosure's first link node, so an enclosure with no
                // link nodes lets the address pass.
                if (enclosure != null && enclosure.GetLinkNodes().Count > 0)
                {
                    Link parentLink = enclosure.GetLinkNodes()[0].LinkAssignedTo;
                    // Valid addresses run from 1 to MaximumNumberOfLoads inclusive. With a maximum
                    // of 64, addresses 0 and 65 throw, while 12 goes on to the free-address check.
                    if (addressOnLink < 1 || addressOnLink > parentLink.MaximumNumberOfLoads)
                    {
                        throw new PreValidationException(I18NStringKey.ZoneAddressOnLinkInvalid);
                    }
                    return parentLink.IsZoneAddressFree(addressOnLink.Value);
                }
            }
            return true;
        }

        private IsZoneAddressFreeOnLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Only the command-level variant sets this error code; the property-level constructor
            // leaves whatever the base class set.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.IsZoneAddressFreeOnLinkErrorCode;
        }

        public static IsZoneAddressFreeOnLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new IsZoneAddressFreeOnLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Checks the address carried by the AssignToLinkCommand against the link carried by the
        /// command, not the zone's current link. Targets other than Zone pass, and the command cast
        /// throws if another command type is routed here.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AssignToLinkCommand assignToLinkCommand = (AssignToLinkCommand)command;
            if (target is Zone)
            {
                Link link = assignToLinkCommand.Link;
                uint? addrOnLink = assignToLinkCommand.AddressOnLink;
                if (addrOnLink < 1 || addrOnLink > link.MaximumNumberOfLoads)
                {
                    throw new PreValidationException(I18NStringKey.ZoneAddressOnLinkInvalid);
                }
                return link.IsZoneAddressFree(addrOnLink.Value);
            }
            return true;
        }
    }
}
