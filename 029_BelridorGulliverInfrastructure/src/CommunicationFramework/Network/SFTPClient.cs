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
        Failed,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Complete = 3
    }

    public enum SFTPDownloadStatus
    {
        Unknown,
        Successful,
        Failed
    }
}
