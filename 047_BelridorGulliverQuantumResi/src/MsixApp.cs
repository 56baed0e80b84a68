/*
 * Prepares per-user data for the packaged app at startup and tidies it at shutdown. OnStartup
 * copies the multi-instance config if it is missing, clears attached databases, copies fresh
 * database files and firmware from the read-only install folder, and maintains a desktop shortcut.
 * It then starts a background pass that deletes data folders of older versions. ConfigureEvents
 * ties a troubleshooting warning to the shell being rendered and a second database cleanup to
 * application close. Database cleanup runs only when this is the sole running process of the entry
 * executable, and a write-access failure during startup shows a localized error.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using IWshRuntimeLibrary;

namespace Belridor.Gulliver.QuantumResi;

[BelridorLogging]
internal class MsixApp : Singleton<MsixApp>
{
    /// <summary>
    /// The desktop shortcut targets this alias path, named after the package display name;
    /// CreateDesktopIconForMSIX builds no shortcut if the file is absent.
    /// </summary>
    private readonly string appExecutionAliasPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "WindowsApps", $"{CurrentPackageInfo.Instance.DisplayName}.exe");
    private readonly string designerLogoFilePath = Path.Combine(Directory.GetParent(GulliverCoreConfiguration.Instance.ApplicationFolderPath).FullName, "Images", "Designer_logo.ico");
    /// <summary>
    /// Text file whose first line holds the logo's version; a change in it forces the shortcut and
    /// icon to be rebuilt.
    /// </summary>
    private readonly string designerLogoVersionFilePath = Path.Combine(Directory.GetParent(GulliverCoreConfiguration.Instance.ApplicationFolderPath).FullName, "Images", "Designer_logo.ver");
    /// <summary>
    /// The shortcut file is named after the package display name, so a renamed package gets a new
    /// .lnk and the old one is removed.
    /// </summary>
    private readonly string desktopShortcutName = CurrentPackageInfo.Instance.DisplayName;
    private const string FirmwareFolder = "Firmware";
    private const string DesktopIconFolderName = "Desktop Icon";
    /// <summary>
    /// Compared with an exception's HResult so that access-denied errors which are not
    /// UnauthorizedAccessException are recognised too.
    /// </summary>
    private const int Win32AccessDeniedHResult = unchecked((int)0x80070005);
    private MsixApp() { }
    public void OnStartup()
    {
        //Handle first time installation here.
        string appDataPath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, ConfigAgent.MultipleInstanceConfigurationFileName);
        // The config is copied only once: an existing per-user copy is never overwritten, and
        // nothing happens if the install folder lacks the file.
        if (!File.Exists(appDataPath))
        {
            string commonData = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, "ConfigFile", ConfigAgent.MultipleInstanceConfigurationFileName);
            if (File.Exists(commonData))
                FileManager.Copy(commonData, appDataPath);
        }
        // Cleanup runs before the copies, so any database file it removes is replaced in the same
        // startup by a fresh copy from the install folder.
        CleanupDatabases(true);
        CopyDatabase("SqlModelInfo.mdf");
        CopyDatabase("SqlReferenceInfo.mdf");
        // A firmware copy failure throws a critical exception out of OnStartup, so the shortcut
        // step and old-data removal do not run in that case.
        CopyFirmwareFiles();
        CreateDesktopIconForMSIX();
        // Runs on a thread-pool task that is not awaited; both steps catch and log their own
        // exceptions, so startup neither waits on this removal nor fails from it.
        _ = Task.Run(RemoveOldVersionsData);
    }
    
    internal void ConfigureEvents()
    {
        ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnShellContentRendered, UICommunicationType.ShellContentRendered);
        ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, args =>
        {
            // Passing false keeps the access-denied dialog from appearing while the application
            // closes; errors are only logged.
            CleanupDatabases(false);
        }, UICommunicationType.ApplicationClosed);
    }

    private void OnShellContentRendered(UICommunicationEventArgs args)
    {
        // A configured troubleshooting instance name always triggers a warning once the shell is
        // shown; the feature flag only decides which hint the text gives for reverting it.
        if (!string.IsNullOrWhiteSpace(GulliverCoreConfiguration.Instance.LocalDbInstanceNameForTroubleshooting))
        {
            if (FeatureFlagType.EnableDatabaseTroubleshooting.IsFeatureFlagEnabled())
                ServiceLocator.Instance.GetMessageDialogService().ShowWarning("Database troubleshooting is enabled. Please ensure to disable database troubleshooting.");
            else
                ServiceLocator.Instance.GetMessageDialogService().ShowWarning("Database troubleshooting is enabled. Please ensure to revert the changes in the config file.");
        }
    }
    private static void CopyDatabase(string databaseFileName)
    {
        string applicationDatabaseFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, databaseFileName);
        string appDataDatabaseFilePath = GulliverCoreConfiguration.Instance.GetDatabaseFilePathWRTAppData(databaseFileName);
        // An existing per-user database is kept, but its permissions are reapplied on every start.
        if (!File.Exists(appDataDatabaseFilePath))
        {
            FileManager.Copy(applicationDatabaseFilePath, appDataDatabaseFilePath);
        }
        FileManager.SetFullPermissionToCurrentUser(appDataDatabaseFilePath);
    }

    private static void CleanupDatabases(bool isStartupInvocation)
    {
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
        // Exactly one process with the entry executable's name means no other instance is running.
        // With two or more, databases another instance may be using are left untouched.
        if (Process.GetProcessesByName(fileNameWithoutExtension).Count() == 1)
        {
            try
            {
                var directoryInfo = Directory.GetParent(GulliverCoreConfiguration.Instance.GetDatabaseFilePathWRTAppData("SqlModelInfo.mdf"));
                // With no .mdf files in the folder there is nothing to drop or delete. A null
                // parent skips this early return and goes on to the drops.
                if (directoryInfo != null && Directory.GetFiles(directoryInfo.FullName, "*.mdf").Length == 0)
                {
                    Log.LogInformation("No database files found to delete");
                    return;
                }

                // When no attached database matches the file, or the drop fails, the .mdf and its
                // _log.ldf are deleted directly instead.
                if (!DropDatabase(GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString,
                    "SqlModelInfo.mdf"))
                {
                    TryCleanupDatabaseFiles("SqlModelInfo.mdf");
                }

                if (!DropDatabase(GulliverCoreConfiguration.Instance.CommonReferenceInfoConnectionString,
                    "SqlReferenceInfo.mdf"))
                {
                    TryCleanupDatabaseFiles("SqlReferenceInfo.mdf");
                }

            }
            catch (Exception e)
            {
                Log.LogError(e);
                // Only the startup call may show the access-denied dialog; other errors are logged
                // and the caller carries on.
                if (isStartupInvocation)
                {
                    ShowMessageAndExitIfProgramDataWriteAccessDenied(e);
                }
            }
        }
    }

    private static void ShowMessageAndExitIfProgramDataWriteAccessDenied(Exception ex)
    {
        // Returns without a dialog unless the exception is an UnauthorizedAccessException or
        // carries the access-denied HResult.
        if (ex is not UnauthorizedAccessException && ex.HResult != Win32AccessDeniedHResult)
        {
            return;
        }

        Log.LogError(ex, "MSIX startup failed due to insufficient write permission on the ProgramData application data folder");
        // The message text is read by key from the localized string reader.
        string buildErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString("msixStartup.programDataCheck.writeAccessError");
        ThreadSafeMessageDialogService threadSafeMessageDialogService = new ThreadSafeMessageDialogService();
        threadSafeMessageDialogService.ShowError(buildErrorMessage);
    }

    private static bool DropDatabase(string connectionString, string databaseFileName)
    {
        string attachedAppDataDatabaseFilePath = GulliverCoreConfiguration.Instance.GetDatabaseFilePathWRTAppData(databaseFileName);
        // The database name is looked up from SQL Server's file catalog, so a database attached
        // under any name is found by its file path.
        string dbName = GetDatabaseNameByFilePath(connectionString, attachedAppDataDatabaseFilePath);
        // A null or empty name means the file is not attached; false then makes the caller delete
        // the files directly.
        if (string.IsNullOrEmpty(dbName))
        {
            return false;
        }
        return SQLServerHelper.DropDatabase($"{connectionString};AttachDBFileName={dbName};");
    }

    private static void TryCleanupDatabaseFiles(string databaseFileName)
    {
        string attachedAppDataDatabaseFilePath = GulliverCoreConfiguration.Instance.GetDatabaseFilePathWRTAppData(databaseFileName);
        // Derives the log file path from the data file path. Example: a file ending in
        // SqlModelInfo.mdf gives SqlModelInfo_log.ldf in the same folder.
        string dbLogFileName = Path.Combine(Path.GetDirectoryName(attachedAppDataDatabaseFilePath),
            Path.GetFileNameWithoutExtension(attachedAppDataDatabaseFilePath) + "_log.ldf");
        FileManager.TryDelete(attachedAppDataDatabaseFilePath);
        FileManager.TryDelete(dbLogFileName);
    }

    private static void CopyFirmwareFiles()
    {
        string applicationFirmwareFolder = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, FirmwareFolder);
        string firmwareFolderPathInAppData = GulliverCoreConfiguration.Instance.FirmwareFolderPath;

        // MyRoomXC fails to copy Firmware folder.
        // It copies only Firmware directory but firmware files inside this directory are failed to copy.
        // Below checks will fix this issue as well as corrupted firmware folder if it exists in AppData folder.
        string firmwareFile = Path.Combine(firmwareFolderPathInAppData, GulliverConfiguration.Instance.FirmwareHeaderFilename);
        // A folder without the header file is treated as an incomplete copy and removed, so the
        // check below copies it again from scratch.
        if (Directory.Exists(firmwareFolderPathInAppData) && !File.Exists(firmwareFile))
        {
            Directory.Delete(firmwareFolderPathInAppData, true);
        }

        // Copies only when the per-user folder is absent, so an already complete firmware folder
        // is never refreshed here.
        if (!Directory.Exists(firmwareFolderPathInAppData))
        {
            try
            {
                new DirectoryInfo(applicationFirmwareFolder).CopyDirectory(firmwareFolderPathInAppData, true, false);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                // A partly copied folder is removed so that the next start does not take it for a
                // complete one and tries the copy again.
                if (Directory.Exists(firmwareFolderPathInAppData))
                {
                    Directory.Delete(firmwareFolderPathInAppData, true);
                }
                throw new BelridorException(36056, e.HResult, e, ExceptionSeverity.Critical);
            }
        }
    }

    private static void RemoveOldVersionsData()
    {
        RemoveLocalCacheForOldVersions();
        RemoveCommonAppDataForOldVersions();
    }

    private static void RemoveCommonAppDataForOldVersions()
    {
        try
        {
            string applicationFolderPathWRTCommonApplicationData = GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData;
            // Siblings of the current common app data folder whose names match the version pattern
            // are deleted; the current folder is skipped because its own path contains the current
            // path.
            var oldVersionDirs = Directory.GetDirectories(Directory.GetParent(applicationFolderPathWRTCommonApplicationData).FullName)
                        .Where(dir => SupportFileProvider.belridorDesignerVersionRegex.IsMatch(Path.GetFileName(dir)) && !dir.Contains(applicationFolderPathWRTCommonApplicationData));
            foreach (string direcoryToDelete in oldVersionDirs)
            {
                DeleteDirectory(direcoryToDelete);
            }
            // Runs even when no version folders were found; an exception earlier, such as a
            // missing parent folder, skips it.
            DeleteOldCommonAppDataFolders();
        }
        catch (Exception e)
        {
            Log.LogError(e);
        }
    }

    private static void DeleteOldCommonAppDataFolders()
    {
        string applicationFolderPathWRTAppData = GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData;
        // Removes the AppUpdate folder that sits beside the version folders.
        var appUpdateDirPath = Path.Combine(Directory.GetParent(applicationFolderPathWRTAppData).FullName, "AppUpdate");
        if (Directory.Exists(appUpdateDirPath))
        {
            DeleteDirectory(appUpdateDirPath);
        }
        // Goes one level higher and deletes the version-named, AppUpdate and Desktop Icon folders
        // there. The current Desktop Icon folder sits one level lower, beside the version folders,
        // so it is not matched.
        var belridorParentDir = Directory.GetParent(Directory.GetParent(applicationFolderPathWRTAppData).FullName).FullName;
        var dirs = Directory.GetDirectories(belridorParentDir);
        foreach (string dir in dirs)
        {
            var dirName = Path.GetFileName(dir);
            if (SupportFileProvider.belridorDesignerVersionRegex.IsMatch(dirName) ||
                string.Equals(dirName, "AppUpdate") || string.Equals(dirName, DesktopIconFolderName))
            {
                DeleteDirectory(dir);
            }
        }
    }
    private static void DeleteDirectory(string path)
    {
        try
        {
            Log.LogInformation("Deleting folder: {FolderPath}", path);
            // Failures are logged and swallowed, so one locked folder does not stop the remaining
            // deletions.
            Directory.Delete(path, true);
        }
        catch (Exception e)
        {
            Log.LogError(e);
        }
    }

    private static void RemoveLocalCacheForOldVersions()
    {
        try
        {
            // Number of the newest other versions to keep; zero deletes every other version
            // folder.
            int NUM_OLD_VERSTIONS_TO_KEEP = GulliverCoreConfiguration.Instance.NumberOfOldVersionsDataToKeepInMSIXLocalCache;
            // The third space-separated word of each folder name is parsed as a Version, and the
            // folders are sorted newest first by number. Example: keeping 2 with versions 1.10.0,
            // 1.3.0 and 1.2.0 deletes only 1.2.0, because 1.10 sorts above 1.3. A name whose third
            // word is missing or is not a version throws, and the catch below ends the whole pass.
            var versionsToDelete = Directory.GetDirectories(Directory.GetParent(GulliverCoreConfiguration.Instance.AppDataDirectory).FullName)
                        .Where(dir => SupportFileProvider.belridorDesignerVersionRegex.IsMatch(Path.GetFileName(dir)) && !dir.Contains(GulliverCoreConfiguration.Instance.AppDataDirectory))
                        .Select(dir => new
                        {
                            Dir = dir,
                            Version = new Version(Path.GetFileName(dir).Split(" ")[2])
                        })
                        .OrderByDescending(tuple => tuple.Version)
                        .Select(tuple => tuple.Dir)
                        .Skip(NUM_OLD_VERSTIONS_TO_KEEP)
                        .ToList();
            foreach (string direcoryToDelete in versionsToDelete)
            {
                // Unlike DeleteDirectory, a failed delete here leaves the loop through the outer
                // catch, so later folders stay in place.
                Directory.Delete(direcoryToDelete, true);
                Log.LogInformation("Deleted folder: {VersionToDelete}", direcoryToDelete);
            }
        }
        catch (Exception e)
        {
            Log.LogError(e);
        }
    }
    private void CreateDesktopIconForMSIX()
    {
        try
        {
            if (File.Exists(appExecutionAliasPath) && File.Exists(designerLogoFilePath))
            {
                CreateDesktopIcon();
            }
            else
            {
                // The message names the alias path when that file is missing, and the logo path
                // otherwise.
                throw new FileNotFoundException(!File.Exists(appExecutionAliasPath) 
                    ? $"App alias executable file not found at this location : {appExecutionAliasPath}" 
                    : $"Designer logo file not found at this location : {designerLogoFilePath}" 
                );
            }
        }
        catch (Exception e)
        {
            // All shortcut failures, including the rethrow from CreateDesktopIconInternal, end
            // here after logging and crash reporting, so startup always continues.
            Log.LogError(e, "Error occurred while creating desktop icon");
            DaldeVoUtilities.ReportCrash(e);
        }
    }

    private void CreateDesktopIcon()
    {
        string desktopIconInfoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DesktopIconInfo.json");
        string desktopIconDirPath = Path.Combine(Directory.GetParent(GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData).FullName, DesktopIconFolderName);
        // With no info file, for example on first start, the shortcut is created unconditionally.
        if (!File.Exists(desktopIconInfoPath))
        {
            string desktopIconFileName = GenerateRandomIconFileName();
            CreateDesktopIconInternal(desktopIconFileName, desktopIconDirPath, desktopIconInfoPath);
        }
        else
        {
            var desktopIconInfoJsonData = File.ReadAllText(desktopIconInfoPath);
            // A null deserialization result makes the comparisons below differ, so the shortcut is
            // rebuilt.
            var deserializedDesktopIconInfo = JsonConvert.DeserializeObject<DesktopIconInfo>(desktopIconInfoJsonData);
            // An empty or malformed first line in the version file throws here, and
            // CreateDesktopIconForMSIX catches it.
            var designerLogoVersion = GetDesignerLogoVersion();

            // Logic to determine if the desktop icon needs to be recreated:
            // 1. If the app name has changed while updating the MSIX.
            // 2. If the icon version differs from the deserialized version.
            if (deserializedDesktopIconInfo?.ShortcutName != desktopShortcutName
                || designerLogoVersion != deserializedDesktopIconInfo?.DesignerLogoVersion)
            {
                // The old shortcut is removed by its recorded name, which differs from the current
                // one when the package display name changed.
                if (!string.IsNullOrEmpty(deserializedDesktopIconInfo?.ShortcutName))
                {
                    RemoveDesktopIcon(deserializedDesktopIconInfo.ShortcutName);
                }
                string newDesktopIconFileName = GenerateRandomIconFileName();
                // Continue generating a new random icon filename until it's different from the previous one.
                while (newDesktopIconFileName == deserializedDesktopIconInfo?.DesktopIconFileName)
                {
                    newDesktopIconFileName = GenerateRandomIconFileName();
                }
                CreateDesktopIconInternal(newDesktopIconFileName, desktopIconDirPath, desktopIconInfoPath);
            }
        }
    }

    private void CreateDesktopIconInternal(string desktopIconFileName, string desktopIconDirectory, string desktopIconInfoFilePath)
    {
        try
        {
            // The whole icon folder is cleared first, so only the icon about to be copied remains
            // in it.
            if (Directory.Exists(desktopIconDirectory))
            {
                Directory.Delete(desktopIconDirectory, recursive: true);
            }
            Directory.CreateDirectory(desktopIconDirectory);
        }
        catch (Exception ex)
        {
            // An access-denied failure shows the localized error before the exception goes on to
            // CreateDesktopIconForMSIX.
            ShowMessageAndExitIfProgramDataWriteAccessDenied(ex);
            throw;
        }
        string desktopIconFilePath = Path.Combine(desktopIconDirectory, desktopIconFileName);
        // The folder was just recreated empty, so this copy never meets an existing file.
        File.Copy(designerLogoFilePath, desktopIconFilePath);
        FileManager.SetFullPermissionToCurrentUser(desktopIconFilePath);
        // The info file is written only after the shortcut is saved; if saving fails, the next
        // start finds the old or missing record and tries again.
        if (CreateDesktopIconUsingWsh(appExecutionAliasPath, desktopIconFilePath, desktopShortcutName, desktopShortcutName))
        {
            CreateOrUpdateDesktopIconInfoFile(desktopIconInfoFilePath, desktopShortcutName, desktopIconFileName, GetDesignerLogoVersion());
        }
    }

    private static string GenerateRandomIconFileName()
    {
        // Generate a random file name for the desktop icon to differentiate between different versions of the app.
        RandomStringGenerator randomStringGenerator = new RandomStringGenerator(10);
        return $"{randomStringGenerator.RandomString}.ico";
    }

    private Version GetDesignerLogoVersion()
    {
        // Reads the first line from the version file.
        // Accessing the version file this way allows for version comparison with DesktopIconInfo.DesignerLogoVersion
        // to determine if the Designer logo has changed and if we need to recreate the desktop icon.
        return new Version(File.ReadLines(designerLogoVersionFilePath).First());
    }
    /// <summary>
    /// This method is used to create the desktop icon in place of create L_File of Wixsharp, this method is not using the wixsharp's default API.
    /// when we tried to create the desktop icon using wixsharp API with the default shortcut that comes while creating the shortcut from arguments,
    /// the icon for the desktop icon was not showing properly, this issue is only happening with the default icon and does not appear with the 
    /// overridden icon, so we had to manually call this method to ensure the default icon renders correctly.
    /// </summary>
    private static bool CreateDesktopIconUsingWsh(string appExecutablePath,
        string iconPath, string shortcutName, string description)
    {
        // The shortcut goes on the current user's desktop as shortcutName plus .lnk, the same path
        // RemoveDesktopIcon deletes.
        string shortcutLocation = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        try
        {
            var shell = new WshShell();
            // Resolve the shortcut location
            string shortcutPath = Path.Combine(shortcutLocation, shortcutName + ".lnk");
            // Create the shortcut
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = appExecutablePath;
            // The working directory is the folder that holds the alias executable.
            shortcut.WorkingDirectory = Path.GetDirectoryName(appExecutablePath);
            shortcut.Description = description;
            shortcut.IconLocation = iconPath;
            shortcut.Save();
            return true;
        }
        catch (Exception e)
        {
            Log.LogError(e, "Error occurred while creating desktop icon using Wsh");
            DaldeVoUtilities.ReportCrash(e);
            // The event records both paths and whether each existed at the time of failure;
            // returning false then tells the caller not to update the info file.
            var eventProperties = new Dictionary<string, string>
            {
                { "AppExecutablePath", appExecutablePath },
                { "IconPath", iconPath },
                { "ShortcutName", shortcutName },
                { "ShortcutDirectory", shortcutLocation },
                { "IsAppExecutablePathExist", File.Exists(appExecutablePath).ToString()},
                { "IsIconPathExist", File.Exists(iconPath).ToString()}
            };
            DaldeVoUtilities.LogAppCenterEvent("Error Occurred While Creating MSIX Desktop Icon Using Wsh",eventProperties);
        }
        return false;
    }
    private void RemoveDesktopIcon(string shortcutName)
    {
        var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        var desktopShortcutPath = Path.Combine(desktopPath, shortcutName + ".lnk");
        // Only the .lnk is removed; the old icon file goes when CreateDesktopIconInternal clears
        // the icon folder.
        if (File.Exists(desktopShortcutPath))
        {
            File.Delete(desktopShortcutPath);
        }
    }

    private void CreateOrUpdateDesktopIconInfoFile(string desktopIconInfoFilePath, string shortcutName, string desktopIconFileName,
        Version designerLogoVersion)
    {
        DesktopIconInfo desktopIconInfoJsonObject = new DesktopIconInfo()
        {
            ShortcutName = shortcutName,
            DesktopIconFileName = desktopIconFileName,
            DesignerLogoVersion = designerLogoVersion
        };
        // The whole file is overwritten with the three values CreateDesktopIcon compares on the
        // next start.
        var desktopIconInfoJsonData = JsonConvert.SerializeObject(desktopIconInfoJsonObject);
        File.WriteAllText(desktopIconInfoFilePath, desktopIconInfoJsonData);
    }

    private static string GetDatabaseNameByFilePath(string connectionString, string dbFilePath)
    {
        // Lists the data (ROWS) files of every database together with their physical paths.
        string query = @"SELECT db.name AS DatabaseName,
                     mf.physical_name AS FilePath
                     FROM sys.master_files mf
                     INNER JOIN sys.databases db ON db.database_id = mf.database_id
                     WHERE mf.type_desc = 'ROWS'";

        // The connection, named command here, is disposed when the method returns, and so is the
        // reader.
        using var command = new SqlConnection(connectionString);
        var cmd = new SqlCommand(query, command);
        command.Open();
        using SqlDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            // Matches by case-insensitive substring of the physical path and returns the first
            // hit, or null when no attached database uses the file.
            if (((string)reader["FilePath"]).ToLower().Contains(dbFilePath.ToLower()))
                return (string)reader["DatabaseName"];
        }
        return null;
    }

    private static ILogger<MsixApp> Log => BelridorLogging<MsixApp>.Log;
}
