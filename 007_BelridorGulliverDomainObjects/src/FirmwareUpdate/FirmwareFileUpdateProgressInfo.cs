/*
 * Progress record for sending a firmware file to one processor system. The constructor fixes the
 * system, the status and an error message, and GetProgressInfoAsString returns localized text
 * naming the system by its Name, whatever the status.
 */
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class FirmwareFileUpdateProgressInfo : ProgressInfo
    {
        /// <summary>
        /// Gets the processor system
        /// </summary>
        public ProcessorSystem ProcessorSystem { get; private set; }

        /// <summary>
        /// Constructor for FirmwareFileUpdateProgressInfo.
        /// </summary>
        /// <param name="processorSystem"></param>
        /// <param name="updateStatus"></param>
        /// <param name="errorMessage"></param>
        internal FirmwareFileUpdateProgressInfo(ProcessorSystem processorSystem, FirmwareOperationStatus updateStatus, string errorMessage)
        {
            // ErrorMessage and FirmwareOperationStatus are set through the ProgressInfo base and
            // stored as passed in, with no check.
            this.ProcessorSystem = processorSystem;
            this.FirmwareOperationStatus = updateStatus;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Returns info about the file being transferred.
        /// </summary>
        /// <returns></returns>
        public override string GetProgressInfoAsString()
        {
            return this.stringManager.GetString(I18NStringKey.ComponentsSharedBusinessServicesDeviceFirmwareUpdateSendFirmwareFileUpdatingProcessorSystem, ProcessorSystem.Name);
        }
    }
}
