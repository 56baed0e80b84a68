/*
 * Gathers diagnostic files into a new temporary folder, then zips that folder and either uploads
 * it or leaves it for the caller. Create builds an instance and runs Start on the caller's thread,
 * and Start picks one of two paths. The full path first counts every file, then copies each
 * source, encrypts into a sibling folder, zips, and uploads. The customer path fetches only
 * processor logs before zipping. The counting step stores the file lists that the copy steps later
 * read, so the two must see the same directories. The copied and total counters feed every
 * progress percentage, and processor-download events fill a map that later decides how each file
 * is encrypted. Start always ends by disposing the instance and deleting both temporary folders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belridor.DeviceIP;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.SupportFileEncryption.Common;
using Belridor.SupportFileEncryption.FileEncryption;
using Belridor.SupportFileEncryption.FileEncryption.MetaData;
using Microsoft.Extensions.Logging;

using FileEncrypter = Belridor.SupportFileEncryption.FileEncryption.FileEncrypter;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;

namespace Belridor.Gulliver.ModelViews
{
  [BelridorLogging]
  public class SupportFileProvider
  {
    #region Private Static Data

    /// <summary>
    /// Static, so every instance shares it: InitializeProjectSavePath sets it, and CopyProjectLogs
    /// falls back to it when no live project path is available.
    /// </summary>
    private static string projectSavePath;
    /// <summary>
    /// Static and shared: CopyProjectLogs may overwrite it, and
    /// AppendEncryptedFileExtensionIfRequired compares file names against it to find the project
    /// file.
    /// </summary>
    private static string projectFileName;
    /// <summary>
    /// Windows extended-length path prefix, added to paths so that copies from deeply nested
    /// folders are not limited by the classic maximum path length.
    /// </summary>
    private const string longPathPrefix = @"\\?\";
    /// <summary>
    /// Numerator of every progress percentage; the copy steps, zip progress and processor-download
    /// events all add to it. Percent is this times 100 divided by totalSupportFileCount, so 10 of
    /// 40 gives 25.
    /// </summary>
    private int copiedOrZippedSupportFileCount;
    /// <summary>
    /// Denominator of every progress percentage. SetAllFilesCount or SetCustomerSupportFilesCount
    /// fills it, and device-log extraction can raise it mid-run. It ends up at least 2, so the
    /// divisions never see zero.
    /// </summary>
    private int totalSupportFileCount;
    /// <summary>
    /// Name of the last zip entry reported, so repeated progress events for one entry are counted
    /// only once.
    /// </summary>
    private string zippedFileName;
    private readonly bool includeProcessorLogs;
    private readonly bool includeProjectLogs;
    private readonly bool includeSystemLogs;
    private readonly bool includeSyncServiceFiles;
    /// <summary>
    /// Supplied by the caller. Given the sync-service directory, it returns named file lists that
    /// SetAllFilesCount merges into dicLogFiles under their own keys.
    /// </summary>
    private readonly Func<string, Dictionary<string, List<string>>> generatePlaceFirstFileList;
    /// <summary>
    /// Set from the same in-place-first flag as includeSyncServiceFiles. CopyProjectLogs reads it
    /// to choose between a generated project file name and an exported copy.
    /// </summary>
    private readonly bool isFileNameGeneratedBySystem;
    private readonly string fileFullName;
    private bool isDisposed = false;
    private string tempLogFolder;
    private string encryptedTempLogFolder;
    private const string logFileExtension = @".log";
    private const string eventogFileExtension = ".evtx";
    private readonly List<ProcessorModelView> processorToExtractDeviceLogs;
    private readonly SupportFileTypes supportFileType;
    /// <summary>
    /// Stays null unless SetAllFilesCount finds the transfer log directory, and CopyTransferFiles
    /// skips the current-version transfer logs while it is null.
    /// </summary>
    private List<string> arrTransferFiles = null;
    /// <summary>
    /// Keyed by the full path of a file in the temporary folder. Files missing from the map are
    /// encrypted normally. Entries come from processor-download event handlers, which may run off
    /// the main flow, hence the concurrent type.
    /// </summary>
    ConcurrentDictionary<String, FileEncryptionType> fileToEncryptionTypeMap;
    /// <summary>
    /// File lists per source. The keys are the current version folder name, the common product name
    /// and any keys returned by generatePlaceFirstFileList. Counting fills it and the copy steps
    /// read it.
    /// </summary>
    private Dictionary<string, List<string>>  dicLogFiles;
    private const string errorString = "An error occured while retriving system information.";
    private const int defaultSupportFileCount = 1;
    private const string encryptedProjectFileExtension = ".enc";
    /// <summary>
    /// Stays null when no device-log extraction was attempted. Otherwise it is true only when no
    /// processor and no device failed.
    /// </summary>
    private bool? isDeviceLogExtractionResultSuccessful = null;
    private double deviceLogExtractionTimeInSec;
    private double zipFileCreationTimeInSec;

    private string StatusText { get; set; }
    private int StatusPercent { get; set; }
    private uint NumberOfPreviousVersionLogs { get; set; }
    private bool IsOlderVersionsLogsRequired { get; set; }

    internal const string LiveProjectFolderName = "LIVE FILE - Connected DIRECTLY to Client System";
    internal const string EventLogsFileName = "EventLogs.evtx";
    /// <summary>
    /// Value of the copied counter just before device-log extraction starts, so the extraction's
    /// running completed count can be added to it as an absolute offset.
    /// </summary>
    private int fileCountBeforePorcessorLogExtraction;
    private ISupportFileConsumer consumer;
    private readonly string deviceLogFile;
    /// <summary>
    /// Older-version log file lists, keyed by the folder path relative to the parent of the app
    /// data directory. The copy step looks entries up by that same relative path.
    /// </summary>
    private ConcurrentDictionary<string, List<string>> logFilesByVersion;
    private const string eventSourceQuerySeperator = " or ";
    /// <summary>
    /// Same keying as logFilesByVersion, but for older-version transfer output folders.
    /// </summary>
    private ConcurrentDictionary<string, List<string>> transferLogFilesByVersion;
    private const string LogFolderName = "Logs";
    private const string TransferLogFolderName = @"TransferOutput\";
    private const string TransferLogFolderNameInSupportFile = @"Transfer Logs\";
    /// <summary>
    /// Matches a folder name ending in the product phrase followed by a version of two to four
    /// dot-separated numbers. The end anchor rejects names with anything after the version, and the
    /// 500 ms timeout bounds each match.
    /// </summary>
    public static readonly Regex belridorDesignerVersionRegex = new Regex(@"Belridor Designer \d+\.\d+(\.\d+){0,2}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500));
    private readonly string coreConfigurationFileName = ConfigAgent.MultipleInstanceConfigurationFileName;
    private readonly CancellationToken cancellationToken;
    #endregion

    #region Constructor

    /// <summary>
    /// Instances are built only through Create or a derived class. Reading the parameter and
    /// creating the temporary folders happens here, before any work starts.
    /// </summary>
    protected SupportFileProvider(ISupportFileConsumer consumer, SupportFileParameter supportFileProviderParameter,
        CancellationToken cancellationToken)
    {
      this.consumer = consumer;
      // Processor logs need a loaded project, so the request is dropped when ProjectModelView is
      // not initialized.
      includeProcessorLogs = supportFileProviderParameter.IncludeProcessorLogs && ProjectModelView.IsInitialized;
      includeSystemLogs = supportFileProviderParameter.IncludeSystemLogs;
      includeProjectLogs = supportFileProviderParameter.IncludeProjectLogs;
      fileFullName = supportFileProviderParameter.FileFullName;
      supportFileType = supportFileProviderParameter.SupportFileType;
      isFileNameGeneratedBySystem = supportFileProviderParameter.IsInPlaceFirstMode;
      includeSyncServiceFiles = supportFileProviderParameter.IsInPlaceFirstMode;
      processorToExtractDeviceLogs = supportFileProviderParameter.ProcessorsToExtractDeviceLogs;
      generatePlaceFirstFileList = supportFileProviderParameter.GeneratePlaceFirstFileList;

      // Must run after supportFileType is assigned above, because InitializeSettings decides from
      // it whether to create the encrypted folder.
      InitializeSettings();
      deviceLogFile = supportFileProviderParameter.TempDeviceLogsProjectFile;
      this.cancellationToken = cancellationToken;
    }
    #endregion

    #region Public Interface

    /// <summary>
    /// Runs the whole pipeline synchronously on the calling thread and reports only through the
    /// consumer. Nothing is returned.
    /// </summary>
    public static void Create(ISupportFileConsumer consumer, SupportFileParameter supportFileProviderParameter, CancellationToken cancellationToken = default)
    {
      // Checked before construction, so a null consumer throws before any temporary folder is
      // created.
      if (consumer == null)
      {
        throw new BelridorException(I18NStringKey.EOtherErrors_GenericError);
      }
      SupportFileProvider supportFileProvider = new SupportFileProvider(consumer, supportFileProviderParameter, cancellationToken);
      supportFileProvider.Start();
    }

    private static ILogger<SupportFileProvider> Log
    {
      get
      {
        return BelridorLogging<SupportFileProvider>.Log;
      }
    }

    /// <summary>
    /// Called back by the zip service for each progress event. The counter only moves when the
    /// entry name changes, and the method does nothing once Dispose has cleared the consumer.
    /// </summary>
    public void UpdateZipProgress(ZipProgressEventArgs pea)
    {
      if (!isDisposed)
      {
        if (zippedFileName != pea.Name)
        {
          copiedOrZippedSupportFileCount++;
          zippedFileName = pea.Name;
          this.StatusPercent = copiedOrZippedSupportFileCount * 100 / totalSupportFileCount;
          UpdateConsumer();
        }
      }
    }
    #endregion Public Interface

    #region Private methods
    /// <summary>
    /// The path getters are virtual, so a derived class can redirect where each source is read
    /// from.
    /// </summary>
    public virtual string GetApplicationLogDirectoryPath()
    {
      return GulliverCoreConfiguration.Instance.LogFileDirectory;
    }

    public virtual string GetProductsApplicationLogDirectoryPath()
    {
      // Two levels above the application log directory. For example, C:\Data\Prod\Ver\Logs gives
      // C:\Data\Prod.
      return Directory.GetParent(GetApplicationLogDirectoryPath()).Parent!.FullName;
    }

    public virtual string GetTransferLogDirectoryPath()
    {
      return GulliverCoreConfiguration.Instance.TransferLogFileDirectory;
    }

    public virtual string GetCommonProductLogPath(string commonProductName)
    {
      return Path.Combine(GetProductsApplicationLogDirectoryPath(), commonProductName, LogFolderName);
    }

    public virtual string GetPlaceFirstDirectoryPath()
    {
      return GulliverConfiguration.Instance.PlaceFirstDirectory;
    }

    public virtual string GetAppDataDirectory()
    {
      return GulliverCoreConfiguration.Instance.AppDataDirectory;
    }

    /// <summary>
    /// Resets the counters and state, then creates a fresh, uniquely named temporary folder and,
    /// for encrypted types, a sibling folder.
    /// </summary>
    private void InitializeSettings()
    {
      copiedOrZippedSupportFileCount = 0;
      totalSupportFileCount = 0;
      zippedFileName = "";
      arrTransferFiles = null;
      this.isDisposed = false;
      this.StatusPercent = 0;

      StatusText = ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextCreating);
      // The folder is created first and then given the long-path prefix, so every later path built
      // from tempLogFolder carries the prefix.
      tempLogFolder = longPathPrefix + Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Log " + Guid.NewGuid().ToString())).FullName;
      // In test mode a second, unprefixed folder replaces the one above as the working folder.
      if (UtilityFunctions.IsInTestMode)
      {
        tempLogFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Log " + Guid.NewGuid().ToString())).FullName;
      }
      // The sibling is named tempLogFolder plus "-encrypted". It stays null for unencrypted types,
      // and DeleteTempFolders checks the same condition before deleting it.
      encryptedTempLogFolder = supportFileType.IsEncrypted() ? Directory.CreateDirectory(tempLogFolder + "-encrypted").FullName : null;
      NumberOfPreviousVersionLogs = GulliverCoreConfiguration.Instance.NumberOfPreviousVersionLogs;
      // A configured count of zero turns off all collection of older-version logs, transfer logs
      // and configuration files.
      IsOlderVersionsLogsRequired = NumberOfPreviousVersionLogs != 0;
      dicLogFiles = new Dictionary<string, List<string>>();
      fileToEncryptionTypeMap = new ConcurrentDictionary<String, FileEncryptionType>();
    }

    /// <summary>
    /// Other version folders are found only when the app runs as a Windows package. It scans the
    /// siblings of the app data directory, keeps names the version regex matches and skips the
    /// current one. Otherwise the list is empty.
    /// </summary>
    private List<string> GetFilteredListOfLocalDirectoryPathsOfAllVersionsExcludingCurrentVersion()
    {
      List<string> directoryVersionMapping = new List<string>();
      if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
      {
        string parentDirectoryPath = Directory.GetParent(GetAppDataDirectory()).FullName;
        directoryVersionMapping.AddRange(Directory.GetDirectories(parentDirectoryPath)
          .Where(dir => belridorDesignerVersionRegex.IsMatch(Path.GetFileName(dir)))
          .Where(dir => !dir.Contains(GetAppDataDirectory()))
        );
      }
      // The regex guarantees two words before the version, so token 2 is the version. Sorting is
      // newest first and the first N are kept: folders 12.1, 12.3 and 11.9 with N = 2 give 12.3
      // and 12.1.
      directoryVersionMapping = directoryVersionMapping
          .Select(dir => (dir, Version: new Version(Path.GetFileName(dir).Split(" ")[2])))
          .OrderByDescending(tuple => tuple.Version)
          .Select(tuple => tuple.dir)
          .ToList();
      return directoryVersionMapping.Take((int)NumberOfPreviousVersionLogs).ToList();
    }

    private string GetBasePathForMSIX()
    {
      return Directory.GetParent(GetAppDataDirectory()).FullName;
    }

    /// <summary>
    /// Recursively lists every file under filePath, with the files of each folder before those of
    /// its subfolders. The long-path prefix is applied first, so the returned paths carry it
    /// outside test mode.
    /// </summary>
    private List<string> GenerateFileList(string filePath)
    {
      filePath = AdjustFileForLongPath(filePath);
      var arrFiles = new List<string>();
      bool isFolderEmpty = true;
      foreach (string file in Directory.GetFiles(filePath))
      {
        arrFiles.Add(file);
        isFolderEmpty = false;
      }

      // A folder with no files and no subfolders yields one entry, its path plus "/". File.Exists
      // is false for that entry, so RecursiveCopy counts it without copying.
      if (isFolderEmpty && Directory.GetDirectories(filePath).Length == 0)
      {
        arrFiles.Add(filePath + "/");
      }

      foreach (string fileDir in Directory.GetDirectories(filePath))
      {
        foreach (string file in GenerateFileList(fileDir))
        {
          arrFiles.Add(file);
        }
      }
      return arrFiles;
    }

    /// <summary>
    /// Any failure is logged and sent to the consumer as a file-creation error. The finally block
    /// always disposes and deletes the temporary folders, after success too. A type other than the
    /// two handled here only triggers that cleanup.
    /// </summary>
    internal void Start()
    {
      try
      {
        switch (supportFileType)
        {
          case SupportFileTypes.BelridorSupportFile:
            CreateBelridorSupportFile();
            break;
          case SupportFileTypes.CustomerSupportFile:
            CreateCustomerSupportFile();
            break;

        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex);
        consumer.OnError(ex, SupportFileError.ErrorCreatingFile, GetSupportFileCreationResult());
      }
      finally
      {
        Dispose();
        DeleteTempFolders();
      }
    }

    /// <summary>
    /// Both deletions are recursive. Only IOException is caught and logged; other exception types
    /// propagate out of Start's finally block.
    /// </summary>
    private void DeleteTempFolders()
    {
      try
      {
        Directory.Delete(tempLogFolder, true);
      }
      catch (IOException ex)
      {
        Log.LogError(ex);
      }

      if (supportFileType.IsEncrypted())
      {
        try
        {
          Directory.Delete(encryptedTempLogFolder, true);
        }
        catch (IOException ex)
        {
          Log.LogError(ex);
        }
      }
    }

    /// <summary>
    /// Cancellation is checked once here and again at the start of each later step. Counting must
    /// come first because it builds the lists the copy steps read, and encryption must follow
    /// copying because it enumerates the temporary folder.
    /// </summary>
    private void CreateBelridorSupportFile()
    {
      if (!cancellationToken.IsCancellationRequested)
      {
        Log.LogInformation(FeatureFlagTypeExtentionMethods.GetAllFeatureFlagValues());
        UpdateConsumer();
        SetAllFilesCount();
        CopyFilesToTempLocation();
        EncryptFiles();
        GenerateAndUploadBelridorSupportFile();
      }
    }

    /// <summary>
    /// This path has no counting of log folders and no encryption step: only the default count,
    /// processor logs and the zip.
    /// </summary>
    private void CreateCustomerSupportFile()
    {
      UpdateConsumer();
      SetCustomerSupportFilesCount();

      CopyProcessorLogs();
      GenerateCustomerSupportFile();
    }

    private void UpdateConsumer()
    {
      consumer.UpdateProgress(StatusPercent, StatusText);
    }

    /// <summary>
    /// The overloads store the new status text and/or percentage before sending, so later plain
    /// UpdateConsumer calls resend the latest values.
    /// </summary>
    private void UpdateConsumer(string statusText)
    {
      this.StatusText = statusText;
      UpdateConsumer();
    }
    private void UpdateConsumer(int statusPercent)
    {
      this.StatusPercent = statusPercent;
      UpdateConsumer();
    }
    private void UpdateConsumer(int statusPercent, string statusText)
    {
      this.StatusPercent = statusPercent;
      this.StatusText = statusText;
      UpdateConsumer();
    }

    /// <summary>
    /// Static setter, shared by every later instance. CopyProjectLogs uses these values whenever
    /// the live project gives no path and name.
    /// </summary>
    public static void InitializeProjectSavePath(string savePath, string fileName)
    {
      projectSavePath = savePath;
      projectFileName = fileName;
    }

    /// <summary>
    /// Each step checks cancellation on entry, so a cancel during one step skips all the steps
    /// after it.
    /// </summary>
    private void CopyFilesToTempLocation()
    {
      CopyTransferFiles();
      CopyProcessorLogs();
      CopyLogFiles();
      CopyConfigFile();
      CopyProjectLogs();
      CopySystemLogs();
      CopyDeviceLog();
      CopyEventLogs();
      CopySyncServiceFiles();
    }

    /// <summary>
    /// The temporary device-log file is copied in as DeviceLog.txt and then deleted at its source,
    /// so it can be packaged only once.
    /// </summary>
    private void CopyDeviceLog()
    {
      if (cancellationToken.IsCancellationRequested)
        return;
      if (deviceLogFile != null)
      {
        string destFileName = Path.Combine(tempLogFolder, "DeviceLog.txt");
        FileManager.Copy(deviceLogFile, destFileName);
        copiedOrZippedSupportFileCount++;
        FileManager.TryDelete(deviceLogFile);
      }
    }

    private void CopySystemLogs()
    {
      if (cancellationToken.IsCancellationRequested)
        return;

      // If system info collection throws, the error text and message are appended to the same
      // destination file, so the package still holds it. The counter is not increased in that
      // case.
      if (includeSystemLogs)
      {
        string destinationFile = Path.Combine(tempLogFolder, "SystemInformation.txt");
        try
        {
          UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextSysInfo));

          SystemInfoLogger.Log(destinationFile);
          copiedOrZippedSupportFileCount++;
        }
        catch (Exception ex)
        {
          using (StreamWriter sw = File.AppendText(destinationFile))
          {
            sw.WriteLine(errorString);
            sw.WriteLine(ex.Message);
          }
        }
      }
    }

    /// <summary>
    /// The current version's top-level folder in the package: the product phrase, the assembly
    /// version and the instance suffix. It is also the dicLogFiles key for current application
    /// logs.
    /// </summary>
    private static string GetVersionFolderName()
    {
      string assemblyVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();
      string belridorDesignerReleaseName = "Belridor Designer " + assemblyVersion + GulliverConfiguration.Instance.GetInstanceSuffix();
      return belridorDesignerReleaseName;
    }

    private void CopyTransferFiles()
    {
      if (cancellationToken.IsCancellationRequested)
        return;
      string transferLogFileDirectory = GetTransferLogDirectoryPath();
      // Current transfer logs go under the version folder in a "Transfer Logs" subfolder, using
      // the list SetAllFilesCount built.
      if (Directory.Exists(transferLogFileDirectory) && arrTransferFiles != null)
      {
        UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextTransLog));
        RecursiveCopy(arrTransferFiles, transferLogFileDirectory, Path.Combine(tempLogFolder, Path.Combine(GetVersionFolderName(), TransferLogFolderNameInSupportFile)));
      }

      if (IsOlderVersionsLogsRequired)
      {
        // Each older transfer-output folder is copied beside its relative parent. For example,
        // base\V\X\TransferOutput lands in temp\V\X\Transfer Logs. The indexer needs
        // SetFilesCountForOtherVersions to have recorded that same relative path; one it did not
        // record throws.
        GetFilteredListOfLocalDirectoryPathsOfAllVersionsExcludingCurrentVersion()
          .SelectMany(dir => Directory.GetDirectories(dir, TransferLogFolderName.TrimEnd(Path.DirectorySeparatorChar), SearchOption.AllDirectories))
          .ToList()
          .AsParallel()
          .ForAll(transferLogFileDirectory => 
          {
            string basePathForMSIX = GetBasePathForMSIX();
            string relativePath = GetRelativePath(transferLogFileDirectory, basePathForMSIX);

            string transferLogParentdirectory = Directory.GetParent(Path.Combine(tempLogFolder, relativePath)).FullName;
            RecursiveCopy(transferLogFilesByVersion[relativePath], transferLogFileDirectory, Path.Combine(transferLogParentdirectory, TransferLogFolderNameInSupportFile.TrimEnd(Path.DirectorySeparatorChar)));
          });
      }
    }

    /// <summary>
    /// Copies current application logs, then the common product logs, then older-version Logs
    /// folders. Each lands at its path relative to the app-data parent, so the package keeps the
    /// version structure.
    /// </summary>
    private void CopyLogFiles()
    {
      if (cancellationToken.IsCancellationRequested)
        return;
      Log.LogInformation("Support File Creation | Copying application log files");
      CopyApplicationLogFilesForAllDesignToolProducts();
      string commonProductName = GulliverConfiguration.Instance.GetProductTypeInstallerString(ProductType.Common);
      if (dicLogFiles.ContainsKey(commonProductName))
      {
        // Common product logs go to temp\<common name>\Logs. This is skipped when counting found
        // no such directory.
        RecursiveCopy(dicLogFiles[commonProductName], GetCommonProductLogPath(commonProductName), Path.Combine(tempLogFolder, commonProductName, LogFolderName));
      }
      if (IsOlderVersionsLogsRequired)
      {
        GetFilteredListOfLocalDirectoryPathsOfAllVersionsExcludingCurrentVersion().SelectMany(dir =>
          {
            return Directory.GetDirectories(dir, LogFolderName, SearchOption.AllDirectories);
          })
          .ToList()
          .AsParallel()
          .ForAll(logFileDirectory =>
           {
             var relativePath = GetRelativePath(logFileDirectory, GetBasePathForMSIX());
             Log.LogInformation("Relative path for copying old version logs: {RelativePath}", relativePath);
             // The list comes from logFilesByVersion, so the copy is limited to the files that
             // were counted, and the lookup has the same precondition as the transfer-log copy.
             RecursiveCopy(logFilesByVersion[relativePath], logFileDirectory, Path.Combine(tempLogFolder, relativePath));
           });
      }
    }

    private void CopyApplicationLogFilesForAllDesignToolProducts()
    {
      // Failures are logged and swallowed here, so one unreadable log folder does not stop the
      // other sources from being copied.
      try
      {
        string logFileDirectory = GetApplicationLogDirectoryPath();
        var versionFolderName = GetVersionFolderName();

        if (Directory.Exists(logFileDirectory) && dicLogFiles.ContainsKey(versionFolderName) && dicLogFiles[versionFolderName] != null)
        {
          UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextAppLog));
          RecursiveCopy(dicLogFiles[versionFolderName], logFileDirectory, Path.Combine(tempLogFolder, versionFolderName, LogFolderName));
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "Support File Creation | An error occurred while copying all product logs to support file");
      }
    }

    private void CopyConfigFile()
    {
      if (cancellationToken.IsCancellationRequested)
        return;

      // An empty or missing path skips the current configuration, but older-version configurations
      // below are still collected.
      var latestConfigPath = GulliverConfiguration.Instance.ConfigAgent.ConfigFilePath;

      if (!String.IsNullOrEmpty(latestConfigPath))
      {
        UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextCore));

        string versionFolderPath = Path.Combine(tempLogFolder, GetVersionFolderName());
        if (!Directory.Exists(versionFolderPath))
        {
          Directory.CreateDirectory(versionFolderPath);
        }
        FileManager.Copy(latestConfigPath, Path.Combine(versionFolderPath, coreConfigurationFileName));
        copiedOrZippedSupportFileCount++;
      }
      CopyConfigFileForOldVersion();
    }

    /// <summary>
    /// Copies every file named like the core configuration file found anywhere under each kept
    /// older version folder. Each goes to its matching relative folder, and any file already at the
    /// destination is removed first.
    /// </summary>
    private void CopyConfigFileForOldVersion()
    {
      if (cancellationToken.IsCancellationRequested || !IsOlderVersionsLogsRequired)
        return;

      GetFilteredListOfLocalDirectoryPathsOfAllVersionsExcludingCurrentVersion().SelectMany(dir =>
        {
          return Directory.GetFiles(dir, coreConfigurationFileName, SearchOption.AllDirectories);
        })
        .ToList()
        .AsParallel()
        .ForAll(filePath =>
          {
            var dirName = Path.GetDirectoryName(filePath);
            var basePathForMSIX = GetBasePathForMSIX();
            var relativePath = GetRelativePath(dirName!, basePathForMSIX);
            var directoryName = Path.Combine(tempLogFolder, relativePath);
            if (!Directory.Exists(directoryName))
            {
              Directory.CreateDirectory(directoryName);
            }

            var destinationFile = Path.Combine(directoryName, coreConfigurationFileName);
            if (File.Exists(destinationFile))
            {
              FileManager.TryDelete(destinationFile);
            }
            FileManager.Copy(filePath, destinationFile);
            Interlocked.Increment(ref copiedOrZippedSupportFileCount);
          });
    }

    /// <summary>
    /// The sync-service directory is read before the cancellation check. Both lists are copied
    /// under temp\&lt;common name&gt;\PF.
    /// </summary>
    private void CopySyncServiceFiles()
    {
      var placeFirstDirectory = GetPlaceFirstDirectoryPath();
      if (cancellationToken.IsCancellationRequested || !includeSyncServiceFiles)
        return;

      var destinationDirectory = Path.Combine( tempLogFolder, GulliverConfiguration.Instance.GetProductTypeInstallerString(ProductType.Common), "PF");

      if (dicLogFiles.TryGetValue("PF", out var placeFirstFiles) && placeFirstFiles.Count > 0)
      {
        UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.SyncService_ExportingConfiguration));
        RecursiveCopy(placeFirstFiles, placeFirstDirectory, destinationDirectory);
      }

      if (dicLogFiles.TryGetValue("myRoomXC", out var myRoomXCSyncServiceFiles) && myRoomXCSyncServiceFiles.Count > 0)
      {
        // Files of this second key are copied in parallel straight into the destination folder,
        // without their subfolders. Files with the same name overwrite each other, since the copy
        // uses overwrite true.
        myRoomXCSyncServiceFiles.AsParallel().ForAll(file => CopyMyRoomXCSyncServiceFiles(file, destinationDirectory));
      }
    }

    private void CopyMyRoomXCSyncServiceFiles(string file, string destinationDirectory)
    {
      if (cancellationToken.IsCancellationRequested)
        return;

      if (File.Exists(file))
      {
        var destinationInfo = new FileInfo(file.Replace(Path.GetDirectoryName(file)!, destinationDirectory));
        if (!Directory.Exists(destinationInfo.DirectoryName))
        {
          Directory.CreateDirectory(destinationInfo.DirectoryName!);
        }

        FileManager.Copy(file, destinationInfo.FullName, true);
        Interlocked.Increment(ref copiedOrZippedSupportFileCount);
      }
      // Progress is sent even when the file was missing and nothing was counted.
      var statusPercent = copiedOrZippedSupportFileCount * 100 / totalSupportFileCount;
      UpdateConsumer(statusPercent);
    }

    /// <summary>
    /// Chooses which project file to copy: the live project's path and name when a project is
    /// loaded, otherwise the stored static values. In system-generated-name mode the project's name
    /// plus the save extension is used.
    /// </summary>
    private void CopyProjectLogs()
    {
      bool isExportedAgainInPlaceFirst = false;
      if (cancellationToken.IsCancellationRequested)
        return;

      if (includeProjectLogs)
      {
        UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextProjFiles));
        string tempProjectSavePath = projectSavePath;
        if (ProjectModelView.IsInitialized
            && !string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath)
            && !string.IsNullOrEmpty(ProjectModelView.GetInstance.CurrentFileName))
        {
          tempProjectSavePath = ProjectModelView.GetInstance.ProjectSavePath;
          projectFileName = isFileNameGeneratedBySystem ? ProjectModelView.GetInstance.Name + (GulliverConfiguration.Instance.SaveFileExtension) : ProjectModelView.GetInstance.CurrentFileName;
        }

        // When the chosen path is not an existing file in system-generated-name mode, the project
        // is exported to the path plus "_temp". That copy is flagged for deletion once packaged.
        if (isFileNameGeneratedBySystem && !string.IsNullOrEmpty(tempProjectSavePath) && !File.Exists(tempProjectSavePath))
        {
          tempProjectSavePath = tempProjectSavePath + "_temp";
          
          if (!Directory.Exists(Path.GetDirectoryName(tempProjectSavePath)))
          {
            Directory.CreateDirectory(Path.GetDirectoryName(tempProjectSavePath)!);
          }
          ProjectFileManager.ExportProject(tempProjectSavePath);
          isExportedAgainInPlaceFirst = true;
        }

        CopyProjectLogs(isExportedAgainInPlaceFirst, tempProjectSavePath);
        // One count is added whether or not a project file was actually found, matching the single
        // count reserved in SetAllFilesCount.
        copiedOrZippedSupportFileCount++;
      }
    }

    /// <summary>
    /// Copies the raw file into the live-project folder for every product type but one. It then
    /// writes the package copy at the root: a plain copy in test mode, otherwise one produced by
    /// SupportFileGenerator.
    /// </summary>
    private void CopyProjectLogs(bool isExportedAgainInPlaceFirst, string tempProjectSavePath)
    {
      if (!cancellationToken.IsCancellationRequested)
      {
        if (File.Exists(tempProjectSavePath))
        {
          if (GulliverConfiguration.Instance.ProductType != ProductType.PlaceFirst)
          {
            var liveProjectFolderPath = Path.Combine(tempLogFolder, LiveProjectFolderName);
            Directory.CreateDirectory(liveProjectFolderPath);
            FileManager.Copy(tempProjectSavePath, Path.Combine(liveProjectFolderPath, projectFileName));
          }

          if (DomainObjectUtilities.IsInTestMode)
          {
            FileManager.Copy(tempProjectSavePath, Path.Combine(tempLogFolder, projectFileName));
          }
          else
          {
            SupportFileGenerator.CreateSupportProjectFile(tempLogFolder, projectFileName);
          }
          // An exported temporary copy is deleted along with its folder. The folder delete is not
          // recursive, so it only succeeds if the folder is now empty.
          if (isExportedAgainInPlaceFirst)
          {
            FileManager.TryDelete(tempProjectSavePath);
            DeleteDirectory(Path.GetDirectoryName(tempProjectSavePath));
          }
        }
      }
    }

    /// <summary>
    /// Failures, such as a folder that is not empty, are logged instead of thrown.
    /// </summary>
    private static void DeleteDirectory(string directory)
    {
      try
      {
        Directory.Delete(directory);
      }
      catch (Exception ex)
      {
        Log.LogError(ex);
      }
    }

    /// <summary>
    /// Blocks until broker provisioning finishes, then runs device-log extraction and the processor
    /// log download in that order, all synchronously.
    /// </summary>
    internal void CopyProcessorLogs()
    {
      if (cancellationToken.IsCancellationRequested)
        return;
      if (includeProcessorLogs)
      {
        List<ProcessorModelView> processors = GetListOfProcessorsForFetchingLogs();
        BrokerProvisioningManager.Instance.ValidateAndProvisionBrokersAsync(processors, cancellationToken).Wait();
        CreateDeviceLogsAndShowWarningForFailedProcessor();
        DownloadProcessorLogs(processors);
      }
    }

    public virtual void CreateDeviceLogsAndShowWarningForFailedProcessor()
    {
      // Runs only when the parameter named processors for device logs. The two event handlers
      // adjust the progress counters while the synchronous call runs, and they are removed right
      // after it.
      if (processorToExtractDeviceLogs?.Count > 0)
      {
        fileCountBeforePorcessorLogExtraction = copiedOrZippedSupportFileCount;
        UpdateConsumer(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ETransferOutput_LogHelpTextProcLogs));
        Stopwatch stopwatch = Stopwatch.StartNew();
        var extractDeviceLogManager = new ExtractDeviceLogManager();
        extractDeviceLogManager.OnTotalLogFileCountReceived += UpdateTotalSupportFileCountWithDeviceLogsCount;
        extractDeviceLogManager.OnCompletedLogFileCountUpdated += UpdateCompletedDeviceLogFileCount;
        var failedProcessors = extractDeviceLogManager.SendCommandToCreateDeviceLog(processorToExtractDeviceLogs, out var failedDevices);
        extractDeviceLogManager.OnCompletedLogFileCountUpdated -= UpdateCompletedDeviceLogFileCount;
        extractDeviceLogManager.OnTotalLogFileCountReceived -= UpdateTotalSupportFileCountWithDeviceLogsCount;
        stopwatch.Stop();
        deviceLogExtractionTimeInSec = Math.Round(stopwatch.ElapsedMilliseconds / 1000.0, 3);
        // Stays false if even one processor or device failed. The elapsed time is kept in seconds
        // rounded to three decimals, so 1234 ms gives 1.234.
        isDeviceLogExtractionResultSuccessful = !failedProcessors.Any() && !failedDevices.Any();

        DisplayWarningForFailedProcessor(failedProcessors, failedDevices);
      }
    }

    /// <summary>
    /// Device-log counts arrive during extraction, so the denominator grows mid-run and the
    /// percentage can drop back.
    /// </summary>
    private void UpdateTotalSupportFileCountWithDeviceLogsCount(int totalNoOfDeviceLogs)
    {
      totalSupportFileCount += totalNoOfDeviceLogs;
    }

    /// <summary>
    /// The completed count is absolute, not a delta. For example, a baseline of 20 with 5 completed
    /// gives 25, which is 50 percent of a total of 50.
    /// </summary>
    private void UpdateCompletedDeviceLogFileCount(int completedNoOfDeviceLogs)
    {
      copiedOrZippedSupportFileCount = fileCountBeforePorcessorLogExtraction + completedNoOfDeviceLogs;
      UpdateConsumer(copiedOrZippedSupportFileCount * 100 / totalSupportFileCount);
    }

    public virtual void DownloadProcessorLogs(List<ProcessorModelView> processorModelViews)
    {
      // The manager is disposed when the method ends. The handlers are wired only around the
      // synchronous download call, so events during it update progress and the encryption map.
      using var processorLogsDownloadManager = new ProcessorLogsDownloadManager();
      SubscribeDownloadManagerUpdates(processorLogsDownloadManager);
      processorLogsDownloadManager.DownloadProcessorLogs(processorModelViews, supportFileType, tempLogFolder, cancellationToken);
      UnsubscribeDownloadManagerUpdates(processorLogsDownloadManager);
    }

    /// <summary>
    /// Builds one warning listing failed processors and then failed devices, each as bulleted full
    /// paths under a localized heading. It shows the warning on the application dispatcher only
    /// when at least one list is non-empty.
    /// </summary>
    private static void DisplayWarningForFailedProcessor(IEnumerable<ProcessorModelView> failedProcessors, IEnumerable<DomainObjectModelViewBase> failedDevices)
    {
      IBelridorI18NReaderInstance belridorI18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
      string failedProcessorsJoined = null;
      string failedDevicesJoined = null;
      string format = Environment.NewLine + ReportDocumentConstants.BulletString + " {0}";

      if (failedProcessors.Any())
      {
        failedProcessorsJoined = belridorI18NReaderInstance.GetString(I18NStringKey.Common_Processor)
                                 + belridorI18NReaderInstance.GetString(I18NStringKey.GeneralCommStrings_SemiColon);
        failedProcessors.ForEach(p =>
          failedProcessorsJoined += string.Format(format, p.FullPathWithoutAreaWithAngleSeparator));
        failedProcessorsJoined += Environment.NewLine;
      }

      if (failedDevices.Any())
      {
        failedDevicesJoined = Environment.NewLine;
        failedDevicesJoined += belridorI18NReaderInstance.GetString(I18NStringKey.HELP_Common_Devices)
                               + belridorI18NReaderInstance.GetString(I18NStringKey.GeneralCommStrings_SemiColon);
        failedDevices.ForEach(d => failedDevicesJoined += string.Format(format, d.FullPathWithoutAreaWithAngleSeparator));
      }

      string allDeviceList = failedProcessorsJoined + failedDevicesJoined;

      if (!string.IsNullOrEmpty(allDeviceList))
      {
        UtilityFunctions.RunOnApplicationDispatcher(() =>
        {
          Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowWarning(
            belridorI18NReaderInstance.GetString(I18NStringKey.ETransferOutput_LogHelpTextDevicesOffline, allDeviceList), 600);
        });
      }
    }

    private void OnProcessorLogsDownloadStarted()
    {
      UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ELogExport_Uploading));
    }

    private void OnProcessorLogsDownloadSuccess(string procSupportFile)
    {
      Log.LogInformation("Support File Creation | Processor logs downloaded successfully.");

      // Marks the downloaded processor package to be copied as is during encryption. GetOrAdd
      // keeps the first type recorded for a path.
      fileToEncryptionTypeMap.GetOrAdd(procSupportFile, FileEncryptionType.CopyFile);
    }

    private void OnProcessorLogsDownloadComplete()
    {
      // One count per finished processor download, matching the one count per eligible processor
      // that was reserved.
      copiedOrZippedSupportFileCount++;
      UpdateConsumer(copiedOrZippedSupportFileCount * 100 / totalSupportFileCount, ProjectModelView.GetI18NString(I18NStringKey.ELogExport_Uploading));
    }

    private void OnMetaDataFileCreation(string metaDataFile)
    {
      // Metadata files are still encrypted by EncryptFile, but their metadata entry records this
      // type.
      fileToEncryptionTypeMap.GetOrAdd(metaDataFile, FileEncryptionType.MetaDataFile);
    }

    private void SubscribeDownloadManagerUpdates(ProcessorLogsDownloadManager processorLogsDownloadManager)
    {
      processorLogsDownloadManager.ProcessorLogsDownloadStarted += OnProcessorLogsDownloadStarted;
      processorLogsDownloadManager.ProcessorLogsDownloadSuccess += OnProcessorLogsDownloadSuccess;
      processorLogsDownloadManager.ProcessorLogsDownloadComplete += OnProcessorLogsDownloadComplete;
      processorLogsDownloadManager.MetaDataFileCreation += OnMetaDataFileCreation;
    }

    private void UnsubscribeDownloadManagerUpdates(ProcessorLogsDownloadManager processorLogsDownloadManager)
    {
      processorLogsDownloadManager.ProcessorLogsDownloadStarted -= OnProcessorLogsDownloadStarted;
      processorLogsDownloadManager.ProcessorLogsDownloadSuccess -= OnProcessorLogsDownloadSuccess;
      processorLogsDownloadManager.ProcessorLogsDownloadComplete -= OnProcessorLogsDownloadComplete;
      processorLogsDownloadManager.MetaDataFileCreation -= OnMetaDataFileCreation;
    }

    private static bool CanFetchProcessorLogs(ProcessorModelView processorModelView)
    {
      return (processorModelView.IPAddress != null && processorModelView.IPAddress.ToString() != "0.0.0.0"
                                                   && processorModelView.IsActivated);
    }

    /// <summary>
    /// Must use the same filter as GetListOfProcessorsForFetchingLogs, so the reserved counts match
    /// the downloads that complete. It returns 0 for the excluded product type.
    /// </summary>
    private static int GetTotalNumberOfProcessor()
    {
      int totalCount = 0;
      if (GulliverConfiguration.Instance.ProductType != ProductType.Vive)
      {
        foreach (ProcessorSystemModelView processorSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
        {
          foreach (ProcessorModelView processor in processorSystem.ProcessorModelViewCollection)
          {
            if (CanFetchProcessorLogs(processor))
              totalCount++;
          }
        }
      }
      return totalCount;
    }

    private static List<ProcessorModelView> GetListOfProcessorsForFetchingLogs()
    {
      var processors = new List<ProcessorModelView>();
      if (GulliverConfiguration.Instance.ProductType != ProductType.Vive)
      {
        foreach (ProcessorSystemModelView processorSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
        {
          foreach (ProcessorModelView processor in processorSystem.ProcessorModelViewCollection)
          {
            if (CanFetchProcessorLogs(processor))
              processors.Add(processor);
          }
        }
      }
      return processors;
    }

    /// <summary>
    /// Exports only critical and error entries (Levels 1 and 2) from the listed .NET providers. The
    /// window covers the last configured number of hours in UTC. The file is written to the package
    /// root with messages in the current culture.
    /// </summary>
    private void CopyEventLogs()
    {
      if (cancellationToken.IsCancellationRequested)
        return;
      try
      {
        UpdateConsumer(ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextEventLogs));
        var start = DateTime.UtcNow.AddHours(-GulliverConfiguration.Instance.EventLogsTimeInterval);
        var end = DateTime.UtcNow;
        List<string> eventSources = new List<string>() { ".NET Runtime", ".NET Runtime Optimization Service", "Microsoft-Windows-DotNETRuntime", "Microsoft-Windows-DotNETRuntimeRundown" };
        string providerFilter = string.Join(eventSourceQuerySeperator,
                        eventSources.Select(x => "@Name='" + x + "'").ToList());
        var fileName = Path.Combine(tempLogFolder, EventLogsFileName);
        // The comparison signs are XML-escaped inside the query. The window is widened to whole
        // seconds, starting at .000 and ending at .999.
        var query = "<QueryList><Query Id=\"0\" Path=\"Application\">" +
                    $"<Select Path=\"Application\">*[System[Provider[{providerFilter}" +
                    $"] and (Level=1  or Level=2) and TimeCreated[@SystemTime&gt;='{start.ToString("yyyy-MM-dd")}T{start.ToString("HH:mm:ss")}.000Z' " +
                    $"and @SystemTime&lt;='{end.ToString("yyyy-MM-dd")}T{end.ToString("HH:mm:ss")}.999Z']]]</Select>" +
                    "</Query></QueryList>";
        var session = new EventLogSession();
        session.ExportLogAndMessages("Application", PathType.FilePath, query, fileName,
                                   false, I18NConfiguration.CurrentCulture);
        // Success adds two to the counter and failure adds one, so a failed export is logged and
        // the package is still built.
        copiedOrZippedSupportFileCount++;
        copiedOrZippedSupportFileCount++;
      }
      catch (Exception ex)
      {
        Log.LogError(ex);
        copiedOrZippedSupportFileCount++;
      }
    }

    /// <summary>
    /// Copies the listed files in parallel, keeping their place below origDir under destDir, with
    /// overwrite on. Entries that are not files add 2 to the counter. Progress is sent after every
    /// entry, from the worker threads.
    /// </summary>
    private void RecursiveCopy(List<string> arrFiles, string origDir, string destDir)
    {
      IList<string> adjustedFileListForLongPaths = AdjustFileListForLongPaths(arrFiles);
      origDir = AdjustFileForLongPath(origDir);
      destDir = AdjustFileForLongPath(destDir);

      if (!Directory.Exists(destDir))
        Directory.CreateDirectory(destDir);

      adjustedFileListForLongPaths.AsParallel().ForAll(file =>
      {
        if (File.Exists(file))
        {
          // Every occurrence of origDir in the path is replaced, so both sides must have been
          // prefixed the same way, which the lines above do.
          FileInfo destFile = new FileInfo(file.Replace(origDir, destDir));
          if (!Directory.Exists(destFile.DirectoryName))
            Directory.CreateDirectory(destFile.DirectoryName);

          FileManager.Copy(file, destFile.FullName, true);
          Interlocked.Increment(ref copiedOrZippedSupportFileCount);
        }
        else
        {
          Interlocked.Add(ref copiedOrZippedSupportFileCount, 2);
        }
        UpdateConsumer(copiedOrZippedSupportFileCount * 100 / totalSupportFileCount);
      });
    }


    private IList<string> AdjustFileListForLongPaths(IList<string> arrFiles)
    {
      IList<string> adjustedFileListForLongPaths = new List<string>();
      foreach (var file in arrFiles)
      {
        adjustedFileListForLongPaths.Add(AdjustFileForLongPath(file));
      }

      return adjustedFileListForLongPaths;
    }

    /// <summary>
    /// Adds the prefix unless in test mode or already present. It can be applied repeatedly without
    /// doubling the prefix.
    /// </summary>
    private string AdjustFileForLongPath(string file)
    {
      if (!UtilityFunctions.IsInTestMode && !file.StartsWith(longPathPrefix))
      {
        return longPathPrefix + file;
      }
      return file;
    }

    private void GenerateAndUploadBelridorSupportFile()
    {
      // The upload only runs if the zip was built and validated. It blocks on the task's Result.
      // When cancelled, OnComplete is still called, with a null upload result.
      if (CreateZipFile())
      { 
        SupportFileUploadResult result = null;
        if (!cancellationToken.IsCancellationRequested)
        {
          consumer.OnUploadStarted();
          result = UploadSupportFile(fileFullName)?.Result;
        }
        consumer.OnComplete(fileFullName, GetSupportFileCreationResult(), result);
      }
    }

    /// <summary>
    /// This generates local support file on the system without uploading it to cloud
    /// </summary>
    private void GenerateCustomerSupportFile()
    {
      if (CreateZipFile())
      {
        consumer.OnCustomerFileGenerationComplete(fileFullName);
      }
    }

    /// <summary>
    /// Zips the encrypted folder for encrypted types and the plain one otherwise. It tries at most
    /// twice, deleting any earlier output first. If validation fails both times it throws, and the
    /// catch turns that into a consumer error and false.
    /// </summary>
    private bool CreateZipFile()
    {
      var stopWatch = Stopwatch.StartNew();
      try
      {
        string statusMessage = supportFileType == SupportFileTypes.BelridorSupportFile ?
                               ProjectModelView.GetI18NString(I18NStringKey.ETransferOutput_LogHelpTextCreating) :
                               ProjectModelView.GetI18NString(I18NStringKey.LogExport_Encrypting);
        UpdateConsumer(statusMessage);

        IZipService zipService = Singleton<ZipServiceProvider>.Instance.GetZipProvider();

        //Retrying Creating Zip File if validation fails
        int retryCount = 2;
        while (retryCount > 0)
        {
          if (cancellationToken.IsCancellationRequested)
          {
            // Cancellation returns false without reporting an error and without recording a zip
            // time.
            return false;
          }
          if (File.Exists(fileFullName))
          {
            FileManager.TryDelete(fileFullName);
          }

          zipService.ZipWithProgressBar(supportFileType.IsEncrypted() ? encryptedTempLogFolder : tempLogFolder, fileFullName,
            UpdateZipProgress);
          if (zipService.IsZipValid(fileFullName))
          {
            stopWatch.Stop();
            // Zip time is kept in seconds to three decimals in both the success and failure
            // branches, so the creation result always carries it.
            zipFileCreationTimeInSec = Math.Round(stopWatch.ElapsedMilliseconds / 1000.0, 3);
            return true;
          }
          retryCount--;
        }

        throw new BelridorException(I18NStringKey.ETransferOutput_UploadFailed);
      }
      catch (Exception ex)
      {
        stopWatch.Stop();
        zipFileCreationTimeInSec = Math.Round(stopWatch.ElapsedMilliseconds / 1000.0, 3);
        consumer.OnError(ex, SupportFileError.ErrorCreatingFile, GetSupportFileCreationResult());
        return false;
      }
    }

    /// <summary>
    /// Walks every file in the temporary folder. Log files, the helper text and event log exports
    /// are copied unencrypted. Every other file is encrypted with the loaded public key and gets a
    /// metadata entry, and the collection is then written into the encrypted folder.
    /// </summary>
    private void EncryptFiles()
    {
      SecurityMetaDataCollection securityMetaDataCollection = new SecurityMetaDataCollection();

      var fileList = GenerateFileList(tempLogFolder);
      var publicKeyParams = PublicKeyLoader.PublicKey;
      foreach (var file in fileList)
      {
        // A cancel returns before the metadata is written, so the encrypted folder is left
        // incomplete. The zip step then sees the same cancel and stops.
        if (cancellationToken.IsCancellationRequested)
          return;
          
        if (file.EndsWith(logFileExtension) || file.EndsWith("Support file helper.txt") || file.EndsWith(eventogFileExtension))
        {
          CopyLogFileToEncryptedDirectory(file);
          continue;
        }

        SecurityMetaData encryptedFileData = EncryptFile(file, publicKeyParams);
        securityMetaDataCollection.AddSecurityMetaData(encryptedFileData);
      }
      securityMetaDataCollection.Write(encryptedTempLogFolder);
    }

    private void CopyLogFileToEncryptedDirectory(string fileName)
    {
      // The mirrored path is built by replacing the temporary root with the encrypted root, so
      // subfolders keep their layout.
      var destinationPath = fileName.Replace(tempLogFolder, encryptedTempLogFolder);
      var destinationFolder = Path.GetDirectoryName(destinationPath);
      if (!string.IsNullOrEmpty(destinationFolder))
      {
        Directory.CreateDirectory(destinationFolder);
      }

      Belridor.Gulliver.CoreInfrastructure.FileManager.Copy(fileName, destinationPath);
    }

    /// <summary>
    /// Each encrypted file gets its own IV and key, which are stored in its metadata. Errors are
    /// logged, and the partly filled metadata is still returned and added to the collection.
    /// </summary>
    private SecurityMetaData EncryptFile(string fileName, RSAParameters publicKeyParams)
    {
      var securityMetaData = new SecurityMetaData();
      try
      {
        var destinationFileFullName = fileName.Replace(tempLogFolder, encryptedTempLogFolder);
        destinationFileFullName = AppendEncryptedFileExtensionIfRequired(destinationFileFullName, securityMetaData);
        FileEncryptionType encryptionType = FileEncryptionType.EncryptedFile;
        // Without an entry from the processor-download events the file defaults to full
        // encryption. A CopyFile entry copies it as is, and DoNothing writes nothing but still
        // records an entry.
        if (fileToEncryptionTypeMap.ContainsKey(fileName))
          encryptionType = fileToEncryptionTypeMap[fileName];

        switch (encryptionType)
        {
          case FileEncryptionType.EncryptedFile:
          case FileEncryptionType.MetaDataFile:
            IFileEncrypter encrypter = new FileEncrypter(publicKeyParams,
              fileName, destinationFileFullName);

            encrypter.EncryptFile();
            securityMetaData.IV = encrypter.IV;
            securityMetaData.Key = encrypter.Key;
            break;

          case FileEncryptionType.CopyFile:
            Log.LogInformation("Support File Creation | Encrypting processor logs. File name is {FileName}", fileName);
            FileManager.Copy(fileName, destinationFileFullName);
            break;

          case FileEncryptionType.DoNothing:
            break;
        }

        // Stored relative to the encrypted root, so the metadata stays valid wherever the package
        // is unpacked.
        var relativeFile = GetRelativePath(destinationFileFullName, encryptedTempLogFolder);
        securityMetaData.Type = encryptionType;
        securityMetaData.Filename = relativeFile;
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "Error While encrypting the file {FileName}", fileName);
      }
      return securityMetaData;
    }

    /// <summary>
    /// Only a file whose name equals projectFileName, in any subfolder, gets ".enc" appended and
    /// its original name recorded. For example, Plan.dat becomes Plan.dat.enc.
    /// </summary>
    private string AppendEncryptedFileExtensionIfRequired(string encryptedFileFullPath, SecurityMetaData metaData)
    {
      string fileName = Path.GetFileName(encryptedFileFullPath);
      if (fileName == projectFileName)
      {
        encryptedFileFullPath += encryptedProjectFileExtension;
        metaData.OriginalName = fileName;
      }
      return encryptedFileFullPath;
    }


    /// <summary>
    /// A snapshot of the device-log result and the two timings, taken at the moment an error or
    /// completion is reported.
    /// </summary>
    private SupportFileCreationResult GetSupportFileCreationResult()
    {
      return new SupportFileCreationResult
      {
        IsDeviceLogExtractionResultSuccessful = isDeviceLogExtractionResultSuccessful,
        DeviceLogExtractionTimeInSec = deviceLogExtractionTimeInSec,
        ZipFileCreationTimeInSec = zipFileCreationTimeInSec
      };
    }

    // Uploads the support file to the cloud
    private async Task<SupportFileUploadResult> UploadSupportFile(string filePath)
    {
      // Tries the primary upload URL first and falls back to the legacy one. An invalid legacy DTO
      // returns a result with IsUploaded false and no error. A legacy-path exception is reported
      // as an upload error, and the progress handlers are always removed.
      var supportFileUploadResult = new SupportFileUploadResult();
      IFileUploadService fileUploadService = null;
      try
      {
        fileUploadService = CommonServicesContainer.GetFileUploadService();
        fileUploadService.UploadProgressChanged += FileUploadService_UploadProgressChanged;
        fileUploadService.UploadCompleted += FileUploadService_UploadCompleted;

        if (await TryUploadSupportFileAsync(fileUploadService, filePath, supportFileUploadResult))
          return supportFileUploadResult;

        var iotSupportFileUploadDtoLegacy = await GetLegacyIoTSupportFileUploadDto();
        if (IsValidUploadDto(iotSupportFileUploadDtoLegacy))
        {
          supportFileUploadResult.TrackerCode = iotSupportFileUploadDtoLegacy.TrackerCode;
          await fileUploadService.UploadFileAsync(iotSupportFileUploadDtoLegacy.UploadUrl, filePath, cancellationToken);
          supportFileUploadResult.IsUploaded = true;
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "Exception occurred while uploading support file");
        consumer.OnError(ex, SupportFileError.ErrorUploadingFile, GetSupportFileCreationResult());
      }
      finally
      {
        if (fileUploadService != null)
        {
          fileUploadService.UploadProgressChanged -= FileUploadService_UploadProgressChanged;
          fileUploadService.UploadCompleted -= FileUploadService_UploadCompleted;
        }
      }

      return supportFileUploadResult;
    }

    /// <summary>
    /// Returns false, so the caller falls back, on an invalid DTO or on any exception while not
    /// cancelled. Once cancellation is requested the exception escapes to UploadSupportFile, which
    /// reports it.
    /// </summary>
    private async Task<bool> TryUploadSupportFileAsync(IFileUploadService fileUploadService, string filePath, SupportFileUploadResult supportFileUploadResult)
    {
      try
      {
        var iotSupportFileUploadDto = await GetIoTSupportFileUploadDto();
        if (!IsValidUploadDto(iotSupportFileUploadDto))
        {
          Log.LogWarning("Support file upload details for the primary upload URL are invalid. Falling back to the legacy upload URL");
          return false;
        }

        await fileUploadService.UploadFileAsync(iotSupportFileUploadDto.UploadUrl, filePath, cancellationToken);
        supportFileUploadResult.TrackerCode = iotSupportFileUploadDto.TrackerCode;
        supportFileUploadResult.IsUploaded = true;
        return true;
      }
      catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
      {
        Log.LogWarning(ex, "Failed to upload support file to the primary upload URL. Falling back to the legacy upload URL");
        return false;
      }
    }

    private static bool IsValidUploadDto(IoTSupportFileUploadDto iotSupportFileUploadDto)
    {
      // A DTO is usable only when it is non-null and has both a tracker code and an upload URL.
      return iotSupportFileUploadDto != null && !string.IsNullOrEmpty(iotSupportFileUploadDto.TrackerCode) &&
      !string.IsNullOrEmpty(iotSupportFileUploadDto.UploadUrl);
    }

    private void FileUploadService_UploadCompleted(object sender, ProgressChangedEvent e)
    {
      // Completion and progress events both forward the service's percentage with a fixed English
      // status text.
      consumer.UpdateProgress(e.Percentage, "Uploading support file...");
    }

    private void FileUploadService_UploadProgressChanged(object sender, ProgressChangedEvent e)
    {
      consumer.UpdateProgress(e.Percentage, "Uploading support file...");
    }

    private async Task<IoTSupportFileUploadDto> GetLegacyIoTSupportFileUploadDto()
    {
      var iotSupportFileUploadApiService = TelsaTraContainer.GetIotSupportFileUploadApiService();
      return await iotSupportFileUploadApiService.GetLegacySupportFileUploadMetaData(cancellationToken);
    }

    private async Task<IoTSupportFileUploadDto> GetIoTSupportFileUploadDto()
    {
      var iotSupportFileUploadApiService = TelsaTraContainer.GetIotSupportFileUploadApiService();
      return await iotSupportFileUploadApiService.GetSupportFileUploadMetaData(cancellationToken);
    }

    /// <summary>
    /// Scans the kept older versions for Logs and transfer-output folders and stores their file
    /// lists by relative path for the copy steps. It adds all of them, plus each found
    /// configuration file, to the total. Configuration files are only counted; their copy step
    /// lists them again.
    /// </summary>
    private void SetFilesCountForOtherVersions()
    {
      logFilesByVersion = new ConcurrentDictionary<string, List<string>>();
      var basePath = GetBasePathForMSIX();
      var versionDirectories = GetFilteredListOfLocalDirectoryPathsOfAllVersionsExcludingCurrentVersion();
      versionDirectories.SelectMany(dir =>
      {
        return Directory.GetDirectories(dir, LogFolderName, SearchOption.AllDirectories);
      })
      .ToList()
      .AsParallel()
      .ForAll(logFileDirectory => {
        var files = GenerateFileList(logFileDirectory);
        Interlocked.Add(ref totalSupportFileCount, files.Count);
        var relativePath = GetRelativePath(logFileDirectory, basePath);
        Log.LogInformation("Relative path of old version logs added to dictionary: {RelativePath}", relativePath);
        logFilesByVersion.TryAdd(relativePath, files);
      });

      transferLogFilesByVersion = new ConcurrentDictionary<string, List<string>>();
      versionDirectories.SelectMany(dir =>
      {
        return Directory.GetDirectories(dir, TransferLogFolderName.TrimEnd(Path.DirectorySeparatorChar), SearchOption.AllDirectories);
      })
      .ToList()
      .AsParallel()
      .ForAll(transferLogFileDirectory =>
      {
        var files = GenerateFileList(transferLogFileDirectory);
        Interlocked.Add(ref totalSupportFileCount, files.Count);
        var relativePath = GetRelativePath(transferLogFileDirectory, basePath);
        transferLogFilesByVersion.TryAdd(relativePath, files);
      });
      
      var coreConfigurationFiles = versionDirectories.SelectMany(dir =>
      {
        return Directory.GetFiles(dir, coreConfigurationFileName, SearchOption.AllDirectories);
      })
      .ToList();
      totalSupportFileCount += coreConfigurationFiles.Count;
    }

    private static string GetRelativePath(string path, string basePath)
    {
      // Removes basePath wherever it appears and trims leading separators. For example, base C:\A
      // with C:\A\V 1.2\Logs gives V 1.2\Logs.
      return path.Replace(basePath, string.Empty).TrimStart(Path.DirectorySeparatorChar);
    }

    /// <summary>
    /// Adds up the expected files of every source and stores the lists the copy steps will use. It
    /// adds to the total set by InitializeSettings rather than resetting it. Example: 1 project, 3
    /// processors, 1 system info, 10 transfer, 20 log and 1 config give 36; plus 2 is 38, doubled
    /// is 76.
    /// </summary>
    private void SetAllFilesCount()
    {
      fileCountBeforePorcessorLogExtraction = 0;
      arrTransferFiles = null;
      dicLogFiles = new Dictionary<string, List<string>>();

      //Project Files
      if (includeProjectLogs)
      {
        totalSupportFileCount++;
      }

      //Processor Logs
      if (includeProcessorLogs)
      {
        totalSupportFileCount += GetTotalNumberOfProcessor();
      }

      //System Logs
      if (includeSystemLogs)
      {
        totalSupportFileCount++;
      }

      //Transfer Logs
      string transferFileDirectory = GetTransferLogDirectoryPath();
      if (Directory.Exists(transferFileDirectory))
      {
        arrTransferFiles = GenerateFileList(transferFileDirectory);
        totalSupportFileCount += arrTransferFiles.Count;
      }

      string logFileDirectory = GetApplicationLogDirectoryPath();
      if (Directory.Exists(logFileDirectory))
      {
        string versionFolderName = GetVersionFolderName();
        dicLogFiles.Add(versionFolderName, GenerateFileList(logFileDirectory));
        totalSupportFileCount += dicLogFiles[versionFolderName].Count;
      }

      string commonProductName = GulliverConfiguration.Instance.GetProductTypeInstallerString(ProductType.Common);
      string commonProductlogPath = GetCommonProductLogPath(commonProductName);
      if (Directory.Exists(commonProductlogPath))
      {
        dicLogFiles.Add(commonProductName, GenerateFileList(commonProductlogPath));
        totalSupportFileCount += dicLogFiles[commonProductName].Count;
      }

      if (includeSyncServiceFiles && Directory.Exists(GetPlaceFirstDirectoryPath()))
      {
        // Each returned key is added to dicLogFiles. A key that is already present makes Add
        // throw.
        generatePlaceFirstFileList(GetPlaceFirstDirectoryPath()).ToList().ForEach(x =>
        {
          dicLogFiles.Add(x.Key, x.Value);
          totalSupportFileCount += x.Value.Count;
        } );
      }

      if (!String.IsNullOrEmpty(GulliverConfiguration.Instance.ConfigAgent.ConfigFilePath))
      {
        totalSupportFileCount++;
      }

      if(IsOlderVersionsLogsRequired)
      {
        SetFilesCountForOtherVersions();
      }

      // Two fixed slots are added to every full package, whichever sources are included.
      totalSupportFileCount += 2;

      // Encrypted copy + orginal copy
      totalSupportFileCount *= 2;
    }

    /// <summary>
    /// Only the default file and the eligible processors are counted. For example, 3 processors
    /// give (1 + 3) × 2 = 8.
    /// </summary>
    private void SetCustomerSupportFilesCount()
    {
      totalSupportFileCount = defaultSupportFileCount;
      //Processor Logs
      if (includeProcessorLogs)
      {
        totalSupportFileCount += GetTotalNumberOfProcessor();
      }
      // Encrypted copy + orginal copy
      totalSupportFileCount *= 2;
    }

    #endregion Private methods

    #region IDisposable Members

    /// <summary>
    /// Clears the file lists and the consumer so no further progress is reported; UpdateZipProgress
    /// checks the flag for this. Start calls it on every run, so an instance cannot report after
    /// Start returns.
    /// </summary>
    public void Dispose()
    {
      if (!isDisposed)
      {
        isDisposed = true;

        arrTransferFiles = null;
        dicLogFiles = null;
        consumer = null;

        // Mark as disposed
        isDisposed = true;

        // Surpress finalizer
        GC.SuppressFinalize(this);
      }
    }

    #endregion IDisposable Members

  }
}
