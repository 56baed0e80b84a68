/*
 * Exposes a lighting or load fixture as flat numeric and text fields, read live from the wrapped
 * Fixture on every access rather than copied. Fields shared by all fixtures come straight from the
 * fixture. The load-type-specific fields go through four private helpers, each of which yields its
 * properties object only when CurrentLoadTypePropertiesType names that type, and null otherwise.
 * Each such field then collapses the null to 0, so a field that does not apply to the fixture's
 * load type reads 0 instead of failing. Most numeric fields pass through a uint cast before being
 * widened to long.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Several fields do more than copy. GuiLoadType reports VoltageMotor_120VDC as the number of
    /// VoltageMotor_120VAC and every other load type as its own enum number, so two fixtures
    /// differing only in that voltage yield the same value. SoftStart and
    /// VoltageCompensationAlgorithm turn their flags into 1 or 0, with 0 when no lighting
    /// properties apply. VoltageCompensationDisabled is always 0, whatever the fixture holds.
    /// BallastFactor is the one type-specific field whose fallback is not 0: without lighting
    /// properties it reads BallastCalculator.DefaultBallastFactorValue.
    /// </summary>
    public class FixtureData : DataObjectBase
    {
        /// <summary>
        /// Every getter reads through this reference at call time, so values follow the fixture's
        /// current state, including a change of load type. The private helpers test
        /// CurrentLoadTypePropertiesType first and then use an as cast, so a tag that does not
        /// match the properties object also gives null and the field reads 0. HardStart,
        /// LampQuantity, LampWattage, BallastInterfaceInfoId and LoadInterfaceId instead cast
        /// CurrentLoadTypeProperties directly once their type test passes, so they need the
        /// properties object to be of the expected class or the getter throws. LampQuantity and
        /// LampWattage test with IsLighting() rather than an exact Lighting match.
        /// </summary>
        private readonly Fixture fixture;

        /// <summary>
        /// BallastInfoId reads the id under BallastInfo.BallastInfo and yields 0 when IsLighting()
        /// fails or no ballast info is set. BallastInterfaceInfoId and LoadInterfaceId are 0 for
        /// non-lighting fixtures, and otherwise, like AssociatedFixtureGrpId, return whatever
        /// GetDefaultID gives for their reference. The four setpoint limits pass through
        /// Utilities.ConvertToQ87Format, so a fixture without HVAC properties reports what that
        /// conversion returns for 0, not a bare 0. Xid comes straight from the fixture, and
        /// PhaseControl comes from GetPhaseControl().
        /// </summary>
        public FixtureData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The uint step on most numeric fields bounds what they report to 0 through
            // 4294967295. OperatingTemperatureOffset, OperatingTemperatureAnticipator,
            // LoadInterfaceQuantity and shared values such as FixtureWattage, PriceValue and
            // Voltage skip that step and keep the sign of their source. A direct cast is used
            // here, so a domain object that is not a Fixture fails with InvalidCastException at
            // construction rather than on a later read.
            fixture = (Fixture)domainObject;
        }

        // Common BELRIDOR dedicated acquisition fields

        public long GuiLoadType { get => (fixture.LoadType == LoadType.VoltageMotor_120VDC) ? (long)LoadType.VoltageMotor_120VAC : (long)fixture.LoadType; }

        /// <summary>
        /// Obtain current Fixture Load Type Properties.
        /// </summary>
        private ContactClosureOutputLoadTypeProperties ContactClosureProperties => fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ContactClosureOutput ? fixture.CurrentLoadTypeProperties as ContactClosureOutputLoadTypeProperties : null;

        /// <summary>
        /// Obtain current Fixture Load Type Properties.
        /// </summary>
        private HighVoltage3WireMotorLoadTypeProperties HighVoltageProperties => fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighVoltage3WireMotor ? fixture.CurrentLoadTypeProperties as HighVoltage3WireMotorLoadTypeProperties : null;

        /// <summary>
        /// Obtain current Fixture Load Type Properties.
        /// </summary>
        private LightingLoadTypeProperties LightingProperties => fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Lighting ? fixture.CurrentLoadTypeProperties as LightingLoadTypeProperties : null;

        /// <summary>
        /// Obtain current Fixture Load Type Properties.
        /// </summary>
        private HeatingVentilationAirConditioningLoadTypeProperties HeatingProperties => fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning ? fixture.CurrentLoadTypeProperties as HeatingVentilationAirConditioningLoadTypeProperties : null;

        /// <summary>
        /// Get the type of Fixture.
        /// </summary>
        public long CurrentLoadTypePropertiesType => (long)fixture.CurrentLoadTypePropertiesType;

        /// <summary>
        /// Get the Fixture Wattage (valid Zone value only).
        /// </summary>
        public long FixtureWattage => (long)fixture.FixtureWattage;

        /// <summary>
        /// Get the Fixture Manufacturer Model (valid Zone value only).
        /// </summary>
        public string ManufacturerModel => GetDefaultValue(fixture.ManufacturerModel);

        /// <summary>
        /// Get the Fixture Manufacturer Name (valid Zone value only).
        /// </summary>
        public string ManufacturerName => GetDefaultValue(fixture.ManufacturerName);

        /// <summary>
        /// Get the Fixture Notes (valid Zone value only).
        /// </summary>
        public string Notes => GetDefaultValue(fixture.Notes);

        /// <summary>
        /// Get the Fixture Price Currency (valid Zone value only).
        /// </summary>
        public string PriceCurrency => GetDefaultValue(fixture.PriceCurrency);

        /// <summary>
        /// Get the Fixture Price Value (valid Zone value only).
        /// </summary>
        public long PriceValue => (long)fixture.PriceValue;

        /// <summary>
        /// Get the Fixture Voltage.
        /// </summary>
        public long Voltage => (long)fixture.Voltage;

        /// <summary>
        /// Get the Fixture Description.
        /// </summary>
        public string FixtureDescription => GetDefaultValue(fixture.FixtureDescription);

        /// <summary>
        /// Get the Associated Fixture Group's ID. This could be null.
        /// </summary>
        public long AssociatedFixtureGrpId => GetDefaultID(fixture.AssociatedFixtureGroup);

        // BELRIDOR dedicated acquisition fields - Contact Closure
        /// <summary>
        /// Get the Fixture Contact Closure Load Type, Default Pulse Time Property (valid Contact Closure value only).
        /// </summary>
        public long DefaultPulseTime => ContactClosureProperties?.DefaultPulseTime ?? 0;

        /// <summary>
        /// Get the Fixture Contact Closure Load Type, Normal State Property (valid Contact Closure value only).
        /// </summary>
        public long NormalState => (long)(ContactClosureProperties?.NormalState ?? 0);

        /// <summary>
        /// Get the Fixture Contact Closure Load Type, Contact Closure Output Type Property (valid Contact Closure value only).
        /// </summary>
        public long ContactClosureOutputType => (long)(ContactClosureProperties?.ContactClosureOutputType ?? 0);

        // BELRIDOR dedicated acquisition fields - Fan
        /// <summary>
        /// Get the Fixture Fan Load Type, Hard Start Property (valid Fan value only).
        /// </summary>
        public long HardStart => fixture.CurrentLoadTypePropertiesType is LoadTypePropertiesType.Fan ? (((FanLoadTypeProperties)fixture.CurrentLoadTypeProperties).HardStart ? 1L : 0) : 0;

        // BELRIDOR dedicated acquisition fields - HVAC
        /// <summary>
        /// Get the Fixture HVAC Load Type, Eco Offset Property (valid HVAC value only).
        /// </summary>
        public long EcoOffset => (uint)(HeatingProperties?.EcoOffset ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Operating Temperature Offset Property (valid HVAC value only).
        /// </summary>
        public long OperatingTemperatureOffset => HeatingProperties?.OperatingTemperatureOffset ?? 0;

        /// <summary>
        /// Get the Fixture HVAC Load Type, Operating Temperature Anticipator Property (valid HVAC value only).
        /// </summary>
        public long OperatingTemperatureAnticipator => HeatingProperties?.OperatingTemperatureAnticipator ?? 0;

        /// <summary>
        /// Get the Fixture HVAC Load Type, Filter Change Interval Property (valid HVAC value only).
        /// </summary>
        public long FilterChangeInterval => (uint)(HeatingProperties?.FilterChangeInterval ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Maintenance Interval Property (valid HVAC value only).
        /// </summary>
        public long MaintenanceInterval => (uint)(HeatingProperties?.MaintenanceInterval ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, MinimumRunTime Property (valid HVAC value only).
        /// </summary>
        public long MinimumRunTime => (uint)(HeatingProperties?.MinimumRunTime ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, MinimumOffTime Property (valid HVAC value only).
        /// </summary>
        public long MinimumOffTime => (uint)(HeatingProperties?.MinimumOffTime ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, NumberHeatStages Property (valid HVAC value only).
        /// </summary>
        public long NumberHeatStages => (uint)(HeatingProperties?.NumberHeatStages ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, NumberCoolStages Property (valid HVAC value only).
        /// </summary>
        public long NumberCoolStages => (uint)(HeatingProperties?.NumberCoolStages ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, NumberFanStages Property (valid HVAC value only).
        /// </summary>
        public long NumberFanStages => (uint)(HeatingProperties?.NumberFanStages ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, SetpointHeatCoolDelta Property (valid HVAC value only).
        /// </summary>
        public long MinimHeatCoolSetpointDifference => (uint)(HeatingProperties?.SetPointHeatCoolDelta ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 1 On (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage1On => (uint)(HeatingProperties?.HeatDeltaStage1On ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 1 Off (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage1Off => (uint)(HeatingProperties?.HeatDeltaStage1Off ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 2 On (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage2On => (uint)(HeatingProperties?.HeatDeltaStage2On ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 2 Off (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage2Off => (uint)(HeatingProperties?.HeatDeltaStage2Off ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 3 On (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage3On => (uint)(HeatingProperties?.HeatDeltaStage3On ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Heat Stage 3 Off (valid HVAC value only).
        /// </summary>
        public long HeatDeltaStage3Off => (uint)(HeatingProperties?.HeatDeltaStage3Off ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Cool Stage 1 On (valid HVAC value only).
        /// </summary>
        public long CoolDeltaStage1On => (uint)(HeatingProperties?.CoolDeltaStage1On ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Cool Stage 1 Off (valid HVAC value only).
        /// </summary>
        public long CoolDeltaStage1Off => (uint)(HeatingProperties?.CoolDeltaStage1Off ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Cool Stage 2 On (valid HVAC value only).
        /// </summary>
        public long CoolDeltaStage2On => (uint)(HeatingProperties?.CoolDeltaStage2On ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Cool Stage 2 Off (valid HVAC value only).
        /// </summary>
        public long CoolDeltaStage2Off => (uint)(HeatingProperties?.CoolDeltaStage2Off ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Minimum Cool Setpoint (valid HVAC value only).
        /// </summary>
        public long MinCoolSetpoint => Utilities.ConvertToQ87Format(HeatingProperties?.MinCoolSetpoint ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Maximum Cool Setpoint (valid HVAC value only).
        /// </summary>
        public long MaxCoolSetpoint => Utilities.ConvertToQ87Format(HeatingProperties?.MaxCoolSetpoint ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Minimum Heat Setpoint (valid HVAC value only).
        /// </summary>
        public long MinHeatSetpoint => Utilities.ConvertToQ87Format(HeatingProperties?.MinHeatSetpoint ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Maximum Heat Setpoint (valid HVAC value only).
        /// </summary>
        public long MaxHeatSetpoint => Utilities.ConvertToQ87Format(HeatingProperties?.MaxHeatSetpoint ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, System Type Property (valid HVAC value only).
        /// </summary>
        public long SystemType => (long)(HeatingProperties?.SystemType ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Fan Type Property (valid HVAC value only).
        /// </summary>
        public long FanType => (long)(HeatingProperties?.FanType ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Change Over Type Property (valid HVAC value only).
        /// </summary>
        public long ChangeOverType => (long)(HeatingProperties?.ChangeOverType ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Temperature Units Property (valid HVAC value only).
        /// </summary>
        public long TemperatureUnit => (long)(HeatingProperties?.TemperatureUnits ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, Available Operating Modes Property (valid HVAC value only).
        /// </summary>
        public long AvailableOperatingModes => (long)(HeatingProperties?.AvailableOperatingModes ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, fan speeds as the processor gets them (valid HVAC value only).
        /// </summary>
        public long AvailableFanModes => (long)(HeatingProperties?.GetFanSpeeds() ?? 0);

        /// <summary>
        /// Get the Fixture HVAC Load Type, misc modes as the processor gets them (valid HVAC value only).
        /// </summary>
        public long AvailableMiscFeatures => (long)(HeatingProperties?.GetAvailableMiscModesForProcessor() ?? 0);

        /// <summary>
        /// Gets a string representing the ID of the object. Not persisted to SQLite.
        /// </summary>
        public string Xid => fixture.Xid;

        // BELRIDOR dedicated acquisition fields - HVAC + Lighting + VoltageMotor
        public long PhaseControl => fixture.GetPhaseControl();

        // BELRIDOR dedicated acquisition fields - HighVoltageMotor
        /// <summary>
        /// Get the Fixture High Voltage Motor, Jog Time Property (valid Voltage Motor value only).
        /// </summary>
        public long FixtureJogTime => (uint)(HighVoltageProperties?.JogTime ?? 0);

        /// <summary>
        /// Get the Fixture High Voltage Motor, Time To Off Property (valid Voltage Motor value only).
        /// </summary>
        public long TimeToOff => (uint)(HighVoltageProperties?.TimeToOff ?? 0);

        /// <summary>
        /// Get the Fixture High Voltage Motor, Interlock Delay Property (valid Voltage Motor value only).
        /// </summary>
        public long InterlockDelay => (long)(HighVoltageProperties?.InterlockDelay ?? 0);

        /// <summary>
        /// Get the Fixture High Voltage Motor, Jog To Latch Time Property (valid Voltage Motor value only).
        /// </summary>
        public long JogToLatchTime => (long)(HighVoltageProperties?.JogToLatchTime ?? 0);

        // BELRIDOR dedicated acquisition fields - LIGHTING
        /// <summary>
        /// Get the Fixture Lighting Load Type, Ballast Info Property ID (valid Lighting value only).
        /// </summary>
        public long BallastInfoId => (uint)(fixture.CurrentLoadTypePropertiesType.IsLighting() && (fixture.CurrentLoadTypeProperties as LightingLoadTypeProperties)?.BallastInfo != null ? (int)(fixture.CurrentLoadTypeProperties as LightingLoadTypeProperties)!.BallastInfo.BallastInfo.Id : 0); // Originated with ModelDbManager.MD_BALLAST_INFO

        /// <summary>
        /// Get the Fixture Lighting Load Type, Ballast Interface Property ID (valid Lighting value only).
        /// </summary>
        public long BallastInterfaceInfoId => fixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.Lighting ? 0 : GetDefaultID(((LightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).BallastInterface); // Originated with ModelDbManager.MD_BALLAST_INTERFACE_INFO

        /// <summary>
        /// Get the Fixture Lighting Load Type, Electronic Bypass Time Property (valid Lighting value only).
        /// </summary>
        public long ElectronicBypassTime => (uint)(LightingProperties?.ElectronicBypassTime ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Lamp Quantity Property (valid Lighting value only).
        /// </summary>
        public long LampQuantity => (uint)(fixture.CurrentLoadTypePropertiesType.IsLighting() ? ((LightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).LampQuantity : 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Lamp Wattage Property (valid Lighting value only).
        /// </summary>
        public long LampWattage => (uint)(fixture.CurrentLoadTypePropertiesType.IsLighting() ? ((LightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).LampWattage : 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, LoadInterface Property ID (valid Lighting value only).
        /// </summary>
        public long LoadInterfaceId => fixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.Lighting ? 0 : GetDefaultID(((LightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).LoadInterface); // Originated with ModelDbManager.MD_LOAD_INTERFACE_INFO

        /// <summary>
        /// Get the Fixture Lighting Load Type, Load Interface Quantity Property (valid Lighting value only).
        /// </summary>
        public long LoadInterfaceQuantity => LightingProperties?.LoadInterfaceQuantity ?? 0;

        /// <summary>
        /// Get the Fixture Lighting Load Type, Soft Start Property (valid Lighting value only).
        /// </summary>
        public long SoftStart => (LightingProperties?.SoftStart ?? false) ? 1 : 0;

        /// <summary>
        /// Get the Fixture Lighting Load Type, Voltage Compensation Algorithm Property (valid Lighting value only).
        /// </summary>
        public long VoltageCompensationAlgorithm => (LightingProperties?.VoltageCompensationAlgorithm ?? false) ? 1 : 0;

        /// <summary>
        /// Get the Fixture Lighting Load Type, Voltage Compensation Disabled Property (valid Lighting value only).
        /// </summary>
        public long VoltageCompensationDisabled => Convert.ToUInt32(false);

        /// <summary>
        /// Get the Fixture Lighting Load Type, LowEnd(minimum level) Property (valid Lighting value only).
        /// </summary>
        public long LowEnd => (uint)(LightingProperties?.GetLowEndValue() ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, HighEnd(maximum level) Property (valid Lighting value only).
        /// </summary>
        public long HighEnd => (uint)(LightingProperties?.GetHighEndValue() ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Absolute Minimum Color Temperature Property (valid Lighting value only).
        /// </summary>
        public long AbsoluteMinimumColorTemperature => (uint)(LightingProperties?.PhysicalLowEnd ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Absolute Maximum Color Temperature Property (valid Lighting value only).
        /// </summary>
        public long AbsoluteMaximumColorTemperature => (uint)(LightingProperties?.PhysicalHighEnd ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Absolute Minimum Level Property (valid Lighting value only).
        /// </summary>
        public long AbsoluteMinimumLevel => (uint)(LightingProperties?.AbsoluteMinimumLevel ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Ballast Factor Property (valid Lighting value only).
        /// </summary>
        public long BallastFactor => (long)(LightingProperties?.BallastFactor ?? BallastCalculator.DefaultBallastFactorValue);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Blanking Pulse Property (valid Lighting value only).
        /// </summary>
        public long BlankingPulse => (long)(LightingProperties?.BlankingPulse ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Blip Time Offset Property (valid Lighting value only).
        /// </summary>
        public long BlipTimeOffset => (long)(LightingProperties?.BlipTimeOffset ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Blip Width Property (valid Lighting value only).
        /// </summary>
        public long BlipWidth => (long)(LightingProperties?.BlipWidth ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Frequency Filtering Property (valid Lighting value only).
        /// </summary>
        public long FrequencyFiltering => (long)(LightingProperties?.FrequencyFiltering ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Slushing Property (valid Lighting value only).
        /// </summary>
        public long Slushing => (long)(LightingProperties?.Slushing ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Software Pll Property (valid Lighting value only).
        /// </summary>
        public long SoftwarePll => (long)(LightingProperties?.SoftwarePll ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Lamp Type Property (valid Lighting value only).
        /// </summary>
        public long FixtureLampType => (long)(LightingProperties?.FixtureLampType ?? 0);

        /// <summary>
        /// Get the Fixture Lighting Load Type, Dimming Range Property (valid Lighting value only).
        /// </summary>
        public long DimmingRange => (long)(LightingProperties?.DimmingRange ?? 0);
    }
}
