/*
 * Checks before a transfer that a processor's database schema version is one the GUI accepts.
 * Progress and failures go to an optional TransferStatusObject and always to the log.
 * IsProcessorVersionValid first clears the stored schema version, then reads the database
 * definition; a found version is stored in SchemaVersionProvider and judged there. A missing
 * definition or version is reported as a failure and thrown as ProcessorVersionNotFoundException,
 * while an incompatible version returns false. Dispose only drops the status object, after which
 * messages go to the log alone.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class ProcessorVersionValidator : IDisposable
    {
        /// <summary>
        /// Flag to check whether all resources are disposed
        /// </summary>
        private bool isDisposed;
        private TransferStatusObject? transferStatusObject;
        /// <summary>
        /// Used for the transfer messages; stringManager below comes from the same reader call and
        /// is used only for the path text.
        /// </summary>
        readonly IBelridorI18NReaderInstance GUIStringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Gets the instance of text and strings to be rendered on the GUI.
        /// </summary>
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// A null transferStatusObject is allowed; messages are then only logged.
        /// </summary>
        public ProcessorVersionValidator(TransferStatusObject? transferStatusObject)
        {
            this.transferStatusObject = transferStatusObject;
        }


        public bool IsProcessorVersionValid(ProcessorModelView processor)
        {
            bool isVersionCompatible = false;
            // Start to check the schema version.
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.Transfer_GetProcessorSchemaVersion, GetProcessorPath(processor)));

            // Clearing first means no version from an earlier check stays stored for this
            // processor if the read below fails.
            SchemaVersionProvider.Instance.SetProcessorSchemaVersion(processor.Id, null);

            // Get the schema version from cache.
            DatabaseDefinition? definition = DatabaseDefinitionManager.Instance.GetDatabaseDefinition(processor);

            if (definition is not null && definition.Version is not null)
            {
                string message = GUIStringManager.GetString(I18NStringKey.Transfer_CheckSchemaVersionInfo, GetProcessorPath(processor), definition.Version.Schema);

                SchemaVersionProvider.Instance.SetProcessorSchemaVersion(processor.Id, definition.Version.Schema);

                // SchemaVersionProvider judges the version stored on the line above, so storing
                // must come before this call.
                isVersionCompatible = SchemaVersionProvider.Instance.IsSchemaVersionValid(processor.Id); 

                if (isVersionCompatible)
                {
                    UpdateCurrentTransferCommand(message);
                }
                else
                {
                    // An incompatible version is reported as a failure but leaves the method as
                    // false instead of an exception.
                    UpdateFailureCommand(message);
                    Log.LogInformation("{Message} that is less than GUI version: {SchemaVersion}", message, SchemaVersionProvider.Instance.SchemaVersion);
                }
            }
            else
            {
                string message = GUIStringManager.GetString(I18NStringKey.Transfer_GetSchemaVersionFalilure, GetProcessorPath(processor));
                UpdateFailureCommand(message);
                // The failure is shown in the transfer status before the exception leaves the
                // method.
                throw new ProcessorVersionNotFoundException(GetProcessorPath(processor));
            }
            return isVersionCompatible;
        }


        /// <summary>
        /// Update the current transfer command to transerstatusobject.
        /// </summary>
        /// <param name="message">Specifies the message to put into the current command.</param>
        private void UpdateCurrentTransferCommand(string message)
        {
            if (transferStatusObject is not null)
            {
                transferStatusObject.UpdateCurrentTransferCommand(message);
            }
            Log.LogInformation("{Message}", message);
        }

        /// <summary>
        /// Update the failure command to transerstatusobject.
        /// </summary>
        /// <param name="message">Specifies the message to put into the failure command.</param>
        private void UpdateFailureCommand(string message)
        {
            if (transferStatusObject is not null)
            {
                transferStatusObject.UpdateFailureCommand(message);
            }

            Log.LogInformation("{Message}", message);
        }

        /// <summary>
        /// Get the graphical path for the processor without root area.
        /// </summary>
        /// <param name="processor">Gets the specified processor.</param>
        /// <returns>Returns the graphical path without root area, which is combined by room full graphical path (without root area) and the name of silent project area.</returns>
        private string GetProcessorPath(ProcessorModelView processor)
        {
            // Joins the processor's graphical path, the localized site word and the processor name
            // with single spaces: path "A > B", word W and name P give "A > B W P".
            return string.Format("{0} {1} {2}",
                processor.Processor.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                stringManager.GetString(I18NStringKey.site, null),
                processor.Name);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the first call has effect; afterwards the update methods still run but only
            // write to the log.
            if (!isDisposed)
            {
                if (disposing)
                {                    
                    transferStatusObject = null;
                }

                isDisposed = true;
            }
        }

        #region Log ILogger instance

        /// <summary>
        /// Gets the ILogger instance
        /// </summary>
        private static ILogger<ProcessorVersionValidator> Log => BelridorLogging<ProcessorVersionValidator>.Log;
        #endregion Log ILogger instance
    }
}
