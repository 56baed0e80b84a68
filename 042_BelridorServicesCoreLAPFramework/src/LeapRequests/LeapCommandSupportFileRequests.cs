/*
 * Declares the command and parameter shapes used by the support file and log package requests. Two
 * commands share IncludeProcessorFilesInfo but hold it under different property names, which
 * become different JSON keys. GenerateLogPackageParameters serves both the remote support file
 * request and the device log extraction request, and each sets only some of its fields.
 */


namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    /// <summary>
    /// Belridor support file command
    /// </summary>
    public class BelridorSupportFileCommand : LeapCommand
    {
        /// <summary>
        /// Belridor support file parameters
        /// </summary>
        public IncludeProcessorFilesInfo GenerateLogPackageParameters { get; set; }
    }

    /// <summary>
    /// Customer support file command
    /// </summary>
    public class CustomerSupportFileCommand : LeapCommand
    {
        /// <summary>
        /// Customer support file parameters
        /// </summary>
        public IncludeProcessorFilesInfo GenerateCustomerLogPackageParameters { get; set; }
    }

    /// <summary>
    /// Parameters used when requesting a support file
    /// </summary>
    public class IncludeProcessorFilesInfo
    {
        public bool IncludeProcessorFiles { get; set; }
    }

    /// <summary>
    /// Remote Support file command
    /// </summary>
    public class RemoteSupportFileRequestCommand : LeapCommand
    {
        /// <summary>
        /// Remote Support file command parameters
        /// </summary>
        public GenerateLogPackageParameters GenerateLogPackageParameters { get; set; }
    }

    /// <summary>
    /// Fields a request leaves unset keep their defaults. The remote request sends
    /// IncludeLocalFiles as false, and the device log request sends IncludeProcessorFiles as false
    /// with UploadTo unset.
    /// </summary>
    public class GenerateLogPackageParameters
    {
        public bool IncludeProcessorFiles { get; set; }
        public UploadTo UploadTo { get; set; }

        public bool IncludeLocalFiles { get; set; }

        public DeviceFilesIncluded DeviceFilesIncluded { get; set; }
    }

    public class UploadTo : FileParametersBase
    {
        public HttpsParameters HttpsParameters { get; set; }
    }
}
