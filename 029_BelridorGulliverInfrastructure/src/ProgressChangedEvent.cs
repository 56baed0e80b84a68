namespace Belridor.Gulliver.Infrastructure
{
    using System.Linq;
    using System.Xml.Serialization;

    using Belridor.Gulliver.CoreInfrastructure.Logging;

    /// <summary>
    /// The <c>ProgressChangedEvent</c> maintains the information(Status) regarding the download process.
    /// </summary>
    [BelridorLogging]
    public class ProgressChangedEvent
    {
        /// <summary>
        /// Gets or sets the download status.
        /// </summary>
        public DownloadingStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the number of bytes received from the download provider.
        /// </summary>
        public long ReceivedBytes { get; set; }

        /// <summary>
        /// Gets or sets the total number of bytes to be downloaded.
        /// </summary>
        public long TotalBytes { get; set; }

        /// <summary>
        /// Gets or sets the download process percentage.
        /// </summary>
        public int Percentage { get; set; }
    }
}
