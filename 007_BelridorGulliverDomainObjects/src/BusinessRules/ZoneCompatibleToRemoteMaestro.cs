/*
 * Pre-validation rule that rejects a load-type or voltage change when a remotely assigned zone
 * control UI of an affected zone cannot support it. The two ValidateRule overrides dispatch either
 * on the command and target or on the target and new property value. They then reach the zone or
 * zones involved through fixtures, fixture assignments, switch legs or groups, and run per-UI
 * checks. IsCompatibleLoadType maps the control station device type to dimmable or switched loads,
 * and the IsCompitableVoltage overloads compare voltage lists for remote dimmers and switches.
 * Every failing check overwrites the shared businessRulesErrorCodeEnum, and some also overwrite
 * errorMessageStringKey, so the reported error is the one written by the last failing check.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ZoneCompatibleToRemoteMaestro : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor for the command-based path used by the internal Create factory.
        /// </summary>
        private ZoneCompatibleToRemoteMaestro(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Default error code; a failing voltage check later replaces it with
            // ZONE_IS_NOT_COMPATIBLE_WITH_MAESTRO on this same instance.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MAESTRO_CANNOT_BE_CONNECTED_TO_ZONE;
        }

        /// <summary>
        /// Constructor for the property-based path, where the rule watches one property of a domain
        /// object type.
        /// </summary>
        private ZoneCompatibleToRemoteMaestro(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MAESTRO_CANNOT_BE_CONNECTED_TO_ZONE;
        }

        /// <summary>
        /// Command path: each branch pairs one command type with a target type, and any pairing not
        /// listed below passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool validate = true;

            if (command == null || target == null)
            {
                validate = true;
            }
            else if (command is AssignItemCommand && target is Zone)
            {
                // Assigning a zone control UI to a zone checks that UI against the zone's current
                // load type and voltage.
                validate = ValidateRuleZoneCompatibleToRemoteMaestro(command as AssignItemCommand, target as Zone);
            }
            else if (command is AssignItemCommand && target is Fixture)
            {
                // Assigning a fixture finds the zone through the parent of the assigned child,
                // which the cast requires to implement IZonable; with no associated zone there is
                // nothing to check and the rule passes.
                Zone zone = ((IZonable)(command as AssignItemCommand).Child.BelridorParent).AssociatedZone;
                if (zone != null)
                {
                    Fixture fixture = target as Fixture;
                    validate = ValidateLoadTypeCompatibilityForAssignedZoneControlUI(zone, fixture.LoadType);
                }
            }
            else if (command is ChangeModelInfoForDeviceCommand && target is ControlStationDevice)
            {
                // Changing a control station's model checks the new model's voltages against the
                // zone its first UI controls.
                validate = IsCompitableVoltage(command as ChangeModelInfoForDeviceCommand, target as ControlStationDevice);
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
                Fixture fixture = null;
                // Clearing the fixture from the assignment always passes.
                if (updateAssignedFixtureCommand.NewFixtureObject == null)
                {
                    return true;
                }

                if (updateAssignedFixtureCommand.NewFixtureObject is Fixture)
                {
                    fixture = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;
                }
                else
                {
                    // For a fixture group, only the first assigned fixture's load type is used to
                    // represent the whole group.
                    fixture = ((FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject).GetAssignedFixtures().FirstOrDefault();
                }

                // The target is cast to Zone, so this command must be validated against a zone.
                validate = fixture == null || ValidateLoadTypeCompatibilityForAssignedZoneControlUI((Zone)target, fixture.LoadType);
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                if (updateMultiZoneFixtureAssignmentCommand.NewFixtureObject == null)
                {
                    return true;
                }

                foreach (IGrouping<Zone, SwitchLeg> zoneSwitchLeggrouping in updateMultiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping)
                {
                    // A zone is checked only when it has exactly one assigned switch leg and the
                    // command also places exactly one switch leg in it; a zone with two switch
                    // legs is skipped.
                    if ((zoneSwitchLeggrouping.Key != null) && (zoneSwitchLeggrouping.Key.GetAssignedSwitchLegs().Count() == 1) && updateMultiZoneFixtureAssignmentCommand.GetNumbeOfSwitchLegInZone(zoneSwitchLeggrouping.Key) == 1)
                    {
                        // The new load type of the grouping's first switch leg stands for the
                        // zone, and the first incompatible zone ends the loop with false.
                        if (!ValidateLoadTypeCompatibilityForAssignedZoneControlUI(zoneSwitchLeggrouping.Key, (LoadType)updateMultiZoneFixtureAssignmentCommand.GetNewLoadType(zoneSwitchLeggrouping.ElementAt(0))))
                        {
                            validate = false;
                            break;
                        }
                    }
                }
            }
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                // Each fixture's new load type is looked up in the command's data by the fixture's
                // white-tune type, so color and intensity fixtures in one group can get different
                // load types.
                WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                FixtureGroup fixtureGroup = (FixtureGroup)target;
                foreach (Fixture fixture in fixtureGroup.GetAssignedFixtures())
                {
                    validate = ValidateLoadTypeCompatibilityForAssignedZoneControlUI(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType);
                    if (!validate)
                    {
                        break;
                    }
                }
            }

            return validate;
        }

        /// <summary>
        /// Property path: the target type and the runtime type of the new value select the check,
        /// and unmatched combinations pass.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool validate = true;
            if (target is Zone)
            {
                if (propertyValue is LoadType)
                {
                    validate = ValidateLoadTypeCompatibilityForAssignedZoneControlUI(target as Zone, (LoadType)propertyValue);
                }
                else if (propertyValue is Fixture)
                {
                    Fixture fixture = propertyValue as Fixture;
                    if (fixture != null)
                    {
                        // Both checks must pass; && stops after a failing load-type check, so the
                        // voltage check cannot overwrite its error code or message.
                        validate = ValidateLoadTypeCompatibilityForAssignedZoneControlUI(target as Zone, ((propertyValue) as Fixture).LoadType) && ValidateVoltageCompatibilityForAssignedZoneControlUI(target as Zone, propertyValue as Fixture);
                    }
                }
            }
            else if (target is FixtureAssignment && propertyValue is Fixture)
            {
                // A fixture assignment reaches its zone through its parent, which the cast
                // requires to implement IZonable.
                Zone zone = ((IZonable)(target as FixtureAssignment).BelridorParent).AssociatedZone;
                if (zone != null)
                {
                    validate = ValidateLoadTypeCompatibilityForAssignedZoneControlUI(zone, ((propertyValue) as Fixture).LoadType) && ValidateVoltageCompatibilityForAssignedZoneControlUI(target as FixtureAssignment, (propertyValue) as Fixture);
                }
            }
            else if (target is Fixture)
            {
                if (propertyValue is LoadType)
                {
                    // A fixture's new load type is checked against every zone the fixture is
                    // assigned to, not just one.
                    validate = this.ValidateLoadTypeCompatibilityForAssignedZoneControlUI(target as Fixture, (LoadType)propertyValue);
                }
                else if (propertyValue is VoltageTypes)
                {
                    validate = ValidateVoltageCompatibilityForAssignedZoneControlUI(target as Fixture, (VoltageTypes)propertyValue);
                }
            }
            else if (target is FixtureGroup && this.PropertyName == "LoadType")
            {
                // The value is cast without a type test, so this branch relies on the LoadType
                // property only ever carrying a LoadType.
                LoadType loadTypeToSet = (LoadType)propertyValue;
                FixtureGroup fixtureGroup = target as FixtureGroup;
                // White-tunable groups split the requested load type into separate color and
                // intensity load types before checking.
                if (fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    if (!ValidateWhiteTuningFixtureGroup(fixtureGroup, loadTypeToSet))
                    {
                        return false;
                    }
                }
                else
                {
                // All returns false at the first failing fixture, and an empty group passes.
                validate = fixtureGroup.ObservableAssignedFixtures.All(fix => this.ValidateLoadTypeCompatibilityForAssignedZoneControlUI(fix, loadTypeToSet));
                }
            }
            else if (target is SwitchLeg && propertyValue is VoltageTypes)
            {
                // A switch leg's new voltage must suit the remote UIs of every zone reached by
                // each fixture on the leg; the first failure stops the loop.
                foreach (Fixture fixture in ((SwitchLeg)target).AssignedFixture)
                {
                    validate = ValidateVoltageCompatibilityForAssignedZoneControlUI(fixture, (VoltageTypes)propertyValue);
                    if (!validate)
                    {
                        break;
                    }
                }
            }

            return validate;
        }

        /// <summary>
        /// Derives the color-tuning and intensity load types from the requested one and checks each
        /// fixture against the matching type. ValidateRule with a Fixture target and a LoadType
        /// value takes the Fixture branch, so every zone the fixture is assigned to is checked.
        /// Intensity fixtures are examined only if all color-temperature fixtures pass.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;
            bool validate = true;
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            validate = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorTuningLoadType));
            if (validate)
            {
                validate = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => ValidateRule(fixture, intensityLoadType));
            }

            return validate;
        }

        /// <summary>
        /// Internal factory for the command-based rule; the property-based factory below is public.
        /// </summary>
        internal static ZoneCompatibleToRemoteMaestro Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ZoneCompatibleToRemoteMaestro(commandType, domainObjectType, errorMessageStringKey);
        }

        public static ZoneCompatibleToRemoteMaestro Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ZoneCompatibleToRemoteMaestro(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Checks every UI remotely assigned to the zone and returns false at the first
        /// incompatible one; a zone with no remote UIs passes.
        /// </summary>
        private bool ValidateLoadTypeCompatibilityForAssignedZoneControlUI(Zone target, LoadType newLoadType)
        {
            bool validate = true;
            foreach (ZoneControlUI zonecontrolUI in target.GetRemotelyAssignedZoneControlUIs())
            {
                validate = IsCompatibleLoadType(zonecontrolUI, newLoadType);
                if (!validate)
                {
                    return validate;
                }
            }

            return validate;
        }

        private bool ValidateLoadTypeCompatibilityForAssignedZoneControlUI(Fixture target, LoadType newLoadType)
        {
            bool validate = true;
            // Collects the remote UIs of every zone reached through the fixture's assignments,
            // skipping assignments whose parent has no associated zone; the list is built in full
            // before the loop starts.
            foreach (ZoneControlUI zonecontrolUI in target.GetAllFixtureAssignments().Where(p => (p.BelridorParent as IZonable).AssociatedZone != null).SelectMany(p => (p.BelridorParent as IZonable).AssociatedZone.GetRemotelyAssignedZoneControlUIs()).ToList())
            {
                validate = IsCompatibleLoadType(zonecontrolUI, newLoadType);
                if (!validate)
                {
                    return validate;
                }
            }

            return validate;
        }

        /// <summary>
        /// Validates the compatibility of a specified voltage type for all Zone Control UIs assigned to a fixture.
        /// </summary>
        /// <remarks>The method checks each Zone Control UI associated with the fixture's assigned
        /// zones to ensure compatibility with the provided voltage type. The validation is based on predefined
        /// compatibility criteria.</remarks>
        /// <param name="target">The fixture for which the voltage compatibility is being validated.</param>
        /// <param name="newVoltage">The voltage type to check compatibility against.</param>
        /// <returns><see langword="true"/> if the specified voltage type is compatible with all assigned Zone Control UIs;
        /// otherwise, <see langword="false"/>.</returns>
        private bool ValidateVoltageCompatibilityForAssignedZoneControlUI(Fixture target, VoltageTypes newVoltage)
        {
            bool validate = true;
            // Unlike the load-type overload, parents that do not implement IZonable are filtered
            // out by OfType instead of being cast.
            foreach (ZoneControlUI zonecontrolUI in target.GetAllFixtureAssignments()
                                         .Select(fa => (fa.BelridorParent))
                                         .OfType<IZonable>()
                                         .Where(z => z.AssociatedZone != null)
                                         .SelectMany(z => z.AssociatedZone.GetRemotelyAssignedZoneControlUIs()))
            {
                validate = IsCompitableVoltage(zonecontrolUI, newVoltage);
                if (!validate)
                {
                    return validate;
                }
            }

            return validate;
        }

        private bool ValidateVoltageCompatibilityForAssignedZoneControlUI(Zone target, Fixture newFixture)
        {
            bool validate = true;
            foreach (ZoneControlUI zonecontrolUI in target.GetRemotelyAssignedZoneControlUIs())
            {
                validate = IsCompitableVoltage(zonecontrolUI, newFixture.Voltage);
                if (!validate)
                {
                    // The per-UI voltage check sets only the error code, so the message for a
                    // zone/fixture mismatch is chosen here.
                    this.errorMessageStringKey = I18NConstants.MaestroAndZoneVoltageOrBalanceMismatch;
                    return validate;
                }
            }

            return validate;
        }

        private bool ValidateVoltageCompatibilityForAssignedZoneControlUI(FixtureAssignment target, Fixture newFixture)
        {
            bool validate = true;
            // If the assignment's parent is not IZonable or has no zone, the check passes.
            IZonable zonable = target.BelridorParent as IZonable;
            if (zonable != null && zonable.AssociatedZone != null)
            {
                foreach (ZoneControlUI zonecontrolUI in zonable.AssociatedZone.GetRemotelyAssignedZoneControlUIs())
                {
                    validate = IsCompitableVoltage(zonecontrolUI, newFixture.Voltage);
                    if (!validate)
                    {
                        this.errorMessageStringKey = I18NConstants.MaestroAndZoneVoltageOrBalanceMismatch;
                        return validate;
                    }
                }
            }

            return validate;
        }

        /// <summary>
        /// Remote dimmers and Darter devices accept only dimmable loads, and remote switches and
        /// Maestro devices accept only switched loads. NotApplicable passes for all of them, and
        /// any other device type accepts every load type.
        /// </summary>
        private bool IsCompatibleLoadType(ZoneControlUI zoneControlUI, LoadType loadType)
        {
            bool isCompatible = true;
            ControlStationDeviceType deviceType = Zone.GetControlStationDeviceType(zoneControlUI);
            if (deviceType == ControlStationDeviceType.RemoteDimmer || deviceType == ControlStationDeviceType.Darter)
            {
                isCompatible = loadType == LoadType.NotApplicable || loadType.IsLoadTypeDimmable();
            }
            else if (deviceType == ControlStationDeviceType.RemoteSwitch || deviceType == ControlStationDeviceType.Maestro)
            {
                isCompatible = loadType == LoadType.NotApplicable || loadType.IsLoadTypeSwitched();
            }

            if (!isCompatible)
            {
                // This resets the code even if an earlier voltage check on this instance had set a
                // voltage code.
                this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MAESTRO_CANNOT_BE_CONNECTED_TO_ZONE;
            }

            return isCompatible;
        }

        /// <summary>
        /// Compatible when at least one voltage in the device model's list also appears in the
        /// zone's Voltage collection; for example, a model list {A, B} and zone voltages {B} pass.
        /// Only remote dimmers or switches whose parent is a ControlStationDevice are checked; all
        /// others pass.
        /// </summary>
        private bool IsCompitableVoltage(ZoneControlUI zoneControlUI, Zone zone)
        {
            bool isCompatible = true;
            ControlStationDevice controlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;
            var deviceType = Zone.GetControlStationDeviceType(zoneControlUI);
            if (controlStationDevice != null && deviceType.IsRemoteDimmerOrSwitch())
            {
                isCompatible = controlStationDevice.ModelInfo.VoltageTypeList.Any(voltagetype => zone.Voltage.Contains(voltagetype));
            }

            if (!isCompatible)
            {
                // Unlike the other voltage overloads, this one sets both the message and the code.
                this.errorMessageStringKey = I18NConstants.MessageErrorBalanceIssue;
                this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZONE_IS_NOT_COMPATIBLE_WITH_MAESTRO;
            }

            return isCompatible;
        }

        private bool IsCompitableVoltage(ZoneControlUI zoneControlUI, VoltageTypes newVoltageType)
        {
            bool isCompatible = true;
            ControlStationDevice controlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;
            var deviceType = Zone.GetControlStationDeviceType(zoneControlUI);
            if (controlStationDevice != null && deviceType.IsRemoteDimmerOrSwitch())
            {
                // A single new voltage must be listed exactly in the device model's supported
                // voltages.
                isCompatible = controlStationDevice.ModelInfo.VoltageTypeList.Contains(newVoltageType);
            }

            if (!isCompatible)
            {
                this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZONE_IS_NOT_COMPATIBLE_WITH_MAESTRO;
            }

            return isCompatible;
        }

        private bool IsCompitableVoltage(ChangeModelInfoForDeviceCommand changeModelInfoForDeviceCommand, ControlStationDevice controlStationDevice)
        {
            bool isCompatible = true;
            // The device type is read from the new model info, so the check applies only when the
            // device is becoming a remote Maestro or remote Darter.
            var deviceType = changeModelInfoForDeviceCommand.NewModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            if (deviceType.IsRemoteMaestro() || deviceType.IsRemoteDarter())
            {
                // The first child UI's assigned zone stands for the device; with no assigned zone
                // the model change passes.
                Zone zone = controlStationDevice.ChildZoneControlUIs[0].AssignedZone;
                if (zone != null)
                {
                    isCompatible = changeModelInfoForDeviceCommand.NewModelInfo.VoltageTypeList.Any(voltagetype => zone.Voltage.Contains(voltagetype));
                }
            }

            if (!isCompatible)
            {
                this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZONE_IS_NOT_COMPATIBLE_WITH_MAESTRO;
            }

            return isCompatible;
        }

        /// <summary>
        /// A child that is not a ZoneControlUI passes. Otherwise the load type is checked first,
        /// and the voltage check runs only if the load type is compatible.
        /// </summary>
        private bool ValidateRuleZoneCompatibleToRemoteMaestro(AssignItemCommand assignItemCommand, Zone zone)
        {
            bool validate = true;
            ZoneControlUI zonecontrolUI = assignItemCommand.Child as ZoneControlUI;
            if (zonecontrolUI != null)
            {
                validate = IsCompatibleLoadType(zonecontrolUI, zone.LoadType) && IsCompitableVoltage(zonecontrolUI, zone);
            }

            return validate;
        }
    }
}
