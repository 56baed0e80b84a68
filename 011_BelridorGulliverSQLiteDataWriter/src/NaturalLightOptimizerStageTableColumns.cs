/*
 * Lists the natural light optimizer stage table's columns: only ObjectID, ParentID, ParentType,
 * Etag and SortOrder.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    enum NaturalLightOptimizerStageTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder
    }
}
