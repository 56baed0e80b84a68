/*
 * Carries an exception from processing SQLite data as a non-recoverable error. LogErrorMessage
 * logs it with its details at error level. UserFacingErrorDescription returns only the fixed
 * localised SyncSqliteError text, so no exception detail reaches the user.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record SqliteError(Exception Problem) : INonRecoverableError
{
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    private static ILogger<SqliteError> Log => BelridorLogging<SqliteError>.Log;
    public void LogErrorMessage()
    {
        Log.LogError(Problem, "ProcSync | An error occurred when processing SQLite data.");
    }

    public string UserFacingErrorDescription()
    {
        return stringReader.GetString(I18NStringKey.SyncSqliteError);
    }
}
