/*
 * Reports a staged object whose parent came back null where a parent of an expected type was
 * needed, as a non-recoverable error. The record keeps the object, its own type and the expected
 * parent type. LogErrorMessage writes all three at information level. UserFacingErrorDescription
 * returns the general AreaNetworkSyncFailed localised text rather than a message that names the
 * object.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record UnexpectedNullParentError(IStagedObject StagedObject, ObjectType ObjectType, ObjectType StagedExpectedParentType) : INonRecoverableError
{
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;

    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    private static ILogger<UnexpectedNullParentError> Log => BelridorLogging<UnexpectedNullParentError>.Log;
    public void LogErrorMessage()
    {
        Log.LogInformation(
            "ProcSync | Staged object {StagedObjectId} of type {ObjectType} has null parent of type {ExpectedParentType}",
            StagedObject.ObjectId, ObjectType, StagedExpectedParentType
        );
    }

    public string UserFacingErrorDescription()
    {
        return stringReader.GetString(I18NStringKey.AreaNetworkSyncFailed);
    }
}
