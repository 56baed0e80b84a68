/*
 * Stops an occupancy group from being nested where it would create a circular dependency. The
 * target is read as the parent group, and the group being added is read from slot 3 of the
 * command's parameter array. The decision is left to the child group's CanBeAssignedTo.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Circular dependency checker
    /// </summary>
    class CircularDependencyCheckOfOccupancyGroup : PreValidationBusinessRuleBase
    {
        private CircularDependencyCheckOfOccupancyGroup(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        /// <summary>
        /// Covers  CreateInstanceCommand for AddOccupancyGroupCommand.
        /// Executed 
        /// 1. before create instance command executes - to display info
        /// 2. after createInstance command but before update instance command - which will execute the business rule to check if the circular rule is broken.
        /// </summary>
        /// <param name="command">Command to validate</param>
        /// <param name="target">Target may or maynot be null</param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The as cast leaves parentGroup null for a null or non-group target, and that null is
            // still passed to CanBeAssignedTo.
            OccupancyGroup parentGroup = target as OccupancyGroup;
            // Slot 3 must hold an OccupancyGroup or null; any other object throws
            // InvalidCastException.
            OccupancyGroup childGroup = (OccupancyGroup)((object[])command.CommandParameters)[3];

            // With no child group there is nothing to nest, so the rule passes.
            if (childGroup != null)
            {
                if (!childGroup.CanBeAssignedTo(parentGroup))
                {
                    return false;
                }
            }
            return true;
        }

        internal static CircularDependencyCheckOfOccupancyGroup Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CircularDependencyCheckOfOccupancyGroup(commandType, domainObjectType, errorMessageStringKey);
        }
    }
}
