/*
 * Downloads engraving images into a per-session folder and deletes them on cleanup. The first call
 * creates "Engraving" under the app data directory and, inside it, a "Download <epoch seconds>"
 * session folder. That session folder is reused until CleanUp clears the stored paths. Each
 * request puts its files in a subfolder named after the request guid. Every file name maps to its
 * local path, or to an empty string when it was rejected or failed. Files already on disk are not
 * fetched again. directoryPath and downloadPath are the shared state, and since the container
 * registers one instance, every caller uses the same session.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Engraving
{
    /// <summary>
    /// Manages download path and clean up for the member itself.
    /// </summary>
    [BelridorLoggingAttribute]
    internal sealed class DownloadManager : IDisposable
    {
        /// <summary>
        /// Rest client provider
        /// </summary>
        private readonly IRestClientProvider restClientProvider;

        /// <summary>
        /// Storage directory
        /// </summary>
        private readonly string baseFolderPath = "Engraving";

        /// <summary>
        /// storage directory path
        /// </summary>
        private string directoryPath = string.Empty;

        /// <summary>
        /// Stores base download path
        /// </summary>
        private string downloadPath = string.Empty;

        /// <summary>
        /// Downloaded folder name
        /// </summary>
        private readonly string baseDownloadFolderPath = "Download";

        /// <summary>
        /// C'tor for download manager
        /// </summary>
        /// <param name="restClientProvider">Rest client provider</param>
        internal DownloadManager(IRestClientProvider restClientProvider)
        {
            // This is the Infrastructure IRestClientProvider, the namespace imported above, which
            // Init registers as Infrastructure.HttpClientProvider.
            this.restClientProvider = restClientProvider;
        }

        /// <summary>
        /// Logger
        /// </summary>
        private static ILogger<DownloadManager> Log
        {
            get { return BelridorLogging<DownloadManager>.Log; }
        }

        /// <summary>
        /// Method to download and fetch file path for given engraving
        /// </summary>
        /// <param name="guid">id to create folder</param>
        /// <param name="baseURL">base url to download asset from</param>
        /// <param name="fileNames">list of file names</param>
        /// <returns>dictionary file name and path</returns>
        internal async Task<IDictionary<string, string>> GetDownloadedImagesAsync(Guid guid, string baseURL, IEnumerable<string> fileNames)
        {
            // Runs before the baseURL check, so even a rejected call sets up the session folder.
            CreateDownloadFolderIfNotPresent();

            if (string.IsNullOrWhiteSpace(baseURL))
            {
                // Thrown for a null, empty or whitespace-only baseURL.
                throw new BelridorException("BaseURL cannot be emptry");
            }

            string desiredPath = Path.Combine(this.downloadPath, guid.ToString());
            if (!Directory.Exists(desiredPath))
            {
                // A failure here is only logged. The downloads that follow then fail one by one
                // and map to empty strings.
                try
                {
                    Directory.CreateDirectory(desiredPath);
                    Log.LogInformation("Engraving images will be downloaded at path - {DesiredPath}", desiredPath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Execption occurred while creating directory with path - {DirectoryPath}", desiredPath);
                }
            }

            // Keys are the original file names, so duplicates in fileNames collapse into one
            // entry.
            Dictionary<string, string> map = new Dictionary<string, string>();

            foreach (string fileName in fileNames)
            {
                string modifiedFileName = fileName;
                //always file name will be generated and stored in pstore dictionary olny 
                //with id + name of the file, hence sanitize the file names and check if present in pstore to fetch from
                if (modifiedFileName.ToLower().Contains(guid.ToString().ToLower()))
                {
                    modifiedFileName = fileName.Substring(guid.ToString().Length + 1);
                }
                // The URL uses the unmodified name, joined by plain concatenation. baseURL must
                // therefore carry any separator the store needs.
                string downPath = baseURL + fileName;
                string downloadedLocation = Path.Combine(desiredPath, modifiedFileName);

                // Rejects names that resolve outside the request folder, such as "..\x.png" or a
                // rooted path. These map to an empty string and are not downloaded.
                if (!IsInsideFolder(desiredPath, downloadedLocation))
                {
                    Log.LogError("Could not download image {Uri}, file name {FileName} does not resolve inside the download folder", downPath, fileName);
                    map[fileName] = string.Empty;
                    continue;
                }

                // Files are awaited one after another, not in parallel.
                map[fileName] = await this.Download(downPath, downloadedLocation);
                // Download returns an empty string on failure, so only successful files are
                // logged.
                if (!string.IsNullOrWhiteSpace(map[fileName]))
                {
                    Log.LogInformation("Image downloaded at path - {ImagePath}.", map[fileName]);
                }
            }

            return map;
        }

        /// <summary>
        /// Checks that the given file path resolves to a location below the given folder
        /// </summary>
        /// <param name="folderPath">folder the file must stay in</param>
        /// <param name="filePath">file path to check</param>
        /// <returns>true if the file path lies inside the folder</returns>
        private static bool IsInsideFolder(string folderPath, string filePath)
        {
            // GetFullPath resolves ".." segments and relative paths against the current directory
            // before the two are compared.
            string fullFolderPath = Path.GetFullPath(folderPath);
            // The trailing separator stops a sibling folder from matching. Without it, folder
            // "C:\x\abc" would accept "C:\x\abcd\f.png".
            if (!Path.EndsInDirectorySeparator(fullFolderPath))
            {
                fullFolderPath += Path.DirectorySeparatorChar;
            }
            string fullFilePath = Path.GetFullPath(filePath);
            // The length check rejects a path equal to the folder itself. The case-insensitive
            // comparison treats paths that differ only in letter case as inside.
            return fullFilePath.StartsWith(fullFolderPath, StringComparison.OrdinalIgnoreCase)
                && fullFilePath.Length > fullFolderPath.Length;
        }

        /// <summary>
        /// Method to download and save actual asset
        /// </summary>
        /// <param name="uri">URI of the document</param>
        /// <param name="fileFullPath">destination file path</param>
        private async Task<string> Download(string uri, string fileFullPath)
        {
            // An existing file counts as already downloaded, so repeat calls in the same session
            // return it without a request.
            string downloadedPath = fileFullPath;
            //download only if file is not present
            if (!File.Exists(downloadedPath))
            {
                try
                {
                    await restClientProvider.DownLoadFileAsync(uri, CancellationToken.None, fileFullPath);
                }
                catch (IOException ex) when (File.Exists(downloadedPath))
                {
                    //very rare case where file will be locked and can be used given time.
                    Log.LogWarning(ex, "File already exists at downloading path and its not accessible.");
                }
                catch (Exception ex)
                {
                    // Any other failure becomes an empty string, so no exception leaves this
                    // method.
                    downloadedPath = string.Empty;
                    Log.LogError(ex, "Could not download image {Uri}", uri);
                }
            }
            return downloadedPath;
        }

        /// <summary>
        /// Method to create root download folder to store downloaded assets
        /// </summary>
        private void CreateDownloadFolderIfNotPresent()
        {
            // Recomputed from the configuration on every call, so CleanUp always acts on the
            // latest root path.
            directoryPath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, this.baseFolderPath);
            if (!Directory.Exists(directoryPath))
            {
                try
                {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Execption occurred while creating directory with path - {DirectoryPath}", directoryPath);
                }
            }

            // A new session folder is made only when no path is stored, after CleanUp, or when the
            // stored folder was deleted. Otherwise it is reused.
            if (string.IsNullOrWhiteSpace(this.downloadPath) || !Directory.Exists(this.downloadPath))
            {
                try
                {
                    int epochTime = RegionAndTimeZoneHelper.GetEpochTime();
                    downloadPath = Path.Combine(directoryPath, $"{this.baseDownloadFolderPath} {epochTime}");
                    Directory.CreateDirectory(downloadPath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Execption occurred while creating directory with path - {DownloadPath}", downloadPath);
                }
            }
        }

        /// <summary>
        /// Method to cleanup downloaded assets
        /// </summary>
        internal void CleanUp()
        {
            // Deletes every subfolder of the Engraving folder, including session folders other
            // than the current one. Files lying directly in the Engraving folder are left.
            if (!string.IsNullOrWhiteSpace(this.directoryPath) && Directory.Exists(this.directoryPath))
            {
                DirectoryInfo di = new DirectoryInfo(this.directoryPath);
                //delete all directories and files
                foreach (DirectoryInfo dir in di.GetDirectories().ToList())
                {
                    try
                    {
                        dir.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Could not delete folder {FolderName}", dir.FullName);
                    }
                }
            }
            // Both paths are cleared even if deletion failed, so the next download creates a fresh
            // session folder.
            this.directoryPath = string.Empty;
            downloadPath = string.Empty;
        }

        /// <summary>
        /// Cleares the_downloaded assets
        /// </summary>
        public void Dispose()
        {
            // Dispose only calls CleanUp, so calling it again or after CleanUp is harmless.
            CleanUp();
        }

        /// <summary>
        /// Returns an empty string before the first download and after CleanUp.
        /// </summary>
        internal string GetDownloadPath()
        {
            return downloadPath;
        }
    }
}
