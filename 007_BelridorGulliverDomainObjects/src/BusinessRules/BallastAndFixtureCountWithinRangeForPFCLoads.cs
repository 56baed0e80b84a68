/*
 * Pre-validates design commands and property edits. Loads on the two recognised fixture-controller
 * device kinds must stay within their fixture limits, and a controller loop must not take on more
 * switch legs than GetMaximumNumberOfBallastsOnEachLoop allows. Both ValidateRule overloads clear
 * tokenReplacementValues and then branch on the command type or the property name. Each branch
 * works out either the proposed fixture total of a switch leg or the proposed switch-leg count of
 * a loop, and passes it to shared helpers. IsFixtureQuantityAllowedForDevice holds the per-device
 * limits and records the limit it applied. Some conditions throw PreValidationException with their
 * own message instead of returning false.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A pre-validation rule that is built only through the static Create factories; one factory
    /// makes it watch commands, the other makes it watch a single property.
    /// </summary>
    internal class BallastAndFixtureCountWithinRangeForPFCLoads : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Fixture limit per load on a device where IsPowPakFixtureControllerDevice holds. It also
        /// caps fixture-group size in the AddNewFixtureGroupAndAssignFixtureCommand branch and in
        /// the fixture-controller property check.
        /// </summary>
        private const uint maxFixtureQuantityAllowed = 3;
        private const uint maxFixtureQuantityAllowedForIntegratedControl = 1;
        /// <summary>
        /// Fixture limit per load when the communications master's ModelInfo passes
        /// IsHerculesController.
        /// </summary>
        private const uint maxFixtureQuantityAllowedForHerculesFixtureControl = 1;
        /// <summary>
        /// Command-scoped form: the base constructor receives the command type before the domain
        /// type, and every failure is tagged ValidationError_PFCFeatures.
        /// </summary>
        private BallastAndFixtureCountWithinRangeForPFCLoads(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures;
        }
        /// <summary>
        /// Property-scoped form: PropertyName, kept by the base, later picks the branch in the
        /// property overload of ValidateRule.
        /// </summary>
        private BallastAndFixtureCountWithinRangeForPFCLoads(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures;

        }
        /// <summary>
        /// The constructors are private, so these factories are the only way to obtain the rule;
        /// each forwards its arguments unchanged.
        /// </summary>
        public static BallastAndFixtureCountWithinRangeForPFCLoads Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new BallastAndFixtureCountWithinRangeForPFCLoads(domainObjectType, commandType, errorMessageStringKey);
        }

        public static BallastAndFixtureCountWithinRangeForPFCLoads Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new BallastAndFixtureCountWithinRangeForPFCLoads(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Command overload: returns false to refuse the command, or throws PreValidationException
        /// for cases that carry their own message. Only one branch runs, chosen by the runtime
        /// command type, and commands not listed here always pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //Check for Assign to Link command if the destination is a ballast. Validate that ballast can handle the fixture count 
            bool canProceedCommand = true;
            // Cleared on every call so that a limit recorded by an earlier validation does not
            // stay attached to this result.
            tokenReplacementValues = null;

            // Assigning a link to a switch leg counts switch legs on the loop, not fixtures, and
            // only when the link's owner node sits under a PowPak fixture controller device.
            if (command is AssignToLinkCommand && target is SwitchLeg)
            {
                var targetSwitchLeg = (SwitchLeg)target;
                var sourceLink = ((AssignToLinkCommand)command).Link;
                var parentDomainDevice = sourceLink.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                if (parentDomainDevice != null && parentDomainDevice.IsPowPakFixtureControllerDevice)
                {
                    canProceedCommand = ValidateSwitchLegAssignment(parentDomainDevice, targetSwitchLeg);
                }
                // A refusal here throws with the integrated-control message rather than returning
                // false, so the caller sees a specific error.
                if (!canProceedCommand)
                {
                    throw new PreValidationException(I18NStringKey.SwitchLegAssignment_ProhibitedForIntegratedControl_Error, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);
                }
            }
            //Check for Assign to Zone command if destination is PFC port. If it is, Validate that ballast can handle the fixture count 
            else if (command is AssignItemCommand)
            {
                // The target must be a zonable controller whose parent is a DomainDeviceBase;
                // otherwise the assignment passes unchecked.
                var tgtAssignableDevice = target as ZonableControllerBase;
                if (tgtAssignableDevice != null)//Destination Fixture Controller Device should not be null 
                {
                    var commDevice = tgtAssignableDevice.BelridorParent as DomainDeviceBase;
                    if (commDevice != null)
                    {
                        var assignedSwitchLeg = ((AssignItemCommand)command).Child as SwitchLeg;
                        if (assignedSwitchLeg != null)
                        {
                            // The limit is judged against the communications master, not the
                            // immediate parent. For example, on a PowPak device a switch leg with
                            // TotalFixtureQuantity 4 is refused because 4 > 3.
                            var commMasterDevice = commDevice.CommunicationsMasterDevice;
                            if (commMasterDevice != null)
                            {
                                //For PFC or Hercules HSA port, Max fixtures allowed = 3 or 1
                                canProceedCommand = IsFixtureQuantityAllowedForDevice(commMasterDevice, assignedSwitchLeg.TotalFixtureQuantity);
                            }
                        }
                    }
                }
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                // Replacing the fixture on assignments is only checked when the new fixture is a
                // FixtureGroup; see ValidateReplaceFixture.
                var cmd = (UpdateAssignedFixtureCommand)command;
                if (!ValidateReplaceFixture(cmd.FixtureAssignmentsToUpdate, cmd.NewFixtureObject))
                {
                    canProceedCommand = false;
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                var cmd = (UpdateMultiZoneFixtureAssignmentCommand)command;
                if (!ValidateReplaceFixture(cmd.FixtureAssignmentsToUpdate, cmd.NewFixtureObject))
                {
                    canProceedCommand = false;
                }
            }
            else if (command is AddNewFixtureGroupAndAssignFixtureCommand)
            {
                var cmd = (AddNewFixtureGroupAndAssignFixtureCommand)command;
                if (cmd.Fixture != null)
                {
                    // Throws before any counting if the fixture's controller model is one that
                    // cannot host fixture groups.
                    ValidateFixtureGroupSupport(cmd.Fixture.FixtureControllerModelInfo);
                    var distinctFAs = from gfa in cmd.Fixture.GetAllFixtureAssignments()
                                      select gfa;

                    // Each distinct parent switch leg on a PowPak fixture controller becomes a new
                    // switch leg on its communications master's loop. Grouping by that master
                    // gives the number of additions per loop.
                    foreach (var groupedSwitchLegs in distinctFAs.Select(fa => (SwitchLeg)fa.BelridorParent)
                                                                 .Distinct().Where(swl => swl.IsAssignedOnPowPakFixtureController)
                                                                 .GroupBy(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                    {
                        // Existing switch legs plus the additions must fit the loop, e.g. 30
                        // assigned + 2 new = 32 must not exceed the maximum. The cast through
                        // object throws InvalidCastException if the master is not an
                        // EnclosureDevice.
                        canProceedCommand = (groupedSwitchLegs.Key.GetAssignedSwitchLegs().Count + groupedSwitchLegs.Count()) <=
                                    ((EnclosureDevice)(object)groupedSwitchLegs.Key).GetMaximumNumberOfBallastsOnEachLoop();
                        if (!canProceedCommand)
                        {
                            break;
                        }
                    }
                }
                else if (cmd.FixtureGroup != null)
                {
                    // Adding a fixture to a group whose first fixture has a controller model would
                    // make the group one larger; a group already holding 3 would reach 4 > 3 and
                    // is refused.
                    if (cmd.FixtureGroup.ObservableAssignedFixtures.Any() && cmd.FixtureGroup.ObservableAssignedFixtures[0].FixtureControllerModelInfo != null)
                    {
                        if (cmd.FixtureGroup.ObservableAssignedFixtures.Count + 1 > maxFixtureQuantityAllowed)
                        {
                            canProceedCommand = false;
                        }
                    }
                    if (canProceedCommand)
                    {
                        // Only switch-leg groups with at least one switch leg on a PowPak fixture
                        // controller are counted. Each such group is keyed by the master of its
                        // first switch leg and adds one switch leg to that loop.
                        var switchLegGroups = cmd.FixtureGroup.GetAssignedSwitchLegGroups().Where(swlg => swlg.GetAssociatedSwitchLegs().Any(swl => swl.IsAssignedOnPowPakFixtureController));
                        foreach (var groupedSwitchLegGroups in switchLegGroups.GroupBy(swlg => (swlg.GetAssociatedSwitchLegs().First().ZonableControllerAssignedTo.CommunicationsMasterDevice)))
                        {
                            canProceedCommand = (groupedSwitchLegGroups.Key.GetAssignedSwitchLegs().Count + groupedSwitchLegGroups.Count()) <=
                                        ((EnclosureDevice)(object)groupedSwitchLegGroups.Key).GetMaximumNumberOfBallastsOnEachLoop();
                            if (!canProceedCommand)
                            {
                                // Stops at the first loop that overflows, so canProceedCommand
                                // stays false.
                                break;
                            }
                        }
                    }
                }
            }
            else if (command is MergeLoadCommand)
            {
                // A merge adds the whole source total to the target switch leg, e.g. target 2 +
                // source 2 = 4, which a PowPak load refuses.
                var targetSwitchLeg = (SwitchLeg)target;
                var sourceFixtureCount = ((MergeLoadCommand)command).Source.TotalFixtureQuantity;
                canProceedCommand = ValidateFixtureQuantityChange(targetSwitchLeg, sourceFixtureCount);
            }
            else if (command is MergeSwitchLegGroupCommand)
            {
                var targetSwitchLegGroup = (SwitchLegGroup)target;
                var targetSwitchLegs = targetSwitchLegGroup.GetAssociatedSwitchLegs();
                var sourceSwitchLegs = ((MergeSwitchLegGroupCommand)command).Source.GetAssociatedSwitchLegs();
                // Target and source switch legs are paired by position, so the i-th source is
                // merged into the i-th target and each pair is checked separately.
                for (int i = 0; i < targetSwitchLegs.Count(); i++)
                {
                    SwitchLeg targetSwitchLeg = targetSwitchLegs.ElementAt(i);
                    SwitchLeg sourceSwitchLeg = sourceSwitchLegs.ElementAt(i);
                    canProceedCommand = ValidateFixtureQuantityChange(targetSwitchLeg, sourceSwitchLeg.TotalFixtureQuantity);
                    if (!canProceedCommand)
                    {
                        break;
                    }
                }
            }
            else if (command is MoveChildCommand)
            {
                var targetSwitchLeg = (SwitchLeg)target;
                var sourceFixtureAssignment = ((MoveChildCommand)command).Child as FixtureAssignment;
                // Moving a fixture assignment out of an integrated-control switch leg is refused
                // outright with its own message.
                if (((SwitchLeg)sourceFixtureAssignment.BelridorParent).IsIntegratedControlSwitchleg)
                {
                    throw new PreValidationException(I18NStringKey.SwitchLegSmartLampIntegratedControl_Error, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);
                }
                // Only the moved assignment's NumberOfFixtures is added to the target, not the
                // source switch leg's whole total.
                var sourceFixtureCount = sourceFixtureAssignment.NumberOfFixtures;
                canProceedCommand = ValidateFixtureQuantityChange(targetSwitchLeg, sourceFixtureCount);
            }
            else if (command is AddNewChildCommand && target is SwitchLeg)//On Drop of Fixture on Sheet
            {
                var targetSwitchLeg = (SwitchLeg)target;
                // Dropping a fixture adds exactly one fixture to the target switch leg.
                canProceedCommand = ValidateFixtureQuantityChange(targetSwitchLeg, 1);
            }
            else if (command is AddNewGraphicalFixtureAssignmentCommand) //On Drop of Fixture on Sheet
            {
                var gFACommand = (AddNewGraphicalFixtureAssignmentCommand)command;
                if (gFACommand.FixtureAssignment != null)
                {
                    // The switch leg is taken from the new assignment's ancestor of type
                    // pAssignedSwitchLeg, not from the command target.
                    var sourceSwitchLeg = (SwitchLeg)gFACommand.FixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg);
                    canProceedCommand = ValidateFixtureQuantityChange(sourceSwitchLeg, 1);
                }
            }
            else if (command is DeleteCommand)
            {
                if (target is Area)
                {
                    var domainObject = (Area)target;
                    // Deleting an area is checked only when it is a sheet; any other area returns
                    // true without further checks.
                    if (domainObject.IsSheet())
                    {
                        var graphicalSheet = domainObject.DefaultAssignedGraphicalObject as GraphicalSheet;
                        // Collects graphical fixture assignments on this sheet that belong to
                        // switch legs and whose owning area's DefaultParentFloor is not this
                        // sheet. They are then grouped by parent switch leg so that each load's
                        // loss is totalled once.
                        var groupedginFA = from gfa in graphicalSheet.GetGraphicalDomainObjects().OfType<GraphicalFixtureAssignment>()
                                           where gfa.AssociatedDomainObject is SwitchLegFixtureAssignment && (!((Area)gfa.AssociatedDomainObject.GetAncestorObject(ObjectType.Area)).DefaultParentFloor.Equals(graphicalSheet))
                                           group gfa by (SwitchLeg)gfa.AssociatedDomainObject.BelridorParent;
                        foreach (var groupedSwitchLegwithFixtureAssignment in groupedginFA)
                        {
                            var newFixtureQuantity = groupedSwitchLegwithFixtureAssignment.Key.TotalFixtureQuantity;
                            var fixtureToDelete = 0u;
                            var graphicalFixtureAssignments = groupedSwitchLegwithFixtureAssignment.ToList();
                            graphicalFixtureAssignments.ForEach(gFA =>
                            {
                                // A new-style graphical assignment stands for a single fixture,
                                // while an old-style one removes the whole NumberOfFixtures of its
                                // domain assignment. For example, one new-style and one old-style
                                // with 2 removes 3.
                                if (gFA.IsNewStyleAssignment)
                                {
                                    fixtureToDelete += 1;
                                }
                                else
                                {
                                    fixtureToDelete += gFA.AssociatedDomainObject.NumberOfFixtures;
                                }
                            });
                            // The remaining total for the switch leg, e.g. 5 − 3 = 2, is what must
                            // still satisfy the device limits.
                            newFixtureQuantity -= fixtureToDelete;
                            // Any assignment in the group serves, since all share the same parent
                            // switch leg; the first one is used.
                            canProceedCommand = IsBallastAndFixtureCountWithinRangeForPFCLoads(graphicalFixtureAssignments.First().AssociatedDomainObject, newFixtureQuantity);
                            if (!canProceedCommand)
                            {
                                // Returns at once so that one failing switch leg refuses the whole
                                // sheet deletion.
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else if (target is FixtureAssignment)
                {
                    // Deleting a single fixture assignment removes all of its fixtures from the
                    // parent switch leg.
                    var domainObject = target as FixtureAssignment;
                    var fixtureToDelete = domainObject.NumberOfFixtures;
                    canProceedCommand = ValidateFixtureAssignmentOnDelete(domainObject, fixtureToDelete);
                }
            }
            else if (command is DeleteFixtureFromFixtureAssignmentCommand)
            {
                // Removing one fixture from a graphical assignment lowers its switch leg by
                // exactly one; assignments that are not SwitchLegFixtureAssignment pass.
                SwitchLegFixtureAssignment swlFixtureAssignment = ((GraphicalFixtureAssignment)target).AssociatedDomainObject as SwitchLegFixtureAssignment;
                if(swlFixtureAssignment != null)
                {
                    canProceedCommand = ValidateFixtureAssignmentOnDelete(swlFixtureAssignment, 1);
                }
            }
            // False only when a branch above refused; every unmatched command reaches here still
            // true.
            return canProceedCommand;
        }

        /// <summary>
        /// Checks whether swapping the fixture on these assignments for a fixture group would
        /// overflow any loop. For a non-group replacement it returns true without counting.
        /// </summary>
        private bool ValidateReplaceFixture(IReadOnlyCollection<FixtureAssignment> fixtureAssignmentToUpdate, DomainObjectBase newFixtureToReplace)
        {
            var canProceedCommand = true;

            // Each assignment's parent is taken as its switch leg, and the cast throws if a parent
            // is anything else.
            IEnumerable<SwitchLeg> targetSwitchLegs = fixtureAssignmentToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent);
            if (newFixtureToReplace is FixtureGroup)
            {
                var groupFixture = newFixtureToReplace as FixtureGroup;
                // Only switch legs on a PowPak fixture controller that are not integrated-control
                // are counted; they are de-duplicated and grouped by communications master, one
                // group per loop.
                var groupedSwitchLegsOrGroup = targetSwitchLegs.Where(swl => swl.IsAssignedOnPowPakFixtureController && !swl.IsIntegratedControlSwitchleg)
                                                .Distinct()
                                                .GroupBy(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice);
                foreach (var group in groupedSwitchLegsOrGroup)
                {
                    //for ungroupd switchleg, extra fixture requirement is calculated considering a swl can have only 1 fixture assigned, so
                    //if the earlier 1 fixture is replaced with group having n fixture on its own then, additional fixtures = n - 1
                    //As we can not get the previous fixture number, we used get each ungrouped swl from the group.key and calculate total 
                    //extraldditional fixture req to be added.

                    var ungroupedSwithLegInGroup = group.Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0);
                    // Each ungrouped switch leg is taken as holding one fixture, so replacing it
                    // with an n-fixture group adds n − 1. For example, 2 ungrouped switch legs and
                    // a 4-fixture group add 2 × 3 = 6.
                    int extraFixtureRequired = ungroupedSwithLegInGroup.Count() * (groupFixture.GetAssignedFixtures().Count - 1);

                    //now calculate extra fixture required for groups
                    var switchlegsGroupsInPFC = group.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct();
                    // Each distinct switch-leg group adds the difference between the new group
                    // size and its current fixture group size, e.g. 4 − 2 = 2.
                    foreach (var swlGrp in switchlegsGroupsInPFC)
                    {
                        extraFixtureRequired += (groupFixture.GetAssignedFixtures().Count - swlGrp.AssociatedFixtureGroup.GetAssignedFixtures().Count);
                    }

                    // Current switch legs on the loop plus the extra ones must fit, e.g. 20 + 6 +
                    // 2 = 28 against GetMaximumNumberOfBallastsOnEachLoop. The first overflowing
                    // loop ends the loop and refuses the change.
                    canProceedCommand = (group.Key.GetAssignedSwitchLegs().Count + extraFixtureRequired) <=
                                            ((EnclosureDevice)(object)group.Key).GetMaximumNumberOfBallastsOnEachLoop();

                    if (!canProceedCommand)
                    {
                        break;
                    }
                }
            }

            return canProceedCommand;
        }

        /// <summary>
        /// Throws when the controller model is one recognised by IsHerculesController; a null model
        /// passes.
        /// </summary>
        private void ValidateFixtureGroupSupport(ModelInfo modelInfo)
        {
            //Prevalidation fixture group support for HSA port
            if (modelInfo != null && modelInfo.IsHerculesController())
                throw new PreValidationException(I18NStringKey.FixtureGroup_HSA_NotAvailable, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);

        }
       
        /// <summary>
        /// Property overload: validates a proposed value before it is written, using PropertyName
        /// to tell which edit is taking place.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            //Check while updating fixture count on fixture assignment

            bool canProceedCommand = true;
            tokenReplacementValues = null;

            // Only edits of NumberOfFixtures on a fixture assignment are checked here; a null
            // proposed value passes.
            if ((target is FixtureAssignment) && propertyValue != null)//Target not null
            {
                var targetSwitchLegFixtureAssignment = (FixtureAssignment)target;
                var targetSwitchLeg = (SwitchLeg)targetSwitchLegFixtureAssignment.BelridorParent;
                if (PropertyName == FixtureAssignment.NumberOfFixturesPropertyName)
                {
                    //Calculate total fixture quantity of the switch leg after the propose change 
                    uint updatedFixtureQty = targetSwitchLeg.TotalFixtureQuantity - targetSwitchLegFixtureAssignment.NumberOfFixtures +
                                                Convert.ToUInt32(propertyValue);
                    // The new total swaps this assignment's old count for the proposed one, e.g.
                    // total 3 − 1 + 2 = 4, which a PowPak load refuses.
                    canProceedCommand = IsBallastAndFixtureCountWithinRangeForPFCLoads(targetSwitchLegFixtureAssignment, updatedFixtureQty);
                }
            }
            //Check while updating fixture object
            else if (target is Fixture)
            {
                var targetFixture = target as Fixture;
                bool hasFixtureController = false;

                var load = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.Unknown;
                // Each case derives either a proposed load type or whether the fixture will have a
                // controller; other property names leave both at their defaults and pass.
                switch (PropertyName)
                {
                    case Fixture.FixtureProductTypePropertyName:
                        // The product-type change is turned into the load type it implies through
                        // the fixture's current load-type properties.
                        load = ((OblaniaLightingLoadTypeProperties)targetFixture.CurrentLoadTypeProperties).GetNewLoadType((SmartLampFixtureType)propertyValue);
                        break;
                    case Fixture.LoadTypePropertyName:
                        load = (LoadType)propertyValue;
                        break;
                    case Fixture.FixtureControllerPropertyName:
                        // Any control choice other than FixtureDefaultControls.None counts as
                        // having a fixture controller.
                        hasFixtureController = (FixtureDefaultControls)propertyValue != FixtureDefaultControls.None;
                        break;
                    case Fixture.FixtureControllerModelInfoPropertyName:
                        var fixtureController = propertyValue as ModelInfo;
                        // Setting a controller model on a grouped fixture must first pass the
                        // group-support check, which may throw.
                        if (targetFixture.AssociatedFixtureGroup != null)
                        {
                            ValidateFixtureGroupSupport(fixtureController);
                        }
                        hasFixtureController = fixtureController!=null;
                        break;
                }
                // A load-type change counts as gaining a controller only when the type really
                // changes, passes IsLegacyOblania, and has at least one compatible controller of
                // type HerculesFixtureController.
                if (load != LoadType.Unknown && load != targetFixture.LoadType && load.IsLegacyOblania())
                {
                    // Works on the fixture's current zone parameters with only the load type
                    // replaced by the proposed one.
                    var parameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(targetFixture);
                    parameters.LoadType = load;
                    hasFixtureController = FixtureControllerCalculator.GetCalculator()
                                .GetCompatibleFixtureControllers(parameters, FixtureControllerType.HerculesFixtureController).Any();
                }
                if (hasFixtureController)
                {
                    // The group refuses only when it already holds more than
                    // maxFixtureQuantityAllowed fixtures; a group of exactly 3 passes.
                    if (targetFixture.AssociatedFixtureGroup != null && targetFixture.AssociatedFixtureGroup.ObservableAssignedFixtures.Count > maxFixtureQuantityAllowed)
                    {
                        canProceedCommand = false;
                    }

                    // A controller is not allowed while any assignment of this fixture holds more
                    // than one fixture; this throws rather than returning false.
                    if (targetFixture.ObservableAssociatedFixtureAssignments.Any(fa => fa.NumberOfFixtures > 1u))
                    {
                        throw new PreValidationException(I18NStringKey.SwitchLegSmartLampIntegratedControl_Error, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);
                    }
                }
            }
            return canProceedCommand;
        }

        /// <summary>
        /// Shared by both delete paths: subtracts the removed fixtures from the parent switch leg
        /// total and checks the rest. A null assignment passes.
        /// </summary>
        private bool ValidateFixtureAssignmentOnDelete(FixtureAssignment fixtureAssignment, uint fixtureToDelete)
        {
            if (fixtureAssignment != null)
            {
                var switchleg = (SwitchLeg)fixtureAssignment.BelridorParent;
                //Calculate total fixture quantity of the switch leg after the propose change 
                uint newFixtureQty = switchleg.TotalFixtureQuantity - fixtureToDelete;
                return IsBallastAndFixtureCountWithinRangeForPFCLoads(fixtureAssignment, newFixtureQty);
            }
            return true;
        }

        /// <summary>
        /// Applies the per-device fixture limit only to non-smart switch legs on a recognised
        /// controller whose fixture allows multiple fixtures; every other case passes.
        /// </summary>
        private bool IsBallastAndFixtureCountWithinRangeForPFCLoads(FixtureAssignment fixtureAssignment, uint numberOfFixtures)
        {
            Fixture fixture = fixtureAssignment.AssignedFixture;
            var switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
            //Only for PFC or Hercules HSA, if they are embded, desired fixture qty <=3 or 1
            if (IsAssignedOnPowPakOrHerculesFixtureController(switchLeg) && !switchLeg.IsSmartLoad && fixture.CanAllowMultipleFixtures)
            {
                //If FC is specified, max FC is 1
                if (fixture.FixtureControllerModelInfo != null && numberOfFixtures > 1)
                {
                    // A fixture with its own controller model may have only one fixture per load,
                    // so any higher count throws instead of returning false.
                    throw new PreValidationException(I18NStringKey.SwitchLegSmartLampIntegratedControl_Error, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);
                }
                // The limit comes from the communications master of the controller the switch leg
                // is assigned to.
                return IsFixtureQuantityAllowedForDevice(switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice, numberOfFixtures);
            }
            return true;
        }

        /// <summary>
        /// Checks whether assigning this switch leg to the device's loop still fits its ballast
        /// maximum; an ungrouped switch leg adds one.
        /// </summary>
        private bool ValidateSwitchLegAssignment(DomainDeviceBase parentDevice, SwitchLeg switchLeg)
        {
            var addtionalNewFaditions = 1;

            //if the switch-leg Group is being assigned then we need to find the switch-leg which is being replaced by the grouped one(only switch-leg in fixture group or ungrouped switchleg)
            //once we fins the one being replaced then we need to take care of the switch-leg difference between the replaced switch-leg and new fixture
            var groups = switchLeg.GetAssociatedSwitchLegGroups();
            if (groups.Any())
            {
                // For a grouped switch leg, the whole first group joins the loop. The count is its
                // switch legs in the same zone that are not yet on the device, e.g. 3 in the zone,
                // 1 already assigned, so 2 are added.
                addtionalNewFaditions = groups.First().GetAssociatedSwitchLegs().Where(swl => swl.AssociatedZone == switchLeg.AssociatedZone).Except(parentDevice.GetAssignedSwitchLegs()).Count();
            }

            // For example, 30 assigned + 2 added must not exceed the maximum; the cast through
            // object throws if the device is not an EnclosureDevice.
            return (parentDevice.GetAssignedSwitchLegs().Count + addtionalNewFaditions) <= ((EnclosureDevice)(object)parentDevice).GetMaximumNumberOfBallastsOnEachLoop();
        }

        /// <summary>
        /// Checks that adding incrementedFixtureQty fixtures to this switch leg stays within its
        /// device's limit. Smart loads and switch legs that are not on a recognised controller
        /// pass.
        /// </summary>
        private bool ValidateFixtureQuantityChange(SwitchLeg switchLeg, uint incrementedFixtureQty)
        {
            var canProceedCommand = true;

            //Valid only for embeded device, not for smart load
            if (!switchLeg.IsSmartLoad && IsAssignedOnPowPakOrHerculesFixtureController(switchLeg))
            {
                // The proposed total after the addition, e.g. 2 + 1 = 3, which still fits a PowPak
                // load.
                uint updatedFixtureQty = switchLeg.TotalFixtureQuantity + incrementedFixtureQty;
                if (switchLeg.ZonableControllerAssignedTo == null)
                {
                    throw new PreValidationException(I18NStringKey.SwitchLegSmartLampIntegratedControl_Error, BusinessRulesErrorCodeEnum.ValidationError_PFCFeatures);
                }
                canProceedCommand = IsFixtureQuantityAllowedForDevice((DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent, updatedFixtureQty);
            }
            return canProceedCommand;
        }

        /// <summary>
        /// Devices of neither recognised kind have no limit and pass. For a recognised one, the
        /// limit that applied is recorded before the comparison, so it is set even when the count
        /// fits.
        /// </summary>
        private bool IsFixtureQuantityAllowedForDevice(DomainDeviceBase device, uint fixtureQuantity)
        {
            var canProceedCommand = true;

            // The PowPak flag is tested first, so a device of both kinds gets the limit of 3.
            if (device.IsPowPakFixtureControllerDevice)
            {
                tokenReplacementValues = new object[] { maxFixtureQuantityAllowed };
                canProceedCommand = fixtureQuantity <= maxFixtureQuantityAllowed;
                
            }
            else if (device.ModelInfo.IsHerculesController())
            {
                tokenReplacementValues = new object[] { maxFixtureQuantityAllowedForHerculesFixtureControl };
                canProceedCommand = fixtureQuantity <= maxFixtureQuantityAllowedForHerculesFixtureControl;
            }
            return canProceedCommand;
        }

        /// <summary>
        /// True only when the switch leg has an assigned controller whose parent device has a
        /// communications master of one of the two recognised kinds.
        /// </summary>
        private bool IsAssignedOnPowPakOrHerculesFixtureController(SwitchLeg switchLeg)
        {
            bool validationRequired = false;

            // Both the assigned controller and the parent's communications master must exist
            // before the master's kind is read.
            if (switchLeg.ZonableControllerAssignedTo != null && ((DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice != null)
            {
                var commMasterDevice = ((DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice;
                validationRequired = commMasterDevice.IsPowPakFixtureControllerDevice || commMasterDevice.ModelInfo.IsHerculesController();
            }
            return validationRequired;
        }
    }
}
