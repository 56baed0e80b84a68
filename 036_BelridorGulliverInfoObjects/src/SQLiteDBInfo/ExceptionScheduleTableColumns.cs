/*
 * Numbers exception-schedule columns; Year is last at 8, not beside Month at 5 and Date at 6.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ExceptionScheduleTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Month,
        Date,
        RefDailyRoutine,
        Year
    }
}
