/*
 * Reads, writes, finds and deletes JSON files under one folder fixed at construction. Write
 * serializes with Newtonsoft.Json and creates the folder on demand. On an IOException it retries
 * under the next available file name, up to two more times, and then rethrows. Read returns the
 * type's default value when the file is absent. Read and Write log and rethrow their errors, while
 * DeleteFile only logs them.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService.Infrastructure
{
    /// <summary>
    /// Provides methods to perform CRUD operaion on local files
    /// </summary>
    [BelridorLogging]
    public class LocalFileService : ILocalFileService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Static, so one gate is shared by every instance; it guards only the folder check and
        /// creation, not the file writes.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlimLock = new SemaphoreSlim(1, 1);
        private string folderPath;

        public LocalFileService(string folderPath)
        {
            // Null, empty and whitespace-only paths are rejected here, so every later Path.Combine
            // has a real folder to start from.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                throw new ArgumentException("Folder path can't be null or empty.");
            }

            this.folderPath = folderPath;
        }

        /// <summary>
        /// To write the data in the file specified
        /// </summary>
        /// <typeparam name="T">Serializable type</typeparam>
        /// <param name="data">Data to be written</param>
        /// <param name="fileName">File in which data is to be written</param>
        public void Write<T>(T data, string fileName)
        {
            try
            {
                // Starts the retry chain with a count of 0.
                Write(data, fileName, 0);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while writing data to file:{FileName}.", fileName);
                throw;
            }
        }

        private void Write<T>(T data, string fileName, int retryCount)
        {
            CreateManifestDirectory();

            try
            {
                // Writes the whole file, replacing any existing file of the same name.
                File.WriteAllText(Path.Combine(folderPath, fileName), JsonConvert.SerializeObject(data));
            }
            catch (IOException)
            {
                // Worked case: the attempt at count 0 fails and retries at 1; that fails and
                // retries at 2; that fails too, and since 2 < 2 is false the exception is
                // rethrown. That makes at most three attempts, the later ones under names from
                // GetNextAvailableFileName, and the caller is not told which name was used.
                if (retryCount < 2)
                {
                    fileName = FileManager.GetNextAvailableFileName(fileName, folderPath);
                    Write(data, fileName, ++retryCount);
                }
                else
                {
                    throw;
                }
            }
        }

        public T Read<T>(string fileName)
        {
            try
            {
                // A missing file gives default(T), which is null for reference types; malformed
                // JSON throws and is rethrown after logging.
                return DoesFileExists(fileName)
                    ? JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(folderPath, fileName)))
                    : default(T);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while reading data from file:{FileName}.", fileName);
                throw;
            }
        }

        /// <summary>
        /// To Delete the requested file
        /// </summary>
        /// <param name="fileName">File to be deleted</param>
        public void DeleteFile(string fileName)
        {
            try
            {
                var filePath = Path.Combine(folderPath, fileName);
                if (File.Exists(filePath))
                {
                    Log.LogInformation("File {FilePath} exists already. Deleting it.", filePath);
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                // Delete failures are logged and swallowed, unlike those of Read and Write.
                Log.LogError(ex, "An error occurred while deleting file:{FileName}.", fileName);
            }
        }

        public List<string> GetFiles(string fileName)
        {
            List<string> resultSet = new List<string>();

            if (Directory.Exists(folderPath))
            {
                // Searches every subfolder and keeps the full paths whose file name matches
                // fileName with an exact, case-sensitive comparison; if the folder is missing, the
                // result is an empty list.
                resultSet = Directory.EnumerateFiles(folderPath, "*.*", SearchOption.AllDirectories)
                                                .ToList()
                                                .FindAll(filePath => Path.GetFileName(filePath).Equals(fileName));
            }

            return resultSet;
        }

        /// <summary>
        /// To check if file exists
        /// </summary>
        /// <param name="fileName">File to be checked</param>
        /// <returns></returns>
        public bool DoesFileExists(string fileName)
        {
            return File.Exists(Path.Combine(folderPath, fileName));
        }

        /// <summary>
        /// To create Manifest folder if not exists
        /// </summary>
        private void CreateManifestDirectory()
        {
            try
            {
                semaphoreSlimLock.Wait();
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }
    }
}
