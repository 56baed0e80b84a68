/*
 * Works out every folder, file and database connection string the application needs when it runs
 * from an MSIX package, overriding the base configuration. Read-only content such as certificates,
 * icons, help PDFs, samples, tutorials and shade types is found under a bin folder beside the
 * entry assembly. Writable data goes to version-named folders under LocalApplicationData and
 * CommonApplicationData, and those folders are created whenever their paths are read. Most other
 * paths are computed on first read and cached in fields. Each connection string comes from the
 * base class, and its (localdb) instance segment is swapped for a troubleshooting instance name
 * when one is stored in app settings. EnableDatabaseTroubleShooting and
 * DisableDatabaseTroubleShooting write and remove that setting.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    /// <summary>
    /// Gulliver configuration for MSIX deployment, with a file structure that's specialized for MSIX deployment.
    /// </summary>
    public class MSIXGulliverConfiguration : GulliverCoreConfiguration
    {
        #region Folder names, extensions...

        /// <summary>
        /// Folder names that are joined onto either the bin-relative read-only location or the
        /// versioned local app data folder; BinFolder itself is joined onto the entry assembly's
        /// directory.
        /// </summary>
        private const string BinFolder = "BinDirectory";
        private const string CertificateFolder = "CertificateStore";
        private const string FirmwareFolder = "Firmware";
        private const string PhoenixFolder = "phoenix";
        private const string IHAFolder = "IHA";
        private const string IconsFolder = "Icons";

        // QI-26884 Detailed help - begin
        private const string HelpFolder = "help";
        /// <summary>
        /// The sample and tutorial folders and all four PDFs resolve under the read-only location;
        /// none of them resolve under writable app data.
        /// </summary>
        private const string SampleFolder = "sample";
        private const string TutorialsFolder = "tutorials";
        private const string EULAFileName = "Belridor Designer End User License.pdf";
        private const string FAQFileName = "FAQ.pdf";
        private const string ReleaseNotesFileName = "Release Notes.pdf";
        private const string UserGuideGuideFileName = "User Guide.pdf";
        // QI-26884 Detailed help - end

        // Pattern for replacing the (localdb) instance name in connection strings
        // Matches: (localdb)\instancename; and replaces instancename with troubleshooting instance name
        // https://regex101.com/r/wewM2F/1
        private const string localDbInstancePattern = @"\(localdb\)\\[^;]+;";

        #endregion Folder names, extensions...

        #region Private field

        /// <summary>
        /// Cached result of ApplicationFolderPathForReadOnlyFiles. Null means it has not been
        /// computed yet. Only that getter assigns it, so once set it stays fixed for this instance.
        /// </summary>
        private string applicationFolderPathForReadOnlyFiles;
        /// <summary>
        /// Stays null until the setting parses as a uint. A missing or invalid setting is therefore
        /// looked up again on every read.
        /// </summary>
        private uint? numberOfPreviousVersionLogs = null;
        private const string NumberOfPreviousVersionLogsKey = "NumberOfPreviousVersionLogs";
        private const string LocalDbInstanceNameForTroubleshootingKey = "LocalDbInstanceNameForTroubleshooting";
        /// <summary>
        /// Null means the setting has not been read yet; an empty string means it was read and was
        /// unset or blank.
        /// </summary>
        private string localDbInstanceNameForTroubleshooting;
        /// <summary>
        /// Prefix of every instance name that EnableDatabaseTroubleShooting builds; the channel
        /// name and the optional version are appended to it.
        /// </summary>
        private const string DefaultLocalDbInstanceNameForTroubleshooting = "BelridorLocalDb2022MSIXTroubleshooting";
        /// <summary>
        /// When non-null, replaces the Windows package name as a folder level in the common
        /// application data path; it is set through CurrentPackageName and cleared by Reset.
        /// </summary>
        private string CurrentPackageNameOverride;

        #endregion Private field

        #region Properties

        /// <summary>
        /// Not cached: every read rebuilds the versioned folder path and creates the folder if it
        /// is missing. Subfolders that other properties combine onto it, such as TransferOutput or
        /// Firmware, are not created by those properties.
        /// </summary>
        public override string AppDataDirectory { get { return GetLocalApplicationFolderPath(); } }

        /// <summary>
        /// Returns the path to where we should store app-generated temp files: the designer folder under
        /// LocalApplicationData.
        /// </summary>
        public override string AppCommonLocalApplicationData
        {
            // Combines LocalApplicationData with the inherited designer folder name and creates
            // the folder on each read if it is missing; the path is not cached.
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BelridorDesignerFolder);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// The path where read-only application files are stored. This is the local application folder
        /// WRT Windows CL (Program Files\Belridor\Belridor Designer xxxx).  In MSIX, this needs to be the folder where
        /// the MSIX is installed: this (MSIX) is Program Files\WindowsApps\BelridorDesignerxxx\.
        /// We're going to look for exe file to determine which application is running
        /// </summary>
        public override string ApplicationFolderPathForReadOnlyFiles
        {
            get
            {
                // Computed once, as the entry assembly's directory plus BinFolder plus the
                // separator. For example, an entry assembly at C:\App\Designer.exe gives
                // C:\App\BinDirectory followed by the separator. Every read-only path below
                // derives from this value.
                if (applicationFolderPathForReadOnlyFiles == null)
                {
                    // GetEntryAssembly is called twice. When it returns null, the base class's
                    // location is used and cached in the same way.
                    if (GetEntryAssembly() != null)
                    {
                        var entryAssemblyFolderPath = Path.GetDirectoryName(GetEntryAssembly().Location);

                        applicationFolderPathForReadOnlyFiles = Path.Combine(entryAssemblyFolderPath, BinFolder) + CoreInfrastructureUtilities.DirectoryPathSeparator;
                    }
                    else
                    {
                        applicationFolderPathForReadOnlyFiles = base.ApplicationFolderPathForReadOnlyFiles;
                    }

                }
                return applicationFolderPathForReadOnlyFiles;
            }
        }

        public override string ApplicationIndependentCommonFolderPathWRTApplicationData
        {
            get
            {
                // Version-independent roaming folder: the inherited helper places the company
                // folder and its Common subfolder under ApplicationData.
                return GetProductVersionIndependentFolderPathWRTSpecialFolder(Environment.SpecialFolder.ApplicationData,
                                                                              Path.Combine(BelridorFolder, CommonFolder));
            }
        }

        public override string TransferLogFileDirectory
        {
            // Transfer logs sit in the versioned local app data folder; reading AppDataDirectory
            // creates that parent folder but not the TransferOutput subfolder.
            get { return Path.Combine(AppDataDirectory, TransferOutput); }
        }

        public override string ActivityReportFileDirectory
        {
            // The product type string adds a folder level between app data and the activity report
            // folder, so each product type keeps its reports apart.
            get { return Path.Combine(AppDataDirectory, CoreInfrastructureUtilities.ProductTypeString,  ActivityReports); }
        }

        /// <summary>
        /// Application folder path wrt Common App data folder:
        /// [ Version dependent ]   C:\ProgramData\Belridor\{package name}\{user name}\Belridor Designer 9.9.9999\
        /// </summary>
        public override string ApplicationFolderPathWRTCommonApplicationData
        {
            get 
            {
                // Delegates to GetCommonApplicationFolderPath, which rebuilds the path and creates
                // the folder on every read.
                return GetCommonApplicationFolderPath();
            }
        }

        /// <summary>
        /// The project database is stored in the application folder under Common Application Data.
        /// </summary>
        public override string ProjectDatabasePathWRTCurrentUserName
        {
            // Same folder as ApplicationFolderPathWRTCommonApplicationData, so project databases
            // are kept per package, per user and per version.
            get { return ApplicationFolderPathWRTCommonApplicationData; }
        }

        /// <summary>
        /// The directory where the project database is stored, determined for the current instance.
        /// </summary>
        public override string ProjectDataDirectory
        {
            get
            {
                // Uses the inherited cache field; because the test is IsNullOrEmpty, an empty
                // cached value also triggers the inherited GetProjectDataDirectoryForInstance
                // again.
                if (string.IsNullOrEmpty(projectDataDirectory))
                {
                    projectDataDirectory = GetProjectDataDirectoryForInstance();
                }
                return projectDataDirectory;
            }
        }

        /// <summary>
        /// Name of the current Windows package, unless it has been overridden.
        /// </summary>
        public string CurrentPackageName
        {
            // Falls back to the Windows package name whenever no override is set. The result
            // becomes a folder level in GetCommonApplicationFolderPath, so an override redirects
            // the common data and project database folders.
            get { return CurrentPackageNameOverride ?? CoreInfrastructureUtilities.WindowsPackageName; }
            // Assigning null removes the override, and the next read returns the Windows package
            // name again.
            set { CurrentPackageNameOverride = value; }
        }

        /// <summary>
        /// Read-only: stored in the same directory as BIN folder, which is read-only.
        /// </summary>
        public override string CertificateFolderPath
        {
            get
            {
                // Cached on first read in an inherited field and derived from the bin location, so
                // the certificates are read from the installed package.
                if (certificateFolderPath == null)
                {
                    certificateFolderPath = Path.Combine(ApplicationFolderPathForReadOnlyFiles, CertificateFolder);
                }
                return certificateFolderPath;
            }
        }

        /// <summary>
        /// AppDataDirectory\Firmware\phoenix
        /// </summary>
        public override string ProcessorFirmwareFolderPath
        {
            get 
            {
                // Path.Combine with three parts gives app data, then Firmware, then phoenix, with
                // no trailing separator, unlike FirmwareFolderPath.
                if (processorFirmwareFolderPath == null)
                {
                    processorFirmwareFolderPath = Path.Combine(AppDataDirectory, FirmwareFolder, PhoenixFolder);
                }
                return processorFirmwareFolderPath;
            }
        }

        /// <summary>
        /// AppDataDirectory\Firmware\
        /// </summary>
        public override string FirmwareFolderPath
        {
            get 
            {
                // Ends with the separator, so a file name concatenated directly onto it lands
                // inside the Firmware folder.
                if (firmwareFolderPath == null)
                {
                    firmwareFolderPath = Path.Combine(AppDataDirectory, FirmwareFolder) + CoreInfrastructureUtilities.DirectoryPathSeparator;
                }
                return firmwareFolderPath; 
            }
        }

        /// <summary>
        /// Taken from the application settings if set, otherwise the third party device folder under AppDataDirectory.
        /// This file is written at run-time during the installation and needs to be writable. In Windows CL, it was under user application data folder.
        /// In MSIX, the integration files are copied from the read-only folder to the APP Data folder when that folder does not exist yet.
        /// </summary>
        public override string ThirdPartyHvacIntegrationCommandDescriptionFolderPath
        {
            get
            {
                // Resolved once. An app setting takes priority, and the writable default under app
                // data is used only when the setting is blank.
                if (thirdPartyHvacIntegrationCommandDescriptionFolderPath == null)
                {
                    thirdPartyHvacIntegrationCommandDescriptionFolderPath = GetAppSettingKeyValue(ThirdPartyDeviceFolderKey);

                    // A path that comes from the setting is returned as given: it is neither
                    // created nor seeded with files.
                    if (string.IsNullOrWhiteSpace(thirdPartyHvacIntegrationCommandDescriptionFolderPath))
                    {
                        thirdPartyHvacIntegrationCommandDescriptionFolderPath = Path.Combine(AppDataDirectory, ThirdPartyDeviceFolder);
                        // Seeding happens only when the folder is first created; if the folder
                        // already exists, nothing is copied and its files are left as they are.
                        if (!Directory.Exists(thirdPartyHvacIntegrationCommandDescriptionFolderPath))
                        {
                            Directory.CreateDirectory(thirdPartyHvacIntegrationCommandDescriptionFolderPath);

                            // The source is the read-only install copy beside the bin folder; if
                            // that source is absent, the new folder stays empty.
                            var fileSourceFolder = Path.Combine(ApplicationFolderPathForReadOnlyFiles, ThirdPartyDeviceFolder);

                            if (Directory.Exists(fileSourceFolder))
                            {
                                var defaultOEMConfigurationFolder = new DirectoryInfo(fileSourceFolder);
                                // Only top-level files are copied and subfolders of the source are
                                // skipped. The target folder was just created, so CopyTo without
                                // overwrite finds no existing file.
                                foreach (var f in defaultOEMConfigurationFolder.GetFiles())
                                {
                                    f.CopyTo(Path.Combine(thirdPartyHvacIntegrationCommandDescriptionFolderPath, f.Name));
                                }
                            }
                        }
                    }
                }
                return thirdPartyHvacIntegrationCommandDescriptionFolderPath;
            }
        }

        /// <summary>
        /// Read-only: the third party device folder in the same folder as BIN folder.
        /// </summary>
        public override string ThirdPartyDoorLockIntegrationConfigFileInstallationFolder
        {
            get
            {
                // Points straight at the read-only install folder, so door-lock files are read in
                // place rather than copied as the HVAC files are. An empty cached value is
                // recomputed.
                if (string.IsNullOrEmpty(thirdPartyDoorLockIntegrationConfigFileFolder))
                {
                    thirdPartyDoorLockIntegrationConfigFileFolder = Path.Combine(ApplicationFolderPathForReadOnlyFiles, ThirdPartyDeviceFolder);
                }
                return thirdPartyDoorLockIntegrationConfigFileFolder;
            }
        }

        /// <summary>
        /// This folder is read-only and stored in the same folder as BIN folder.
        /// </summary>
        public override string IHASupportedShadeTypesFolderPath
        {
            get
            {
                // Cached on first read; the shade-type files are read from the IHA folder under
                // the bin location.
                if (iHASupportedShadeTypesFolderPath == null)
                {
                    iHASupportedShadeTypesFolderPath = Path.Combine(ApplicationFolderPathForReadOnlyFiles, IHAFolder);
                }
                return iHASupportedShadeTypesFolderPath;
            }
        }

        /// <summary>
        /// For any new device added to the database, you need to update this too.
        /// </summary>
        public override string IconsFolderPath
        {
            get
            {
                // Icons come from the Common subfolder of the Icons folder under the bin location.
                if (iconsFolderPath == null)
                {
                    iconsFolderPath = Path.Combine(ApplicationFolderPathForReadOnlyFiles, IconsFolder, CommonFolder);
                }

                return iconsFolderPath;
            }
        }

        /// <summary>
        /// Neither directory is cached, and both sample and tutorial paths end with the separator.
        /// </summary>
        public override string SampleProjectsFileDirectory { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, SampleFolder) + CoreInfrastructureUtilities.DirectoryPathSeparator; } }
        public override string TutorialsFileDirectory { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, TutorialsFolder) + CoreInfrastructureUtilities.DirectoryPathSeparator; } }

        /// <summary>
        /// Return local schema DB connection string with LocalDB Instance name for Debugging if it is available.
        /// </summary>
        public override string ActualProjectConnectionString
        {
            get
            {
                // A blank name, which includes the cached empty string when the setting is unset,
                // leaves the base string untouched. Otherwise the (localdb) instance segment is
                // rewritten.
                if (!string.IsNullOrWhiteSpace(LocalDbInstanceNameForTroubleshooting))
                {
                    return UpdateConnectionStringWithNewLocalDBInstanceName(base.ActualProjectConnectionString, LocalDbInstanceNameForTroubleshooting);
                }
                return base.ActualProjectConnectionString;
            }
        }

        public override string CommonApplicationDataConnectionString
        {
            get
            {
                // Same rule as ActualProjectConnectionString. Each of the five connection strings
                // is rewritten on every read and none is cached.
                if (!string.IsNullOrWhiteSpace(LocalDbInstanceNameForTroubleshooting))
                {
                    return UpdateConnectionStringWithNewLocalDBInstanceName(base.CommonApplicationDataConnectionString, LocalDbInstanceNameForTroubleshooting);
                }
                return base.CommonApplicationDataConnectionString;
            }
        }

        public override string NonDatabaseSpecificConnectionString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(LocalDbInstanceNameForTroubleshooting))
                {
                    return UpdateConnectionStringWithNewLocalDBInstanceName(base.NonDatabaseSpecificConnectionString, LocalDbInstanceNameForTroubleshooting);
                }
                return base.NonDatabaseSpecificConnectionString;
            }
        }

        public override string CommonModelInfoConnectionString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(LocalDbInstanceNameForTroubleshooting))
                {
                    return UpdateConnectionStringWithNewLocalDBInstanceName(base.CommonModelInfoConnectionString, LocalDbInstanceNameForTroubleshooting);
                }
                return base.CommonModelInfoConnectionString;
            }
        }

        public override string CommonReferenceInfoConnectionString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(LocalDbInstanceNameForTroubleshooting))
                {
                    return UpdateConnectionStringWithNewLocalDBInstanceName(base.CommonReferenceInfoConnectionString, LocalDbInstanceNameForTroubleshooting);
                }
                return base.CommonReferenceInfoConnectionString;
            }
        }

        public override string LocalDbInstanceNameForTroubleshooting
        {
            get
            {
                // The null check runs the settings lookup only on the first read. Only this getter
                // assigns the private field and Reset does not clear it, so a later
                // EnableDatabaseTroubleShooting or DisableDatabaseTroubleShooting is not reflected
                // on this instance.
                if (localDbInstanceNameForTroubleshooting == null)
                {
                    string instanceName = GetAppSettingKeyValue(LocalDbInstanceNameForTroubleshootingKey);
                    // A whitespace-only setting is stored as empty, so callers only need an
                    // IsNullOrWhiteSpace test and this getter never returns null.
                    if (string.IsNullOrWhiteSpace(instanceName))
                    {
                        localDbInstanceNameForTroubleshooting = string.Empty;
                    }
                    else
                    {
                        localDbInstanceNameForTroubleshooting = instanceName;
                    }
                }

                return localDbInstanceNameForTroubleshooting;
            }
        }

        /// <summary>
        /// Returns the value of the "NumberOfPreviousVersionLogs" in application name x settings file.
        /// Default is 0 (not found, null, invalid). This value tells us how many previous version folders should be included during log zip. 
        /// Also used to determine whether or not 'Include previous logs' checkbox should be displayed in the UI.
        /// </summary>
        public override uint NumberOfPreviousVersionLogs
        {
            get
            {
                uint result;
                // Once a value is cached, short-circuiting skips the settings lookup. For example,
                // a setting of 3 is cached and returned as 3, while a missing value, -1 or text
                // fails to parse, leaves the field null, returns 0 and is tried again on the next
                // read.
                if (!numberOfPreviousVersionLogs.HasValue &&
                    uint.TryParse(GetAppSettingKeyValue(NumberOfPreviousVersionLogsKey), out result))
                {
                    numberOfPreviousVersionLogs = result;
                }

                return numberOfPreviousVersionLogs.GetValueOrDefault();
            }
        }

        // QI-26884 Detailed help - begin
        public override string EulaFile { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, HelpFolder, EULAFileName); } }
        /// <summary>
        /// Each help document resolves to the help folder under the bin location plus the PDF name;
        /// the file's existence is not checked.
        /// </summary>
        public override string FAQFile { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, HelpFolder, FAQFileName); } }
        public override string ReleaseNotesFile { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, HelpFolder, ReleaseNotesFileName); } }
        public override string UserGuideFile { get { return Path.Combine(ApplicationFolderPathForReadOnlyFiles, HelpFolder, UserGuideGuideFileName); } }
        // QI-26884 Detailed help - end

        #endregion Properties

        internal MSIXGulliverConfiguration()
        {
        }

        /// <summary>
        /// Returns %LOCALAPPDATA%\Belridor Designer x.x.xxxx
        /// Version dependent folder path wrt the current user's local application data folder.
        /// </summary>
        /// <returns></returns>
        private string GetLocalApplicationFolderPath()
        {
            // Create version dependent folder path - mostly, this won't be necessary for MSIX, but by doing so as other Gulliver versions,
            // no extra customization.
            string localApplicationFolderPathWithVersion = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                                        "Belridor Designer " + GetApplicationAssemblyVersion());

            // Builds LocalApplicationData plus a folder named by the fixed prefix, a space and the
            // assembly version, so each installed version keeps separate local data. The path is
            // rebuilt on every call and the folder is created when missing.
            if (!Directory.Exists(localApplicationFolderPathWithVersion))
            {
                Directory.CreateDirectory(localApplicationFolderPathWithVersion);
            }

            return localApplicationFolderPathWithVersion;
        }

        /// <summary>
        /// Get the version dependent common application folder path. Example of final path:
        /// C:/ProgramData/Belridor/{package name}/{user name}/Belridor Designer 28.06.4432/
        /// </summary>
        /// <returns>Path to the specific (Version dependent) Belridor Designer folder under Common App Data.</returns>
        private string GetCommonApplicationFolderPath()
        {
            var commonApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Five levels: CommonApplicationData, the inherited company folder, the package name,
            // the user name, then the prefix with the version. For example, package P, user U and
            // version 9.9.9999 give CommonApplicationData, the company folder, P, U, then the
            // prefix followed by 9.9.9999. The package and user names become folder names, so they
            // must be valid path segments.
            var path = Path.Combine(commonApplicationDataPath, BelridorFolder, CurrentPackageName, GetCurrentUserName(), "Belridor Designer " + GetApplicationAssemblyVersion());

            // CreateDirectory also builds any missing parent folders, so one call creates the
            // whole chain on first use.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }
        public override string GetDatabaseFilePathWRTAppData(string fileName)
        {
            // Whatever the name says, the file name is joined onto the per-package, per-user
            // common folder rather than AppDataDirectory, and reading that property creates the
            // folder.
            return Path.Combine(ApplicationFolderPathWRTCommonApplicationData, fileName);
        }

        /// <summary>
        /// Enables database troubleshooting mode by storing the specified channel name
        /// in application settings as the LocalDB instance name. This allows the database
        /// connection strings to use an instance name specific to the troubleshooting channel
        /// instead of the normal default instance name.
        /// </summary>
        /// <param name="channelName">
        /// The channel name (e.g., "Production", "Beta", "Alpha", "Dev") to use for troubleshooting mode.
        /// This name will replace the LocalDB instance name in connection strings, allowing connection
        /// to a LocalDB instance that matches the troubleshooting channel.
        /// </param>
        public override string EnableDatabaseTroubleShooting(string channelName, bool appendVersion = false)
        {
            // With appendVersion, the assembly version is added as a suffix. For example, channel
            // Beta and version 9.9.9999 give the default prefix followed by Beta9.9.9999; without
            // the flag the result is the prefix plus Beta. A null channel adds nothing.
            string nameVersionString = appendVersion ? GetApplicationAssemblyVersion() : string.Empty;

            string dbInstanceName = $"{DefaultLocalDbInstanceNameForTroubleshooting}{channelName}{nameVersionString}";

            // Stored under the same key that LocalDbInstanceNameForTroubleshooting reads, and the
            // built name is returned to the caller.
            UpdateAppSettingKeyValuePair(LocalDbInstanceNameForTroubleshootingKey, dbInstanceName);
            return dbInstanceName;
        }

        /// <summary>
        /// Disables database troubleshooting mode by removing the LocalDB instance name from
        /// application settings, which causes database connections to use the normal default
        /// LocalDB instance name.
        /// </summary>
        public override void DisableDatabaseTroubleShooting()
        {
            // Once the key is removed, a configuration that reads the setting for the first time
            // gets an empty name, so its connection strings stay as the base class builds them.
            RemoveAppSettingKeyValuePair(LocalDbInstanceNameForTroubleshootingKey);
        }

        public override void Reset()
        {
            // The base reset runs first, then the package override is dropped, so
            // CurrentPackageName falls back to the Windows package name.
            base.Reset();
            CurrentPackageNameOverride = null;
        }

        /// <summary>
        /// Updates a connection string by replacing the LocalDB instance name with a new instance name.
        /// </summary>
        /// <param name="connectionString">The connection string to update.</param>
        /// <param name="newInstanceName">The new LocalDB instance name to use.</param>
        /// <returns>The connection string with the instance name replaced.</returns>
        private static string UpdateConnectionStringWithNewLocalDBInstanceName(string connectionString, string newInstanceName)
        {
            // Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(connectionString))
            {
                // The pattern matches the literal (localdb), a backslash, then everything up to
                // and including the next semicolon, and every match is replaced. For example, Data
                // Source=(localdb)\Main;Initial Catalog=P with instance T becomes Data
                // Source=(localdb)\T;Initial Catalog=P. The match is case-sensitive and needs the
                // closing semicolon, so (LocalDB)\Main, or an instance name at the very end of the
                // string, is left as it was.
                return Regex.Replace(connectionString,
                                             localDbInstancePattern,
                                             $@"(localdb)\{newInstanceName};");
            }
            return connectionString;
        }
    }
}
