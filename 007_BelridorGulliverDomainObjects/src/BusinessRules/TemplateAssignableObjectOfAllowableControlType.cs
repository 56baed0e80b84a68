/*
 * Allows a template assignment into a button group template only when the assigned object's
 * control type is in the template's allowable list. Adding a new assignment and moving an existing
 * one are checked against the same list; any other command fails.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TemplateAssignableObjectOfAllowableControlType : PreValidationBusinessRuleBase
    {
        private TemplateAssignableObjectOfAllowableControlType(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static TemplateAssignableObjectOfAllowableControlType Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new TemplateAssignableObjectOfAllowableControlType(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is cast without a type test, so any target other than a
            // ButtonGroupTemplate throws InvalidCastException.
            ButtonGroupTemplate template = (ButtonGroupTemplate)target;

            if (command is AddNewTemplateAssignmentCommand addNewTemplateAssignmentCommand)
            {
                foreach (ControlType allowableControlType in template.TemplateButtonGroupInfo.AllowableControlTypes)
                {
                    if (addNewTemplateAssignmentCommand.AssignableObject.ControlType == allowableControlType)
                    {
                        return true;
                    }
                }
            }
            else if (command is MoveChildCommand moveChildCommand)
            {
                foreach (ControlType allowableControlType in template.TemplateButtonGroupInfo.AllowableControlTypes)
                {
                    // The moved child is cast to TemplateAssignment, and its assignable object's
                    // control type is compared in the same way.
                    if (((TemplateAssignment)moveChildCommand.Child).AssignableObject.ControlType == allowableControlType)
                    {
                        return true;
                    }
                }
            }

            // Reached when no allowable type matched, when the allowable list is empty, or for any
            // command other than the two handled above.
            return false;
        }
    }
}
