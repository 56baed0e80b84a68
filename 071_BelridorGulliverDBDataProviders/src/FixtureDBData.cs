/*
 * Turns one fixture row, read through an IBelridorDataReader, into an object whose properties have
 * private setters and are filled only in the InitializeFromDatabase override. The constructor only
 * hands the reader to ProcessorDBDataBase. The override first runs the base reading, then pulls
 * each column by the string name of a SQLiteDBInfo.FixtureTableColumns member. Most columns go
 * straight into nullable properties. A few are read with the not-null accessors, PhaseControl gets
 * a fallback default, and four setpoints are converted to double as they are read.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DBDataProviders
{
    /// <summary>
    /// Each property mirrors one column, but a property name and the enum member it reads are not
    /// always the same, so check its assignment in InitializeFromDatabase before renaming either
    /// side.
    /// </summary>
    public class FixtureDBData : ProcessorDBDataBase
    {
        /// <summary>
        /// Fallback that replaces a null read of the PhaseControl column; it is the only substitute
        /// value in this class.
        /// </summary>
        const long Default_PhaseControl = 0;
        /// <summary>
        /// Does no reading of its own: the reader goes to ProcessorDBDataBase, and the properties
        /// below are assigned only in the InitializeFromDatabase override.
        /// </summary>
        public FixtureDBData(IBelridorDataReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Declared long but read with GetNotNullInt32, so the int result widens implicitly and the
        /// value stays within Int32 range.
        /// </summary>
        public long LoadType { get; private set; }

        /// <summary>
        /// Non-nullable: a null PhaseControl column becomes Default_PhaseControl, so callers see 0
        /// instead of null.
        /// </summary>
        public long PhaseControl { get; private set; }

        public long? CurrentLoadTypePropertiesType { get; private set; }

        public long? FixtureWattage { get; private set; }

        /// <summary>
        /// The string properties are read with GetString, except ExtendedObjectID, which goes
        /// through GetNotNullString.
        /// </summary>
        public string ManufacturerModel { get; private set; }

        public string ManufacturerName { get; private set; }

        public string Notes { get; private set; }

        public string PriceCurrency { get; private set; }

        public long? PriceValue { get; private set; }

        public long? Voltage { get; private set; }

        public string FixtureDescription { get; private set; }

        /// <summary>
        /// Filled from the AssociatedFixtureGroupId column, not from a column spelled like this
        /// property.
        /// </summary>
        public long? AssociatedFixtureGrpId { get; private set; }

        public long? DefaultPulseTime { get; private set; }

        public long? NormalState { get; private set; }

        public long? ContactClosureOutputType { get; private set; }

        /// <summary>
        /// HardStart, SoftStart and VoltageCompensationDisabled are the only long properties read
        /// through GetNotNullInt64 instead of the nullable GetInt64, which is why they are not
        /// long?.
        /// </summary>
        public long HardStart { get; private set; }

        public long? InterlockDelay { get; private set; }

        public long? FixtureJogTime { get; private set; }

        public long? JogToLatchTime { get; private set; }

        public long? TimeToOff { get; private set; }

        public long? BallastInfoId { get; private set; }

        public long? BallastInterfaceInfoId { get; private set; }

        public long? BlankingPulse { get; private set; }

        public long? BlipTimeOffset { get; private set; }

        public long? BlipWidth { get; private set; }

        public long? ElectronicBypassTime { get; private set; }

        public long? FrequencyFiltering { get; private set; }

        public long? LampQuantity { get; private set; }

        public long? LampWattage { get; private set; }

        public long? LoadInterfaceId { get; private set; }

        public long? LoadInterfaceQuantity { get; private set; }

        public long SoftStart { get; private set; }

        public long? Slushing { get; private set; }

        public long? SoftwarePll { get; private set; }

        public long? VoltageCompensationAlgorithm { get; private set; }

        public long VoltageCompensationDisabled { get; private set; }

        public long? AbsoluteMinimumColorTemperature { get; private set; }

        public long? AbsoluteMaximumColorTemperature { get; private set; }    

        public long? AbsoluteMinimumLevel { get; private set; }

        public long? FixtureLampType { get; private set; }

        public long? DimmingRange { get; private set; }

        public long? BallastFactor { get; private set; }

        public long? EcoOffset { get; private set; }

        public long? OperatingTemperatureOffset { get; private set; }

        public long? OperatingTemperatureAnticipator { get; private set; }

        public long? FilterChangeInterval { get; private set; }

        public long? MaintenanceInterval { get; private set; }

        public long? MinimumRunTime { get; private set; }

        public long? MinimumOffTime { get; private set; }

        public long? NumberHeatStages { get; private set; }

        public long? NumberCoolStages { get; private set; }

        public long? NumberFanStages { get; private set; }

        public long? SystemType { get; private set; }

        public long? FanType { get; private set; }

        public long? ChangeOverType { get; private set; }

        public long? MinimHeatCoolSetpointDifference { get; private set; }

        public long? HeatDeltaStage1On { get; private set; }

        public long? HeatDeltaStage1Off { get; private set; }

        public long? HeatDeltaStage2On { get; private set; }

        public long? HeatDeltaStage2Off { get; private set; }

        public long? HeatDeltaStage3On { get; private set; }

        public long? HeatDeltaStage3Off { get; private set; }

        public long? CoolDeltaStage1On { get; private set; }

        public long? CoolDeltaStage1Off { get; private set; }

        public long? CoolDeltaStage2On { get; private set; }

        public long? CoolDeltaStage2Off { get; private set; }


        /// <summary>
        /// The four setpoints are the only double values. Each is read as a not-null UInt16 and
        /// passed through Utilities.ConvertValueFromQ87FormatToDouble, so the number exposed here
        /// is not the integer stored in the row.
        /// </summary>
        public double? MinCoolSetpoint { get; private set; }

        public double? MaxCoolSetpoint { get; private set; }

        public double? MinHeatSetpoint { get; private set; }

        public double? MaxHeatSetpoint { get; private set; }

        public long? TemperatureUnit { get; private set; }

        public long? AvailableOperatingModes { get; private set; }

        public long? AvailableFanModes { get; private set; }

        public long? AvailableMiscFeatures { get; private set; }

        /// <summary>
        /// The only string property read with GetNotNullString.
        /// </summary>
        public string ExtendedObjectID { get; private set; }

        public string Name { get; private set; }

        public long? Etag { get; private set; }

        public long? SortOrder { get; private set; }

        /// <summary>
        /// LowEnd and HighEnd are declared uint? but are assigned only from GetNotNullUInt32, which
        /// yields a plain uint (GoToLevelParameterDBData assigns it to uint properties). After
        /// initialization they therefore hold a value, not null.
        /// </summary>
        public uint? LowEnd { get; private set; }

        public uint? HighEnd { get; private set; }

        /// <summary>
        /// Fills every property from the row the reader is on. Each read is keyed by a column-name
        /// string, and no read depends on another, so apart from the base call their order does not
        /// matter.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Runs the base class's reading first, so its part of the row is filled alongside the
            // fixture columns.
            base.InitializeFromDatabase(reader);

            // Column names come from the enum member's ToString(), so renaming a
            // FixtureTableColumns member changes which column is read.
            LoadType = reader.GetNotNullInt32(SQLiteDBInfo.FixtureTableColumns.GuiLoadType.ToString());
            // GetInt32 yields a nullable int here, and ?? swaps null for Default_PhaseControl. For
            // example, a NULL PhaseControl column gives PhaseControl = 0, while a stored 2 gives
            // 2.
            PhaseControl = reader.GetInt32(SQLiteDBInfo.FixtureTableColumns.PhaseControl.ToString()) ?? Default_PhaseControl;

            // From here the assignments run in roughly alphabetical order of property. Each
            // nullable long takes GetInt64's result as is, with no default or range check.
            AbsoluteMaximumColorTemperature = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AbsoluteMaximumColorTemperature.ToString());
            AbsoluteMinimumColorTemperature = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AbsoluteMinimumColorTemperature.ToString());
            AssociatedFixtureGrpId = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AssociatedFixtureGrpID.ToString());
            AbsoluteMinimumLevel = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AbsoluteMinimumLevel.ToString());
            AvailableFanModes = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AvailableFanModes.ToString());
            AvailableMiscFeatures = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AvailableMiscFeatures.ToString());
            AvailableOperatingModes = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.AvailableOperatingModes.ToString());
            BallastFactor = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BallastFactor.ToString());
            BallastInfoId = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BallastInfoID.ToString());
            BallastInterfaceInfoId = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BallastInterfaceInfoID.ToString());
            BlankingPulse = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BlankingPulse.ToString());
            BlipTimeOffset = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BlipTimeOffset.ToString());
            BlipWidth = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.BlipWidth.ToString());
            ChangeOverType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.ChangeOverType.ToString());
            ContactClosureOutputType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.ContactClosureOutputType.ToString());
            CoolDeltaStage1Off = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.CoolDeltaStage1Off.ToString());
            CoolDeltaStage1On = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.CoolDeltaStage1On.ToString());
            CoolDeltaStage2Off = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.CoolDeltaStage2Off.ToString());
            CoolDeltaStage2On = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.CoolDeltaStage2On.ToString());
            CurrentLoadTypePropertiesType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.CurrentLoadTypePropertiesType.ToString());
            DefaultPulseTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.DefaultPulseTime.ToString());
            DimmingRange = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.DimmingRange.ToString());
            EcoOffset = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.EcoOffset.ToString());
            ElectronicBypassTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.ElectronicBypassTime.ToString());
            Etag = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.Etag.ToString());
            // The one string read through the not-null accessor; the other strings use GetString.
            ExtendedObjectID = reader.GetNotNullString(SQLiteDBInfo.FixtureTableColumns.ExtendedObjectID.ToString());
            FanType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FanType.ToString());
            FilterChangeInterval = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FilterChangeInterval.ToString());
            FixtureDescription = reader.GetString(SQLiteDBInfo.FixtureTableColumns.FixtureDescription.ToString());
            FixtureJogTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FixtureJogTime.ToString());
            FixtureLampType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FixtureLampType.ToString());
            FixtureWattage = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FixtureWattage.ToString());
            FrequencyFiltering = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.FrequencyFiltering.ToString());
            // Like SoftStart and VoltageCompensationDisabled, this uses the not-null accessor, so
            // the property is a plain long.
            HardStart = reader.GetNotNullInt64(SQLiteDBInfo.FixtureTableColumns.HardStart.ToString());
            HeatDeltaStage1Off = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage1Off.ToString());
            HeatDeltaStage1On = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage1On.ToString());
            HeatDeltaStage2Off = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage2Off.ToString());
            HeatDeltaStage2On = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage2On.ToString());
            HeatDeltaStage3Off = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage3Off.ToString());
            HeatDeltaStage3On = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.HeatDeltaStage3On.ToString());
            InterlockDelay = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.InterlockDelay.ToString());
            JogToLatchTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.JogToLatchTime.ToString());
            LampQuantity = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.LampQuantity.ToString());
            LampWattage = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.LampWattage.ToString());
            LoadInterfaceId = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.LoadInterfaceID.ToString());
            LoadInterfaceQuantity = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.LoadInterfaceQuantity.ToString());
            MaintenanceInterval = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.MaintenanceInterval.ToString());
            ManufacturerModel = reader.GetString(SQLiteDBInfo.FixtureTableColumns.ManufacturerModel.ToString());
            ManufacturerName = reader.GetString(SQLiteDBInfo.FixtureTableColumns.ManufacturerName.ToString());
            // Each setpoint is read as an unsigned 16-bit value and converted to double
            // immediately; the raw UInt16 is not kept on this object.
            MaxCoolSetpoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(SQLiteDBInfo.FixtureTableColumns.MaxCoolSetpointQ87DegF.ToString()));
            MaxHeatSetpoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(SQLiteDBInfo.FixtureTableColumns.MaxHeatSetpointQ87DegF.ToString()));
            MinCoolSetpoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(SQLiteDBInfo.FixtureTableColumns.MinCoolSetpointQ87DegF.ToString()));
            MinHeatSetpoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(SQLiteDBInfo.FixtureTableColumns.MinHeatSetpointQ87DegF.ToString()));
            // This property and its enum member share the abbreviation Minim, so any rename has to
            // change both.
            MinimHeatCoolSetpointDifference = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.MinimHeatCoolSetpointDifference.ToString());
            MinimumOffTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.MinimumOffTime.ToString());
            MinimumRunTime = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.MinimumRunTime.ToString());
            Name = reader.GetString(SQLiteDBInfo.FixtureTableColumns.Name.ToString());
            NormalState = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.NormalState.ToString());
            Notes = reader.GetString(SQLiteDBInfo.FixtureTableColumns.Notes.ToString());
            NumberCoolStages = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.NumberCoolStages.ToString());
            NumberFanStages = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.NumberFanStages.ToString());
            NumberHeatStages = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.NumberHeatStages.ToString());
            OperatingTemperatureAnticipator = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.OperatingTemperatureAnticipator.ToString());
            OperatingTemperatureOffset = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.OperatingTemperatureOffset.ToString());
            PriceCurrency = reader.GetString(SQLiteDBInfo.FixtureTableColumns.PriceCurrency.ToString());
            PriceValue = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.PriceValue.ToString());
            Slushing = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.Slushing.ToString());
            SoftStart = reader.GetNotNullInt64(SQLiteDBInfo.FixtureTableColumns.SoftStart.ToString());
            SoftwarePll = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.SoftwarePll.ToString());
            SortOrder = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.SortOrder.ToString());
            SystemType = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.SystemType.ToString());
            TemperatureUnit = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.TemperatureUnit.ToString());
            TimeToOff = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.TimeToOff.ToString());
            Voltage = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.Voltage.ToString());
            VoltageCompensationAlgorithm = reader.GetInt64(SQLiteDBInfo.FixtureTableColumns.VoltageCompensationAlgorithm.ToString());
            VoltageCompensationDisabled = reader.GetNotNullInt64(SQLiteDBInfo.FixtureTableColumns.VoltageCompensationDisabled.ToString());
            // LowEnd and HighEnd are read last and stored exactly as read, with no check of one
            // against the other.
            LowEnd = reader.GetNotNullUInt32(SQLiteDBInfo.FixtureTableColumns.LowEnd.ToString());
            HighEnd = reader.GetNotNullUInt32(SQLiteDBInfo.FixtureTableColumns.HighEnd.ToString());
        }
    }
}
