/*
 * Non-recoverable error raised when reading database modifications from SQLite data fails. The log
 * carries the message and inner exception text, while the user sees one fixed localized message.
 */
using System;
using System.Globalization;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
public record DbModificationReadingError(string Message, Exception InnerException) : INonRecoverableError
{
    private static ILogger<DbModificationReadingError> Log => BelridorLogging<DbModificationReadingError>.Log;
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    public void LogErrorMessage()
    {
        Log.LogInformation(
            "ProcSync | An error occurred when reading DB modifications from SQLite data. Error encountered: {Message}, Inner exception : {InnerExceptionMessage}",
            Message, InnerException?.Message);
    }

    public string UserFacingErrorDescription()
    {
        // The cast gives null a type so the call binds to the overload taking a CultureInfo.
        // Neither Message nor the inner exception appears in this user text.
        return stringReader.GetString(I18NStringKey.S_FailedToSyncModificationFromDatabase, (CultureInfo)null);
    }
}
