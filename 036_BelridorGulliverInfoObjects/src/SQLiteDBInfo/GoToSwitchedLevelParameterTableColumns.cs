/*
 * Numbers switched-level columns: ObjectID 0, OnOff 1, Delay 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToSwitchedLevelParameterTableColumns
    {
        ObjectID,
        OnOff,
        Delay
    }
}
