using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Represents download types
    /// </summary>
    public enum DownloadingStatus
    {
        /// <summary>
        /// Downloading file 
        /// </summary>
        Downloading,
        /// <summary>
        /// File downloaded 
        /// </summary>
        Downloaded,
        /// <summary>
        /// Downloading file was canceled
        /// </summary>
        Canceled
    }
}
