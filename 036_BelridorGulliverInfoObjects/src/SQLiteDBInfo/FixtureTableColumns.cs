/*
 * Numbers fixture columns in one list of 83 members, from ObjectID at 0 to AvailableMiscFeatures
 * at 82, so inserting anywhere shifts every later value.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FixtureTableColumns
    {
        ObjectID,
        /// <summary>
        /// ExtendedObjectID at 1 pushes the shared members back by one, so ParentID is 2 and
        /// SortOrder 5.
        /// </summary>
        ExtendedObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,        
            /// <summary>
            /// Fixture-specific columns start at Name 6; ManufacturerModel precedes
            /// ManufacturerName at 10 and 11.
            /// </summary>
            Name,
            GuiLoadType,
            CurrentLoadTypePropertiesType,
            FixtureWattage,
            ManufacturerModel,
            ManufacturerName,
            Notes,
            PriceCurrency,
            PriceValue,
            Voltage,
            FixtureDescription,
            AssociatedFixtureGrpID,
            /// <summary>
            /// DefaultPulseTime through TimeToOff take 18 to 25.
            /// </summary>
            DefaultPulseTime,
            NormalState,
            ContactClosureOutputType,
            HardStart,
            InterlockDelay,
            FixtureJogTime,
            JogToLatchTime,
            TimeToOff,
            BallastInfoID,
            BallastInterfaceInfoID,
            BlankingPulse,
            BlipTimeOffset,
            BlipWidth,
            ElectronicBypassTime,
            FrequencyFiltering,
            LampQuantity,
            LampWattage,
            LoadInterfaceID,
            LoadInterfaceQuantity,
            SoftStart,
            PhaseControl,
            Slushing,
            SoftwarePll,
            VoltageCompensationAlgorithm,
            VoltageCompensationDisabled,
            /// <summary>
            /// LowEnd and HighEnd take 43 and 44, followed by the colour-temperature pair at 45 and
            /// 46 and AbsoluteMinimumLevel at 47.
            /// </summary>
            LowEnd,
            HighEnd,
            AbsoluteMinimumColorTemperature,
            AbsoluteMaximumColorTemperature,
            AbsoluteMinimumLevel,
            FixtureLampType,
            DimmingRange,
            BallastFactor,
            EcoOffset,
            OperatingTemperatureOffset,
            OperatingTemperatureAnticipator,
            FilterChangeInterval,
            MaintenanceInterval,
            MinimumRunTime,
            MinimumOffTime,
            /// <summary>
            /// Stage counts run heat, cool, fan at 58, 59 and 60.
            /// </summary>
            NumberHeatStages,
            NumberCoolStages,
            NumberFanStages,
            SystemType,
            FanType,
            ChangeOverType,
            MinimHeatCoolSetpointDifference,
            /// <summary>
            /// Deltas come in On/Off pairs per stage: three heat stages at 65 to 70 but only two
            /// cool stages at 71 to 74.
            /// </summary>
            HeatDeltaStage1On,
            HeatDeltaStage1Off,
            HeatDeltaStage2On,
            HeatDeltaStage2Off,
            HeatDeltaStage3On,
            HeatDeltaStage3Off,
            CoolDeltaStage1On,
            CoolDeltaStage1Off,
            CoolDeltaStage2On,
            CoolDeltaStage2Off,
            /// <summary>
            /// Set-point limits take 75 to 78, cool before heat and minimum before maximum.
            /// </summary>
            MinCoolSetpointQ87DegF,
            MaxCoolSetpointQ87DegF,
            MinHeatSetpointQ87DegF,
            MaxHeatSetpointQ87DegF,
            TemperatureUnit,
            AvailableOperatingModes,
            AvailableFanModes,
            AvailableMiscFeatures,
            // named by 011's writers
            Wattage,
            MinCoolSetpoint,
            MaxCoolSetpoint,
            MinHeatSetpoint,
            MaxHeatSetpoint,
            Xid};
}
