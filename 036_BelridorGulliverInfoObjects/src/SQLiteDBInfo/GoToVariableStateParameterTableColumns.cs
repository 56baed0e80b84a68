/*
 * Numbers variable-state columns: ObjectID 0, StateID 1, Delay 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToVariableStateParameterTableColumns
    {
        ObjectID,
        StateID,
        Delay
    };
}
