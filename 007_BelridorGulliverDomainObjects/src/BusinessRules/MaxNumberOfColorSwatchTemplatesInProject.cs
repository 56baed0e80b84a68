/*
 * Stops colour swatch templates from being added once a project holds 200 of them. The check
 * covers both the dedicated add-swatch command and a generic add-child command whose child type is
 * ColorSwatch; all other commands pass.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents a rule to limit how many color swatch templates can be added to a project.
    /// </summary>
    internal class MaxNumberOfColorSwatchTemplatesInProject : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create takes the domain object type first, but the base constructor is handed the
        /// command type first.
        /// </summary>
        private MaxNumberOfColorSwatchTemplatesInProject(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfColorSwatchTemplatesInProject;
            // Supplies 200 as the replacement value for the error message's token, matching the
            // limit checked in ValidateRule.
            this.tokenReplacementValues = new object[] { 200 };
        }

        /// <summary>
        /// Generates an instance of the business rule.
        /// </summary>
        /// <param name="domainObjectType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, I18NStringKey)"/></param>
        /// <param name="commandType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <param name="errorMessageStringKey"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <returns></returns>
        public static MaxNumberOfColorSwatchTemplatesInProject Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfColorSwatchTemplatesInProject(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canExecuteCommand = true;
            // The cast inside the condition runs only after the is check succeeds, because || and
            // && short-circuit.
            if (command is AddNewColorSwatchCommand ||
                (command is AddNewChildCommand && ((AddNewChildCommand)command).ChildObjectType == ObjectType.ColorSwatchTemplate))
            {
                Project project = target as Project;
                // A target that is not a Project blocks the add outright; with 199 templates the
                // add passes, and with 200 it is refused.
                canExecuteCommand = project is not null && project.ObservableColorSwatchTemplates.Count < 200;
            }
            return canExecuteCommand;
        }
    }
}
