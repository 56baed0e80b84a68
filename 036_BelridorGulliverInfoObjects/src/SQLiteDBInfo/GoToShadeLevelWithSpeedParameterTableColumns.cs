/*
 * Numbers shade-level columns: Level 1, Speed 2, Delay 3, after ObjectID at 0.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToShadeLevelWithSpeedParameterTableColumns
    {
        ObjectID,
        Level,
        Speed,
        Delay
    }
}
