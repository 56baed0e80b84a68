/*
 * Numbers lift-and-tilt columns: goal levels at 1 and 2, Delay 3, states 4 to 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToLiftAndTiltParamTableColumns
    {
        ObjectID,
        GoalLevelLift,
        GoalLevelTilt,
        Delay,
        EmergencyState,
        RestoreState,
        LockState,
        PowerLossState
    }
}
