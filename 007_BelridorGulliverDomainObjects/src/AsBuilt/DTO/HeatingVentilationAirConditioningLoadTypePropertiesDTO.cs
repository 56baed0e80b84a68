/*
 * Holds a snapshot of the settings of a heating, ventilation and air-conditioning load as plain
 * settable properties, with the load-type kind kept on the base class. It has no logic of its own.
 * Whatever builds it sets each property, and any property left unset keeps its type's default
 * value.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of an HVAC load type
    /// </summary>
    public class HeatingVentilationAirConditioningLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public byte EcoOffset { get; set; }

        /// <summary>
        /// Both temperature adjustments are sbyte, so unlike the byte fields they can be negative,
        /// within -128 to 127.
        /// </summary>
        public sbyte OperatingTemperatureOffset { get; set; }

        public sbyte OperatingTemperatureAnticipator { get; set; }

        /// <summary>
        /// The two intervals are ushort, allowing 0 to 65535, a wider range than the byte timing
        /// fields around them.
        /// </summary>
        public ushort FilterChangeInterval { get; set; }

        public ushort MaintenanceInterval { get; set; }

        public byte MinimumRunTime { get; set; }

        public byte MinimumOffTime { get; set; }

        public byte NumberHeatStages { get; set; }

        public byte NumberCoolStages { get; set; }

        public byte NumberFanStages { get; set; }

        public SystemType SystemType { get; set; }

        public FanType FanType { get; set; }

        public ChangeOverType ChangeOverType { get; set; }

        public byte SetPointHeatCoolDelta { get; set; }

        /// <summary>
        /// Heating has on/off delta pairs for three stages and cooling has them for two, each
        /// stored as a separate byte field rather than in an array.
        /// </summary>
        public byte HeatDeltaStage1On { get; set; }

        public byte HeatDeltaStage1Off { get; set; }

        public byte HeatDeltaStage2On { get; set; }

        public byte HeatDeltaStage2Off { get; set; }

        public byte HeatDeltaStage3On { get; set; }

        public byte HeatDeltaStage3Off { get; set; }

        public byte CoolDeltaStage1On { get; set; }

        public byte CoolDeltaStage1Off { get; set; }

        public byte CoolDeltaStage2On { get; set; }

        public byte CoolDeltaStage2Off { get; set; }

        /// <summary>
        /// The setpoint limits are doubles, unlike the integer deltas and offsets.
        /// </summary>
        public double MinCoolSetpoint { get; set; }

        public double MaxCoolSetpoint { get; set; }

        public double MinHeatSetpoint { get; set; }

        public double MaxHeatSetpoint { get; set; }

        public Belridor.Gulliver.Infrastructure.TemperatureUnitType TemperatureUnits { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes AvailableOperatingModes { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds AvailableFanSpeeds { get; set; }

        public MiscModes AvailableMiscModes { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeatingVentilationAirConditioningLoadTypePropertiesDTO"/> class.
        /// </summary>
        public HeatingVentilationAirConditioningLoadTypePropertiesDTO()
        {
        }
    }
}
