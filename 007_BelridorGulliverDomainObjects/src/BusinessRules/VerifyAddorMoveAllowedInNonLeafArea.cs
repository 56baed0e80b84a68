/*
 * Refuses to place anything other than area-like children directly into an area that is neither a
 * leaf nor a region. The target area and the child's object type come from one of two sources: a
 * tree command (adding a new child or moving one into an Area), or a canvas command issued against
 * a GraphicalSheet. ValidateCanAddInArea then makes the decision.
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
    /// Add or move any Device, Sensor, Serial or Box other than Sub Area is not allowed directly into a non leaf area. Only Sub Area is allowed in this case.
    /// </summary>
    internal class VerifyAddorMoveAllowedInNonLeafArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor of <see cref="VerifyAddorMoveAllowedInNonLeafArea"/>.
        /// </summary>
        /// <param name="commandType">Command type</param>
        /// <param name="domainObjectType">Domain object type</param>
        /// <param name="errorMessageStringKey">Error message string key</param>
        private VerifyAddorMoveAllowedInNonLeafArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures of this rule are reported under this error code.
            this.BusinessRuleErrorCode = BusinessRulesErrorCodeEnum.BusinessRuleForAddorMoveAllowedInNonLeafArea;
        }

        public static VerifyAddorMoveAllowedInNonLeafArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new VerifyAddorMoveAllowedInNonLeafArea(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Targets that are neither an Area nor a GraphicalSheet leave this true, so they pass.
            bool canAdd = true;

            Area area = null;
            // With this default, an unrecognised command against an Area target is treated as a
            // room device and is therefore refused in a non-leaf area.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType childObjectType = ObjectType.RoomDevice;

            if (target is Area nonLeafArea)
            {
                if (command is AddNewChildCommand addNewChildCommand)
                {
                    childObjectType = addNewChildCommand.ChildObjectType;
                }
                else if (command is MoveChildCommand addExistingChildCommand)
                {
                    childObjectType = addExistingChildCommand.Child.ObjectType;
                }

                canAdd = ValidateCanAddInArea(childObjectType, nonLeafArea);
            }
            // When Drag and Drop On Canvas
            else if (target is GraphicalSheet graphicalSheet)
            {
                // Canvas commands carry their own parent. When that parent is not an Area, area
                // stays null and the check is skipped.
                if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand addObjectCommand)
                {
                    area = addObjectCommand.ParentObject as Area;
                    childObjectType = addObjectCommand.ChildObjectType;
                }
                else if (command is AddNewGraphicalFixtureAssignmentCommand fixturCommand)
                {
                    area = fixturCommand.ParentArea;
                    childObjectType = ObjectType.FixtureAssignment;
                }
                else if (command is AddNewGraphicalSmartLampCommand smartlampCommand)
                {
                    area = smartlampCommand.ParentArea;
                    childObjectType = ObjectType.SmartLamp;
                }
                else if (command is AddNewGraphicalSwitchLegGroupCommand sllgrpCommand)
                {
                    area = sllgrpCommand.ParentArea;
                    childObjectType = ObjectType.SwitchLegGroup;
                }
                else if (command is AddNewGraphicalControlStationCommand graphControlStationcmd)
                {
                    area = graphControlStationcmd.ParentObject as Area;
                    childObjectType = ObjectType.ControlStationDevice;
                }
                else if (command is ReplaceCanvasChildItemCommand replaceCommand)
                {
                    area = replaceCommand.ParentObject as Area;

                    // A template with control station device info becomes a ControlStationDevice;
                    // anything else becomes a RoomDevice. Both are refused in a non-leaf area, so
                    // any replacement there is blocked.
                    if (replaceCommand.Template.ModelInfo.ControlStationDeviceInfo != null)
                    {
                        childObjectType = ObjectType.ControlStationDevice;
                    }
                    else
                    {
                        childObjectType = ObjectType.RoomDevice;
                    }
                }

                // An unrecognised canvas command, or a parent that is not an Area, leaves area
                // null and the drop is allowed.
                if (area != null)
                {
                    canAdd = ValidateCanAddInArea(childObjectType, area);
                }
            }

            return canAdd;
        }

        private bool ValidateCanAddInArea(ObjectType childObjectType, Area targetArea)
        {
            bool canAdd = true;

            // Leaf areas and regions accept any child. Other areas accept only the five area and
            // scene types listed below. Example: a FixtureAssignment dropped into such an area is
            // refused, while a new Area is accepted.
            if (targetArea.IsLeaf == false && targetArea.IsRegion == false)
            {
                canAdd = false;
                switch (childObjectType)
                {
                    case ObjectType.Area:
                    case ObjectType.Region:
                    case ObjectType.AreaScene:
                    case ObjectType.RegionScene:
                    case ObjectType.ServicesArea:
                        canAdd = true;
                        break;
                }
            }

            return canAdd;
        }
    }
}
