/*
 * Recoverable sync error raised when an entity refers to a parent whose XId cannot be found. It
 * logs and reports a message naming that XId. UserReport defaults to ending the operation so the
 * user undoes the sync, but it can be overridden at creation through init.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    [BelridorLogging]
    public record ReferencedParentEntityMissingError(string XidOfMissingEntity) : IRecoverableError
    {
        private static ILogger<ReferencedParentEntityMissingError> Log => BelridorLogging<ReferencedParentEntityMissingError>.Log;
        private readonly string message = $"Entity with XId {XidOfMissingEntity} not found even though it is referenced in another entity";

        public void LogErrorMessage() { Log.LogInformation("{Message}", message); }

        public string UserFacingErrorDescription() { return "TODO I18N >> " + message; }

        public UserReportOptions UserReport { get; init; } = UserReportOptions.ShowAsNeedsUserAction;
    }
}
