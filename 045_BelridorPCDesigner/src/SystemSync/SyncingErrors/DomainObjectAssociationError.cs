/*
 * Describes a failed link between two domain objects as a non-recoverable error that alerts the
 * user. The log line carries both endpoints' type, id and name plus the issue text. The user
 * message is translated and uses only the types and names.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
public record DomainObjectAssociationError(AssociationFailureData Data, string IssueMessage) : INonRecoverableError
{
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

    public UserReportOptions UserReport
    {
        get { return UserReportOptions.ShowAsNonRecoverableError; }
    }

    public void LogErrorMessage()
    {
        Log.LogInformation("ProcSync | Domain Object association failed from {FromObjectType} with Id = {FromObjectId} and Name = {FromObjectName} to {ToObjectType} with Id = {ToObjectId} and Name = {ToObjectName}. Error encountered: \"{IssueMessage}\"", Data.FromObjectType, Data.FromObjectId, Data.FromObjectName,
            Data.ToObjectType, Data.ToObjectId, Data.ToObjectName, IssueMessage);
    }

    public string UserFacingErrorDescription()
    {
        // The arguments fill the translated string in this order: from type, from name, to type,
        // to name. Ids and the issue text stay out of the user message.
        return stringReader.GetString(I18NStringKey.SynchronizeFailedRrorMessage, Data.FromObjectType,
            Data.FromObjectName, Data.ToObjectType, Data.ToObjectName);
    }

    private static ILogger<DomainObjectAssociationError> Log => BelridorLogging<DomainObjectAssociationError>.Log;
}
