/*
 * Non-recoverable sync error for a staged object whose relationship id is invalid. It logs both
 * ids at Information level and builds a localized message for the user.
 */
#nullable enable

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.StagedDOGeneration;

[BelridorLogging]
public record InvalidRelationshipError(
    uint StagedObjectId,
    uint? RelationshipId) : INonRecoverableError
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IBelridorI18NReaderInstance StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();

    public UserReportOptions UserReport => default;

    public void LogErrorMessage()
    {
        Log.LogInformation(
            "ProcSync | Invalid relationship id {RelationshipId} for staged object with id {StagedObjectId}",
            RelationshipId,
            StagedObjectId);
    }

    public string UserFacingErrorDescription()
    {
        // The relationship id is passed before the object id, the reverse of the record's
        // parameter order. A null RelationshipId is passed unchanged.
        return  StringManagerHWQSUI.GetString(I18NStringKey.SsmGenericInvalidRelationshipError, RelationshipId, StagedObjectId);
    }
}
