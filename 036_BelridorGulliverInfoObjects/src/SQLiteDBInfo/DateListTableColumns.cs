/*
 * Written for the build (the first commit lacks this layout): numbers the DateList table's
 * columns: the shared five (the writer names the id column ObjectId), then
 * RecurrenceOverrideSetting at 5 and DateListType at 6; an update's fixed dates follow them, from
 * FixedDateListUpdate (7) on.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DateListTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        RecurrenceOverrideSetting,
        DateListType,
        FixedDateListUpdate
    }
}
