/*
 * Checks a pending edit against a cap of 100 shade groups per area, and areas marked as warehouse
 * areas have no cap. ValidateRule works out how many shade groups the command would add to the
 * target area, one for single-item commands or the number moved for group moves. It passes that
 * number to VerifyShadeGroupCountForTargetArea. Commands and targets it does not recognise are
 * allowed. The rule can be built for a command type or for a property name through the matching
 * Create overload, and both forms carry the same error code.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxNumberOfShadeGroupsPerArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This variant is tied to a command type; the base receives command type before domain
        /// object type.
        /// </summary>
        private MaxNumberOfShadeGroupsPerArea(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AddMaxNoOfShadeGroupsInArea;
        }

        /// <summary>
        /// This variant is tied to a property name rather than a command.
        /// </summary>
        private MaxNumberOfShadeGroupsPerArea(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AddMaxNoOfShadeGroupsInArea;
        }

        public static MaxNumberOfShadeGroupsPerArea Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfShadeGroupsPerArea(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static MaxNumberOfShadeGroupsPerArea Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfShadeGroupsPerArea(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// When the target is an Area, the pasted, added or moved item counts as one shade group. A
        /// multi-shape move counts every shade group among the moved objects, whatever area each
        /// comes from.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var area = target as Area;
            if (area != null)
            {
                var pasteCommand = command as PasteCommand;
                if ((pasteCommand != null) && (pasteCommand.Source is ShadeGroup))
                {
                    return VerifyShadeGroupCountForTargetArea(area, 1);
                }

                if ((command is AddNewShadeGroupToAreaCommand) || (command is AddNewShadeCommand) || (command is MoveShadeCommand))
                {
                    return VerifyShadeGroupCountForTargetArea(area, 1);
                }

                var moveChildCommand = command as MoveChildCommand;
                // A move is only checked when the child itself is a shade group. Moving other
                // objects never blocks here.
                if ((moveChildCommand != null) && (moveChildCommand.Child.ObjectType == ObjectType.ShadeGroup))
                {
                    return VerifyShadeGroupCountForTargetArea(area, 1);
                }

                var moveGraphicalShapeCommand = command as MoveGraphicalShapeCommand;
                if ((moveGraphicalShapeCommand != null) && (moveGraphicalShapeCommand.Child.ObjectType == ObjectType.ShadeGroup))
                {
                    return VerifyShadeGroupCountForTargetArea(area, 1);
                }

                var moveGraphicalShapesCommand = command as MoveGraphicalShapesCommand;
                if (moveGraphicalShapesCommand != null)
                {
                    var shadeGroupsToMove = moveGraphicalShapesCommand.MoveGraphicalShapesCommandParameter.GetAllChildObjectsToMove().Where((shadeGroupChildren) => (shadeGroupChildren.ObjectType == ObjectType.ShadeGroup));
                    return VerifyShadeGroupCountForTargetArea(area, (uint)shadeGroupsToMove.Count());
                }
            }
            else if (target is GraphicalSheet)
            {
                var addNewGraphicalShadeSwitchLegCommand = command as AddNewGraphicalShadeSwitchLegCommand;
                if (addNewGraphicalShadeSwitchLegCommand != null)
                {
                    // On a sheet, the area comes from the second command parameter. If that
                    // parameter is not ShadeParameters, the add is rejected instead of allowed.
                    var shadeParameter = addNewGraphicalShadeSwitchLegCommand.CommandParameters[1] as ShadeParameters;
                    return shadeParameter != null && VerifyShadeGroupCountForTargetArea(shadeParameter.ParentArea, 1);
                }
            }

            return true;
        }

        private static bool VerifyShadeGroupCountForTargetArea(Area targetArea, uint shadeGroupToAdd)
        {
            // The new total may reach 100 but not go past it. For example, 99 existing groups plus
            // 1 gives 100, which passes, while 100 plus 1 gives 101, which fails. Warehouse areas
            // always pass.
            if (targetArea.IsWarehouseArea || ((targetArea.GetShadeGroups().Count + shadeGroupToAdd)) <= 100)
            {
                return true;
            }

            return false;
        }
    }
}
