/*
 * Caps how many telnet ports can be added: 11 per device and 17 per processor system. Only
 * AddNewTelnetPortCommand is checked; every other command passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TelnetPortUserLimitPerMainRepeaterRule : PreValidationBusinessRuleBase
    {
        private const int MaxTelnetPortsPerDevice = 11;
        private const int MaxTelnetPortsPerProcessorSystem = 17;

        /// <summary>
        /// Create and this constructor take the domain object type first, but pass the command type
        /// first to the base.
        /// </summary>
        private TelnetPortUserLimitPerMainRepeaterRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static TelnetPortUserLimitPerMainRepeaterRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new TelnetPortUserLimitPerMainRepeaterRule(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AddNewTelnetPortCommand)
            {
                if (target is DomainDeviceBase device)
                {
                    // The count is taken before the add, so a device holding 10 ports passes and
                    // gains its 11th, while one already holding 11 fails.
                    if (device.GetChildTelnetPorts().Count >= MaxTelnetPortsPerDevice)
                    {
                        return false;
                    }
                }
                else if (target is ProcessorSystem processorSystem && processorSystem.GetChildTelnetPorts().Count >= MaxTelnetPortsPerProcessorSystem)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
