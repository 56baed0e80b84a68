/*
 * Stops a telnet port from being linked to the same area twice. When an add-association command
 * targets the port, each existing association is compared by reference with the area the command
 * would link, and a match makes the rule return false. Every other command passes unchecked.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    internal class DuplicateTelnetPortAreaAssociationsInTelnetPort : PreValidationBusinessRuleBase
    {
        private DuplicateTelnetPortAreaAssociationsInTelnetPort(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static DuplicateTelnetPortAreaAssociationsInTelnetPort Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateTelnetPortAreaAssociationsInTelnetPort(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var selectedTelnetPort = (TelnetPort)target;
            // Any command other than the add-association command leaves the port's associations
            // unchecked.
            if (command is AddNewTelnetPortAreaAssociationCommand)
            {
                var commandToAddNewTelnetPortAreaAssociation = command as AddNewTelnetPortAreaAssociationCommand;
                foreach (TelnetPortAreaAssociation telnetPortAreaAssociation in selectedTelnetPort.GetChildTelnetPortAreaAssociations())
                {
                    // Area objects are compared by reference, so only the very same area counts as
                    // a duplicate.
                    if (telnetPortAreaAssociation.AreaAssociatedTo == commandToAddNewTelnetPortAreaAssociation.AssociatedArea)
                    {
                        return false;
                    }
                }            
            }

            return true;
        }
    }
}
