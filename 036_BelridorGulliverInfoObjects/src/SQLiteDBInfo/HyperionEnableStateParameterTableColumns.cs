/*
 * Numbers enable-state columns: ObjectID 0, State 1, Delay 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionEnableStateParameterTableColumns
    {
        ObjectID,
        State,
        Delay,
        // named by 011's writers
        ID
    }
}
