/*
 * Rejects pasting a copied keypad button onto a keypad button when the target device restricts
 * dual-action programming. The result starts as passing. It becomes false only when the target
 * sits under a control station device whose class passes the device-class support check, and the
 * source button's programming model is dual-action, either directly or in any state of a simple
 * conditional model.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PasteAnyKeyPadButtonOnPicoButtonRule : PreValidationBusinessRuleBase
    {
        #region Constructors
        private PasteAnyKeyPadButtonOnPicoButtonRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Static Factory Methods
        public static PasteAnyKeyPadButtonOnPicoButtonRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PasteAnyKeyPadButtonOnPicoButtonRule(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Overridden  Methods
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var keypadbutton = target as KeypadButton;
            // The result starts as true, so any case that does not match below lets the paste
            // through.
            var isRuleVolate = true;

            if (target != null)
            {
                // The ancestor lookup finds the device that owns the target button, and the result
                // is cast to ControlStationDevice.
                var controlStationDevice = (ControlStationDevice)keypadbutton.GetAncestorObject(ObjectType.ControlStationDevice);
                // The command is read as a paste; a source that is not a keypad button leaves the
                // result true.
                var sourceKeypadbutton = (command as PasteCommand).Source as KeypadButton;

                if (sourceKeypadbutton != null && controlStationDevice != null)
                {
                    // Only devices whose class passes this check restrict the paste.
                    if (controlStationDevice.DeviceClassType.IsDeviceClassSupportedForPICO())
                    {
                        var progammingModel = sourceKeypadbutton.ProgrammingModel;
                        // A dual-action source model fails the rule directly.
                        if (progammingModel is DualActionProgrammingModel)
                        {
                            isRuleVolate = false;
                        }
                        else if (progammingModel is SimpleConditionalProgrammingModel)
                        {
                            var conditionalProgrammingModel = progammingModel as SimpleConditionalProgrammingModel;
                            // For a conditional model, a single dual-action state anywhere fails
                            // the rule. Example: with three states where only the second is
                            // dual-action, the loop stops at the second and returns false.
                            foreach (ConditionalState conditionalState in conditionalProgrammingModel.ObservableConditionalStates)
                            {
                                if (conditionalState.ProgrammingModel is DualActionProgrammingModel)
                                {
                                    isRuleVolate = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isRuleVolate;
        }
        #endregion
    }
}
