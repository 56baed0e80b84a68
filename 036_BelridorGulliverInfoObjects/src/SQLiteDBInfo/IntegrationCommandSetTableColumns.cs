/*
 * Numbers command-set columns: Name 5, StringFormat 6, Terminator 7, after the shared five.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationCommandSetTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        StringFormat,
        Terminator
    }
}
