/*
 * Recoverable sync error for an area whose parent key has an unexpected type. It logs and reports
 * a message built from the area ID and the parent key type. By default it ends the operation,
 * telling the user to undo the cloud sync.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    [BelridorLogging]
    public record InvalidAreaParentTypeError(string AreaKeyId, CloudPrimaryKeyType ParentKeyType) : IRecoverableError
    {
        private static ILogger<InvalidAreaParentTypeError> Log => BelridorLogging<InvalidAreaParentTypeError>.Log;
        private readonly string message = $"Unexpected parent key type: {ParentKeyType} for area with id {AreaKeyId}";

        public void LogErrorMessage() { Log.LogInformation("{Message}", message); }

        public string UserFacingErrorDescription() { return "TODO I18N >> " + message; }

        public UserReportOptions UserReport { get; private set; } = UserReportOptions.ShowAsNeedsUserAction;
    }
}
