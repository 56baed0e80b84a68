/*
 * Blocks a model change on a control station device when the station's gang count after the change
 * would exceed the device's maximum gang size. ValidateRule starts from the parent station's
 * BoxSize, removes the old model's gangs and adds the new model's gangs, then compares the result
 * with the current model's limit. Two station-specific cases can then turn a failure back into a
 * pass. Instances come only from Create, and the current model's maximum gang size is stored as
 * the replacement token for the error message.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;

    /// <summary>
    /// A business rule class to define scenario: CannotChangeModelWhenGangSizeExceeds
    /// </summary>
    internal class CannotChangeModelWhenGangSizeExceeds : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The constructor is private, so Create is the only way to build the rule; every failure
        /// is tagged with the EMI_DOES_NOT_FIT error code.
        /// </summary>
        private CannotChangeModelWhenGangSizeExceeds(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.EMI_DOES_NOT_FIT;
        }

        #region Overridden Methods

        /// <summary>
        /// Checks whether a command is valid or not with respect to CannotChangeModelWhenGangSizeExceeds business rule 
        /// </summary>
        /// <param name="command">Command being validated.</param>
        /// <param name="target">Domain Object on which the command is being performed.</param>
        /// <returns>True if a command is valid. False, otherwise</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var result = true;
            // A missing command or target passes without any check.
            if (command == null || target == null)
            {
                result = true;
            }
            else if (command is ChangeModelInfoForDeviceCommand && target is ControlStationDevice)
            {
                var changeModelCommand = command as ChangeModelInfoForDeviceCommand;
                // The device is read from the command's Device rather than from target, and its
                // parent must be the ControlStation being resized.
                var controlStationDevice = changeModelCommand.Device as ControlStationDevice;
                var controlStation = controlStationDevice.BelridorParent as ControlStation;
                // Example: BoxSize 3, old model 1 gang, new model 2 gangs gives 3 - 1 + 2 = 4.
                var finalSize = controlStation.BoxSize - controlStationDevice.ModelInfo.ControlStationDeviceInfo.NumberOfGangs +
                                changeModelCommand.NewModelInfo.ControlStationDeviceInfo.NumberOfGangs;

                // The limit comes from the current model, not the new one; with a maximum of 3, a
                // final size of 4 fails and a final size of 3 passes.
                if (finalSize > controlStationDevice.ModelInfo.ControlStationDeviceInfo.MaximumGangsize)
                {
                    result = false;
                }

                // These later checks can only set the result to true, so they override a failed
                // size check; their order after the size check matters.
                if (controlStation.Is4GangPicoWithPedestal)
                {
                    result = true;
                }

                // If the station's first device is of this type and its own maximum covers
                // finalSize, the change passes even when the edited device's limit is lower.
                if (controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.HuaShoNo40IRTardisControlStationDevice &&
                     controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.MaximumGangsize >= finalSize)
                {
                    result = true;
                }
                // The token is set whenever this branch runs, pass or fail, so the message shows
                // the current model's maximum gang size.
                this.tokenReplacementValues = new object[] { controlStationDevice.ModelInfo.ControlStationDeviceInfo.MaximumGangsize };
            }


            // Commands other than ChangeModelInfoForDeviceCommand, and targets other than
            // ControlStationDevice, pass unchanged.
            return result;

        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// This Create method static factory method is to dynamically supply command specific business rule
        /// </summary>
        /// <param name="commandType">Command Type.</param>
        /// <param name="domainObjectType">Domain object.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>A Business rule for CannotChangeModelWhenGangSizeExceeds.</returns>
        internal static CannotChangeModelWhenGangSizeExceeds Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotChangeModelWhenGangSizeExceeds(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion
    }
}
