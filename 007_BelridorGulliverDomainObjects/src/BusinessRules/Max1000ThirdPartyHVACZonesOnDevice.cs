/*
 * Rejects assigning a switch leg controller to a third-party gateway device once that device holds
 * more than 1000 of them. The rule is tied to a command type as well as a domain object type, and
 * it runs before the command takes effect. Only an AssignItemCommand on a SwitchLegController is
 * examined. The controller's parent device is checked for its enclosure type and its child switch
 * leg controller count, and every other command or target passes.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// PreValidation  BusinessRule to check for the constraint regarding Max 1000 third party HVAC zones per device
    /// </summary>
    internal class Max1000ThirdPartyHVACZonesOnDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Max1000ThirdPartyHVACZonesOnDevice" /> class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type that this business rule should monitor for changes and validate</param>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        private Max1000ThirdPartyHVACZonesOnDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures of this rule carry their own error code, so callers can tell this case
            // apart from a generic rule failure.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.Max1000ThirdPartyHVACZonesOnDevice;
        }
        /// <summary>
        /// Factory method that creates an instance of the <see cref="Max1000ThirdPartyHVACZonesOnDevice" /> class.
        /// </summary>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="domainObjectType">Type of the Object to be checked against</param>
        /// <param name="errorMessageStringKey">The message to be emitted if the check fails</param>
        /// <returns>An instance of the Max1000ThirdPartyHVACZonesOnDevice class</returns>
        public static Max1000ThirdPartyHVACZonesOnDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // The factory takes command type first but the constructor takes object type first.
            // The constructor then swaps them back when calling the base, so the base still
            // receives command type first.
            return new Max1000ThirdPartyHVACZonesOnDevice(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// This rule checks for maximum switch leg controllers per third party gateway device. The maximum allowed is 1000.
        /// </summary>
        /// <param name="command">Command to be checked against</param>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>True if the command is not Assignment or the parent device has at most 1000 switch leg controllers. Else, False </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isSuccess = true;
            // Any other command, or any other target type, passes without further checks.
            if (command is AssignItemCommand && target is SwitchLegController)
            {
                SwitchLegController _switchLegController = (SwitchLegController)target;

                // The parent is the device the controller is being assigned to.
                DomainDeviceBase _linkSWController = (DomainDeviceBase)_switchLegController.BelridorParent;

                if (_linkSWController != null && _switchLegController != null)
                {
                    // Devices with no enclosure info, or with an enclosure type other than
                    // ThirdPartyGatewayDevice, are not limited by this rule.
                    if (_linkSWController.ModelInfo.EnclosureDeviceInfo != null && _linkSWController.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyGatewayDevice)
                    {
                        // The comparison is strictly greater than, so a count of 1000 passes and
                        // 1001 fails.
                        if (_linkSWController.ChildSwitchLegControllers.Count > 1000)
                        {
                            isSuccess = false;
                        }
                    }
                }
            }
            return isSuccess;
        }
    }
}
