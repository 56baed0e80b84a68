/*
 * Blocks switching a control station device to a model that cannot be ganged while its control
 * station holds more than one device. ValidateRule acts only on a ChangeModelInfoForDeviceCommand
 * whose device is a control station device. It reads the proposed model's gangable flag and the
 * count of devices in the parent station. Other commands, other devices and null inputs pass.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotChangeModelInfoWhenGangingNotSupported : PreValidationBusinessRuleBase
    {
        private CannotChangeModelInfoWhenGangingNotSupported(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotChangeModelInfoForLinkedDevice;
        }

        /// <param name="commandType">
        /// Command Type
        /// </param>
        /// <param name="domainObjectType">
        /// Domain Object Type
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Error Messaage String Key
        /// </param>
        /// <returns>
        /// Business Rule object
        /// </returns>
        internal static CannotChangeModelInfoWhenGangingNotSupported Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotChangeModelInfoWhenGangingNotSupported(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts as valid; only the gangable check can turn it false.
            bool validateModelInfo = true;
            ////only call for Base device command and modelinfo changed   
            if (command == null || target == null)
            {
                //to suppress false positives, should not hit these lines.
                validateModelInfo = true;
            }
            else
            {                
                ChangeModelInfoForDeviceCommand chageModelInfoCommand = command as ChangeModelInfoForDeviceCommand;
                // Both conversions use as, so a different command or a device that is not a
                // control station device leaves the rule passing.
                ControlStationDevice controlStationDevice = chageModelInfoCommand != null ? chageModelInfoCommand.Device as ControlStationDevice : null;
                if (chageModelInfoCommand != null && controlStationDevice != null )
                {
                    var controlStation = controlStationDevice.BelridorParent as ControlStation;
                    // E.g. a station with two devices and a new model whose IsGangable is false
                    // fails; with one device any model passes, and a gangable model passes at any
                    // count.
                    if (!chageModelInfoCommand.NewModelInfo.ControlStationDeviceInfo.IsGangable && controlStation.ObservableControlStationDevices.Count > 1)
                    {
                        validateModelInfo = false;
                    }
                }
            }

            return validateModelInfo;
        }
    }
}
