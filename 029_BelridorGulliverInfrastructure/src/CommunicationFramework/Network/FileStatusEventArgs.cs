using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Encapsulates file transfer status event arguments
    /// </summary>
	[BelridorLogging]
    public class FileStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the processor IPAddress this status
        /// corresponds to
        /// </summary>
        public string ProcessorIPAddress { get; set; }

        /// <summary>
        /// Gets the file transfer status
        /// </summary>
        public SFTPUploadStatus UploadStatus { get; set; }

        /// <summary>
        /// Gets the download status of source file to temporary
        /// location on the processor
        /// </summary>
        public SFTPDownloadStatus DownloadStatus { get; set; }

        /// <summary>
        /// Initializes new instance of file status event argument.
        /// </summary>
        /// <param name="procIPAddress">The processor IPAddress this status
        /// event corresponds to.</param>
        /// <param name="status">Upload status</param>
        public FileStatusEventArgs(string procIPAddress, SFTPUploadStatus status)
        {
            ProcessorIPAddress = procIPAddress;
            UploadStatus = status;
        }

        /// <summary>
        /// Gets the Belridor logger for this class using BelridorLogging
        /// </summary>
        private static ILogger<FileStatusEventArgs> Log
        {
            get
            {
                return BelridorLogging<FileStatusEventArgs>.Log;
            }
        }
    }
}
