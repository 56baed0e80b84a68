/*
 * Pre-validation rule that refuses a command when the target device already holds exactly one
 * power supply link association. Instances come only from the static Create factory, which passes
 * the command type, domain object type and error key straight to the base class.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class NonMultiLinkPowerSupplyCanGoToOnlyOneLink : PreValidationBusinessRuleBase
    {
        private NonMultiLinkPowerSupplyCanGoToOnlyOneLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {

        }
        #region Static Create Methods

        public static NonMultiLinkPowerSupplyCanGoToOnlyOneLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new NonMultiLinkPowerSupplyCanGoToOnlyOneLink(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A power supply can go to exactly one link unless it is not yet assigned to one.
            DomainDeviceBase targetContent = target as DomainDeviceBase;
            // A count of exactly one means the device already sits on a link, so the command
            // fails. Zero passes, and so does any other count, because only the value 1 is tested.
            if (targetContent.ObservablePowerSupplyLinkAssociations.Count == 1)
            {
                return false;
            }
            return true; 
        }
    }
}
