/*
 * Gives each drawing resource key a single compile-time string constant whose value matches its
 * identifier character for character, so code can refer to a key without repeating the string
 * literal.
 */
namespace Belridor.Gulliver.ModelViews.ResourceInfo
{
    /// <summary>
    /// The resource keys of the device drawings that 018's Maestro and seeTemp pictures look up with
    /// FindResource (named there, declared nowhere); each key is its own name, and the picture's
    /// resource dictionary holds a drawing brush under it.
    /// </summary>
    public static class ResourceInfo
    {
        /// <summary>
        /// Because these are const, each value is copied into calling assemblies when they compile,
        /// so renaming a value also means rebuilding those callers. The string must still match the
        /// dictionary entry exactly.
        /// </summary>
        public const string CountdownTimerBrush = "CountdownTimerBrush";
        public const string DualDimmerTimerControlBrush = "DualDimmerTimerControlBrush";
        public const string MaestroDimmerPaddleOnlyDrawingBrush = "MaestroDimmerPaddleOnlyDrawingBrush";
        public const string MaestroDimmerRockerOnlyDrawingBrush = "MaestroDimmerRockerOnlyDrawingBrush";
        public const string MaestroDimmerWithLEDsAndRockerDrawingBrush = "MaestroDimmerWithLEDsAndRockerDrawingBrush";
        public const string MaestroDualDimmerSwitchDrawingBrush = "MaestroDualDimmerSwitchDrawingBrush";
        public const string MaestroDualLightFanDimmerDrawingBrush = "MaestroDualLightFanDimmerDrawingBrush";
        public const string MaestroDualLightFanRemoteDimmerDrawingBrush = "MaestroDualLightFanRemoteDimmerDrawingBrush";
        public const string MaestroDualZoneDrawingBrush = "MaestroDualZoneDrawingBrush";
        public const string MaestroDualZoneIRDrawingBrush = "MaestroDualZoneIRDrawingBrush";
        public const string MaestroFanSpeedControlDrawingBrush = "MaestroFanSpeedControlDrawingBrush";
        public const string MaestroIRDrawingBrush = "MaestroIRDrawingBrush";
        public const string MaestroOccupancy10VDimmer = "MaestroOccupancy10VDimmer";
        public const string MaestroOccupancyDualCircuitSwitch = "MaestroOccupancyDualCircuitSwitch";
        public const string MaestroOccupancyDualTechSwitch = "MaestroOccupancyDualTechSwitch";
        public const string MaestroOccupancyPassiveInfraredDualCircuitSwitch = "MaestroOccupancyPassiveInfraredDualCircuitSwitch";
        public const string MaestroOneLEDDrawingBrush = "MaestroOneLEDDrawingBrush";
        public const string MaestroRFSensorDimmerDrawingBrush = "MaestroRFSensorDimmerDrawingBrush";
        public const string MaestroRFSensorSwitchDrawingBrush = "MaestroRFSensorSwitchDrawingBrush";
        public const string MaestroSensorDimmerDrawingBrush = "MaestroSensorDimmerDrawingBrush";
        public const string MaestroSensorSwitchDrawingBrush = "MaestroSensorSwitchDrawingBrush";
        /// <summary>
        /// Dark and Light are two separate keys for one switch drawing, and each needs its own
        /// dictionary entry.
        /// </summary>
        public const string MaestroTwoBSwitchDrawingBrushDark = "MaestroTwoBSwitchDrawingBrushDark";
        public const string MaestroTwoBSwitchDrawingBrushLight = "MaestroTwoBSwitchDrawingBrushLight";
        /// <summary>
        /// The Celsius drawing is its own key beside SeeTempDrawingBrush on the next line, so the
        /// caller selects one of the two.
        /// </summary>
        public const string SeeTempCelsiusDrawingBrush = "SeeTempCelsiusDrawingBrush";
        public const string SeeTempDrawingBrush = "SeeTempDrawingBrush";
    }
}
