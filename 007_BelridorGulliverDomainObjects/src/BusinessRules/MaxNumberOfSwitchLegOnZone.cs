/*
 * Blocks edits that would push a zone's count of assigned zonables (switch legs) past a limit. The
 * command-based ValidateRule runs before the pending command executes. It picks a branch by
 * command type and counts how many zonables the affected zone or zones would hold afterwards. That
 * count is compared with either the zone's own GetMaxAssignedSwitchLegCount or a flat limit of 99.
 * The property-based ValidateRule handles fixture property edits: it works out the load type the
 * edit would produce and whether that forces separate loads, then hands off to ValidateFixture.
 * Each of the two private constructors sits behind its own Create and passes a different argument
 * set to the base, and both constructors set the same error code.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Business rule class for maximum number of switch legs on zone
    /// </summary>
    internal class MaxNumberOfSwitchLegOnZone : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxNumberOfSwitchLegOnZone"/> class
        /// </summary>
        /// <param name="commandType">
        /// command to which business rule belongs
        /// </param>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message
        /// </param>
        private MaxNumberOfSwitchLegOnZone(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures from this rule carry this error code, and the property-based constructor
            // sets the same value, so both modes report alike.
            this.businessRulesErrorCodeEnum = Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.MaxNumberOfSwitchLegOnZone;
        }

        /// <summary>
        /// Creates instance of MaxNumberOfSwitchLegOnZone class
        /// </summary>
        /// <param name="commandType">
        /// command to which business rule belongs
        /// </param>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message
        /// </param>
        /// <returns>returns MaxNumberOfSwitchLegOnZone object</returns>
        internal static MaxNumberOfSwitchLegOnZone Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfSwitchLegOnZone(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxNumberOfSwitchLegOnZone"/> class
        /// </summary>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="propertyName">Property name on which business rule needs to be executed</param>
        /// <param name="errorMessageStringKey">Localized Error message</param>
        private MaxNumberOfSwitchLegOnZone(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.MaxNumberOfSwitchLegOnZone;
        }

        /// <summary>
        /// Creates instance of MaxNumberOfSwitchLegOnZone class
        /// </summary>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="propertyName">Property name on which business rule needs to be executed</param>
        /// <param name="errorMessageStringKey">Localized Error message</param>
        /// <returns>returns MaxNumberOfSwitchLegOnZone object</returns>
        internal static MaxNumberOfSwitchLegOnZone Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfSwitchLegOnZone(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates MaxNumberOfSwitchLegOnZone rule
        /// </summary>
        /// <param name="command">
        /// command to which business rule belongs
        /// </param>
        /// <param name="target">
        /// target Domain Object on which business rule needs to be executed
        /// </param>
        /// <returns>
        /// true or false value depends on rule validation success
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any command that matches none of the branches below leaves this true, so the rule
            // lets it through.
            bool valid = true;
            // Assigning a single switch leg to a zone means the zone's current zonables plus the
            // one being added.
            if (command is AssignItemCommand && target is Zone && ((AssignItemCommand)command).Child is SwitchLeg)
            {
                var targetZone = (Zone)target;
                var switchLeg = (SwitchLeg)((AssignItemCommand)command).Child;
                int totalZonablesToAssign = 1;
                // This branch uses the zone's own maximum, while several branches below compare
                // against a flat 99.
                var maxNumberOfSwitchlegOnZone = targetZone.GetMaxAssignedSwitchLegCount();

                // Example: with a maximum of 99 and 99 already assigned, 99 + 1 = 100 exceeds it
                // and the assignment is refused; with 98 assigned it passes.
                if ((targetZone.GetAssignedZonables().Count + totalZonablesToAssign) > maxNumberOfSwitchlegOnZone)
                {
                    valid = false;
                }
                else if (targetZone.GetAssignedZonables().Count > 0 && switchLeg.GetFixtureAssignments()[0].AssignedFixture.IsStairwellFixture)
                {
                    // A leg whose first fixture assignment is a stairwell fixture may only go into
                    // an empty zone, so any existing zonable refuses it. The leg is read at index
                    // 0, so it is expected to have at least one fixture assignment.
                    valid = false;
                }
            }
            else if (command is AddNewFixtureGroupAndAssignFixtureCommand && target is Project)
            {
                // When a new fixture or fixture group is added under a project, every zone already
                // holding loads of that fixture or group is checked against 99.
                var newFixtureCommmand = (AddNewFixtureGroupAndAssignFixtureCommand)command;

                // These are the distinct zones reached by the fixture's or group's existing loads.
                // The Contains check keeps each zone once, so each zone is checked a single time.
                var existingZones = new List<Zone>();
                if (newFixtureCommmand.Fixture != null)
                {
                    var fixture = newFixtureCommmand.Fixture;
                    // Only fixtures that do not allow multiple fixtures are checked here; for
                    // other fixtures this branch leaves the result valid.
                    if (!fixture.CanAllowMultipleFixtures)
                    {
                        foreach (FixtureAssignment fa in fixture.GetAllFixtureAssignments())
                        {
                            // Each assignment's parent is taken as a SwitchLeg, and legs with no
                            // zone are skipped.
                            var zone = (fa.BelridorParent as SwitchLeg).AssociatedZone;
                            if (zone != null && !existingZones.Contains(zone))
                            {
                                existingZones.Add(zone);
                            }
                        }

                        foreach (var item in existingZones)
                        {
                            var switchlegCount = 0;
                            foreach (IZonable zonable in item.GetAssignedZonables())
                            {
                                // Counts the zonables in this zone whose first associated fixture
                                // is the one being added; that count is then added on top of the
                                // zone's current total.
                                if (zonable.GetAssociatedFixtures().First().Equals(fixture))
                                {
                                    switchlegCount++;
                                }
                            }

                            // Example: a zone holding 60 zonables, 40 of them on this fixture,
                            // gives 60 + 40 = 100, which is over 99 and invalid. The loop stops at
                            // the first failing zone.
                            if ((item.GetAssignedZonables().Count + switchlegCount) > 99)
                            {
                                valid = false;
                                break;
                            }
                        }
                    }
                }
                else if (newFixtureCommmand.FixtureGroup != null)
                {
                    var fixtureGroup = newFixtureCommmand.FixtureGroup;
                    // Only incandescent groups are checked; other group types leave the result
                    // valid.
                    if (fixtureGroup.FixtureGroupType == FixtureGroupType.Incandescent)
                    {
                        foreach (SwitchLegGroup swlGroup in fixtureGroup.GetAssignedSwitchLegGroups())
                        {
                            // A switch-leg group's zone is read from its first associated switch
                            // leg.
                            var zone = swlGroup.GetAssociatedSwitchLegs().First().AssociatedZone;
                            if (zone != null && !existingZones.Contains(zone))
                            {
                                existingZones.Add(zone);
                            }
                        }

                        foreach (var item in existingZones)
                        {
                            var switchlegCount = 0;
                            foreach (SwitchLegGroup swlGroup in item.GetAssignedSwitchLegGroups())
                            {
                                // Counts this zone's switch-leg groups that belong to the group
                                // being added. The count is then added to the zone's total, as in
                                // the fixture case.
                                if (swlGroup.AssociatedFixtureGroup.Equals(fixtureGroup))
                                {
                                    switchlegCount++;
                                }
                            }

                            if ((item.GetAssignedZonables().Count + switchlegCount) > 99)
                            {
                                valid = false;
                                break;
                            }
                        }
                    }
                }
            }

            // This is a separate if, not part of the chain above, and it only ever sets valid to
            // false.
            if (command is UpdateAssignedFixtureCommand)
            {
                // Fixture replacement: the target is cast to Zone, so this command is expected to
                // be validated against a zone.
                var zone = (Zone)target;
                var updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;

                // The first counter tracks legs that will sit with the new fixture, the second
                // tracks legs that remain in the existing zone, and the flag records that some leg
                // had to be split.
                int totalZonablesToAssignOnWhichFixtureIsAssigned = 0;
                int totalZonablesToAssignOnExistingZone = 0;
                bool mustCreateNewZone = false;

                // Groups the updated assignments by their parent switch leg, so each leg is
                // classified once.
                foreach (var fixtureAssignmentGroup in updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
                {
                    // A leg counts as wholly moved in either of two cases. In the first, every one
                    // of its assignments is being updated and no graphical objects were picked. In
                    // the second, every graphical object of the group's assignments is in the
                    // update list.
                    if ((fixtureAssignmentGroup.Key.ObservableFixtureAssignments.Count == fixtureAssignmentGroup.Count()
                            && !updateAssignedFixtureCommand.GraphicalObjectsToUpdate.Any())
                        || fixtureAssignmentGroup.SelectMany(fa => fa.GetAssignedGraphicalObjects()).All(gDO => updateAssignedFixtureCommand.GraphicalObjectsToUpdate.Contains(gDO)))
                    {
                        totalZonablesToAssignOnWhichFixtureIsAssigned++;
                    }
                    else if (fixtureAssignmentGroup.Any(fa => !fa.CanMergeWithFixture(updateAssignedFixtureCommand.NewFixtureObject)))
                    {
                        // The leg is only partly updated and its assignments cannot merge with the
                        // new fixture, so it needs a zonable on both sides and both counters go
                        // up.
                        mustCreateNewZone = true;
                        totalZonablesToAssignOnWhichFixtureIsAssigned++;
                        totalZonablesToAssignOnExistingZone++;
                    }
                    else
                    {
                        // The leg is partly updated but can merge, so only the existing zone
                        // counts it.
                        totalZonablesToAssignOnExistingZone++;
                    }
                }

                // Holds the projected zonable count of the zone in question; the three cases below
                // decide how it is built.
                int netNewZonables = 0;
                var newObject = updateAssignedFixtureCommand.NewFixtureObject;
                // This case applies only when the command names a target zone, some leg was forced
                // to split, and the new object is an incandescent group or a fixture that does not
                // allow multiple fixtures.
                if (updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate != null && mustCreateNewZone
                    && ((newObject is FixtureGroup && ((FixtureGroup)newObject).FixtureGroupType == FixtureGroupType.Incandescent) || (newObject is Fixture && !((Fixture)newObject).CanAllowMultipleFixtures)))
                {
                    //// This condition checks for the case where the assigned fixture is changed to the another fixture and resultant zone not having more than 99 zonalbles in it
                    //// So in this case we take net new zonales which equals to totalZonablesToAssignToOnWhichFixtureisAssigned + ExistingZonales in this new zone(as here will be mergning adn not creating new zone)  
                    netNewZonables = totalZonablesToAssignOnWhichFixtureIsAssigned + updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate.GetAssignedZonables().Count;
                }
                else if (zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, newObject) || zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.GraphicalObjectsToUpdate, newObject))
                {
                    // A new zone will be created, so only the legs moving to the new fixture count
                    // toward it.
                    netNewZonables = totalZonablesToAssignOnWhichFixtureIsAssigned;
                }
                else
                {
                    // The updated legs stay in this zone. Distinct removes a leg only once, even
                    // when several of its assignments are being updated.
                    var fixtureSwitchLeg = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct();
                    // Example: a zone of 50 zonables with 3 updated legs, 1 wholly moved and 2
                    // mergeable, gives (50 − 3) + 1 + 2 = 50.
                    netNewZonables = zone.GetAssignedZonables().Except(fixtureSwitchLeg).Count() + totalZonablesToAssignOnWhichFixtureIsAssigned + totalZonablesToAssignOnExistingZone;
                }

                // Holds the extra legs created when each replaced fixture needs a leg of its own.
                // It stays 0 for fixtures that allow multiple fixtures and for non-incandescent
                // groups.
                int totalZonablesToAssignWhenShouldCreateNewZone = 0;
                // When the command updates no fixture assignments, the limit check is skipped and
                // this branch cannot fail.
                if (updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Count > 0)
                {
                    ////Case for Replace Fixture
                    if (updateAssignedFixtureCommand.NewFixtureObject is Fixture)
                    {
                        if (!((Fixture)updateAssignedFixtureCommand.NewFixtureObject).CanAllowMultipleFixtures)
                        {
                            // One leg per fixture, minus the legs already counted in
                            // netNewZonables. Example: a quantity of 5 with 2 wholly moved legs
                            // adds 3.
                            totalZonablesToAssignWhenShouldCreateNewZone = this.GetTotalFixtureQuantity(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.GraphicalObjectsToUpdate);
                            totalZonablesToAssignWhenShouldCreateNewZone -= totalZonablesToAssignOnWhichFixtureIsAssigned;
                        }
                    }
                    else if (updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup)
                    {
                        var fixturegroup = (FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject;
                        if (fixturegroup.FixtureGroupType == FixtureGroupType.Incandescent)
                        {
                            // For an incandescent group, the quantity is multiplied by the group's
                            // fixture count. Example: a quantity of 2, a group of 3 fixtures and 1
                            // moved leg give 2 × 3 − 1 = 5.
                            totalZonablesToAssignWhenShouldCreateNewZone = this.GetTotalFixtureQuantity(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.GraphicalObjectsToUpdate) * fixturegroup.GetAssignedFixtures().Count;
                            totalZonablesToAssignWhenShouldCreateNewZone -= totalZonablesToAssignOnWhichFixtureIsAssigned;
                        }
                    }

                    // Example: a projected count of 96 plus 5 extra legs is 101, which is over 99
                    // and refused.
                    if (netNewZonables + totalZonablesToAssignWhenShouldCreateNewZone > 99)
                    {
                        valid = false;
                    }
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                var updateMultiZoneFixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                // The command itself checks each affected zone, with 99 passed in as the limit.
                if (updateMultiZoneFixtureAssignmentCommand.CheckIfAnyZoneHavingMoreThanMaxSwitchLegs(99))
                {
                    valid = false;
                }
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                var moveSwitchlegsToZoneCommand = (MoveZonablesToZoneCommand)command;
                // Only zonables not already in the destination zone add to it, so moving a leg
                // into its own zone is not counted twice.
                int numberOfSwitchlegsToAssignToZone = moveSwitchlegsToZoneCommand.ListOfZonables.Count(z => z.AssociatedZone != moveSwitchlegsToZoneCommand.Zone);

                // When the destination is null, nothing is added for existing zonables and only
                // the incoming count is compared.
                if (moveSwitchlegsToZoneCommand.Zone != null)
                {
                    numberOfSwitchlegsToAssignToZone += moveSwitchlegsToZoneCommand.Zone.GetAssignedZonables().Count;
                }

                // Example: 95 zonables in the zone plus 5 incoming gives 100, which is over 99 and
                // refused.
                if (numberOfSwitchlegsToAssignToZone > 99)
                {
                    return false;
                }
            }
            else if (command is SplitFixtureAssignmentCommand)
            {
                // The first command parameter is taken as the switch leg being split, and its zone
                // is checked for room for one more leg.
                var zone = ((SwitchLeg)((object[])((SplitFixtureAssignmentCommand)command).CommandParameters)[0]).AssociatedZone;
                int switchLegsToBeAdded = 1;
                if (zone != null)
                {
                    var maxSwitchlegsOnZone = zone.GetMaxAssignedSwitchLegCount();
                    valid = IsNumberOfSwitchLegsAllowedOnZone(zone, switchLegsToBeAdded, maxSwitchlegsOnZone);
                }
            }
            else if (command is SplitSwitchLegGroupCommand)
            {
                foreach (SwitchLegGroup switchLegGroupTobeSplit in ((SplitSwitchLegGroupCommand)command).SwitchLegGroupsToSplit.Keys)
                {
                    // Smart-load legs are left out, and the rest are grouped by zone. Each zone is
                    // then checked against its own maximum with the number of legs it would
                    // receive.
                    foreach (var switchLegsGroupedByZone in switchLegGroupTobeSplit.GetAssociatedSwitchLegs().Where(swl => !swl.IsSmartLoad && swl.AssociatedZone != null).GroupBy(swl => swl.AssociatedZone))
                    {
                        int switchLegsToBeAdded = switchLegsGroupedByZone.Count();
                        var maxSwitchlegsOnZone = switchLegsGroupedByZone.Key.GetMaxAssignedSwitchLegCount();
                        valid = IsNumberOfSwitchLegsAllowedOnZone(switchLegsGroupedByZone.Key, switchLegsToBeAdded, maxSwitchlegsOnZone);

                        // Stops at the first failing zone. Without this break, a later zone that
                        // passes would set valid back to true.
                        if (!valid)
                        {
                            break;
                        }
                    }

                    // Carries the same stop out of the outer loop, for the same reason.
                    if (!valid)
                    {
                        break;
                    }
                }
            }
            else if (command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                // The white-tuning data is looked up by each fixture's white-tune type, and the
                // target is expected to be a FixtureGroup.
                var whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // When the new load type cannot share a fixture quantity, each fixture needs
                    // its own switch leg, and ValidateFixture checks the resulting counts.
                    bool mustCreateNewSwitchLeg = !Fixture.CanAllowMultipleFixtureQuantity(
                        whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType,
                        null);

                    // The loop breaks on the first failure so that a later fixture cannot
                    // overwrite the result.
                    valid = this.ValidateFixture(fixture, mustCreateNewSwitchLeg);
                    if (!valid)
                    {
                        break;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// The comparison is strict, so reaching the maximum exactly is allowed. Example: with a
        /// maximum of 99, 97 + 2 = 99 passes and 98 + 2 = 100 fails.
        /// </summary>
        private static bool IsNumberOfSwitchLegsAllowedOnZone(Zone zone, int switchLegsToAssign, int maximumAllowedSwitchlegs)
        {
            if ((zone.GetAssignedZonables().Count + switchLegsToAssign) > maximumAllowedSwitchlegs)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts how many fixtures a replacement touches. If graphical objects were picked,
        /// new-style assignments count 1, old-style ones count their NumberOfFixtures, and
        /// switch-leg groups count 1 each. Otherwise, assignments outside any switch-leg group
        /// count their NumberOfFixtures and each switch-leg group counts 1.
        /// </summary>
        private int GetTotalFixtureQuantity(IReadOnlyCollection<FixtureAssignment> fixtureAssignments, List<GraphicalDomainObjectBase> graphicalObjects)
        {
            var totalFixtureQuantity = 0;
            if (graphicalObjects != null && graphicalObjects.Any())
            {
                totalFixtureQuantity = graphicalObjects.OfType<GraphicalFixtureAssignment>().Sum(gdo => gdo.IsNewStyleAssignment ? 1 : (int)gdo.AssociatedDomainObject.NumberOfFixtures);
                totalFixtureQuantity += graphicalObjects.OfType<GraphicalSwitchLegGroup>().Count();
            }
            else
            {
                totalFixtureQuantity = (int)fixtureAssignments.Where(fa => !fa.AssociatedSwitchLegGroups.Any()).Sum(fa => fa.NumberOfFixtures);
                // Distinct makes a group shared by several assignments count once.
                totalFixtureQuantity += fixtureAssignments.SelectMany(fa => fa.AssociatedSwitchLegGroups).Distinct().Count();
            }

            return totalFixtureQuantity;
        }

        /// <summary>
        /// Property-edit mode works out the load type the fixture would have after the edit, and
        /// whether the edit forces separate loads.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool valid = true;
            if (target is Fixture)
            {
                var fixture = (Fixture)target;
                // The load type stays None when the property is not one this rule watches, and the
                // fixture then passes unchecked.
                var loadType = LoadType.None;
                ModelInfo ballastInfo = null;
                switch (this.PropertyName)
                {
                    case "LoadType":
                        {
                            loadType = (LoadType)propertyValue;
                            break;
                        }

                    case "LampType":
                    case "Size":
                    case "Lens":
                    case "Family":
                    case "DefaultControls":
                    case "FixtureLoadType":
                    case "MountingType":
                    case "Options":
                    case "Wattage":
                    case "Lamps":
                    case "FixtureType":
                        {
                            // Any of these dimension changes can alter the load type, so the
                            // fixture computes it from the new dimension.
                            loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                            break;
                        }

                    case "BallastInfo":
                        {
                            // A ballast change keeps the current load type; the new ballast info
                            // decides below whether separate loads arise.
                            ballastInfo = (ModelInfo)propertyValue;
                            loadType = fixture.LoadType;
                            break;
                        }
                }

                if (loadType != LoadType.None)
                {
                    // For a ballast edit, separate loads arise when the load type is smart and the
                    // ballast has enclosure device info. For other edits they arise when the load
                    // type cannot share a fixture quantity.
                    var newLoadsWillCreate = ballastInfo != null ?
                        loadType.IsSmartLoadType() && ballastInfo.EnclosureDeviceInfo != null :
                        !Fixture.CanAllowMultipleFixtureQuantity(loadType, null);

                    valid = this.ValidateFixture(fixture, newLoadsWillCreate);
                }
            }

            return valid;
        }

        /// <summary>
        /// Every distinct leg that is not single-fixture-only becomes one leg per fixture, so its
        /// zone gains the leg's TotalFixtureQuantity minus 1.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, bool newLoadsWillCreate)
        {
            var valid = true;

            //// If new loads will not create or fixture is not UserDefined, then the rule will always be valid
            //// (as the maximum number of switch legs per zone is not exceeded).
            if (newLoadsWillCreate && fixture.IsUserDefined)
            {
                //// Over the set of all fixture assignments for fixture, group by unique zones
                //// and check if the total number of loads is more than the max number of switch legs per zone.
                foreach (var groupByZone in fixture.GetAllFixtureAssignments().Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Where(swl => !swl.CanAllowSingleFixtureOnly).GroupBy(swl => swl.AssociatedZone))
                {
                    // Legs with no zone add to no zone and are skipped.
                    if (groupByZone.Key != null)
                    {
                        var zone = groupByZone.Key;
                        // Example: two legs in one zone with quantities 4 and 3 become 7 legs, a
                        // gain of 7 − 2 = 5. The sum is taken as long.
                        var changedLoads = groupByZone.Sum(swl => (long)swl.TotalFixtureQuantity) - groupByZone.Count();
                        // Example: a zone of 95 zonables that gains 5 reaches 100, which is over
                        // 99, so the edit fails.
                        if ((zone.GetAssignedZonables().Count + changedLoads) > 99L)
                        {
                            valid = false;
                            break;
                        }
                    }
                }
            }

            return valid;
        }
    }
}
