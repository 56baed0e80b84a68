/*
 * Upload and download outcomes for SFTP, each with Unknown as 0 and so as the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    public enum SFTPUploadStatus
    {
        Unknown,
        Successful,
        Failed
    }

    public enum SFTPDownloadStatus
    {
        Unknown,
        Successful,
        Failed
    }
}
