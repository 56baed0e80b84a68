/*
 * Lists the natural light optimizer table's columns, adding an integration ID and start and end
 * times.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    enum NaturalLightOptimizerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        StartTime,
        EndTime
    }
}
