/*
 * Stops an integration port from being linked to the same area twice. When an add-association
 * command targets the port, each of the port's existing associations is compared by reference with
 * the area the command would link, and a match makes the rule return false. Other commands and
 * ports without such an association pass.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    internal class DuplicateIntegrationPortAreaAssociationsInIntegrationPort : PreValidationBusinessRuleBase
    {
        private DuplicateIntegrationPortAreaAssociationsInIntegrationPort(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static DuplicateIntegrationPortAreaAssociationsInIntegrationPort Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateIntegrationPortAreaAssociationsInIntegrationPort(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var selectedIntegrationPort = (IntegrationPort)target;
            // Only the add-association command is checked; every other command type falls through
            // to true.
            if (command is AddNewIntegrationPortAreaAssociationCommand)
            {
                var commandToAddNewIntegrationPortAreaAssociation = command as AddNewIntegrationPortAreaAssociationCommand;
                foreach (IntegrationPortAreaAssociation portAreaAssociation in selectedIntegrationPort.GetChildIntegrationPortAreaAssociations())
                {
                    // Areas are matched by reference, so the same area object linked twice fails
                    // while a distinct area passes.
                    if (portAreaAssociation.AreaAssociatedTo == commandToAddNewIntegrationPortAreaAssociation.AssociatedArea)
                    {
                        // Unlike the button group template rule, a duplicate here returns false
                        // rather than throwing.
                        return false;
                    }
                }            
            }

            return true;
        }
    }
}
