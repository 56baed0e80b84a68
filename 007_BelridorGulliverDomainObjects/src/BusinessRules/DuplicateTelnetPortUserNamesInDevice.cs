/*
 * Keeps telnet port user names unique among the ports under one owner, where the owner is a
 * processor system or a domain device. A property edit compares the new name with the sibling
 * ports of the edited port, skipping the port itself, and ignores case. An add command
 * compares the trimmed new name with the target owner's ports and ignores case. The Create
 * overload chosen decides which of the two ValidateRule paths applies.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class DuplicateTelnetPortUserNamesInDevice : PreValidationBusinessRuleBase
    {
        private DuplicateTelnetPortUserNamesInDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        private DuplicateTelnetPortUserNamesInDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static DuplicateTelnetPortUserNamesInDevice Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateTelnetPortUserNamesInDevice(domainObjectType, commandType, errorMessageStringKey);
        }

        public static DuplicateTelnetPortUserNamesInDevice Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateTelnetPortUserNamesInDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var telnetPort = (TelnetPort)target;
            ReadOnlyCollection<TelnetPort> telnetPorts = null;
            // The sibling list comes from the edited port's parent; a parent of any other type
            // leaves the list null and the edit is accepted.
            if (telnetPort.BelridorParent is ProcessorSystem)
            {
                telnetPorts = ((ProcessorSystem)telnetPort.BelridorParent).GetChildTelnetPorts();
            }
            else if (telnetPort.BelridorParent is DomainDeviceBase)
            {
                telnetPorts = ((DomainDeviceBase)telnetPort.BelridorParent).GetChildTelnetPorts();
            }

            if (telnetPorts != null)
            {
                foreach (TelnetPort port in telnetPorts)
                {
                    // The edited port is skipped, so keeping its current name passes; case is
                    // ignored, as on the add path.
                    if (!telnetPort.Equals(port) && string.Compare(propertyValue.ToString(), port.UserName, true, I18NManager.InvariantCulture) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ReadOnlyCollection<TelnetPort> telnetPorts = null;
            // Here the target is the owner itself, which the new port will join.
            if (target is DomainDeviceBase)
            {
                telnetPorts = ((DomainDeviceBase)target).GetChildTelnetPorts();
            }
            else if (target is ProcessorSystem)
            {
                telnetPorts = ((ProcessorSystem)target).GetChildTelnetPorts();
            }

            if (telnetPorts != null)
            {
                if (command is AddNewTelnetPortCommand)
                {
                    string commandUserName = string.Empty;
                    // Only the incoming name is trimmed, so an added " user " is compared as
                    // "user".
                    commandUserName = Utilities.TrimString((command as AddNewTelnetPortCommand).UserName);

                    foreach (TelnetPort port in telnetPorts)
                    {
                        // ignoreCase is true, so "USER" clashes with an existing "user" on this
                        // path.
                        if (string.Compare(commandUserName, port.UserName, true, I18NManager.InvariantCulture) == 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
