/*
 * Numbers flash-parameter columns; only ObjectID is shared, and the four state members run from
 * EmergencyState 5 to PowerLossState 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToFlashParamTableColumns
    {
        ObjectID,
        FlashRate,
        UpperFlashLevel,
        LowerFlashLevel,
        Delay,
        EmergencyState,
        RestoreState,
        LockState,
        PowerLossState
    }
}
