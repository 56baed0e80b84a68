using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Manages the creation of backup copy of transfer file at a temporary location,
    /// specifically in the system temporary folder.
    /// </summary>
    [BelridorLogging]
    public class SftpFileManager
    {
        #region Private Fields
        private const string fileNamePrefix = "belridor-phoenix-processor-db";
        private const string fileExtension = ".sqlite";
        private static readonly object instanceLocker = new object();
        private static SftpFileManager manager;
        private const int retryCount = 3;
        private const string DBDirectoryName = "Extracted";
        private const string DBFileNameFormat = "belridor-phoenix-processor-db_{0}.sqlite";
        #endregion Private Fields

        #region Constructor

        private SftpFileManager() { }
        #endregion Constructor

        /// <summary>
        /// Gets the singleton instance of SFTPFileManager
        /// </summary>
        public static SftpFileManager Instance
        {
            get
            {
                if (manager == null)
                {
                    lock (instanceLocker)
                    {
                        if (manager == null)
                        {
                            manager = new SftpFileManager();
                        }
                    }
                }
                return manager;
            }
        }

        /// <summary>
        /// Creates a temp copy of transfer file for all the given processors
        /// File stored in the system temporary folder.
        /// </summary>
        /// <param name="systemId">System id of the processor.</param>
        /// <param name="procIPAddressList">String array of IP Addresses.</param>
        public void CreateTempCopyOfFile(uint systemId,IEnumerable<string> procIPAddressList)
        {
            try
            {
                string fileName = $"{fileNamePrefix}_{systemId}{fileExtension}";
                foreach (string procIPAddress in procIPAddressList)
                {
                    FileManager.Copy(GetTransferredFilePath()
                      + fileName, GetTempFilePath(procIPAddress), true);
                }
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a temp copy of transfer file.
        /// File stored in the system temporary folder.
        /// </summary>
        /// <param name="systemId">System id of the processor.</param>
        /// <param name="procIPAddress">Processor IP Address.</param>
        public void CreateTempCopyOfFile(uint systemId, string procIPAddress)
        {
            //Gets Temporary directory path
            CopyFile(systemId, GetTempFilePath(procIPAddress));
        }

        /// <summary>
        /// Copies and overwrites transfer file. (Transfer process creates the db file in
        /// the latest folder of the transfer log directory.)
        /// This method could be used for primary or backup GUID files.
        /// </summary>
        /// <param name="systemId"></param>
        /// <param name="destinationPath"></param>
        public void CopyFile(uint systemId, string destinationPath)
        {
            try
            {
                string fileName = $"{fileNamePrefix}_{systemId}{fileExtension}";
                FileManager.Copy(GetTransferredFilePath()
                  + fileName, destinationPath, true);
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex, "Unable to create copy of the transfer file at temp location for system ID: {SystemId} | Destination: {Destination}", systemId, destinationPath);
                throw;
            }
        }

        /// <summary>
        /// Gets a temporary directory path for the given IP Address
        /// </summary>
        /// <param name="ipAddress">IP Address of the main controller</param>
        /// <returns></returns>
        public string GetTempFilePath(string ipAddress)
        {
            return Path.Combine(Path.GetTempPath(),
                $"{fileNamePrefix}_{ipAddress}{fileExtension}");
        }

        /// <summary>
        /// Post file transfer actions to be taken once the file transfer is complete.
        /// This should involve any actions that are not required to be done for the file
        /// transfer on all the processors.
        /// </summary>
        /// <remarks>This call would be non-blocking call.</remarks>
        public void PostFileTransfer(string transferFileFolderName)
        {
            Task.Run(() =>
            {
              RemoveTransferTempFiles();
              RenameTransferfileFolder(transferFileFolderName);
            });
        }

        public string GetExtractionFilePath(uint systemID)
        {
            string transferFolderPath = Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory,DBDirectoryName);
            try
            {
                Directory.CreateDirectory(transferFolderPath);
            }
            catch(System.Exception ex)
            {
                Log.LogError(ex);
            }
             
            return Path.Combine(transferFolderPath, string.Format(DBFileNameFormat,systemID));
        }

        #region private methods

        private void RemoveTransferTempFiles()
        {
            int retryAttempt = 0;

            while (true)
            {
                try
                {
                     string deleteFilePatternDbName = $"{fileNamePrefix}*{fileExtension}";

                    string[] filesToDelete = Directory.GetFiles(Path.GetTempPath(),
                        deleteFilePatternDbName);

                    foreach (var file in filesToDelete)
                    {
                        File.Delete(file);
                        Log.LogInformation("File at path : {FilePath} successfully deleted.", file);
                    }
                    break;
                }
                catch (System.Exception ex)
                {
                    Log.LogInformation("Removing temporary files failed in attempt {RetryAttempt} with exception details: {ExceptionMessage}", ++retryAttempt, ex.Message);
                    if (retryAttempt >= retryCount)
                    {
                        break;
                    }

                    Task.Delay(500).Wait();
                }
            }
        }

        private void RenameTransferfileFolder(string transferFileFolderName)
        {
            int retryAttempt = 0;

            while (true)
            {
                try
                {
                    var oldFolderPath = GetTransferredFilePath();
                    var newFolderPath = Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory, transferFileFolderName);
                    Directory.Move(oldFolderPath, newFolderPath);
                    Log.LogInformation("File at path : {FilePath} successfully moved to transfer log directory.", oldFolderPath);
                    break;
                }
                catch (System.Exception ex)
                {
                    Log.LogInformation("Removing temporary files failed in attempt {RetryAttempt} with exception details: {ExceptionMessage}", ++retryAttempt, ex.Message);
                    if (retryAttempt >= retryCount)
                    {
                        break;
                    }

                    Task.Delay(500).Wait();
                }
            }
        }

        private string GetTransferredFilePath()
        {
            return Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory, "Latest") + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Gets the Belridor logger for this class using BelridorLogging
        /// </summary>
        private static ILogger<SftpFileManager> Log
        {
            get
            {
                return BelridorLogging<SftpFileManager>.Log;
            }
        }
        #endregion private methods
    }
}
