/*
 * Limits the quantity sent with a load interface update to the range the chosen interface allows,
 * from 1 up to its MaxChainCount inclusive. Only the command form exists; it reads the
 * UpdateLoadInterfaceForDeviceCommand and never looks at the target.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A business rule ensures Interface quantity validation.
    /// </summary>
    internal class LoadInterfaceCountShouldBeLessThanMaxCount : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private LoadInterfaceCountShouldBeLessThanMaxCount(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures carry the LoadInterfaceExceededTotalQuantity error code, also when the
            // quantity is below 1.
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.LoadInterfaceExceededTotalQuantity;
        }
        #endregion

        #region Creation Methods
        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns>Belridor.Gulliver.DomainObjects.BusinessRules.LoadInterfaceCountShouldBeLessThanMaxCount rule.On success, rule instance will be returned</returns>
        public static LoadInterfaceCountShouldBeLessThanMaxCount Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LoadInterfaceCountShouldBeLessThanMaxCount(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="command">The command that the rule is validating against.</param>
        /// <param name="target">The current target of the command.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Direct cast: registering the rule for any other command type makes this throw.
            UpdateLoadInterfaceForDeviceCommand updateCommand = (UpdateLoadInterfaceForDeviceCommand)command;
            // With no interface chosen there is no limit to apply, so any quantity passes.
            if (updateCommand.LoadInterface != null)
            {
                // The upper limit comes from the model info attached to the chosen interface.
                LoadInterfaceInfo loadInterfaceInfo = updateCommand.LoadInterface.LoadInterfaceInfo;
                // Both bounds are inclusive: with MaxChainCount 4, quantities 1 to 4 pass while 0
                // and 5 fail. A MaxChainCount below 1 makes every quantity fail.
                if (updateCommand.LoadInterfaceQuantity < 1 || updateCommand.LoadInterfaceQuantity > loadInterfaceInfo.MaxChainCount)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

    }
}
