/*
 * Reports a duplicate object found during sync as a non-recoverable error. LogErrorMessage writes
 * a fixed information-level line. UserFacingErrorDescription returns the localised
 * SyncDuplicateObject text, using a reader instance taken when the record is created.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record DuplicateObjectFoundError : INonRecoverableError
{
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// Fetched from BelridorLogging on every access; the record keeps no logger of its own.
    /// </summary>
    private static ILogger<DuplicateObjectFoundError> Log => BelridorLogging<DuplicateObjectFoundError>.Log;
    public void LogErrorMessage()
    {
        Log.LogInformation("ProcSync | Duplicate object found while syncing.");
    }
    public string UserFacingErrorDescription()
    {
        return stringReader.GetString(I18NStringKey.SyncDuplicateObject);
    }

}
