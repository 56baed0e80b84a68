/*
 * Wraps an exception thrown while syncing one staged object as a non-recoverable error, keeping
 * the object and its type with it. LogErrorMessage logs the exception, object ID and type at error
 * level. UserFacingErrorDescription fills the SyncObjectFailed message with the type and a display
 * name.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record ObjectSyncFailedError(IStagedObject StagedObject, ObjectType ObjectType, Exception cause) : INonRecoverableError
{
    public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;

    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    private static ILogger<ObjectSyncFailedError> Log => BelridorLogging<ObjectSyncFailedError>.Log;
    public void LogErrorMessage()
    {
        Log.LogError(
            exception: cause,
            message: "ProcSync | Domain Object SYNC failed for {StagedObjectId} with Object Type {ObjectType}",
            StagedObject.ObjectId,
            ObjectType
        );
    }

    public string UserFacingErrorDescription()
    {
        // Reads a public Name property by reflection from the runtime type; if there is none, or
        // it holds null, name stays null and goes to the format as null.
        var name = StagedObject.GetType().GetProperty("Name")?.GetValue(StagedObject)?.ToString();
        return stringReader.GetString(I18NStringKey.SyncObjectFailed, ObjectType, name);
    }
}
