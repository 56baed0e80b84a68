/*
 * Numbers fan-speed parameter columns: ObjectID 0, FanSpeed 1, Delay 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToSpeedParameterTableColumns
    {
        ObjectID,
        FanSpeed,
        Delay
    }
}
