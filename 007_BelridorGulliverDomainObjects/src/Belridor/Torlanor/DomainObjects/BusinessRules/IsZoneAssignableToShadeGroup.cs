/*
 * Blocks assigning a zone to a shade group unless the zone has at least one assigned switch leg
 * and a shade control type. Failures are reported only by throwing PreValidationException, so the
 * rule itself never returns false.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Infrastructure;

    /// <summary>
    /// Business rule to check if the Shade group is assignable to a zone 
    /// </summary>
    internal class IsZoneAssignableToShadeGroup : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create and the constructor take the domain object type first, but the base constructor
        /// receives the command type first, so the two arguments are swapped on the way down.
        /// </summary>
        private IsZoneAssignableToShadeGroup(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey) { }

        public static IsZoneAssignableToShadeGroup Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new IsZoneAssignableToShadeGroup(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AssignItemCommand assignItemCommand = (AssignItemCommand)command;
            // Only an AssignItemCommand whose child is a Zone and whose target is a ShadeGroup is
            // checked; any other pairing passes. The command cast throws for other command types.
            if (assignItemCommand.Child is Zone && target is ShadeGroup)
            {
                Zone zone = assignItemCommand.Child as Zone;

                // The switch-leg check runs before the control-type check, so a zone failing both
                // reports the load-type message. Both exceptions pass the rule's errorMessage as a
                // format argument.
                if (!zone.GetAssignedSwitchLegs().Any())
                {
                    throw new PreValidationException(I18NStringKey.ShadeGroupToZoneInvalidZoneLoadType,
                        new object[] { errorMessage });
                }

                if (zone.ControlType.IsShadeControlType() == false)
                {
                    throw new PreValidationException(I18NStringKey.ShadeGroupToZoneInvalidZoneControlType,
                        new object[] { errorMessage });
                }
            }
            return true;
        }
    }
}
