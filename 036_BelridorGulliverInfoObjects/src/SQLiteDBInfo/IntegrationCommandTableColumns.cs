/*
 * Numbers command columns: Name 5, Command 6, Direction 7, CommandType 8, Period 9.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationCommandTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        Command,
        Direction,
        CommandType,
        Period
    }
}
