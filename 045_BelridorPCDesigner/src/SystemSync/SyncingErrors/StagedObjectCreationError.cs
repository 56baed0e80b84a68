/*
 * Reports that a syncable edit could not be turned into a staged object. It is a non-recoverable
 * error that holds the edit and a reason message.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record StagedObjectCreationError(ISyncableEdit SyncableEdit, string Message) : INonRecoverableError
{
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;

    private static ILogger<StagedObjectCreationError> Log => BelridorLogging<StagedObjectCreationError>.Log;

    public void LogErrorMessage()
    {
        Log.LogInformation(
            "ProcSync | Staged object creation error for {SyncableEdit}. Error encountered: {Message}",
            SyncableEdit, Message
        );
    }

    public string UserFacingErrorDescription()
    {
        // The text is built inline from the edit's string form and the message, with no localised
        // lookup, so it reads the same as the log line.
        return $"Staged object creation error for {SyncableEdit}. Error encountered: {Message}";
    }
}
