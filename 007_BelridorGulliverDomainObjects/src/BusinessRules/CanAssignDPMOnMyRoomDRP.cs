/*
 * Enforces a ceiling on dimming modules in one DIN rail panel enclosure before an enclosure device
 * is placed at a position. ValidateRule reads the proposed model and panel position from the
 * command's parameter array. It counts the DimmerModuleV09 devices already in the enclosure and
 * rejects a new one once that count reaches MaxNumberOfDimmingModules. Placing a device where one
 * of the same type already sits is always let through as a replacement. Every other enclosure, and
 * any run under the excluded product types, passes.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates that a MyRoom DIN rail panel does not exceed the maximum number of dimming modules
    /// 
    /// </summary>
    #region Execution flow

    #endregion Execution flow

    internal class CanAssignDPMOnMyRoomDRP:PreValidationBusinessRuleBase
    {
        #region CONFIDENTIAL - CONSTANTS

        /// <summary>
        /// The limit is compared with &gt;=, so with the value 2 a third module is refused while
        /// the first two are accepted.
        /// </summary>
        public const int MaxNumberOfDimmingModules = 2;
        #endregion CONFIDENTIAL - CONSTANTS

        #region CONSTRUCTOR

        private CanAssignDPMOnMyRoomDRP(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Tags failures of this rule with its own error code so callers can tell which rule
            // blocked the command.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignDPMOnMyRoomDRP;
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignDPMOnMyRoomDRP Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignDPMOnMyRoomDRP(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion FACTORY METHODS

        #region INTERNAL BEHAVIOR

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //Business rule is not applied for Quantum residential and RadioRA 3 products, so returning true
            bool isValidate = true;
            Enclosure enclosure = target as Enclosure;

            // The enclosure must be a DIN rail panel and the product type must not be one of the
            // excluded ones; anything else falls through to the true set above.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == false &&
                enclosure != null && enclosure.ModelInfo.IsMyRoomDinRailPanel())
            {
                // Positional contract with the command: slot 4 must hold the proposed ModelInfo
                // and slot 5 a boxed uint position, or the cast on the next line throws.
                ModelInfo modelInfo = ((object[])(command.CommandParameters))[4] as ModelInfo;
                uint panelPosition = (uint)((object[])(command.CommandParameters))[5];
                // Only DimmerModuleV09 devices count toward the limit, whatever type is being
                // added.
                int existingDimmingModuleCount = enclosure.ObservableEnclosureDevices.Count(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DimmerModuleV09);
                var existingModuleAtPosition = enclosure.ObservableEnclosureDevices.FirstOrDefault(device => device.Position == panelPosition);
                // Same-type replacement is checked first, so it wins even at the limit: with 2
                // modules present, adding one at a position a dimming module already occupies
                // passes, while adding one at an empty position fails.
                if (existingModuleAtPosition != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                    existingModuleAtPosition.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)//Any particular index occupied by Dimming module should be allowed (replacement feature)
                    isValidate = true;
                else if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DimmerModuleV09 &&
                         existingDimmingModuleCount >= MaxNumberOfDimmingModules)
                {
                    // Reached only when the new device is a dimming module and the enclosure
                    // already has at least the maximum, e.g. count 2 >= 2.
                    isValidate = false;
                }
            }

            return isValidate;
        }

        #endregion
    }
}
