/*
 * Pre-validation rule that rejects a command which puts a switch leg, load type or emitter into a
 * zone whose first assigned switch leg already carries an HVAC load type. Create builds the
 * instance. ValidateRule reads the zone from the first command parameter and fills the inherited
 * token values with the zone label and number. On failure it swaps in the multi-switchleg HVAC
 * message key and returns false.
 */
#region Common Namespaces

using System;
using System.Linq;
using System.Text;

#endregion

#region Other Guass Project Namespaces

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rules to check Multi switchleg cannot be assigned to hvac zone.
    /// </summary>
    internal class MultipleSwitchlegCannotBeAssignedToZone : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private constructor to ensure that all instances are created via the Create method.
        /// </summary>
        /// <param name="domainObjectType">The domain object type for which this business rule applies to</param>
        /// <param name="commandType">The command object type for which this business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param>
        private MultipleSwitchlegCannotBeAssignedToZone(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Factory method to create instance of this class.
        /// </summary>
        /// <param name="domainObjectType">The domain object type for which this business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param>
        /// <param name="commandType">The command object type for which this business rule applies to</param>
        public static MultipleSwitchlegCannotBeAssignedToZone Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MultipleSwitchlegCannotBeAssignedToZone(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule.
        /// Enforces a business rule where the multi switchleg cannot be assigned to Hvac zone.
        /// </summary>
        /// <param name="command">Command to be executed.</param>
        /// <param name="target">Object on which the command acts.</param>
        /// <returns>True if the rule is passed. False otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isSuccessful = true;
            // The parameters are read as an object array: position 0 is taken as the zone, and the
            // whole array is scanned for load-like items.
            object[] commandParameters = command.CommandParameters as object[];

            #region AssignItemCommand

            // The as cast gives null when the first parameter is not a Zone, so commands shaped
            // any other way pass without checks.
            Zone zone = (commandParameters[0] as Zone);
            // Any scans every parameter, index 0 included, so the check runs when at least one
            // assigned item is a switch leg, load type or emitter.
            if (zone != null && commandParameters.Any(param => param is SwitchLeg || param is LoadType || param is Emitter))
            {
                // Only the first assigned switch leg is inspected; a zone with no legs yields null
                // and the rule passes.
                SwitchLeg switchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault();
                // Tokens are set before the HVAC test, so they are filled even when the rule
                // passes; for zone 3 the message gets the zone label text followed by 3.
                tokenReplacementValues = new object[] { VisualIdManager.GetManager().GetString(I18NStringKey.ZONE_LABEL), zone.ZoneNumber };
                if (switchLeg != null && switchLeg.LoadType.IsHvac())
                {
                    // Replaces the key given at creation so the failure shows the HVAC-specific
                    // message.
                    errorMessageStringKey = I18NStringKey.MULTI_SWITCHLEG_CANNOT_BE_ASSIGNED_TO_HVAC_ZONE;
                    isSuccessful = false;
                }
            }

            #endregion AssignItemCommand

            // Stays true unless the HVAC branch above ran.
            return isSuccessful;
        }
    }
}
