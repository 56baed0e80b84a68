/*
 * Written for the build (the first commit lacks it): the action of a change-log row
 * (DatabaseModificationsTableColumns.DatabaseUpdateAction). The stored numbers are those of 043's
 * EntityModificationType (Update 1, Create 2, Delete 3), through which 045 reads the same rows.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DatabaseUpdateActions
    {
        Update = 1,
        Insert = 2,
        Delete = 3
    }
}
