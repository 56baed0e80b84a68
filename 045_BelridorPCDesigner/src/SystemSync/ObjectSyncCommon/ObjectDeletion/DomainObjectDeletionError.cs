/*
 * Represents a failed deletion of a domain object as a non-recoverable error that is always
 * reported to the user. It carries the object's id, type, full path and exception message.
 * LogErrorMessage writes all four to the log, while UserFacingErrorDescription builds localized
 * text from the type and path only.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.I18N.StringManagerDefs;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion
{

    [BelridorLogging]
    public sealed partial record DomainObjectDeletionError(uint ObjectId, ObjectType ObjectType, string FullPath, string ExceptionMessage) : INonRecoverableError
    {
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

        /// <summary>
        /// A reader instance is obtained each time a record is created and is used only for the
        /// user-facing text.
        /// </summary>
        private readonly IBelridorI18NReaderInstance StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();
       
        public UserReportOptions UserReport => UserReportOptions.ShowAsNonRecoverableError;

        public void LogErrorMessage()
        {
            Log.LogInformation("Could not delete {ObjectType} with Id: {ObjectId} with full path: {FullPath} due to {ExceptionMessage}", ObjectType, ObjectId, FullPath, ExceptionMessage);
        }

        public string UserFacingErrorDescription()
        {
            // The id and exception message stay out of the user text and appear only in the log.
            return StringManagerHWQSUI.GetString(STRDEF_HWQSUI.HWQSUI_DeleteFailed, ObjectType.ToString(), FullPath);
        }
    }
}
