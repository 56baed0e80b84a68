/*
 * Checks that a load interface chosen for an enclosure device output is one the calculator would
 * offer for the load wired to that output. ValidateRule finds the output's switch leg controller
 * and takes the zone parameters of its assigned switch leg. It then asks LoadInterfaceCalculator
 * for every candidate interface, given the controller info, the circuit rating and the device's
 * breaker size. The rule passes when no interface is being set, when the output has no controller
 * or assigned leg, or when the requested interface is among the candidates.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A business rule that validates if an Load Interface is valid for Enclosure device.
    /// </summary>
    internal class LoadInterfaceCompatibleWithSWLC : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadInterfaceCompatibleWithSWLC(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Creation Methods
        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="commandType">The type of command that the target must be in a valid state to accept.</param>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>Belridor.Gulliver.DomainObjects.BusinessRules.LoadInterfaceCompatibleWithSWLC</returns>
        public static LoadInterfaceCompatibleWithSWLC Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LoadInterfaceCompatibleWithSWLC(domainObjectType, commandType, errorMessageStringKey);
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
            bool isValidLoadInterfaceForEnclosureDevice = true;
            // Direct cast: the rule must only be registered for
            // UpdateLoadInterfaceForDeviceCommand, because any other command throws here.
            UpdateLoadInterfaceForDeviceCommand updateCommand = (UpdateLoadInterfaceForDeviceCommand)command;
            // A null LoadInterface skips the check and passes.
            if (updateCommand.LoadInterface != null)
            {
                // The target must be an EnclosureDevice, since the result is used directly on the
                // next line.
                EnclosureDevice encDevice = target as EnclosureDevice;
                // Matches the controller by OutputNumber; the first match wins, and no match lets
                // the rule pass.
                SwitchLegController enclosureController = encDevice.GetSwitchLegControllers().FirstOrDefault(controller => (controller.OutputNumber == updateCommand.OutputNumber));
                if (enclosureController != null && enclosureController.AssignedSwitchLeg != null)
                {
                    ZoneParameters zoneParameters = enclosureController.AssignedSwitchLeg.GetZoneParameters();

                    // For DALI load types, the first fixture parameter entry (at least one must
                    // exist) gets FixturePower 0 and becomes the only entry. Candidates are
                    // therefore computed from one zero-power fixture rather than the actual
                    // fixture list.
                    if (zoneParameters.LoadType.IsDALI())
                    {
                        FixtureParameters fixParam = zoneParameters.FixtureParameters[0];
                        fixParam.FixturePower = 0;
                        zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixParam };
                    }
                    List<LoadInterfaceCalculationResult> loadInterfaces = LoadInterfaceCalculator.GetAllLoadInterfacesForSwitchLegControllerInfo(enclosureController.SwitchLegControllerInfo, zoneParameters, true, zoneParameters.LoadCircuitRating, encDevice.GetDeviceParameters().BreakerSizeType);
                    // Membership is tested with ==. For example, with candidates {I1, I2} a
                    // request for I2 passes and a request for I3 fails.
                    if (!loadInterfaces.Any(loadInterface => loadInterface.LoadInterfaceModelInfo == updateCommand.LoadInterface))
                    {
                        isValidLoadInterfaceForEnclosureDevice = false;
                    }
                }
            }

            return isValidLoadInterfaceForEnclosureDevice;
        }
        #endregion
    }
}
