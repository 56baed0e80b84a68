/*
 * Numbers primary and secondary level columns: goals at 1 and 2, Delay 3, states 4 to 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToPrimaryAndSecondaryLevelsParameterTableColumns
    {
        ObjectID,
        GoalLevelPrimary,
        GoalLevelSecondary,
        Delay,
        EmergencyState,
        RestoreState,
        LockState,
        PowerLossState
    }
}
