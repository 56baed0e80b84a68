/*
 * Numbers system-mode columns: SystemMode 1, set points at 2 and 3, GreenOffset 4, states 5 to 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacGoToSystemModeParameterTableColumns
    {
        ObjectID,
        SystemMode,
        HeatSetPoint,
        CoolSetPoint,
        GreenOffset,
        EmergencyState,
        RestoreState,
        LockState,
        PowerLossState
    }
}
