/*
 * Numbers two columns with no ObjectID block: SequenceStateStartup 0, StartupStepID 1.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GreenModeTableColumns
    {
        SequenceStateStartup,
        StartupStepID
    }
}
