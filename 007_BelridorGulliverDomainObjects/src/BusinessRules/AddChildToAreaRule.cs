/*
 * Decides whether a command that adds, moves or deletes something in the area tree may leave an
 * area as the child of an area that already holds non-area children or is a child of a
 * multi-connected area. It reads the child's object type, and for some commands the parent area,
 * from the command's concrete type. It blocks the command only when that child is an area.
 * Commands of any other type leave the type unknown and pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class AddChildToAreaRule : PreValidationBusinessRuleBase
    {
        #region Constructors
        private AddChildToAreaRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every failure of this rule is reported with this error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AreaCannotCoExistWithUnassignedDevicesOrArea;
        }

        public static AddChildToAreaRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new AddChildToAreaRule(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // For most commands the parent is the rule's target; the blueprint add and
            // graphical-area delete branches replace it with a parent taken from the command.
            var parentArea = target as Area;
            var objType = ObjectType.UnknownObject;
            if (command is AddNewChildCommand)
            {
                objType = ((AddNewChildCommand)command).ChildObjectType;

            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)//Blueprint
            {
                var addObj = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                objType = addObj.ChildObjectType;
                parentArea = addObj.ParentObject as Area;
            }
            else if (command is DeleteAreaGraphicalObjectCommand)//Blueprint
            {
                // The command's first parameter is taken to be the graphical area being deleted.
                var targetGraphicalArea = ((object[])((DeleteAreaGraphicalObjectCommand)command).CommandParameters)[0] as GraphicalArea;
                // Copies the graphical instances of the same domain area and drops the one being
                // deleted, leaving the instances that will survive.
                var remainingGraphicalAreas = targetGraphicalArea.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.ToList();
                remainingGraphicalAreas.Remove(targetGraphicalArea);
                if (remainingGraphicalAreas.Count > 0)
                {
                    /* Check if there is any grahical area which lese. grahically those should be root areas */
                    if (!remainingGraphicalAreas.Any(graphicalArea => graphicalArea.DefaultParentFloor == targetGraphicalArea.DefaultParentFloor))
                    {
                        //case where we are deleting graphical area instance on one floor
                        //targetGraphicalArea will allways point to last graphisAeras in the AssignedGraphicalObjectReadOnlyCollection list which may or may not be
                        //target graphical areas - so checking the correct condition by referecing targetGraphicalArea.DefaultParentFloor property
                        parentArea = remainingGraphicalAreas.First().DefaultParentFloor.AssociatedDomainObject as Area;
                        // Treated as an area being placed under the area of the first surviving
                        // instance's floor. When another instance remains on the deleted one's
                        // floor, the type stays unknown and the delete passes.
                        objType = ObjectType.AreaObject;
                    }
                }
            }
            else if (command is MoveChildCommand)
            {
                // For moves the parent stays the rule's target, and only the moved child's object
                // type is read.
                objType = (command as MoveChildCommand).Child.ObjectType;
                
            }
            //we can't move an area to another area if there is any unassigned device or area
            else if (command is MoveGraphicalShapeCommand)
            {
                objType = (command as MoveGraphicalShapeCommand).Child.ObjectType;
                // dont change areaobj to another area.
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                objType = (command as MoveBeforeOrAfterChildCommand).Child.ObjectType;
                // dont change areaobj to another area.
            }
            // Only area children are restricted; devices and other object types are always
            // accepted by this rule.
            if (objType == ObjectType.AreaObject)
            {
                // Example: a parent holding a device rejects a new or moved child area. A parent
                // holding only sub-areas accepts it, unless the parent is itself a child of a
                // multi-connected area.
                if (parentArea.HasNonAreaChildren() || parentArea.IsAreaIsChildOfMultiConnectedArea)// check if child is not an area
                {
                    return false;
                }
            }
            return true;
        }
    }
}
