/*
 * Pre-validation rules that veto editing commands before they run: ValidateRule returns false to
 * block a command and true to let it through. CannotModifyTemplateInstanceRule switches on the
 * concrete command type. It works out which Area the command touches: the target, a parent or
 * source parent named on the command, or a graphical area's associated domain object. It then
 * passes that area to one of four private helpers, which test whether the area, its old parent or
 * its parent is an instance area. Command types it does not recognise always pass.
 * CannotReplaceFixtureForAssignedZonePartially blocks fixture replacements that would force a new
 * zone out of a zone that already has control UIs assigned or an address on a link.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to not allow template instance to be modified.
    /// </summary>
    internal class CannotModifyTemplateInstanceRule : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        private CannotModifyTemplateInstanceRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Records the error code that identifies failures of this rule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotModifyTemplateInstanceRule;
        }
        #endregion
        #region public

        /// <summary>
        /// Creates an instance of corresponding business rule class.
        /// </summary>
        public static CannotModifyTemplateInstanceRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Instances come only from this factory, because the constructor is private.
            CannotModifyTemplateInstanceRule retValue = new CannotModifyTemplateInstanceRule(commandType, domainObjectType, errorMessageStringKey);
            return retValue;
        }
        #endregion

        #region protected
        /// <summary>
        /// Validation of business rule.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts as allowed, so a command type not matched below passes, and so does a matched
            // branch that resolves no area to check.
            bool toBeReturned = true;

            // Each add command names its destination area in its own way (ParentObject, ParentArea
            // or AssociatedDOParent), so these branches take the area from the command rather than
            // from target.
            if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectAndAssociatedDomainObjectCommand = (AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalObjectAndAssociatedDomainObjectCommand.ParentObject as Area);
            }
            else if (command is AddNewGraphicalControlStationCommand)
            {
                AddNewGraphicalControlStationCommand addNewGraphicalControlStationCommand = (AddNewGraphicalControlStationCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalControlStationCommand.ParentObject as Area);
            }
            else if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand = (AddNewGraphicalFixtureAssignmentCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalFixtureAssignmentCommand.ParentArea);
            }
            else if (command is AddNewGraphicalSmartLampCommand)
            {
                AddNewGraphicalSmartLampCommand addNewGraphicalSmartLampCommand = (AddNewGraphicalSmartLampCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalSmartLampCommand.ParentArea);
            }
            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                AddNewGraphicalSwitchLegGroupCommand addNewGraphicalSwitchLegGroupCommand = (AddNewGraphicalSwitchLegGroupCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalSwitchLegGroupCommand.ParentArea);
            }
            else if (command is AddNewGraphicalShadeSwitchLegCommand)
            {
                AddNewGraphicalShadeSwitchLegCommand addNewGraphicalShadeSwitchLegCommand = (AddNewGraphicalShadeSwitchLegCommand)command;
                toBeReturned = CanModifyInstanceArea(addNewGraphicalShadeSwitchLegCommand.AssociatedDOParent);
            }
            else if (command is PasteCommand)
            {
                // A paste onto an Area checks that area, and a paste onto a GraphicalSheet checks
                // the Area it came from (SourceParent); any other target leaves the paste allowed.
                Area targetArea = null;
                if (target is Area)
                {
                    targetArea = (Area)target;
                }
                else if (target is GraphicalSheet)
                {
                    targetArea = ((PasteCommand)command).SourceParent as Area;
                }
                if (targetArea is not null)
                {
                    // Unlike the add branches, this uses the clipboard-aware check, so whole-area
                    // or whole-floor pastes are let through.
                    toBeReturned = CanPasteInstanceArea(targetArea);
                }
            }
            else if (command is MoveGraphicalShapesCommand && target is GraphicalSheet)
            {
                // Moving shapes on a sheet is refused when any moved object would land inside an
                // instance area.
                MoveGraphicalShapesCommandParameter commandParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                foreach (GraphicalDomainObjectParameter graphicalDomainObjectParameter in commandParameter.GetAllAffectedAreas())
                {
                    // The affected object is either the Area itself or a GraphicalArea, in which
                    // case its associated domain object is used.
                    Area affectedArea = graphicalDomainObjectParameter.GraphicalDomainObject as Area ?? ((GraphicalArea)graphicalDomainObjectParameter.GraphicalDomainObject).AssociatedDomainObject;
                    if (affectedArea.IsInstanceArea && commandParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(affectedArea).Any())
                    {
                        // Returns at the first instance area that child objects move into; instance
                        // areas that receive no children do not end the check.
                        return toBeReturned = false;
                    }
                }
            }
            else if (command is PasteAreaCommand && target is GraphicalSheet)
            {
                PasteAreaCommand pasteAreaCommand = (PasteAreaCommand)command;
                // Only the first object to paste is inspected; when it is a graphical instance
                // area, the paste passes only if ObjectsToMoveInArea is empty.
                if (pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() is GraphicalArea graphicalArea && graphicalArea.IsInstanceArea)
                {
                    return toBeReturned = pasteAreaCommand.ObjectsToMoveInArea.Count() <= 0;
                }
            }
            else if ((command is AddNewChildCommand ||
                     command is AddNewShadeCommand ||
                     command is AddNewAreaTemplateAndAutoGenerateCommand ||
                     command is AddNewShapeContainerCommand ||
                     command is AddNewAreaChildCommand ||
                     command is AddNewAreaChildSensorCommand ||
                     command is AddNewShadeGroupToAreaCommand ||
                     command is AddNewShadeSwitchLegToAreaCommand ||
                     command is AssignDaylightRowCommand ||
                     command is AddNewProcessorSystemCommand ||
                     command is AddNewEmitterCommand) && target is Area)
            {
                // For these add commands the area is the command target itself, so target is
                // checked directly; a non-Area target leaves the command allowed.
                toBeReturned = CanModifyInstanceArea((Area)target);
            }
            else if (command is MoveGraphicalShapeCommand ||
                command is MoveChildCommand ||
                command is MoveShadeCommand ||
                command is MoveBeforeOrAfterChildCommand)
            {
                // Move commands are judged on both the old and the new parent; see CanMoveChild.
                toBeReturned = CanMoveChild(command, target);
            }
            else if (command is DeleteCommand)
            {
                toBeReturned = CanDeleteChild(command, target);
            }
            else if (command is AssignItemCommand)
            {
                // The area to check depends on target and child: an Area target checks itself
                // unless the child is a GraphicalArea, and an AreaTemplate receiving an Area
                // checks that child area. A Riser receiving a GraphicalArea is decided on its own
                // below.
                Area area = null;
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (target is Area)
                {
                    if (assignItemCommand.Child is not GraphicalArea)
                    {
                        area = (Area)target;
                    }
                }
                else if ((target is AreaTemplate) && (assignItemCommand.Child.ObjectType == (ObjectType)Area.OBJECT_TYPE_ID))
                {
                    area = (Area)assignItemCommand.Child;
                }
                else if ((target is Riser) && (assignItemCommand.Child.ObjectType == ObjectType.GraphicalArea))
                {
                    GraphicalArea childGraphicalArea = (GraphicalArea)assignItemCommand.Child;
                    // Assigning a graphical area to a riser passes when the riser is the
                    // unspecified one, when the graphical area has no associated area, or when
                    // that area may be modified.
                    return toBeReturned = ((Riser)target).IsUnspecifiedRiser || childGraphicalArea.AssociatedDomainObject == null || CanModifyInstanceArea(childGraphicalArea.AssociatedDomainObject);
                }

                // A null area here means no case above matched, so the command stays allowed.
                if (area != null)
                {
                    toBeReturned = CanModifyInstanceArea(area);
                }
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {
                // Deleting a graphical area is judged on its associated Area, so it is refused
                // when that area's parent is an instance area.
                Area area = ((GraphicalArea)target).AssociatedDomainObject;
                toBeReturned = CanDeleteChild(command, area);
            }
            return toBeReturned;
        }

        /// <summary>
        /// An instance area may still receive a paste while an Area or Floor paste is in progress,
        /// since those paste whole areas. Any other paste, or a call made outside a paste, is
        /// refused for instance areas. For example, an active paste whose options hold only Floor
        /// returns true even for an instance area.
        /// </summary>
        private bool CanPasteInstanceArea(Area area)
        {
            bool toBeReturned = true;
            if (!ClipboardContext.Instance.IsPasteInProgress
                || !(ClipboardContext.Instance.Options.ContainsKey(Preferences.PasteTypes.Area)
                || ClipboardContext.Instance.Options.ContainsKey(Preferences.PasteTypes.Floor)))
            {
                toBeReturned = !(area.IsInstanceArea);
            }

            return toBeReturned;
        }

        /// <summary>
        /// For ProductType.Griffin the area must be non-templated; for every other product type
        /// only instance areas are refused.
        /// </summary>
        private bool CanModifyInstanceArea(Area area)
        {
            if ((GulliverConfiguration.Instance.ProductType == ProductType.Griffin))
            {
                return area.IsNonTemplatedArea;
            }
            else
            {
                return !(area.IsInstanceArea);
            }
        }

        /// <summary>
        /// Reads OldParent from whichever move command is given. When the old parent is not an Area
        /// the move passes; otherwise it fails if either the old area or the target area is an
        /// instance area, so children can neither leave one nor enter one.
        /// </summary>
        private bool CanMoveChild(ICommand command, IDomainObject target)
        {
            bool toBeReturned = true;
            Area targetArea = target as Area;

            Area oldArea = null;
            if (command is MoveGraphicalShapeCommand)
            {
                oldArea = ((MoveGraphicalShapeCommand)command).OldParent as Area;
            }
            else if (command is MoveShadeCommand)
            {
                oldArea = ((MoveShadeCommand)command).OldParent as Area;
            }
            else if (command is MoveChildCommand)
            {
                oldArea = ((MoveChildCommand)command).OldParent as Area;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                oldArea = ((MoveBeforeOrAfterChildCommand)command).OldParent as Area;
            }

            if (oldArea != null)
            {
                if (oldArea.IsInstanceArea || targetArea.IsInstanceArea)
                {
                    toBeReturned = false;
                }
            }
            return toBeReturned;
        }

        /// <summary>
        /// The delete fails only when the Area directly above the target is an instance area, so an
        /// instance area can itself be deleted when its parent is not one.
        /// </summary>
        private bool CanDeleteChild(ICommand command, IDomainObject target)
        {
            bool toBeReturned = true;
            Area parentArea = (target as Area).BelridorParent as Area;
            if (parentArea != null && parentArea.IsInstanceArea)
            {
                toBeReturned = false;
            }

            return toBeReturned;
        }
        #endregion
    }

    /// <summary>
    /// Business rule to not allow FixtureAssignment to be replaced if only few graphical object is selected for FixtureAssignment to be replaced.
    /// </summary>
    internal class CannotReplaceFixtureForAssignedZonePartially : PreValidationBusinessRuleBase
    {
        #region Private and Protected
        /// <summary>
        /// Constructor.
        /// </summary>
        private CannotReplaceFixtureForAssignedZonePartially(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotReplaceFixtureForAssignedZonePartially;
        }
        #endregion
        #region Public

        /// <summary>
        /// Creates an instance of corresponding business rule class.
        /// </summary>
        public static CannotReplaceFixtureForAssignedZonePartially Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            CannotReplaceFixtureForAssignedZonePartially retValue = new CannotReplaceFixtureForAssignedZonePartially(commandType, domainObjectType, errorMessageStringKey);
            return retValue;
        }
        #endregion
        #region Protected
        /// <summary>
        /// Validation of business rule.
        /// </summary>
        /// <param name="command">command whose execution will be prevented if the rule validation fails.</param>
        /// <param name="target">The target of the command.</param>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Replacing a zone's fixture is refused when the zone is in use (it has assigned zone
            // control UIs or an address on a link) and the replacement would force a new zone.
            // That is checked against both the fixture assignments and the graphical objects being
            // updated.
            if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
                Zone zone = (Zone)target;
                if ((zone.GetAllAssignedZoneControlUIs().Count > 0 || zone.AddressOnLink != null)
                    &&
                (zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject)
                || zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.GraphicalObjectsToUpdate, updateAssignedFixtureCommand.NewFixtureObject)))
                {
                    return false;
                }
            }
            // A separate if rather than else; here switch legs are grouped by zone through
            // ZoneToSwitchLegsMapping, and groups with a null zone key are skipped.
            if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand multiZoneFADeleteCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                Area parent = (Area)target;
                var zoneGroupBy = multiZoneFADeleteCommand.ZoneToSwitchLegsMapping;
                foreach (var group in zoneGroupBy)
                {
                    // A zone in use fails when replacing its group would create a new zone for it,
                    // or would assign any new zones to its switch legs; the first such zone ends
                    // the check.
                    if (group.Key != null &&
                        (group.Key.GetAllAssignedZoneControlUIs().Count > 0 || group.Key.AddressOnLink != null) &&
                        (multiZoneFADeleteCommand.ShouldCreateNewZoneWhileReplaceFixture(group, group.Key)
                        || multiZoneFADeleteCommand.GetNumberOfNewZonesWillBeAssignedToSwitchlegs(group) > 0))
                    {
                        return false;
                    }
                }
            }
            // Commands of any other type, and replacements that force no new zone, pass.
            return true;
        }
        #endregion
    }
}
