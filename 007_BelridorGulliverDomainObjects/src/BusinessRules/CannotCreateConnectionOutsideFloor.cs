/*
 * Blocks edits that would leave a link whose type cannot span floors with members on different
 * floors. ValidateRule branches on the command type, pulls the link, link nodes or graphical
 * objects from the command, and compares their floors. Area moves go through CanMoveArea, which
 * walks every leaf area of the moved area. A floor is found by climbing to the enclosing sheet
 * with GetSheetArea and asking that sheet for its parent floor: GetParentFloor does this for areas
 * and GetLinkFloor for links. A failure is not returned as false but thrown as a
 * PreValidationException whose message token is the link type's string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule that checks whether a connection can be created outside a Floor.
    /// This is validated once, during the pre-validation.
    /// </summary>
    internal class CannotCreateConnectionOutsideFloor : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandType">CommandType of Command for this rule.</param>
        /// <param name="domainObjectType">Type of DomainObject for this rule.</param>
        /// <param name="errorMessageStringKey">StringKey for the error message associated with the Rule</param>
        private CannotCreateConnectionOutsideFloor(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The error code is kept on the instance and passed into the exception thrown at the
            // end of ValidateRule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotCreateConnectionOutsideFloor;
        }

        /// <summary>
        /// Callers use this factory because the constructor is private; every call builds a
        /// separate instance.
        /// </summary>
        public static CannotCreateConnectionOutsideFloor Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotCreateConnectionOutsideFloor(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Whenever this method returns, it returns true, because any branch that clears
        /// ruleIsSatisfied ends in the throw at the bottom. Commands that match none of the
        /// branches pass without any check.
        /// </summary>
        protected override bool ValidateRule(Belridor.Gulliver.Infrastructure.CommandFramework.ICommand command, IDomainObject target)
        {
            bool ruleIsSatisfied = true;
            // Stays None unless a branch finds a violation; it is only read to build the exception
            // token.
            LinkType linkType = LinkType.None;

            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                if (target is LinkNode)
                {
                    LinkNode linkNode = target as LinkNode;
                    // Index 1 of the parameter array holds the link being assigned to, so the cast
                    // assumes the array has at least two entries.
                    Link link = (command.CommandParameters as object[])[1] as Link;

                    // For link types that span multiple floors, skip validation - allow assignments outside floor
                    if (!link.LinkInfo.LinkType.CanSpanOverMultipleFloors() && !linkNode.LinkNodeInfo.IsLinkOwner)
                    {
                        // Reached only for non-spanning links and non-owner nodes, so owner nodes
                        // never fail here. The link's floor comes from its associated area or
                        // owner node, and the node's floor from its enclosing sheet.
                        Area linkFloor = GetLinkFloor(link);
                        Area linkNodeFloor = GetParentFloor((Area)linkNode.GetAncestorObject(ObjectType.Area));

                        // When only one side resolves a floor through a sheet, the other side is
                        // retried by asking its ancestor area directly for its parent floor. If
                        // both sides are null they compare equal and the rule passes.
                        if (linkFloor == null && linkNodeFloor != null)
                            linkFloor = ((Area)link.GetOwnerLinkNode().GetAncestorObject(ObjectType.Area)).GetParentFloor();
                        else if (linkFloor != null && linkNodeFloor == null)
                            linkNodeFloor = ((Area)linkNode.GetAncestorObject(ObjectType.Area)).GetParentFloor();

                        // Example: the link resolves to Floor1 and the node sits on a sheet under
                        // Floor2, so the floors differ and the link's type is recorded for the
                        // message.
                        if (linkNodeFloor != linkFloor)
                        {
                            ruleIsSatisfied = false;
                            linkType = link.LinkInfo.LinkType;
                        }
                    }
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand)
            {
                // Parameter 0 is the link losing the assignments and parameter 1 the link
                // receiving them; only the source link's type decides whether the check applies.
                Link sourceLink = (command.CommandParameters as object[])[0] as Link;
                Link targetLink = (command.CommandParameters as object[])[1] as Link;

                if (!sourceLink.LinkInfo.LinkType.CanSpanOverMultipleFloors())
                {
                    linkType = sourceLink.LinkInfo.LinkType;
                    // Two links with no resolvable floor compare equal (null == null) and pass.
                    ruleIsSatisfied = GetLinkFloor(sourceLink) == GetLinkFloor(targetLink);
                }
            }
            else if (command is MoveChildCommand || command is MoveBeforeOrAfterChildCommand)
            {
                // Both move commands expose the moved object as Child, and the target is the area
                // that will become its new parent.
                ProjectDomainObjectBase childObjectToMove = null;
                if (command is MoveChildCommand)
                {
                    childObjectToMove = (ProjectDomainObjectBase)((MoveChildCommand)command).Child;
                }
                else
                {
                    childObjectToMove = (ProjectDomainObjectBase)((MoveBeforeOrAfterChildCommand)command).Child;
                }

                Area currentParentArea = target as Area;
                // The whole check is skipped when the target is not an Area or the configured
                // product does not support floor plans.
                if (currentParentArea != null && GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
                {
                    Area newParentFloor = GetParentFloor(currentParentArea);
                    if (childObjectToMove.ObjectType == ObjectType.Area)
                    {
                        // The key is written to the instance field, so it stays on this rule
                        // instance for later validations that do not set it again.
                        errorMessageStringKey = I18NStringKey.Message_DevicesMovedFromOutsideFloorToInsideFloor;
                        Area areaToMove = (Area)childObjectToMove;

                        // Use the same logic as CannotMoveAreaToDifferentFloor to check all descendants
                        ruleIsSatisfied = CanMoveArea(newParentFloor, areaToMove, ref linkType);
                    }
                    else
                    {
                        errorMessageStringKey = I18NStringKey.Message_DevicesMovedFromInsideToOutsideFloor;
                        // Only the first link assigned to the moved device is examined, and only
                        // when that link has more than one assigned node.
                        Link link = childObjectToMove.GetLinksAssignedTo().FirstOrDefault();
                        if (link != null && !link.LinkInfo.LinkType.CanSpanOverMultipleFloors() && link.GetAssignedLinkNodes().Count > 1)
                        {
                            Area oldFloor = GetLinkFloor(link);
                            ruleIsSatisfied = newParentFloor == oldFloor;
                            linkType = link.LinkInfo.LinkType;
                        }
                    }
                }
            }
            else if (command is AddNewGraphicalSheetCommand)
            {
                // The area's direct parent is taken as its floor, and all of its devices are
                // checked against that floor with CanMoveArea.
                Area areaBeingAddedToSheet = (command as AddNewGraphicalSheetCommand).AssociatedDomainObject as Area;
                if (areaBeingAddedToSheet != null)
                {
                    Area currentParentFloor = (Area)areaBeingAddedToSheet.BelridorParent;
                    ruleIsSatisfied = CanMoveArea(currentParentFloor, areaBeingAddedToSheet, ref linkType);
                }
            }
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                DeleteAreaGraphicalObjectCommand deleteAreaGraphicalCmd = (DeleteAreaGraphicalObjectCommand)command;
                // The first command parameter is expected to be the graphical area, and the
                // current floor is read from its default parent floor.
                GraphicalArea graphicalArea = (deleteAreaGraphicalCmd.CommandParameters as object[]).FirstOrDefault() as GraphicalArea;
                Area areaToDelete = graphicalArea?.AssociatedDomainObject;
                Area currentFloor = GetParentFloor(graphicalArea.DefaultParentFloor.AssociatedDomainObject);
                // Checked only when the area has more than one graphical object.
                if (areaToDelete != null && currentFloor != null && areaToDelete.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                {
                    // Filter links that don't span multiple floors and are assigned to NodeType objects external to the selection
                    Link deleteAreaPointLink = deleteAreaGraphicalCmd.ChildObjects
                        .SelectMany(graphicalObject => graphicalObject.GetLinksAssignedTo())
                        .Distinct()
                        .Where(link => !link.LinkInfo.LinkType.CanSpanOverMultipleFloors()
                                        && link.GetAssignedLinkNodes().Count > 1
                                        && link.GetAllAssignedGraphicalObjects().Any(gDO => gDO.DefaultParentFloor != null
                                                                                            && GetParentFloor(gDO.DefaultParentFloor.AssociatedDomainObject) != currentFloor))
                        .ToList()
                        .FirstOrDefault();
                    // Only the first matching link is kept, and its type names the failure.
                    if (deleteAreaPointLink != null)
                    {
                        ruleIsSatisfied = false;
                        linkType = deleteAreaPointLink.LinkInfo.LinkType;
                    }
                }
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                MoveGraphicalShapeCommand bulkMoveGraphicalShapecommand = (MoveGraphicalShapeCommand)command;
                // Here the target is the destination area; its sheet's floor is compared with the
                // floor of the first link assigned to the moved shape.
                Area newFloor = target as Area;
                Area newParentFloor = GetParentFloor(newFloor);
                Link linkToMove = ((ProjectDomainObjectBase)bulkMoveGraphicalShapecommand.Child).GetLinksAssignedTo().FirstOrDefault();
                if (linkToMove != null && !linkToMove.LinkInfo.LinkType.CanSpanOverMultipleFloors() && linkToMove.GetAssignedLinkNodes().Count > 1)
                {
                    Area linkFloor = GetLinkFloor(linkToMove);
                    if (newParentFloor != linkFloor)
                    {
                        ruleIsSatisfied = false;
                        linkType = linkToMove.LinkInfo.LinkType;
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommand bulkMoveGraphicalShapeCommand = (MoveGraphicalShapesCommand)command;
                object[] commandParams = (object[])((MoveGraphicalShapesCommand)bulkMoveGraphicalShapeCommand).CommandParameters;
                // Parameter 0 is the destination sheet, and its associated area gives the floor
                // that every node of the moved shapes' links must be on.
                GraphicalSheet newParentSheet = (GraphicalSheet)commandParams[0];
                Area newFloor = GetParentFloor(newParentSheet.AssociatedDomainObject);
                // A link fails if any assigned node, owner included, lies on another floor, read
                // from the area that holds the node now.
                Link linkToMove = bulkMoveGraphicalShapeCommand.MoveGraphicalShapesCommandParameter.GetAllChildObjectsToMove()
                                                    .SelectMany(graphicalObject => graphicalObject.GetLinksAssignedTo())
                                                    .Distinct()
                                                    .Where(link => !link.LinkInfo.LinkType.CanSpanOverMultipleFloors())
                                                    .Where(link => link.GetAssignedLinkNodes().Count > 1)
                                                    .Where(link => link.GetAssignedLinkNodes().Any(ln => GetParentFloor((Area)ln.GetAncestorObject(ObjectType.Area)) != newFloor))
                                                    .ToList().FirstOrDefault();
                if (linkToMove != null)
                {
                    ruleIsSatisfied = false;
                    linkType = linkToMove.LinkInfo.LinkType;
                }
            }

            if (!ruleIsSatisfied)
            {
                // The link type's display string fills the message token; a move branch above may
                // have replaced errorMessageStringKey.
                throw new PreValidationException(this.errorMessageStringKey, this.businessRulesErrorCodeEnum, new object[] { BelridorEnum.GetValueString(linkType) });
            }

            return ruleIsSatisfied;
        }

        /// <summary>
        /// Checks on the Area and all it's descendants to determine whether it can be moved to a new floor
        /// </summary>
        /// <param name="area"> Area to be moved</param>
        /// <param name="newFloor">Sheet to which area will be moved</param>
        /// <param name="linkType">Link Type on which connection was created</param>
        /// <returns></returns>
        private bool CanMoveArea(Area newFloor, Area areaToMove, ref LinkType linkType)
        {
            bool ruleIsSatisfied = true;
            //Consider all the processors and devices in the area being moved
            foreach (Area leafArea in areaToMove.GetAllLeafAreas(true))
            {
                // Processor links add their non-owner nodes, and only when the link has more than
                // one node. Smart-lamp links add their owner nodes with no node-count filter, so
                // the controlling end is checked as well.
                List<LinkNode> invalidLinkTargets = leafArea.GetAllProcessors()
                                                            .SelectMany(p => p.GetLinksAssignedTo())
                                                            .Where(l => !l.LinkInfo.LinkType.CanSpanOverMultipleFloors())
                                                            .Where(l => l.GetAssignedLinkNodes().Count > 1)
                                                            .SelectMany(lnk => lnk.GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner))
                                                            .ToList();

                invalidLinkTargets.AddRange(leafArea.GetSmartLamps()
                                        .SelectMany(p => p.GetLinksAssignedTo())
                                        .Where(l => !l.LinkInfo.LinkType.CanSpanOverMultipleFloors())
                                        .SelectMany(lnk => lnk.GetAssignedLinkNodes().Where(ln => ln.LinkNodeInfo.IsLinkOwner)).Distinct());

                foreach (LinkNode invalidLinkTarget in invalidLinkTargets)
                {
                    Area areaForLinkNode = (Area)invalidLinkTarget.GetAncestorObject(ObjectType.Area);
                    // A node inside the moved area moves along with it and is ignored; any other
                    // node must already be on newFloor. Example: moving area A to Floor2 while a
                    // processor in A links to a device in area B on Floor1 returns false with that
                    // link's type.
                    if (!areaToMove.GetAllLeafAreas(true).Contains(areaForLinkNode) && GetParentFloor(areaForLinkNode) != newFloor)
                    {
                        linkType = invalidLinkTarget.GetLinksAssignedTo().First().LinkInfo.LinkType;
                        return false;
                    }
                }
            }

            // Reached only when no node failed, so this is always true.
            return ruleIsSatisfied;
        }

        /// <summary>
        /// Returns the area itself if it is a sheet, otherwise its nearest sheet ancestor. A root
        /// area, or an ancestor chain that reaches the root without a sheet, gives null.
        /// </summary>
        private Area GetSheetArea(Area area)
        {
            Area sheetArea = null;
            if (area.IsSheet())
            {
                sheetArea = area;
            }
            else if (!area.IsRoot)
            {
                Area parentArea = (Area)area.GetAncestorObject(ObjectType.Area);
                while (!parentArea.IsSheet() && !parentArea.IsRoot)
                {
                    parentArea = (Area)parentArea.GetAncestorObject(ObjectType.Area);
                }
                sheetArea = parentArea.IsSheet() ? parentArea : null;
            }

            return sheetArea;
        }

        /// <summary>
        /// Null when the area has no enclosing sheet; callers treat two nulls as the same floor.
        /// </summary>
        private Area GetParentFloor(Area area)
        {
            Area sheetArea = GetSheetArea(area);
            if (sheetArea == null)
            {
                return null;
            }

            return sheetArea.GetParentFloor();
        }

        /// <summary>
        /// Uses the link's associated area when it is set, otherwise the area holding its owner
        /// node, and then the floor of that area's enclosing sheet. Returns null if no area or no
        /// sheet is found.
        /// </summary>
        private Area GetLinkFloor(Link link)
        {
            Area areaFromLink = null;
            if (link.AssociatedArea != null)
            {
                areaFromLink = link.AssociatedArea;
            }
            else if (link.GetOwnerLinkNode() != null)
            {
                areaFromLink = (Area)link.GetOwnerLinkNode().GetAncestorObject(ObjectType.Area);
            }

            if (areaFromLink != null)
            {
                areaFromLink = GetSheetArea(areaFromLink);
            }

            if (areaFromLink == null)
            {
                return null;
            }

            return areaFromLink.GetParentFloor();
        }
    }
}
