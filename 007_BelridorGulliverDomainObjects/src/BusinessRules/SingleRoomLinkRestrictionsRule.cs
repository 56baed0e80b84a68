/*
 * Checks editing commands before they run. `ValidateRule` picks a branch by the command's concrete
 * type, finds the areas involved (through ancestor lookup or `GetLinkArea`) and hands them to
 * shared helpers such as `CanAssignItem`, `VerifyForMovedAreaChild`,
 * `IsValidDeviceAssignmentToLink` and the graphical `ValidateRule` overload. Results come back in
 * two ways: a false return means the command fails this rule, while a `PreValidationException`
 * carries one of the fixed string IDs for a more specific message. Areas with `MultiplierCount`
 * above 1 only accept assignments whose ends all lie in that same area. Links with
 * `AreaRestrictions` above 0 must keep all their devices in one area, and a non-warehouse area may
 * hold only one `MyRoomPrimeLink`. The rule keeps no state between calls beyond what its
 * constructor sets.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Rule object created per command type and domain object type pair; instances come only from
    /// `Create`, because the constructor is private.
    /// </summary>
    internal class SingleRoomLinkRestrictionsRule : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// String IDs cast to `I18NStringKey` when a check throws instead of returning false; each
        /// is thrown from several branches, so changing one changes the message in all of them.
        /// </summary>
        private const int onePrimeLinkInAnAreaErrorStringID = 27171;
        private const int myRoomLinkRestrictionRuleErrorStringID = 26484;
        private const int serverCannotBeaddedToSingleRoomMultiplierArea = 19959;
        private const int singleRoomLinkRestrictionRuleErrorStringID = 28154;

        #region constructor

        private SingleRoomLinkRestrictionsRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every exception thrown below reuses this error code, so all outcomes of this rule
            // share one category whatever string ID is used.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SinglePrimeLinkRestrictionRule;
        }

        /// <summary>
        /// Factory used in place of the private constructor; the three arguments go to the base
        /// class unchanged.
        /// </summary>
        public static SingleRoomLinkRestrictionsRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SingleRoomLinkRestrictionsRule(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        #region Base class method

        /// <summary>
        /// Processes the core task of validating a rule
        /// </summary>
        /// <param name="command">The command being evaluated</param>
        /// <param name="target">The domain object on which the command is being called</param>
        /// <returns>True if the command passes the rule, else false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts true, so a command that matches no branch, or a branch whose inner conditions
            // do not apply, passes the rule.
            var validCommand = true;

            //If command is AssignItemCommand, check the prime link and area restrictions of the item being assigned
            if (command is AssignItemCommand)
            {
                var assignItemCommand = (AssignItemCommand)command;

                // Area that holds the receiving target; the next lookup finds the area the child
                // is in now, and the two are compared in the cross-area branch.
                var sourceArea = ((ProjectDomainObjectBase)target).GetAncestorObject(ObjectType.Area) as Area;

                // Object being moved into target
                var targetArea = assignItemCommand.Child.GetAncestorObject(ObjectType.Area) as Area;

                //Verify if the target is an area and if the child assigning to the target is a prime link
                var area = target as Area;
                // When the target is itself an area, only the prime-link limit is checked and the
                // method returns at once; the cross-area checks in the else branch never run for
                // area targets.
                if (area != null)
                {
                    //Check target level has a prime link assigned already
                    var link = assignItemCommand.Child as Link;
                    if (link != null && link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink)
                    {
                        // A second `MyRoomPrimeLink` is refused in an ordinary area but accepted
                        // in a warehouse area: an area already holding one prime link rejects
                        // another unless `IsWarehouseArea` is true.
                        if(area.GetAssignedLinks().Any(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) && !(area.IsWarehouseArea))
                        {
                            validCommand = false;
                        }
                    }
                    return validCommand;
                }
                else if (sourceArea != null && targetArea != null && sourceArea != targetArea)
                {
                    // Picks the object whose links decide the move: the child when a sensor
                    // receives it, the target itself for power supply outputs and zonable
                    // controllers, and the child's grandparent for zones.
                    ProjectDomainObjectBase device = null;

                    if (target is Sensor)
                    {
                        device = assignItemCommand.Child;
                    }
                    else if (target is PowerSupplyOutput || target is ZonableControllerBase)
                    {
                        device = (ProjectDomainObjectBase)target;
                    }
                    else if (target is Zone)
                    {
                        device = (ProjectDomainObjectBase)assignItemCommand.Child.BelridorParent.BelridorParent;
                    }
                    // Throws if that object sits on a room-restricted link and the areas differ;
                    // otherwise returns false when either area is multiplied and the two are not
                    // the same area.
                    validCommand = CanAssignItem(sourceArea, targetArea, device, assignItemCommand.Child);
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                // Only a power supply output target is checked; for any other target this command
                // passes.
                if (target is PowerSupplyOutput)
                {
                    var assignDevicecommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    var powerSupplyOutput = (PowerSupplyOutput)target;
                    // Device that owns the output; whether it has a communications link decides
                    // which check applies.
                    var parent = (DomainDeviceBase)powerSupplyOutput.BelridorParent;

                    var sourceAreaOfPowerSupply = powerSupplyOutput.GetAncestorObject(ObjectType.Area) as Area;
                    var targetArea = assignDevicecommand.DeviceToMove.GetAncestorObject(ObjectType.Area) as Area;
                    // When the parent has no communications link, the only restriction applies
                    // when the device being moved is on a room-restricted link. Then the output
                    // must be in the moving device's area, and the parent must have no assignment
                    // that reaches another area.
                    if (parent.LinkToCommunicationsMasterDevice == null)
                    {
                        if (assignDevicecommand.DeviceToMove.LinkToCommunicationsMasterDevice != null &&
                            assignDevicecommand.DeviceToMove.LinkToCommunicationsMasterDevice.AreaRestrictions > 0)
                        {
                            validCommand = sourceAreaOfPowerSupply.Equals(targetArea) && !parent.IsDeviceHasAcrossAreaAssignment();
                        }

                    }
                    else
                    {
                        // When the parent has a communications link, the general cross-area check
                        // runs, with the output as the object whose links are inspected.
                        validCommand = CanAssignItem(sourceAreaOfPowerSupply, targetArea, powerSupplyOutput);
                    }
                }
            }
            else if (command is AssignPowerSupplyDeviceAndReArrange && target is EnclosureDevice)
            {
                // The link being assigned to is the third element of `CommandParameters`.
                validCommand = IsValidDeviceAssignmentToLink((EnclosureDevice)target, ((object[])command.CommandParameters)[2] as Link);
            }
            else if (command is AssignToLinkCommand && target is Enclosure)
            {
                // Only the enclosure's first device is tested against the link, which is the
                // second command parameter.
                validCommand = IsValidDeviceAssignmentToLink(((Enclosure)target).GetEnclosureDevices()[0], (Link)((object[])command.CommandParameters)[1]);
            }
            else if ((command is AssignToLinkCommand || (command is AssignAndReArrangeDevicesOnLink ||
                     (command is AssignWirelessSensorToRFLinkCommand))) && target is LinkNode)
            {
                // Link nodes belong to a device. Smart lamps get a check that only concerns
                // multiplied areas, while other devices also face the room-restricted link check,
                // which can throw.
                var linkNode = (LinkNode)target;

                var smartLamp = linkNode.BelridorParent as SmartLamp;

                if (smartLamp != null)
                {
                    validCommand = IsValidSmartLampAssignmentToLink(smartLamp, (Link)((object[])command.CommandParameters)[1]);
                }
                else
                {
                    validCommand = IsValidDeviceAssignmentToLink((DomainDeviceBase)linkNode.BelridorParent, (Link)((object[])command.CommandParameters)[1]);
                }
            }
            else if (command is AssignToLinkCommand && target is IZonable)
            {
                // Putting a zonable on a link: the link's area serves as the source side, and the
                // link's `ConnectionOwner` is the device whose links are inspected.
                var targetArea = (Area)((ProjectDomainObjectBase)target).GetAncestorObject(ObjectType.Area);
                var sourceArea = GetLinkArea(((AssignToLinkCommand)command).Link);
                validCommand = CanAssignItem(sourceArea, targetArea, (DomainDeviceBase)((AssignToLinkCommand)command).Link.ConnectionOwner);
            }
            else if (command is ReconnectSensorCommand)
            {
                // The connection owner's area is passed as `sourceArea` and the sensor's area as
                // `targetArea`. `CanAssignItem` only tests the two for equality and for
                // multipliers, so swapping them would not change the result.
                var reconnectSensorCommand = (ReconnectSensorCommand)command;
                var targetArea = (Area)((DomainDeviceBase)reconnectSensorCommand.TargetConnection.ConnectionOwner).GetAncestorObject(ObjectType.Area);
                var sourceArea = (Area)reconnectSensorCommand.SensorToReconnect.GetAncestorObject(ObjectType.Area);

                validCommand = CanAssignItem(targetArea, sourceArea, (DomainDeviceBase)reconnectSensorCommand.TargetConnection.ConnectionOwner);
            }
            else if (command is ReconnectDeviceSensorAssociationCommand)
            {
                // Same check as for `ReconnectSensorCommand`, applied to device-sensor
                // associations.
                var reconnectDSACommand = (ReconnectDeviceSensorAssociationCommand)command;
                var targetArea = (Area)((DomainDeviceBase)reconnectDSACommand.TargetConnection.ConnectionOwner).GetAncestorObject(ObjectType.Area);
                var sourceArea = (Area)reconnectDSACommand.SensorToReconnect.GetAncestorObject(ObjectType.Area);

                validCommand = CanAssignItem(targetArea, sourceArea, (DomainDeviceBase)reconnectDSACommand.TargetConnection.ConnectionOwner);
            }
            else if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
            {
                // The sensor is the third command parameter; the receiving device's links and the
                // two areas are checked as in the reconnect branches.
                if (target is DomainDeviceBase)
                {
                    var targetArea = (Area)((DomainDeviceBase)target).GetAncestorObject(ObjectType.Area);
                    var sourceArea = (Area)(((object[])command.CommandParameters)[2] as SensorBase).GetAncestorObject(ObjectType.Area);
                    validCommand = CanAssignItem(targetArea, sourceArea, (DomainDeviceBase)target);
                }
            }
            else if (command is MoveChildCommand)
            {
                // The casts require the target to be an Area and the child a
                // `ProjectDomainObjectBase`; the next branch instead uses `as` and skips targets
                // that are not areas.
                validCommand = VerifyForMovedAreaChild((Area)target, (ProjectDomainObjectBase)((MoveChildCommand)command).Child);
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                var moveBeforeOrAfterChild = command as MoveBeforeOrAfterChildCommand;
                var targetArea = target as Area;
                if (targetArea != null)
                {
                    validCommand = VerifyForMovedAreaChild(targetArea, moveBeforeOrAfterChild.Child as ProjectDomainObjectBase);
                }

            }
            else if (command is MoveShadeCommand)
            {
                // The shade becomes a child of the target area, so it goes through the same
                // moved-area-child checks.
                validCommand = VerifyForMovedAreaChild((Area)target, ((MoveShadeCommand)command).Child);
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                validCommand = VerifyForMovedAreaChild((Area)target, (ProjectDomainObjectBase)((MoveGraphicalShapeCommand)command).Child);
            }
            else if (command is MoveAllDevicesFromEnclosureCommand)
            {
                // The first parameter is the enclosure being emptied and the second is the objects
                // leaving it; the destination is the enclosure's own area.
                var sourceParameter = (Enclosure)(((object[])command.CommandParameters)[0]);
                var childrenToMove = ((object[])command.CommandParameters)[1] as IEnumerable<ProjectDomainObjectBase>;

                var targetArea = (Area)sourceParameter.GetAncestorObject(ObjectType.Area);

                // Objects whose parent is already that area are dropped, so only objects that
                // actually change parent are validated.
                var allObjectsToMove = childrenToMove.Where((objectToMove) => !(objectToMove.BelridorParent.Equals(targetArea))).ToList();

                // Runs first because it throws: a room-restricted link left partly behind, or a
                // prime-link conflict, aborts the command before the server checks run.
                this.ValidateMyRoomLinkRestrictions(targetArea, allObjectsToMove);
                validCommand = this.ValidateSingleRoomRestrictions(targetArea, allObjectsToMove);
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                // The parameter holds every moved graphical object and each area that receives
                // some of them.
                var moveChildParameter =
                    ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;

                // Auto-associated controllers are added, so they count as moving together with
                // their fixtures when connections are compared.
                var allChildObjectsToMove = GetObjectsWithAutoAddedDevices(moveChildParameter.GetAllChildObjectsToMove());

                //Check if any of my room links is moving partially
                foreach (var graphicalDomainObjectParameter in moveChildParameter.GetAllAffectedAreas())
                {
                    // An affected entry may be the area or its graphical shape; a shape is
                    // resolved to its domain area.
                    var area = graphicalDomainObjectParameter.GraphicalDomainObject as Area;
                    if (area == null)
                    {
                        area = ((GraphicalArea)graphicalDomainObjectParameter.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    // Each area is checked with only the objects entering it, while the full
                    // moving set decides whether connections out of a multiplied source area stay
                    // within the move. The first area that fails ends the loop and the result.
                    validCommand = ValidateRule(
                        GetObjectsWithAutoAddedDevices(moveChildParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area)),
                        allChildObjectsToMove,
                        area);
                    if (!validCommand)
                    {
                        break;
                    }
                }

            }
            else if (command is PasteAreaCommand)
            {
                var pasteAreaCommand = (PasteAreaCommand)command;
                // Only the first pasted object is examined; this branch applies only when that
                // object is a `GraphicalArea`.
                var graphicalArea =
                    pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(
                        pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as
                    GraphicalArea;

                if (graphicalArea != null)
                {
                    var pastingArea = (Area)graphicalArea.GetAssociatedDomainObject();
                    // An empty moving set is passed. Any object from a multiplied area that has
                    // any area-child connection or remote connection therefore fails, because
                    // nothing is excluded from the comparison.
                    validCommand = ValidateRule(GetObjectsWithAutoAddedDevices(pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>()),
                        new List<GraphicalDomainObjectBase>(),
                        pastingArea);
                }

            }

            //Target: source link and destination link as parameters to be validated
            else if (command is MergeLinksCommand || command is MoveAssignmentsOnLinkCommand)
            {
                // The first parameter is the source link and the second the destination link.
                var sourceLink = ((object[])command.CommandParameters)[0] as Link;
                var destinationLink = ((object[])command.CommandParameters)[1] as Link;

                // `sourceArea` holds the destination link's area and `destinationArea` the source
                // link's area. The restriction test below compares devices against
                // `destinationArea`, the source link's area.
                var sourceArea = this.GetLinkArea(destinationLink);
                var destinationArea = this.GetLinkArea(sourceLink);

                // When the source link is room-restricted, the command throws in two cases: the
                // destination link is restricted to another area, or the destination link carries
                // any device outside the source link's area.
                if (sourceLink.AreaRestrictions > 0)
                {
                    if (destinationLink.AreaRestrictions > 0 && !destinationLink.AssociatedArea.Equals(destinationArea) ||
                        destinationLink.GetAllAssignedObjects(true).Any(device =>
                            !(((Area)device.GetAncestorObject(ObjectType.Area)).Equals(destinationArea))))
                    {
                        throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                    }
                }

                // A merge that touches a multiplied area passes only within one area; if either
                // link's area cannot be resolved, this check is skipped.
                if (sourceArea != null && destinationArea != null && (sourceArea.MultiplierCount > 1 || destinationArea.MultiplierCount > 1))
                {
                    validCommand = sourceArea == destinationArea;
                }
            }

            //Target: source link and destination link as parameters to be validated
            else if (command is MergeLinkAsTTapCommand)
            {
                // The parameter order is the reverse of `MergeLinksCommand`: index 1 is the source
                // link and index 0 the destination link.
                var sourceLink = ((object[])command.CommandParameters)[1] as Link;
                var destinationLink = ((object[])command.CommandParameters)[0] as Link;

                var mergeLinkAsTTapCommand = (MergeLinkAsTTapCommand)command;

                var destinationArea = this.GetLinkArea(destinationLink);
                var sourceArea = this.GetLinkArea(sourceLink);

                var destinationLinkInfo = mergeLinkAsTTapCommand.DestinationLinkType != null ? ModelInfoController.GetController().GetLinkInfo(mergeLinkAsTTapCommand.DestinationLinkType.Value) : destinationLink.LinkInfo;


                // A restricted destination link needs three things: any restriction on the source
                // link points to the destination's area, and every device on both links lies in
                // the destination's area.
                if (destinationLink.AreaRestrictions > 0)
                {
                    if (sourceLink.AreaRestrictions > 0 && !sourceLink.AssociatedArea.Equals(destinationArea) ||
                       (sourceLink.GetAllAssignedObjects(true).Any(device => !(((Area)device.GetAncestorObject(ObjectType.Area)).Equals(destinationArea))))
                      || destinationLink.GetAllAssignedObjects(true).Any(device => !(((Area)device.GetAncestorObject(ObjectType.Area)).Equals(destinationArea))))
                    {
                        throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                    }
                }
                // A T-tap that touches a multiplied area passes only when both links resolve to
                // the same area.
                if (sourceArea != null && destinationArea != null && (sourceArea.MultiplierCount > 1 || destinationArea.MultiplierCount > 1))
                {
                    validCommand = sourceArea == destinationArea;
                }
            }

            else if (command is ReconnectAssignmentsFromLinkCommand)
            {
                var reconnectCommand = (ReconnectAssignmentsFromLinkCommand)command;

                var sourceArea = this.GetLinkArea(reconnectCommand.LinkToMoveAssignmentsFrom);
                var destinationArea = this.GetLinkArea(reconnectCommand.LinkToMoveAssignmentsTo);

                // Throws only when both links are room-restricted and resolve to different areas;
                // a single restricted link is left to the multiplier check.
                if ((reconnectCommand.LinkToMoveAssignmentsFrom.AreaRestrictions > 0 && reconnectCommand.LinkToMoveAssignmentsTo.AreaRestrictions > 0) && destinationArea != sourceArea)
                {
                    throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                }

                // Moving assignments into or out of a multiplied area is refused unless both links
                // share the area.
                if (sourceArea.MultiplierCount > 1 || destinationArea.MultiplierCount > 1)
                {
                    validCommand = destinationArea == sourceArea;
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand)
            {
                var addNewTTapLinkCommand = (AddNewGraphicalTTapLinkCommand)command;

                // The first device on the link is taken as its owner; `First` throws if the link
                // has no `DomainDeviceBase`.
                var linkOwnerDevice = (DomainDeviceBase)addNewTTapLinkCommand.Link.DevicesOnLink.OfType<DomainDeviceBase>().First();
                var deviceArea = (Area)addNewTTapLinkCommand.DeviceToTTap.GetAssociatedDomainObject().GetAncestorObject(ObjectType.Area);
                var ttapDestLinkArea = this.GetLinkArea(addNewTTapLinkCommand.Link);

                if (linkOwnerDevice != null)
                {
                    // When a `DestinationLinkType` is given, the owner's area must not already
                    // hold a `MyRoomPrimeLink`, unless it is a warehouse area.
                    if (addNewTTapLinkCommand.DestinationLinkType != null)
                    {
                        if (!this.CanCreateNewMyRoomPrimeLink(linkOwnerDevice))
                        {
                            throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, this.businessRulesErrorCodeEnum);
                        }
                    }
                }

                // When either area is multiplied, the result is true if any device on the link
                // lies outside the T-tapped device's area or has no across-area assignment.
                if (deviceArea.MultiplierCount > 1 || (ttapDestLinkArea != null && ttapDestLinkArea.MultiplierCount > 1))
                {
                    validCommand = addNewTTapLinkCommand.Link.DevicesOnLink.Any(d => !(d.GetAncestorObject(ObjectType.Area).Equals(deviceArea)) || !d.IsDeviceHasAcrossAreaAssignment());
                }
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                var graphicalObjectandDomainObjectCmd = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;

                // Only new enclosures are checked, because `CanAddServer` only objects to server
                // enclosure types in multiplied areas.
                if (graphicalObjectandDomainObjectCmd.ChildObjectType == ObjectType.Enclosure)
                {
                    validCommand = CanAddServer(graphicalObjectandDomainObjectCmd.ModelInfo, graphicalObjectandDomainObjectCmd.ParentObject as Area);
                }
            }
            else if (command is ReplaceCanvasChildItemCommand)
            {
                var replaceCanvasChildItemCommand = command as ReplaceCanvasChildItemCommand;
                // A replacement template placed on the canvas gets the same server check as a
                // newly added enclosure.
                validCommand = CanAddServer(replaceCanvasChildItemCommand.Template.ModelInfo, replaceCanvasChildItemCommand.ParentObject as Area);
            }
            else if (command is AddNewAreaChildCommand)
            {
                var addAreaChildCommand = command as AddNewAreaChildCommand;
                // The receiving area is the first command parameter; a non-area value becomes null
                // there.
                validCommand = CanAddServer(addAreaChildCommand.ModelInfo, ((object[])addAreaChildCommand.CommandParameters)[0] as Area);
            }
            else if (command is SplitLinksCommand)
            {
                var splitLinksCmd = (SplitLinksCommand)command;
                // A source link type that does not support splitting fails outright. Otherwise
                // only a split into a `MyRoomPrimeLink` is checked against the area's existing
                // prime link.
                if (!splitLinksCmd.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                {
                    validCommand = false;
                }
                else
                {
                    if (splitLinksCmd.TargetLinkInfo.LinkType == LinkType.MyRoomPrimeLink)
                    {
                        validCommand = this.CanCreateNewMyRoomPrimeLink(splitLinksCmd.DeviceOnSourceLinkToSplitFrom);
                    }
                }
            }
            else if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                var addConnectionCommand = (AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command;
                // The first device's area is the reference; `First` throws if no devices are
                // given.
                var device = addConnectionCommand.DevicesToAssignOnLink.First();
                var area = (DomainObjectBase)device.GetAncestorObject(ObjectType.Area);
                if (!this.CanCreateNewMyRoomPrimeLink(device))
                {
                    throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, this.businessRulesErrorCodeEnum);
                }
                // Fails when any device is in a different area from the first, or has an
                // assignment that crosses areas. For example, devices in areas A, A and B fail.
                if (addConnectionCommand.DevicesToAssignOnLink.Any(d => !(d.GetAncestorObject(ObjectType.Area).Equals(area)) || d.IsDeviceHasAcrossAreaAssignment()))
                {
                    validCommand = false;
                }
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                var moveZonablesToZoneCommand = (MoveZonablesToZoneCommand)command;
                // Only the switch legs among the moved zonables are checked; the first one that
                // fails ends the loop.
                foreach (var switchLeg in moveZonablesToZoneCommand.ListOfZonables.OfType<SwitchLeg>())
                {
                    if (!VerifyForMovedAreaChild((Area)target, switchLeg))
                    {
                        validCommand = false;
                        break;
                    }
                }
            }
            else if (command is MoveSwitchlegGroupCommand)
            {
                // Each moving switch leg is checked as a child entering the target area; the first
                // one that fails stops the loop.
                foreach (var switchLeg in ((MoveSwitchlegGroupCommand)command).MovingSwitchLegs)
                {
                    if (!VerifyForMovedAreaChild((Area)target, switchLeg))
                    {
                        validCommand = false;
                        break;
                    }
                }
            }
            else if (command is PasteCommand && ((PasteCommand)command).Source is Link)
            {
                var pasteCommand = (PasteCommand)command;
                var sourceLink = (Link)pasteCommand.Source;

                // Distinct areas of all devices the pasted link will be assigned to; objects
                // without an area are dropped by `OfType`.
                var destinationAreas = pasteCommand.DevicesToAssign.Select(d => (DomainObjectBase)d.GetAncestorObject(ObjectType.Area)).OfType<Area>().Distinct().ToList();

                // A paste spanning several areas throws if any of them is a single-room multiplier
                // area, and otherwise if the link is room-restricted. The multiplier message takes
                // precedence because it is tested first.
                if (destinationAreas.Count() > 1)
                {
                    if (destinationAreas.Any(a => a.IsSingleRoomMultiplierArea))
                    {
                        throw new PreValidationException((I18NStringKey)singleRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                    }

                    if (sourceLink.AreaRestrictions > 0)
                    {
                        throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                    }
                }

                // Warehouse areas are left out, so they may receive an extra prime link; the query
                // is deferred and only evaluated by the prime-link check.
                var areaLinksToCompare =
                    destinationAreas.Where(a => !(a.IsWarehouseArea)).SelectMany(a => a.GetAssignedLinks());

                // Only a `MyRoomPrimeLink` being pasted is limited by prime links already present
                // in the destination areas.
                if (sourceLink.LinkInfo.LinkType == LinkType.MyRoomPrimeLink)
                {
                    if (areaLinksToCompare.Any(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink))
                    {
                        throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, this.businessRulesErrorCodeEnum);
                    }
                }
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                // The target is expected to expose a root area; when no devices are given, every
                // device under that root area is used.
                var rootAreaParent = target as IRootAreaParent;
                var devicesToAssign = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;

                if (devicesToAssign == null || devicesToAssign.Count() == 0)
                {
                    devicesToAssign = rootAreaParent.RootArea.GetAllDevices();
                }

                // Devices in multiplied areas, followed by the number of distinct multiplied areas
                // among them.
                var multipliedDevices = devicesToAssign.Where(device => ((Area)device.GetAncestorObject(ObjectType.Area)).MultiplierCount > 1);
                var multipliedDevicesCount = multipliedDevices.GroupBy((device) => (Area)device.GetAncestorObject(ObjectType.Area)).Count();

                // Passes when no device is multiplied, or when every device is multiplied and they
                // all share one area. Devices all in one multiplied area pass; one multiplied
                // device plus one ordinary device fails; devices in two different multiplied areas
                // fail.
                validCommand = !multipliedDevices.Any() || (!devicesToAssign.Except(multipliedDevices).Any() && multipliedDevicesCount == 1);
            }
            else if (command is AssignDaylightRowCommand)
            {
                var assignDaylightRowCommand = (AssignDaylightRowCommand)command;
                var sensorArea = (Area)assignDaylightRowCommand.Sensor.GetAncestorObject(ObjectType.Area);
                // A daylight row in another area is refused only when either area is multiplied;
                // this branch returns directly instead of going through `validCommand`.
                if (!(sensorArea.Equals(assignDaylightRowCommand.TargetArea)))
                {
                    if (sensorArea.MultiplierCount > 1 || assignDaylightRowCommand.TargetArea.MultiplierCount > 1)
                    {
                        return false;
                    }
                }
            }
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                var deleteAreaGraphicalObjectCommand = (DeleteAreaGraphicalObjectCommand)command;
                // The first command parameter is the graphical area being deleted, if there is
                // one; its domain area is checked only when it has more than one assigned
                // graphical object.
                var graphicalArea = ((object[])deleteAreaGraphicalObjectCommand.CommandParameters).FirstOrDefault() as GraphicalArea;
                var pastingArea = (graphicalArea != null) ? graphicalArea.AssociatedDomainObject : null;
                if (pastingArea != null && pastingArea.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                {
                    // The objects removed with the shape must take every member of their
                    // room-restricted links with them.
                    validCommand = AreDevicesOfMyRoomLinkInSameArea(deleteAreaGraphicalObjectCommand.ChildObjects);
                }
            }

            return validCommand;
        }

        /// <summary>
        /// Never throws, and ignores `AreaRestrictions` and across-area assignments. Only a
        /// multiplied area requires the lamp and link to share an area, and a link with no
        /// resolvable area passes.
        /// </summary>
        private bool IsValidSmartLampAssignmentToLink(SmartLamp smartLamp, Link link)
        {
            var validAssignment = true;
            var linkArea = this.GetLinkArea(link);
            if (linkArea != null)
            {
                var deviceArea = (Area)smartLamp.GetAncestorObject(ObjectType.Area);
                if (linkArea.MultiplierCount > 1 || deviceArea.MultiplierCount > 1)
                {
                    validAssignment = linkArea == deviceArea;
                }
            }

            return validAssignment;
        }

        /// <summary>
        /// Returns false when a room-restricted link used by the given objects also has an assigned
        /// graphical object outside the set. For example, a link on X and Y fails when only X is
        /// given. An empty set passes.
        /// </summary>
        private bool AreDevicesOfMyRoomLinkInSameArea(IEnumerable<GraphicalDomainObjectBase> devicesOnMyRoomLink)
        {
            var validCommand = true;
            if (devicesOnMyRoomLink.Any())
            {
                validCommand =
                    !(
                        devicesOnMyRoomLink.SelectMany(graphicalObject => graphicalObject.GetLinksAssignedTo()).Distinct().
                            Where(link => link.AreaRestrictions > 0).Any(link => link.GetAllAssignedGraphicalObjects().Any(gDO => !devicesOnMyRoomLink.Contains(gDO))));
            }
            return validCommand;
        }

        /// <summary>
        /// Checks graphical objects entering `parentArea`. `deviceToMove` is the wider set of
        /// everything moving in the same command, used for connections out of multiplied source
        /// areas. Link problems throw; multiplier connection problems return false.
        /// </summary>
        private bool ValidateRule(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsMoveIn, IEnumerable<GraphicalDomainObjectBase> deviceToMove, Area parentArea)
        {
            var validCommand = true;
            if (allGraphicalObjectsMoveIn.Count() > 0)
            {
                // Distinct room-restricted links used by the incoming objects; the query is
                // deferred and evaluated again at each use.
                var allLinks =
                    allGraphicalObjectsMoveIn.SelectMany(graphicalObject => graphicalObject.GetLinksAssignedTo()).Distinct().
                        Where(link => link.AreaRestrictions > 0);

                // Split room-restricted links are reported before prime-link conflicts because of
                // the else-if order, so the first message shown is the restricted-link one.
                if (!AreDevicesOfMyRoomLinkInSameArea(allGraphicalObjectsMoveIn))
                {
                    throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, businessRulesErrorCodeEnum);
                }
                else if (allLinks.Count(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) > 1 || !IsAreaAvailable(parentArea, allLinks))
                {
                    // Reached when more than one incoming restricted link is a `MyRoomPrimeLink`,
                    // or when all of them are prime links and the non-warehouse `parentArea`
                    // already holds one.
                    throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, businessRulesErrorCodeEnum);
                }

                foreach (var graphicalDomainObject in allGraphicalObjectsMoveIn)
                {
                    // Area the object's domain counterpart is in before the move.
                    var area = (Area)((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedDomainObject().GetAncestorObject(ObjectType.Area);
                    // Only connections to objects that are area children take part in the
                    // connection tests.
                    var connectedObjects = graphicalDomainObject.GetAllConnectedGraphicalObjects().Where(go => go.GraphicalItemType.IsAreaChild());

                    //Parent Area is a Multiplied area
                    if (parentArea.MultiplierCount > 1)
                    {
                        // A multiplied destination refuses server enclosures with a separate
                        // message; non-enclosures yield null model info, which `CanAddServer`
                        // accepts.
                        if (!this.CanAddServer(this.GetModelInfo(graphicalDomainObject), parentArea))
                        {
                            throw new PreValidationException((I18NStringKey)serverCannotBeaddedToSingleRoomMultiplierArea,
                                  this.businessRulesErrorCodeEnum);
                        }
                        // Every connection of an object entering a multiplied area must go to
                        // another object entering that same area.
                        if (connectedObjects.Except(allGraphicalObjectsMoveIn).Count() > 0 ||
                            graphicalDomainObject.GetRemoteConnections().Except(allGraphicalObjectsMoveIn).Count() > 0)
                        {
                            validCommand = false;
                            break;
                        }
                    }

                    // An object leaving a multiplied area may only be connected to objects that
                    // are also moving in this command, even if they go to other areas.
                    if (validCommand && area.MultiplierCount > 1)
                    {
                        if (connectedObjects.Except(deviceToMove).Count() > 0 ||
                            graphicalDomainObject.GetRemoteConnections().Except(deviceToMove).Count() > 0)
                        {
                            validCommand = false;
                            break;
                        }
                    }
                }
            }
            return validCommand;
        }

        /// <summary>
        /// Returns the input objects in their order, each followed by its fixture's auto-associated
        /// controller graphic when one exists; duplicates are kept.
        /// </summary>
        private IEnumerable<GraphicalDomainObjectBase> GetObjectsWithAutoAddedDevices(IEnumerable<GraphicalDomainObjectBase> deviceToMove)
        {
            var objectsToMove = new List<GraphicalDomainObjectBase>();

            foreach (var graphicalDomainObject in deviceToMove)
            {
                FixtureAssignment fixtureAssociatedWithTheObject = null;
                objectsToMove.Add(graphicalDomainObject);
                if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    // A fixture assignment graphic leads straight to its domain fixture
                    // assignment.
                    fixtureAssociatedWithTheObject = ((GraphicalFixtureAssignment)graphicalDomainObject).AssociatedDomainObject;
                }
                else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    // A switch-leg group uses the first switch leg's first fixture assignment;
                    // with no fixture assignment nothing extra is added.
                    fixtureAssociatedWithTheObject = ((GraphicalSwitchLegGroup)graphicalDomainObject).AssociatedDomainObject.ObservableSwitchLegGroupSwitchLegAssociations[0].AssociatedSwitchLeg.ObservableFixtureAssignments.FirstOrDefault();
                }

                // Controllers without a default graphical object add nothing, because only
                // graphics are compared later.
                if (fixtureAssociatedWithTheObject != null && fixtureAssociatedWithTheObject.AutoAssociatedController != null)
                {
                    var autoAssociatedController = (ProjectDomainObjectBase)fixtureAssociatedWithTheObject.AutoAssociatedController;
                    if (autoAssociatedController.DefaultAssignedGraphicalObject != null)
                    {
                        objectsToMove.Add(autoAssociatedController.DefaultAssignedGraphicalObject);
                    }
                }
            }

            return objectsToMove;
        }

        /// <summary>
        /// Only enclosures are checked. Each must pass the server check for `parentArea`, and when
        /// either area is multiplied, all its connections and link members must move with it.
        /// </summary>
        private bool ValidateSingleRoomRestrictions(Area parentArea, List<ProjectDomainObjectBase> allMovingObjects)
        {
            var validCommand = true;
            foreach (var objectToMove in allMovingObjects)
            {
                if (objectToMove is Enclosure)
                {
                    var serverObjectToMove = (Enclosure)objectToMove;
                    // Area the enclosure is in before the move.
                    var parentAreaOfTheObject = (Area)objectToMove.GetAncestorObject(ObjectType.Area);

                    // Server enclosures going into a multiplied area throw, whatever their
                    // connections.
                    if (!this.CanAddServer(serverObjectToMove.ModelInfo, parentArea))
                    {
                        throw new PreValidationException((I18NStringKey)serverCannotBeaddedToSingleRoomMultiplierArea,
                               this.businessRulesErrorCodeEnum);
                    }
                    // Connection checks apply only when the source or the destination area is
                    // multiplied.
                    if (parentArea.MultiplierCount > 1 || parentAreaOfTheObject.MultiplierCount > 1)
                    {
                        // Allowed connections are outputs, sensor connections and device-sensor
                        // associations owned by a control station device or by a device of a
                        // moving enclosure, plus enclosure devices of a moving enclosure; anything
                        // else fails. Breaks here only leave the inner loop.
                        foreach (var connectedDevice in ConnectionsFetcher.GetConnections(serverObjectToMove))
                        {
                            if (connectedDevice is PowerSupplyOutput || connectedDevice is SensorConnection || connectedDevice is DeviceSensorAssociation)
                            {
                                if (!((connectedDevice.BelridorParent is ControlStationDevice) | ((connectedDevice.BelridorParent is EnclosureDevice) && allMovingObjects.Contains(connectedDevice.BelridorParent.BelridorParent))))
                                {
                                    validCommand = false;
                                    break;
                                }
                            }
                            else if (connectedDevice is EnclosureDevice)
                            {
                                var connectedDeviceParent = connectedDevice.BelridorParent.BelridorParent;
                                if (!allMovingObjects.Contains(connectedDeviceParent))
                                {
                                    validCommand = false;
                                    break;
                                }
                            }
                            else
                            {
                                validCommand = false;
                                break;
                            }

                        }

                        // Every device on each of the enclosure's links must have its parent among
                        // the moving objects; this break leaves the outer loop.
                        if (serverObjectToMove.GetLinksAssignedTo().Distinct().Any(link => link.DevicesOnLink.Select(device => device.BelridorParent).Except(allMovingObjects).Count() > 0))
                        {
                            validCommand = false;
                            break;
                        }
                    }
                }
            }

            return validCommand;
        }

        /// <summary>
        /// Throws instead of returning. It throws first when a room-restricted link has an assigned
        /// object whose parent is not moving, and then for prime-link conflicts in `parentArea`.
        /// </summary>
        private void ValidateMyRoomLinkRestrictions(Area parentArea, IEnumerable<ProjectDomainObjectBase> allObjectsToMove)
        {
            var AllLinksInvolved = allObjectsToMove.SelectMany(domainObject => domainObject.GetLinksAssignedTo()).Distinct().Where(link => link.AreaRestrictions > 0);

            // Compares parents, so a link on devices of enclosure E counts as fully moving when E
            // is in the list.
            var hasOneMyRooomLinkMoving = AllLinksInvolved.Any(link => link.GetAllAssignedObjects(true).Select(device => device.BelridorParent).Except(allObjectsToMove).Count() > 0);

            if (hasOneMyRooomLinkMoving)
            {
                throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
            }
            else if (AllLinksInvolved.Count(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) > 1 || !IsAreaAvailable(parentArea, AllLinksInvolved))
            {
                throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, this.businessRulesErrorCodeEnum);
            }
        }

        /// <summary>
        /// Refuses a new `MyRoomPrimeLink` when the device's area already has one, unless that area
        /// is a warehouse area.
        /// </summary>
        private bool CanCreateNewMyRoomPrimeLink(DomainDeviceBase device)
        {
            bool validCommand = true;
            var area = device.GetAncestorObject(ObjectType.Area) as Area;
            if (area.GetAssignedLinks().Any(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) && !(area.IsWarehouseArea))
            {
                validCommand = false;
            }

            return validCommand;
        }

        /// <summary>
        /// Only enclosures carry model info here; every other graphical object yields null.
        /// </summary>
        private ModelInfo GetModelInfo(GraphicalDomainObjectBase device)
        {
            ModelInfo modelInfo = null;

            if (device.GraphicalItemType == GraphicalItemType.Enclosure)
            {
                modelInfo = ((GraphicalEnclosure)device).AssociatedDomainObject.ModelInfo;
            }
            return modelInfo;
        }

        /// <summary>
        /// Only a server enclosure type in a multiplied area is refused. Null model info, model
        /// info without enclosure device info, or an area with `MultiplierCount` of 1 or less all
        /// pass.
        /// </summary>
        private bool CanAddServer(ModelInfo newChildModelInfo, Area area)
        {
            var validCommand = true;

            if (newChildModelInfo != null && area.MultiplierCount > 1
                 && newChildModelInfo.EnclosureDeviceInfo != null &&
                 newChildModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsServer())
            {
                validCommand = false;
            }

            return validCommand;
        }

        /// <summary>
        /// Fails on the first model info refused by the single-item overload; an empty list passes.
        /// </summary>
        private bool CanAddServer(IEnumerable<ModelInfo> newChildModelInfoList, Area area)
        {
            var validCommand = true;
            foreach (var newChildModelInfo in newChildModelInfoList)
            {
                if (!this.CanAddServer(newChildModelInfo, area))
                {
                    return false;
                }
            }

            return validCommand;
        }

        /// <summary>
        /// Delegates to the three-argument overload with the same areas and device.
        /// </summary>
        private bool CanAssignItem(Area sourceArea, Area targetArea, ProjectDomainObjectBase device, ProjectDomainObjectBase childDevice)
        {
            return CanAssignItem(sourceArea, targetArea, device);
        }

        /// <summary>
        /// A device on a room-restricted link throws when the areas differ, whatever the
        /// multipliers. Two null areas count as equal and pass. Ordinary areas A and B with no
        /// restricted link pass. A multiplied source with any other target returns false.
        /// </summary>
        private bool CanAssignItem(Area sourceArea, Area targetArea, ProjectDomainObjectBase device)
        {
            var validCommand = true;

            if (device.GetLinksAssignedTo().Any(link => link.AreaRestrictions > 0) && sourceArea != targetArea)
            {
                throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
            }

            // A null area on one side does not by itself trigger the multiplier test; the other
            // side must be multiplied.
            if (((sourceArea != null && sourceArea.MultiplierCount > 1) || (targetArea != null && targetArea.MultiplierCount > 1)))
            {
                validCommand = sourceArea == targetArea;
            }

            return validCommand;
        }

        /// <summary>
        /// The device is valid on a link with a known area only when both share that area and the
        /// device has no across-area assignment. A restricted link throws otherwise; for other
        /// links the result matters only when either area is multiplied.
        /// </summary>
        private bool IsValidDeviceAssignmentToLink(DomainDeviceBase device, Link link)
        {
            var validAssignment = true;
            var linkArea = this.GetLinkArea(link);
            if (linkArea != null)
            {
                var deviceArea = (Area)device.GetAncestorObject(ObjectType.Area);
                // Computed once, and used both for the exception test and for the multiplier
                // result.
                var validDeviceAssignment = linkArea == deviceArea && !device.IsDeviceHasAcrossAreaAssignment();
                if (link.AreaRestrictions > 0 && !validDeviceAssignment)
                {
                    throw new PreValidationException((I18NStringKey)myRoomLinkRestrictionRuleErrorStringID, this.businessRulesErrorCodeEnum);
                }
                if (linkArea != null && (linkArea.MultiplierCount > 1 || deviceArea.MultiplierCount > 1))
                {
                    validAssignment = validDeviceAssignment;
                }
            }
            return validAssignment;
        }

        /// <summary>
        /// Checks an area child moving under `newParentArea`; a child already in that area always
        /// passes.
        /// </summary>
        private bool VerifyForMovedAreaChild(Area newParentArea, ProjectDomainObjectBase child)
        {
            var validMove = true;
            var parentArea = child.GetAncestorObject(ObjectType.Area) as Area;
            var verifyedDevices = false;
            // All checks below apply only when the child actually changes area.
            if (parentArea != newParentArea)
            {
                var childObjectAsArea = child as Area;
                if (childObjectAsArea != null)
                {
                    // A warehouse area moved to a different floor must not carry more than one
                    // prime link.
                    if (childObjectAsArea.IsWarehouseArea && newParentArea.DefaultParentFloor != parentArea.DefaultParentFloor)
                    {
                        if (childObjectAsArea.GetAssignedLinks().Count(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) > 1)
                        {
                            throw new PreValidationException((I18NStringKey)onePrimeLinkInAnAreaErrorStringID, this.businessRulesErrorCodeEnum);
                        }
                    }
                }
                else
                {
                    var allChildLinks = child.GetLinksAssignedTo();
                    var myRoomLinkAssignedOnTheChild = allChildLinks.Where(link => link.AreaRestrictions > 0);
                    var areAllDevicesAssignedToMyRoomLink = true;

                    // Child devices are gathered only for enclosures and control stations; other
                    // children use a simpler restricted-link test.
                    IEnumerable<DomainDeviceBase> childDevices = null;
                    if (child is Enclosure)
                    {
                        childDevices = ((Enclosure)child).ObservableEnclosureDevices.OfType<DomainDeviceBase>();
                    }
                    else if (child is ControlStation)
                    {
                        childDevices = ((ControlStation)child).ObservableControlStationDevices.OfType<DomainDeviceBase>();
                    }

                    if (allChildLinks.Any())
                    {
                        if(childDevices != null)
                        {
                            // Counts child devices tied to the given links in three ways: as a
                            // communications link member, through a power supply link association,
                            // or as the link's connection owner.
                            Func<IEnumerable<Link>, int> linkComparatorFunction=  (linkCollection) => childDevices.Count(device =>
                                                            (((device.LinkToCommunicationsMasterDevice != null) && linkCollection.Contains(device.LinkToCommunicationsMasterDevice))) ||
                                                            (device.ObservablePowerSupplyLinkAssociations.Any(association => linkCollection.Contains(association.LinkAssignedTo))) ||
                                                            linkCollection.Any(link => link.ConnectionOwner == device));
                            var count = linkComparatorFunction(allChildLinks);
                            
                            // True when the number of distinct objects on the child's links equals
                            // the number of child devices tied to them. For example, two links
                            // covering three objects that are all child devices count as verified.
                            // This then skips the multiplier test below.
                            verifyedDevices = allChildLinks.SelectMany(link => link.GetAllAssignedObjects(true)).Distinct().Count() == count;
                            // Same comparison limited to restricted links: a restricted link that
                            // reaches beyond the child's own devices makes this false.
                            areAllDevicesAssignedToMyRoomLink = myRoomLinkAssignedOnTheChild.SelectMany(link => link.GetAllAssignedObjects(true)).Distinct().Count() == linkComparatorFunction(myRoomLinkAssignedOnTheChild);
                        }
                        else
                        {
                            // Without child devices, a restricted link passes only if it has at
                            // most one assigned object.
                            areAllDevicesAssignedToMyRoomLink = !myRoomLinkAssignedOnTheChild.Any(link => link.GetAllAssignedObjects(true).Count() > 1);
                        }
                    }

                    // The message depends on what failed: a restricted link reaching outside the
                    // child gives the restricted-link message, and otherwise a prime-link conflict
                    // gives the prime-link message.
                    if (!areAllDevicesAssignedToMyRoomLink || ((myRoomLinkAssignedOnTheChild.Count(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink) > 1 || !IsAreaAvailable(newParentArea, myRoomLinkAssignedOnTheChild))))
                    {
                        throw new PreValidationException((I18NStringKey)(areAllDevicesAssignedToMyRoomLink ? onePrimeLinkInAnAreaErrorStringID : myRoomLinkRestrictionRuleErrorStringID), this.businessRulesErrorCodeEnum);
                    }
                }

                // Server enclosures are refused in a multiplied new parent even when their links
                // stay within the child.
                if (child is Enclosure)
                {
                    if (!CanAddServer(((Enclosure)child).ModelInfo, newParentArea))
                    {
                        throw new PreValidationException((I18NStringKey)serverCannotBeaddedToSingleRoomMultiplierArea, this.businessRulesErrorCodeEnum);
                    }
                }

                // Unless every link was found to stay within the child, a move that touches a
                // multiplied area fails if the child has any link or outside connection.
                if (!verifyedDevices)
                {
                    if (((parentArea != null && parentArea.MultiplierCount > 1) || (newParentArea.MultiplierCount > 1)))
                    {
                        if (this.DoesObjectHasAnyAssignments(child))
                        {
                            validMove = false;
                        }
                    }
                }

            }
            return validMove;
        }

        /// <summary>
        /// Links count first. Failing that, any connection whose ancestor of the child's object
        /// type is not the child itself counts as an assignment.
        /// </summary>
        private bool DoesObjectHasAnyAssignments(ProjectDomainObjectBase child)
        {
            bool hasAssignments = child.GetLinksAssignedTo().Any();
            if (!hasAssignments)
            {
                hasAssignments = ConnectionsFetcher.GetConnections(child).Any(item => !(item.GetAncestorObject(child.ObjectType) == child));
            }
            return hasAssignments;
        }

        /// <summary>
        /// Warehouse areas, empty link sets and link sets that are not all `MyRoomPrimeLink` are
        /// accepted; otherwise the area must have no prime link yet. Two prime links into an area
        /// that has one gives false; a prime link plus another type gives true.
        /// </summary>
        private bool IsAreaAvailable(Area newArea, IEnumerable<Link> childAssignedOnLinks)
        {
            if (!newArea.IsWarehouseArea)
            {
                if (childAssignedOnLinks.Any())
                {
                    // if all the links assigned to child are MyRoom links
                    if (childAssignedOnLinks.All(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink))
                    {
                        // check that the area has no MyRoom prime link yet
                        return !newArea.GetAssignedLinks().Any(link => link.LinkInfo.LinkType == LinkType.MyRoomPrimeLink);
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Resolves a link's area in this order: the associated area, then the owner link node's
        /// area, then the first device's area. Returns null when none of them applies.
        /// </summary>
        private Area GetLinkArea(Link link)
        {
            Area linkArea = null;
            if (link.AssociatedArea != null)
            {
                linkArea = link.AssociatedArea;
            }
            else if (link.GetOwnerLinkNode() != null)
            {
                linkArea = (Area)link.GetOwnerLinkNode().GetAncestorObject(ObjectType.Area);
            }
            else if (link.DevicesOnLink.Count() > 0)
            {
                linkArea = (Area)link.DevicesOnLink[0].GetAncestorObject(ObjectType.Area);
            }
            return linkArea;
        }

        #endregion
    }
}
