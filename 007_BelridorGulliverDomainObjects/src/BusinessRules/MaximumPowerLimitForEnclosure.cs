/*
 * Checks whether a proposed edit would push the dimming modules of a QS DinRail panel past the
 * panel's power limit, before the edit is applied. Each path builds a list holding one
 * DeviceParameters entry per DinRailQSDModule in the affected panel, taken from
 * GetDeviceParameters. It then puts the proposed ZoneParameters into the entry keyed by the
 * touched output's OutputNumber. VerifyMaximumPowerLimitForEnclosure totals that list and compares
 * the total with the first module's voltage value times 80. The command overload of ValidateRule
 * dispatches on the command type, and the property overload dispatches on the target type and
 * PropertyName; both build one list per panel and end in that same check. An empty list always
 * passes, so edits that reach no such panel are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.DomainObjects.BallastCalculator;
using static Belridor.Gulliver.DomainObjects.CacheLoader.CacheLoader;
using static Belridor.Gulliver.DomainObjects.LoadInterfaceCalculator;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.VoltageTypesExtensionMethods;
using static Belridor.Gulliver.Infrastructure.CachingFramework.Cache;
using static Belridor.Gulliver.InfoObjects.ModelInfo.BreakerSizeTypesExtensionMethods;
using static Belridor.Gulliver.DomainObjects.FixtureAssignment;
using static Belridor.Gulliver.DomainObjects.SwitchLegGroup;
using static Belridor.Gulliver.DomainObjects.Project;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This business rule checks that the total power of the DinRail QSD modules in a QS DinRail panel does not exceed the maximum power limit for the Enclosure.
    /// It is invoked for fixture, load and load group commands as well as for fixture, fixture assignment and load type property changes.
    /// </summary>
    internal class MaximumPowerLimitForEnclosure : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Amperage used in the limit: a panel total may not exceed the first module's voltage
        /// value times this. With a voltage value of 120, the ceiling is 120 * 80 = 9600.
        /// </summary>
        private const int EIGHTYAMPERAGE = 80;

        /// <summary>
        /// private constructor.  Sets the error code.  Use factory methods to create this class.
        /// </summary>
        private MaximumPowerLimitForEnclosure(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, so a failure reports it whether the rule
            // was built for a command or for a property.
            base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfFixtureForZone;
        }
        /// <summary>
        /// Property-rule constructor. The base receives the domain object type first here, whereas
        /// the command form above hands the command type to the base before the domain object type.
        /// </summary>
        private MaximumPowerLimitForEnclosure(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfFixtureForZone;
        }

        /// <summary>
        /// Static factory method to create a new business rule object for a command rule
        /// </summary>
        public static MaximumPowerLimitForEnclosure Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // The constructors are private, so these two overloads are the only way to obtain an
            // instance; they differ only in taking a command type or a property name.
            return new MaximumPowerLimitForEnclosure(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Factory method to create a new business rule object for a property rule.
        /// </summary>
        public static MaximumPowerLimitForEnclosure Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaximumPowerLimitForEnclosure(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Business rule to ensure that the total power of the panel does not exceed the maximum limit - Abstract method implementation
        /// </summary>
        /// <returns>true, if the rule is satisfied; otherwise false</returns>
        /// <param name="command">Command object to validate the rule.</param>
        /// <param name="target">Domain Object on which the command is executed.</param>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Branches are tested in order and the first match wins. An AssignItemCommand on a
            // SwitchLegController with PreValidateAllRules is handled at the top, while an
            // AssignItemCommand on a Fixture falls through to the last branch. Branches that can
            // decide on their own return early; the rest fill deviceParametersListForEnclosure and
            // reach the single check at the end. A command that matches no branch leaves the list
            // empty and therefore passes.
            SwitchLeg switchLeg;
            SwitchLegController swlc;
            EnclosureDevice device;
            bool isValidCommand = true;
            // Starts empty; any path that never fills it ends in a pass, because the final check
            // ignores an empty list.
            List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();

            // Assigning a load to a module output. This is only evaluated when the controller sits
            // on a DinRailQSDModule whose enclosure is a QS DinRail panel; a controller anywhere
            // else leaves the list empty and the rule passes.
            if (target is SwitchLegController && command is AssignItemCommand && ((AssignItemCommand)command).PreValidateAllRules)
            {
                swlc = (SwitchLegController)target;
                switchLeg = ((AssignItemCommand)command).Child as SwitchLeg;
                device = swlc.BelridorParent as EnclosureDevice;
                if (device != null && device.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                {
                    // The module's parent is cast directly to Enclosure, so a DinRailQSDModule is
                    // expected to sit inside an Enclosure; any other parent throws
                    // InvalidCastException here.
                    Enclosure panel = (Enclosure)device.BelridorParent;
                    if (panel.IsQSDinRailPanel)
                    {
                        // Every DinRailQSDModule of the panel is collected, because the limit
                        // applies to their combined total, not only to the module receiving the
                        // load. The ToList copy is what provides List.ForEach.
                        panel.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
                        {
                            if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                            {
                                // This test does not depend on the module being visited, so either
                                // every module is added or none is. When the load is already
                                // assigned to a DIN-rail module output in this same panel, its
                                // power already counts toward the panel; the list stays empty and
                                // the assignment passes.
                                if (!(switchLeg.IsAssignedToSwitchLegController && CheckIfBelongsToSameDinRailPanel(switchLeg.ZonableControllerAssignedTo, swlc)))
                                {
                                    DeviceParameters deviceParamaters = enclosureDevice.GetDeviceParameters();
                                    // Only the module that owns the receiving controller gets the
                                    // load's ZoneParameters placed at that controller's
                                    // OutputNumber. Every other module contributes its parameters
                                    // as they are.
                                    if (enclosureDevice.Equals(device))
                                    {
                                        deviceParamaters.DeviceProperties[swlc.OutputNumber] = switchLeg.GetZoneParameters();
                                    }
                                    deviceParametersListForEnclosure.Add(deviceParamaters);
                                }
                            }
                        });
                    }
                }
            }
            else if (command is MergeLoadCommand)
            {
                // Merging one load into another: the target is cast to SwitchLeg, and
                // ValidateMerge gives the answer directly.
                var destinationLoad = (SwitchLeg)target;
                var sourceLoad = ((MergeLoadCommand)command).Source;
                return ValidateMerge(destinationLoad, sourceLoad);
            }
            else if (command is MergeSwitchLegGroupCommand)
            {
                // Merging load groups: the switch legs of the destination and source groups are
                // paired by position, so the first destination leg is checked with the first
                // source leg, and so on.
                var destinationLoadGroup = (SwitchLegGroup)target;
                var sourceLoadGroup = ((MergeSwitchLegGroupCommand)command).Source;
                var destinationLoads = destinationLoadGroup.GetAssociatedSwitchLegs();
                var sourceLoads = sourceLoadGroup.GetAssociatedSwitchLegs();
                // Count() and ElementAt re-enumerate the sequences on every pass. Each pair goes
                // through ValidateMerge on its own, against the panel as it currently stands, and
                // the loop stops at the first pair over the limit.
                for (int index = 0; index < destinationLoads.Count(); index++)
                {
                    //Validate merge of each sl from the sl group
                    var destinationLoad = destinationLoads.ElementAt(index);
                    var sourceLoad = sourceLoads.ElementAt(index);
                    isValidCommand = ValidateMerge(destinationLoad, sourceLoad);
                    if (!isValidCommand)
                    {
                        break;
                    }
                }
                return isValidCommand;
            }
            else if (command is MoveChildCommand && target is SwitchLeg)
            {
                // Moving a fixture assignment onto another load: the child is cast to
                // FixtureAssignment, and its current parameters are appended to the destination
                // load's zone within the destination's panel.
                MoveChildCommand moveChildCommand = (MoveChildCommand)command;
                var destinationSwitchLeg = (SwitchLeg)target;
                var fixtureAssignment = (FixtureAssignment)moveChildCommand.Child;
                deviceParametersListForEnclosure = GetUpdatedDeviceParamatersListForNewFixtureAssignment(
                    new List<FixtureParameters>() { fixtureAssignment.GetFixtureParameters() }, destinationSwitchLeg);
            }
            else if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                // Adding a graphical fixture: when the command carries no fixture assignment, the
                // list stays empty and the rule passes.
                var addFixtureAssignmentCommand = (AddNewGraphicalFixtureAssignmentCommand)command;
                var fixtureAssignment = addFixtureAssignmentCommand.FixtureAssignment;
                var newFixture = addFixtureAssignmentCommand.Fixture;
                if (fixtureAssignment != null)
                {
                    var destinationSL = (SwitchLeg)fixtureAssignment.BelridorParent;
                    // If the destination load already has an assignment for the same fixture, the
                    // new graphic raises that assignment's count by one instead of adding a
                    // separate entry.
                    var existingFA = destinationSL.ObservableFixtureAssignments.FirstOrDefault(fa => fa.AssignedFixture.Equals(newFixture));
                    if (existingFA != null)
                    {
                        deviceParametersListForEnclosure = GetUpdatedDeviceParametersListForNumberOfFixtures(existingFA, (uint)1);
                    }
                    else
                    {
                        // Otherwise a one-fixture entry is built from the fixture itself. Two
                        // lamps of 28 W give a FixturePower of 2 * 28 = 56 with a count of 1, and
                        // the boost comes from the fixture's load type.
                        FixtureParameters newFixtureParameters = new FixtureParameters()
                        {
                            FixturePower = newFixture.LampWattage * newFixture.LampQuantity,
                            LoadBoostPercentage = FixtureAssignment.GetLoadBoost(newFixture.LoadType),
                            NumberOfFixtures = (uint)1
                        };
                        deviceParametersListForEnclosure =
                            GetUpdatedDeviceParamatersListForNewFixtureAssignment(new List<FixtureParameters>() { newFixtureParameters }, destinationSL);
                    }
                }
            }
            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                // The switch leg group is read from position 2 of the command's parameter array; a
                // null there skips every check, and the rule passes.
                var switchLegGroup = (SwitchLegGroup)((object[])((AddNewGraphicalSwitchLegGroupCommand)command).CommandParameters)[2];
                if (switchLegGroup != null)
                {
                    // Legs that allow a single fixture only are skipped. For the others, every
                    // fixture assignment is tested by adding one fixture to it. Each test is
                    // separate from the others, and the first one over the limit rejects the
                    // command.
                    var individualSLs = switchLegGroup.GetAssociatedSwitchLegs().Where(swl => !swl.CanAllowSingleFixtureOnly);
                    foreach (var individualSL in individualSLs)
                    {
                        foreach (var fixtureAssignment in individualSL.GetFixtureAssignments())
                        {
                            deviceParametersListForEnclosure =
                                GetUpdatedDeviceParametersListForNumberOfFixtures(fixtureAssignment, (uint)1);
                            if (!VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure))
                            {
                                return false;
                            }
                        }
                    }
                }
                // Reached when every test passed or there was no group; isValidCommand is not
                // changed on this path, so this returns true.
                return isValidCommand;
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                var updateFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // No new fixture is accepted without any power check.
                if (updateFixtureCommand.NewFixtureObject == null)
                {
                    return true;
                }
                var newFixture = updateFixtureCommand.NewFixtureObject as Fixture;
                // Every QS DinRail panel holding one of the assignments being updated is checked,
                // and CheckIfMaxPowerOnFixtureChange stops at the first panel over the limit.
                var qsdDinRailPanels = GetAllAffectedQSDinRailPanels(updateFixtureCommand.FixtureAssignmentsToUpdate.ToList());
                isValidCommand = CheckIfMaxPowerOnFixtureChange(updateFixtureCommand, newFixture, qsdDinRailPanels, updateFixtureCommand.FixtureAssignmentsToUpdate.ToList());
                return isValidCommand;
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                var updateMultizoneFixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                // A null new fixture object is accepted without any power check.
                if (updateMultizoneFixtureAssignmentCommand.NewFixtureObject == null)
                {
                    return true;
                }
                // The switch legs of all zones are flattened and grouped by their QS DinRail
                // panel. Legs not on a DinRailQSDModule of such a panel fall under the null key,
                // which the test below skips.
                foreach (var switchLegGroupedByEnclosure in updateMultizoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany(map => map)
                        .GroupBy(swl => GetEnclosure(swl)))
                {
                    // Each panel is checked once with all of its affected legs, and the loop stops
                    // at the first panel that exceeds the limit.
                    if (switchLegGroupedByEnclosure.Key != null && !CheckMaxPowerOnFixtureChange(updateMultizoneFixtureAssignmentCommand, switchLegGroupedByEnclosure.Key, switchLegGroupedByEnclosure))
                    {
                        isValidCommand = false;
                        break;
                    }
                }
                return isValidCommand;
            }
            else if (command is UpdateWhiteTuningFixtureGroupDataCommand && target is FixtureGroup)
            {
                // A white-tuning data change on a fixture group: every fixture assigned to the
                // group is checked across the panels of all its assignments, stopping at the first
                // failure.
                var fixtureGroup = (FixtureGroup)target;
                var updateFixtureGroupCommand = (UpdateWhiteTuningFixtureGroupDataCommand)command;
                foreach (var fixture in fixtureGroup.GetAssignedFixtures())
                {
                    var qsdDinRailPanels = GetAllAffectedQSDinRailPanels(fixture.GetAllFixtureAssignments());
                    isValidCommand = CheckIfMaxPowerOnFixtureChange(updateFixtureGroupCommand, fixture, qsdDinRailPanels, fixture.GetAllFixtureAssignments());
                    if (!isValidCommand)
                    {
                        break;
                    }
                }
                return isValidCommand;
            }
            else if (command is AssignItemCommand && target is Fixture)
            {
                // Assigning a fixture to an existing fixture assignment: the child is cast to
                // FixtureAssignment and its parent to SwitchLeg. The fixture itself is passed as
                // the property value, so GetDeviceParametersListForEnclosure takes its
                // single-assignment path and also applies the fixture's zone-level values.
                FixtureAssignment fixtureAssignment = (FixtureAssignment)((AssignItemCommand)command).Child;
                var fixture = (Fixture)target;
                var panel = GetPanelEnclosure((SwitchLeg)fixtureAssignment.BelridorParent);
                // GetPanelEnclosure does not check the panel type, so IsQSDinRailPanel is tested
                // here; any other panel leaves the list empty and passes.
                if (panel != null && panel.IsQSDinRailPanel)
                {
                    deviceParametersListForEnclosure = GetDeviceParametersListForEnclosure(panel, fixture, fixtureAssignment);
                }
            }

            // Common end for the branches that only build a list; an empty list passes.
            isValidCommand = VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
            return isValidCommand;
        }

        private bool ValidateMerge(SwitchLeg targetSwitchLeg, SwitchLeg sourceSwitchLeg)
        {
            // Every fixture assignment on the source load is appended, with its current
            // parameters, to the target load's zone. If the target is not on a QS DinRail panel,
            // the list is empty and the merge passes.
            IEnumerable<FixtureParameters> fixtureParametersList =
                sourceSwitchLeg.GetFixtureAssignments().Select(fa => fa.GetFixtureParameters());
            var deviceParametersListForEnclosure =
                GetUpdatedDeviceParamatersListForNewFixtureAssignment(fixtureParametersList, targetSwitchLeg);
            return VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
        }

        private bool CheckMaxPowerOnFixtureChange(UpdateMultiZoneFixtureAssignmentCommand command, Enclosure enclosure, IEnumerable<SwitchLeg> switchlegsToUpdate)
        {
            // Builds the list for one panel in a multi-zone update. An output is rebuilt only when
            // its assigned leg is in switchlegsToUpdate and the command reports a new fixture for
            // it; every other output keeps its current parameters, and every module is still
            // added.
            List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
            enclosure.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
            {
                if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                {
                    var deviceParameters = enclosureDevice.GetDeviceParameters();
                    enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                    {
                        SwitchLeg switchLeg = swlc.AssignedSwitchLeg;
                        if (switchLeg != null)
                        {
                            // GetNewFixture is asked first, so a leg with no new fixture is left
                            // as it is even when it is in the update set.
                            var assignedFixture = command.GetNewFixture(switchLeg);
                            if (assignedFixture != null && switchlegsToUpdate.Contains(switchLeg))
                            {
                                var tempZoneParameters = switchLeg.GetZoneParameters();
                                // The fixture list is emptied and refilled, with each assignment's
                                // parameters passed through GetUpdatedFixtureParameter. The
                                // zone-level values then go through GetUpdateZoneParameter before
                                // the result replaces the output's entry.
                                tempZoneParameters.FixtureParameters.Clear();
                                foreach (var fixtureAssignment in switchLeg.ObservableFixtureAssignments)
                                {
                                    var tempFixtureParameters = fixtureAssignment.GetFixtureParameters();
                                    tempFixtureParameters = GetUpdatedFixtureParameter(command, assignedFixture, fixtureAssignment, tempFixtureParameters);
                                    tempZoneParameters.FixtureParameters.Add(tempFixtureParameters);
                                }
                                tempZoneParameters = GetUpdateZoneParameter(command, assignedFixture, tempZoneParameters);
                                deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                            }
                        }
                    });
                    // Each module is added once, after all of its outputs have been visited.
                    deviceParametersListForEnclosure.Add(deviceParameters);
                }
            });
            return VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
        }

        private bool CheckIfMaxPowerOnFixtureChange(CommandBase command, Fixture fixture, List<Enclosure> enclosureList, IList<FixtureAssignment> fixtureAssignmentsToUpdate)
        {
            // Each panel in enclosureList is checked in turn with its own list, and the loop stops
            // at the first one over the limit; an empty enclosureList returns true. An output is
            // rebuilt only if its load holds at least one assignment from
            // fixtureAssignmentsToUpdate.
            bool isValidCommand = true;
            foreach (var enclosure in enclosureList)
            {
                List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
                enclosure.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
                {
                    if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                    {
                        var deviceParameters = enclosureDevice.GetDeviceParameters();
                        enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                        {
                            SwitchLeg switchLeg = swlc.AssignedSwitchLeg;
                            if (switchLeg != null)
                            {
                                if (switchLeg.ObservableFixtureAssignments.Any(fa => fixtureAssignmentsToUpdate.Contains(fa)))
                                {
                                    ZoneParameters tempZoneParameters = default(ZoneParameters);
                                    // For a direct fixture change, GetUpdatedZoneParameter
                                    // rebuilds the whole zone and also handles the case where only
                                    // some graphics of an assignment change. The filtered list it
                                    // receives is never empty, because the Any test above
                                    // guarantees a match, and GetUpdatedZoneParameter takes its
                                    // load from the first element.
                                    if (command is UpdateAssignedFixtureCommand)
                                    {
                                        UpdateAssignedFixtureCommand updateCommand = (UpdateAssignedFixtureCommand)command;
                                        tempZoneParameters = GetUpdatedZoneParameter(updateCommand.NewFixtureObject, updateCommand.GraphicalObjectsToUpdate.OfType<GraphicalFixtureAssignment>().ToList(), switchLeg.ObservableFixtureAssignments.Where(fa => fixtureAssignmentsToUpdate.Contains(fa)).ToList());
                                    }
                                    else
                                    {
                                        // Other commands, such as the white-tuning update, keep
                                        // unaffected assignments as they are and replace only the
                                        // updated ones, then adjust the zone-level values.
                                        tempZoneParameters = switchLeg.GetZoneParameters();
                                        tempZoneParameters.FixtureParameters.Clear();
                                        foreach (var fixtureAssignment in switchLeg.ObservableFixtureAssignments)
                                        {
                                            var tempFixtureParameters = fixtureAssignment.GetFixtureParameters();
                                            if (fixtureAssignmentsToUpdate.Contains(fixtureAssignment))
                                            {
                                                tempFixtureParameters = GetUpdatedFixtureParameter(command, fixture, fixtureAssignment, tempFixtureParameters);
                                            }
                                            tempZoneParameters.FixtureParameters.Add(tempFixtureParameters);
                                        }
                                        tempZoneParameters = GetUpdateZoneParameter(command, fixture, tempZoneParameters);
                                    }
                                    deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                                }
                            }
                        });
                        deviceParametersListForEnclosure.Add(deviceParameters);
                    }
                });
                isValidCommand = VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
                if (!isValidCommand)
                {
                    break;
                }
            }
            return isValidCommand;
        }

        private ZoneParameters GetUpdatedZoneParameter(DomainObjectBase changedFixture, List<GraphicalFixtureAssignment> graphicalFAsToUpdate, List<FixtureAssignment> fAsToUpdate)
        {
            // Recomputes one load's zone as it would be after a fixture change. A FixtureGroup is
            // represented by its first assigned fixture for wattage, load type and voltage.
            Fixture fixture = changedFixture as Fixture;
            if (changedFixture is FixtureGroup)
            {
                fixture = ((FixtureGroup)changedFixture).GetAssignedFixtures().First();
            }
            // The load is taken from the first entry of fAsToUpdate, so that list must not be
            // empty.
            SwitchLeg switchLeg = (SwitchLeg)fAsToUpdate.First().BelridorParent;
            var tempZoneParameters = switchLeg.GetZoneParameters();
            tempZoneParameters.FixtureParameters.Clear();
            foreach (var fa in switchLeg.GetFixtureAssignments())
            {
                FixtureParameters tempFixtureParameters = fa.GetFixtureParameters();
                // Finds the graphics of this assignment that the command changes. When some but
                // not all of them change, the assignment is split. For example, an entry with
                // NumberOfFixtures 5 and five graphics, two of them changed, keeps 5 - 2 = 3
                // fixtures. An entry of 2 fixtures at the new wattage and load type is added only
                // if the assignment can merge with the changed fixture; otherwise those 2 add
                // nothing to this zone.
                var itemsToModify = graphicalFAsToUpdate.Where(gFA => gFA.AssociatedDomainObject == fa);
                if (itemsToModify.Any() && fa.GetAssignedGraphicalObjects().Count() > itemsToModify.Count())
                {
                    tempFixtureParameters.NumberOfFixtures = tempFixtureParameters.NumberOfFixtures - (uint)itemsToModify.Count();
                    if (fa.CanMergeWithFixture(changedFixture))
                    {
                        tempZoneParameters.FixtureParameters.Add(CreateFixtureParameters(fixture.FixtureWattage, fixture.LoadType, (uint)itemsToModify.Count()));
                    }
                }
                else if (fAsToUpdate.Contains(fa))
                {
                    if (switchLeg.GetFixtureAssignments().Count > fAsToUpdate.Count && !fa.CanMergeWithFixture(changedFixture))
                    {
                        continue;
                    }
                    tempFixtureParameters = CreateFixtureParameters(fixture.FixtureWattage, fixture.LoadType, fa.NumberOfFixtures);
                }
                tempZoneParameters.FixtureParameters.Add(tempFixtureParameters);
            }
            // Zone-level values follow the new fixture. Ballast info is replaced only for
            // ballast-type fixtures and otherwise keeps the load's current value.
            tempZoneParameters.LoadType = fixture.LoadType;
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Ballast)
            {
                tempZoneParameters.BallastInfo = fixture.BallastInfo;
            }
            tempZoneParameters.Voltage = fixture.Voltage;
            Project project = Project.Fetch();
            var countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            // Load circuit rating is the voltage value times the current project's most common
            // breaker size value times the country's rating as a fraction. Values of 120, 20 and
            // 80 give 120 * 20 * 0.8 = 1920.
            tempZoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
            return tempZoneParameters;
        }

        private FixtureParameters GetUpdatedFixtureParameter(CommandBase command, Fixture fixture, FixtureAssignment fa, FixtureParameters fixtureParameters)
        {
            // The white-tuning group command and the multi-zone update produce new values here.
            // For white tuning, the group data for
            // this fixture's white-tune type supplies lamp wattage times lamp quantity and that
            // load type's boost, while the assignment keeps its own fixture count. A multi-zone
            // update takes the new fixture's wattage and load type. Every other
            // command gets default(FixtureParameters).
            if (command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                var updateCommand = (UpdateWhiteTuningFixtureGroupDataCommand)command;
                var fixtureData = updateCommand.WhiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                return CreateFixtureParameters(
                    fixtureData.LampWattage * fixtureData.LampQuantity, fixtureData.LoadType, fa.NumberOfFixtures);
            }
            if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                return CreateFixtureParameters(fixture.FixtureWattage, fixture.LoadType, fa.NumberOfFixtures);
            }
            return default(FixtureParameters);
        }

        private FixtureParameters CreateFixtureParameters(uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
        {
            // Shared builder for replacement entries. The boost comes from the load type through
            // GetLoadBoost, the same lookup used when a new fixture is added.
            return new FixtureParameters()
            {
                FixturePower = powerToSet,
                LoadBoostPercentage = GetLoadBoost(loadTypeToSet),
                NumberOfFixtures = numberOfFixToSet
            };
        }

        private ZoneParameters GetUpdateZoneParameter(CommandBase command, Fixture fixture, ZoneParameters zoneParameters)
        {
            // A direct or multi-zone fixture change reuses UpdateZoneParameters. A white-tuning change takes
            // load type and voltage from the group data for the fixture's white-tune type and
            // recomputes the load circuit rating with the same formula, but leaves ballast info
            // alone. Any other command gets default(ZoneParameters).
            if (command is UpdateAssignedFixtureCommand || command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                return UpdateZoneParameters(fixture, zoneParameters);
            }
            else if (command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                var updateCommand = (UpdateWhiteTuningFixtureGroupDataCommand)command;
                var fixtureData = updateCommand.WhiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                zoneParameters.LoadType = fixtureData.LoadType;
                zoneParameters.Voltage = fixtureData.VoltageType;
                var project = Project.Fetch();
                var countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
                zoneParameters.LoadCircuitRating = fixtureData.VoltageType.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
                return zoneParameters;
            }
            return default(ZoneParameters);
        }

        /// <summary>
        /// Business rule to ensure that the total power of the panel does not exceed the maximum limit - Abstract method implementation
        /// </summary>
        /// <returns>true, if the rule is satisfied; otherwise false</returns>
        /// <param name="target">Domain Object on which the property belongs to.</param>
        /// <param name="propertyValue">Value of the property value in question</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Property overload: dispatches on the target's type and, for groups and load types,
            // on PropertyName. A target that matches no branch passes.
            bool isValidCommand = true;
            Fixture fixture = null;
            FixtureAssignment fixtureAssignment = null;

            // A null proposed value is accepted without any check.
            if (propertyValue == null) return true;

            if (target is Fixture)
            {
                fixture = (Fixture)target;
                // A fixture property change is checked in every QS DinRail panel where the fixture
                // is assigned.
                isValidCommand = CheckIfWattageLimitExceeded(propertyValue, fixture);
            }
            else if (target is FixtureGroup && PropertyName == "LoadType")
            {
                var fixtureGroup = (FixtureGroup)target;
                // White-tunable groups are not checked here. For other groups, every fixture must
                // pass with the new load type, and All stops at the first failure.
                if (!fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    LoadType loadTypeToSet = (LoadType)propertyValue;
                    isValidCommand = fixtureGroup.ObservableAssignedFixtures.All(fix => CheckIfWattageLimitExceeded((object)loadTypeToSet, fix));
                }
            }
            else if (target is FixtureAssignment)
            {
                fixtureAssignment = (FixtureAssignment)target;
                // A fixture assignment property, such as its fixture count, affects only the panel
                // of its own load; a load on any other panel leaves the result true.
                var panel = GetPanelEnclosure((SwitchLeg)fixtureAssignment.BelridorParent);
                if (panel != null && panel.IsQSDinRailPanel)
                {
                    List<DeviceParameters> deviceParametersListForEnclosure = GetDeviceParametersListForEnclosure(panel, propertyValue, fixtureAssignment);
                    isValidCommand = VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
                }
            }
            else if (target is LoadTypeValues)
            {
                // A change to a load type's boost or power factor affects every fixture of that
                // load type in the project, so each of their panels is checked.
                DeviceParameters deviceParameters;
                var loadTypeValues = (LoadTypeValues)target;
                double loadBoost = 1;
                if (PropertyName == nameof(LoadTypeValues.BoostPercentage))
                {
                    // Boost percentage becomes a multiplier: 20 gives 1 + 20 / 100 = 1.2.
                    double boostPercentage = Convert.ToDouble(propertyValue);
                    loadBoost = 1 + boostPercentage / 100;
                }
                else if (PropertyName == nameof(LoadTypeValues.PowerFactor))
                {
                    // A power factor is first turned into a whole-number percentage and then into
                    // a multiplier. 0.8 gives (1 / 0.8 - 1) * 100 = 25, so the boost is 1.25. 0.9
                    // gives 11.1, which rounds to 11, so the boost is 1.11. Any other property
                    // name leaves the multiplier at 1.
                    double powerFactor = Math.Round(((1.0 / Convert.ToDouble(propertyValue)) - 1) * 100);
                    loadBoost = (1 + (powerFactor / 100));
                }
                // Invoked for fixture assignments ahead of the cache read below; its return value
                // is not used.
                GetAllObjectsOfType(ObjectType.FixtureAssignment);
                List<IDomainObject> fixtureAssignmentList = GetCache().GetAll(ObjectType.FixtureAssignment);
                List<FixtureAssignment> fixtureAssignmentsToUpdate = new List<FixtureAssignment>();
                foreach (var fa in fixtureAssignmentList)
                {
                    fixtureAssignment = (FixtureAssignment)fa;
                    // Deleted assignments are skipped. Only assignments whose fixture has the
                    // changed load type decide which panels are checked.
                    if (!fixtureAssignment.IsDeleted && fixtureAssignment.AssignedFixture.LoadType == loadTypeValues.LoadType)
                    {
                        fixtureAssignmentsToUpdate.Add(fixtureAssignment);
                    }
                }
                var qsdDinRailPanels = GetAllAffectedQSDinRailPanels(fixtureAssignmentsToUpdate);
                foreach (var panel in qsdDinRailPanels)
                {
                    List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
                    panel.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
                    {
                        if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                        {
                            deviceParameters = enclosureDevice.GetDeviceParameters();
                            enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                            {
                                SwitchLeg switchLeg = swlc.AssignedSwitchLeg;
                                if (switchLeg != null)
                                {
                                    // Within a panel, an output is rebuilt only if its load
                                    // carries the changed load type. The multiplier goes into
                                    // LoadBoostPercentage of just those fixture entries; entries
                                    // of other load types keep their current boost.
                                    if (switchLeg.ObservableFixtureAssignments.Any(fa => fa.AssignedFixture.LoadType == loadTypeValues.LoadType))
                                    {
                                        ZoneParameters tempZoneParameters = switchLeg.GetZoneParameters();
                                        List<FixtureParameters> tempFixtureParametersCollection = new List<FixtureParameters>();
                                        foreach (var fa in switchLeg.ObservableFixtureAssignments)
                                        {
                                            FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                                            if (fa.AssignedFixture.LoadType == loadTypeValues.LoadType)
                                                fixtureParameters.LoadBoostPercentage = loadBoost;
                                            tempFixtureParametersCollection.Add(fixtureParameters);
                                        }
                                        tempZoneParameters.FixtureParameters = tempFixtureParametersCollection;
                                        deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                                    }
                                }
                            });
                            deviceParametersListForEnclosure.Add(deviceParameters);
                        }
                    });
                    // Panels are checked one at a time, and the first one over the limit rejects
                    // the change.
                    isValidCommand = VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
                    if (!isValidCommand)
                    {
                        break;
                    }
                }
            }

            return isValidCommand;
        }

        private List<DeviceParameters> GetUpdatedDeviceParamatersListForNewFixtureAssignment(IEnumerable<FixtureParameters> fixtureParameters, SwitchLeg switchLeg)
        {
            // Adds the given entries to one load's zone and returns the list for that load's
            // panel. If the load is not on a QS DinRail panel, the returned list is empty, which
            // the final check treats as a pass.
            List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
            var panel = GetPanelEnclosure(switchLeg);
            if (panel != null && panel.IsQSDinRailPanel)
            {
                panel.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
                {
                    if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                    {
                        var deviceParameters = enclosureDevice.GetDeviceParameters();
                        enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                        {
                            SwitchLeg currentSwitchLeg = swlc.AssignedSwitchLeg;
                            // Equals is called on the given leg, so outputs with no assigned leg
                            // simply do not match.
                            if (switchLeg.Equals(currentSwitchLeg))
                            {
                                ZoneParameters tempZoneParameters = currentSwitchLeg.GetZoneParameters();
                                // The new entries are appended to the zone's existing ones rather
                                // than replacing them, so the zone keeps what it already carries
                                // and gains these.
                                tempZoneParameters.FixtureParameters.AddRange(fixtureParameters);
                                deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                            }
                        });
                        deviceParametersListForEnclosure.Add(deviceParameters);
                    }
                });
            }
            return deviceParametersListForEnclosure;
        }

        private List<DeviceParameters> GetUpdatedDeviceParametersListForNumberOfFixtures(FixtureAssignment existingfixtureAssignment, uint numberOfFixtures)
        {
            SwitchLeg switchLeg;
            // Raises one assignment's fixture count and returns the list for its panel. A null
            // assignment, or a load outside a QS DinRail panel, gives an empty list.
            List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
            if (existingfixtureAssignment != null)
            {
                switchLeg = (SwitchLeg)existingfixtureAssignment.BelridorParent;
                var panel = GetPanelEnclosure(switchLeg);
                if (panel != null && panel.IsQSDinRailPanel)
                {
                    panel.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
                    {
                        if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                        {
                            var deviceParameters = enclosureDevice.GetDeviceParameters();
                            enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                            {
                                SwitchLeg currentSwitchLeg = swlc.AssignedSwitchLeg;
                                if (switchLeg.Equals(currentSwitchLeg))
                                {
                                    var tempZoneParameters = currentSwitchLeg.GetZoneParameters();
                                    var tempFixtureParameters = new List<FixtureParameters>();
                                    foreach (var fa in currentSwitchLeg.ObservableFixtureAssignments)
                                    {
                                        var fixtureParameters = fa.GetFixtureParameters();
                                        // Only the given assignment changes; a count of 4 with
                                        // numberOfFixtures 1 becomes 5. The load's other
                                        // assignments go into the new list as they are.
                                        if (fa.Equals(existingfixtureAssignment))
                                        {
                                            fixtureParameters.NumberOfFixtures += numberOfFixtures;
                                        }
                                        tempFixtureParameters.Add(fixtureParameters);
                                    }
                                    tempZoneParameters.FixtureParameters = tempFixtureParameters;
                                    deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                                }
                            });
                            deviceParametersListForEnclosure.Add(deviceParameters);
                        }
                    });
                }
            }
            return deviceParametersListForEnclosure;
        }

        private bool CheckIfBelongsToSameDinRailPanel(ZonableControllerBase zncAssignedTo, SwitchLegController swlcOnWhichToAssign)
        {
            // True only when both controllers sit on DinRailQSDModule devices and those devices
            // share the same parent Enclosure. Both parents are cast to EnclosureDevice, so each
            // controller must belong to one.
            return (((EnclosureDevice)swlcOnWhichToAssign.BelridorParent).EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule &&
                    ((EnclosureDevice)zncAssignedTo.BelridorParent).EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule &&
                    ((Enclosure)swlcOnWhichToAssign.BelridorParent.BelridorParent).Equals((Enclosure)zncAssignedTo.BelridorParent.BelridorParent));
        }

        private bool CheckIfWattageLimitExceeded(object propertyValue, Fixture fixture)
        {
            // Returns true when every QS DinRail panel holding one of the fixture's assignments
            // stays within the limit with the new value applied, and also when the fixture has no
            // assignments. It stops at the first panel over the limit.
            bool isValidCommand = true;
            if (fixture.GetAllFixtureAssignments().Count() > 0)
            {
                var panels = GetAllAffectedQSDinRailPanels(fixture.GetAllFixtureAssignments());
                foreach (var panel in panels)
                {
                    List<DeviceParameters> deviceParametersListForEnclosure = GetDeviceParametersListForEnclosure(panel, propertyValue, null, fixture);
                    isValidCommand = VerifyMaximumPowerLimitForEnclosure(deviceParametersListForEnclosure);
                    if (!isValidCommand)
                    {
                        break;
                    }
                }
            }
            return isValidCommand;
        }

        private List<DeviceParameters> GetDeviceParametersListForEnclosure(Enclosure enclosure, object propertyValue, FixtureAssignment affectedFixtureAssignment, Fixture affectedFixture = null)
        {
            DeviceParameters deviceParameters;
            // Builds the list for one enclosure in one of two ways. With affectedFixture set,
            // every output whose load holds an assignment of that fixture gets those entries
            // updated. Otherwise only the output whose load owns affectedFixtureAssignment is
            // touched, and only that assignment's entry changes. Callers in this class always
            // supply one of the two.
            List<DeviceParameters> deviceParametersListForEnclosure = new List<DeviceParameters>();
            enclosure.ObservableEnclosureDevices.ToList().ForEach(enclosureDevice =>
            {
                if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                {
                    // deviceParameters is declared outside the lambdas, and each module reassigns
                    // it before it is added to the list.
                    deviceParameters = enclosureDevice.GetDeviceParameters();
                    enclosureDevice.ObservableSwitchLegControllers.ToList().ForEach(swlc =>
                    {
                        SwitchLeg switchLeg = swlc.AssignedSwitchLeg;
                        if (switchLeg != null)
                        {
                            if (affectedFixture != null)
                            {
                                if (switchLeg.ObservableFixtureAssignments.Any(fxtrAssignment => fxtrAssignment.AssignedFixture.Equals(affectedFixture)))
                                {
                                    ZoneParameters tempZoneParameters = switchLeg.GetZoneParameters();
                                    List<FixtureParameters> tempFixtureParametersCollection = new List<FixtureParameters>();
                                    foreach (var fa in switchLeg.ObservableFixtureAssignments)
                                    {
                                        FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                                        if (fa.AssignedFixture.Equals(affectedFixture))
                                            fixtureParameters = UpdateFixtureParameters(fixtureParameters, fa.AssignedFixture, propertyValue);
                                        tempFixtureParametersCollection.Add(fixtureParameters);
                                    }
                                    tempZoneParameters.FixtureParameters = tempFixtureParametersCollection;
                                    // A load type change also sets the zone's load type and its
                                    // default ballast; a null from GetDefaultBallastForLoadType
                                    // leaves BallastInfo null.
                                    if (PropertyName.Equals(nameof(Fixture.LoadType)))
                                    {
                                        var newLoadType = (LoadType)propertyValue;
                                        tempZoneParameters.LoadType = newLoadType;
                                        tempZoneParameters.BallastInfo = GetDefaultBallastForLoadType(newLoadType)?.ModelInfo;
                                    }
                                    deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                                }
                            }
                            else if (switchLeg.Equals(affectedFixtureAssignment.BelridorParent))
                            {
                                ZoneParameters tempZoneParameters = switchLeg.GetZoneParameters();
                                List<FixtureParameters> tempFixtureParametersCollection = new List<FixtureParameters>();
                                foreach (var fixtureAssignment in switchLeg.ObservableFixtureAssignments)
                                {
                                    FixtureParameters fixtureParameters = fixtureAssignment.GetFixtureParameters();
                                    if (fixtureAssignment.Equals(affectedFixtureAssignment))
                                        fixtureParameters = UpdateFixtureParameters(fixtureParameters, fixtureAssignment.AssignedFixture, propertyValue);
                                    tempFixtureParametersCollection.Add(fixtureParameters);
                                }
                                tempZoneParameters.FixtureParameters = tempFixtureParametersCollection;
                                // When a whole Fixture is the value, as when assigning a fixture
                                // to an assignment, the zone's load type, ballast, voltage and
                                // load circuit rating follow it as well.
                                if (propertyValue is Fixture)
                                {
                                    tempZoneParameters = UpdateZoneParameters((Fixture)propertyValue, tempZoneParameters);
                                }
                                deviceParameters.DeviceProperties[swlc.OutputNumber] = tempZoneParameters;
                            }
                        }
                    });
                    deviceParametersListForEnclosure.Add(deviceParameters);
                }
            });
            return deviceParametersListForEnclosure;
        }

        private ZoneParameters UpdateZoneParameters(Fixture fixture, ZoneParameters zoneParameters)
        {
            // Copies the fixture's load type and voltage onto the zone and replaces ballast info
            // only for ballast-type fixtures. It recomputes the load circuit rating as the voltage
            // value times the breaker size value times the country rating over 100.
            zoneParameters.LoadType = fixture.LoadType;
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Ballast)
            {
                zoneParameters.BallastInfo = fixture.BallastInfo;
            }
            zoneParameters.Voltage = fixture.Voltage;
            Project project = Project.Fetch();
            var countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            zoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
            return zoneParameters;
        }

        private List<Enclosure> GetAllAffectedQSDinRailPanels(List<FixtureAssignment> associatedFixtureAssignments)
        {
            // Collects the distinct QS DinRail panels of the given assignments in first-seen
            // order. Assignments whose parent is not a SwitchLeg, and loads not on a
            // DinRailQSDModule of such a panel, add nothing. An empty input gives an empty list,
            // so callers that loop over it accept the change.
            List<Enclosure> enclosures = new List<Enclosure>();
            foreach (var switchLeg in associatedFixtureAssignments.Select(fa => fa.BelridorParent).OfType<SwitchLeg>())
            {
                var enclosure = GetEnclosure(switchLeg);
                if (enclosure != null && !enclosures.Contains(enclosure))
                {
                    enclosures.Add(enclosure);
                }
            }
            return enclosures;
        }

        private static Enclosure GetEnclosure(SwitchLeg switchLeg)
        {
            // Stricter than GetPanelEnclosure: a panel is returned only when the load's controller
            // sits on a DinRailQSDModule and the enclosure is a QS DinRail panel. Otherwise,
            // including for unassigned loads, the result is null.
            if (switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice)
            {
                var enclosureDevice = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinRailQSDModule)
                {
                    var panel = (Enclosure)enclosureDevice.BelridorParent;
                    if (panel.IsQSDinRailPanel)
                    {
                        return panel;
                    }
                }
            }
            return null;
        }

        private Enclosure GetPanelEnclosure(SwitchLeg switchLeg)
        {
            // Returns the enclosure above the load's controller whenever that controller sits on
            // any EnclosureDevice, without checking the device or panel type, so callers test
            // IsQSDinRailPanel themselves. A grandparent that is not an Enclosure gives null.
            Enclosure panel = null;
            if (switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice)
            {
                panel = switchLeg.ZonableControllerAssignedTo.BelridorParent.BelridorParent as Enclosure;
            }
            return panel;
        }

        private FixtureParameters UpdateFixtureParameters(FixtureParameters fixtureParameters, Fixture assignedFixture, object propertyValue)
        {
            // Applies one proposed value to one fixture entry. A Fixture value sets power and
            // boost from that fixture. Any other value is converted to uint, which throws for a
            // value that cannot be converted. PropertyName then picks the field to change; a name
            // matching none of the cases leaves the entry as it stands after the Fixture branch.
            uint intValue = 0;
            if (propertyValue is Fixture)
            {
                var fix = propertyValue as Fixture;
                fixtureParameters.FixturePower = fix.LampWattage * fix.LampQuantity;
                fixtureParameters.LoadBoostPercentage = GetLoadBoost(fix.LoadType);
            }
            else
            {
                intValue = Convert.ToUInt32(propertyValue);
            }

            switch (PropertyName)
            {
                case nameof(FixtureAssignment.NumberOfFixtures):
                    fixtureParameters.NumberOfFixtures = intValue;
                    break;
                case nameof(Fixture.LampWattage):
                    // New lamp wattage times the fixture's existing lamp quantity: 30 W with 2
                    // lamps gives 60.
                    fixtureParameters.FixturePower = Convert.ToUInt32(propertyValue) * assignedFixture.LampQuantity;
                    break;
                case nameof(Fixture.LampQuantity):
                    // New lamp quantity times the fixture's existing lamp wattage: 3 lamps at 25 W
                    // gives 75.
                    fixtureParameters.FixturePower = Convert.ToUInt32(propertyValue) * assignedFixture.LampWattage;
                    break;
                case nameof(Fixture.FixtureWattage):
                    // FixtureWattage is taken as the whole fixture's power, with no lamp
                    // multiplication.
                    fixtureParameters.FixturePower = Convert.ToUInt32(propertyValue);
                    break;
                case nameof(Fixture.LoadType):
                    fixtureParameters.LoadBoostPercentage = GetLoadBoost((LoadType)propertyValue);
                    break;
            }
            return fixtureParameters;
        }

        /// <summary>
        /// Verifies if maximum power limit for panel is exceeded
        /// </summary>
        /// <param name="deviceParametersListForEnclosure">DeviceParameters for all DinRailQSD device in panel</param>
        /// <returns>True, if the maximum power limit is not exceeded</returns>
        private bool VerifyMaximumPowerLimitForEnclosure(List<DeviceParameters> deviceParametersListForEnclosure)
        {
            // An empty list passes. Otherwise the list goes through MultiDeviceGroupCalculator and
            // GetDeviceGroupTotalPower, and the total is compared with the first module's voltage
            // value times 80. Only a strictly greater total fails: with a voltage value of 120, a
            // total of exactly 9600 passes and 9601 fails.
            bool isValidCommand = true;
            if (deviceParametersListForEnclosure.Count > 0)
            {
                var groupTotalPower = GetDeviceGroupTotalPower(MultiDeviceGroupCalculator(deviceParametersListForEnclosure));
                if (groupTotalPower > (deviceParametersListForEnclosure.First().DeviceVoltage.GetValue() * EIGHTYAMPERAGE))
                {
                    isValidCommand = false;
                }
            }
            return isValidCommand;
        }
    }
}
