/*
 * Blocks changes to fixtures, fixture groups, zones and load-type values that would leave a
 * fixture controller incompatible with its load, or in conflict with connections or controller
 * assignments already made. The command overload of ValidateRule handles fixture reassignment,
 * zone type changes, fixture group assignment and zone assignment commands. The property overload
 * recomputes zone parameters through FixtureControllerCalculator with the proposed value
 * substituted in. It then checks that the fixture's current controller model is still among the
 * compatible ones. Both overloads reset the error code on entry, because the lamp wattage and lamp
 * quantity cases clear it. A fixture group load type change validates each member by calling the
 * property overload again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate the Fixture Controller when changed on the fixtureGroup
    /// </summary>
    class CannotUpdateFixtureControllerForLoadAlreadyConnected : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Property-bound form, used when the rule checks a single property change named by
        /// propertyName.
        /// </summary>
        private CannotUpdateFixtureControllerForLoadAlreadyConnected(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotUpdateFixtureControllerForLoadAlreadyConnected;
        }

        /// <summary>
        /// Command-bound form, used when the rule checks the commands handled by the command
        /// overload of ValidateRule.
        /// </summary>
        private CannotUpdateFixtureControllerForLoadAlreadyConnected(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotUpdateFixtureControllerForLoadAlreadyConnected;
        }

        public static CannotUpdateFixtureControllerForLoadAlreadyConnected Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotUpdateFixtureControllerForLoadAlreadyConnected(domainObjectType, commandType, errorMessageStringKey);
        }

        public static CannotUpdateFixtureControllerForLoadAlreadyConnected Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotUpdateFixtureControllerForLoadAlreadyConnected(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ruleConditionResult = true;

            // Reset on every call, because the property overload can set the code to None; without
            // this a later failure could be reported with no code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotUpdateFixtureControllerForLoadAlreadyConnected;

            DomainObjectBase destinationObject = null;
            IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate = null;

            // UpdateAssignedFixtureCommand and UpdateMultiZoneFixtureAssignmentCommand take the
            // same path: the new fixture object is checked against every assignment being moved
            // onto it.
            if (command is UpdateAssignedFixtureCommand updateAssignedFixtureCommand)
            {
                destinationObject = updateAssignedFixtureCommand.NewFixtureObject;
                fixtureAssignmentsToUpdate = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate;
                ruleConditionResult = CanUpdateFixtureAssignement(destinationObject, fixtureAssignmentsToUpdate);
            }
            else if (command is ChangeZoneTypeCommand changeZoneType)
            {
                // Only a change to a fixture or fixture group with an integrated controller is
                // checked; any other zone type change passes.
                if (changeZoneType.FixtureToSet?.HasIntegratedController == true ||
                    changeZoneType.FixtureGroupToSet?.HasIntegratedController == true)
                {
                    // The first command parameter decides the scope: a whole zone checks every
                    // fixture assignment of every zonable in it, while a single fixture assignment
                    // checks only that one. A zone with no assignments passes, because All over an
                    // empty sequence is true.
                    if (changeZoneType.CommandParameters[0] is Zone zone)
                    {
                        ruleConditionResult = zone.ObservableAssignedZonables.SelectMany(zonable => zonable.GetFixtureAssignments())
                            .All(fa => CanUpdateFixtureAssignment(fa));
                    }
                    else if (changeZoneType.CommandParameters[0] is FixtureAssignment fixtureAssignmentToUpdate)
                    {
                        ruleConditionResult = CanUpdateFixtureAssignment(fixtureAssignmentToUpdate);
                    }
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand updateMultiAssignedFixtureCommand)
            {
                destinationObject = updateMultiAssignedFixtureCommand.NewFixtureObject;
                fixtureAssignmentsToUpdate = updateMultiAssignedFixtureCommand.FixtureAssignmentsToUpdate;
                ruleConditionResult = CanUpdateFixtureAssignement(destinationObject, fixtureAssignmentsToUpdate);
            }
            else if (command is AssignFixtureGroupCommand assignFixtureGroupCommand)
            {
                // AssignFixtureGroupCommand is read by position: parameter 1 is the fixture group
                // and parameter 2 is the fixture assignment receiving it.
                FixtureAssignment groupToFixtureAssignment = (FixtureAssignment)command.CommandParameters[2];
                // When the group has integrated control and the assignment has no auto-associated
                // controller yet, the assignment's switch leg must not already be assigned to a
                // switch leg controller.
                if (((FixtureGroup)command.CommandParameters[1]).HasIntegratedControl && groupToFixtureAssignment.AutoAssociatedController == null)
                {
                    ruleConditionResult = !groupToFixtureAssignment.BelridorParent.As<SwitchLeg>().IsAssignedToSwitchLegController;
                }
            }
            else if (command is AssignItemCommand assignItemCommand)
            {
                // Adding a zone control UI to a zone fails if any zonable already in that zone has
                // an auto-associated controller. A target that is not a Zone passes.
                Zone destinationZone = target as Zone;
                if (destinationZone is not null && assignItemCommand.Child is ZoneControlUI)
                {
                    ruleConditionResult = !destinationZone.GetAssignedZonables().Any(zn => zn.GetAutoAssociatedController() != null);
                }
            }

            return ruleConditionResult;
        }

        /// <summary>
        /// Checks a single proposed property value. For fixtures it builds zone parameters
        /// reflecting the new value, then verifies the fixture's current controller model against
        /// them after the switch. Cases that set ruleConditionResult directly can still be turned
        /// false by that final check, never back to true.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool ruleConditionResult = true;
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotUpdateFixtureControllerForLoadAlreadyConnected;
            Project project = Project.Fetch();

            // Stays the starting value when a case leaves it alone, and
            // VerifyCompatibleFixtureController only compares controllers when the LoadType is not
            // None.
            if (target is Fixture updatedFixture)
            {
                var calculatedZoneParameters = new ZoneParameters();
                switch (PropertyName)
                {
                    case "LoadType":
                        calculatedZoneParameters = GetUpdatedZoneParameters(updatedFixture, (LoadType)propertyValue);
                        break;
                    // propertyValue is a FixtureDimension here. When it maps to LoadType.None, the
                    // parameters are left as built and only the final compatibility check runs on
                    // them.
                    case "FixtureLoadType":
                    case "Options":
                        LoadType updatedLoadType = updatedFixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                        if (updatedLoadType == LoadType.None)
                        {
                            break;
                        }
                       calculatedZoneParameters = GetUpdatedZoneParameters(updatedFixture, updatedLoadType);
                        break;
                    case "FixtureControllerModelInfo":
                    {
                        // Applies only when a controller model is being set on a fixture that had
                        // none.
                        if (updatedFixture.FixtureControllerModelInfo == null && propertyValue is ModelInfo)
                        {
                            if (updatedFixture.AssociatedFixtureGroup is not null)
                            {
                                // If any group member already has a controller model, the group
                                // was validated when that controller was set, so the connection
                                // check is skipped.
                                if (!updatedFixture.AssociatedFixtureGroup.ObservableAssignedFixtures.All(f => f.FixtureControllerModelInfo == null))
                                {
                                    break;
                                }
                            }

                            // Selecting a Fixture Controller, ensure that the fixture assignments have no output connections
                            Func<Fixture, bool> validateFixture = (fixture) =>
                            {
                                return !fixture.GetAllFixtureAssignments()
                                    .Any(fa => fa.ConnectedTo(ConnectionType.Output).Any());
                            };

                            // If the fixture is in a group then connections have to be validated against all the members of the group
                            ruleConditionResult = updatedFixture.AssociatedFixtureGroup == null
                                ? validateFixture(updatedFixture)
                                : updatedFixture.AssociatedFixtureGroup.ObservableAssignedFixtures.All(fixture => validateFixture(fixture));
                        }
                        break;
                    }
                    case "FixtureController":
                        // propertyValue is a FixtureDefaultControls value. Choosing any default
                        // control other than None on a fixture without a controller model fails if
                        // any of its assignments' switch legs is already assigned to a switch leg
                        // controller.
                        if (updatedFixture.FixtureControllerModelInfo == null
                            && (FixtureDefaultControls)propertyValue != FixtureDefaultControls.None)
                        {
                            ruleConditionResult = !updatedFixture.GetAllFixtureAssignments()
                                .Any(fa => (fa.BelridorParent as SwitchLeg).IsAssignedToSwitchLegController);
                        }
                        break;
                    case "Voltage":
                    {
                        // Fixtures without a controller model have nothing to verify, so voltage,
                        // ballast interface, lamp wattage and lamp quantity changes all pass for
                        // them.
                        if (updatedFixture.FixtureControllerModelInfo == null)
                        {
                            break;
                        }

                        // Starts from the fixture's current parameters and overwrites only the
                        // voltage and load circuit rating.
                        calculatedZoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(updatedFixture);
                        VoltageTypes updatedVoltage = (VoltageTypes)propertyValue;
                        calculatedZoneParameters.Voltage = updatedVoltage;

                        LocationCountryInfo countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
                        // Rating = voltage value × breaker value × country percentage / 100. The
                        // alternate amperage is used only when the new voltage equals the
                        // project's alternate voltage and an alternate amperage is defined.
                        // Otherwise the location's most common breaker size is used. For example,
                        // with values 120, 20 and 80 the result is 120 × 20 × 0.8 = 1920.
                        calculatedZoneParameters.LoadCircuitRating = (updatedVoltage == project.AlternateVoltage
                            && project.AlternateAmperage != BreakerSizeTypes.None)
                            ? updatedVoltage.GetValue() * project.AlternateAmperage.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100)
                            : updatedVoltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
                        break;
                    }
                    case "BallastInterface":
                    {
                        if (updatedFixture.FixtureControllerModelInfo == null)
                        {
                            break;
                        }

                        calculatedZoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(updatedFixture);
                        ModelInfo updatedBallastInterface = propertyValue as ModelInfo;
                        // && binds tighter than ||, so a lighting fixture counts as a smart load
                        // if either the new ballast interface has enclosure info, or its load type
                        // is a smart load type and its current ballast info has enclosure info.
                        bool isSmartLoadFixture = updatedFixture.CurrentLoadTypePropertiesType.IsLighting()
                            && ((updatedBallastInterface is not null
                            && updatedBallastInterface.EnclosureDeviceInfo is not null)
                            || updatedFixture.LoadType.IsSmartLoadType()
                            && updatedFixture.BallastInfo is not null
                            && updatedFixture.BallastInfo.EnclosureDeviceInfo is not null);

                        // Only the first fixture parameter entry is updated. The modified entry is
                        // read, changed and written back to index 0.
                        FixtureParameters currentFixtureParameter = calculatedZoneParameters.FixtureParameters[0];
                        currentFixtureParameter.IsSmartLoadFixture = isSmartLoadFixture;
                        currentFixtureParameter.BallastInterface = updatedBallastInterface;
                        calculatedZoneParameters.FixtureParameters[0] = currentFixtureParameter;
                    }
                    break;
                    case "LampWattage":
                    {
                        if (updatedFixture.FixtureControllerModelInfo == null)
                        {
                            break;
                        }

                        calculatedZoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(updatedFixture);
                        uint updatedLampWattage = (uint)propertyValue;

                        FixtureParameters currentFixtureParameter = calculatedZoneParameters.FixtureParameters[0];
                        // Power is the new wattage times the current lamp quantity; for example 32
                        // W with 4 lamps gives 128.
                        currentFixtureParameter.FixturePower = updatedLampWattage * updatedFixture.LampQuantity;

                        calculatedZoneParameters.FixtureParameters[0] = currentFixtureParameter;
                        // A failure on this path is reported with error code None rather than the
                        // rule's specific code.
                        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.None;

                        break;
                    }
                    case "LampQuantity":
                    {
                        if (updatedFixture.FixtureControllerModelInfo == null)
                        {
                            break;
                        }

                        calculatedZoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(updatedFixture);
                        uint updatedLampQuantity = (uint)propertyValue;

                        FixtureParameters currentFixtureParameter = calculatedZoneParameters.FixtureParameters[0];
                        // Mirror of the lamp wattage case: the new quantity times the current lamp
                        // wattage, for example 3 lamps at 28 W gives 84.
                        currentFixtureParameter.FixturePower = updatedLampQuantity * updatedFixture.LampWattage;

                        calculatedZoneParameters.FixtureParameters[0] = currentFixtureParameter;
                        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.None;

                        break;
                    }
                }
                // Runs after every fixture case. A case that broke early without changing the
                // parameters only gets the controller check when those parameters carry a load
                // type other than None.
                if (!VerifyCompatibleFixtureController(updatedFixture, calculatedZoneParameters))
                {
                    ruleConditionResult = false;
                }
            }
            else if (target is FixtureGroup fixtureGroup)
            {
                // Only load type changes on a group are checked; other group properties pass.
                if (PropertyName == "LoadType")
                {
                    if (fixtureGroup.IsWhiteTunableFixtureGroup)
                    {
                        if (!ValidateWhiteTuningFixtureGroup(fixtureGroup, (LoadType) propertyValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        foreach (Fixture fixtureInGroup in fixtureGroup.ObservableAssignedFixtures)
                        {
                            // Recursion with the same PropertyName, so each member goes through
                            // the fixture "LoadType" case. The first failing member ends the
                            // check.
                            if (!ValidateRule(fixtureInGroup, propertyValue))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (target is LoadTypeValues loadTypeValues)
            {
                if (PropertyName == "BoostPercentage")
                {
                    double updatedValue = (double)propertyValue;
                    // Turns a percentage into a multiplier, for example 25 becomes 1.25.
                    double boostAmount = (1 + updatedValue/100);

                    // Every project fixture of that load type that has a controller model must
                    // remain compatible with the boosted load. The loop stops at the first
                    // incompatible one.
                    foreach (var fixture in project.GetFixtures())
                    {
                        if (fixture.LoadType == loadTypeValues.LoadType && fixture.FixtureControllerModelInfo is not null)
                        {
                            var zoneParam = FixtureControllerCalculator.GetCalculator().GetZoneParameters(fixture);
                            FixtureParameters currentFixtureParameter = zoneParam.FixtureParameters[0];
                            currentFixtureParameter.LoadBoostPercentage = boostAmount;
                            zoneParam.FixtureParameters[0] = currentFixtureParameter;
                            if (!VerifyCompatibleFixtureController(fixture, zoneParam))
                            {
                                ruleConditionResult = false;
                                break;
                            }
                        }
                    }
                }
            }
            else if (target is FixtureAssignment fixtureAssignment)
            {
                if (PropertyName == "AssignedFixture" && propertyValue != null)
                {
                    Fixture newFixture = (Fixture)propertyValue;
                    // Only assigning a fixture that has a controller model is checked, and then
                    // against the assignment's existing output connections.
                    if (newFixture.FixtureControllerModelInfo != null)
                    {
                        ruleConditionResult = CanUpdateFixtureAssignment(fixtureAssignment);
                    }
                }
            }
            else if (target is Zone zone)
            {
                if (PropertyName == "AssignedFixture" && propertyValue != null)
                {
                    Zone destinationZone = (Zone)target;
                    Fixture newFixture = (Fixture)propertyValue;
                    if (newFixture.FixtureControllerModelInfo != null)
                    {
                        // Switch legs belonging to integrated control do not block the assignment;
                        // any other switch leg already on a switch leg controller does.
                        if (destinationZone.GetAssignedSwitchLegs().Any(swl => swl.IsAssignedToSwitchLegController && !swl.IsIntegratedControlSwitchleg))
                        {
                            ruleConditionResult = false;
                        }
                    }
                }
            }

            return ruleConditionResult;
        }

        /// <summary>
        /// Splits a white tune group by role: color temperature fixtures are validated against the
        /// color tuning load type derived from loadTypeToSet, and intensity fixtures against the
        /// intensity load type. Each fixture goes back through the property overload, which reaches
        /// the fixture "LoadType" case only because PropertyName is "LoadType" when this is called.
        /// The intensity pass is skipped once the color pass fails.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet,
                out LoadType colorTuningLoadType, out LoadType intensityLoadType);
            bool isValid = true;
            isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad())
                .All(fixture => ValidateRule(fixture, colorTuningLoadType));
            if (isValid)
            {
                isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune())
                    .All(fixture => ValidateRule(fixture, intensityLoadType));
            }

            return isValid;
        }

        /// <summary>
        /// Returns fresh, unfilled parameters unless the fixture has a controller model and at
        /// least one fixture assignment. Otherwise it returns the fixture's current parameters with
        /// only the load type replaced.
        /// </summary>
        private ZoneParameters GetUpdatedZoneParameters(Fixture updatedFixture, LoadType loadType)
        {
            var calculatedZoneParameters = new ZoneParameters();
            if (updatedFixture.FixtureControllerModelInfo != null && updatedFixture.GetAllFixtureAssignments().Any())
            {
                calculatedZoneParameters = FixtureControllerCalculator.GetCalculator()
                    .GetZoneParameters(updatedFixture);
                calculatedZoneParameters.LoadType = loadType;
            }

            return calculatedZoneParameters;
        }

        /// <summary>
        /// verify that Fixture Controller is compatible with FixtureDimensions and Load Details
        /// </summary>
        private static bool VerifyCompatibleFixtureController(Fixture updatedFixture, ZoneParameters zoneParameters)
        {
            bool isMatched = true;

            if (zoneParameters.LoadType != LoadType.None)
            {
                isMatched = FixtureControllerCalculator.GetCalculator()
                    .GetCompatibleFixtureControllers(zoneParameters, updatedFixture.GetFixtureControllerType(zoneParameters.LoadType)).Keys
                    .Contains(updatedFixture.FixtureControllerModelInfo);
            }

            return isMatched;
        }

        #region Private Method

        /// <summary>
        /// Method to check that a fixture assignment without an auto associated controller has no output connections
        /// </summary>
        private static bool CanUpdateFixtureAssignment(FixtureAssignment fixtureAssignmentToUpdate)
        {
            bool result = true;
            if (fixtureAssignmentToUpdate.AutoAssociatedControllerDevice == null)
            {
                if (fixtureAssignmentToUpdate.ConnectedTo(ConnectionType.Output).Any())
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Method to check destination object having integrated Control
        /// </summary>
        private static bool CanUpdateFixtureAssignement(DomainObjectBase newFixtureObject, IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate)
        {
            bool ruleConditionResult = true;
            if ((newFixtureObject is Fixture && ((Fixture)newFixtureObject).FixtureControllerModelInfo != null)
                || (newFixtureObject is FixtureGroup && ((FixtureGroup)newFixtureObject).HasIntegratedControl))
            {
                ruleConditionResult = !fixtureAssignmentsToUpdate.Any(fa => fa.AutoAssociatedController == null &&
                    ((SwitchLeg)fa.BelridorParent).IsAssignedToSwitchLegController);
            }

            return ruleConditionResult;
        }

        #endregion
    }
}
