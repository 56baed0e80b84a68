/*
 * Blocks adding another shade zone to a shade group that already holds exactly 99 zones. The rule
 * runs before the command, and it only acts when the command is an AssignItemCommand whose child
 * is a ShadeZone and the target is a ShadeGroup. Each shade zone assigned before the count reaches
 * 99 passes. When the count is 99, the next shade zone, which would be the 100th, fails.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-Validation BusinessRule to check for the constraint regarding Max 99 Shades per Shadegroup
    /// </summary>
    internal class Max99ShadesPerShadegroup : PreValidationBusinessRuleBase
    {
        /// <summary>The value indicating the maximum count of shades</summary>
        const int maximumCountOfShades = 99;

        /// <summary>
        /// Initializes a new instance of the <see cref="Max99ShadesPerShadegroup" /> class.
        /// </summary>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="domainObjectType">Domain object type that this business rule should monitor for changes and validate</param>        
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        private Max99ShadesPerShadegroup(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        /// <summary>
        /// Factory method that creates an instance of the <see cref="Max99ShadesPerShadegroup" /> class.
        /// </summary>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="domainObjectType">Type of the Object to be checked against</param>
        /// <param name="errorMessageStringKey">The message to be emitted if the check fails</param>
        /// <returns>An instance of the Max99ShadesPerShadegroup class</returns>
        internal static Max99ShadesPerShadegroup Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new Max99ShadesPerShadegroup(commandType, domainObjectType, errorMessageStringKey);
        }
        /// <summary>
        /// This rule checks for maximum Shades per ShadeGroup. The maximum allowed is 99.
        /// If the count is 99 already then we should not assign another shade to the shade group.
        /// </summary>
        /// <param name="command">Command to be checked against</param>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>True if the command is not Assignment or Delete or target is ShadeGroup with less than 99 Shades. Else, False </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The conditional cast yields null for any other command type, and the check below
            // then skips it.
            AssignItemCommand assignmentCmd = command as AssignItemCommand;
            if (target is ShadeGroup)
            {
                if (assignmentCmd != null)
                {
                    // Assigning anything other than a shade zone to the group is not limited here.
                    if (assignmentCmd.Child is ShadeZone)
                    {
                        // The count is taken before the new zone is added, so equality with 99
                        // means the assignment would make 100.
                        if ((target as ShadeGroup).GetAssignedZones().Count == maximumCountOfShades)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
