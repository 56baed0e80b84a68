/*
 * Registers the rule objects that check a Fixture, all from one static constructor. Each Create
 * call ties a rule class to the Fixture type and to one trigger. The trigger is either a property
 * name, given as a string, or a command type. Most calls also pass a number, or in one case an
 * I18NStringKey, that names the message for that registration. Many rule classes are registered
 * several times, once per trigger, and many properties carry several rules. A property or command
 * not named here gets none of these rules from this file.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.DomainObjects
{
	///<summary>
	/// Fixture domain object class.
	///</summary>
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
	{
        /// <summary>
        /// Runs once, before the first Fixture is created or any static member is used, so every
        /// registration below is done before a fixture exists. If any Create call throws, the type
        /// initializer fails and Fixture cannot be used afterwards. The return values are not kept,
        /// so removing a line drops that registration with nothing else in this file to update.
        /// </summary>
        static Fixture()
        {
            // BusinessRules
            MaxFixtureAssignmentsForSingleFixtureInSubsystem.Create(typeof(Fixture), (true), 30586);
            // Tied to UpdateHeatCoolSetpointsCommand rather than to a property name, unlike the
            // rules that follow.
            AssignmentCommandParameterValueRules.Create(typeof(Fixture), typeof(UpdateHeatCoolSetpointsCommand), 985);
            // FixtureWattage is also named by the ballast-rating, power-and-voltage, LUTELI,
            // ballast-interface and enclosure rules further down, so one property carries several
            // independent registrations.
            MaximumFixtureWattageRule.Create(typeof(Fixture), "FixtureWattage", 28931);
            // The numbers after the key give the bounds: lamp wattage 0 to 9999 here, lamp
            // quantity 1 to 999 next. So a quantity of 0 is outside its range while a wattage of 0
            // is not.
            RangeValidationRules<int>.Create(typeof(Fixture), "LampWattage", 548,0,9999);
            RangeValidationRules<int>.Create(typeof(Fixture), "LampQuantity", 13704,1,999);
            // The circuit-length rule is registered under three property names here and again for
            // LoadType. FixtureSize and FixtureProductType share key 32621, while
            // OblaniaLightBarLensStyle uses 35931, so the message depends on which property is
            // named.
            ValidateFixtureLengthInCircuit.Create(typeof(Fixture), "FixtureSize", 32621);
            ValidateFixtureLengthInCircuit.Create(typeof(Fixture), "FixtureProductType", 32621);
            ValidateFixtureLengthInCircuit.Create(typeof(Fixture), "OblaniaLightBarLensStyle", 35931);
            // The same rule class is registered later for BallastInfo and AssignItemCommand with
            // key 4074, and for LoadType with 37703. Keys belong to each registration, not to the
            // class.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Fixture), "FixtureProductType", 37703); 
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(Fixture), "FixtureProductType", 27759);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Fixture), "FixtureProductType", 27301);
            CannotChangeOblaniaProductTypeForIncompatibleVoltage.Create(typeof(Fixture), "FixtureProductType", 34201); 
            // The bounds are BallastCalculator's constants, so changing them also moves this
            // range. The trailing true is passed through as it stands.
            RangeValidationRules<float>.Create(typeof(Fixture), "BallastFactor", 11075,BallastCalculator.MinBallastFactor,BallastCalculator.MaxBallastFactor,true);
            // Accepts only word characters, punctuation, whitespace and symbols, in any number
            // including none. For example, "Lamp-2 (LED)" matches.
            StringValidationRules.Create(typeof(Fixture), "ManufacturerName", 550, @"^[\w\p{P}\s\p{S}]*$");
            // Rejects leading or trailing whitespace. "A b" matches the first branch, "A" the
            // second and the empty string the third, while " A" and "A " match none. Because "."
            // does not match a line break, text with an internal line break also fails.
            StringValidationRules.Create(typeof(Fixture), "ManufacturerName", 551, @"^\S.*\S$|^\S$|^$");
            // Limits ManufacturerName to 32 characters; ManufacturerModel below gets the same
            // first two patterns but a 100-character limit.
            StringValidationRules.Create(typeof(Fixture), "ManufacturerName", 552, @"^.{0,32}$");
            StringValidationRules.Create(typeof(Fixture), "ManufacturerModel", 553, @"^[\w\p{P}\s\p{S}]*$");
            StringValidationRules.Create(typeof(Fixture), "ManufacturerModel", 554, @"^\S.*\S$|^\S$|^$");
            StringValidationRules.Create(typeof(Fixture), "ManufacturerModel", 18025, @"^.{0,100}$");
            // Needed as a separate rule because all three ManufacturerModel patterns above accept
            // the empty string.
            ManufacturerModelNumberCannotBeEmpty.Create(typeof(Fixture), "ManufacturerModel", 31507);
            // Name also gets a length pattern built from MaxLengthForName further down, so it
            // carries both a uniqueness rule and a length rule.
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(Fixture), "Name", 1764);
            // All four end-level properties use key 541. The physical ends get the same High and
            // Low rule classes as the configured ends.
            HighEndsWithinRange.Create(typeof(Fixture), "HighEnd", 541);
            LowEndsWithinRange.Create(typeof(Fixture), "LowEnd", 541);
            HighEndsWithinRange.Create(typeof(Fixture), "PhysicalHighEnd", 541);
            LowEndsWithinRange.Create(typeof(Fixture), "PhysicalLowEnd", 541);
            AbsoluteMinimumLevelWithInRange.Create(typeof(Fixture), "AbsoluteMinimumLevel", 9907);
            // These thermostat-related calls pass two numbers after the property name rather than
            // three as for LampWattage. Each call therefore follows the two-number form of
            // RangeValidationRules<int>.Create.
            RangeValidationRules<int>.Create(typeof(Fixture), "EcoOffset", 0, 11);
            RangeValidationRules<int>.Create(typeof(Fixture), "OperatingTemperatureOffset", -10, 10);
            RangeValidationRules<int>.Create(typeof(Fixture), "OperatingTemperatureAnticipator", -20, 20);
            RangeValidationRules<int>.Create(typeof(Fixture), "FilterChangeInterval", 0, 10000);
            RangeValidationRules<int>.Create(typeof(Fixture), "MaintenanceInterval", 0, 10000);
            RangeValidationRules<int>.Create(typeof(Fixture), "MinimumRunTime", 1, 9);
            RangeValidationRules<int>.Create(typeof(Fixture), "MinimumOffTime", 5, 9);
            RangeValidationRules<int>.Create(typeof(Fixture), "NumberHeatStages", 1, 3);
            RangeValidationRules<int>.Create(typeof(Fixture), "NumberCoolStages", 1, 2);
            RangeValidationRules<int>.Create(typeof(Fixture), "NumberFanStages", 1, 2);
            // The second number is MaxLengthForName, the same constant that sets the Name length
            // pattern below, so changing that constant changes both rules.
            RangeValidationRules<int>.Create(typeof(Fixture), "SetPointHeatCoolDelta", 3, MaxLengthForName);
            // The stage deltas follow one pattern: every On property gets 1 and 8, every Off
            // property 0 and 8. Heat has three stages here and cool has two, matching the pairs
            // given for NumberHeatStages and NumberCoolStages.
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage1On", 1, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage1Off", 0, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage2On", 1, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage2Off", 0, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage3On", 1, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "HeatDeltaStage3Off", 0, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "CoolDeltaStage1On", 1, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "CoolDeltaStage1Off", 0, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "CoolDeltaStage2On", 1, 8);
            RangeValidationRules<int>.Create(typeof(Fixture), "CoolDeltaStage2Off", 0, 8);

            // SetPointHeatCoolDelta now has both the range registration above and this value rule.
            // All five setpoint-related registrations here share key 14012.
            SetPointHeatCoolDeltaValidateValue.Create(typeof(Fixture), "SetPointHeatCoolDelta", 14012);
            MinMaxHeatCoolSetPointValidateValue.Create(typeof(Fixture), "MinHeatSetpoint", 14012);
            MinMaxHeatCoolSetPointValidateValue.Create(typeof(Fixture), "MaxHeatSetpoint", 14012);
            MinMaxHeatCoolSetPointValidateValue.Create(typeof(Fixture), "MinCoolSetpoint", 14012);
            MinMaxHeatCoolSetPointValidateValue.Create(typeof(Fixture), "MaxCoolSetpoint", 14012);
            // The first four registrations pass no key. The BallastInfo one passes 27497, the same
            // key the eco-loop rule uses for BallastInfo below.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "BallastInterface");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "FixtureWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "LampWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "LampQuantity");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "BallastInfo",27497);
            // The eco-loop rule is registered for interface, ballast info, lamp data, dimming
            // range and lamp type here, and for LoadType later. Most of these use 19434, except
            // BallastInfo, which uses 27497.
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "BallastInterface", 19434);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "BallastInfo", 27497);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "LampWattage", 19434);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "LampQuantity", 19434);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "DimmingRange", 19434);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "FixtureLampType", 19434);
            // This rule also uses 19434, so the same message key can come from two different rule
            // classes on DimmingRange, LampWattage and LampQuantity.
            IsDimmingRangeAndWattageCompatibleWithBallastDriver.Create(typeof(Fixture), "DimmingRange", 19434);
            IsDimmingRangeAndWattageCompatibleWithBallastDriver.Create(typeof(Fixture), "LampWattage", 19434);
            IsDimmingRangeAndWattageCompatibleWithBallastDriver.Create(typeof(Fixture), "LampQuantity", 19434);            
            StringValidationRules.Create(typeof(Fixture), "MountType", 15494, @"^.{0,50}$");
            StringValidationRules.Create(typeof(Fixture), "OtherShadeDetails", 15494, @"^.{0,50}$");
            // The pattern is built when the class loads from MaxLengthForName. For example, if
            // that value were 40, the text would be "^.{0,40}$".
            StringValidationRules.Create(typeof(Fixture), "Name", 24536, @"^.{0," + MaxLengthForName.ToString() + "}$");
            // The window height and width use the double form and the count uses the int form; all
            // three pass 0 and 9999.
            RangeValidationRules<double>.Create(typeof(Fixture), "WindowHeight",0,9999);
            RangeValidationRules<double>.Create(typeof(Fixture), "WindowWidth",0,9999);
            RangeValidationRules<int>.Create(typeof(Fixture), "WindowCount",0,9999);
            // LampWattage, LampQuantity and FixtureWattage share 16882. BallastInfo uses 28276 for
            // the same rule class.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "LampWattage", 16882);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "LampQuantity", 16882);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "FixtureWattage", 16882);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "BallastInfo", 28276);
            // The LUTELI rule uses key 28349 for every registration in this file: four properties
            // here, then AssignItemCommand, LoadType and Voltage.
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "LampWattage", 28349);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "LampQuantity", 28349);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "FixtureWattage", 28349);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "BallastInfo",28349);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Fixture), "BallastInfo", 4074);
            StringValidationRules.Create(typeof(Fixture), "Notes", 17616, @"^.{0,512}$");
            // FixtureDescription gets the same three pattern kinds as ManufacturerModel, in a
            // different order. Its length key 18025 is also the ManufacturerModel length key, and
            // both limit text to 100 characters.
            StringValidationRules.Create(typeof(Fixture), "FixtureDescription", 18025, @"^.{0,100}$");
            StringValidationRules.Create(typeof(Fixture), "FixtureDescription", 18026, @"^[\w\p{P}\s\p{S}]*$");
            StringValidationRules.Create(typeof(Fixture), "FixtureDescription", 18027, @"^\S.*\S$|^\S$|^$");
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "BallastInterface", 26377);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "FixtureWattage", 26377);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "LampWattage", 26377);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "LampQuantity", 26377);
            // The rule is registered under both values it relates, LowEnd and DimmingRange. Each
            // has its own adjacent key, so the message shows which of the two was named.
            DimmingRangeShouldBeLessThanOrEqualsToLowEnd.Create(typeof(Fixture), "LowEnd", 23963);
            DimmingRangeShouldBeLessThanOrEqualsToLowEnd.Create(typeof(Fixture), "DimmingRange", 23964);
            // These three BallastInfo registrations reuse the keys of their LoadType registrations
            // below: 13676, 27489 and 542.
            MaxNumOfLoadsPerLinkRule.Create(typeof(Fixture), "BallastInfo", 13676);
            MaxAssignedZoneCountOnLink.Create(typeof(Fixture), "BallastInfo", 27489);
            MaxNumberOfSwitchLegOnZone.Create(typeof(Fixture), "BallastInfo", 542);

            // The following registrations name AssignItemCommand instead of a property. They
            // concern placing the fixture into a load, zone, link or device.
            LoadTypeCompatibleWithLoad.Create(typeof(Fixture), typeof(AssignItemCommand), 32988);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Fixture), typeof(AssignItemCommand), 4074);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Fixture), typeof(AssignItemCommand), 11693);
            // Here the command type comes first and Fixture second, the reverse of the
            // neighbouring calls. Both arguments are Type values, so swapping them would still
            // compile; keep the positions as written.
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(AssignItemCommand), typeof(Fixture), 22097);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(Fixture), typeof(AssignItemCommand), 15342);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignItemCommand), typeof(Fixture), 13676);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(Fixture), typeof(AssignItemCommand), 19697);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), typeof(AssignItemCommand), 28349);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Fixture), typeof(AssignItemCommand), 19518);
            // The message here is an I18NStringKey cast from text, not a number. The
            // property-based registrations of this rule further down all use 28678.
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture),typeof(AssignItemCommand),(I18NStringKey)"validation.mergeLoads.failureMessage");
            MaxChannelCountOnDMX.Create(typeof(Fixture), typeof(AssignItemCommand), 18193);
            // This registration passes no message key, like the property-based ones for this rule
            // class.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture),typeof(AssignItemCommand));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), typeof(AssignItemCommand), 16882);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Fixture), typeof(AssignItemCommand), 20095);
            // This key differs from the LoadType registration of the same rule below, which uses
            // 36460.
            ZoneHasSameLumarisLoadType.Create(typeof(Fixture), typeof(AssignItemCommand), 36962);
            ZoneCompatibleToRemoteMaestro.Create(typeof(Fixture), typeof(AssignItemCommand), 20495);
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Fixture), typeof(AssignItemCommand), 4074);
            TunableFixtureMustBeInFixtureGroup.Create(typeof(Fixture), typeof(AssignItemCommand), 28779);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(Fixture), typeof(AssignItemCommand), 27758);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(Fixture), typeof(AssignItemCommand), 27759);
            LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture.Create(typeof(Fixture), typeof(AssignItemCommand), 27761);
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(Fixture), typeof(AssignItemCommand), 1001);
            
            // LoadType carries the most registrations in this file. Many repeat rule classes from
            // the AssignItemCommand block, usually with the same key, but not always: the Lumaris
            // zone rule and the remote zone-control rule use different keys.
            LoadTypeCompatibleWithLoad.Create(typeof(Fixture), "LoadType", 32988);
            ValidateFixtureLengthInCircuit.Create(typeof(Fixture), "LoadType", 32621);
            LoadTypeCompatibleWithFixtureGroup.Create(typeof(Fixture), "LoadType", 20291);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(Fixture), "LoadType", 27759);
            MaxNumOfLoadsPerLinkRule.Create(typeof(Fixture), "LoadType", 13676);
            LoadAssignedToCompatibleLinkRule.Create(typeof(Fixture), "LoadType", 4074);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Fixture), "LoadType", 37703);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(Fixture), "LoadType", 15342);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Fixture), "LoadType", 11693);
            // This LoadType registration uses 11198, while the AssignItemCommand one uses 22097.
            // The next call names ChangeZoneTypeCommand with the command type first.
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(Fixture), "LoadType", 11198);
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(ChangeZoneTypeCommand), typeof(Fixture), 11198);
            MaxChannelCountOnDMX.Create(typeof(Fixture), "LoadType", 18193);
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(Fixture), "LoadType", 13678);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "LoadType");
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(Fixture), "LoadType", 19434);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "LoadType", 16882);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "LoadType", 26377);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "LoadType", 28349);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(Fixture), "LoadType", 19697);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Fixture), "LoadType", 19518);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Fixture), "LoadType", 20095);
            ZoneHasSameLumarisLoadType.Create(typeof(Fixture), "LoadType", 36460);
            ZoneCompatibleToRemoteMaestro.Create(typeof(Fixture), "LoadType", 20495);
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Fixture), "LoadType", 37703);
            // The enclosure power rule also names LampWattage, LampQuantity and FixtureWattage
            // further down, all with key 28000.
            MaximumPowerLimitForEnclosure.Create(typeof(Fixture), "LoadType", 28000);

            // These zone-count and zone-number rules are registered only under LoadType in this
            // file.
            MaxZonesPerLoopRule.Create(typeof(Fixture),"LoadType",30914);
            MaxAssignedZoneCountOnLink.Create(typeof(Fixture), "LoadType", 27489);
            MaxNumberOfSwitchLegOnZone.Create(typeof(Fixture), "LoadType", 542);
            ZoneNumberRangeChecking.Create(typeof(Fixture),"LoadType",4068);
            MaxNumberOfZonesPerArea.Create(typeof(Fixture), "LoadType", 29868);
            CanAddLoadToZoneRule.Create(typeof(Fixture), "LoadType", 28418);

            // This rule class is registered under LoadType, Voltage, FixtureControllerModelInfo,
            // LampWattage, LampQuantity and BallastInterface, with keys 4074, 16882, 29393, 16882,
            // 29304 and 19434.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "LoadType", 4074);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Fixture), "LoadType", 27301);
            // Generic over PresetAssignment; unlike the type-only registration at the top, this
            // one is tied to the LoadType property.
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof (Fixture),"LoadType",29848);
            FixtureLoadTypeChangeIsCompatible.Create(typeof(Fixture), "LoadType", 898);

            //ChangeZoneType Command:
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Fixture), typeof(ChangeZoneTypeCommand), 37703);
            // These registrations name ChangeZoneTypeCommand. The link rule passes the command
            // type first. The load-type-change rule and the auto-assign rule both use 898, the
            // same key as the LoadType registration of the load-type-change rule.
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Fixture), typeof(ChangeZoneTypeCommand), 11693);
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(Fixture), typeof(ChangeZoneTypeCommand), 13678);
            LoadAssignedToCompatibleLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(Fixture), 4074);
            FixtureLoadTypeChangeIsCompatible.Create(typeof(Fixture), typeof(ChangeZoneTypeCommand), 898);
            CanAutoAssignDeviceOnLink.Create(typeof(Fixture), typeof(ChangeZoneTypeCommand), 898);

            // Wiring-control merging is now also registered for BallastInterface, besides
            // FixtureProductType, LoadType and AssignItemCommand, all with 27759.
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(Fixture), "BallastInterface", 27759);
            MaximumPowerLimitForEnclosure.Create(typeof(Fixture), "LampWattage", 28000);
            MaximumPowerLimitForEnclosure.Create(typeof(Fixture), "LampQuantity", 28000);
            MaximumPowerLimitForEnclosure.Create(typeof(Fixture), "FixtureWattage", 28000);
            // The remote Maestro zone rule uses 28920 for Voltage but 20495 for LoadType and
            // AssignItemCommand.
            ZoneCompatibleToRemoteMaestro.Create(typeof(Fixture), "Voltage", 28920);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Fixture), "Voltage");
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Fixture), "Voltage", 16882);
            LUTELICompatibleDeviceRule.Create(typeof(Fixture), "Voltage", 28349);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(Fixture), "Voltage", 26377);
            
            // Voltage sameness within a load uses key 27758 for both this property registration
            // and the AssignItemCommand one.
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(Fixture), "Voltage", 27758);

            // PhaseControl also gets the inline-dimmer rule near the end and a merge registration
            // below.
            PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(Fixture), "PhaseControl", 32120);
            // A second auto-load-type check on LoadType, added after the others.
            IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(Fixture), "LoadType", 34724);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "Voltage", 16882);

            // One merge registration per property, all with key 28678. A property left out of this
            // list gets no merge registration from this file.
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HardStart", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "ChangeOverType", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "CoolDeltaStage1Off", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "CoolDeltaStage1On", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "CoolDeltaStage2Off", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "CoolDeltaStage2On", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "EcoOffset", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "FanType", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "FilterChangeInterval", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage1Off", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage1On", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage2Off", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage2On", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage3Off", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "HeatDeltaStage3On", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MaintenanceInterval", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MaxCoolSetpoint", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MaxHeatSetpoint", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MinCoolSetpoint", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MinHeatSetpoint", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MinimumOffTime", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "MinimumRunTime", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "NumberCoolStages", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "NumberFanStages", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "NumberHeatStages", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "OperatingTemperatureAnticipator", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "OperatingTemperatureOffset", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "SetPointHeatCoolDelta", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "SystemType", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "TemperatureUnits", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "AvailableOperatingModes", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "AvailableFanSpeeds", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "AvailableMiscModes", 28678);

            // Timing properties, added to the same merge list with the same key.
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "InterlockDelay", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "JogTime", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "JogToLatchTime", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "TimeToOff", 28678);

            // Ballast and dimming-signal properties, also registered for merging with key 28678.
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "BallastInfo", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "BallastInterface", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "BlankingPulse", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "BlipTimeOffset", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "BlipWidth", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "DimmingRange", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "FrequencyFiltering", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "PhaseControl", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "Slushing", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "SoftStart", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "SoftwarePll", 28678);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Fixture), "VoltageCompensationAlgorithm", 28678);
            // FixtureControllerModelInfo carries the controller-update, PFC zoning,
            // daylight-sensor and PFC-count rules, each with its own key.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "FixtureControllerModelInfo", 29393);
            CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(Fixture), "FixtureControllerModelInfo", 35219);
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(Fixture), "FixtureControllerModelInfo", 29304);
            
            // LampWattage and LampQuantity use different keys for the same controller-update rule:
            // 16882 and 29304.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "LampWattage", 16882);
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "LampQuantity", 29304);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Fixture), "BallastInterface", 19434);

            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Fixture), "FixtureControllerModelInfo", 27301);
            // This rule is registered here only for PhaseControl.
            CanAssignLoadToInlineDimmer.Create(typeof(Fixture), "PhaseControl", 30861);
            // The last LoadType registration, key 34184.
            SwitchLegFeedAndControllableOutputNumberValidationRule.Create(typeof(Fixture), "LoadType", 34184);
        }
    }
}
