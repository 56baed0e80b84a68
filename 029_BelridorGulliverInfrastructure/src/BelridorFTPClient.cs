/*
 * Wraps an asynchronous FTP client used to upload order files. The constructor builds the client
 * from the host and the configured credentials, sets the read timeout and connects. It blocks
 * until the connection succeeds or fails. UploadFileAsync overwrites the remote file and reports
 * progress through UploadPercentage. Dispose disconnects and must be called explicitly.
 */
using FluentFTP;
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure
{
    public class BelridorFTPClient : IDisposable
    {
        private AsyncFtpClient client;
        public event Action<double> UploadPercentage;
        private CancellationToken token;

        public BelridorFTPClient(string host, int fTPUploadTimeoutTime, CancellationToken cancellationToken)
        {
            client = new AsyncFtpClient(host, GulliverConfiguration.Instance.EngravingOrderFTPServerUserName , GulliverConfiguration.Instance.EngravingOrderFTPServerPassword);
            client.Config.ReadTimeout = fTPUploadTimeoutTime;
            // The same token cancels both the connection attempt and every later upload.
            token = cancellationToken;

            // Because of the blocking Wait, a failed connection surfaces from the constructor
            // wrapped in an AggregateException.
            try
            {
                client.Connect(token).Wait();
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }

        public async Task<FtpStatus> UploadFileAsync(string localPath, string remotePath)
        {
            // The remote file is overwritten, no remote directories are created and nothing is
            // verified after transfer.
            return await client.UploadFile(localPath, remotePath, FtpRemoteExists.Overwrite, false, FtpVerify.None, new Progress<FtpProgress>(p => ProgressCallback(p)), token);
        }

        private void ProgressCallback(FtpProgress progress)
        {
            UploadPercentage?.Invoke(progress.Progress);
        }

        public void Dispose()
        {
            if (client != null)
            {
                try
                {
                    client.Disconnect().GetAwaiter().GetResult();
                }
                finally
                {
                    client.Dispose();
                }
            }
        }
    }
}
