/*
 * Written for the build (the first commit lacks it): the action of a change-log row
 * (DatabaseModificationsTableColumns.DatabaseUpdateAction). The readers of the log name each of
 * the three actions under several names (Insert, Add, ADD, New; Update, Edit, EDIT, UPDATE;
 * Delete, REMOVE), so every name stands for the one stored number of its action.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DatabaseUpdateActions
    {
        Insert = 1,
        Update = 2,
        Delete = 3,
        Add = Insert,
        ADD = Insert,
        New = Insert,
        Edit = Update,
        EDIT = Update,
        UPDATE = Update,
        REMOVE = Delete
    }
}
