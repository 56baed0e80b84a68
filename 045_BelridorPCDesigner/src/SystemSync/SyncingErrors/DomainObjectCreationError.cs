/*
 * Reports that a staged object could not become a domain object, as a non-recoverable error that
 * alerts the user. The log line carries the staged object's id and the issue text, while the user
 * message uses the object's name when it has one.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
public record DomainObjectCreationError(IStagedObject StagedObject, ObjectType ObjectType, string IssueMessage) : INonRecoverableError
{
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

    public UserReportOptions UserReport
    {
        get { return UserReportOptions.ShowAsNonRecoverableError; }
    }

    public void LogErrorMessage()
    {
        Log.LogInformation("ProcSync | Domain object {ObjectType} creation failed for {StagedObjectId}. Error encountered: \"{IssueMessage}\"", ObjectType, StagedObject.ObjectId, IssueMessage);
    }

    public string UserFacingErrorDescription()
    {
        // Reads a public Name property of the runtime type by reflection. The name is null when
        // that property does not exist or its value is null, and then the no-name message is used.
        var name = StagedObject.GetType().GetProperty("Name")?.GetValue(StagedObject)?.ToString();
        return name is null
            ? stringReader.GetString(I18NStringKey.ObjectCreationFailedMessageWithNoName, ObjectType)
            : stringReader.GetString(I18NStringKey.SynchronizeFailedErrorMessage, ObjectType, name);
    }

    private static ILogger<DomainObjectCreationError> Log => BelridorLogging<DomainObjectCreationError>.Log;
}
