using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Transfers files to and from an SFTP server.    
    /// </summary>
	[BelridorLogging]
    public class SftpSender : IDisposable
    {
        #region Private Fields
        private bool disposed;
        private readonly SftpConnectionInfo sftpConnectionInfo;
        #endregion
        /// <summary>
        /// Authenticate using  private key.
        /// </summary>
        /// <param name="sftpConnectionInfo">
        /// The connection and file details of the transfer.
        /// </param>
        public SftpSender(SftpConnectionInfo sftpConnectionInfo)
        {
            this.sftpConnectionInfo = sftpConnectionInfo;
        }

        /// <summary>
        /// Sends a file to SFTP server.
        /// </summary>
        public void Send()
        {
            try
            {
                using (ISftpClient sftpClient = GetConnectedSftpClient())
                {
                    if (sftpClient.IsConnected)
                    {
                        ulong bytesTransferred = 0;
                        using (Stream readStream = File.OpenRead(sftpConnectionInfo.SourceFilePath))
                        {
                            sftpClient.UploadFile(readStream, sftpConnectionInfo.TargetFilePath, delegate (ulong param) { bytesTransferred = param; });
                        }
                        Log.LogInformation("File: {SourceFilePath} uploaded on SFTP server: {HostIPAddress} at : {TargetFilePath} successfully | Total: {BytesTransferred} bytes transferred", sftpConnectionInfo.SourceFilePath, sftpConnectionInfo.HostIPAddress, sftpConnectionInfo.TargetFilePath, bytesTransferred);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError("Error while uploading the file: {SourceFilePath} on SFTP server: {HostIPAddress} at : {TargetFilePath} | for user: {UserName}", sftpConnectionInfo.SourceFilePath, sftpConnectionInfo.HostIPAddress, sftpConnectionInfo.TargetFilePath, sftpConnectionInfo.UserName);
                Log.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Download a file from SFTP Server
        /// </summary>
        public void DownloadFile()
        {
            try
            {
                using (ISftpClient sftpClient = GetConnectedSftpClient())
                {
                    if (sftpClient.IsConnected)
                    {
                        ulong bytesTransferred = 0;
                        using (Stream writeStream = File.Create(sftpConnectionInfo.TargetFilePath))
                        {

                            sftpClient.DownloadFile(sftpConnectionInfo.SourceFilePath, writeStream, delegate (ulong param) { bytesTransferred = param; });
                        }
                        Log.LogInformation("File: {SourceFilePath} downloaded from SFTP server: {HostIPAddress} at : {TargetFilePath} successfully | Total: {BytesTransferred} bytes transferred", sftpConnectionInfo.SourceFilePath, sftpConnectionInfo.HostIPAddress, sftpConnectionInfo.TargetFilePath, bytesTransferred);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError("Error while downloading the file: {SourceFilePath} from SFTP server: {HostIPAddress} at : {TargetFilePath} | for user: {UserName}", sftpConnectionInfo.SourceFilePath, sftpConnectionInfo.HostIPAddress, sftpConnectionInfo.TargetFilePath, sftpConnectionInfo.UserName);
                Log.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Converts a PKCS#8 ECDSA private key to PEM format; PEM keys are returned as they are
        /// </summary>
        /// <returns></returns>
        private byte[] GetPEMFormattedPrivateKey()
        {
            var privateKey = sftpConnectionInfo.PrivateKey;

            // Check if private key is in PEM format
            if (!Encoding.UTF8.GetString(privateKey).TrimStart().StartsWith("-----BEGIN"))
            {
                using (ECDsa ecDsa = ECDsa.Create())
                {
                    ecDsa.ImportPkcs8PrivateKey(privateKey, out _);
                    privateKey = Encoding.UTF8.GetBytes(ecDsa.ExportECPrivateKeyPem());
                }
            }

            return privateKey;
        }

        /// <summary>
        /// Gets a SFTP client connected to SFTP Server
        /// </summary>
        /// <returns></returns>
        protected virtual ISftpClient GetConnectedSftpClient()
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(GetPEMFormattedPrivateKey()))
                {
                    PrivateKeyFile privateKeyFile = string.IsNullOrWhiteSpace(sftpConnectionInfo.PrivateKeyPassword)
                        ? new PrivateKeyFile(stream)
                        : new PrivateKeyFile(stream, sftpConnectionInfo.PrivateKeyPassword);

                    SftpClient client = new SftpClient(new ConnectionInfo(sftpConnectionInfo.HostIPAddress,
                   sftpConnectionInfo.PortNumber, sftpConnectionInfo.UserName,
                     new PrivateKeyAuthenticationMethod(sftpConnectionInfo.UserName, privateKeyFile))
                    { LoggerFactory = BelridorLogging.Factory });
                    client.HostKeyReceived += SftpClient_HostKeyReceived;
                    try
                    {
                        client.Connect();
                    }
                    catch
                    {
                        client.Dispose();
                        throw;
                    }
                    return client;
                }

            }
            catch (Exception)
            {
                Log.LogError("Error while connecting to SFTP server- IPAddess: {HostIPAddress} | Port: {PortNumber}", sftpConnectionInfo.HostIPAddress, sftpConnectionInfo.PortNumber);
                throw;
            }
        }

        private void SftpClient_HostKeyReceived(object sender, HostKeyEventArgs args)
        {
            // A host key is trusted only when its MD5 fingerprint is the one the caller gives; without one, any key is.
            args.CanTrust = sftpConnectionInfo.PublicKeyFingerprint == null || CryptographicOperations.FixedTimeEquals(args.FingerPrint, sftpConnectionInfo.PublicKeyFingerprint);
            Log.LogInformation("Host key received : {FingerPrint} | ServerKey: {HostKey} | KeyAlgorithm: {HostKeyName} | KeySize: {KeyLength}", BitConverter.ToString(args.FingerPrint), Convert.ToBase64String(args.HostKey), args.HostKeyName, args.KeyLength);
        }

        #region IDisposable Members
        /// <summary>
        /// Performs the details required to free this instance's resources.
        /// </summary>
        ~SftpSender()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs the details required to free the unmanaged resources
        /// employed by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the details required to free this instance's resources.
        /// </summary>
        /// <param name="disposing">True to indicate we are freeing managed
        /// resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!(disposed) && disposing)
            {
                disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Gets the Belridor logger for this class using BelridorLogging
        /// </summary>
        private static ILogger<SftpSender> Log
        {
            get
            {
                return BelridorLogging<SftpSender>.Log;
            }
        }
    }
}
