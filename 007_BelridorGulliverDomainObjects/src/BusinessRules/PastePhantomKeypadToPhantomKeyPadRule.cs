/*
 * Blocks pasting a control station device unless the pasted device is a phantom keypad; any other
 * source, or a null target, is allowed. It assumes the command is a PasteCommand.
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
    internal class PastePhantomKeypadToPhantomKeyPadRule : PreValidationBusinessRuleBase
    {
        private PastePhantomKeypadToPhantomKeyPadRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static PastePhantomKeypadToPhantomKeyPadRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PastePhantomKeypadToPhantomKeyPadRule(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The device-type check is skipped when the target is null or the pasted object is not
            // a ControlStationDevice, so both cases return true.
            if (target != null && (command as PasteCommand).Source is ControlStationDevice && 
                !((command as PasteCommand).Source as ControlStationDevice).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad())
            {
                return false;
            }

            return true;
		}
    }
}
