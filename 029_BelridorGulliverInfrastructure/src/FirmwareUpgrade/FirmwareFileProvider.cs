/*
 * Keeps one shared view of the processor firmware package stored on disk, and refreshes it from a
 * remote update server or from a file the user uploads. Startup unzips the stored package and
 * reads its version line and device manifest into FirmwarePackageInformation. A download asks
 * FirmwareFileServiceManager for a base URL, compares the server's rootfs version from Packages.gz
 * with the stored one, and fetches, copies and re-reads the package only when the server's version
 * is greater. DownloadStatus, ErrorMessage and the upload flags report progress and failures, and
 * ResetProperties returns from an uploaded file to the stored package.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    /// <summary>
    /// Helps in the download of the Firmware file from the server
    /// </summary>
    [BelridorLogging]
    public class FirmwareFileProvider : INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Name of the package file both below the server's returned URL and inside the processor
        /// firmware folder.
        /// </summary>
        public const string FirmwareFileName = "belridor_firmware";
        /// <summary>
        /// Entry in the unzipped package whose first line carries the processor version.
        /// </summary>
        private const string VersionInfoFileName = "versionInfo";
        /// <summary>
        /// JSON manifest inside the unzipped package; a package without it is rejected as an
        /// invalid firmware file.
        /// </summary>
        private const string DeviceFirmwareManifestFileName = "device-firmware-manifest.json";
        /// <summary>
        /// In Packages.gz, this line opens the rootfs block, and the next Version line after it
        /// gives the server's version.
        /// </summary>
        private const string RootfsPackageKeyValue = "Package: rootfs";
        private const string VersionNodeKey = "Version";
        /// <summary>
        /// Example: a first line "release 2.4.1b07 final" yields "2.4.1b07"; at least one more
        /// character must follow the third number, so "2.4.1" alone gives no match.
        /// </summary>
        private const string VersionRegExPattern = @"\d+\.\d+\.\d+[a-zA-z0-9]+";
        /// <summary>
        /// Two minutes, passed to HttpClientProvider for the package download.
        /// </summary>
        private const int FirmwareFileDownloadTimeOutInMilliSeconds = 120 * 1000;

        #endregion Constants

        #region Fields

        /// <summary>
        /// The stored package location, made of the configured processor firmware folder plus
        /// FirmwareFileName; downloads are copied here and resets reload from here.
        /// </summary>
        private readonly string firmwareFileDefaultPath;
        private static FirmwareFileProvider instance;
        private static readonly object syncObject = new object();

        /// <summary>
        /// One object for the process whose properties are updated in place, so bindings to it stay
        /// valid across reloads.
        /// </summary>
        private readonly FirmwarePackageInformation firmwarePackageInformation;
        private string errorMessage;
        private DownloadStatus downloadStatus;
        private bool isManualUpload;
        private bool isDevicePackageUploaded;

        /// <summary>
        /// Sent as the name-value pairs of the URL request in GetFileDownloadUrl; the dictionary is
        /// public and its contents can be changed before a download.
        /// </summary>
        public readonly Dictionary<string, string> FirmwareFileUrlRequestParameters;
        public const string PackageGzFileName = "Packages.gz";

        #endregion Fields

        #region Constructors

        private FirmwareFileProvider()
        {
            // Configuration is read in the constructor, so the first use of Instance needs
            // GulliverCoreConfiguration to be ready.
            firmwareFileDefaultPath = Path.Combine(GulliverCoreConfiguration.Instance.ProcessorFirmwareFolderPath, FirmwareFileName);
            firmwarePackageInformation = new FirmwarePackageInformation();
            FirmwareFileUrlRequestParameters = new Dictionary<string, string>
            {
                {"username", "firmware-client"},
                {"password", "<password>"},
                {"macid", "CC:CC:CC:CC:CC:CC"},
                {"deviceclass", "08110101"},
                {"coderev", "01.01.00a000"},
                {"datestamp", "5C8FA501"}
            };

            // Runs last because loading fills firmwarePackageInformation from
            // firmwareFileDefaultPath, so both must already exist.
            Initialize();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists, and the second
        /// null test stops two threads from both constructing one.
        /// </summary>
        public static FirmwareFileProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new FirmwareFileProvider();
                        }
                    }
                }
                return instance;
            }
        }

        public FirmwarePackageInformation FirmwarePackageInformation => firmwarePackageInformation;

        /// <summary>
        /// This and the three properties below have private setters that raise PropertyChanged only
        /// when the value differs, so setting the same value twice notifies once.
        /// </summary>
        public DownloadStatus DownloadStatus
        {
            get => downloadStatus;
            private set
            {
                if (downloadStatus != value)
                {
                    downloadStatus = value;
                    NotifyPropertyChanged(nameof(DownloadStatus));
                }
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            private set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    NotifyPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        public bool IsManualUpload
        {
            get => isManualUpload;
            private set
            {
                if (isManualUpload != value)
                {
                    isManualUpload = value;
                    NotifyPropertyChanged(nameof(IsManualUpload));
                }
            }
        }

        public bool IsDevicePackageUploaded
        {
            get => isDevicePackageUploaded;
            private set
            {
                if (isDevicePackageUploaded != value)
                {
                    isDevicePackageUploaded = value;
                    NotifyPropertyChanged(nameof(IsDevicePackageUploaded));
                }
            }
        }

        #endregion properties

        #region Methods

        #region Private Methods

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            // A missing or unreadable stored package is only logged, so Instance is still created
            // and FirmwarePackageInformation keeps its defaults.
            try
            {
                UpdateFirmwarePackageInformation();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Downloads the firmware file.
        /// </summary>
        public void DownloadFirmwareFile()
        {
            // Set before the task starts so observers see InProgress at once; ResetProperties does
            // nothing while this status holds.
            this.DownloadStatus = DownloadStatus.InProgress;
            var task = DownloadFirmwareFileAsync();
            // At most one of the two continuations runs: this one on success and the next one on a
            // fault. No scheduler is passed, so they run on TaskScheduler.Current rather than on
            // the caller's thread.
            task.ContinueWith(
                task =>
                {
                    // Success clears the upload flags and any earlier error message.
                    this.DownloadStatus = DownloadStatus.Completed;
                    IsManualUpload = false;
                    IsDevicePackageUploaded = false;
                    ErrorMessage = string.Empty;
                }, TaskContinuationOptions.OnlyOnRanToCompletion);

            task.ContinueWith((task) =>
            {
                // task.Exception is an AggregateException; its inner exception is the one thrown
                // in the Task.Run body, and the aggregate itself is used only when no inner
                // exception is set.
                Exception actualException = task.Exception.InnerException != null ? task.Exception.InnerException : task.Exception;
                var belridorException = actualException as BelridorException;
                // A BelridorException is shown without its string key; any other exception shows
                // its Message as it is.
                ErrorMessage = belridorException != null
                    ? belridorException.MessageWithoutStringKey
                    : actualException.Message;
                this.DownloadStatus = DownloadStatus.Failed;
                Log.LogError(task.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Loads an uploaded file in place of the stored package; a device-only package skips
        /// reading the processor version. Status goes to Unknown first, and to Failed with an
        /// ErrorMessage when the file is invalid, in which case the previous package information is
        /// kept.
        /// </summary>
        public void UploadFirmwareFile(string filePath, bool isDevicePackageUploaded)
        {
            this.DownloadStatus = DownloadStatus.Unknown;
            try
            {
                UpdateFirmwarePackageInformation(filePath, isDevicePackageUploaded);
                // The flags are set only after a successful load, so a failed upload leaves the
                // earlier flags as they were.
                IsManualUpload = true;
                IsDevicePackageUploaded = isDevicePackageUploaded;
            }
            catch (BelridorException ex)
            {
                this.DownloadStatus = DownloadStatus.Failed;
                ErrorMessage = ex.MessageWithoutStringKey;
                Log.LogError(ex);
            }
            catch (Exception ex)
            {
                this.DownloadStatus = DownloadStatus.Failed;
                ErrorMessage = ex.Message;
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Compares the Firmware file versions.
        /// </summary>
        /// <param name="firstFileVersion">First version to compare.</param>
        /// <param name="secondFileVersion">Second version to compare.</param>
        public int CompareFirmwareVersions(string firstFileVersion, string secondFileVersion)
        {
            // string.Compare orders the strings as culture-aware text, not by their numeric parts;
            // a positive result means the first is greater, e.g. "2.0.0a" against "1.9.9a" gives
            // 1.
            return string.Compare(firstFileVersion, secondFileVersion);
        }

        /// <summary>
        /// Resets the download state properties to default values.
        /// </summary>
        public void ResetProperties()
        {
            // Ignored during a download so that state the running task sets is not overwritten.
            if (this.DownloadStatus != DownloadStatus.InProgress)
            {
                // After an upload the stored package is reloaded so FirmwarePackageInformation
                // describes it again; if that reload throws, the exception leaves before the
                // flags, message and status are reset.
                if (IsManualUpload)
                {
                    UpdateFirmwarePackageInformation();
                    IsManualUpload = false;
                    IsDevicePackageUploaded = false;
                }
                ErrorMessage = string.Empty;
                this.DownloadStatus = DownloadStatus.Unknown;
            }
        }

        /// <summary>
        /// Performs the required tasks to download the firmware file
        /// </summary>
        /// <returns>Download task</returns>
        private Task DownloadFirmwareFileAsync()
        {
            // All network and file work runs on the thread pool; an exception thrown here faults
            // the task, which DownloadFirmwareFile turns into ErrorMessage and Failed.
            return Task.Run(
                () =>
                {
                    // Check for internet connection
                    if (RemoteServiceUtilities.GetInternetStatus())
                    {
                        FirmwareFileServiceResponseDto responseDto = GetFileDownloadUrl();
                        // A reply without a usable URL is treated like an unreachable server.
                        if (responseDto != null && !string.IsNullOrWhiteSpace(responseDto.Url))
                        {
                            // This call also returns normally when no download was needed because
                            // the stored version is not older, so the log below covers that case
                            // as well.
                            DownloadFirmwareFileFromUrl(responseDto.Url);
                            Log.LogInformation("Firmware file is successfully downloaded from firmware update server");
                        }
                        else
                        {
                            BelridorException belridorException = new BelridorException(BelridorStrings.UnableAccessFirmwareUpdateServer);
                            Log.LogError(belridorException);
                            throw belridorException;
                        }
                    }
                    else
                    {
                        // With no internet connection, the task fails with UnableAccessInternet
                        // before any server call is made.
                        BelridorException belridorException = new BelridorException(BelridorStrings.UnableAccessInternet);
                        Log.LogError(belridorException);
                        throw belridorException;
                    }
                });
        }

        /// <summary>
        /// Gets the Url from where firmware file needs to be downloaded
        /// </summary>
        /// <returns>Response from server</returns>
        private FirmwareFileServiceResponseDto GetFileDownloadUrl()
        {
            FirmwareFileServiceResponseDto responseDto = null;
            try
            {
                Log.LogInformation("Getting Firmware file download url from firmware update server");
                // Blocks on the task; GetAwaiter().GetResult() rethrows the original exception
                // rather than an AggregateException, so the typed catch below can match it.
                responseDto =
                    FirmwareFileServiceManager.Instance.GetFirmwareFileUrl(FirmwareFileUrlRequestParameters)
                        .GetAwaiter().GetResult();
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex);
                // Known failure types become BelridorExceptions with user messages, and any other
                // type is rethrown unchanged. Exceptions thrown inside this catch are not taken by
                // the catch below, which handles only failures from the call itself.
                switch (ex.FailureType)
                {
                    case ServiceRequestFailureType.HttpRequestException:
                        throw new BelridorException(BelridorStrings.UnableAccessFirmwareUpdateServer, ex);

                    case ServiceRequestFailureType.SocketException:
                        throw new BelridorException(BelridorStrings.UnableToAccessInternetEthernet, ex);

                    default:
                        throw;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BelridorException(BelridorStrings.UnableToAccessInternetEthernet, ex);
            }
            // If the service call returns null, the caller treats it the same as a reply without a
            // URL.
            return responseDto;

        }

        /// <summary>
        /// Downloads the firmware file from url
        /// </summary>
        /// <param name="fileDownloadUrl">Url from the file needs to be downloaded</param>
        private void DownloadFirmwareFileFromUrl(string fileDownloadUrl)
        {
            try
            {
                // The package is fetched into a temporary directory and is copied over
                // firmwareFileDefaultPath only after the download has finished.
                using (TempDirectory tempDirectory = new TempDirectory())
                {
                    // The whole download is skipped when the server's version is not greater than
                    // the stored one.
                    if (IsFirmwareFileDownloadRequired(fileDownloadUrl))
                    {
                        DownloadFileFromUrl(tempDirectory.DirectoryName, fileDownloadUrl, FirmwareFileName, FirmwareFileDownloadTimeOutInMilliSeconds);
                        // Copy downloaded file to propert location

                        FileManager.Copy(Directory.GetFiles(tempDirectory.DirectoryName, FirmwareFileName).FirstOrDefault(),
                            firmwareFileDefaultPath, true);
                        // Re-reads the newly copied package; a failure here becomes
                        // InvalidFirmwareFile, which the BelridorException catch below passes on
                        // unchanged.
                        UpdateFirmwarePackageInformation();

                    }
                }
            }
            catch (DownloadFileException ex)
            {
                Log.LogError(ex);
                throw;
            }
            catch (WebException ex)
            {
                Log.LogError(ex);
                // A timeout gets its own message; every other web failure maps to
                // UnableToDownloadFirmwareFile.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    throw new BelridorException(BelridorStrings.UnableToAccessInternetTimeout, ex);
                }
                throw new BelridorException(BelridorStrings.UnableToDownloadFirmwareFile, ex);
            }
            catch (ZipException ex)
            {
                Log.LogError(ex);
                throw new BelridorException(BelridorStrings.UnableToDownloadFirmwareFileServerIssue);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.LogError(ex);
                throw new BelridorException(BelridorStrings.UnauthorizedAccessFirmwareDirectory, ex);
            }
            catch (BelridorException)
            {
                // Rethrown as is so that messages built by the calls above are not replaced by the
                // generic mapping below.
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // Out-of-space failures are recognised only by this exception's own HResult; inner
                // exceptions are not inspected.
                if(IsDiskFull(ex))
                {
                    throw new BelridorException(BelridorStrings.DiskFullFirmwareDownload, ex);
                }
                else
                {
                    throw new BelridorException(BelridorStrings.UnableToDownloadFirmwareFile, ex);
                }
            }
        }

        /// <summary>
        /// Downloads the file from specified URL.
        /// </summary>
        /// <param name="downloadDirectoryPath">Path where file need to be downloaded</param>
        /// <param name="fileDownloadUrl">Url from the file needs to be downloaded</param>
        /// <param name="requestTimeout">Request time out duration</param>
        /// <exception cref="DownloadFileException">When any exception occurred during downloading file</exception>
        private void DownloadFileFromUrl(string downloadDirectoryPath, string fileDownloadUrl, string fileName, int requestTimeout)
        {
            // The file is expected directly below the returned URL, i.e. the base URL plus "/" and
            // the file name.
            string remoteFile = string.Format("{0}/{1}", fileDownloadUrl, fileName);
            string localFile = Path.Combine(downloadDirectoryPath, fileName);
            Log.LogInformation("Downloading {FileName} file from url: {DownloadUrl}", fileName, remoteFile);
            // Task.Wait blocks this pool thread until the file is written, and it wraps any
            // failure of the download in an AggregateException.
            using (var httpClient = new HttpClientProvider(requestTimeout))
            {
                // Changing the async to sync because UI is getting hanged when downloading
                // the file for the first time when PC is connected to the internet
                httpClient.DownLoadFileAsync(remoteFile, default(CancellationToken), localFile).Wait();
            }
        }

        /// <summary>
        /// Gets the firmware file download is required
        /// </summary>
        /// <param name="fileDownloadUrl">Url from where file to be downloaded</param>
        private bool IsFirmwareFileDownloadRequired(string fileDownloadUrl)
        {
            // The server version is read first. If Packages.gz cannot be fetched it is empty, and
            // comparing an empty string with a stored version gives a negative result, so no
            // download happens.
            string packageFirmwareVersion = GetPackageFirmwareVersion(fileDownloadUrl);

            string processorFirmwareVersion;
            try
            {
                processorFirmwareVersion = GetProcessorFirmwareVersion(firmwareFileDefaultPath);
            }
            catch (ZipException)
            {
                Log.LogInformation("There seems to be an issue with current file, so downloading the latest one");
                // A stored package that cannot be unzipped is replaced whatever its version; other
                // failures, such as a missing versionInfo, propagate to the caller.
                return true;
            }
            Log.LogInformation("Comparing versions of firmware file. Available version : {AvailableVersion}, Installed version : {InstalledVersion}", packageFirmwareVersion, processorFirmwareVersion);
            // Downloads only when the server version compares greater; equal versions return
            // false.
            return CompareFirmwareVersions(packageFirmwareVersion, processorFirmwareVersion) > 0;
        }

        private void UpdateFirmwarePackageInformation()
        {
            // Reloads from the stored package and reads its processor version.
            UpdateFirmwarePackageInformation(firmwareFileDefaultPath, false);
        }

        void UpdateFirmwarePackageInformation(string filePath, bool isDevicePackageUploaded)
        {
            try
            {
                // Both reads use the same unzipped copy, and the fields below are assigned only
                // after both succeed, so a failing file leaves the previous information untouched.
                using (TempDirectory tempDirectory = new TempDirectory())
                {
                    Singleton<ZipServiceProvider>.Instance.GetZipProvider().UnZip(filePath, tempDirectory.DirectoryName);

                    DirectoryInfo downloadedFirmwareDirectory = new DirectoryInfo(tempDirectory.DirectoryName);
                    var processorVersion = String.Empty;
                    // A device-only package has no processor version to read, so Version becomes
                    // empty.
                    if (!isDevicePackageUploaded)
                    {
                        processorVersion = GetProcessorFirmwareVersion(downloadedFirmwareDirectory);
                        Log.LogInformation("UpdateFirmwarePackageInformation | version of firmware file is {Version}",
                        processorVersion);
                    }
                    
                    DeviceFirmwarePackageInformation deviceFirmwarePackageInformation =
                    GetDeviceFirmwarePackageInformation(downloadedFirmwareDirectory);

                    // Taken from the file's last write time in UTC.
                    firmwarePackageInformation.DownloadDate = new FileInfo(filePath).LastWriteTimeUtc;
                    firmwarePackageInformation.FirmwareFilePath = filePath;
                    firmwarePackageInformation.Version = processorVersion;
                    firmwarePackageInformation.DeviceFirmwarePackageInformation = deviceFirmwarePackageInformation;

                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing manifest or version, is logged with its cause
                // and replaced by InvalidFirmwareFile without the inner exception.
                Log.LogError(ex, "Error in FirmwareFileProvider for file: {FilePath}", filePath);
                throw new BelridorException(BelridorStrings.InvalidFirmwareFile);
            }
        }

        DeviceFirmwarePackageInformation GetDeviceFirmwarePackageInformation(DirectoryInfo deviceManifestFileDirectory)
        {
            FileInfo deviceFirmwareManifestFileInformation = null;
            if (deviceManifestFileDirectory != null)
            {
                // Only the top level of the unzipped package is searched.
                deviceFirmwareManifestFileInformation = deviceManifestFileDirectory.EnumerateFiles(DeviceFirmwareManifestFileName).FirstOrDefault();
            }
            else
            {
                Log.LogInformation("GetDeviceFirmwarePackageInformation | Device Manifest File Directory is empty.");
            }

            if (deviceFirmwareManifestFileInformation != null)
            {
                using (var streamReader = new StreamReader(deviceFirmwareManifestFileInformation.FullName))
                {
                    // Deserializes into a new object, whose device-class map is built later, on
                    // its first read.
                    return JsonConvert.DeserializeObject<DeviceFirmwarePackageInformation>(streamReader.ReadToEnd());
                }
            }
            Log.LogInformation("Device Manifest file: {DeviceFirmwareManifestFileName} not found in processor firmware file", DeviceFirmwareManifestFileName);
            throw new BelridorException(BelridorStrings.InvalidFirmwareFile);
        }

        /// <summary>
        /// Gets the firmware file version
        /// </summary>
        /// <param name="processorFirmwareFilePath">Path where firmware file is located</param>
        /// <returns>Firmware version as string</returns>
        private string GetProcessorFirmwareVersion(string processorFirmwareFilePath)
        {
            using (TempDirectory tempDirectory = new TempDirectory())
            {
                // Unzips into a temporary directory of its own, separate from any the caller uses.
                Singleton<ZipServiceProvider>.Instance.GetZipProvider().UnZip(processorFirmwareFilePath, tempDirectory.DirectoryName);

                DirectoryInfo privateLabelFirmwareInfo = new DirectoryInfo(tempDirectory.DirectoryName);
                return GetProcessorFirmwareVersion(privateLabelFirmwareInfo);
            }
        }

        string GetProcessorFirmwareVersion(DirectoryInfo versionInfoFileDirectory)
        {
            Match version = null;
            if (versionInfoFileDirectory != null)
            {
                FileInfo versionInfoFile = versionInfoFileDirectory.EnumerateFiles(VersionInfoFileName).FirstOrDefault();
                if (versionInfoFile != null)
                {
                    using (StreamReader versionReader = versionInfoFile.OpenText())
                    {
                        // Only the first line is read, and the first match of VersionRegExPattern
                        // is taken as the version; an empty file gives a null line, which
                        // Regex.Matches rejects with ArgumentNullException.
                        MatchCollection collection = Regex.Matches(versionReader.ReadLine(), VersionRegExPattern);
                        if (collection.Count > 0)
                        {
                            version = collection[0];
                        } 
                    }
                }
                else
                {
                    Log.LogInformation("Version Info file: {VersionInfoFileName} not found in processor firmware file", VersionInfoFileName);
                }
            }

            // A null directory, a missing file and a first line without a match all end in
            // InvalidFirmwareFile.
            if (version != null)
            {
                return version.ToString();
            }

            throw new BelridorException(BelridorStrings.InvalidFirmwareFile);
        }

        /// <summary>
        /// Gets the firmware version of the package available on the server
        /// </summary>
        /// <param name="fileDownloadUrl">Url from where the package list is downloaded</param>
        /// <returns>Firmware version as string</returns>
        private string GetPackageFirmwareVersion(string fileDownloadUrl)
        {
            // Packages.gz is fetched from the same base URL as the firmware and is decompressed
            // while it is read.
            string remoteFile = string.Format("{0}/{1}", fileDownloadUrl, PackageGzFileName);
            string version = String.Empty;
            using (var httpClient = new HttpClient())
            {
                var response = httpClient.GetAsync(remoteFile).Result;
                if (response.IsSuccessStatusCode)
                {
                    using (var responseStream = response.Content.ReadAsStreamAsync().Result)
                    using (var gzip = new GZipStream(responseStream, CompressionMode.Decompress))
                    using (StreamReader reader = new StreamReader(gzip))
                    {
                        string[] lines = reader.ReadToEnd().Split('\n');
                        bool found = false;

                        // Scans for the rootfs line, then takes the first later line containing
                        // "Version"; e.g. "Package: rootfs" followed by "Version: 2.4.1b07" gives
                        // "2.4.1b07".
                        foreach (string line in lines)
                        {
                            if (line.Contains(RootfsPackageKeyValue))
                            {
                                found = true;
                            }
                            else if (found && line.Contains(VersionNodeKey))
                            {
                                // Takes the text between the first and second colon, trimmed.
                                version = line.Split(':')[1].Trim();
                                break;
                            }
                        }
                    }
                    
                }
                else
                {
                    // A failed status is only logged, and the method returns an empty version.
                    Log.LogError("Failed to download GZIP file: {StatusCode}", response.StatusCode);
                }

            }
            return version;
        }

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Compares the exception's HResult with the two codes named below.
        /// </summary>
        private static bool IsDiskFull(Exception ex)
        {
            const int HrResultDiskFull = unchecked((int)0x80070070); // ERROR_DISK_FULL
            const int HrResultHandleDiskFull = unchecked((int)0x80070027); // ERROR_HANDLE_DISK_FULL

            return ex.HResult == HrResultDiskFull || ex.HResult == HrResultHandleDiskFull;
        }

        /// <summary>
        /// Notifies when the property is changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static ILogger<FirmwareFileProvider> Log => BelridorLogging<FirmwareFileProvider>.Log;

        #endregion
        #endregion
    }
}
