/*
 * Numbers three columns from zero: LedFixtureInforIdProcessor 0, ChassisFinishIdProcessor 1,
 * ShellFinishIdProcessor 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LedClassicFixtureTableColumns
    {
        LedFixtureInforIdProcessor,
        ChassisFinishIdProcessor,
        ShellFinishIdProcessor,
        // named by 011's writers
        LedFixtureInfoId,
        ChassisFinishId,
        ShellFinishId
    }
}
