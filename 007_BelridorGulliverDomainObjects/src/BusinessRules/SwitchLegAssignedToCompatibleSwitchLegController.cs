/*
 * Decides whether a switch leg, fixture, fixture group, zone control or device model change leaves
 * every affected output on a controller that can drive its load. The command-level ValidateRule
 * dispatches on command and target type, and the property-level ValidateRule handles single
 * property edits. Both build ZoneParameters describing the proposed load and pass them, often
 * through CheckSwitchLegController or ValidateFixture, into CheckCompatibility. CheckCompatibility
 * tries controller-info ranges, load interface calculators, ballast interface results, obsolete
 * interfaces and link nodes in that order, returning at the first one that accepts. It can
 * overwrite the instance's errorMessageStringKey through its ref parameter, and some failures
 * throw PreValidationException instead of returning false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule for Attaching Switchlegs/Fixtures to Compatible SwitchlegController
    /// </summary>
    internal class SwitchLegAssignedToCompatibleSwitchLegController : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegAssignedToCompatibleSwitchLegController"/> class.
        /// Domain object level rule, invoked when command is executed.
        /// </summary>
        /// <param name="domainObjectType">The domain object that contain property validated by this rule.</param>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private SwitchLegAssignedToCompatibleSwitchLegController(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors tag failures with the same load-type compatibility error code, so
            // callers see one code whichever way the rule was built.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SwitchLegControllerLoadTypeMustBeCompatible;
        }

        /// <summary>
        /// Creates an instance of the rule.
        /// </summary>
        /// <param name="domainObjectType">The domain object type.</param>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>Instance of <see cref="SwitchLegAssignedToCompatibleSwitchLegController"/>.</returns>
        public static SwitchLegAssignedToCompatibleSwitchLegController Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // The constructors are private, so instances come only from the two Create overloads;
            // this one builds the command-level variant.
            return new SwitchLegAssignedToCompatibleSwitchLegController(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegAssignedToCompatibleSwitchLegController"/> class.
        /// Property level rule. This most often applies to properties of object that has association to parent instance, and can not be evaluated at command execution level.
        /// Not only it depends on child (this) object, or parent but also depends on other conditions.
        /// </summary>
        /// <param name="domainObjectType">The domain object that contains this rule as a business rule.</param>
        /// <param name="propertyName">The property to be checked.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private SwitchLegAssignedToCompatibleSwitchLegController(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The PropertyName given to the base here is what the property-level ValidateRule
            // switches on.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SwitchLegControllerLoadTypeMustBeCompatible;
        }

        /// <summary>
        /// Create an instance of rule
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static SwitchLegAssignedToCompatibleSwitchLegController Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // For a Fixture target, a property name other than LoadType, FixtureLoadType, Options,
            // BallastInfo or FixtureProductType leaves the load type at None, and the rule then
            // passes without checking.
            return new SwitchLegAssignedToCompatibleSwitchLegController(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region Overrides of DomainObjectBusinessRuleBase

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="command">The command being evaluated.</param>
        /// <param name="target">The target object being operated upon.</param>
        /// <returns>The return value of the rule. True indicates validation success. False indicates failure.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Set per branch from the controller's parent, the zone control's parent or the
            // enclosure being changed.
            DomainDeviceBase device;
            // Replaced by a switch leg's parameters in the branches that have one.
            ZoneParameters zoneParameters = default;

            // Each command type gets its own check; a command type not listed below throws rather
            // than passing.
            switch (command)
            {
                case AssignItemCommand assignItemCommand:
                {
                    // A missing child counts as a failed validation, not as nothing to check.
                    if (assignItemCommand.Child == null)
                    {
                        return false;
                    }

                    // Cases are tried in order, so the SwitchLeg and Emitter guards must stay
                    // ahead of the bare SwitchLegController case that accepts everything else.
                    switch (target)
                    {
                        case SwitchLegController targetSwitchLegController when assignItemCommand.Child is SwitchLeg:
                        {
                            // SwitchLeg rule
                            SwitchLeg child = (SwitchLeg)assignItemCommand.Child;
                            // The controller's parent is the device whose model info supplies the
                            // output ranges and load types checked later; with no parent there is
                            // nothing to compare against.
                            device = (DomainDeviceBase)targetSwitchLegController.BelridorParent;
                            if (device == null)
                            {
                                return false;
                            }

                            // The zone of the leg already on this output, if any, is passed so
                            // ballast interface results can take the load being replaced into
                            // account.
                            Zone existingZone = null;
                            if (targetSwitchLegController.AssignedSwitchLeg != null)
                            {
                                existingZone = targetSwitchLegController.AssignedSwitchLeg.AssociatedZone;
                            }

                            zoneParameters = child.GetZoneParameters();
                            // Only a user-defined fixture on the first assignment counts as
                            // changed, which exposes it to the stairwell and ballast-interface
                            // tests in CheckCompatibility; the leg must have at least one
                            // assignment for the indexer to succeed.
                            Fixture changedFixture = child.ObservableFixtureAssignments[0].AssignedFixture.IsUserDefined ? child.ObservableFixtureAssignments[0].AssignedFixture : null;
                            // errorMessageStringKey goes by ref, so CheckCompatibility can swap in
                            // a more specific message, such as the ballast interface key, before
                            // returning false.
                            bool result = CheckCompatibility(device, child, existingZone, targetSwitchLegController, zoneParameters, assignItemCommand, changedFixture, ref errorMessageStringKey);
                            // A switched load refused by a zero-to-ten panel model is reported
                            // through an exception with a dedicated message instead of the generic
                            // key.
                            if (!result && child.LoadType.IsLoadTypeSwitched() && device.ModelInfo.IsPowPakZeroToTen())
                            {
                                throw new PreValidationException(I18NStringKey.HVAC_Panel_Switched_Load_Not_Allowed_Error, BusinessRulesErrorCodeEnum.SwitchLegControllerLoadTypeMustBeCompatible);
                            }

                            return result;
                        }

                        // Emitters are never accepted onto a switch leg controller by this rule.
                        case SwitchLegController _ when assignItemCommand.Child is Emitter:
                            return false;

                        // Any other child on a controller is outside this rule's concern.
                        case SwitchLegController _:
                            return true;

                        // The child is the fixture's switch-leg assignment and is handled through
                        // the base FixtureAssignment type.
                        case Fixture targetFixture when assignItemCommand.Child is SwitchLegFixtureAssignment:
                        {
                            // Fixture rule
                            FixtureAssignment parent = (FixtureAssignment)assignItemCommand.Child;
                            // Stairwell fixtures skip the controller check here.
                            if (parent.AssignedFixture.IsStairwellFixture)
                            {
                                return true;
                            }

                            // The parent switch leg supplies the base parameters, which
                            // CheckSwitchLegController then overwrites with the fixture's load
                            // type, wattage, voltage and circuit rating.
                            SwitchLeg switchLeg = (SwitchLeg)parent.BelridorParent;
                            zoneParameters = switchLeg.GetZoneParameters();
                            if (!CheckSwitchLegController(switchLeg, parent, targetFixture, zoneParameters))
                            {
                                return false;
                            }

                            // Success falls through to the method's final return true.
                            break;
                        }

                        case Zone targetZone when assignItemCommand.Child is ZoneControlUI:
                        {
                            // ZoneControlUI rule
                            ZoneControlUI child = (ZoneControlUI)assignItemCommand.Child;
                            device = (DomainDeviceBase)child.BelridorParent;
                            // newZone starts as the zone the control already has and is replaced
                            // by the target only when the device already lists the target among
                            // its zones.
                            Zone newZone = child.AssignedZone; // by this time, zone is not assigned, but it is different if already assigned. So need to check and verify for this case as well.
                            // Remote zone controls, and zones with no assigned switch legs, are
                            // not checked against a controller.
                            if (!child.IsRemoteZone && targetZone.GetAssignedSwitchLegs().Any())
                            {
                                // Only controls tied to a controller output are compared, and
                                // models that pass the thermostat check on ModelInfo skip this
                                // comparison.
                                if (child.AssociatedSwitchLegController != null && !device.ModelInfo.IsPalladiomThermostat())
                                {
                                    // A null first entry fails validation rather than throwing
                                    // further down.
                                    if (targetZone.GetAssignedSwitchLegs().First() == null)
                                    {
                                        return false;
                                    }

                                    // The zone's first switch leg stands in for the whole zone's
                                    // load; the other legs are not inspected here.
                                    zoneParameters = targetZone.GetAssignedSwitchLegs().First().GetZoneParameters();
                                    Fixture changedFixture = targetZone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture.IsUserDefined ? targetZone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture : null;

                                    if (device.GetAssignedZones().Contains(targetZone))
                                    {
                                        // When the device already has the target zone, that zone
                                        // is passed as the existing zone for the ballast interface
                                        // lookup.
                                        newZone = targetZone;
                                    }

                                    // The device of the control being assigned is checked against
                                    // the zone's first switch leg on the control's own associated
                                    // output.
                                    return CheckCompatibility(
                                        device,
                                        targetZone.GetAssignedSwitchLegs().First(),
                                        newZone,
                                        child.AssociatedSwitchLegController,
                                        zoneParameters,
                                        assignItemCommand,
                                        changedFixture,
                                        ref errorMessageStringKey);
                                }

                                // HVAC zone controls without a controller output still require the
                                // zone to be a dim-neutral or switched lighting load; any other
                                // load type fails.
                                if (child is HeatingVentilationAirConditioningZoneControlUI) // HVAC's load type must be Thermostat Load or HVAC
                                {
                                    if (targetZone.LoadType != LoadType.LightingLoadTypeDimNeutral && targetZone.LoadType != LoadType.LightingLoadTypeSwitched)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                            // Zone checks that pass fall through to the closing return true.
                            break;
                        // Targets or child types not listed here are accepted.
                        default:
                            return true;
                    }

                    break;
                }

                // A model change is checked against the loads already wired to the enclosure's
                // outputs, output by output.
                case ChangeModelInfoForDeviceCommand modelInfoForDeviceCommand:
                {
                    // Only enclosure devices that already have controllers are checked, and the
                    // zero-to-ten device family is exempt.
                    if (target is EnclosureDevice device1 && ((EnclosureDevice)target).ChildSwitchLegControllers.Count > 0 && ((EnclosureDevice)target).DeviceFamilyType != DeviceFamily.PowPakZeroToTen)
                    {
                        device = device1;
                        // Controller infos are walked in ascending order of first output number;
                        // the first incompatible output found ends the check.
                        foreach (SwitchLegControllerInfo switchLegControllerInfo in modelInfoForDeviceCommand.NewModelInfo.SwitchLegControllerInfoList.OrderBy(p => p.OutputNumberOfFirstSwitchLegController).ToList())
                        {
                            // Ranges whose voltage list holds only 120 V are skipped; an empty
                            // voltage list is skipped too, because All is true on an empty
                            // sequence.
                            if (!switchLegControllerInfo.VoltageTypeList.All(voltage => voltage == VoltageTypes.OneHundredTwentyVolts))
                            {
                                uint outputNumber = switchLegControllerInfo.OutputNumberOfFirstSwitchLegController;

                                // Example: a first output of 4 with 3 controllers visits outputs
                                // 4, 5 and 6.
                                while (outputNumber < switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + switchLegControllerInfo.NumberOfSwitchLegControllers)
                                {
                                    // Outputs with no controller, or with no assigned leg, are
                                    // skipped.
                                    SwitchLegController availableSwitchLegController = device.ChildSwitchLegControllers.FirstOrDefault(p => p.OutputNumber == outputNumber);
                                    if (availableSwitchLegController != null && availableSwitchLegController.AssignedSwitchLeg != null)
                                    {
                                        zoneParameters = availableSwitchLegController.AssignedSwitchLeg.GetZoneParameters();
                                        // The existing load fails only when the new model accepts
                                        // it neither directly for its voltage and power unit nor
                                        // through a supported interface; the interface list
                                        // depends on whether BCI interfaces are allowed.
                                        if (!switchLegControllerInfo.GetCompatibleLoadTypesWithVoltage(zoneParameters.Voltage, zoneParameters.PowerUnitType).Contains(zoneParameters.LoadType)
                                            && !switchLegControllerInfo.ControllableLoadTypesOfSupportedInterfaces(DomainObjectUtilities.IsBCIInterfaceAllowed()).Contains(zoneParameters.LoadType))
                                        {
                                            return false;
                                        }
                                    }

                                    outputNumber++;
                                }
                            }
                        }
                    }

                    // Devices that are not qualifying enclosures, and enclosures whose outputs all
                    // fit the new model, pass.
                    return true;
                }

                case AssignFixtureGroupCommand group:
                {
                    switch (target)
                    {
                        // SwitchLegGroup rule
                        case SwitchLegGroup targetSwitchLegGroup:
                            // A fixture or group assigned to a switch-leg group is matched leg by
                            // leg in the helper.
                            return ValidateAssigningFixtureObjectOnSwitchLegGroup(group.Child, targetSwitchLegGroup);

                        // Fixture rule
                        case SwitchLeg targetSwitchLeg:
                        {
                            // The child of this command is expected to be a FixtureGroup; the cast
                            // throws otherwise.
                            FixtureGroup fixtureGroup = (FixtureGroup)group.Child;
                            // Stairwell fixtures and legs with an integrated controller need no
                            // controller check.
                            if (group.FixtureAssignment.AssignedFixture.IsStairwellFixture || targetSwitchLeg.HasIntegratedController)
                            {
                                return true;
                            }

                            // Only single-type groups are checked, using the group's first
                            // fixture; groups of any other type pass.
                            if (fixtureGroup.FixtureGroupType == FixtureGroupType.Single && !CheckSwitchLegController(targetSwitchLeg, group.FixtureAssignment, fixtureGroup.GetAssignedFixtures()[0], zoneParameters))
                            {
                                return false;
                            }

                            break;
                        }
                    }

                    // Targets other than a switch-leg group or a switch leg are accepted.
                    return true;
                }

                case UpdateAssignedFixtureCommand updateCmd:
                {
                    // The target must be a Zone; any other type makes the cast throw.
                    Zone zone = (Zone)target;
                    // Clearing the fixture, or editing a load zone that has an auto-added device,
                    // is always accepted.
                    if (updateCmd.NewFixtureObject == null || zone.DoesLoadZoneHaveAutoAddedDevice)
                    {
                        return true;
                    }

                    // Fixture rule - Validate Fixtures when switchedleg changes from fixture group to fixture or vice versa
                    IEnumerable<SwitchLegGroup> switchLegGroups = updateCmd.FixtureAssignmentsToUpdate.SelectMany(swl => swl.AssociatedSwitchLegGroups).Distinct();
                    foreach (SwitchLegGroup switchLegGroup in switchLegGroups)
                    {
                        if (!ValidateAssigningFixtureObjectOnSwitchLegGroup(updateCmd.NewFixtureObject, switchLegGroup))
                        {
                            return false;
                        }
                    }

                    // Assignments outside any switch-leg group are checked one by one; grouped
                    // ones were covered by the loop above.
                    foreach (FixtureAssignment lightingLoadAssignment in updateCmd.FixtureAssignmentsToUpdate.Where(fa => !fa.AssociatedSwitchLegGroups.Any()))
                    {
                        if (!ValidateAssigningFixtureObjectOnFixtureAssignment(updateCmd.NewFixtureObject, lightingLoadAssignment))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                case UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneCmd:
                {
                    // Assignments are grouped by parent switch leg, and legs with an integrated
                    // controller or no resolvable controller are dropped before checking.
                    IEnumerable<IGrouping<SwitchLeg, FixtureAssignment>> groupsWithFixtureAssignmentsPerSwitchleg = updateMultiZoneCmd.FixtureAssignmentsToUpdate
                        .GroupBy(fa => (SwitchLeg)fa.BelridorParent)
                        .Where(map => !map.Key.HasIntegratedController && GetSwitchLegController(map.Key) != null);
                    foreach (IGrouping<SwitchLeg, FixtureAssignment> group in groupsWithFixtureAssignmentsPerSwitchleg)
                    {
                        // A leg with no new fixture in the command stays as it is and is skipped.
                        Fixture newFixture = updateMultiZoneCmd.GetNewFixture(group.Key);
                        if (newFixture == null)
                        {
                            continue;
                        }

                        // Only the first assignment of each leg is passed, with fresh
                        // ZoneParameters that CheckSwitchLegController fills from the new fixture
                        // and the project's breaker data.
                        if (!CheckSwitchLegController(group.Key, group.ElementAt(0), newFixture, new ZoneParameters()))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                // The fixture's white-tune type selects which entry of the white-tuning data
                // supplies the load type, voltage and wattage to test.
                case UpdateWhiteTuningFixtureGroupDataCommand whiteTuningCommand when target is FixtureGroup targetFixtureGroup:
                {
                    bool isFixtureValid = true;
                    WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = whiteTuningCommand.WhiteTuningFixtureGroupData;
                    foreach (Fixture fixture in targetFixtureGroup.GetAssignedFixtures())
                    {
                        // The loop stops at the first failing fixture; an empty group stays valid.
                        isFixtureValid = ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()]);
                        if (!isFixtureValid)
                        {
                            break;
                        }
                    }

                    return isFixtureValid;
                }

                case ChangeZoneTypeCommand changeZoneTypeCommand:
                {
                    Fixture fixtureFromChangedZone;
                    if (target is Fixture)
                    {
                        fixtureFromChangedZone = (Fixture)target;
                        // A smart-lamp fixture passes only when every zonable in its emitter's
                        // zone belongs to a smart lamp whose link node is not assigned to a link;
                        // if its parent is not a SmartLamp, it passes.
                        if (fixtureFromChangedZone.FixtureProductType.IsSmartLamp())
                        {
                            // valid SmartLamp found
                            if (fixtureFromChangedZone.BelridorParent is SmartLamp smartLamp)
                            {
                                return smartLamp.Emitter.AssociatedZone.GetAssignedZonables().All(zonable => (zonable.BelridorParent as SmartLamp).LinkNode.LinkAssignedTo == null);
                            }
                        }
                        else
                        {
                            // Each switch-leg assignment of this fixture is rechecked with the
                            // zone's new load type and that load type's default ballast.
                            foreach (SwitchLegFixtureAssignment fixtureAssignment in fixtureFromChangedZone.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
                            {
                                // The Equals test keeps assignments that hold a different fixture
                                // out of the check.
                                if (fixtureAssignment.AssignedFixture != null && fixtureAssignment.AssignedFixture.Equals((DomainObjectBase)fixtureFromChangedZone)
                                        && !CheckSwitchLegController(fixtureAssignment, changeZoneTypeCommand.LoadTypeToSet, null))
                                {
                                    return false;
                                }
                            }
                        }

                        return true;
                    }

                    // For an assignment or zone target, the fixture to set is checked; a null
                    // result means no leg failed and counts as a pass.
                    if (target is FixtureAssignment || target is Zone)
                    {
                        bool? checkResult = ValidateFixture(target, changeZoneTypeCommand.FixtureToSet, new ZoneParameters());
                        return !checkResult.HasValue || checkResult.Value;
                    }

                    return true;
                }

                default:
                    // Any other command type is reported as invalid for the target's object type
                    // instead of passing silently.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Command_InvalidPropertyOnDomainObject_FormatSpecifier, new object[] { target.ObjectType.ToString() });
            }

            // Reached by the assignment branches that break after passing their checks.
            return true;
        }

        /// <summary>
        /// Used for assignments outside any switch-leg group: a single-type group is checked by its
        /// first fixture, a plain fixture directly, and any other object passes.
        /// </summary>
        private bool ValidateAssigningFixtureObjectOnFixtureAssignment(DomainObjectBase fixtureObject, FixtureAssignment fixtureAssignment)
        {
            SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
            if (fixtureObject is FixtureGroup fixtureGroup)
            {
                if (fixtureGroup.FixtureGroupType == FixtureGroupType.Single)
                {
                    if (!CheckSwitchLegController(switchLeg, fixtureAssignment, fixtureGroup.GetAssignedFixtures()[0], new ZoneParameters()))
                    {
                        return false;
                    }
                }
            }
            else if (fixtureObject is Fixture fixture)
            {
                if (!CheckSwitchLegController(switchLeg, fixtureAssignment, fixture, new ZoneParameters()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pairs the i-th fixture of a single-type group with the i-th leg of the switch-leg group,
        /// stopping at the shorter list. Example: three fixtures and two legs checks pairs 0 and 1
        /// only. A plain fixture is checked against the first leg alone.
        /// </summary>
        private bool ValidateAssigningFixtureObjectOnSwitchLegGroup(DomainObjectBase fixtureObject, SwitchLegGroup switchLegGroup)
        {
            // One ZoneParameters instance is shared by the whole loop, and each
            // CheckSwitchLegController call overwrites its load type, fixture parameters, voltage,
            // power unit and circuit rating.
            ZoneParameters zoneParameters = new ZoneParameters();
            if (fixtureObject is FixtureGroup fixtureGroup)
            {
                if (fixtureGroup.FixtureGroupType == FixtureGroupType.Single)
                {
                    for (int i = 0; i < fixtureGroup.GetAssignedFixtures().Count; i++)
                    {
                        if (switchLegGroup.GetAssociatedSwitchLegs().Count <= i)
                        {
                            break;
                        }

                        SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs()[i];
                        // Each leg's first child assignment is the one whose parameters are
                        // replaced by the paired fixture.
                        if (!CheckSwitchLegController(switchLeg, switchLeg.ChildFixtureAssignments[0], fixtureGroup.GetAssignedFixtures()[i], zoneParameters))
                        {
                            return false;
                        }
                    }
                }
            }
            else if (fixtureObject is Fixture fixture)
            {
                // A single fixture is checked only on the group's first leg; the indexer needs the
                // group to have at least one leg.
                SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs()[0];
                if (!CheckSwitchLegController(switchLeg, switchLeg.ChildFixtureAssignments[0], fixture, new ZoneParameters()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target">The target object being operated upon.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The return value of the rule. True indicates validation success. False indicates failure.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Fixtures are checked for any property, zones only for LoadType; for a zone, the
            // first fixture of its first switch leg is the one whose assignments are rechecked.
            if (target is Fixture || (target is Zone && this.PropertyName == "LoadType"))
            {
                Fixture fixture;
                if (target is Zone)
                {
                    fixture = ((Zone)target).GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture;
                }
                else
                {
                    fixture = (Fixture)target;
                }

                // None means no load type change, which skips every check below.
                LoadType loadTypeToSet = LoadType.None;
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfoToSet = null;
                switch (this.PropertyName)
                {
                    case "LoadType":
                    {
                        loadTypeToSet = (LoadType)propertyValue;
                        break;
                    }

                    case "FixtureLoadType":
                    case "Options":
                    {
                        // Dimension-related edits are turned into the load type the fixture would
                        // have after the change.
                        loadTypeToSet = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                        break;
                    }

                    case "BallastInfo":
                    {
                        // A ballast change keeps the current load type but checks it together with
                        // the new ballast.
                        ballastInfoToSet = (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo)propertyValue;
                        loadTypeToSet = fixture.LoadType;
                        break;
                    }

                    case "FixtureProductType":
                    {
                        // Product type changes count only when they would change the load type;
                        // otherwise the value stays None and the edit passes. The cast expects the
                        // fixture's current load type properties to be the smart-lamp kind.
                        LoadType newLoadTypeFromOblaniaLightingProperties = ((OblaniaLightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).GetNewLoadType((SmartLampFixtureType)propertyValue);
                        if (newLoadTypeFromOblaniaLightingProperties != fixture.LoadType)
                        {
                            loadTypeToSet = newLoadTypeFromOblaniaLightingProperties;
                        }

                        break;
                    }
                }

                if (loadTypeToSet != LoadType.None)
                {
                    // Records zones already checked, so a zone reached through several assignments
                    // is handled once.
                    List<Zone> usedZones = new List<Zone>();
                    foreach (FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
                    {
                        if (fixtureAssignment.AssignedFixture != null && fixtureAssignment.AssignedFixture.Equals(fixture))
                        {
                            if (fixtureAssignment.BelridorParent is SwitchLeg switchLeg)
                            {
                                Zone zone = switchLeg.AssociatedZone;
                                if (target is Fixture)
                                {
                                    // For a fixture edit, every switch leg that carries the
                                    // fixture is rechecked with the new load type and ballast.
                                    if (!this.CheckSwitchLegController(fixtureAssignment, loadTypeToSet, ballastInfoToSet))
                                    {
                                        return false;
                                    }
                                }
                                else if (target is Zone && !usedZones.Contains(zone))
                                {
                                    usedZones.Add(zone);
                                    foreach (SwitchLeg connectedSwitchLeg in zone.GetAssignedSwitchLegs())
                                    {
                                        FixtureAssignment connectedAssignment = connectedSwitchLeg.GetFixtureAssignments().FirstOrDefault();
                                        if (connectedAssignment != null && !this.CheckSwitchLegController(connectedAssignment, loadTypeToSet, ballastInfoToSet))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (target is FixtureGroup && this.PropertyName == "LoadType")
            {
                // The fixture-group branch accepts only LoadType edits; any other property passes.
                LoadType loadTypeToSet = (LoadType)propertyValue;

                // White-tunable groups split the load type into colour-tuning and intensity parts.
                // Other groups recurse into this method with each fixture as target, and the
                // fixture branch can read the value because PropertyName is still LoadType.
                if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                {
                    if (!this.ValidateWhiteTuningFixtureGroup((FixtureGroup)target, loadTypeToSet))
                    {
                        return false;
                    }
                }
                else
                {
                    return ((FixtureGroup)target).ObservableAssignedFixtures.All(fix => this.ValidateRule(fix, loadTypeToSet));
                }
            }
            else if (target is FixtureAssignment || (target is Zone && this.PropertyName == "AssignedFixture"))
            {
                // A null result means no leg failed and falls through to true.
                bool? checkResult = this.ValidateFixture(target, propertyValue, new ZoneParameters());
                if (checkResult.HasValue)
                {
                    return checkResult.Value;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the fixture is cleared or the current fixture has an integrated
        /// controller, and false when any checked leg fails. It returns null when there is no
        /// parent switch leg or every check passes.
        /// </summary>
        private bool? ValidateFixture(IDomainObject target, object propertyValue, ZoneParameters zoneParameters)
        {
            bool? result = null;
            FixtureAssignment fixtureAssignment;
            if (target is FixtureAssignment)
            {
                fixtureAssignment = (FixtureAssignment)target;
            }
            else
            {
                // For a zone target, the first assignment of its first switch leg is used, so the
                // zone must have at least one assigned leg.
                fixtureAssignment = ((Zone)target).GetAssignedSwitchLegs().First().GetFixtureAssignments()[0];
            }

            // The integrated-controller test looks at the fixture currently assigned, not at the
            // incoming one.
            if (propertyValue == null || fixtureAssignment.AssignedFixture.HasIntegratedController)
            {
                result = true;
            }
            else
            {
                // The value must be a Fixture; any other type makes the cast throw.
                Fixture fixture = (Fixture)propertyValue;

                SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
                // An assignment without a parent switch leg leaves the result null, which callers
                // treat as a pass.
                if (switchLeg != null)
                {
                    Zone zone = switchLeg.AssociatedZone;
                    if (target is FixtureAssignment)
                    {
                        if (!this.CheckSwitchLegController(switchLeg, fixtureAssignment, fixture, zoneParameters))
                        {
                            result = false;
                        }
                    }
                    else if (target is Zone)
                    {
                        // Every leg in the zone is checked without stopping early; any single
                        // failure leaves the result false.
                        foreach (SwitchLeg connectedSwitchLeg in zone.GetAssignedSwitchLegs())
                        {
                            if (!this.CheckSwitchLegController(connectedSwitchLeg, fixtureAssignment, fixture, zoneParameters))
                            {
                                result = false;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the parameters a switch leg would have if its fixtures took the white-tune data:
        /// load type, voltage, AC power, wattage times lamp quantity, load boost and the default
        /// ballast. It then runs the full compatibility check for each assignment of the fixture
        /// whose leg has a controller.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, WhiteTuneFixtureData fixtureData)
        {
            foreach (FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
            {
                SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
                // Assignments whose leg has no resolvable controller are skipped, so a fixture on
                // no controller passes.
                SwitchLegController switchLegController = GetSwitchLegController(switchLeg);
                if (switchLegController != null)
                {
                    DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;

                    // Copy zone data from switchleg and change the load type and related properties to validate the white-tuning load
                    ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
                    zoneParameters.LoadType = fixtureData.LoadType;
                    zoneParameters.Voltage = fixtureData.VoltageType;
                    zoneParameters.PowerUnitType = PowerUnitType.AC;

                    // Project and location data are fetched once per assignment; every link from
                    // city to country info must be present or the property access throws.
                    Project project = Project.Fetch();
                    LocationCountryInfo locationCountryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;

                    // The country's load circuit rating is divided by 100, and the circuit limit
                    // is the voltage value times the breaker amps times that fraction. Example: a
                    // rating of 80, a breaker value of 20 and a voltage value of 277 give 277 × 20
                    // × 0.8 = 4432.
                    var loadBreakerLimit = Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100.0;
                    var maxAmpsAllowed = project.SelectedLocationMostCommonBreakerSize.GetValue();
                    var voltConverted = fixtureData.VoltageType.GetValue();

                    zoneParameters.LoadCircuitRating = voltConverted * maxAmpsAllowed * loadBreakerLimit;

                    List<FixtureParameters> fixtureParameters = new List<FixtureParameters>();
                    foreach (FixtureAssignment assignment in switchLeg.GetFixtureAssignments())
                    {
                        FixtureParameters fixtureAssignmentParameters = assignment.GetFixtureParameters();
                        // Every assignment on the leg gets the white-tune wattage, so the leg's
                        // load is computed as if all its fixtures were replaced. Example: 10 W
                        // lamps with a quantity of 4 give 40 for each assignment.
                        fixtureAssignmentParameters.FixturePower = fixtureData.LampWattage * fixtureData.LampQuantity;
                        fixtureAssignmentParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(fixtureData.LoadType);
                        fixtureParameters.Add(fixtureAssignmentParameters);
                    }

                    zoneParameters.FixtureParameters = fixtureParameters;
                    // When the load type has no default ballast, the pair is null and BallastInfo
                    // ends up null.
                    ModelInterfaceInfoPair ballastInfoPair = BallastCalculator.GetDefaultBallastForLoadType(fixtureData.LoadType);
                    zoneParameters.BallastInfo = ballastInfoPair?.ModelInfo;

                    // No existing zone, command or changed fixture is passed, so
                    // CheckCompatibility takes its command-free ballast interface path.
                    if (!CheckCompatibility(device, switchLeg, null, switchLegController, zoneParameters, null, null, ref errorMessageStringKey))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles load-type and ballast edits. It keeps the leg's own voltage and fixture wattages
        /// but substitutes the new load type, its load boost, and either the given ballast or the
        /// default ballast for that load type.
        /// </summary>
        private bool CheckSwitchLegController(FixtureAssignment fixtureAssignment, LoadType loadTypeToSet, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfoToSet)
        {
            SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
            SwitchLegController switchLegController = GetSwitchLegController(switchLeg);
            if (switchLegController != null)
            {
                DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
                if (device != null)
                {
                    // Starting from the leg's current parameters keeps its voltage, power unit and
                    // circuit rating unchanged.
                    ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
                    zoneParameters.LoadType = loadTypeToSet;
                    List<FixtureParameters> fixtureParameters = new List<FixtureParameters>();
                    foreach (FixtureAssignment assignment in switchLeg.GetFixtureAssignments())
                    {
                        FixtureParameters fixtureAssignmentParameters = assignment.GetFixtureParameters();
                        // Load boost is recomputed from the new load type for every assignment on
                        // the leg, not just the edited one.
                        fixtureAssignmentParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet);
                        fixtureParameters.Add(fixtureAssignmentParameters);
                    }

                    zoneParameters.FixtureParameters = fixtureParameters;
                    if (ballastInfoToSet != null)
                    {
                        zoneParameters.BallastInfo = ballastInfoToSet;
                    }
                    else
                    {
                        ModelInterfaceInfoPair ballastInfoPair = BallastCalculator.GetDefaultBallastForLoadType(loadTypeToSet);
                        zoneParameters.BallastInfo = ballastInfoPair?.ModelInfo;
                    }

                    // No command is passed, so the command-only shortcuts in CheckCompatibility
                    // are never taken from here.
                    if (!CheckCompatibility(device, switchLeg, null, switchLegController, zoneParameters, null, null, ref errorMessageStringKey))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles fixture swaps. It sets load type, voltage, AC power and circuit rating from the
        /// incoming fixture, and changes only the target assignment's wattage and count. The
        /// ZoneParameters passed in is modified in place, so callers that reuse one instance see
        /// the last values written.
        /// </summary>
        private bool CheckSwitchLegController(SwitchLeg switchLeg, FixtureAssignment fixtureAssignment, Fixture fixture, ZoneParameters zoneParameters)
        {
            SwitchLegController switchLegController = GetSwitchLegController(switchLeg);
            if (switchLegController != null)
            {
                DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
                if (device != null)
                {
                    zoneParameters.LoadType = fixture.LoadType;
                    zoneParameters.FixtureParameters = this.GetFixtureParameters(fixtureAssignment, fixture.FixtureWattage, fixture.LoadType, fixtureAssignment.NumberOfFixtures);
                    zoneParameters.Voltage = fixture.Voltage;
                    zoneParameters.PowerUnitType = PowerUnitType.AC;

                    // Only ballast-type fixtures carry their ballast into the check; otherwise
                    // BallastInfo keeps whatever the parameters already held.
                    if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Ballast)
                    {
                        zoneParameters.BallastInfo = fixture.BallastInfo;
                    }

                    Project project = Project.Fetch();
                    LocationCountryInfo locationCountryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;

                    var loadBreakerLimit = Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100.0;
                    var maxAmpsAllowed = project.SelectedLocationMostCommonBreakerSize.GetValue();
                    var voltConverted = fixture.Voltage.GetValue();

                    // Uses the same circuit rating formula as the white-tune path, with the
                    // incoming fixture's voltage.
                    zoneParameters.LoadCircuitRating = voltConverted * maxAmpsAllowed * loadBreakerLimit;

                    // The fixture is passed as changedFixture, so the stairwell and
                    // ballast-interface rules in CheckCompatibility apply to it.
                    if (!CheckCompatibility(device, switchLeg, null, switchLegController, zoneParameters, null, fixture, ref errorMessageStringKey))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects parameters for every assignment under the same switch leg, overriding power,
        /// count and load boost only on the assignment being loaded, which it finds with Equals.
        /// </summary>
        private List<FixtureParameters> GetFixtureParameters(FixtureAssignment loadedFixtureAssignment, uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
        {
            List<FixtureParameters> fixtureParametersList = new List<FixtureParameters>();
            SwitchLeg parent = (SwitchLeg)loadedFixtureAssignment.BelridorParent;
            foreach (FixtureAssignment assignment in parent.GetFixtureAssignments())
            {
                FixtureParameters parameters = assignment.GetFixtureParameters();
                if (loadedFixtureAssignment.Equals((DomainObjectBase)assignment))
                {
                    parameters.FixturePower = powerToSet;
                    parameters.NumberOfFixtures = numberOfFixToSet;
                    parameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet);
                }

                // The other assignments keep their current values, so the leg total still includes
                // them unchanged.
                fixtureParametersList.Add(parameters);
            }

            return fixtureParametersList;
        }

        /// <summary>
        /// A smart-load leg whose zone's first zone control is local and supports loads on the link
        /// uses that control's associated controller. Any other leg uses the controller it is
        /// directly assigned to, which may be null.
        /// </summary>
        private static SwitchLegController GetSwitchLegController(SwitchLeg parentSwitchLeg)
        {
            SwitchLegController switchLegController;
            if (parentSwitchLeg.IsSmartLoad && parentSwitchLeg.AssociatedZone != null && parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0
                                            && !parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone && parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsDeviceSupportLoadsOnLink)
            {
                switchLegController = parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController;
            }
            else
            {
                switchLegController = parentSwitchLeg.SwitchLegControllerAssignedTo;
            }

            return switchLegController;
        }

        /// <summary>
        /// Returns false when the back panel has no TVM capacity or does not support TVMs, and
        /// throws when the TVM count at this output exceeds the panel maximum. It returns true
        /// otherwise, including when the device's parent is not an Enclosure.
        /// </summary>
        private static bool CheckTVMCompatibility(SwitchLegController switchLegController)
        {
            uint tvmCount = 0;
            // The device's own parent must be an Enclosure for any TVM check, and the device is
            // treated as an EnclosureDevice to read its position.
            if (switchLegController.BelridorParent.BelridorParent is Enclosure backPanel)
            {
                // methods for determining the number of TVMs
                tvmCount = PowerPanelCalculator.GetTVMCountForPanel(((EnclosureDevice)switchLegController.BelridorParent).Position, switchLegController.OutputNumber);

                // determining if this backpanel supports tvm's
                // do we have any tvms here
                if (backPanel.MaximumTVMCount == 0 || !backPanel.IsTVMSupported)
                {
                    // no tvms, validation error
                    return false;
                }

                // raise panel validation error if TVM count exceeds maximum supported
                if (tvmCount > backPanel.MaximumTVMCount)
                {
                    // Example: with a panel maximum of 2 and a count of 3, the rule throws its own
                    // TVM count message instead of returning false.
                    throw new PreValidationException(I18NStringKey.HVAC_TVM_Device_Count_Not_Allowed, BusinessRulesErrorCodeEnum.SwitchLegControllerLoadTypeMustBeCompatible);
                }
            }

            return true;
        }

        /// <summary>
        /// Tests colour-temperature fixtures against the colour-tuning load type and intensity
        /// fixtures against the intensity load type, skipping the intensity part once the first
        /// part fails. Each fixture goes through the property-level ValidateRule, so this
        /// instance's PropertyName decides which branch runs.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            bool isFixtureGroupLoadTypeValid = true;

            LoadType colorTuningLoadType;
            LoadType intensityLoadType;

            // Both output load types come from the requested one; fixtures that are neither
            // colour-temperature nor white-tune intensity loads are not checked at all.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            isFixtureGroupLoadTypeValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => this.ValidateRule(fixture, colorTuningLoadType));

            if (isFixtureGroupLoadTypeValid)
            {
                isFixtureGroupLoadTypeValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => this.ValidateRule(fixture, intensityLoadType));
            }

            return isFixtureGroupLoadTypeValid;
        }

        /// <summary>
        /// Check if the given switchleg can be assigned to the switchleg controller
        /// </summary>
        /// <param name="device">The device with the switchleg controller</param>
        /// <param name="newSwitchLeg">The switchleg we want to assign to the controller</param>
        /// <param name="existingZone">Current zone in controller</param>
        /// <param name="switchLegController">The switchleg controller</param>
        /// <param name="zoneParameters">Zone parameters of switchleg being assigned</param>
        /// <param name="command">The command being evaluated</param>
        /// <param name="changedFixture">Newly Assigned or changed fixture</param>
        /// <param name="errorStringKey">The possible error I18N string id</param>
        /// <returns>Returns true if the switchleg can be assigned</returns>
        private static bool CheckCompatibility(
            DomainDeviceBase device,
            SwitchLeg newSwitchLeg,
            Zone existingZone,
            SwitchLegController switchLegController,
            ZoneParameters zoneParameters,
            ICommand command,
            Fixture changedFixture,
            ref I18NStringKey errorStringKey)
        {
            // The incoming leg's zone decides stairwell matching; a leg with no zone skips that
            // test.
            Zone newZone = newSwitchLeg.AssociatedZone;
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo loadInterfaceMIP = null;

            // Cannot load stairwell fixtures on non-stairwell devices and vice-versa
            if (newZone != null && ((newZone.IsStairwellLoadZone && !device.IsStairwellFixtureDevice) ||
                                    (!newZone.IsStairwellLoadZone && device.IsStairwellFixtureDevice)))
            {
                return false;
            }

            // A changed stairwell fixture also requires a stairwell device, even when its zone is
            // not a stairwell zone.
            if (changedFixture != null && changedFixture.IsStairwellFixture && !device.IsStairwellFixtureDevice)
            {
                return false;
            }

            // Each controller info covers a contiguous output range, and only the range containing
            // this controller's output is examined. Some branches continue to the next info
            // instead of deciding.
            foreach (SwitchLegControllerInfo info in device.ModelInfo.SwitchLegControllerInfoList)
            {
                // Check if the existing switchlegs (including the one to be assigned) has compatible load types with the existing fixtures
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceInfo = info.ModelInfo;
                // For the enclosure device types listed here, the range width is the device's
                // actual controller count instead of the info's declared count.
                uint numberOfSwitchLegControllers = deviceInfo.EnclosureDeviceInfo != null
                                                    && (deviceInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsWall10VForBelridorService
                                                        || ModelInfoExtensionMethods.IsFakeBacNetHvacController(deviceInfo)
                                                        || deviceInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BacnetQsWall10V
                                                        || deviceInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsWall10VForDimmer)
                    ? (uint)device.ChildSwitchLegControllers.Count : info.NumberOfSwitchLegControllers;

                // Example: a first output of 1 and a width of 4 covers outputs 1 to 4; output 5
                // belongs to another info.
                if (switchLegController.OutputNumber >= info.OutputNumberOfFirstSwitchLegController && switchLegController.OutputNumber < info.OutputNumberOfFirstSwitchLegController + numberOfSwitchLegControllers)
                {
                    ReadOnlyCollection<LoadType> loadTypes = info.ControllableLoadTypeList;
                    ReadOnlyCollection<LoadType> loadTypesofAvailableInterfaces = info.ControllableLoadTypesOfSupportedInterfaces(DomainObjectUtilities.IsBCIInterfaceAllowed());

                    // Every fixture already on the leg must have a load type the range accepts; a
                    // leg with no fixtures passes, because TrueForAll is true on an empty list.
                    bool isFixtureLoadtypesCompatibleWithDevice = newSwitchLeg.AssignedFixture.Select(fixture => fixture.LoadType).ToList().TrueForAll(loadType => loadTypes.Contains(loadType));
                    // && binds tighter than ||, so an obsolete load type for the listed systems
                    // enters this block even when the range does not list it.
                    if (loadTypes.Contains(zoneParameters.LoadType) && isFixtureLoadtypesCompatibleWithDevice || zoneParameters.LoadType.IsObsoleteLoadTypeForQuantumOrStandAlone())
                    {
                        // In normal cases the device listed in the Load Interface wizard will be able to apply the load type or fixture on
                        // the switchleg. Except when two lighting ports need to be connected to one device, one lighting card needs 120V and
                        // another lighting port needs 277v with the same load type
                        if (changedFixture == null || changedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.Ballast || (changedFixture.BallastInterface == null && !(newSwitchLeg.IsAssignedToLink && zoneParameters.LoadType.SupportsBallastInterfaces())))
                        {
                            return true;
                        }
                    }

                    // Eco-system loads pass on an eco-system range or a Wall10vForLsDevice
                    // enclosure when there is no ballast or the ballast has enclosure info, unless
                    // the device is a Wall10vForClipBCiVlc enclosure.
                    if (zoneParameters.LoadType.IsEcoSystem())
                    {
                        if (zoneParameters.BallastInfo == null || zoneParameters.BallastInfo.EnclosureInfo != null)
                        {
                            if (info.IsEcosystemSwitchLegController || (device.ModelInfo.EnclosureInfo != null && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Wall10vForLsDevice)))
                            {
                                // Special case where the card says it can support the load type, but we don't allow
                                // it due to limitations with particular application cards (currently only WLC BCi VLC
                                // connection to Eco-system lighting appcards)
                                if (!(device is EnclosureDevice) || ((EnclosureDevice)device).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Wall10vForClipBCiVlc)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    // For DALI loads: a non-enclosure device moves on to the next range, and a
                    // range listing any T-series load type rejects. A Wall10v enclosure accepts,
                    // the two listed DALI types reject, and other DALI types move on.
                    if (zoneParameters.LoadType.IsDALI())
                    {
                        // Dali Load
                        if (!(device is EnclosureDevice deviceDALI))
                        {
                            continue;
                        }

                        // The checks require the list of load types that can be connected to the device
                        if (loadTypes.Any(loadtype => loadtype.IsTSeries()))
                        {
                            return false;
                        }

                        if (deviceDALI.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Wall10v)
                        {
                            return true;
                        }

                        if (zoneParameters.LoadType != LoadType.LightingLoadTypeNonDimmingDALIMonochrome &&
                            zoneParameters.LoadType != LoadType.LightingLoadTypeScalableSpectrumDALI)
                        {
                            continue;
                        }

                        return false;
                    }

                    // Shade loads pass on shade or venetian-blind ranges; otherwise the checks
                    // below continue.
                    if (zoneParameters.LoadType.IsShadeLoadType())
                    {
                        // Shade Load
                        if (info.IsShadeSwitchLegController || info.IsVenetianBlindSwitchLegController)
                        {
                            return true;
                        }
                    }

                    // Motor loads pass only on motor ranges; otherwise the checks below continue.
                    if (zoneParameters.LoadType == LoadType.Motor)
                    {
                        if (info.IsMotorSwitchLegController)
                        {
                            return true;
                        }
                    }

                    // This shortcut applies only during a command; property-level checks pass a
                    // null command and never take it.
                    if (newSwitchLeg != null && newSwitchLeg.IsSmartLoad && !newSwitchLeg.LoadType.IsDaliOrTSeries() && device.ModelInfo.EnclosureInfo != null && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ModularInterface && command != null)
                    {
                        // SMART loads are shown on lighting controllers (card only). Skipping those checks if any of the returns above do not occur
                        return true;
                    }
                }
            }

            // From here on the check is device-wide: this output's entry in the device parameters
            // is replaced by the proposed zone parameters, so the calculators see the load as
            // already assigned.
            DeviceParameters deviceParameters = device.GetDeviceParameters();

            // Build a list of parameters for all devices
            deviceParameters.DeviceProperties[switchLegController.OutputNumber] = zoneParameters;

            // Load interface calculations are skipped for a load becoming smart, and such loads go
            // straight to the ballast interface checks.
            if (!IsLoadChangingToSmart(zoneParameters, changedFixture))
            {
                // Single-output devices ask the calculator which device and interface pairs could
                // drive this output.
                if (device.ChildSwitchLegControllers.Count == 1)
                {
                    // Single SwitchLeg Device Rules
                    IList<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> lookTypeCollection = null;
                    // The look-type model list is fetched only for devices that have control
                    // station info.
                    if (device.ModelInfo.ControlStationDeviceInfo != null)
                    {
                        lookTypeCollection = LoadInterfaceCalculator.GetDevicesForDeviceLookType(device.ModelInfo.ControlStationDeviceInfo.DeviceLookType);
                    }

                    // A manually chosen control station must be one of the models listed for its
                    // look type.
                    if ((device is ControlStationDevice) && ((device as ControlStationDevice).IsAuto == false)
                        && !lookTypeCollection.Contains(device.ModelInfo))
                    {
                        return false;
                    }

                    bool permitPhaseSpecificDevicesOnInterfaces = true;
                    // DALI or T-series loads on this output forbid phase-specific devices on
                    // interfaces in the calculation.
                    if (deviceParameters.DeviceProperties.Count > 0 && deviceParameters.DeviceProperties[switchLegController.OutputNumber].LoadType.IsDaliOrTSeries())
                    {
                        permitPhaseSpecificDevicesOnInterfaces = false;
                    }

                    // Receives the device parameters with the proposed load in place and returns
                    // candidate device and interface pairs for this output.
                    List<SingleSwitchlegLoadInterfaceCalculationResult> results = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(
                        switchLegController.OutputNumber,
                        deviceParameters,
                        permitPhaseSpecificDevicesOnInterfaces);

                    ControlStationDevice controlStationDevice = device as ControlStationDevice;
                    // Auto control stations count as not being control stations, so any result
                    // qualifies for them; a manual control station accepts only results for its
                    // own model.
                    bool isNotControlStation = controlStationDevice == null || controlStationDevice.IsAuto;
                    foreach (SingleSwitchlegLoadInterfaceCalculationResult result in results)
                    {
                        if (isNotControlStation || result.DeviceModelInfo == device.ModelInfo)
                        {
                            // A result with no interface, or with an allowed interface, passes at
                            // once. An obsolete interface that is not allowed is remembered for
                            // the obsolete-interface handling below, and later results are still
                            // tried.
                            if (result.LoadInterfaceModelInfo == null || DomainObjectUtilities.IsInterfaceAllowed(result.LoadInterfaceModelInfo))
                            {
                                return true;
                            }
                            else
                            {
                                if (result.LoadInterfaceModelInfo.IsObsolete)
                                {
                                    loadInterfaceMIP = result.LoadInterfaceModelInfo;
                                }
                            }
                        }
                    }
                }

                // TVM Check must precede other checks so that the TVM can be found at this switchleg controller
                else if (device.ChildSwitchLegControllers.Count > 1)
                {
                    // MultipleSwitchLegDeviceRules have multiple switchleg controllers
                    // each card must use the same load interface type
                    LoadInterfaceInfo interfaceInfo = null;
                    // Multi-output devices scan the controller's compatible interfaces for one
                    // that has a maximum power rating for this voltage, load type and power unit.
                    foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> loadInterfaceMIPRef in switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList)
                    {
                        if (loadInterfaceMIPRef.Value.LoadInterfaceInfo.GetMaximumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType) != null)
                        {
                            // Obsolete interfaces are remembered and TVM interfaces set
                            // interfaceInfo; the first other matching interface passes at once.
                            // When several obsolete or TVM entries match, the last one seen is
                            // kept.
                            if (loadInterfaceMIPRef.Value.IsObsolete)
                            {
                                loadInterfaceMIP = loadInterfaceMIPRef.Value;
                            }
                            else if (loadInterfaceMIPRef.Value.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
                            {
                                interfaceInfo = loadInterfaceMIPRef.Value.LoadInterfaceInfo;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }

                    // There are no non-TVM interfaces available on the switchleg controller
                    if (interfaceInfo != null)
                    {
                        // Only a TVM interface fits, so the answer depends on panel TVM capacity,
                        // and CheckTVMCompatibility may also throw.
                        return CheckTVMCompatibility(switchLegController);
                    }
                }
            }

            // Check for Ballast and Emitter interfaces.
            if (device.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.CommandBus) != null && device.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.CommandBus).Count > 0)
            {
                // Ballast interface checks run only when the device's communications master owns a
                // command bus link node, and they use the link of the first such node.
                Link hostLink = device.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.CommandBus)[0].LinkAssignedTo;

                // Do not inspect BallastInterfaceResults unless the load type is compatible with Ballast or Emitter interfaces
                if (command != null)
                {
                    // We're checking the compatibility of ballast interface wiring on the Lighting Port and not just the LoadType
                    if (newZone.GetAssignedSwitchLegs().All(slc => slc.LoadType.SupportsBallastInterfaces()))
                    {
                        // All switch legs in the new zone must support ballast interfaces, and the
                        // data manager must find at least one result for the new and existing
                        // zones on that link.
                        if (BallastInterfaceDataManager.Instance.GetBallastInterfaceResults(newZone, existingZone, hostLink, false).Count > 0)
                        {
                            return true;
                        }
                    }
                }
                else if (zoneParameters.LoadType.SupportsBallastInterfaces())
                {
                    // Without a command, the error key is switched to the ballast interface
                    // message first, so it becomes the reported key if this path and all later
                    // ones fail.
                    errorStringKey = I18NStringKey.ControllableLoadOutputRange_BallastInterfaceMIP;

                    // A changed fixture that already has a ballast interface passes without
                    // consulting the compatible results.
                    if ((changedFixture != null && changedFixture.BallastInterface != null) ||
                        BallastInterfaceDataManager.Instance.GetCompatibleBallastInterfaceResults(zoneParameters).Count > 0)
                    {
                        return true;
                    }
                }
            }

            // Reached when nothing else passed but an obsolete interface fit. If obsolete
            // interfaces are not allowed, the throw names the interface's base model number, plus
            // a ballast label for ballast-capable load types; otherwise the obsolete interface is
            // accepted.
            if (loadInterfaceMIP != null)
            {
                // Obsolete interface is the only one that will work so allow it and fake an error.
                if (!DomainObjectUtilities.IsInterfaceAllowed((loadInterfaceMIP)))
                {
                    throw new PreValidationException(I18NStringKey.ControllableLoadOutputRange_ObsoleteError, BusinessRulesErrorCodeEnum.SwitchLegControllerLoadTypeMustBeCompatible, loadInterfaceMIP.BelridorModelNumberBase, GetControllerStringByLoadType(newSwitchLeg.LoadType));
                }
                else
                {
                    return true;
                }
            }

            // PowPak ECO has its own Load Interfaces gating this IDC (Integrated Digital Communication) device version
            if (device.CommunicationsMasterDevice != null && device.CommunicationsMasterDevice.ModelInfo.IsPowPakEcoSingleZoneControllerDevice())
            {
                // When the communications master is the single-zone eco controller model, the load
                // passes if the master owns a link node compatible with any ballast link type for
                // this load type.
                var linkTypes = zoneParameters.LoadType.GetCompatibleBallastLinkTypes();
                return device.CommunicationsMasterDevice.GetLinkNodes().Any(ln => ln.LinkNodeInfo.IsLinkOwner && linkTypes.Any(lt => ln.IsCompatibleWithLinkType(lt)));
            }

            // No path accepted the load.
            return false;
        }

        /// <summary>
        /// True for a changed lighting fixture that has a ballast interface, or for an eco-system
        /// load whose ballast has enclosure device info; CheckCompatibility then skips the load
        /// interface calculators.
        /// </summary>
        private static bool IsLoadChangingToSmart(ZoneParameters zoneParameters, Fixture changedFixture)
        {
            return (changedFixture != null && changedFixture.CurrentLoadTypePropertiesType.IsLighting() && changedFixture.BallastInterface != null) ||
                   (zoneParameters.LoadType.IsEcoSystem() && zoneParameters.BallastInfo != null && zoneParameters.BallastInfo.EnclosureDeviceInfo != null);
        }

        /// <summary>
        /// Supplies the localized ballast label for the obsolete-interface message, or an empty
        /// string for load types that do not support ballast interfaces.
        /// </summary>
        private static string GetControllerStringByLoadType(LoadType loadType)
        {
            if (loadType.SupportsBallastInterfaces())
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Common_Ballast);
            }

            return string.Empty;
        }
        #endregion
    }
}
