/*
 * Decides whether a command or a property edit may go ahead when emergency and normal lighting
 * loads would meet on the same controller, sensor, switch leg or zone. There are two entry points:
 * the command overload dispatches on command type and target type, and the property overload
 * dispatches on target type and PropertyName. Both funnel into shared checks such as
 * IsLoadCompatible, ValidateFixture, ValidateZoneForMixedLoads, CanMerge and
 * CanSetEmergencyStatus. These build candidate ZoneParameters or compare emergency flags. A
 * recurring test treats a device as emergency-sensed when any associated sensor is an emergency
 * lighting sensor that is not a fire alarm interface.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

#endregion

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// LUTELICompatibleDeviceRule.
    /// This business rule is to check whether load is compatible with LUTELI.
    /// All connected switch legs's fixture type are checked whether it's compatible with LUTELI loads.
    /// </summary>
    internal class LUTELICompatibleDeviceRule : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Construcotr
        /// </summary>
        /// <param name="domainObjectType">The type of the domain object being validated</param>
        /// <param name="commandType">An indication of whether the business rule check is being validated.</param>
        /// <param name="errorMessageStringKey">
        /// The <see cref="I18NStringKey">I18NStringKey</see> for the error message if it is an error, 
        /// or the <see cref="I18NStringKey">I18NStringKey</see> for the caution message if the 
        /// business rule is a caution.
        /// </param>
        private LUTELICompatibleDeviceRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors tag failures with the same error code, so every rejection from
            // this rule reports LUTELILoadNotCompatible, whatever message key is used.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LUTELILoadNotCompatible;
        }

        /// <summary>
        /// Create a instance of LUTELICompatibleDeviceRule
        /// </summary>
        /// <param name="domainObjectType">The type of the domain object being validated</param>
        /// <param name="commandType">The type of command to be validated</param>
        /// <param name="errorMessageStringKey">
        /// The <see cref="I18NStringKey">I18NStringKey</see> for the error message if it is an error, 
        /// or the <see cref="I18NStringKey">I18NStringKey</see> for the caution message if the 
        /// business rule is a caution.
        /// </param>
        public static LUTELICompatibleDeviceRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Factory for the command-validation form; the instance is later driven through
            // ValidateRule(ICommand, IDomainObject).
            return new LUTELICompatibleDeviceRule(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Construcotr
        /// </summary>
        /// <param name="domainObjectType">The type of the domain object being validated</param>
        /// <param name="propertyName">The name of the propety of the domain object being validated</param>
        /// <param name="errorMessageStringKey">
        /// The <see cref="I18NStringKey">I18NStringKey</see> for the error message if it is an error, 
        /// or the <see cref="I18NStringKey">I18NStringKey</see> for the caution message if the 
        /// business rule is a caution.
        /// </param>
        private LUTELICompatibleDeviceRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The property form passes propertyName to the base, and ValidateRule(IDomainObject,
            // object) then reads it back as this.PropertyName to choose a branch.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LUTELILoadNotCompatible;
        }

        /// <summary>
        /// Create a instance of LUTELICompatibleDeviceRule
        /// </summary>
        /// <param name="domainObjectType">The type of the domain object being validated</param>
        /// <param name="propertyName">The name of the propety of the domain object being validated</param>
        /// <param name="errorMessageStringKey">
        /// The <see cref="I18NStringKey">I18NStringKey</see> for the error message if it is an error, 
        /// or the <see cref="I18NStringKey">I18NStringKey</see> for the caution message if the 
        /// business rule is a caution.
        /// </param>
        public static LUTELICompatibleDeviceRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Factory for the property-validation form, used when a single property of the given
            // domain object type is about to change.
            return new LUTELICompatibleDeviceRule(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        /// <summary>
        /// Validate the rule
        /// </summary>
        /// <param name="command">The command that will be executed.</param>
        /// <param name="target">The target domain object of the command that will be executed.</param>
        /// <returns>Returns true if the rule is valid; otherwise returns false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Only product types for which IsQuantumOrStandAloneOrMyRoomProduct holds are checked;
            // every other product passes unconditionally.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                return true;
            }

            // Stays true for any command or target combination that no branch below handles, so
            // unknown commands never fail this rule.
            bool isValid = true;

            if (command is AssignItemCommand)
            {
                var assignCommand = (AssignItemCommand)command;
                // When the assign command asks not to pre-validate all rules, this rule passes
                // without looking at the child.
                if (!assignCommand.PreValidateAllRules)
                {
                    return true;
                }

                if (target is Sensor)
                {
                    // The child is cast with as, so a child that is not a DeviceSensorAssociation
                    // arrives as null, and CanAssignTelneriaEliOnSensor then returns true.
                    isValid = this.CanAssignTelneriaEliOnSensor((Sensor)target, assignCommand.Child as DeviceSensorAssociation);
                }
                else if (target is Zone)
                {
                    if (assignCommand.Child is ZoneControlUI)
                    {
                        var zoneCtrlUI = (ZoneControlUI)assignCommand.Child;
                        var zone = (Zone)target;
                        // The device owning the zone control UI supplies the emergency controller
                        // and sensor state that the zone's loads are checked against.
                        var device = (DomainDeviceBase)zoneCtrlUI.BelridorParent;
                        if (device != null)
                        {
                            isValid = this.IsZoneCompatible(zone, zoneCtrlUI, device);
                        }
                    }
                }
                else if (target is SwitchLegController)
                {
                    var switchLeg = assignCommand.Child as SwitchLeg;
                    var switchLegController = (SwitchLegController)target;
                    var device = switchLegController.BelridorParent as DomainDeviceBase;
                    if (switchLeg != null && device != null)
                    {
                        // The leg needs checking only if the device carries an emergency lighting
                        // sensor (fire alarm interfaces excluded), or if it is a manually added
                        // emergency controller and the leg's load type supports emergency mode.
                        if ((device.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor))) ||
                            (!device.IsAutoAddedWithLoad && device.IsEmergencyController && switchLeg.LoadType.SupportsEmergencyMode()))
                        {
                            // Mixed emergency fixtures always fail here. On a triac controller a
                            // non-smart leg also fails unless it is in emergency mode or a load
                            // interface lets the controller drive it as a normal load.
                            if (switchLeg.ContainsMixedEmergencyFixtures || (switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && !switchLeg.IsSmartLoad && !IsNormalLoadCompatibleWithEmergencyController(switchLegController, switchLeg)))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (target is Fixture)
                {
                    var swF = assignCommand.Child as SwitchLegFixtureAssignment;
                    var fixture = target as Fixture;
                    // A missing or non-switch-leg child passes; otherwise the fixture is checked
                    // as the new fixture for that assignment.
                    isValid = swF == null || this.CheckFixtureAssignmentOnFixtureCompatibility(fixture, swF);
                }
            }
            else if (command is UpdateLoadInterfaceForDeviceCommand)
            {
                var updateLoadInterfaceCommand = (UpdateLoadInterfaceForDeviceCommand)command;

                if (target is ControlStationDevice)
                {
                    var device = (ControlStationDevice)target;
                    // Finds the zone control UI whose switch-leg controller sits on the output
                    // number the load interface update targets.
                    var zCtrlUi = device.ObservableZoneControlUIs.FirstOrDefault(zcui => zcui.AssociatedSwitchLegController != null && zcui.AssociatedSwitchLegController.OutputNumber == updateLoadInterfaceCommand.OutputNumber);

                    // Only a live smart-load zone is examined here; any other zone falls through
                    // with isValid still true.
                    if (zCtrlUi != null && zCtrlUi.AssignedZone != null && !zCtrlUi.AssignedZone.IsDeleted && zCtrlUi.AssignedZone.IsSmartLoadZone())
                    {
                        if (device.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor)) || (!device.IsAutoAddedWithLoad && device.IsEmergencyController && zCtrlUi.AssignedZone.LoadTypes.Any(loadType => loadType.SupportsEmergencyMode())))
                        {
                            // Passes when the zone's first switch leg is already in emergency
                            // mode, or when both the device model and the new load interface allow
                            // a normal load to be controlled by an emergency controller.
                            return (zCtrlUi.AssignedZone.GetAssignedSwitchLegs().First().EmergencyModeType.IsEmergencyModeType() || (device.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency() && updateLoadInterfaceCommand.LoadInterface != null && updateLoadInterfaceCommand.LoadInterface.CanControlNormalLoadWithEmergencyController()));
                        }
                    }
                }
            }
            else if (command is UpdateBallastInterfaceForDeviceCommand)
            {
                var updateBallastInterfaceCommand = (UpdateBallastInterfaceForDeviceCommand)command;

                // Needs a zone that still exists; a deleted or missing zone leaves the update
                // unchecked.
                if ((target is ControlStationDevice) && (updateBallastInterfaceCommand.ZoneToUpdate != null && !updateBallastInterfaceCommand.ZoneToUpdate.IsDeleted))
                {
                    var device = (ControlStationDevice)target;
                    var zCtrlUi = updateBallastInterfaceCommand.ZoneToUpdate.LocallyAssignedZoneControlUI;
                    if (zCtrlUi != null)
                    {
                        // Only the removal of a ballast interface (null) from a manually added
                        // emergency controller is checked, and only on a model that can control
                        // normal loads through an interface.
                        if (updateBallastInterfaceCommand.BallastInterface == null && device.IsEmergencyController && !device.IsAutoAddedWithLoad && device.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency())
                        {
                            if (zCtrlUi.AssignedZone.LoadTypes.Any(loadType => loadType.SupportsEmergencyMode()))
                            {
                                // Once the interface is removed, an emergency-capable zone passes
                                // only if its first switch leg is in emergency mode.
                                return (zCtrlUi.AssignedZone.GetAssignedSwitchLegs().First().EmergencyModeType.IsEmergencyModeType());
                            }
                        }
                    }
                }
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                var updateCommand = (UpdateAssignedFixtureCommand)command;
                // The target is cast directly, so this command is expected to target a Zone.
                var zone = (Zone)target;
                // Fixture groups and smart-load fixtures are not checked for this command; only a
                // single non-smart fixture is.
                if (!(updateCommand.NewFixtureObject is FixtureGroup))
                {
                    if (updateCommand.NewFixtureObject is Fixture)
                    {
                        Fixture newFixture = (Fixture)updateCommand.NewFixtureObject;
                        if (!newFixture.IsSmartLoadFixture)
                        {
                            if (updateCommand.IsCompleteZoneSelectedForReplacement)
                            {
                                // The zone-level compatibility check runs only when the whole zone
                                // is being replaced; partial replacements skip it and go straight
                                // to the mixed-load check.
                                isValid = this.ValidateAssigningFixtureOnZone(zone, newFixture);
                            }

                            if (isValid)
                            {
                                // The switch legs affected are the parents of the fixture
                                // assignments being updated, and the mixed-load check runs against
                                // the new fixture's load type.
                                var switchlegs = updateCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent);
                                isValid = this.ValidateZoneForMixedLoads(zone, switchlegs, newFixture.LoadType);
                            }
                        }
                    }
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                var updateCommand = (UpdateMultiZoneFixtureAssignmentCommand)command as UpdateMultiZoneFixtureAssignmentCommand;
                if (updateCommand.NewFixtureObject is FixtureGroup)
                {
                    // A fixture group is validated if at least one of its fixtures is non-smart;
                    // an all-smart group passes.
                    if (((FixtureGroup)updateCommand.NewFixtureObject).GetAssignedFixtures().Any(fixture => !fixture.IsSmartLoadFixture))
                    {
                        isValid = this.ValidateForUpdateMultiZoneCommand(updateCommand);
                    }
                }
                else if (updateCommand.NewFixtureObject is Fixture && !((Fixture)updateCommand.NewFixtureObject).IsSmartLoadFixture)
                {
                    isValid = this.ValidateForUpdateMultiZoneCommand(updateCommand);
                }
            }
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                var whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // Each fixture takes the tuning data entry for its white-tune fixture type, so
                    // colour and intensity fixtures in the group can get different values.
                    var data = whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                    // The candidate power is lamp count times lamp wattage; for example 2 lamps at
                    // 32 W gives 64.
                    var powerToSet = data.LampQuantity * data.LampWattage;
                    var voltageToSet = data.VoltageType;
                    var loadTypeToSet = data.LoadType;
                    ModelInfo ballastInfoToSet = null;
                    if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastProperties)
                    {
                        // The current ballast is carried forward only when the fixture's load
                        // properties are ballast-based; otherwise null is validated.
                        ballastInfoToSet = fixture.BallastInfo;
                    }

                    if (data.LoadType != fixture.LoadType)
                    {
                        var ballasModelInterfacePair = BallastCalculator.GetDefaultBallastForLoadType(loadTypeToSet);
                        // When the tuning data changes the load type, the default ballast for the
                        // new type replaces the current one. If no default pair exists, the
                        // ballast becomes null.
                        ballastInfoToSet = ballasModelInterfacePair?.ModelInfo;
                    }

                    if (!ValidateFixture(fixture, powerToSet, voltageToSet, loadTypeToSet, ballastInfoToSet))
                    {
                        isValid = false;
                        // The first fixture that fails decides the result, and the remaining
                        // fixtures are not examined.
                        break;
                    }
                }
            }
            else if (command is ReconnectDeviceSensorAssociationCommand)
            {
                var reconnectCommand = (ReconnectDeviceSensorAssociationCommand)command;
                if (reconnectCommand.SensorToReconnect != null)
                {
                    // A reconnect moves the sensor onto the target connection, so the sensor is
                    // first checked against that target.
                    isValid = this.CanAssignTelneriaEliOnSensor((Sensor)reconnectCommand.SensorToReconnect, reconnectCommand.TargetConnection);
                    if (isValid && reconnectCommand.TargetConnection.AssociatedSensor != null)
                    {
                        // If the target connection already holds a sensor, that sensor is assumed
                        // to move to the source connection, so it is checked there too; the order
                        // makes the second check depend on the first passing.
                        isValid = this.CanAssignTelneriaEliOnSensor(reconnectCommand.TargetConnection.AssociatedSensor, reconnectCommand.SourceConnection);
                    }
                }
            }
            else if (command is SetEmergencyLevelForSwitchLegAndGraphicalItem && target is SwitchLeg)
            {
                var switchLeg = target as SwitchLeg;
                if (switchLeg != null)
                {
                    // Parameter 0 carries the graphical objects being updated and parameter 2 the
                    // emergency mode type they will receive.
                    isValid = this.CanAssignOnMixedLoads(switchLeg, command.CommandParameters[0] as List<GraphicalObjectBase>, (EmergencyModeType)command.CommandParameters[2]);
                }
            }
            else if (command is AssignToLinkCommand && target is SwitchLeg)
            {
                var link = (command as AssignToLinkCommand).Link;
                var switchLeg = target as SwitchLeg;
                // The device owning the link's connection is the one that will drive the switch
                // leg.
                var device = link.ConnectionOwner as DomainDeviceBase;

                if (device != null)
                {
                    if (device.ModelInfo.IsEcoPowPakFixtureControllerDevice())
                    {
                        // On a model for which IsEcoPowPakFixtureControllerDevice holds, the
                        // device's emergency status must equal the leg's emergency mode, and the
                        // leg must not mix emergency and normal fixtures.
                        return device.IsEmergencyController == switchLeg.EmergencyModeType.IsEmergencyModeType() && !switchLeg.ContainsMixedEmergencyFixtures;
                    }
                    else if (!device.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor)))
                    {
                        // A device with no emergency lighting sensor accepts the leg when it is
                        // auto-added with the load, is not an emergency controller, or the leg's
                        // load type cannot run in emergency mode.
                        if (device.IsAutoAddedWithLoad || !device.IsEmergencyController || !switchLeg.LoadType.SupportsEmergencyMode())
                        {
                            return true;
                        }
                    }

                    // All other cases still reject a leg that mixes emergency and normal fixtures.
                    return !switchLeg.ContainsMixedEmergencyFixtures;
                }
            }
            else if (command is MergeLoadCommand && target is SwitchLeg)
            {
                var source = ((MergeLoadCommand)command).Source;
                var destination = (SwitchLeg)target;
                // The merge is judged against the destination leg's controlling device.
                isValid = this.CanMergeLoads(source, destination);
            }
            else if (command is MoveChildCommand && target is SwitchLeg)
            {
                // A moved child leaves its parent switch leg and joins the target, so the move is
                // checked as a merge of the parent into the target.
                var source = ((MoveChildCommand)command).Child.BelridorParent as SwitchLeg;
                var destination = (SwitchLeg)target;
                isValid = this.CanMergeLoads(source, destination);
            }
            else if (command is MergeSwitchLegGroupCommand && target is SwitchLegGroup)
            {
                var source = ((MergeSwitchLegGroupCommand)command).Source;
                var destination = (SwitchLegGroup)target;
                // Switch legs in the two groups are compared pairwise by position.
                isValid = this.CanMergeSwitchlegGroups(source, destination);
            }

            return isValid;
        }

        /// <summary>
        /// Check legacy device is normal load compatible to controller.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>True if normal load is compatible with LUTELI for device.</returns>
        private static bool IsNormalLoadCompatibleWithEmergencyController(DomainDeviceBase device)
        {
            // Every switch-leg controller with an assigned leg must pass, and empty controllers
            // are ignored. A device with no controllers, or with only empty ones, yields true.
            return device.GetSwitchLegControllers().All(slc => slc.AssignedSwitchLeg == null || IsNormalLoadCompatibleWithEmergencyController(slc, slc.AssignedSwitchLeg));
        }
        
        /// <summary>
        /// Check whether the normal switchleg is compatible with LUTELI.
        /// </summary>
        /// <param name="switchLegController">SwitchLegController.</param>
        /// <param name="switchLeg">SwitchLeg.</param>
        /// <returns>True if switchleg is compatible with LUTELI.</returns>
        private static bool IsNormalLoadCompatibleWithEmergencyController(SwitchLegController switchLegController, SwitchLeg switchLeg)
        {
            // A leg already in emergency mode passes at once; only a normal leg needs its zone
            // parameters checked against an interface.
            return switchLeg.EmergencyModeType.IsEmergencyModeType() || IsNormalLoadCompatibleWithEmergencyController(switchLegController, switchLeg.GetZoneParameters());
        }

        /// <summary>
        /// Check switchleg load properties match for both device and interface.
        /// </summary>
        /// <param name="switchLegController">SwitchLegController.</param>
        /// <param name="zoneParameters">ZoneParameters.</param>
        /// <returns>True if switchleg is compatible with interface.</returns>
        private static bool IsNormalLoadCompatibleWithEmergencyController(SwitchLegController switchLegController, ZoneParameters zoneParameters)
        {
            bool isLocallyAssigned = false;
            DomainDeviceBase device = switchLegController.BelridorParent as DomainDeviceBase;
            Enclosure enclosure = device.BelridorParent as Enclosure;

            // Devices in a generic panel enclosure are always treated as compatible.
            if (enclosure != null && enclosure.IsGenericPanel)
            {
                return true;
            }

            // Only models that can control normal loads through an interface can pass; every other
            // model leaves isLocallyAssigned false and so fails.
            if (device.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency())
            {
                DeviceParameters dp = device.GetDeviceParameters();
                if (dp.DeviceProperties.Keys.Contains(switchLegController.OutputNumber))
                {
                    // The candidate zone parameters are placed under this controller's output
                    // number, replacing any entry already there, so the calculation reflects the
                    // proposed load and not the current one.
                    dp.DeviceProperties[switchLegController.OutputNumber] = zoneParameters;
                }
                else
                {
                    dp.DeviceProperties.Add(switchLegController.OutputNumber, zoneParameters);
                }

                // The multi-switch-leg calculator returns interface results keyed by output
                // number, using the device's own power-limit check.
                Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> calculations = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(dp, device.CheckPowerLimitsForLoadInterface);
                if (calculations.ContainsKey(switchLegController.OutputNumber))
                {
                    // The output passes if any calculated interface for it is non-null and can
                    // drive a normal load under an emergency controller; an output missing from
                    // the results fails.
                    isLocallyAssigned = calculations[switchLegController.OutputNumber].Select(result => result.LoadInterfaceModelInfo).Any(intrfc => intrfc != null && intrfc.CanControlNormalLoadWithEmergencyController());
                }
            }

            return isLocallyAssigned;
        }

        /// <summary>
        /// Check load compatibility for update multi fixture command
        /// </summary>
        /// <param name="updateCommand">Update multizone fixture assignment command</param>
        /// <returns>Indicate whether validation passed or not</returns>
        private bool ValidateForUpdateMultiZoneCommand(UpdateMultiZoneFixtureAssignmentCommand updateCommand)
        {
            bool isValid = true;
            // Each mapping entry is a zone key with its switch legs. Both the per-leg check and
            // the zone mixed-load check must pass before the next zone is examined.
            foreach (var zoneToSwitchlegMap in updateCommand.ZoneToSwitchLegsMapping)
            {
                Zone zone = zoneToSwitchlegMap.Key;
                foreach (var switchleg in zoneToSwitchlegMap)
                {
                    // Legs for which the command supplies no new fixture are skipped in the
                    // per-leg check.
                    Fixture updatingFixture = updateCommand.GetNewFixture(switchleg);
                    if (updatingFixture != null)
                    {
                        // The new fixture is applied in place of the leg's first fixture
                        // assignment to build the candidate parameters.
                        ZoneParameters zp = CreateZoneParametersForChangedFixture(updatingFixture, switchleg.ObservableFixtureAssignments.First());
                        if (!IsLoadCompatible(switchleg, zp))
                        {
                            isValid = false;
                            break;
                        }
                    }
                }

                if (isValid)
                {
                    // The new load type is taken from the zone's first leg; a null means the load
                    // type does not change, so the mixed-load check is skipped.
                    var updatingLoadType = updateCommand.GetNewLoadType(zoneToSwitchlegMap.First());
                    if (updatingLoadType != null)
                    {
                        isValid = ValidateZoneForMixedLoads(zone, zoneToSwitchlegMap.ToList(), updatingLoadType.Value);
                    }
                }

                if (!isValid)
                {
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Check if the switchlegs being updated result in a zone with mixed loads
        /// </summary>
        /// <param name="zone">Zone</param>
        /// <param name="switchlegsToUpdate">Switchlegs on the zone for which properties being changed</param>
        /// <param name="loadType">Load type being updated for the switchlegs</param>
        /// <returns>Indicate whether validation passed or not</returns>
        private bool ValidateZoneForMixedLoads(Zone zone, IEnumerable<SwitchLeg> switchlegsToUpdate, LoadType loadType)
        {
            bool isValid = true;

            // Only applies when the change would delete switch legs going from smart to non-smart,
            // the zone has more than one leg, and the zone is not a PowerPack zone.
            if (zone != null && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchlegsToUpdate, loadType)
                && zone.GetAssignedSwitchLegs().Count() > 1 && zone.ControlType != ControlType.PowerPack)
            {
                var firstSwitchLeg = switchlegsToUpdate.First();
                // The emergency status comes from the communications master of the first updated
                // leg's zonable controller; a leg with no such controller passes.
                if (firstSwitchLeg.ZonableControllerAssignedTo != null &&
                    firstSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.IsEmergencyController)
                {
                    bool hasNormalSwitchLegs = switchlegsToUpdate.Any(s => s.EmergencyModeType == EmergencyModeType.Normal);
                        // Fails only when the updated legs include both Normal and non-Normal
                        // emergency modes. For example, one Normal leg and one emergency leg fail,
                        // while two Normal legs pass.
                        if (hasNormalSwitchLegs && switchlegsToUpdate.Any(s => s.EmergencyModeType != EmergencyModeType.Normal))
                        {
                            isValid = false;
                        }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Check whether the specified device can assign LUTELI on sensor.
        /// </summary>
        /// <param name="sensor">Sensor.</param>
        /// <param name="deviceSensorAssociation">Association device.</param>
        /// <returns>True if assigning LUTELI on sensor is allowed</returns>
        /// <exception cref="PreValidationException">Indicate a exception.</exception>
        private bool CanAssignTelneriaEliOnSensor(Sensor sensor, DeviceSensorAssociation deviceSensorAssociation)
        {
            bool canAssign = true;
           
            // Either argument being null means there is nothing to check, and the assignment is
            // allowed.
            if (sensor != null && deviceSensorAssociation != null)
            {
                DomainDeviceBase device = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
                // Only emergency lighting sensors are restricted; every other sensor type may be
                // assigned freely.
                if (sensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors)
                {
                    ControlStationDevice ctrlstationDevice = device as ControlStationDevice;
                    // Emergency backpack enclosures are exempt from the controller checks below.
                    bool isEmergencyBackpack = device.ModelInfo.EnclosureInfo != null && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.EmergencyBackpack;

                    // A Dvrf control station that already has any wired sensor among its assigned
                    // sensors rejects the emergency sensor outright, by throwing rather than by
                    // returning false.
                    if (ctrlstationDevice != null && ctrlstationDevice.DeviceFamilyType == DeviceFamily.Dvrf && ctrlstationDevice.GetAssignedSensors(SensorTypes.None, false).Any(s => s.IsWiredSensor()))
                    {
                        // The localized current-device name fills the warning message carried by
                        // the exception.
                        string currentDeviceName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S_CurrentDevice_Name, I18NManager.CurrentUICulture);
                        throw new PreValidationException(I18NStringKey.SV_TelneriaEliSensor_Integration_Warning, BusinessRulesErrorCodeEnum.LUTELILoadNotCompatible, currentDeviceName);
                    }
                    else if (!isEmergencyBackpack && !DomainObjectUtilities.IsSensorFireAlarmInterface(sensor))
                    {
                        // A non-backpack device accepting a non-fire-alarm emergency sensor must
                        // be an emergency controller, its non-smart normal loads must be
                        // interface-compatible, and none of its switch legs may mix emergency and
                        // normal fixtures.
                        if (!device.IsEmergencyController || 
                            (device.IsAnyNonSmartNonEmergencyLoadAssigned && !IsNormalLoadCompatibleWithEmergencyController(device)) || 
                            (device.GetAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures)))
                        {
                            canAssign = false;
                        }
                    }
                }
            }

            return canAssign;
        }

        /// <summary>
        /// Check compatibility with zone and device. 
        /// </summary>
        /// <param name="zone">Target zone object.</param>
        /// <param name="zoneControlUI">ZoneControlUI.</param>
        /// <param name="device">Device.</param>
        /// <returns>True if load compatible.</returns>
        private bool IsZoneCompatible(Zone zone, ZoneControlUI zoneControlUI, DomainDeviceBase device)
        {
            bool isTriac = false;
            if (zoneControlUI != null)
            {
                // Treated as triac only for a local zone on a triac controller with exactly one
                // switch leg. That leg's first fixture must be non-smart, and the zone's first
                // emergency mode must not be emergency.
                isTriac = !zoneControlUI.IsRemoteZone && zoneControlUI.AssociatedSwitchLegController != null && zoneControlUI.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController
                    && zone.GetAssignedSwitchLegs().Count() == 1 && !zone.GetAssignedSwitchLegs().First().GetFixtureAssignments()[0].AssignedFixture.IsSmartLoadFixture && !zone.EmergencyModeType[0].IsEmergencyModeType();
            }

            // The device counts as emergency-controlling if it is flagged as an emergency
            // controller or carries a non-fire-alarm emergency lighting sensor.
            bool isTelneriaEli = device.IsEmergencyController || device.GetDeviceSensorAssociations().Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor));

            // While a paste is in progress, smart-load zones skip these checks; all other cases
            // are checked.
            if (!ClipboardContext.Instance.IsPasteInProgress || !zone.IsSmartLoadZone())
            {
                if (isTelneriaEli)
                {
                    // An emergency-controlling device rejects any zone whose switch legs mix
                    // emergency and normal fixtures.
                    if (zone.GetAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures))
                    {
                        return false;
                    }
                }

                // For a single normal non-smart triac load on a manually added emergency device,
                // an emergency-capable zone passes only if an interface lets the controller drive
                // that load.
                if (isTriac && !device.IsAutoAddedWithLoad && isTelneriaEli && zone.LoadTypes.Any(loadType => loadType.SupportsEmergencyMode()) && !IsNormalLoadCompatibleWithEmergencyController(zoneControlUI.AssociatedSwitchLegController, zone.GetAssignedSwitchLegs().First()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get switch leg controller of specified switch leg.
        /// </summary>
        /// <param name="parentSwitchLeg">SwitchLeg.</param>
        /// <returns>Return a SwitchLegController.</returns>
        private static SwitchLegController GetSwitchLegController(SwitchLeg parentSwitchLeg)
        {
            SwitchLegController switchLegController;

            // In MyRoom products a smart-load leg whose zone has a local zone control UI is
            // controlled through that first UI's switch-leg controller, not the leg's own
            // assignment.
            if (parentSwitchLeg.IsSmartLoad && GulliverConfiguration.Instance.ProductType == ProductType.MyRoom && parentSwitchLeg.AssociatedZone != null && parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && !parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone)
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
        /// Returns the device that actually drives the leg's load. Legs with a ballast link resolve
        /// to the zonable controller's communications master, and other legs to the controller's
        /// parent device. A leg with neither gives null.
        /// </summary>
        private static DomainDeviceBase GetControllerDeviceForSwitchleg(SwitchLeg parentSwitchLeg)
        {
            DomainDeviceBase device = null;
            if(parentSwitchLeg.AssociatedBallastLink != null)
            {
                device = parentSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
            }
            else if(parentSwitchLeg.ZonableControllerAssignedTo != null)
            {
                device = parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
            }

            return device;
        }
        #region Pre Dispatch Business Rule Checks for MyLinc

        /// <summary>
        /// Validate the rule
        /// </summary>
        /// <param name="target">The target domain object for the command that will be validated.</param>
        /// <param name="propertyValue">The target value for the property of the domain object that will be validated.</param>
        /// <returns>Returns true if the rule is valid; otherwise returns false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Outside the supported product types, property edits pass without checks.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                return true;
            if (target is DomainDeviceBase)
            {
                // On a device, only the IsEmergencyController property is checked, against the
                // value being set.
                if (this.PropertyName == "IsEmergencyController")
                {
                    var device = (DomainDeviceBase)target;
                    var isTryingToSetEmergency = (bool)propertyValue;
                    return this.CanSetEmergencyStatus(device, isTryingToSetEmergency);
                }
            }
            else if (target is Sensor)
            {
                var sensor = target as Sensor;
                var isEmergency = (bool?)propertyValue;
                // Triggers only for emergency lighting sensors whose emergency value is being set
                // to null or false; every associated device must still accept the sensor.
                if (sensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && (!isEmergency.HasValue || !isEmergency.Value))
                {
                    foreach (var deviceSensorAssociation in sensor.ObservableAssignedDeviceSensorAssociation)
                    {
                        var device = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
                        // Devices in emergency backpack enclosures are skipped.
                        if (device.ModelInfo.EnclosureInfo == null || device.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.EmergencyBackpack)
                        {
                            // A device passes only if its non-smart normal loads are absent or
                            // interface-compatible, it is an emergency controller, and none of its
                            // legs mix emergency and normal fixtures; any other outcome fails the
                            // whole edit.
                            if (!device.IsAnyNonSmartNonEmergencyLoadAssigned || IsNormalLoadCompatibleWithEmergencyController(device))
                            {
                                if (device.IsEmergencyController)
                                {
                                    if (!device.GetAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures))
                                    {
                                        continue;
                                    }
                                }
                            }

                            isValid = false;
                            break;
                        }
                    }
                }
            }
            else if (target is SwitchLeg)
            {
                var switchLeg = (SwitchLeg)target;
                if (this.PropertyName == "Voltage")
                {
                    var voltageToSet = (VoltageTypes)propertyValue;

                    // At the new voltage, each fixture on the leg is validated with its own
                    // wattage, load type and (when ballast-based) ballast, and the first failure
                    // rejects the change.
                    foreach (var fixture in switchLeg.ChildFixtureAssignments.Select(fa => fa.AssignedFixture))
                    {
                        var powerToSet = fixture.FixtureWattage;
                        var loadTypeToSet = fixture.LoadType;
                        ModelInfo ballastInfoToSet = null;
                        if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastProperties)
                        {
                            ballastInfoToSet = fixture.BallastInfo;
                        }

                        if (!ValidateFixture(fixture, powerToSet, voltageToSet, loadTypeToSet, ballastInfoToSet))
                        {
                            return false;
                        }
                    }
                }
                else if (this.PropertyName == "EmergencyModeType") // validate on change in emergency mode of switchleg
                {
                    var emergencyModeType = (EmergencyModeType)propertyValue;
                    if (switchLeg.IsAssignedToSwitchLegController)
                    {
                        // The leg is assigned to a switch-leg controller here, so its zonable
                        // controller's parent is taken as the controlling device.
                        var device = (DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                        var deviceForLoadInterface = GetControllerDeviceForSwitchleg(switchLeg);
                        if (deviceForLoadInterface != null && deviceForLoadInterface.ModelInfo.IsEcoPowPakFixtureControllerDevice())
                        {
                            // On a model for which IsEcoPowPakFixtureControllerDevice holds, the
                            // new emergency mode must match the device's emergency status exactly.
                            return emergencyModeType.IsEmergencyModeType() == deviceForLoadInterface.IsEmergencyController;
                        }

                        if (device.GetDeviceSensorAssociations().Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor)))
                        {
                            // On a device with a non-fire-alarm emergency lighting sensor,
                            // switching the leg to a normal mode requires an interface-compatible
                            // load.
                            if (!emergencyModeType.IsEmergencyModeType() && !IsNormalLoadCompatibleWithEmergencyController(switchLeg.SwitchLegControllerAssignedTo, switchLeg.GetZoneParameters()))
                            {
                                return false;
                            }
                        }

                        if (!emergencyModeType.IsEmergencyModeType() && !switchLeg.IsSmartLoad && !device.IsAutoAddedWithLoad && switchLeg.LoadType.SupportsEmergencyMode())
                        {
                            // When ELCDs are not available, or the project preference explicitly
                            // disallows them, a normal non-smart leg is accepted without further
                            // checks.
                            if (!ELCDCalculator.AreELCDsAvailable() || (Project.Fetch().AreELCDsAllowedInProjectPreference.HasValue && !Project.Fetch().AreELCDsAllowedInProjectPreference.Value))
                                return true;
                            // Otherwise the normal leg passes on a non-emergency controller, or
                            // when an interface lets the emergency controller drive it.
                            return !device.IsEmergencyController || IsNormalLoadCompatibleWithEmergencyController(switchLeg.SwitchLegControllerAssignedTo, switchLeg.GetZoneParameters());
                        }
                    }
                }
            }
            else if (target is Fixture)
            {
                var fixture = target as Fixture;
                var powerToSet = fixture.FixtureWattage;
                var voltageToSet = fixture.Voltage;
                var loadTypeToSet = fixture.LoadType;
                ModelInfo ballastInfoToSet = null;
                if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastProperties)
                {
                    ballastInfoToSet = fixture.BallastInfo;
                }

                // Each editable property overrides one of the current values before validation;
                // properties not listed pass at once.
                switch (this.PropertyName)
                {
                    case "LoadType":
                        loadTypeToSet = (LoadType)propertyValue;
                        break;
                    case "FixtureLoadType":
                    case "Options":
                        LoadType loadTypeToUpdate = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                        // A dimension that yields LoadType.None keeps the fixture's current load
                        // type.
                        loadTypeToSet = loadTypeToUpdate == LoadType.None ? loadTypeToSet : loadTypeToUpdate;
                        break;
                    case "LampWattage":
                        // The new per-lamp wattage is multiplied by the current lamp count; for
                        // example 40 W with 3 lamps gives 120.
                        powerToSet = Convert.ToUInt32(propertyValue) * fixture.LampQuantity;
                        break;
                    case "LampQuantity":
                        // The new lamp count is multiplied by the current lamp wattage; for
                        // example 4 lamps at 28 W gives 112.
                        powerToSet = fixture.LampWattage * Convert.ToUInt32(propertyValue);
                        break;
                    case "FixtureWattage":
                        powerToSet = Convert.ToUInt32(propertyValue);
                        break;
                    case "Voltage":
                        voltageToSet = (VoltageTypes)propertyValue;
                        break;
                    case "BallastInfo":
                        ballastInfoToSet = (ModelInfo)propertyValue;
                        break;
                    default:
                        return true;
                }

                // A resulting load type of None skips validation, and the edit passes.
                if (loadTypeToSet != LoadType.None)
                {
                    // When the load type changes, the ballast validated is the default for the
                    // resulting load type, or null if no default pair exists.
                    if (loadTypeToSet != fixture.LoadType)
                    {
                        var ballasModelInterfacePair = BallastCalculator.GetDefaultBallastForLoadType(loadTypeToSet);
                        ballastInfoToSet = ballasModelInterfacePair?.ModelInfo;
                    }

                    isValid = ValidateFixture(fixture, powerToSet, voltageToSet, loadTypeToSet, ballastInfoToSet);

                    if (isValid && fixture.LoadType != LoadType.None)
                    {
                        // The fixture's switch-leg assignments are grouped by the zone of their
                        // leg, and legs without a zone are dropped, so each zone is checked once
                        // against the legs this fixture touches.
                        var parentSwitchLegs = fixture.GetAllFixtureAssignments()
                            .Select(fa => fa.BelridorParent)
                            .OfType<SwitchLeg>()
                            .GroupBy(swlg => swlg.AssociatedZone)
                            .Where(group => group.Key != null);

                        foreach (var zone in parentSwitchLegs)
                        {
                            // If fixture's properties are changed, the corresponding switchleg assignments will be updated on fixture update. 
                            // We need to validate the zone if it'll be mixing of switchlegs
                            isValid = this.ValidateZoneForMixedLoads(zone.Key, zone, loadTypeToSet);
                            if (!isValid)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else if (target is FixtureGroup)
            {
                if (this.PropertyName == "LoadType")
                {
                    if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                    {
                        // For a white-tunable group the new load type is split into colour and
                        // intensity load types before the fixtures are validated.
                        if (!this.ValidateWhiteTuningFixtureGroup((FixtureGroup)target, (LoadType)propertyValue))
                        {
                            return false;
                        }
                        
                    }
                    else
                    {
                        foreach (var fixture in ((FixtureGroup)target).ObservableAssignedFixtures)
                        {
                            // Each fixture is validated recursively through this same method;
                            // PropertyName is still LoadType, so the Fixture branch applies the
                            // new load type.
                            if (!this.ValidateRule(fixture, propertyValue))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (target is FixtureAssignment)
            {
                var assignment = target as FixtureAssignment;
                var newFixture = (Fixture)propertyValue;
                // The fixture being placed on the assignment is checked against the assignment's
                // switch leg and controller.
                isValid = this.CheckFixtureAssignmentOnFixtureCompatibility(newFixture, assignment);
            }
            else if (target is Zone)
            {
                var zone = target as Zone;
                if (propertyValue is Fixture)
                {
                    var fixtureToValidate = propertyValue as Fixture;
                    // A fixture assigned to the zone is validated as a fixture swap on the zone,
                    // then checked for mixed loads across all the zone's legs.
                    isValid = this.ValidateAssigningFixtureOnZone(zone, fixtureToValidate);

                    if (isValid)
                    {
                        isValid = this.ValidateZoneForMixedLoads(zone, zone.GetAssignedSwitchLegs(), fixtureToValidate.LoadType);
                    }
                }
                else if (propertyValue is LoadType)
                {
                    LoadType loadTypeToSet = (LoadType)propertyValue;

                    // The single-leg check runs when the zone has one leg, or when the change
                    // would delete legs going from smart to non-smart, in which case the first leg
                    // is the one that remains.
                    if (zone.GetAssignedSwitchLegs().Count() == 1 || zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(zone.GetAssignedSwitchLegs(), loadTypeToSet))
                    {
                        SwitchLeg switchLegToValidate = zone.GetAssignedSwitchLegs().First();
                        ZoneParameters zp = switchLegToValidate.GetZoneParameters();
                        // The leg's current zone parameters are reused with only the load type
                        // replaced.
                        zp.LoadType = loadTypeToSet;
                        isValid = IsLoadCompatible(switchLegToValidate, zp);
                    }

                    if (isValid)
                    {
                        isValid = this.ValidateZoneForMixedLoads(zone, zone.GetAssignedSwitchLegs(), loadTypeToSet);
                    }
                }
            }
            else if (target is Enclosure)
            {
                var enclosure = (Enclosure)target;
                // Only enclosure devices that can be set as emergency are checked, and the first
                // device that refuses the new status fails the enclosure.
                var eligibleEnclosureDevicesForEmergency = enclosure.ObservableEnclosureDevices.Where(device => device.CanSetAsEmergency());
                foreach (var device in eligibleEnclosureDevicesForEmergency)
                {
                    if (!this.CanSetEmergencyStatus(device, (bool)propertyValue))
                    {
                        return false;
                    }
                }
            }
            else if (target is Project)
            {
                var project = (Project)target;
                if (this.PropertyName == "AreELCDsAllowedInProjectPreference")
                {
                    var dontUseELCD = (bool?)propertyValue;
                    // Checked only when the preference is being set to an explicit false; then no
                    // switch leg anywhere under the project's root area may mix emergency and
                    // normal fixtures.
                    if (dontUseELCD.HasValue && !dontUseELCD.Value)
                    {
                        if (project.GetRootArea().GetAllSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures))
                        {
                            return false;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Checks White Tuning Fixture Group Data and validates all fixtures of the fixture group
        /// </summary>
        /// <param name="fixtureGroup"> fixture group to be checked</param>
        /// <param name="loadTypeToSet">actual load type</param>
        /// <returns>Indicate whether validation passed or not</returns>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            bool isValid = true;
            LoadType colorLoadType;
            LoadType intensityLoadType;

            // The colour and intensity load types are both derived from the one load type chosen
            // for the group.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorLoadType, out intensityLoadType);

            // Validate all color tuning loads of fixture group based on load type from white tuning fixture group data
            isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorLoadType));
            
            if (isValid)
            {
                // If color tuning load types satisfy the validation then validate all intensity loads of fixture group based on load type from white tuning fixture group data
                isValid =
                    fixtureGroup.GetAssignedFixtures()
                        .Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune())
                        .All(fixture => ValidateRule(fixture, intensityLoadType));
            }
            
            // True only if both the colour and the intensity fixtures pass; when the colour pass
            // fails, the intensity fixtures are not examined.
            return isValid;
        }

        /// <summary>
        /// Validate the specified fixture against the specified parameters.
        /// </summary>
        /// <param name="fixture">Fixture to be validated.</param>
        /// <param name="powerToSet">Power to be set.</param>
        /// <param name="voltageToSet">Voltage to be set.</param>
        /// <param name="loadTypeToSet">Load type to be set.</param>
        /// <param name="ballastInfoToSet">Ballast info to set.</param>
        /// <returns>Return a value indicating validity.</returns>
        private static bool ValidateFixture(Fixture fixture, uint powerToSet, VoltageTypes voltageToSet, LoadType loadTypeToSet, ModelInfo ballastInfoToSet)
        {
            var isValid = true;
            // Every switch-leg assignment of the fixture is tried, so the fixture must fit each
            // leg it sits on.
            foreach (SwitchLegFixtureAssignment swlFixtureAssignment in fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
            {
                var parentSwitchLeg = swlFixtureAssignment.BelridorParent as SwitchLeg;
                // With no voltage given, on a leg with several fixtures and a changing load type,
                // the voltage is taken from the leg's first fixture; since the parameter itself is
                // overwritten, later legs reuse that voltage.
                if (voltageToSet == VoltageTypes.None && parentSwitchLeg.ObservableFixtureAssignments.Count > 1 && loadTypeToSet != fixture.LoadType)
                {
                    voltageToSet = parentSwitchLeg.ObservableFixtureAssignments[0].AssignedFixture.Voltage;
                }

                ZoneParameters zp = parentSwitchLeg.GetZoneParameters();
                // Only this assignment's entry receives the new power and load boost, and its
                // fixture count is kept as is.
                zp.FixtureParameters = GetFixtureParameters(swlFixtureAssignment, powerToSet, loadTypeToSet, swlFixtureAssignment.NumberOfFixtures);
                zp.Voltage = voltageToSet;
                zp.LoadType = loadTypeToSet;
                zp.BallastInfo = ballastInfoToSet;
                // The first incompatible leg stops the loop and decides the result.
                isValid = IsLoadCompatible(parentSwitchLeg, zp);
                if (!isValid)
                {
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Create zone parameter for given switchleg when switchleg's fixture is going to change.
        /// </summary>
        /// <param name="fixture">Fixture</param>
        /// <param name="fixtureAssignments">FixtureAssignments</param>
        /// <returns>New switchleg.</returns>
        private static ZoneParameters CreateZoneParametersForChangedFixture(Fixture fixture, params FixtureAssignment[] fixtureAssignments)
        {
            // Starts from the zone parameters of the first assignment's switch leg, then overlays
            // the new fixture's power, load type, ballast (when ballast-based) and voltage.
            ZoneParameters zp = ((SwitchLeg)fixtureAssignments.First().BelridorParent).GetZoneParameters();
            zp.FixtureParameters = GetFixtureParameters(fixture, fixtureAssignments);
            zp.LoadType = fixture.LoadType;
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastProperties)
            {
                zp.BallastInfo = fixture.BallastInfo;
            }

            zp.Voltage = fixture.Voltage;
            var project = Project.Fetch();
            LocationCountryInfo locationCountry = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            // Rating is voltage value times the project's most common breaker size times the
            // country percentage; for example 120 × 20 × 80 / 100 gives 1920.
            zp.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(locationCountry.LoadCircuitRating) / 100);
            return zp;
        }

        /// <summary>
        /// Get FixtureParameters for provided data
        /// </summary>
        /// <param name="loadedFixtureAssignment">Fixture assignment for which changes being done</param>
        /// <param name="powerToSet">Power</param>
        /// <param name="loadTypeToSet">Load Type</param>
        /// <param name="numberOfFixToSet">Number of fixtures.</param>
        /// <returns>List of FixtureParameters</returns>
        private static List<FixtureParameters> GetFixtureParameters(FixtureAssignment loadedFixtureAssignment, uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
        {
            var fixParaList = new List<FixtureParameters>();
            // Rebuilds the parameter list for every assignment on the same switch leg, so the
            // candidate reflects the whole leg and not just the edited entry.
            foreach (var fixAssign in ((SwitchLeg)loadedFixtureAssignment.BelridorParent).GetFixtureAssignments())
            {
                var fixPara = fixAssign.GetFixtureParameters();
                // Only the edited assignment gets the new power, fixture count and the load boost
                // for the new load type; the others keep their current parameters.
                if (loadedFixtureAssignment.Equals(fixAssign))
                {
                    fixPara.FixturePower = powerToSet;
                    fixPara.NumberOfFixtures = numberOfFixToSet;
                    fixPara.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet);
                }

                fixParaList.Add(fixPara);
            }

            return fixParaList;
        }

        /// <summary>
        /// Get FixtureParameters for fixture assignments and fixture
        /// </summary>
        /// <param name="fixture">Fixture to be set</param>
        /// <param name="fixtureAssignments">FixtureAssignments on which fixture being set</param>
        /// <returns>List of FixtureParameters</returns>
        private static List<FixtureParameters> GetFixtureParameters(Fixture fixture, params FixtureAssignment[] fixtureAssignments)
        {
            var fixParaList = new List<FixtureParameters>();
            // Entries in fixtureAssignments take the new fixture's wattage and load boost, and
            // their fixture counts stay unchanged; all other assignments on the leg are copied as
            // they are.
            foreach (var fixAssign in ((SwitchLeg)fixtureAssignments.First().BelridorParent).GetFixtureAssignments())
            {
                var fixPara = fixAssign.GetFixtureParameters();
                if (fixtureAssignments.Contains(fixAssign))
                {
                    fixPara.FixturePower = fixture.FixtureWattage;
                    fixPara.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(fixture.LoadType);
                }

                fixParaList.Add(fixPara);
            }

            return fixParaList;
        }

        /// <summary>
        /// Compare fixture compatible on specified fixture and the target fixture of specified assignment.
        /// </summary>
        /// <param name="fixture">Target fixture to be compared</param>
        /// <param name="fixtureAssignment">Target fixture assignment to be compared</param>
        /// <returns>True if load compatible.</returns>
        private bool CheckFixtureAssignmentOnFixtureCompatibility(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            var isValid = true;
            var parentSwitchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
            var deviceForSwitchLeg = GetControllerDeviceForSwitchleg(parentSwitchLeg);

            // On a model for which IsEcoPowPakFixtureControllerDevice holds, an emergency device
            // accepts only fixtures whose load type supports emergency mode, and a non-emergency
            // device accepts any fixture.
            if (deviceForSwitchLeg != null && deviceForSwitchLeg.ModelInfo.IsEcoPowPakFixtureControllerDevice())
            {
                isValid = !deviceForSwitchLeg.IsEmergencyController || fixture.LoadType.SupportsEmergencyMode();
            }
            else if (parentSwitchLeg.IsSmartLoad)
            {
                // A smart-load leg is checked only when it has no zone or is its zone's only leg,
                // and only when the incoming fixture is non-smart.
                if (parentSwitchLeg.AssociatedZone == null || parentSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() == 1)
                {
                    if (fixture != null && !fixture.IsSmartLoadFixture)
                    {
                        ZoneParameters zp = CreateZoneParametersForChangedFixture(fixture, fixtureAssignment);
                        isValid = IsLoadCompatible(parentSwitchLeg, zp);
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks a non-smart fixture about to replace the zone's fixtures. Zones with one leg, or
        /// that would drop legs going from smart to non-smart, are judged by their first leg's
        /// first assignment; all other zones and smart fixtures pass.
        /// </summary>
        private bool ValidateAssigningFixtureOnZone(Zone zone, Fixture fixtureToBeAssigned)
        {
            var isValid = true;
            if (fixtureToBeAssigned != null && !fixtureToBeAssigned.IsSmartLoadFixture)
            {
                if (zone.GetAssignedSwitchLegs().Count() == 1 || zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(zone.GetAssignedSwitchLegs(), fixtureToBeAssigned))
                {
                    var switchLegToValidate = zone.GetAssignedSwitchLegs().First();
                    ZoneParameters zp = CreateZoneParametersForChangedFixture(fixtureToBeAssigned, switchLegToValidate.ObservableFixtureAssignments.First());
                    isValid = IsLoadCompatible(switchLegToValidate, zp);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validate load's emergency properties and controller emergency properties matches or not.
        /// </summary>
        /// <param name="switchLeg">The switch leg for which validation is being done</param>
        /// <param name="zoneParameters">The parent zone for the switch leg</param>
        /// <returns>True if load emergency properties matches with the controller</returns>
        private static bool IsLoadCompatible(SwitchLeg switchLeg, ZoneParameters zoneParameters)
        {
            bool isValid = true;
            // A leg with no resolvable switch-leg controller passes.
            SwitchLegController switchLegController = GetSwitchLegController(switchLeg);

            if (switchLegController != null)
            {
                DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
                var deviceForLoad = GetControllerDeviceForSwitchleg(switchLeg);
                if (deviceForLoad != null && deviceForLoad.ModelInfo.IsEcoPowPakFixtureControllerDevice())
                {
                    // On a model for which IsEcoPowPakFixtureControllerDevice holds, the leg's
                    // emergency mode must match the device and the leg must not mix fixtures.
                    isValid = deviceForLoad.IsEmergencyController == switchLeg.EmergencyModeType.IsEmergencyModeType() && !switchLeg.ContainsMixedEmergencyFixtures;
                }
                else if (device.GetDeviceSensorAssociations().Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor)) || (device.IsEmergencyController && zoneParameters.LoadType.SupportsEmergencyMode() && !device.IsAutoAddedWithLoad))
                {
                    // Among sensed or emergency devices, only triac switch-leg controllers can
                    // reject a load.
                    if (switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
                    {
                        // A non-smart load type on a normal leg fails unless an interface lets the
                        // emergency controller drive it.
                        if (!zoneParameters.LoadType.IsSmartLoadType() && !switchLeg.EmergencyModeType.IsEmergencyModeType() && !IsNormalLoadCompatibleWithEmergencyController(switchLegController, zoneParameters))
                        {
                            isValid = false;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks whether mixing of loads on a switchleg is allowed or not based on emergency mode type of the switch leg to be set
        /// </summary>
        /// <param name="switchLeg">The switch leg for which validation is being done</param>
        /// <param name="graphicalObjectsToUpdate">Graphical objects which will be updated as part of the actual command</param>
        /// <param name="newEmergencyModeType">Emergency mode type which will be updated for the dragged graphical object and its parent</param>
        /// <returns>Indicate whether the validation passed or not</returns>
        private bool CanAssignOnMixedLoads(SwitchLeg switchLeg, List<GraphicalObjectBase> graphicalObjectsToUpdate, EmergencyModeType newEmergencyModeType)
        {
            bool canAssign = true;
            // A leg without a zonable controller, a device that cannot be resolved, or a generic
            // panel enclosure allows the change.
            if (switchLeg.ZonableControllerAssignedTo != null)
            {
                DomainDeviceBase device = GetControllerDeviceForSwitchleg(switchLeg);
                if (device != null)
                {
                    var enclosure = device.BelridorParent as Enclosure;
                    if (enclosure == null || !enclosure.IsGenericPanel)
                    {
                        bool deviceHasEmergencySensor = device.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(p.AssociatedSensor));
                        // True when ELCDs are unavailable or the project preference explicitly
                        // disallows them. Only when it is false does a manually added emergency
                        // controller with an emergency-capable load trigger the check.
                        bool useELCD = !ELCDCalculator.AreELCDsAvailable() || (Project.Fetch().AreELCDsAllowedInProjectPreference.HasValue && !Project.Fetch().AreELCDsAllowedInProjectPreference.Value);

                        if (deviceHasEmergencySensor || (!useELCD && !device.IsAutoAddedWithLoad && device.IsEmergencyController && switchLeg.LoadType.SupportsEmergencyMode()))
                        {
                            var isEmergency = newEmergencyModeType.IsEmergencyModeType();
                            // The new mode must be emergency, the leg smart, or the normal load
                            // interface-compatible. Every graphical object on the leg must also be
                            // in the update list or already match the new status; for example, one
                            // untouched normal fixture blocks moving the others to emergency.
                            canAssign = (isEmergency || switchLeg.IsSmartLoad || IsNormalLoadCompatibleWithEmergencyController(switchLeg.SwitchLegControllerAssignedTo, switchLeg.GetZoneParameters())) && switchLeg.GetAssignedGraphicalObjects().All(gdo => graphicalObjectsToUpdate.Contains(gdo) || gdo.IsSetAsEmergengy().Equals(isEmergency));
                        }
                    }
                }
            }

            return canAssign;
        }

        /// <summary>
        /// Check the switchleg to be merged
        /// </summary>
        /// <param name="swlToMerge">Switchleg to merge</param>
        /// <param name="swlToMergeInto">Switch leg to merge into</param>
        /// <returns>True, if they can merge</returns>
        private bool CanMergeLoads(SwitchLeg swlToMerge, SwitchLeg swlToMergeInto)
        {   
            // The destination leg's controlling device decides the outcome.
            DomainDeviceBase device = GetControllerDeviceForSwitchleg(swlToMergeInto);            
            return CanMerge(swlToMerge, swlToMergeInto, device);
        }

        /// <summary>
        /// Check load compatibility across specified switchleg groups.
        /// </summary>
        /// <param name="swlGroupToMerge">Switchleg to be merged.</param>
        /// <param name="swlGroupToMergeInto">Switchleg group on which new switchleg going to be merged.</param>
        /// <returns>True if no mix.</returns>
        private bool CanMergeSwitchlegGroups(SwitchLegGroup swlGroupToMerge, SwitchLegGroup swlGroupToMergeInto)
        {
            bool canMerge = true;
            for (int i = 0; i < swlGroupToMerge.GetAssociatedSwitchLegs().Count; i++)
            {
                var switchLegToMergeInto = swlGroupToMergeInto.GetAssociatedSwitchLegs()[i];
                var switchLegToMerge = swlGroupToMerge.GetAssociatedSwitchLegs()[i];
                // Pairs where either leg is limited to a single fixture are skipped, and the first
                // failing pair stops the loop.
                if (!switchLegToMerge.CanAllowSingleFixtureOnly && !switchLegToMergeInto.CanAllowSingleFixtureOnly)
                {
                    DomainDeviceBase device = GetControllerDeviceForSwitchleg(switchLegToMergeInto);
                    canMerge = CanMerge(switchLegToMerge, switchLegToMergeInto, device);
                    if (!canMerge)
                    {
                        break;
                    }
                }
            }

            return canMerge;
        }

        /// <summary>
        /// Check supports for emergency on the switchlegs and graphical objects since LUTELI supports only fixutre based and load devices supports only switchleg based mixed loading
        /// </summary>
        /// <param name="swlToMerge">Switchleg to be merged into accepted switchleg or destination switchleg</param>
        /// <param name="swlToMergeInto">Switchleg to merge into</param>
        /// <param name="device">Device object</param>
        /// <returns>True if switchleg can merge</returns>
        private bool CanMerge(SwitchLeg swlToMerge, SwitchLeg swlToMergeInto, DomainDeviceBase device)
        {
            bool canMerge = true;

            // Auto-added devices, non-emergency devices and generic panel enclosures allow any
            // merge.
            if (device != null && !device.IsAutoAddedWithLoad)
            {
                if (device.IsEmergencyController)
                {
                    var enclosure = device.BelridorParent as Enclosure;
                    if (enclosure == null || !enclosure.IsGenericPanel)
                    {
                        // Load types that support emergency only with an emergency controller are
                        // not compared.
                        if (!swlToMergeInto.LoadType.SupportsEmergencyOnlyWithEmergencyController())
                        {
                            var fa = swlToMergeInto.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().FirstOrDefault();
                            var grp = swlToMergeInto.GetAssignedGraphicalObjects().OfType<GraphicalSwitchLegGroup>().FirstOrDefault();

                            // The destination's first graphical fixture assignment sets the
                            // emergency status that all of the source's fixture assignments must
                            // match; switch-leg groups are compared only when the destination has
                            // no fixture assignment, and neither kind present means the merge
                            // passes.
                            if (fa != null)
                            {
                                var emergencyStatus = fa.IsSetAsEmergency;
                                canMerge = swlToMerge.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().All(gdo => gdo.IsSetAsEmergency == emergencyStatus);
                            }
                            else if (grp != null)
                            {
                                var emergencyStatus = grp.IsSetAsEmergency;
                                canMerge = swlToMerge.GetAssignedGraphicalObjects().OfType<GraphicalSwitchLegGroup>().All(gdo => gdo.IsSetAsEmergency == emergencyStatus);
                            }
                        }
                    }
                }
            }

            return canMerge;
        }

        /// <summary>
        /// Checks whether emergency status can be set or not.
        /// </summary>
        /// <param name="device">Target device object.</param>
        /// <param name="emergencyStatus">Emergency status to be set.</param>
        /// <returns> if some loads don't support to set emergency</returns>
        private bool CanSetEmergencyStatus(DomainDeviceBase device, bool emergencyStatus)
        {
            bool canSetEmergencyStatus = true;

            Enclosure enclosure = device.BelridorParent as Enclosure;
            // Devices in generic panel enclosures can change emergency status freely.
            if (enclosure == null || !enclosure.IsGenericPanel)
            {
                if (emergencyStatus)
                {
                    // Turning emergency on fails when the device cannot be emergency, or when any
                    // local leg mixes fixtures or is a non-smart, emergency-capable normal load no
                    // interface can drive.
                    if (!device.CanSetAsEmergency() || device.GetLocallyAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures || (!swl.IsSmartLoad && swl.LoadType.SupportsEmergencyMode() && !IsNormalLoadCompatibleWithEmergencyController(swl.SwitchLegControllerAssignedTo, swl))))
                    {
                        // The rule's message key is replaced so the reported error names this
                        // specific reason.
                        this.errorMessageStringKey = I18NStringKey.SV_EmergencyStatus_Warning;
                        canSetEmergencyStatus = false;
                    }
                    else if (device.ModelInfo.IsEcoPowPakFixtureControllerDevice())
                    {
                        // On a model for which IsEcoPowPakFixtureControllerDevice holds, every
                        // local leg must already be in emergency mode.
                        canSetEmergencyStatus = device.GetLocallyAssignedSwitchLegs().All(swl => swl.EmergencyModeType.IsEmergencyModeType());
                    }
                }
                else
                {
                    if (device.IsEmergencyController)
                    {
                        // Turning emergency off is refused when the project has no ELCDs available
                        // and any non-smart, emergency-capable local leg is in emergency mode.
                        if (!Project.Fetch().AreELCDsAvailable && device.GetLocallyAssignedSwitchLegs().Any(swl => !swl.IsSmartLoad && swl.LoadType.SupportsEmergencyMode() && swl.EmergencyModeType.IsEmergencyModeType()))
                        {
                            this.errorMessageStringKey = I18NStringKey.SV_EmergStat_InValid_Warning; 
                            canSetEmergencyStatus = false;
                        }
                        else if (device.ModelInfo.IsEcoPowPakFixtureControllerDevice())
                        {
                            // On a model for which IsEcoPowPakFixtureControllerDevice holds,
                            // turning emergency off requires every local leg to be in a normal
                            // mode.
                            canSetEmergencyStatus = device.GetLocallyAssignedSwitchLegs().All(swl => !swl.EmergencyModeType.IsEmergencyModeType());
                        }

                        if (canSetEmergencyStatus)
                        {
                            // Check if the device has associated sensors. It should not have emergency sensor
                            foreach (var sensor in device.ObservableDeviceSensorAssociationCollection.Select(association => association.AssociatedSensor))
                            {
                                // A device that keeps a non-fire-alarm emergency lighting sensor
                                // cannot stop being an emergency controller; the first such sensor
                                // decides.
                                if (sensor != null && sensor.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingSensors && !DomainObjectUtilities.IsSensorFireAlarmInterface(sensor))
                                {
                                    this.errorMessageStringKey = I18NStringKey.SV_ELCD_Sensor_Enable_Warning;
                                    canSetEmergencyStatus = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return canSetEmergencyStatus;
        }
		#endregion
    }
}
