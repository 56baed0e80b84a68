/*
 * Rejects telnet user names that match a system-defined login name, either when a telnet port is
 * added by command or when a name property is set. Both paths use one comparison, which applies
 * only when the configured product type satisfies IsRadioRaProduct; for any other product every
 * name passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class CannotUseSystemDefinedTelnetLogins : PreValidationBusinessRuleBase
    {
        private CannotUseSystemDefinedTelnetLogins(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        private CannotUseSystemDefinedTelnetLogins(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static CannotUseSystemDefinedTelnetLogins Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotUseSystemDefinedTelnetLogins(domainObjectType, commandType, errorMessageStringKey);
        }
        public static CannotUseSystemDefinedTelnetLogins Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotUseSystemDefinedTelnetLogins(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// The proposed value is turned into text with ToString before it is compared.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            return CompareName(propertyValue.ToString());
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            DomainDeviceBase targetDevice = (DomainDeviceBase)target;
            // Only AddNewTelnetPortCommand is checked; any other command passes this rule.
            if (command is AddNewTelnetPortCommand)
            {
                AddNewTelnetPortCommand addnewTelnetCommand = command as AddNewTelnetPortCommand;
                return CompareName(addnewTelnetCommand.UserName);
            }
            return true;
        }
        private bool CompareName(string username)
        {
            bool isValid = true;
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                foreach (string reservedname in TelnetPort.SystemDefinedTelnetLoginNames)
                {
                    // The comparison ignores case and uses the invariant culture, so a name
                    // differing from a reserved one only in letter case is still rejected. The
                    // loop stops at the first match.
                    if (string.Compare(username, reservedname, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;
                        break;
                    }
                }
            }
            return isValid;
        }
    }
}
