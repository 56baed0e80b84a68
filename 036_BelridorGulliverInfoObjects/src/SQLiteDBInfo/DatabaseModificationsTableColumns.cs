/*
 * Written for the build (the first commit lacks this layout): numbers the processor's change log
 * (DatabaseModifications): the changed object's ObjectID, the row's own DatabaseModificationsID,
 * the object's type, the time of the change and its action (a DatabaseUpdateActions number).
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DatabaseModificationsTableColumns
    {
        ObjectID,
        DatabaseModificationsID,
        ObjectType,
        ModifiedTimestamp,
        DatabaseUpdateAction
    }
}
