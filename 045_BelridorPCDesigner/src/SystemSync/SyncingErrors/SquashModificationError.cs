/*
 * Records a modification that could not be squashed as a recoverable error, keeping the
 * modification and a reason message. It is generic over the modification, ID and type so that any
 * IModification can be carried. The log line takes ObjectID and ModificationType from the
 * modification, while the user sees only the localised AreaNetworkSyncFailed text.
 */
global using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public record SquashModificationError<TModification, TObjectId, TObjectType>(TModification Modification, string Message) : IRecoverableError
    where TModification : IModification<TObjectId, TObjectType>
    where TObjectId : IEquatable<TObjectId>
{
    /// <summary>
    /// Unlike the other errors in this group, it is recoverable: the report asks the user to act.
    /// </summary>
    public UserReportOptions UserReport => UserReportOptions.ShowAsNeedsUserAction;

    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    private static ILogger<SquashModificationError<TModification, TObjectId, TObjectType>> Log =>
        BelridorLogging<SquashModificationError<TModification, TObjectId, TObjectType>>.Log;
    public void LogErrorMessage()
    {
        Log.LogInformation(
            "DragonSync | Squash modification error for object ID {ObjectId} modification type {ModificationType}. Error encountered: {Message}",
            Modification.ObjectID, Modification.ModificationType, Message
        );
    }

    public string UserFacingErrorDescription()
    {
        return stringReader.GetString(I18NStringKey.AreaNetworkSyncFailed);
    }
}
