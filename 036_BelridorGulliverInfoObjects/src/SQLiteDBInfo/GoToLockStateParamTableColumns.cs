/*
 * Numbers lock-state columns: LockState 1, GoToLevel 2, Level 3, Fade 4, Delay 5.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToLockStateParamTableColumns
    {
        ObjectID,
        LockState,
        GoToLevel,
        Level,
        Fade,
        Delay
    }
}
