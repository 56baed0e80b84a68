/*
 * Base class for the servers that receive one kind of project file and write it to a fixed path.
 * GetFileServer picks the server for a file type. PutFile takes a named system-wide semaphore
 * without waiting and lets the subclass veto the upload. It then copies the stream to the target
 * path and lets the subclass produce the result. It always logs the outcome and releases the
 * semaphore. An upload attempted while another is in progress fails at once instead of queueing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging]
    public abstract class RuntimeFileServer : MarshalByRefObject, IFileServer
    {
        private static ILogger<RuntimeFileServer> Log => BelridorLogging<RuntimeFileServer>.Log;

        #region Instance Variables
        /// <summary>
        /// Destination of every upload; it is opened with FileMode.Create, so each publish replaces
        /// the previous file.
        /// </summary>
        private readonly string filePath;
        private readonly FileType fileType;
        #endregion

        #region Abstract Properities
        protected abstract string ArchiveFolder { get; }
        #endregion

        #region Constructor
        protected RuntimeFileServer(string filePath, FileType fileType)
        {
            this.filePath = filePath;
            this.fileType = fileType;
        }
        #endregion

        #region Factory Method
        /// <summary>
        /// Returns null for any file type without a server, so callers must check the result.
        /// </summary>
        public static RuntimeFileServer GetFileServer(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Database:
                    return DatabaseFileServer.Instance;
                case FileType.FloorplanBuilder:
                    return FloorplanBuilderFileServer.Instance;
                case FileType.FloorplanImages:
                    return FloorplanFileServer.Instance;
                default:
                    return null;
            }
        }
        #endregion

        #region Public Functions
        [SuppressMessage("Microsoft.Design", "CA1303:Do not pass literals as localized parameters", MessageId = "Belridor.Gulliver.Infrastructure.PulsarLogger.LogInfo(System.String,Belridor.Gulliver.Infrastructure.PulsarLogger.LogVerbosity,System.Collections.Generic.Dictionary`2<System.String,System.String>)", Justification = "")]
        public FilePublishResult PutFile(FileStream stream, IMonitorObserver client,string selectedFilePath = null)
        {
            // The path recorded in the publish log defaults to the uploaded stream's own name.
            selectedFilePath = (selectedFilePath == null) ? stream.Name : selectedFilePath;
            // Stays Cancelled unless AfterPutFile returns, so a vetoed or failed copy is logged as
            // Cancelled.
            FilePublishResult filePublishResult = FilePublishResult.Cancelled;
            Semaphore semaphore= BinarySystemSemaphore.GetSemaphore(dataBaseSyncronizationSemaphore );
            // WaitOne(0) tests the semaphore without blocking. If another holder has it, the
            // method throws ProjectFileIsInUse and nothing is logged.
            if(semaphore .WaitOne(0))
           {
            try
            {  
                string fileName = stream.Name;
                if (BeforePutFile(stream, client))
                {
                    using (FileStream writeStream = new FileStream(filePath, System.IO.FileMode.Create))
                    {
                        const int bufferSize = 4096 * 1024; // 4 MB
                        byte[] buffer = new byte[bufferSize];
                        int bytesRead = 0;
                        // Copies Length bytes from the stream's current position, and a read
                        // returning zero ends the copy early. Example: a 10 MB stream is copied as
                        // 4 MB, 4 MB, then a final 2 MB chunk.
                        long bytesRemaining = stream.Length;
                        while (bytesRemaining > 0)
                        {
                            int bytesToRead = (int)Math.Min(bytesRemaining, bufferSize);
                            if(bytesToRead < bufferSize)
                            {
                                // A smaller buffer is allocated only for the final partial chunk.
                                buffer = new byte[bytesToRead]; 
                            }    
                            bytesRead = stream.Read(buffer, 0, bytesToRead);
                            if (bytesRead == 0)
                            {
                                break;
                            }
                            writeStream.Write(buffer, 0, bytesRead);
                            bytesRemaining -= bytesRead;
                        }
                    }
                    
                    filePublishResult = AfterPutFile(stream);
                }
            }
            catch (Exception ex)
            {  
                // Errors from the hooks or the copy are logged and not rethrown. The caller gets
                // the result as it stood, which is Cancelled if AfterPutFile had not returned.
                Log.LogError(ex, "Exception in PutFile");                
            }
            finally
            {
                ((ServiceLocator)ServiceLocator.Instance).ServerStatus = ServerStatus.Running;
                // This runs whether the copy succeeded, was vetoed or failed. The semaphore is
                // released last, so the logging still happens inside the exclusive section.
                try
                {
                    if(!String.IsNullOrEmpty(selectedFilePath))
                    {
                        UpdateLastPublishedFile(selectedFilePath, filePublishResult);
                        GenerateFilePublishActivity(selectedFilePath, filePublishResult);
                    }
                }
                finally
                {
                    semaphore.Release();
                }
            }
           }
           else
            {
                throw new BelridorException(I18NStringKey.ProjectFileIsInUse);
            }                
            return filePublishResult;
        }

        /// <summary>
        /// Appends one tab-separated line per publish to a text file in the common application data
        /// folder: the path, the local time and the result string.
        /// </summary>
        private void UpdateLastPublishedFile(string fileName, FilePublishResult result)
        {
            string lastPublishedFilePath = System.IO.Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData, "LastPublishedFile.txt");
            FileStream lastPublishedPathFileStream = null;
            try
            {
                // Log the last published file path
                if (!System.IO.File.Exists(lastPublishedFilePath))
                {
                    // Created and closed at once only so that the file exists; the writer below
                    // then opens it for appending.
                    lastPublishedPathFileStream = System.IO.File.Create(lastPublishedFilePath);
                }
            }
            finally
            {
                if (lastPublishedPathFileStream != null)
                {
                    lastPublishedPathFileStream.Close();
                }
            }

            // Create a file to write to.
            using (StreamWriter sw = new StreamWriter(lastPublishedFilePath, true))
            {
                sw.WriteLine("Published \t" + fileName + "\t at \t " + DateTime.Now.ToString() + "\t " + BelridorEnum.GetValueString(result));
            }
        }

        /// <summary>
        /// Hook run before the copy. Returning false skips both the copy and AfterPutFile, which
        /// leaves the result Cancelled.
        /// </summary>
        protected virtual bool BeforePutFile(FileStream stream, IMonitorObserver client)
        {
            return true;
        }

        /// <summary>
        /// Hook run after the copy completes; its return value becomes the result of PutFile.
        /// </summary>
        protected virtual FilePublishResult AfterPutFile(FileStream stream)
        {
            return FilePublishResult.PublishSucceded;
        }

        /// <summary>
        /// Default hooks for removal and download: nothing is removed and downloads are allowed.
        /// </summary>
        protected virtual bool RemoveFile()
        {
            return false;
        }

        protected virtual bool BeforeGetFile()
        {
            return true;
        }

        protected virtual bool AfterGetFile()
        {
            return true;
        }

        /// <summary>
        /// Writes three debug log entries: the file name without folders, this server's file type
        /// and the result.
        /// </summary>
        protected void GenerateFilePublishActivity(string streamName, FilePublishResult result)
        {
            Log.LogDebug($"FileName: {GetFileNameFromCompletePath(streamName)}");
            Log.LogDebug($"FileType: {this.fileType.ToString()}");
            Log.LogDebug($"Status: {BelridorEnum.GetValueString(result)}");
        }

        protected string GetFileNameFromCompletePath(string filePath)
        {
            return Path.GetFileName(filePath);
        }
        #endregion

        public abstract bool IsFilePublished();
        /// <summary>
        /// The Global prefix puts the named semaphore in the machine-wide Windows namespace, so
        /// every process and session using this name shares the one exclusive slot.
        /// </summary>
        private const string dataBaseSyncronizationSemaphore = @"Global\BelridorDatabaseSynchronizationSemaphore";
    }
}
