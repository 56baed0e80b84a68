/*
 * Rejects adding a family category placeholder in automatic mode unless the selected model is the
 * first model listed for the family category. Adds that are not automatic, and all other commands,
 * pass.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class AddFamilyCategoryPlaceholderValidateIsAutoRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The factory takes the domain object type first, but the base constructor receives the
        /// command type first.
        /// </summary>
        private AddFamilyCategoryPlaceholderValidateIsAutoRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static AddFamilyCategoryPlaceholderValidateIsAutoRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new AddFamilyCategoryPlaceholderValidateIsAutoRule(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AddNewFamilyCategoryPlaceholderCommand)
            {
                AddNewFamilyCategoryPlaceholderCommand cmd = (AddNewFamilyCategoryPlaceholderCommand)command;
                // The comparison reads ModelInfos[0], so an automatic add needs at least one model
                // in the category. When IsAuto is false the selection is not checked at all.
                if (cmd.IsAuto && !cmd.SelectedModelInfo.Equals(cmd.FamilyCategoryInfo.ModelInfos[0]))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
