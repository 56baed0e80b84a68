/*
 * Written for the build (the first commit lacks this layout): numbers the DateListFixedDates
 * table's columns: ObjectID at 0, then Month, DayOfMonth and Year.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DateListFixedDatesTableColumns
    {
        ObjectID,
        Month,
        DayOfMonth,
        Year
    }
}
