/*
 * After the shared five come PropertySelectionName 5, PropertySelectionNumber 6 and
 * RefPropertySelectionConverter 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationCommandPropertySelectionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        PropertySelectionName,
        PropertySelectionNumber,
        RefPropertySelectionConverter
    }
}
