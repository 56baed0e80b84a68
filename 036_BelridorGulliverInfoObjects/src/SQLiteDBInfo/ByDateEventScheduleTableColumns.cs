/*
 * Written for the build (the first commit lacks this layout): numbers the ByDateEventSchedule
 * table's columns: the shared five, then DoesOverrideWeeklyEvents at 5.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ByDateEventScheduleTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DoesOverrideWeeklyEvents
    }
}
