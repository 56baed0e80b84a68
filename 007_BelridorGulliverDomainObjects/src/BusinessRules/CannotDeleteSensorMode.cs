/*
 * Forbids deleting a SensorMode flagged IsSystemMode. ValidateRule applies only when the command
 * is a DeleteCommand and the target a SensorMode, and then returns the negation of IsSystemMode;
 * every other command or target passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of system sensor mode.
    /// </summary>
    internal class CannotDeleteSensorMode : PreValidationBusinessRuleBase
    {
        private CannotDeleteSensorMode(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteSensorMode"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteSensorMode"/></returns>
        public static CannotDeleteSensorMode Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteSensorMode(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Default is valid, so the rule has no effect on anything it does not recognise.
            var result = true;

            // Both casts use as, so a mismatch gives null rather than an exception and the check
            // below is skipped.
            var deleteCommand = command as DeleteCommand;
            SensorMode sensorModeToBeDeleted = target as SensorMode;
            if (sensorModeToBeDeleted != null && deleteCommand != null)
            {
                // A mode with IsSystemMode false gives true and may be deleted, while a system
                // mode gives false.
                result = !sensorModeToBeDeleted.IsSystemMode;
            }

            return result;
        }
    }
}
