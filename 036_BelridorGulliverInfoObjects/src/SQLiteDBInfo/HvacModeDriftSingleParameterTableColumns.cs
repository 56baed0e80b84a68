/*
 * Numbers drift columns: positive then negative drift at 1 and 2, OperatingMode 3, FanSpeed 4,
 * TargetSetpointQ87DegF 5, ScheduleState 6.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacModeDriftSingleParameterTableColumns
    {
        ObjectID,
        PositiveDriftTenthsOfDegF,
        NegativeDriftTenthsOfDegF,
        OperatingMode,
        FanSpeed,
        TargetSetpointQ87DegF,
        ScheduleState,
        // named by 011's writers
        ID,
        POSITIVE_DRIFT_TENTHS_OF_DEGREE,
        NEGATIVE_DRIFT_TENTHS_OF_DEGREE,
        TARGET_SETPOINT_Q8_7
    }
}
