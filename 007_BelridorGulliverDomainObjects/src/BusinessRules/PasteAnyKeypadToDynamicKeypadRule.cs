/*
 * Allows pasting a copied control station device only when that source device is a dynamic keypad.
 * The paste command's source is cast to ControlStationDevice, and its device type, read through
 * the model info, is compared with DynamicKeypad. Any other type fails the rule.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PasteAnyKeypadToDynamicKeypadRule : PreValidationBusinessRuleBase
    {
        #region Constructors
        private PasteAnyKeypadToDynamicKeypadRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Static Factory Methods
        public static PasteAnyKeypadToDynamicKeypadRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PasteAnyKeypadToDynamicKeypadRule(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A null target skips the type test and passes; the target is not otherwise examined,
            // so only the source decides the outcome.
            if (target != null && 
                ((ControlStationDevice)(command as PasteCommand).Source).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType 
                    != ControlStationDeviceType.DynamicKeypad)
            {
                return false;
            }
            return true;
        }
    }
}
