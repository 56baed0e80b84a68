/*
 * Progress entry for uploading one firmware file to one processor system, holding the system, the
 * file name, an upload status and an error message set at construction.
 */
using System.Text;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class FirmwareFileUploadProgressInfo : ProgressInfo
    {
        public ProcessorSystem ProcessorSystem { get; private set; }
        public string FileName { get; private set; }
        /// <param name="processorSystem">Processor system to which the firmware file is uploaded</param>
        /// <param name="fileName">Firmware file name</param>
        /// <param name="uploadStatus">Firmware file upload status</param>
        internal FirmwareFileUploadProgressInfo(ProcessorSystem processorSystem, string fileName, FirmwareOperationStatus uploadStatus, string errorMessage)
        {
            ProcessorSystem = processorSystem;
            FileName = fileName;
            FirmwareOperationStatus = uploadStatus;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// The localized text names only the file and the system; status and error message are not
        /// part of it.
        /// </summary>
        public override string GetProgressInfoAsString()
        {
            return stringManager.GetString(Infrastructure.I18N.I18NStringKey.FileUploadProgress, FileName, this.ProcessorSystem.Name);
        }
    }
}
