/*
 * Numbers command-event columns; ExtendedObjectID at 1 moves ParentID to 2, and
 * RefEventDataConverter ends at 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationCommandEventTableColumns
    {
        ObjectID,
        ExtendedObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        EventName,
        SystemEventType,
        RefEventDataConverter
    }
}
