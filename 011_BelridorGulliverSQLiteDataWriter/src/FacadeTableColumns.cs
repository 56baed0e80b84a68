/*
 * Lists the facade table's columns, including angle and direct-sun start and end adjustments.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    enum FacadeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Description,
        AngleInDegrees,
        DirectSunStartAdjustment,
        DirectSunEndAdjustment
    }
}
