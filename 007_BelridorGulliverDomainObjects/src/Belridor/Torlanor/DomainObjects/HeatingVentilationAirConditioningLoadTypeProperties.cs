/*
 * Keeps one thermostat load's HVAC settings in fields behind change-notifying setters, seeded from
 * the load type and the project's temperature units when the object is built. Three paths run
 * through it: InitializeFromDatabase fills the fields straight from reader columns,
 * WriteProperties emits them as named values beside zeroed placeholders for other load types, and
 * IsCloneOf, IsValidForMergingInLoad and the two copy methods compare or transfer one common set
 * of properties. Setting TemperatureUnits to Celsius triggers AdjustHvacSettings, which
 * round-trips and clamps the setpoints and relative values. It then re-adjusts the preset
 * programming and enabled schedule events of every zone the fixture's switch legs belong to. The
 * fan speeds and processor misc modes that get written are derived at write time from the
 * fixture's zone and controller assignment, not taken only from the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelInfoForThirdPartyHvacDevices = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    class HeatingVentilationAirConditioningLoadTypeProperties : LoadTypePropertiesBase
    {
        #region Constants
        #region Property Constants
        /// <summary>
        /// Defaults and limits for the HVAC properties below; most numeric properties have a
        /// Default, Max and Min constant. None of the property setters in this class checks these
        /// limits. In this class only the setpoint limits further down are applied, by the Adjust
        /// methods that clamp values after a switch to Celsius.
        /// </summary>
        public const ChangeOverType ChangeOverTypeDefault = ChangeOverType.ChangeoverWithCool;
        /// <summary>
        /// Stage deltas run 0 to 8 for off thresholds and 1 to 8 for on thresholds, so an on
        /// delta's minimum is never 0. Defaults widen per stage: heat on is 1, 3 and 5 for stages 1
        /// to 3, and cool on is 1 and 3 for stages 1 and 2.
        /// </summary>
        public const byte CoolDeltaStage1OffDefault = 0;
        public const byte CoolDeltaStage1OffMax = 8;
        public const byte CoolDeltaStage1OffMin = 0;
        public const byte CoolDeltaStage1OnDefault = 1;
        public const byte CoolDeltaStage1OnMax = 8;
        public const byte CoolDeltaStage1OnMin = 1;
        public const byte CoolDeltaStage2OffDefault = 0;
        public const byte CoolDeltaStage2OffMax = 8;
        public const byte CoolDeltaStage2OffMin = 0;
        public const byte CoolDeltaStage2OnDefault = 3;
        public const byte CoolDeltaStage2OnMax = 8;
        public const byte CoolDeltaStage2OnMin = 1;
        /// <summary>
        /// EcoOffset ranges 0 to 11 with default 2. AdjustEcoOffset rewrites it after a switch to
        /// Celsius without clamping it to this range.
        /// </summary>
        public const byte EcoOffsetDefault = 2;
        public const byte EcoOffsetMax = 11;
        public const byte EcoOffsetMin = 0;
        public const FanType FanTypeDefault = FanType.Gas;
        /// <summary>
        /// Filter change and maintenance intervals are ushort values bounded 0 to 10000, defaulting
        /// to 300 and 1000 respectively.
        /// </summary>
        public const ushort FilterChangeIntervalDefault = 300;
        public const ushort FilterChangeIntervalMax = 10000;
        public const ushort FilterChangeIntervalMin = 0;
        public const byte HeatDeltaStage1OffDefault = 0;
        public const byte HeatDeltaStage1OffMax = 8;
        public const byte HeatDeltaStage1OffMin = 0;
        public const byte HeatDeltaStage1OnDefault = 1;
        public const byte HeatDeltaStage1OnMax = 8;
        public const byte HeatDeltaStage1OnMin = 1;
        public const byte HeatDeltaStage2OffDefault = 0;
        public const byte HeatDeltaStage2OffMax = 8;
        public const byte HeatDeltaStage2OffMin = 0;
        public const byte HeatDeltaStage2OnDefault = 3;
        public const byte HeatDeltaStage2OnMax = 8;
        public const byte HeatDeltaStage2OnMin = 1;
        public const byte HeatDeltaStage3OffDefault = 3;
        public const byte HeatDeltaStage3OffMax = 8;
        public const byte HeatDeltaStage3OffMin = 0;
        public const byte HeatDeltaStage3OnDefault = 5;
        public const byte HeatDeltaStage3OnMax = 8;
        public const byte HeatDeltaStage3OnMin = 1;
        public const ushort MaintenanceIntervalDefault = 1000;
        public const ushort MaintenanceIntervalMax = 10000;
        public const ushort MaintenanceIntervalMin = 0;
        /// <summary>
        /// Both minimum times share a maximum of 9 and a default of 5, but the off time cannot go
        /// below 5 while the run time may drop to 1.
        /// </summary>
        public const byte MinimumOffTimeDefault = 5;
        public const byte MinimumOffTimeMax = 9;
        public const byte MinimumOffTimeMin = 5;
        public const byte MinimumRunTimeDefault = 5;
        public const byte MinimumRunTimeMax = 9;
        public const byte MinimumRunTimeMin = 1;
        /// <summary>
        /// Stage counts allow cool 1 to 2, fan 1 to 2 and heat 1 to 3. Heat and cool default to
        /// their maximums (3 and 2), fan to its minimum (1).
        /// </summary>
        public const byte NumberCoolStagesDefault = 2;
        public const byte NumberCoolStagesMax = 2;
        public const byte NumberCoolStagesMin = 1;
        public const byte NumberFanStagesDefault = 1;
        public const byte NumberFanStagesMax = 2;
        public const byte NumberFanStagesMin = 1;
        public const byte NumberHeatStagesDefault = 3;
        public const byte NumberHeatStagesMax = 3;
        public const byte NumberHeatStagesMin = 1;
        /// <summary>
        /// These two are the only signed properties: offset spans -10 to 10 and anticipator -20 to
        /// 20. Both default to 0, which is also what their fields start with since they have no
        /// initializer.
        /// </summary>
        public const sbyte OperatingTemperatureOffsetDefault = 0;
        public const sbyte OperatingTemperatureOffsetMax = 10;
        public const sbyte OperatingTemperatureOffsetMin = -10;
        public const sbyte OperatingTemperatureAnticipatorDefault = 0;
        public const sbyte OperatingTemperatureAnticipatorMax = 20;
        public const sbyte OperatingTemperatureAnticipatorMin = -20;
        /// <summary>
        /// The heat/cool delta defaults to its own minimum of 3 and may reach 15.
        /// SetDefaultSetPoints sets it to 0 for single-setpoint fixtures, which is below this
        /// minimum.
        /// </summary>
        public const byte SetPointHeatCoolDeltaDefault = 3;
        public const byte SetPointHeatCoolDeltaMax = 15;
        public const byte SetPointHeatCoolDeltaMin = 3;
        /// <summary>
        /// Setpoint limits in degrees Fahrenheit, the unit the setpoint fields are stored in. The
        /// Adjust methods clamp against them: min cool 50 to 70, max cool 80 to 113, min heat 41 to
        /// 59, max heat 70 to 103.
        /// </summary>
        public const byte MinCoolSetpointMin = 50;
        public const byte MinCoolSetpointMax = 70;
        public const byte MaxCoolSetpointMin = 80;
        public const byte MaxCoolSetpointMax = 113;
        public const byte MinHeatSetpointMin = 41;
        public const byte MinHeatSetpointMax = 59;
        public const byte MaxHeatSetpointMin = 70;
        public const byte MaxHeatSetpointMax = 103;
        /// <summary>
        /// DefaultSingleSetPointMin and Max (50 and 90) become the minimum and maximum of both heat
        /// and cool in SetDefaultSetPoints. MinSingleSetPointMin (40) replaces 50 as the lower
        /// clamp of the minimum cool setpoint when the fixture is associated with a single-setpoint
        /// HVAC zone.
        /// </summary>
        public const byte DefaultSingleSetPointMin = 50;
        public const byte DefaultSingleSetPointMax = 90;
        public const byte MinSingleSetPointMin = 40;
        public const byte MinSingleSetPointMax = 99;
        public const byte MaxSingleSetPointMin = 80;
        public const byte MaxSingleSetPointMax = 113;
        /// <summary>
        /// Minimum value for maximum setpoint when this thermostat is assigned to My Room Zone.
        /// </summary>
        public const byte MaxSingleSetPointMinForMyRoom = 40;
        /// <summary>
        /// Maximum value for maximum setpoint when this thermostat is assigned to My Room Zone.
        /// </summary>
        public const byte MaxSingleSetPointMaxForMyRoom = 99;
        /// <summary>
        /// The lower limit is signed and the upper one unsigned, so the pair describes a range
        /// centred on zero, from -15 to 15.
        /// </summary>
        public const sbyte MinDeltaValue = -15;
        public const byte MaxDeltaValue = 15;
        public const SystemType SystemTypeDefault = SystemType.GasOrElectric;
        #endregion
        /// <summary>
        /// This is only the field's starting value. The constructor replaces it with the project's
        /// units right after setting the default setpoints.
        /// </summary>
        public const TemperatureUnitType TemperatureUnitsDefault = TemperatureUnitType.Fahrenheit;
        /// <summary>The default operating modes.</summary>
        public const ModelInfoForThirdPartyHvacDevices.OperatingModes OperatingModesDefault = (ModelInfoForThirdPartyHvacDevices.OperatingModes)94;
        /// <summary>The default fan speeds.</summary>
        public const ModelInfoForThirdPartyHvacDevices.FanSpeeds FanSpeedsDefault = (ModelInfoForThirdPartyHvacDevices.FanSpeeds)3;
        /// <summary>The default operating modes a phantom zone supports.</summary>
        public const ModelInfoForThirdPartyHvacDevices.OperatingModes DefaultOperatingModesForPhantomZone = ModelInfoForThirdPartyHvacDevices.OperatingModes.Unknown;
        /// <summary>The default fan speeds a phantom zone supports.</summary>
        public const ModelInfoForThirdPartyHvacDevices.FanSpeeds DefaultFanSpeedsForPhantomZone = ModelInfoForThirdPartyHvacDevices.FanSpeeds.Unknown;
        /// <summary>The default misc modes.</summary>
        public const MiscModes MiscModesDefault = MiscModes.EcoOffs | MiscModes.ScheduleOnOff | MiscModes.ScheduleEditable | MiscModes.ScheduleVisible;
        /// <summary>The default misc modes that supports while thermostat is assigned to my room.</summary>
        public const MiscModes myRoomThermostatMiscModesDefault = MiscModes.SingleSetPoint;
        /// <summary>
        /// Bit-wise mask to include the support half degree flag for the HVAC zone.
        /// </summary>
        public const ushort MaskForSupportHalfDegreeBit = 31;
        #endregion

        #region Attributes
        /// <summary>
        /// With no initializer these start at 0, the same as their Default constants.
        /// </summary>
        sbyte operatingTemperatureOffset;
        sbyte operatingTemperatureAnticipator;
        /// <summary>
        /// The fields hold the raw values and the properties add change notification on top.
        /// InitializeFromDatabase and SetDefaultSetPoints write these fields directly, so they
        /// raise no notifications.
        /// </summary>
        byte heatDeltaStage1Off = HeatDeltaStage1OffDefault;
        byte heatDeltaStage2Off = HeatDeltaStage2OffDefault;
        byte coolDeltaStage1Off = CoolDeltaStage1OffDefault;
        byte coolDeltaStage2Off = CoolDeltaStage2OffDefault;
        // Min/Max Cool/Heat Setpoint are stored in degrees Fahrenheit
        double minCoolSetpoint;
        /// <summary>
        /// The four setpoint limits have no initializer; the constructor always fills them through
        /// SetDefaultSetPoints. They are doubles, unlike the byte deltas, and every comparison in
        /// this class uses exact equality on them.
        /// </summary>
        double maxCoolSetpoint;
        double minHeatSetpoint;
        double maxHeatSetpoint;
        byte ecoOffset = EcoOffsetDefault;
        ushort filterChangeInterval = FilterChangeIntervalDefault;
        ushort maintenanceInterval = MaintenanceIntervalDefault;
        byte minimumRunTime = MinimumRunTimeDefault;
        byte minimumOffTime = MinimumOffTimeDefault;
        byte numberHeatStages = NumberHeatStagesDefault;
        byte numberCoolStages = NumberCoolStagesDefault;
        byte numberFanStages = NumberFanStagesDefault;
        SystemType systemType = SystemTypeDefault;
        FanType fanType = FanTypeDefault;
        ChangeOverType changeOverType = ChangeOverTypeDefault;
        byte setPointHeatCoolDelta = SetPointHeatCoolDeltaDefault;
        byte heatDeltaStage1On = HeatDeltaStage1OnDefault;
        byte heatDeltaStage2On = HeatDeltaStage2OnDefault;
        byte heatDeltaStage3On = HeatDeltaStage3OnDefault;
        byte heatDeltaStage3Off = HeatDeltaStage3OffDefault;
        byte coolDeltaStage1On = CoolDeltaStage1OnDefault;
        byte coolDeltaStage2On = CoolDeltaStage2OnDefault;
        /// <summary>
        /// Changing the units through the TemperatureUnits property, not this field, is what drives
        /// the Celsius adjustment of setpoints and relative values.
        /// </summary>
        TemperatureUnitType temperatureUnits = TemperatureUnitsDefault;
        /// <summary>
        /// Flag sets for operating modes and fan speeds. They are cast to ushort when written and
        /// cast back from ushort when read.
        /// </summary>
        ModelInfoForThirdPartyHvacDevices.OperatingModes availableOperatingModes = OperatingModesDefault;
        ModelInfoForThirdPartyHvacDevices.FanSpeeds availableFanSpeeds = FanSpeedsDefault;
        /// <summary>
        /// Raw misc modes. The value written as AvailableMiscModes_Processor is derived from this
        /// one by GetAvailableMiscModesForProcessor and is never stored.
        /// </summary>
        MiscModes availableMiscModes = MiscModesDefault;
        #endregion
        #region Constructors
        /// <summary>
        /// SetDefaultSetPoints reads OwnerFixture, so it has to follow the base constructor call.
        /// The units are then set on the field rather than through TemperatureUnits, so no
        /// conversion or notification happens while the object is being built.
        /// </summary>
        public HeatingVentilationAirConditioningLoadTypeProperties(Fixture fixture, LoadType loadType)
            : base(fixture)
        {
            // Seeds the four setpoint limits and the heat/cool delta from the load type before
            // anything else reads them.
            SetDefaultSetPoints(loadType);
            // Assigning the field skips TemperatureUnitsHasChanged. The setpoints just seeded are
            // therefore kept as given even when the project uses Celsius.
            temperatureUnits = Project.Fetch().TemperatureUnits; // This is needed to set the thermostats with proper setpoints already set
            // Applied to the fixture passed in every time a properties object is constructed.
            // WriteProperties later reads it back through OwnerFixture.GetPhaseControl for the
            // lighting portion.
            fixture.SetPhaseControl(PhaseControl.Forward);  // HVAC should always use Forward phasing
        }

        /// <summary>
        /// Resets the four setpoint limits and the heat/cool delta by writing fields directly, so
        /// no change notifications are raised and earlier values are lost. For a fixture that
        /// supports a single setpoint, the load type's values are discarded in favour of delta 0,
        /// minimums of 50 and maximums of 90.
        /// </summary>
        internal void SetDefaultSetPoints(LoadType loadType)
        {
            // Load type values are taken as given, with no clamp against the Min/Max constants.
            minCoolSetpoint = loadType.GetMinCoolSetPointDefault();
            maxCoolSetpoint = loadType.GetMaxCoolSetPointDefault();
            minHeatSetpoint = loadType.GetMinHeatSetPointDefault();
            maxHeatSetpoint = loadType.GetMaxHeatSetPointDefault();
            // This is setting default for single setpoint thermostat set point values
            setPointHeatCoolDelta = SetPointHeatCoolDeltaDefault;
            // Example: for a single-setpoint fixture whose load type gives cool 60 to 80 and heat
            // 50 to 75, both ranges end up 50 to 90 and the delta ends up 0.
            if (OwnerFixture.DoesSupportSingleSetPoint)
            {
                setPointHeatCoolDelta = 0;
                minCoolSetpoint = minHeatSetpoint = DefaultSingleSetPointMin;
                maxCoolSetpoint = maxHeatSetpoint = DefaultSingleSetPointMax;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Tags this object as the HVAC kind of load type properties; the value does not depend on
        /// the fixture.
        /// </summary>
        public override LoadTypePropertiesType LoadTypePropertiesType
        {
            get { return LoadTypePropertiesType.HeatingVentilationAirConditioning; }
        }

        /// <summary>
        /// Eco Offset is Difference between heat and cool set points in the Eco condition
        /// </summary>
        [I18NInformation(13777)]
        public byte EcoOffset
        {
            // Every setter in this region follows one pattern. It is internal, and it calls
            // LoadTypePropertyHasChanged with the property name only when the value actually
            // differs, so assigning the same value is silent. Values are stored as given, without
            // range checks.
            get { return ecoOffset; }
            internal set
            {
                if (ecoOffset != value)
                {
                    ecoOffset = value; LoadTypePropertyHasChanged("EcoOffset");
                }
            }
        }

        /// <summary>
        /// Where to apply the offset – 
        /// 00: No offset
        /// 01: + to the heat set point
        /// 10: - to the cool set point
        /// </summary>
        [I18NInformation(16462)]
        public sbyte OperatingTemperatureOffset
        {
            get { return operatingTemperatureOffset; }
            internal set
            {
                if (operatingTemperatureOffset != value)
                {
                    operatingTemperatureOffset = value;
                    LoadTypePropertyHasChanged("OperatingTemperatureOffset");
                }
            }
        }
        /// <summary>
        /// Location of room temperature sensor.
        /// </summary>
        public sbyte OperatingTemperatureAnticipator
        {
            // Signed like OperatingTemperatureOffset, but its constants allow twice the range, -20
            // to 20. Merge mismatches report it by its raw name rather than its display name.
            get { return operatingTemperatureAnticipator; }
            internal set
            {
                if (operatingTemperatureAnticipator != value)
                {
                    operatingTemperatureAnticipator = value;
                    LoadTypePropertyHasChanged("OperatingTemperatureAnticipator");
                }
            }
        }

        /// <summary>
        /// IsValidForMergingInLoad reports a mismatch here by the raw name FilterChangeInterval
        /// rather than through GetPropertyDisplayName. MaintenanceInterval, NumberFanStages,
        /// SystemType and ChangeOverType below are reported the same way.
        /// </summary>
        public ushort FilterChangeInterval
        {
            get { return filterChangeInterval; }
            internal set
            {
                if (filterChangeInterval != value)
                {
                    filterChangeInterval = value; LoadTypePropertyHasChanged("FilterChangeInterval");
                }
            }
        }

        public ushort MaintenanceInterval
        {
            get { return maintenanceInterval; }
            internal set
            {
                if (maintenanceInterval != value)
                {
                    maintenanceInterval = value;
                    LoadTypePropertyHasChanged("MaintenanceInterval");
                }
            }
        }

        /// <summary>
        /// Minimum amount of time that the HVAC system will run. (in minutes)
        /// </summary>
        [I18NInformation(16463)]
        public byte MinimumRunTime
        {
            // Range 1 to 9 with default 5. MinimumOffTime below shares the maximum but starts at
            // 5.
            get { return minimumRunTime; }
            internal set
            {
                if (minimumRunTime != value)
                {
                    minimumRunTime = value; LoadTypePropertyHasChanged("MinimumRunTime");
                }
            }
        }

        /// <summary>
        /// Minimum amount of time that the HVAC system will remain off. (in minutes) 
        /// </summary>
        [I18NInformation(16464)]
        public byte MinimumOffTime
        {
            get { return minimumOffTime; }
            internal set
            {
                if (minimumOffTime != value)
                {
                    minimumOffTime = value;
                    LoadTypePropertyHasChanged("MinimumOffTime");
                }
            }
        }

        /// <summary>
        /// Number of heat stages of the ballast.
        /// </summary>
        [I18NInformation(13778)]
        public byte NumberHeatStages
        {
            // Heat stages may be 1 to 3, matching the three heat stage delta pairs. The count does
            // not limit which stage deltas are written, compared or copied: all of them are,
            // whatever the count.
            get { return numberHeatStages; }
            internal set
            {
                if (numberHeatStages != value)
                {
                    numberHeatStages = value;
                    LoadTypePropertyHasChanged("NumberHeatStages");
                }
            }
        }

        /// <summary>
        /// Number of cool stages of the ballast.
        /// </summary>
        [I18NInformation(13779)]
        public byte NumberCoolStages
        {
            // Cool stages may be 1 to 2, matching the two cool delta pairs. As with heat, every
            // cool delta is written even when only one stage is configured.
            get { return numberCoolStages; }
            internal set
            {
                if (numberCoolStages != value)
                {
                    numberCoolStages = value;
                    LoadTypePropertyHasChanged("NumberCoolStages");
                }
            }
        }

        public byte NumberFanStages
        {
            get { return numberFanStages; }
            internal set
            {
                if (numberFanStages != value)
                {
                    numberFanStages = value;
                    LoadTypePropertyHasChanged("NumberFanStages");
                }
            }
        }

        /// <summary>
        /// System type.
        /// </summary>
        public SystemType SystemType
        {
            // A byte-backed enum when persisted: WriteProperties narrows it to byte and
            // InitializeFromDatabase casts a byte back without checking it names a defined member.
            get { return systemType; }
            internal set
            {
                if (systemType != value)
                {
                    systemType = value;
                    LoadTypePropertyHasChanged("SystemType");
                }
            }
        }

        [I18NInformation(16420)]
        public FanType FanType
        {
            // GetFanSpeeds reads this value: NoFan and NotDefined turn the written fan speeds into
            // None, but only for a fixture whose assignment allows fan speed configuration.
            get { return fanType; }
            internal set
            {
                if (fanType != value)
                {
                    fanType = value; LoadTypePropertyHasChanged("FanType");
                }
            }
        }
        public ChangeOverType ChangeOverType
        {
            get { return changeOverType; }
            internal set
            {
                if (changeOverType != value)
                {
                    changeOverType = value;
                    LoadTypePropertyHasChanged("ChangeOverType");
                }
            }
        }

        /// <summary>
        /// The difference between heat and cool setpoints.  Value is stored in degrees Celsius as a delta (need to convert from database).
        /// </summary>
        [I18NInformation(16461)]
        public byte SetPointHeatCoolDelta
        {
            // AdjustMinHeatCoolDelta rewrites this through the setter when units switch to
            // Celsius, using the floor variant of the relative conversion and no clamp.
            get { return setPointHeatCoolDelta; }
            internal set
            {
                if (setPointHeatCoolDelta != value)
                {
                    setPointHeatCoolDelta = value;
                    LoadTypePropertyHasChanged("SetPointHeatCoolDelta");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 1 on
        /// </summary>
        [I18NInformation(13463)]
        public byte HeatDeltaStage1On
        {
            // Stage deltas are relative values. Unlike SetPointHeatCoolDelta and EcoOffset, they
            // are left untouched when the units change to Celsius.
            get { return heatDeltaStage1On; }
            internal set
            {
                if (heatDeltaStage1On != value)
                {
                    heatDeltaStage1On = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage1On");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 1 off
        /// </summary>
        [I18NInformation(13466)]
        public byte HeatDeltaStage1Off
        {
            get { return heatDeltaStage1Off; }
            internal set
            {
                if (heatDeltaStage1Off != value)
                {
                    heatDeltaStage1Off = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage1Off");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 2 on
        /// </summary>
        [I18NInformation(13464)]
        public byte HeatDeltaStage2On
        {
            get { return heatDeltaStage2On; }
            internal set
            {
                if (heatDeltaStage2On != value)
                {
                    heatDeltaStage2On = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage2On");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 2 off
        /// </summary>
        [I18NInformation(13467)]
        public byte HeatDeltaStage2Off
        {
            get { return heatDeltaStage2Off; }
            internal set
            {
                if (heatDeltaStage2Off != value)
                {
                    heatDeltaStage2Off = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage2Off");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 3 on
        /// </summary>
        [I18NInformation(13465)]
        public byte HeatDeltaStage3On
        {
            get { return heatDeltaStage3On; }
            internal set
            {
                if (heatDeltaStage3On != value)
                {
                    heatDeltaStage3On = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage3On");
                }
            }
        }

        /// <summary>
        /// Heat delta for stage 3 off
        /// </summary>
        [I18NInformation(13468)]
        public byte HeatDeltaStage3Off
        {
            get { return heatDeltaStage3Off; }
            internal set
            {
                if (heatDeltaStage3Off != value)
                {
                    heatDeltaStage3Off = value;
                    LoadTypePropertyHasChanged("HeatDeltaStage3Off");
                }
            }
        }

        /// <summary>
        /// Cool delta for stage 1 on
        /// </summary>
        [I18NInformation(13469)]
        public byte CoolDeltaStage1On
        {
            get { return coolDeltaStage1On; }
            internal set
            {
                if (coolDeltaStage1On != value)
                {
                    coolDeltaStage1On = value;
                    LoadTypePropertyHasChanged("CoolDeltaStage1On");
                }
            }
        }

        /// <summary>
        ///  Cool delta for stage 1 off 
        /// </summary>
        /// The value is always between CoolDeltaStage1OffMin and CoolDeltaStage1OffMax (in degrees Celsius)
        [I18NInformation(13471)]
        public byte CoolDeltaStage1Off
        {
            get { return coolDeltaStage1Off; }
            internal set
            {
                if (coolDeltaStage1Off != value)
                {
                    coolDeltaStage1Off = value;
                    LoadTypePropertyHasChanged("CoolDeltaStage1Off");
                }
            }
        }

        /// <summary>
        /// Cool delta for stage 2 on
        /// </summary>
        [I18NInformation(13470)]
        public byte CoolDeltaStage2On
        {
            get { return coolDeltaStage2On; }
            internal set
            {
                if (coolDeltaStage2On != value)
                {
                    coolDeltaStage2On = value;
                    LoadTypePropertyHasChanged("CoolDeltaStage2On");
                }
            }
        }

        /// <summary>
        /// Cool delta for stage 2 off
        /// </summary>
        [I18NInformation(13472)]
        public byte CoolDeltaStage2Off
        {
            get { return coolDeltaStage2Off; }
            internal set
            {
                if (coolDeltaStage2Off != value)
                {
                    coolDeltaStage2Off = value;
                    LoadTypePropertyHasChanged("CoolDeltaStage2Off");
                }
            }
        }

        /// <summary>
        /// Minimum cool setpoint (stored in degrees Fahrenheit)
        /// </summary>
        [I18NInformation(13951)]
        public double MinCoolSetpoint
        {
            // Setpoint setters compare doubles exactly, so 70.0 and 70.0000001 count as a change
            // and raise a notification.
            get { return minCoolSetpoint; }
            internal set
            {
                if (minCoolSetpoint != value)
                {
                    minCoolSetpoint = value;
                    LoadTypePropertyHasChanged("MinCoolSetpoint");
                }
            }
        }

        /// <summary>
        /// Maximum cool setpoint (stored in degrees Fahrenheit)
        /// </summary>
        [I18NInformation(13952)]
        public double MaxCoolSetpoint
        {
            get { return maxCoolSetpoint; }
            internal set
            {
                if (maxCoolSetpoint != value)
                {
                    maxCoolSetpoint = value;
                    LoadTypePropertyHasChanged("MaxCoolSetpoint");
                }
            }
        }

        /// <summary>
        /// Minimum heat setpoint (stored in degrees Fahrenheit)
        /// </summary>
        [I18NInformation(13953)]
        public double MinHeatSetpoint
        {
            // On a switch to Celsius the Adjust methods clamp heat setpoints to 41 to 59 and 70 to
            // 103 Fahrenheit. Cool setpoints are clamped to 50 to 70, or 40 to 70 in a
            // single-setpoint zone, and to 80 to 113.
            get { return minHeatSetpoint; }
            internal set
            {
                if (minHeatSetpoint != value)
                {
                    minHeatSetpoint = value;
                    LoadTypePropertyHasChanged("MinHeatSetpoint");
                }
            }
        }

        /// <summary>
        /// Maximum heat setpoint (stored in degrees Fahrenheit)
        /// </summary>
        [I18NInformation(13954)]
        public double MaxHeatSetpoint
        {
            get { return maxHeatSetpoint; }
            internal set
            {
                if (maxHeatSetpoint != value)
                {
                    maxHeatSetpoint = value;
                    LoadTypePropertyHasChanged("MaxHeatSetpoint");
                }
            }
        }

        /// <summary>
        /// The temperature unit for Hvac device 
        /// </summary>
        [I18NInformation(17268)]
        public TemperatureUnitType TemperatureUnits
        {
            // Listeners are notified of TemperatureUnits first, then TemperatureUnitsHasChanged
            // runs. The setpoint, delta and eco offset notifications from the adjustment therefore
            // follow this one. Assigning the same units does nothing, so the adjustment is never
            // repeated for an unchanged value.
            get { return temperatureUnits; }
            internal set
            {
                if (temperatureUnits != value)
                {
                    temperatureUnits = value;
                    LoadTypePropertyHasChanged("TemperatureUnits");
                    // A switch to Fahrenheit also reaches this call, but both this method and
                    // AdjustHvacSettings act only for Celsius. A Celsius-to-Fahrenheit switch
                    // therefore leaves the stored values untouched.
                    TemperatureUnitsHasChanged();
                }
            }
        }

        /// <summary>
        /// Available operating modes bit encoded enum.  The same encoding should be used in the Wiz.
        /// </summary>
        [I18NInformation(18980)]
        public ModelInfoForThirdPartyHvacDevices.OperatingModes AvailableOperatingModes
        {
            // Written and read as ushort. The starting value comes from OperatingModesDefault
            // through the field initializer.
            get { return availableOperatingModes; }
            internal set
            {
                if (availableOperatingModes != value)
                {
                    availableOperatingModes = value;
                    LoadTypePropertyHasChanged("AvailableOperatingModes");
                }
            }
        }

        /// <summary>
        /// Available fan speeds bit encoded enum.  The same encoding should be used in the Wiz.
        /// </summary>
        [I18NInformation(18981)]
        public ModelInfoForThirdPartyHvacDevices.FanSpeeds AvailableFanSpeeds
        {
            // This is the stored value. WriteProperties writes GetFanSpeeds instead, which may
            // replace it with None, so the written value and this property can differ. IsCloneOf
            // and the merge check compare this stored value, not the derived one.
            get { return availableFanSpeeds; }
            internal set
            {
                if (availableFanSpeeds != value)
                {
                    availableFanSpeeds = value;
                    LoadTypePropertyHasChanged("AvailableFanSpeeds");
                }
            }
        }

        /// <summary>
        /// Available Misc Modes bit encoded enumeration that indicate various Hvac device configuration options.
        /// </summary>
        public MiscModes AvailableMiscModes
        {
            // No display-name attribute, and merge mismatches report it by its raw name. The
            // processor's copy is computed by GetAvailableMiscModesForProcessor at write time.
            get { return availableMiscModes; }
            internal set
            {
                if (availableMiscModes != value)
                {
                    availableMiscModes = value;
                    LoadTypePropertyHasChanged("AvailableMiscModes");
                }
            }
        }
        #endregion
        #region LoadTypePropertiesBase abstract methods
        /// <summary>
        /// Write LoadType properties specific to HVAC LoadType
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Write the LTP "super class" methods
            writer.Write("DefaultPulseTime", 0u); // not used for Hvac devices
            // Zero or false placeholders keep each base-level key present in the output. The full
            // sequence is: base placeholders, the lighting portion with the fixture's phase
            // control, HVAC values, fan and misc modes, then the other load types' null
            // properties.
            writer.Write("NormalState", (byte)0); // not used for HVAC LoadType
            writer.Write("ContactClosureOutputType", (byte)0); // not used for HVAC LoadType
            writer.Write("HardStart", false);
            writer.Write("InterlockDelay", (byte)0); // not used
            writer.Write("JogTime", (byte)0); // not used
            writer.Write("JogToLatchTime", (byte)0); // not used
            writer.Write("TimeToOff", (byte)0); // not used

            // Write the LightingLoadType portion
            LightingLoadTypeProperties.WriteProperties(writer, OwnerFixture.GetPhaseControl());

            // Write the Hvac properties
            writer.Write("EcoOffset", this.EcoOffset);
            // The signed values go out as sbyte. Just below, enums are narrowed to byte and flag
            // sets to ushort, the same widths InitializeFromDatabase reads back.
            writer.Write("OperatingTemperatureOffset", this.OperatingTemperatureOffset);
            writer.Write("OperatingTemperatureAnticipator", this.OperatingTemperatureAnticipator);
            writer.Write("FilterChangeInterval", this.FilterChangeInterval);
            writer.Write("MaintenanceInterval", this.MaintenanceInterval);
            writer.Write("MinimumRunTime", this.MinimumRunTime);
            writer.Write("MinimumOffTime", this.MinimumOffTime);
            writer.Write("NumberHeatStages", this.NumberHeatStages);
            writer.Write("NumberCoolStages", this.NumberCoolStages);
            writer.Write("NumberFanStages", this.NumberFanStages);
            // Enums go out as their byte values, matching the GetByte reads of the Fhvac columns
            // on load.
            writer.Write("SystemType", (byte)this.SystemType);
            writer.Write("FanType", (byte)this.FanType);
            writer.Write("ChangeOverType", (byte)this.ChangeOverType);
            writer.Write("SetPointHeatCoolDelta", this.SetPointHeatCoolDelta);
            writer.Write("HeatDeltaStage1On", this.HeatDeltaStage1On);
            writer.Write("HeatDeltaStage1Off", this.HeatDeltaStage1Off);
            writer.Write("HeatDeltaStage2On", this.HeatDeltaStage2On);
            writer.Write("HeatDeltaStage2Off", this.HeatDeltaStage2Off);
            writer.Write("HeatDeltaStage3On", this.HeatDeltaStage3On);
            writer.Write("HeatDeltaStage3Off", this.HeatDeltaStage3Off);
            writer.Write("CoolDeltaStage1On", this.CoolDeltaStage1On);
            writer.Write("CoolDeltaStage1Off", this.CoolDeltaStage1Off);
            writer.Write("CoolDeltaStage2On", this.CoolDeltaStage2On);
            writer.Write("CoolDeltaStage2Off", this.CoolDeltaStage2Off);
            // Setpoints always go out as Fahrenheit doubles, the unit they are stored in, whatever
            // TemperatureUnits holds. The units value follows them as a separate byte.
            writer.WriteDouble("MinCoolSetpoint", this.MinCoolSetpoint);
            writer.WriteDouble("MaxCoolSetpoint", this.MaxCoolSetpoint);
            writer.WriteDouble("MinHeatSetpoint", this.MinHeatSetpoint);
            writer.WriteDouble("MaxHeatSetpoint", this.MaxHeatSetpoint);
            writer.Write("TemperatureUnits", (byte)TemperatureUnits);
            // Operating modes are written exactly as stored, unlike the fan speeds and processor
            // misc modes that follow, which are derived from assignments.
            writer.Write("AvailableOperatingModes", (ushort)AvailableOperatingModes);

            //From 3.6 fan speed configuration has moved to load type level.isAvailableFanSpeedConfigurable will true only if thermostat is assigned to zone/controller.
            //if a thermostat is not assigned to zone/controller, fan speed configuration should not be available and thermostat should be modeled as fan type as none.
            writer.Write("AvailableFanSpeeds", (ushort)GetFanSpeeds());
            // Http devices do not support set point up and down button1/button2, so the processor needs no thermostat functionality like temp up/ down.
            // This feature should be toggle for ThirdPartygateway and http device as well. So that processor can treat two set point as normal temperature and the button will work as temp up and down.
            writer.Write("AvailableMiscModes", (ushort)AvailableMiscModes);
            // Written alongside the raw modes, so the output holds both the stored flags and the
            // flags after the product-type, half-degree and generated-temperature handling.
            writer.Write("AvailableMiscModes_Processor", (ushort)GetAvailableMiscModesForProcessor());

            // These LoadTypePropertiesType properties are specific to other LoadTypes and have been set to 0 as a placeholder for Hvac
            writer.Write("JogTypeDistance", (byte)0); // not used in any way by HVAC LoadType
            // Zeroed values for the other load types' keys, the counterpart of this class's own
            // WriteNullProperties.
            QSShadeLoadTypeProperties.WriteNullProperties(writer);
            VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
            OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
        }

        /// <summary>
        /// Fills fields straight from the reader, bypassing the setters. Loading therefore raises
        /// no change notifications and no unit adjustment, even when the stored units are Celsius.
        /// Column names carry an Fhvac prefix and differ from the keys WriteProperties uses.
        /// </summary>
        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            ecoOffset = reader.GetByte("FhvacEcoOffset");
            operatingTemperatureOffset = reader.GetSByte("FhvacOperatingTemperatureOffset");
            // The column name is abbreviated to OperatingTempAnticipator, unlike the property
            // name.
            operatingTemperatureAnticipator = reader.GetSByte("FhvacOperatingTempAnticipator");
            // GetUInt16 results are unwrapped with .Value, which assumes the column holds a value.
            // The maintenance interval and the three flag columns below rely on the same
            // assumption.
            filterChangeInterval = reader.GetUInt16("FhvacFilterChangeInterval").Value;
            maintenanceInterval = reader.GetUInt16("FhvacMaintenanceInterval").Value;
            minimumRunTime = reader.GetByte("FhvacMinimumRunTime");
            minimumOffTime = reader.GetByte("FhvacMinimumOffTime");
            numberHeatStages = reader.GetByte("FhvacNumberHeatStages");
            numberCoolStages = reader.GetByte("FhvacNumberCoolStages");
            numberFanStages = reader.GetByte("FhvacNumberFanStages");
            // Byte values are cast straight to the enums, with no check that they name a defined
            // member.
            systemType = ((SystemType)reader.GetByte("FhvacSystemType"));
            fanType = (FanType)reader.GetByte("FhvacFanType");
            changeOverType = (ChangeOverType)reader.GetByte("FhvacChangeOverType");
            setPointHeatCoolDelta = reader.GetByte("FhvacSetPointHeatCoolDelta");
            heatDeltaStage1On = reader.GetByte("FhvacHeatDeltaStage1On");
            heatDeltaStage1Off = reader.GetByte("FhvacHeatDeltaStage1Off");
            heatDeltaStage2On = reader.GetByte("FhvacHeatDeltaStage2On");
            heatDeltaStage2Off = reader.GetByte("FhvacHeatDeltaStage2Off");
            heatDeltaStage3On = reader.GetByte("FhvacHeatDeltaStage3On");
            heatDeltaStage3Off = reader.GetByte("FhvacHeatDeltaStage3Off");
            coolDeltaStage1On = reader.GetByte("FhvacCoolDeltaStage1On");
            coolDeltaStage1Off = reader.GetByte("FhvacCoolDeltaStage1Off");
            coolDeltaStage2On = reader.GetByte("FhvacCoolDeltaStage2On");
            coolDeltaStage2Off = reader.GetByte("FhvacCoolDeltaStage2Off");
            // Setpoints are read as stored, in Fahrenheit, with no clamp to the limit constants.
            minCoolSetpoint = reader.GetDouble("FhvacMinCoolSetpoint");
            maxCoolSetpoint = reader.GetDouble("FhvacMaxCoolSetpoint");
            minHeatSetpoint = reader.GetDouble("FhvacMinHeatSetpoint");
            maxHeatSetpoint = reader.GetDouble("FhvacMaxHeatSetpoint");
            // Set on the field, so TemperatureUnitsHasChanged does not run during load.
            temperatureUnits = ((TemperatureUnitType)reader.GetByte("FhvacTemperatureUnits"));
            availableOperatingModes = ((ModelInfoForThirdPartyHvacDevices.OperatingModes)reader.GetUInt16("FhvacAvailableOperatingModes").Value);
            availableFanSpeeds = ((ModelInfoForThirdPartyHvacDevices.FanSpeeds)reader.GetUInt16("FhvacAvailableFanSpeeds").Value);
            availableMiscModes = ((MiscModes)reader.GetUInt16("FhvacAvailableMiscModes").Value);
        }
        #endregion
        #region LoadType Override Methods

        /// <summary>
        /// Casts the argument to this type, so passing another properties type throws
        /// InvalidCastException. Compares the same properties as IsCloneOf but collects every
        /// mismatch instead of stopping at the first, and returns true only when the list is empty.
        /// Most entries use GetPropertyDisplayName. ChangeOverType, FilterChangeInterval,
        /// MaintenanceInterval, NumberFanStages, OperatingTemperatureAnticipator, SystemType and
        /// AvailableMiscModes are added by their raw names.
        /// </summary>
        internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
        {
            HeatingVentilationAirConditioningLoadTypeProperties hvacLoadTypeProperty = (HeatingVentilationAirConditioningLoadTypeProperties)loadTypePropertiesBase;
            // Example: if only EcoOffset and SystemType differ, the list holds the EcoOffset
            // display name followed by "SystemType", and the method returns false.
            List<string> mismatchedPropList = new List<string>();
            if (hvacLoadTypeProperty.ChangeOverType != this.ChangeOverType) { mismatchedPropList.Add("ChangeOverType"); }
            if (hvacLoadTypeProperty.CoolDeltaStage1Off != this.CoolDeltaStage1Off) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "CoolDeltaStage1Off")); }
            if (hvacLoadTypeProperty.CoolDeltaStage1On != this.CoolDeltaStage1On) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "CoolDeltaStage1On")); }
            if (hvacLoadTypeProperty.CoolDeltaStage2Off != this.CoolDeltaStage2Off) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "CoolDeltaStage2Off")); }
            if (hvacLoadTypeProperty.CoolDeltaStage2On != this.CoolDeltaStage2On) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "CoolDeltaStage2On")); }
            if (hvacLoadTypeProperty.EcoOffset != this.EcoOffset) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "EcoOffset")); }
            if (hvacLoadTypeProperty.FanType != this.FanType) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "FanType")); }
            if (hvacLoadTypeProperty.FilterChangeInterval != this.FilterChangeInterval) { mismatchedPropList.Add("FilterChangeInterval"); }
            if (hvacLoadTypeProperty.HeatDeltaStage1Off != this.HeatDeltaStage1Off) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage1Off")); }
            if (hvacLoadTypeProperty.HeatDeltaStage1On != this.HeatDeltaStage1On) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage1On")); }
            if (hvacLoadTypeProperty.HeatDeltaStage2Off != this.HeatDeltaStage2Off) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage2Off")); }
            if (hvacLoadTypeProperty.HeatDeltaStage2On != this.HeatDeltaStage2On) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage2On")); }
            if (hvacLoadTypeProperty.HeatDeltaStage3Off != this.HeatDeltaStage3Off) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage3Off")); }
            if (hvacLoadTypeProperty.HeatDeltaStage3On != this.HeatDeltaStage3On) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "HeatDeltaStage3On")); }
            if (hvacLoadTypeProperty.MaintenanceInterval != this.MaintenanceInterval) { mismatchedPropList.Add("MaintenanceInterval"); }
            // Setpoints compare as doubles with exact equality, so values that differ only in a
            // fraction after a conversion round trip count as mismatches.
            if (hvacLoadTypeProperty.MaxCoolSetpoint != this.MaxCoolSetpoint) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MaxCoolSetpoint")); }
            if (hvacLoadTypeProperty.MaxHeatSetpoint != this.MaxHeatSetpoint) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MaxHeatSetpoint")); }
            if (hvacLoadTypeProperty.MinCoolSetpoint != this.MinCoolSetpoint) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MinCoolSetpoint")); }
            if (hvacLoadTypeProperty.MinHeatSetpoint != this.MinHeatSetpoint) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MinHeatSetpoint")); }
            if (hvacLoadTypeProperty.MinimumOffTime != this.MinimumOffTime) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MinimumOffTime")); }
            if (hvacLoadTypeProperty.MinimumRunTime != this.MinimumRunTime) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "MinimumRunTime")); }
            if (hvacLoadTypeProperty.NumberCoolStages != this.NumberCoolStages) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "NumberCoolStages")); }
            if (hvacLoadTypeProperty.NumberFanStages != this.NumberFanStages) { mismatchedPropList.Add("NumberFanStages"); }
            if (hvacLoadTypeProperty.NumberHeatStages != this.NumberHeatStages) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "NumberHeatStages")); }
            if (hvacLoadTypeProperty.OperatingTemperatureAnticipator != this.OperatingTemperatureAnticipator) { mismatchedPropList.Add("OperatingTemperatureAnticipator"); }
            if (hvacLoadTypeProperty.OperatingTemperatureOffset != this.OperatingTemperatureOffset) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "OperatingTemperatureOffset")); }
            if (hvacLoadTypeProperty.SetPointHeatCoolDelta != this.SetPointHeatCoolDelta) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "SetPointHeatCoolDelta")); }
            if (hvacLoadTypeProperty.SystemType != this.SystemType) { mismatchedPropList.Add("SystemType"); }
            if (hvacLoadTypeProperty.TemperatureUnits != this.TemperatureUnits) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "TemperatureUnits")); }
            // The flag sets compare whole values, so two loads whose modes differ in a single bit
            // are reported as mismatched.
            if (hvacLoadTypeProperty.AvailableOperatingModes != this.AvailableOperatingModes) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "AvailableOperatingModes")); }
            if (hvacLoadTypeProperty.AvailableFanSpeeds != this.AvailableFanSpeeds) { mismatchedPropList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HeatingVentilationAirConditioningLoadTypeProperties), "AvailableFanSpeeds")); }
            if (hvacLoadTypeProperty.AvailableMiscModes != this.AvailableMiscModes) { mismatchedPropList.Add("AvailableMiscModes"); }
            // The out list is always assigned, and it is empty when everything matches.
            mismatchedProperties = mismatchedPropList;
            return mismatchedPropList.Count == 0;
        }

        /// <summary>
        /// Writes every HVAC key that WriteProperties writes, in the same order, with zero values.
        /// The setpoints go through WriteDouble with a byte 0 that widens to 0.0. No base-level or
        /// other load type keys are written here.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Write the Hvac properties
            writer.Write("EcoOffset", (byte)0);
            writer.Write("OperatingTemperatureOffset", (sbyte)0);
            writer.Write("OperatingTemperatureAnticipator", (sbyte)0);
            writer.Write("FilterChangeInterval", (ushort)0);
            writer.Write("MaintenanceInterval", (ushort)0);
            writer.Write("MinimumRunTime", (byte)0);
            writer.Write("MinimumOffTime", (byte)0);
            writer.Write("NumberHeatStages", (byte)0);
            writer.Write("NumberCoolStages", (byte)0);
            writer.Write("NumberFanStages", (byte)0);
            writer.Write("SystemType", (byte)0);
            writer.Write("FanType", (byte)0);
            writer.Write("ChangeOverType", (byte)0);
            writer.Write("SetPointHeatCoolDelta", (byte)0);
            writer.Write("HeatDeltaStage1On", (byte)0);
            writer.Write("HeatDeltaStage1Off", (byte)0);
            writer.Write("HeatDeltaStage2On", (byte)0);
            writer.Write("HeatDeltaStage2Off", (byte)0);
            writer.Write("HeatDeltaStage3On", (byte)0);
            writer.Write("HeatDeltaStage3Off", (byte)0);
            writer.Write("CoolDeltaStage1On", (byte)0);
            writer.Write("CoolDeltaStage1Off", (byte)0);
            writer.Write("CoolDeltaStage2On", (byte)0);
            writer.Write("CoolDeltaStage2Off", (byte)0);
            writer.WriteDouble("MinCoolSetpoint", (byte)0);
            writer.WriteDouble("MaxCoolSetpoint", (byte)0);
            writer.WriteDouble("MinHeatSetpoint", (byte)0);
            writer.WriteDouble("MaxHeatSetpoint", (byte)0);
            writer.Write("TemperatureUnits", (byte)0);
            writer.Write("AvailableOperatingModes", (ushort)0);
            writer.Write("AvailableFanSpeeds", (ushort)0);
            writer.Write("AvailableMiscModes", (ushort)0);
            writer.Write("AvailableMiscModes_Processor", (ushort)0);
        }
        /// <summary>
        /// Determines whether this instance is clone of the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public override bool IsCloneOf(LoadTypePropertiesBase target)
        {
            // Casts the target, so a target of another properties type throws
            // InvalidCastException. Returns false at the first differing property out of the same
            // set checked for merging. No base-class state is compared, and the stored fan speeds
            // are compared rather than the derived ones.
            HeatingVentilationAirConditioningLoadTypeProperties _targetLoadTypeProp = (HeatingVentilationAirConditioningLoadTypeProperties)target;
            if (_targetLoadTypeProp.ChangeOverType != this.ChangeOverType ||
            _targetLoadTypeProp.CoolDeltaStage1Off != this.CoolDeltaStage1Off ||
            _targetLoadTypeProp.CoolDeltaStage1On != this.CoolDeltaStage1On ||
            _targetLoadTypeProp.CoolDeltaStage2Off != this.CoolDeltaStage2Off ||
            _targetLoadTypeProp.CoolDeltaStage2On != this.CoolDeltaStage2On ||
            _targetLoadTypeProp.EcoOffset != this.EcoOffset ||
            _targetLoadTypeProp.FanType != this.FanType ||
            _targetLoadTypeProp.FilterChangeInterval != this.FilterChangeInterval ||
            _targetLoadTypeProp.HeatDeltaStage1Off != this.HeatDeltaStage1Off ||
            _targetLoadTypeProp.HeatDeltaStage1On != this.HeatDeltaStage1On ||
            _targetLoadTypeProp.HeatDeltaStage2Off != this.HeatDeltaStage2Off ||
            _targetLoadTypeProp.HeatDeltaStage2On != this.HeatDeltaStage2On ||
            _targetLoadTypeProp.HeatDeltaStage3Off != this.HeatDeltaStage3Off ||
            _targetLoadTypeProp.HeatDeltaStage3On != this.HeatDeltaStage3On ||
            _targetLoadTypeProp.MaintenanceInterval != this.MaintenanceInterval ||
            _targetLoadTypeProp.MaxCoolSetpoint != this.MaxCoolSetpoint ||
            _targetLoadTypeProp.MaxHeatSetpoint != this.MaxHeatSetpoint ||
            _targetLoadTypeProp.MinCoolSetpoint != this.MinCoolSetpoint ||
            _targetLoadTypeProp.MinHeatSetpoint != this.MinHeatSetpoint ||
            _targetLoadTypeProp.MinimumOffTime != this.MinimumOffTime ||
            _targetLoadTypeProp.MinimumRunTime != this.MinimumRunTime ||
            _targetLoadTypeProp.NumberCoolStages != this.NumberCoolStages ||
            _targetLoadTypeProp.NumberFanStages != this.NumberFanStages ||
            _targetLoadTypeProp.NumberHeatStages != this.NumberHeatStages ||
            _targetLoadTypeProp.OperatingTemperatureAnticipator != this.OperatingTemperatureAnticipator ||
            _targetLoadTypeProp.OperatingTemperatureOffset != this.OperatingTemperatureOffset ||
            _targetLoadTypeProp.SetPointHeatCoolDelta != this.SetPointHeatCoolDelta ||
            _targetLoadTypeProp.SystemType != this.SystemType ||
            _targetLoadTypeProp.TemperatureUnits != this.TemperatureUnits ||
            _targetLoadTypeProp.AvailableOperatingModes != this.AvailableOperatingModes ||
            _targetLoadTypeProp.AvailableFanSpeeds != this.AvailableFanSpeeds ||
            _targetLoadTypeProp.AvailableMiscModes != this.AvailableMiscModes)
                return false;
            return true;
        }
        public override void CopySingleChildProperty(LoadTypePropertiesBase target)
        {
            // Copies this object's values into the target through the target's setters, so the
            // target raises a notification for each property that changes. TemperatureUnits is
            // assigned after the setpoints, delta and eco offset. If that switches the target to
            // Celsius, its adjustment then converts and clamps the values just copied and
            // re-adjusts its zones' presets and schedules.
            HeatingVentilationAirConditioningLoadTypeProperties _targetLoadTypeProp = (HeatingVentilationAirConditioningLoadTypeProperties)target;
            _targetLoadTypeProp.ChangeOverType = this.ChangeOverType;
            _targetLoadTypeProp.CoolDeltaStage1Off = this.CoolDeltaStage1Off;
            _targetLoadTypeProp.CoolDeltaStage1On = this.CoolDeltaStage1On;
            _targetLoadTypeProp.CoolDeltaStage2Off = this.CoolDeltaStage2Off;
            _targetLoadTypeProp.CoolDeltaStage2On = this.CoolDeltaStage2On;
            _targetLoadTypeProp.EcoOffset = this.EcoOffset;
            _targetLoadTypeProp.FanType = this.FanType;
            _targetLoadTypeProp.FilterChangeInterval = this.FilterChangeInterval;
            _targetLoadTypeProp.HeatDeltaStage1Off = this.HeatDeltaStage1Off;
            _targetLoadTypeProp.HeatDeltaStage1On = this.HeatDeltaStage1On;
            _targetLoadTypeProp.HeatDeltaStage2Off = this.HeatDeltaStage2Off;
            _targetLoadTypeProp.HeatDeltaStage2On = this.HeatDeltaStage2On;
            _targetLoadTypeProp.HeatDeltaStage3Off = this.HeatDeltaStage3Off;
            _targetLoadTypeProp.HeatDeltaStage3On = this.HeatDeltaStage3On;
            _targetLoadTypeProp.MaintenanceInterval = this.MaintenanceInterval;
            _targetLoadTypeProp.MaxCoolSetpoint = this.MaxCoolSetpoint;
            _targetLoadTypeProp.MaxHeatSetpoint = this.MaxHeatSetpoint;
            _targetLoadTypeProp.MinCoolSetpoint = this.MinCoolSetpoint;
            _targetLoadTypeProp.MinHeatSetpoint = this.MinHeatSetpoint;
            _targetLoadTypeProp.MinimumOffTime = this.MinimumOffTime;
            _targetLoadTypeProp.MinimumRunTime = this.MinimumRunTime;
            _targetLoadTypeProp.NumberCoolStages = this.NumberCoolStages;
            _targetLoadTypeProp.NumberFanStages = this.NumberFanStages;
            _targetLoadTypeProp.NumberHeatStages = this.NumberHeatStages;
            _targetLoadTypeProp.OperatingTemperatureAnticipator = this.OperatingTemperatureAnticipator;
            _targetLoadTypeProp.OperatingTemperatureOffset = this.OperatingTemperatureOffset;
            _targetLoadTypeProp.SetPointHeatCoolDelta = this.SetPointHeatCoolDelta;
            _targetLoadTypeProp.SystemType = this.SystemType;
            // Example: copying from a Celsius source into a Fahrenheit target writes a
            // MinHeatSetpoint of 65 first. The units change then runs AdjustMinHeatSetpoint, so a
            // round-trip result of 65 is clamped to 59 on the target.
            _targetLoadTypeProp.TemperatureUnits = this.TemperatureUnits;
            _targetLoadTypeProp.AvailableOperatingModes = this.AvailableOperatingModes;
            _targetLoadTypeProp.AvailableFanSpeeds = this.AvailableFanSpeeds;
            _targetLoadTypeProp.AvailableMiscModes = this.AvailableMiscModes;
        }

        /// <summary>Copies the properties.</summary>
        /// <param name="sourceObject">The source object.</param>
        public override void CopyProperties(LoadTypePropertiesBase sourceObject)
        {
            // The reverse of CopySingleChildProperty. Values flow from the source into this object
            // through its own setters in the same order, so a switch to Celsius here adjusts the
            // just-copied values and this fixture's zone programming last.
            HeatingVentilationAirConditioningLoadTypeProperties _sourceProperties = (HeatingVentilationAirConditioningLoadTypeProperties)sourceObject;
            this.ChangeOverType = _sourceProperties.ChangeOverType;
            this.CoolDeltaStage1Off = _sourceProperties.CoolDeltaStage1Off;
            this.CoolDeltaStage1On = _sourceProperties.CoolDeltaStage1On;
            this.CoolDeltaStage2Off = _sourceProperties.CoolDeltaStage2Off;
            this.CoolDeltaStage2On = _sourceProperties.CoolDeltaStage2On;
            this.EcoOffset = _sourceProperties.EcoOffset;
            this.FanType = _sourceProperties.FanType;
            this.FilterChangeInterval = _sourceProperties.FilterChangeInterval;
            this.HeatDeltaStage1Off = _sourceProperties.HeatDeltaStage1Off;
            this.HeatDeltaStage1On = _sourceProperties.HeatDeltaStage1On;
            this.HeatDeltaStage2Off = _sourceProperties.HeatDeltaStage2Off;
            this.HeatDeltaStage2On = _sourceProperties.HeatDeltaStage2On;
            this.HeatDeltaStage3Off = _sourceProperties.HeatDeltaStage3Off;
            this.HeatDeltaStage3On = _sourceProperties.HeatDeltaStage3On;
            this.MaintenanceInterval = _sourceProperties.MaintenanceInterval;
            this.MaxCoolSetpoint = _sourceProperties.MaxCoolSetpoint;
            this.MaxHeatSetpoint = _sourceProperties.MaxHeatSetpoint;
            this.MinCoolSetpoint = _sourceProperties.MinCoolSetpoint;
            this.MinHeatSetpoint = _sourceProperties.MinHeatSetpoint;
            this.MinimumOffTime = _sourceProperties.MinimumOffTime;
            this.MinimumRunTime = _sourceProperties.MinimumRunTime;
            // Stage counts are copied independently of the stage deltas. Nothing here keeps the
            // counts and deltas consistent beyond copying both.
            this.NumberCoolStages = _sourceProperties.NumberCoolStages;
            this.NumberFanStages = _sourceProperties.NumberFanStages;
            this.NumberHeatStages = _sourceProperties.NumberHeatStages;
            this.OperatingTemperatureAnticipator = _sourceProperties.OperatingTemperatureAnticipator;
            this.OperatingTemperatureOffset = _sourceProperties.OperatingTemperatureOffset;
            this.SetPointHeatCoolDelta = _sourceProperties.SetPointHeatCoolDelta;
            this.SystemType = _sourceProperties.SystemType;
            this.TemperatureUnits = _sourceProperties.TemperatureUnits;
            this.AvailableOperatingModes = _sourceProperties.AvailableOperatingModes;
            this.AvailableFanSpeeds = _sourceProperties.AvailableFanSpeeds;
            this.AvailableMiscModes = _sourceProperties.AvailableMiscModes;
        }
        #endregion

        #region Helper Methods
        /// <summary>Determines whether this instance can set available fan speed.</summary>
        /// <returns></returns>
        bool CanSetAvailableFanSpeed()
        {
            // Starts false, so a fixture with no assignments, or none whose parent is a switch
            // leg, cannot set fan speeds.
            bool canSetFanSpeed = false;
            // Returns true at the first assignment whose switch leg meets all three conditions at
            // once. The leg must be in a zone that holds an HVAC load type, it must be assigned to
            // a zonable controller, and that controller's parent ObjectType must not be the one
            // excluded by the inner check.
            foreach (FixtureAssignment _fa in OwnerFixture.GetAllFixtureAssignments())
            {
                // The as-cast yields null for parents that are not a SwitchLeg, and those
                // assignments are skipped.
                SwitchLeg _sl = _fa.BelridorParent as SwitchLeg;
                if (_sl != null)
                {
                    //This switch leg is assigned to zone part of hvac (heat or cool).
                    if (_sl.AssociatedZone != null && _sl.AssociatedZone.LoadTypes.Any(load => load.IsHvac()))
                    {
                        //This device is assigned onto controller and is not assigned to Torlanor Bridge, so that fan speed can be configurable from load type editor.
                        if (_sl.ZonableControllerAssignedTo != null && _sl.ZonableControllerAssignedTo.BelridorParent.ObjectType != ObjectType.TorlanorBridge)
                        {
                            canSetFanSpeed = true;
                            // Stops scanning once a qualifying switch leg is found, since later
                            // assignments cannot change the result.
                            break;
                        }
                    }
                }
            }
            return canSetFanSpeed;
        }
        /// <summary>
        /// 3.6 onwards Gains/Occupancy config has updated to zone members.
        /// That means Gains / Occupancy it is specific to Zone, and must be where Vacancy level is set on something other than a Pj3 sensor.
        /// Which means Pj3 never keeps track of Gains or Occupancy status. (Unless user control it somehow)
        /// However after this change, We have decided to update HVAC thermostat sensor selection/processor interface config and fan speed configuration to be on zone level.Because,Pj3 will not connect directly to device.
        /// </summary>
        /// <returns>Fan speed configurations, which are valid,depends on assignment.</returns>
        internal ModelInfoForThirdPartyHvacDevices.FanSpeeds GetFanSpeeds()
        {
            //This followed existing logic for configure fan speed supported option.
            ModelInfoForThirdPartyHvacDevices.FanSpeeds _availableFanSpeeds = this.AvailableFanSpeeds;

            // The stored speeds are returned unchanged unless the fixture can set fan speeds and
            // its FanType is NoFan or NotDefined; in that case None is returned. Example: FanType
            // NoFan on a fixture assigned through a zonable controller gives None, while the same
            // fixture unassigned gives AvailableFanSpeeds as stored.
            if (CanSetAvailableFanSpeed())
            {
                if (FanType == FanType.NoFan || FanType == FanType.NotDefined)
                {
                    _availableFanSpeeds = ModelInfoForThirdPartyHvacDevices.FanSpeeds.Unknown;
                }
            }
            // AvailableFanSpeeds itself is never modified here; the override exists only in the
            // returned value.
            return _availableFanSpeeds;
        }
        /// <summary>
        /// Runs the fixture's own adjustment first and then, only for Celsius, walks every switch
        /// leg the fixture is assigned to. For each leg's zone, preset assignments are loaded and
        /// the whole cache is scanned for those on that zone, so the cost grows with all cached
        /// preset assignments, once per switch leg. For legs with a zonable controller and an
        /// HVACZone, event setpoints in enabled daily schedules are adjusted.
        /// </summary>
        private void TemperatureUnitsHasChanged()
        {
            // Called regardless of units. AdjustHvacSettings returns without changes unless the
            // units are Celsius.
            AdjustHvacSettings();

            if (TemperatureUnits == TemperatureUnitType.Celsius)
            {
                foreach (FixtureAssignment fa in OwnerFixture.GetAllFixtureAssignments())
                {
                    // Assignments whose parent is not a SwitchLeg are skipped, so their zones
                    // receive no preset or schedule adjustment.
                    SwitchLeg sl = fa.BelridorParent as SwitchLeg;
                    if (sl != null)
                    {
                        if (sl.AssociatedZone != null)
                        {
                            // Load all preset assignments for the zone so that adjustment is done correctly.
                            // This has to be done inorder to get all the assignments for the zone from the server and only then the adjustment will work.
                            PresetAssignment.LoadAllPresetAssignments(sl.AssociatedZone);
                            // The filter is equality of AssignableObject with the zone, so cached
                            // assignments belonging to other zones are passed over.
                            foreach (PresetAssignment pa in Cache.GetCache().GetAll(ObjectType.PresetAssignment))
                            {
                                if (pa.AssignableObject.Equals(sl.AssociatedZone))
                                {
                                    pa.AdjustHvacProgramming();
                                }
                            }
                        }
                        // Schedule adjustment needs both a controller assignment and an HVACZone.
                        // A switch leg that only has a zone gets the preset adjustment alone.
                        if (sl.ZonableControllerAssignedTo != null)
                        {
                            HVACZone hvaczone = sl.AssociatedZone as HVACZone;
                            if (hvaczone != null)
                            {
                                foreach (HvacDailySchedule hvacDailySchedule in hvaczone.ObservableHvacDailySchedules)
                                {
                                    // Disabled schedules keep their event setpoints as they are.
                                    if (hvacDailySchedule.ScheduleEnabled)
                                    {
                                        foreach (HvacScheduleEvent hvacScheduleEvent in hvacDailySchedule.ObservableHvacScheduleEvents)
                                        {
                                            hvacScheduleEvent.AdjustSetPoints();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjust the Hvac settings after changing the temperature Units
        /// </summary>
        internal void AdjustHvacSettings()
        {
            // Does nothing for Fahrenheit. For Celsius, the six adjustments run inside the block
            // returned by SuspendValidationsBlock, which is disposed when the using ends, even if
            // an adjustment throws. Each adjustment assigns through its property, so every changed
            // value raises its own notification.
            if (TemperatureUnits == TemperatureUnitType.Celsius)
            {
                using (var block = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    // EcoOffset and the heat/cool delta are relative values and go through the
                    // relative converters. The four setpoints after them are absolute values and
                    // go through the absolute ones.
                    AdjustEcoOffset();
                    AdjustMinHeatCoolDelta();
                    AdjustMinHeatSetpoint();
                    AdjustMaxHeatSetpoint();
                    AdjustMinCoolSetpoint();
                    AdjustMaxCoolSetpoint();
                }
            }
        }

        /// <summary>
        /// Converts the stored Fahrenheit value to Celsius and back, then clamps it into 41 to 59.
        /// Example: a result of 38 becomes 41, 62 becomes 59, and 50 stays 50. The assignment
        /// always goes through the property, so only a changed value raises a notification.
        /// </summary>
        private void AdjustMinHeatSetpoint()
        {
            // Rounding of value to integer is taken care by the getter of the dependent property
            double celsiusToSave = TemperatureConverter.GetAbsoluteFahrenheit(TemperatureConverter.GetAbsoluteCelsius(MinHeatSetpoint));
            // Clip the celcius Value between min and max Min Heat Setpoint
            if (celsiusToSave < MinHeatSetpointMin)
                MinHeatSetpoint = MinHeatSetpointMin;
            else if (celsiusToSave > MinHeatSetpointMax)
                MinHeatSetpoint = MinHeatSetpointMax;
            else
                MinHeatSetpoint = celsiusToSave;
        }

        /// <summary>
        /// The same round trip, clamped to 70 to 103: a result of 105 becomes 103, and 68 becomes
        /// 70.
        /// </summary>
        private void AdjustMaxHeatSetpoint()
        {
            // Rounding of value to integer is taken care by the getter of the dependent property
            double celsiusToSave = TemperatureConverter.GetAbsoluteFahrenheit(TemperatureConverter.GetAbsoluteCelsius(MaxHeatSetpoint));
            // Clip the celcius Value between min and max Max Heat Setpoint
            if (celsiusToSave < MaxHeatSetpointMin)
                MaxHeatSetpoint = MaxHeatSetpointMin;
            else if (celsiusToSave > MaxHeatSetpointMax)
                MaxHeatSetpoint = MaxHeatSetpointMax;
            else
                MaxHeatSetpoint = celsiusToSave;
        }

        /// <summary>
        /// The lower clamp depends on the zone: 40 when the fixture is associated with a
        /// single-setpoint HVAC zone, otherwise 50. The upper clamp is always MinCoolSetpointMax,
        /// 70. Example: a result of 45 stays 45 in a single-setpoint zone but becomes 50 elsewhere.
        /// </summary>
        private void AdjustMinCoolSetpoint()
        {
            byte _minSingleSetPointMin = OwnerFixture.IsAssociatedWithSingleSetpointHVACZone ? MinSingleSetPointMin : MinCoolSetpointMin;
            // Rounding of value to integer is taken care by the getter of the dependent property
            double celsiusToSave = TemperatureConverter.GetAbsoluteFahrenheit(TemperatureConverter.GetAbsoluteCelsius(MinCoolSetpoint));

            // Clip the celcius Value between min and max Min Cool Setpoint
            if (celsiusToSave < _minSingleSetPointMin)
                MinCoolSetpoint = _minSingleSetPointMin;
            else if (celsiusToSave > MinCoolSetpointMax)
                MinCoolSetpoint = MinCoolSetpointMax;
            else
                MinCoolSetpoint = celsiusToSave;
        }

        /// <summary>
        /// Clamped to 80 to 113, with no single-setpoint variant, unlike the minimum cool setpoint.
        /// </summary>
        private void AdjustMaxCoolSetpoint()
        {
            // Rounding of value to integer is taken care by the getter of the dependent property
            double celsiusToSave = TemperatureConverter.GetAbsoluteFahrenheit(TemperatureConverter.GetAbsoluteCelsius(MaxCoolSetpoint));

            // Clip the celcius Value between min and max Max Cool Setpoint
            if (celsiusToSave < MaxCoolSetpointMin)
                MaxCoolSetpoint = MaxCoolSetpointMin;
            else if (celsiusToSave > MaxCoolSetpointMax)
                MaxCoolSetpoint = MaxCoolSetpointMax;
            else
                MaxCoolSetpoint = celsiusToSave;
        }

        /// <summary>
        /// Uses the relative conversions, with the floor variant on the way back before the byte
        /// cast. There is no clamp to SetPointHeatCoolDeltaMin or Max, so a single-setpoint delta
        /// of 0 stays 0.
        /// </summary>
        private void AdjustMinHeatCoolDelta()
        {
            // Rounding of value to integer is taken care by the getter of the dependent property
            object celsiusToSave = TemperatureConverter.GetRelativeCelsius(SetPointHeatCoolDelta);
            SetPointHeatCoolDelta = (byte)TemperatureConverter.GetRelativeFloorFahrenheit(celsiusToSave);
        }

        /// <summary>
        /// The same relative round trip as the heat/cool delta, but through GetRelativeFahrenheit
        /// rather than the floor variant, so the two can round a fractional result differently.
        /// There is no clamp to the 0 to 11 range.
        /// </summary>
        private void AdjustEcoOffset()
        {
            // Rounding of value to integer is taken care by the getter of the dependent property
            object celsiusToSave = TemperatureConverter.GetRelativeCelsius(EcoOffset);
            EcoOffset = (byte)TemperatureConverter.GetRelativeFahrenheit(celsiusToSave);
        }

        /// <summary>
        /// Builds the misc modes sent to the processor without changing the stored
        /// AvailableMiscModes. The configured ProductType checked below may replace the stored
        /// flags entirely, and later steps only add flags. Example: with that product type and a
        /// zone that supports half degrees in the current units, the result is SingleSetPoint |
        /// SupportsHalfDegreeSetPoint, whatever AvailableMiscModes holds.
        /// </summary>
        internal MiscModes GetAvailableMiscModesForProcessor()
        {
            // Null when the fixture has no associated zone or its zone is not an HVACZone. In that
            // case the stored or product-type flags are returned as they are.
            HVACZone hvacZone = OwnerFixture.AssociatedZone as HVACZone;

            MiscModes miscModeForProcessor = AvailableMiscModes;
            // Replaces the flags rather than adding to them, so flags such as ScheduleVisible in
            // the stored value are dropped for this product type.
            if (TorlanorConfiguration.Instance.ProductType == ProductType.MyRoom)
            {
                miscModeForProcessor = MiscModes.SingleSetPoint;
            }

            //If a thermostat is assigned to HVAC zone then DoesSupportSetPointInHalfDegree refers what value is assigned to zone.
            if (hvacZone != null)
            {
                //set MiscModes.SupportsHalfDegreeSetPoint flag
                if (hvacZone.DoesSupportSetPointInHalfDegree(TemperatureUnits))
                {
                    // The zone is asked about the current TemperatureUnits, so the answer may
                    // differ between units for the same zone.
                    miscModeForProcessor = miscModeForProcessor | MiscModes.SupportsHalfDegreeSetPoint;
                }

                /* if assigned as third party HVAC device, then
                 * This will support generate temperature, if HVAC device is physical device and it is not sending a temeperature sensor value through gateway
                 */
                ThirdPartyDevice thirdPartyDevice = hvacZone.AssignedController as ThirdPartyDevice;
                // All four conditions must hold for the generated-temperature flag. The zone's
                // controller must be a ThirdPartyDevice, it must be residential HVAC, it must pass
                // the thermostat assignment check on the next line, and none of its sensors may be
                // a temperature sensor.
                if (thirdPartyDevice != null && thirdPartyDevice.IsResidentialHVAC)
                {
                    if (thirdPartyDevice.IsAssignedOnPalladiomThermostat())
                    {
                        if (!thirdPartyDevice.ObservableSensors.Any(s => s.SensorTypes == SensorTypes.TemperatureSensor))
                            miscModeForProcessor = miscModeForProcessor | MiscModes.ProcessorGenerateTemerature;
                    }
                }
            }
            // Flags are combined with bitwise OR, so adding a flag that is already present leaves
            // the value unchanged.
            return miscModeForProcessor;
        }
        #endregion
    }
}
