/*
 * Blocks a button group template from holding the same object twice, checked when a command is
 * about to change the template. An add command fails when an existing template assignment already
 * points at the same assignable object, and a move command fails when the child being moved is
 * already one of this template's assignments. A duplicate is reported by throwing
 * PreValidationException with the object's name, and any other command passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class DuplicateAssignableObjectsInButtonGroupTemplate : PreValidationBusinessRuleBase
    {
        private DuplicateAssignableObjectsInButtonGroupTemplate(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static DuplicateAssignableObjectsInButtonGroupTemplate Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateAssignableObjectsInButtonGroupTemplate(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var selectedButtonGroupTemplate = (ButtonGroupTemplate)target;
            // Adding: the new assignable object is compared by reference with what each existing
            // assignment points to.
            if (command is AddNewTemplateAssignmentCommand)
            {
                var commandToAddAssignableObjectToBGT = command as AddNewTemplateAssignmentCommand;
                foreach (TemplateAssignment templateAssignment in selectedButtonGroupTemplate.GetChildTemplateAssignments())
                {
                    if (templateAssignment.AssignableObject == commandToAddAssignableObjectToBGT.AssignableObject)
                    {
                        // The object's name is passed with the message key, so the message can say
                        // which object was a duplicate.
                        throw new PreValidationException(this.errorMessageStringKey, commandToAddAssignableObjectToBGT.AssignableObject.Name);
                    }
                }               
            }
            else if (command is MoveChildCommand)
            {
                var moveChild = (MoveChildCommand)command;
                foreach (TemplateAssignment templateAssignment in selectedButtonGroupTemplate.GetChildTemplateAssignments())
                {
                    if (templateAssignment == moveChild.Child)
                    {
                        throw new PreValidationException(this.errorMessageStringKey, moveChild.Child.Name);
                    }
                }
            }

            // Commands of any other type, or a template with no matching assignment, are accepted.
            return true;
        }
    }
}
