/*
 * Numbers group columns: timeouts at 7 and 8, four programming-model references at 9 to 12, and
 * GracePeriodTimeout apart from the other timeouts at 13.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GPDGroupTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        IntegrationID,
        InitialTimeout,
        DelayedVacantTimeout,
        EntryActionProgrammingModelID,
        InitialVacantActionProgrammingModelID,
        DelayedVacantActionProgrammingModelID,
        FailsafeActionProgrammingModelID,
        GracePeriodTimeout,
        // named by 011's writers
        LocalIntegrationID
    }
}
