/*
 * Pre-validation rule that blocks structural edits to the area tree while an area has instances
 * assigned, and restricts where a template area may be moved. ValidateRule routes each command by
 * type to CanAddNewChild, CanDeleteChild or CanMoveChild, and maps graphical-area deletions to
 * their associated Area first. Each helper returns false to block the command, and commands of any
 * other type pass. The rule reports a fixed error code set in the constructor, and the move check
 * may also replace the error message key.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    
    /// <summary>
    /// Business rule to enable/disable buttons and to maintain entities when leaf template area is added/deleted/moved etc.
    /// </summary>
    internal class CanAddChildAreaToNonLeafTemplate : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for CanAddChildAreaToNonLeafTemplate
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        private CanAddChildAreaToNonLeafTemplate(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported whenever this rule fails, whichever check failed.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SaveFailedBecauseDevicesMustBeUnassignedFromTemplateForAddRemoveChildAreas;
            this.defaultErrorMessageStringKey = errorMessageStringKey;
        }

        private readonly I18NStringKey defaultErrorMessageStringKey;

        #endregion

        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAddChildAreaToNonLeafTemplate</returns>
        public static CanAddChildAreaToNonLeafTemplate Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return (new CanAddChildAreaToNonLeafTemplate(commandType, domainObjectType, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        protected override bool ValidateRule(ICommand command, Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            this.errorMessageStringKey = this.defaultErrorMessageStringKey;
            if (command is AddNewChildCommand && target is Area)
            {
                return CanAddNewChild(command, target);
            }

            // No target type test is made here. CanDeleteChild dereferences the target as an Area,
            // so the rule expects DeleteCommand targets to be areas.
            if (command is DeleteCommand)
            {
                return CanDeleteChild(command, target);
            }

            if (command is MoveChildCommand || command is MoveBeforeOrAfterChildCommand)
            {
                return CanMoveChild(command, target);
            }

            // A deleted graphical area is validated as a deletion of its AssociatedDomainObject,
            // so the same parent-instance check applies.
            if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {                
                Area childArea = ((GraphicalArea)target).AssociatedDomainObject;
                return CanDeleteChild(command, childArea);
            }

            return true;
        }

        /// <summary>
        /// This method is called to find out whether to allow addnewChild.
        /// </summary>
        /// <param name="command">AddNewChildCommand</param>
        /// <param name="target">target domain object</param>
        /// <returns>Bool value as TRUE/FALSE</returns>
        private bool CanAddNewChild(ICommand command, IDomainObject target)
        {
            bool result = true;
            // Only adding an Area child is restricted; other child object types always pass. For
            // example, a target area with AssignedInstanceCount 2 refuses a new child area, while
            // with count 0 it accepts one.
            if (((AddNewChildCommand)command).ChildObjectType == ObjectType.Area)
            {
                Area area = target as Area;
                if (area != null && area.AssignedInstanceCount > 0)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// This method is called to find out whether to allow delete child.
        /// </summary>
        /// <param name="command">command type</param>
        /// <param name="target">target domain object</param>
        /// <returns>Bool value as TRUE/FALSE</returns>
        private bool CanDeleteChild(ICommand command, IDomainObject target)
        {
            bool result = true;
            // The deletion fails when the removed area's parent is an Area with at least one
            // assigned instance. An area whose parent is not an Area always passes.
            if ((target as Area).BelridorParent is Area && ((Area)(target as Area).BelridorParent).AssignedInstanceCount > 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// This method is called to find out whether to allow move child.
        /// </summary>
        /// <param name="command">Move child command</param>
        /// <param name="target">Target domain object</param>
        /// <returns>Bool value as TRUE/FALSE</returns>
        private bool CanMoveChild(ICommand command, IDomainObject target)
        {
            bool result = true;

            Area areaToBeMoved = target as Area;
            Area currentParent = null;
            Area newParent = null;

            // Both move commands are read the same way: OldParent is the area being left, and the
            // command's Child is the area the destination checks below are applied to.
            if (command is MoveChildCommand)
            {
                currentParent = ((MoveChildCommand)command).OldParent as Area;
                newParent = ((MoveChildCommand)command).Child as Area;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                currentParent = ((MoveBeforeOrAfterChildCommand)command).OldParent as Area;
                newParent = ((MoveBeforeOrAfterChildCommand)command).Child as Area;
            }

            // If any of the three cannot be resolved as an Area, the move is not checked and
            // passes.
            if (currentParent != null && areaToBeMoved != null && newParent != null)
            {
                // Moving out of a parent with assigned instances, or moving an area that itself
                // has instances, is refused.
                if (currentParent.AssignedInstanceCount > 0 || areaToBeMoved.AssignedInstanceCount > 0)
                {
                    result = false;
                }

                // This check runs even when the instance check has already failed; it adds the
                // specific message key for template placement.
                if (areaToBeMoved.IsTemplateArea)
                {
                    // A template area may only land under a leaf area that is neither a template,
                    // an instance nor a sheet.
                    if (!(newParent.IsLeaf) || newParent.IsTemplateArea || newParent.IsInstanceArea || newParent.IsSheet())
                    {
                        // The key is written to the instance field; ValidateRule restores the
                        // original key before each later validation.
                        this.errorMessageStringKey = I18NStringKey.AreaTemplateAllowedOnlyUnderLeafAreaButNotSheetsMissingError;
                        result = false;
                    }
                }
                
            }

            return result;
        }

        #endregion
    }
}
