/*
 * Numbers level-parameter columns: Level 1, Fade 2, Delay 3, then the four state members at 4 to
 * 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToLevelParamTableColumns
    {
        ObjectID,
        Level,
        Fade,
        Delay,
        EmergencyState,
        RestoreState,
        LockState,
        PowerLossState
    }
}
