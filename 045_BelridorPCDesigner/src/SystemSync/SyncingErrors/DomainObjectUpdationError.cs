/*
 * Reports that a domain object's properties could not be updated from a staged object, as a
 * non-recoverable error that alerts the user. It logs the type, staged id and issue text, and
 * builds a translated user message from the object's name when one can be found by reflection.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
public record DomainObjectUpdationError(IStagedObject StagedObject, ObjectType ObjectType, string IssueMessage) : INonRecoverableError
{
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

    public UserReportOptions UserReport
    {
        get { return UserReportOptions.ShowAsNonRecoverableError; }
    }

    public void LogErrorMessage()
    {
        Log.LogInformation("ProcSync | Domain Object {ObjectType} properties updation failed for {StagedObjectId}. Error encountered: \"{IssueMessage}\"", ObjectType, StagedObject.ObjectId, IssueMessage);
    }

    public string UserFacingErrorDescription()
    {
        var name = StagedObject.GetType().GetProperty("Name")?.GetValue(StagedObject)?.ToString();
        // With no name, the message falls back to the type plus the staged object's id. With Name
        // "Hall A", it uses the type and "Hall A" instead.
        return name is null
            ? stringReader.GetString(I18NStringKey.ObjectUpdateFailedMessageWithNoName, ObjectType, StagedObject.ObjectId)
            : stringReader.GetString(I18NStringKey.SynchronizeFailedMessage, ObjectType, name);
    }

    private static ILogger<DomainObjectUpdationError> Log => BelridorLogging<DomainObjectUpdationError>.Log;
}
