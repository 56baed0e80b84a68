/*
 * Numbers command-property columns: PropertyName 5, PropertyNumber 6, PropertySize 7,
 * RefPropertyConverter 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationCommandPropertyTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        PropertyName,
        PropertyNumber,
        PropertySize,
        RefPropertyConverter
    }
}
