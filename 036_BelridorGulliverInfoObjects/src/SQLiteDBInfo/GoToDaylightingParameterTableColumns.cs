/*
 * Numbers daylighting-parameter columns; Spacer holds 1, so DaylightingState is 2 and Delay 3.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToDaylightingParameterTableColumns
    {
        ObjectID,
        Spacer,
        DaylightingState,
        Delay
    }
}
