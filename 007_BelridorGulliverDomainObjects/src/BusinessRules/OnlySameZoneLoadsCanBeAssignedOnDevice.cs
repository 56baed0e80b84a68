/*
 * Rejects edits that would leave the switchlegs of one PowPak fixture or single zone controller
 * split across different zones. ValidateRule checks the command type in a fixed order, and only
 * the first matching branch runs. Most branches gather the affected switchlegs that sit on such a
 * controller, group them by the controller's communications master device, and fail if that device
 * would keep switchlegs outside the moved set or end up in more than one zone. Graphical moves and
 * area deletions go through the private ValidateRule overload, and single child moves go through
 * IsValidMovement. Every failing path calls UpdateErrorMessage, so the error text names the device
 * type that blocked the edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

    /// <summary>
    /// This rule ensures that switchlegs assigned on a PowPak fixture controller or single zone controller
    /// can only be in the same zone (see LoadTypeExtensionMethods.DoesLoadTypeSupportZoning)
    /// </summary>
    class OnlySameZoneLoadsCanBeAssignedOnDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The base constructor takes the command type first, so its arguments are in the opposite
        /// order to this signature.
        /// </summary>
        private OnlySameZoneLoadsCanBeAssignedOnDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadsOfDifferentTypeNotAllowed;
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way to build the rule.
        /// </summary>
        public static OnlySameZoneLoadsCanBeAssignedOnDevice Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new OnlySameZoneLoadsCanBeAssignedOnDevice(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true unless a branch finds a device whose switchlegs would be split; commands
        /// that match no branch always pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool hasValidSwitchlegType = true;

            if (command is AssignToLinkCommand)
            {
                Link link = ((AssignToLinkCommand)command).Link;

                if (target is SwitchLeg)
                {
                    SwitchLeg switchLegToBeAssigned = (SwitchLeg)target;

                    // The device is the parent of the link's owner node; if it is not an
                    // EnclosureDevice, no check runs and the assignment passes.
                    EnclosureDevice enclosureDevice = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;

                    if (enclosureDevice != null)
                    {
                        if (enclosureDevice.IsPowPakFixtureControllerDevice || enclosureDevice.IsPowPakSingleZoneControllerDevice)
                        {
                            // Only the first switchleg already on the link is compared, so all
                            // earlier assignments are assumed to share one zone.
                            SwitchLeg assignedSwitchleg = link.GetAssignedSwitchLegsOnLink(true).FirstOrDefault();
                            // A load type without zoning support is rejected at once unless it is
                            // an integrated control switchleg, whatever is already assigned.
                            if (!switchLegToBeAssigned.LoadType.DoesLoadTypeSupportZoning() && !switchLegToBeAssigned.IsIntegratedControlSwitchleg)
                            {
                                hasValidSwitchlegType = false;
                            }
                            else if (assignedSwitchleg != null) //If there is already a switchleg assigned, we need to check if the new switchleg can be in the same zone as assigned switchleg
                            {
                                // For example, if the assigned switchleg is in Zone A, a new one
                                // in Zone A passes and one in Zone B fails; two null zones also
                                // compare equal.
                                hasValidSwitchlegType = assignedSwitchleg.AssociatedZone == switchLegToBeAssigned.AssociatedZone;
                            }
                        }
                    }

                    if (!hasValidSwitchlegType)
                    {
                        // This line runs only when the device check failed, so enclosureDevice is
                        // non-null here.
                        UpdateErrorMessage(enclosureDevice);
                    }
                }
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateCommand = ((UpdateAssignedFixtureCommand)command);
                // The target must be the Zone that receives the updated fixtures; the cast throws
                // for any other type.
                Zone newZonableParent = (Zone)target;

                // Each fixture assignment's parent is the switchleg it belongs to.
                IEnumerable<SwitchLeg> switchlegsBeingUpdated = updateCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent);
                // Distinct keeps each device once even when several of its switchlegs are updated.
                List<DomainDeviceBase> devicesWhoseSWLsAreUpdating = switchlegsBeingUpdated.Where(swl => swl.IsAssignedOnPowPakFixtureController || swl.IsAssignedOnPowPakSingleZoneController)
                                    .Select(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice)
                                    .Distinct()
                                    .ToList();

                if(devicesWhoseSWLsAreUpdating.Any())
                {
                    // Finds devices that still have other switchlegs in the target zone. The query
                    // is deferred, so Any and First below each run it again.
                    IEnumerable<DomainDeviceBase> powpaksWithMixedSW = newZonableParent.GetAssignedSwitchLegs().Except(switchlegsBeingUpdated)
                        .Where(swl => swl.IsAssignedOnPowPakFixtureController || swl.IsAssignedOnPowPakSingleZoneController)
                        .Select(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice)
                        .Distinct()
                        .Where(device => devicesWhoseSWLsAreUpdating.Contains(device));

                    // The rule fails only when such a device exists and
                    // ShouldCreateNewZoneWhileReplaceFixture returns true for this replacement.
                    if(powpaksWithMixedSW.Any() && newZonableParent.ShouldCreateNewZoneWhileReplaceFixture(updateCommand.FixtureAssignmentsToUpdate, updateCommand.NewFixtureObject))
                    {
                        hasValidSwitchlegType = false;
                        UpdateErrorMessage(powpaksWithMixedSW.First());
                    }
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateCommand = ((UpdateMultiZoneFixtureAssignmentCommand)command);

                // Switchlegs from all zone mappings are flattened and grouped by device.
                // Switchlegs with an integrated controller, or not on a fixture or single zone
                // controller, share the null key and are skipped below.
                foreach (IGrouping<DomainDeviceBase, SwitchLeg> group in updateCommand.ZoneToSwitchLegsMapping.SelectMany(map=>map)
                    .GroupBy(swl => (swl.HasIntegratedController || (!swl.IsAssignedOnPowPakFixtureController && !swl.IsAssignedOnPowPakSingleZoneController)) ? (DomainDeviceBase)null :
                    swl.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                {
                    if (group.Key != null)
                    {
                        // A group fails if its switchlegs would get more than one zone. It also
                        // fails if the device has switchlegs outside the group and a new zone is
                        // needed. For example, with four switchlegs on the device and three in the
                        // group, 4 > 3, so ShouldCreateNewZoneWhileReplaceFixture decides the
                        // result.
                        if (updateCommand.GetNumberOfDifferentZonesWillBeAssignedToSwitchlegs(group) > 1 || //more than one zones will be assigned
                            (group.Key.GetAssignedSwitchLegs().Count > group.Count() && //partial selection or no selection from zone containing integrated controller switchleg
                            updateCommand.ShouldCreateNewZoneWhileReplaceFixture(group, group.First().AssociatedZone))) // some of the switchlegs has to be moved to new zone
                        {
                            hasValidSwitchlegType = false;
                            UpdateErrorMessage(group.Key);
                            // The loop stops at the first bad device, so the message names that
                            // device.
                            break;
                        }
                    }
                }
            }
            else if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (assignItemCommand.Child is SwitchLeg)
                {
                    SwitchLeg switchlegToBeAssigned = (SwitchLeg)assignItemCommand.Child;
                    // Only switchlegs already in a zone and on a fixture or single zone controller
                    // can break this rule.
                    if ((switchlegToBeAssigned.IsAssignedOnPowPakFixtureController || switchlegToBeAssigned.IsAssignedOnPowPakSingleZoneController) && switchlegToBeAssigned.AssociatedZone != null)
                    {
                        DomainDeviceBase device = switchlegToBeAssigned.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                        // Another switchleg in the same zone on the same device blocks the
                        // assignment unless both have the same first switchleg group. A switchleg
                        // with no group always counts.
                        if (switchlegToBeAssigned.AssociatedZone.GetAssignedSwitchLegs().Any(swl=>{
                                if(!swl.Equals(switchlegToBeAssigned))
                                {
                                    if(!swl.GetAssociatedSwitchLegGroups().Any() || swl.GetAssociatedSwitchLegGroups().FirstOrDefault()!=switchlegToBeAssigned.GetAssociatedSwitchLegGroups().FirstOrDefault())
                                    {
                                        return swl.ZonableControllerAssignedTo.CommunicationsMasterDevice.Equals(device);
                                    }
                                }
                                return false;
                            }))
                        {
                            hasValidSwitchlegType = false;
                            UpdateErrorMessage(device);
                        }
                    }
                }
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                // Each device is checked with only its own switchlegs that are being moved.
                foreach (IGrouping<DomainDeviceBase, SwitchLeg> group in ((MoveZonablesToZoneCommand)command).ListOfZonables
                    .OfType<SwitchLeg>().Where(swl => swl.IsAssignedOnPowPakFixtureController || swl.IsAssignedOnPowPakSingleZoneController).GroupBy(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                {
                    // If any switchleg on the device is left behind, the device would span two
                    // zones. For example, a device with S1 and S2 fails when only S1 is moved.
                    if (group.Key.GetAssignedSwitchLegs().Except(group).Any())
                    {
                        hasValidSwitchlegType = false;
                        UpdateErrorMessage(group.Key);
                        break;
                    }
                }
            }
            else if (command is MoveSwitchlegGroupCommand)
            {
                // This uses the same all-or-nothing check as the zonables move, applied to the
                // switchlegs of the moved groups.
                foreach (IGrouping<DomainDeviceBase, SwitchLeg> group in ((MoveSwitchlegGroupCommand)command).MovingSwitchLegs
                    .Where(swl => swl.IsAssignedOnPowPakFixtureController || swl.IsAssignedOnPowPakSingleZoneController).GroupBy(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                {
                    if (group.Key.GetAssignedSwitchLegs().Except(group).Any())
                    {
                        hasValidSwitchlegType = false;
                        UpdateErrorMessage(group.Key);
                        break;
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter moveParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // Each affected area is checked with the objects moving into it, and the loop
                // stops at the first failure.
                foreach (GraphicalDomainObjectParameter graphicalObjectParameter in moveParameter.GetAllAffectedAreas())
                {
                    // The parameter holds either an Area directly or a GraphicalArea that wraps
                    // one.
                    Area affectedArea = graphicalObjectParameter.GraphicalDomainObject as Area;
                    if (affectedArea == null)
                    {
                        affectedArea = ((GraphicalArea)graphicalObjectParameter.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToMoveIn = moveParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(affectedArea);
                    hasValidSwitchlegType = ValidateRule(graphicalObjectsToMoveIn);
                    if (!hasValidSwitchlegType)
                    {
                        break;
                    }
                }
            }
            else if (command is MoveGraphicalShapeCommand && target is Area)
            {
                MoveGraphicalShapeCommand moveGraphicalChildCmd = (MoveGraphicalShapeCommand)command;
                hasValidSwitchlegType = IsValidMovement(moveGraphicalChildCmd.Child, (Area)target);
            }
            else if (command is MoveChildCommand && target is Area)
            {
                MoveChildCommand moveChildCmd = (MoveChildCommand)command;
                hasValidSwitchlegType = IsValidMovement(moveChildCmd.Child, (Area)target);
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {
                // When an area is deleted, its child objects must include every switchleg of each
                // controller device involved.
                hasValidSwitchlegType = ValidateRule(((DeleteAreaGraphicalObjectCommand)command).ChildObjects);
            }

            return hasValidSwitchlegType;
        }

        /// <summary>
        /// Collects switchlegs from graphical fixture assignments (through their domain object's
        /// parent) and from graphical switchleg groups. It keeps those on fixture or single zone
        /// controllers, excluding integrated control switchlegs. It passes only if each of their
        /// devices has no assigned switchleg outside that set. An empty input passes.
        /// </summary>
        private bool ValidateRule(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            bool hasValidSwitchlegType = true;
            if (allGraphicalObjectsToMove.Any())
            {
                List<SwitchLeg> switchLegsAssignedOnPowpak = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>()
                    .Select(gFA => gFA.AssociatedDomainObject.BelridorParent).OfType<SwitchLeg>().ToList();
                switchLegsAssignedOnPowpak.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs()));
                IEnumerable<SwitchLeg> finalSwitchLegsAssignedOnPowpak = switchLegsAssignedOnPowpak.Where(swl => (swl.IsAssignedOnPowPakFixtureController || swl.IsAssignedOnPowPakSingleZoneController) && !swl.IsIntegratedControlSwitchleg);
                IEnumerable<DomainDeviceBase> powpaksOnWhichSWLsAreFixtureAssigned = finalSwitchLegsAssignedOnPowpak.Select(swl => ((EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice).Distinct();
                hasValidSwitchlegType = powpaksOnWhichSWLsAreFixtureAssigned.All(powPak => !powPak.GetAssignedSwitchLegs().Except(finalSwitchLegsAssignedOnPowpak).Any());
                if (!hasValidSwitchlegType)
                {
                    // The result is false only when at least one device exists, so First always
                    // has an element here.
                    UpdateErrorMessage(powpaksOnWhichSWLsAreFixtureAssigned.First());
                }
            }
            return hasValidSwitchlegType;
        }

        /// <summary>
        /// Handles a single switchleg or a switchleg group. Other object types, and switchlegs on
        /// no such controller, always pass.
        /// </summary>
        private bool IsValidMovement(DomainObjectBase objectToMove, Area targetArea)
        {
            bool hasValidSwitchlegType = true;
            List<SwitchLeg> switchLegsAssignedOnPowpak = new List<SwitchLeg>();
            if (objectToMove is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)objectToMove;
                if ((switchLeg.IsAssignedOnPowPakFixtureController || switchLeg.IsAssignedOnPowPakSingleZoneController) && !switchLeg.IsIntegratedControlSwitchleg)
                {
                    switchLegsAssignedOnPowpak.Add(switchLeg);
                }
            }
            else if (objectToMove is SwitchLegGroup)
            {
                SwitchLegGroup switchLegGroup = (SwitchLegGroup)objectToMove;
                switchLegsAssignedOnPowpak.AddRange(switchLegGroup.GetAssociatedSwitchLegs().Where(s => (s.IsAssignedOnPowPakFixtureController || s.IsAssignedOnPowPakSingleZoneController) && !s.IsIntegratedControlSwitchleg));
            }
            if (switchLegsAssignedOnPowpak.Any())
            {
                IEnumerable<DomainDeviceBase> powpaksOnWhichSWLsAreFixtureAssigned = switchLegsAssignedOnPowpak.Select(swl => ((EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice).Distinct();
                // A move inside the same area always passes. Otherwise the move must take all of
                // each device's switchlegs. For example, moving one of a device's two switchlegs
                // to another area fails.
                hasValidSwitchlegType = IsMovementWithinArea(objectToMove, targetArea) || powpaksOnWhichSWLsAreFixtureAssigned.All(powPak => !powPak.GetAssignedSwitchLegs().Except(switchLegsAssignedOnPowpak).Any());
                if (!hasValidSwitchlegType)
                {
                    UpdateErrorMessage(powpaksOnWhichSWLsAreFixtureAssigned.First());
                }
            }
            return hasValidSwitchlegType;
        }

        private bool IsMovementWithinArea(DomainObjectBase source, Area targetArea)
        {
            // An area source is compared as it is; any other source is compared through its Area
            // ancestor.
            DomainObjectBase sourceParent = source.ObjectType == ObjectType.Area ? source : source.GetAncestorObject(ObjectType.Area);
            return sourceParent == targetArea;
        }

        private void UpdateErrorMessage(DomainDeviceBase enclosureDevice)
        {
            // The enclosure device type's value string fills the error message token. Callers pass
            // communications master devices, and the cast throws if one is not an EnclosureDevice.
            tokenReplacementValues = new[] { ((EnclosureDevice)enclosureDevice).EnclosureDeviceType.GetValueString() };
        }
    }
}
