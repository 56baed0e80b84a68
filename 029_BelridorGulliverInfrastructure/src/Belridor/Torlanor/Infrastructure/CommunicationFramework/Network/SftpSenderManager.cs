/*
 * A process-wide singleton that runs SFTP transfers one at a time per call. For each request it
 * builds a new SftpSender from the supplied SftpConnectionInfo, runs it, and disposes it. It turns
 * any exception into a false return value and a log entry. Uploads also report their outcome
 * through FileUploadStatusEvent, keyed by the host address; downloads report only through the
 * return value.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using Microsoft.Extensions.Logging;

#endregion

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    ///     A singleton class that owns all SFTPSender objects and dispatches file upload over the network to the proper one
    /// </summary>
    [BelridorLogging]
    public class SftpSenderManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Instance management
        /// <summary>
        ///  delegate for the upload status change event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void UploadStatusChangedEventHandler(object sender, FileStatusEventArgs e);

        /// <summary>
        ///     Events that used to notify file transfer status
        /// </summary>
        public event UploadStatusChangedEventHandler FileUploadStatusEvent;

        // minimalistic singleton with double lock
        private static readonly object instanceLocker = new object();

        /// <summary>
        /// Created lazily on first access to Instance and never replaced afterwards.
        /// </summary>
        private static SftpSenderManager manager;

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object.
        /// </summary>
        private SftpSenderManager() { }

        /// <summary>
        ///     Obtains the global instance of the SFTP sender manager object
        /// </summary>
        public static SftpSenderManager Instance
        {
            get
            {
                // The first check skips taking the lock once the instance exists. The second
                // check, inside the lock, stops two threads that both saw null from each creating
                // an instance.
                if (manager == null)
                    lock (instanceLocker)
                    {
                        if (manager == null)
                        {
                            manager = new SftpSenderManager();
                        }
                    }

                return manager;
            }
        }

        /// <summary>
        ///     Send the file to the remote processor
        /// </summary>
        /// <returns>true if success; false otherwise</returns>
        public bool SendFile(SftpConnectionInfo connectionInfo)
        {

            bool retVal = false;

            try
            {
                // A new sender is made for every file and disposed by the using block, even when
                // Send throws.
                using (SftpSender sender = new SftpSender(connectionInfo))
                {
                    sender.Send();

                    // Raise up a successful status change event
                    RaiseTransferStateEvent(connectionInfo.HostIPAddress, SFTPUploadStatus.Successful);

                    // This is reached only if Send returned without throwing, so true means the
                    // transfer completed.
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);

                // Any exception, including one thrown while building the sender, is logged and
                // reported as Failed for the same host. It is not rethrown.
                RaiseTransferStateEvent(connectionInfo.HostIPAddress, SFTPUploadStatus.Failed);
            }

            return retVal;
        }

        /// <summary>
        /// Gets a file from the remote server
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <returns></returns>
        public bool GetFile(SftpConnectionInfo connectionInfo)
        {
            bool retVal = false;

            try
            {
                // Unlike SendFile, a download raises no status event; callers learn the outcome
                // only from the return value.
                using (SftpSender sender = new SftpSender(connectionInfo))
                {
                    sender.DownloadFile();
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            return retVal;
        }

        private void RaiseTransferStateEvent(string procIPAddress, SFTPUploadStatus status)
        {
            // The null-conditional call means nothing happens when no subscriber is attached.
            FileUploadStatusEvent?.Invoke(this, new FileStatusEventArgs(procIPAddress, status));
        }
        #endregion
    }
}
