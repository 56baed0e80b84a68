/*
 * Declares the full configuration contract: file and folder locations, database connection
 * strings, version and culture queries, user identity checks, and the switch for LocalDB
 * troubleshooting. Implementations such as the MSIX configuration work most paths out lazily and
 * cache them. Connection strings and LocalDbInstanceNameForTroubleshooting are linked: when the
 * instance name is non-blank, the MSIX implementation rewrites the (localdb) segment of each
 * connection string to it. EnableDatabaseTroubleShooting and DisableDatabaseTroubleShooting change
 * the stored name, and GetEntryAssembly anchors the read-only file locations.
 */
using System.Configuration;
using System.Reflection;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    /// <summary>
    /// Responsible for being the centralized place where all configuration settings are kept, so each project does not have
    /// to roll its own file system access and configuraiton.
    /// </summary>
    public interface IGulliverCoreConfiguration : IConfigurationBase
    {
        #region File paths

        /// <summary>
        /// Base folder path for versioned shared user-generated files on this machine. This is the Windows CL app data folder +
        /// Belridor + CompanyName + ProductName + Version
        /// For example:  C:\Users\{user}\AppData\Roaming\Belridor\Belridor\Belridor Designer 8.4.1000.0\
        ///                                                                                              Settings.xml
        ///                                                                                              HistoricalDecommissioningImports\
        ///                                                                                              TaslorneRen\
        ///                                                                                              LastReportDirectory\
        /// </summary>
        string AppDataDirectory { get; }

        /// <summary>
        /// Base folder path for version dependent application files where read-only application files are stored.
        /// This is the Windows CL application folder + Belridor + CompanyName + ProductName + Version
        /// For example:  C:\Users\{user}\AppData\Local\Belridor\Belridor\Belridor Designer 8.4.1000.0\  
        /// </summary>
        string ApplicationFolderPath { get; }

        /// <summary>
        /// In the MSIX implementation this path is CommonApplicationData, a company folder, the
        /// package name, the user name and a versioned folder, created on every read if it is
        /// missing. ProjectDatabasePathWRTCurrentUserName and GetDatabaseFilePathWRTAppData both
        /// build on it, so changing its layout moves the project databases.
        /// </summary>
        string ApplicationFolderPathWRTCommonApplicationData { get; }

        /// <summary>
        /// Folder path for wrt current user company + product folder + version independent folder 'Common'
        /// For example:  C:\Users\{user}\AppData\Roaming\Belridor\Common\  
        /// </summary>
        string ApplicationIndependentCommonFolderPathWRTApplicationData { get; }

        /// <summary>
        /// This the top level folder for temp application data, Temp. For the Windows CL, in the Project folder
        /// =c:\ProgramData\Belridor\TaslorneRenProject\wa1\Temp\
        /// </summary>
        string AppCommonLocalApplicationData { get; }

        /// <summary>
        /// Base folder path for version dependent application files where read-only application files are stored.
        /// This is the Windows CL application folder + Belridor + CompanyName + ProductName + Version
        /// For example:  C:\Users\{user}\AppData\Local\Belridor\Belridor\Belridor Designer 8.4.1000.0\  
        /// </summary>
        string ApplicationFolderPathForReadOnlyFiles { get; }

        /// <summary>
        /// The full directory (with trailing slash) where temporary files are stored. Temp files include everything page that the application
        /// needs to work with which is not in the main database, such as conversions, success and backup upgrade records.
        /// They are relative to the project file.  The absolute out-of-the-box default is 'Temp'
        /// </summary>
        string ApplicationTempDirectory { get; }

        /// <summary>
        /// The full directory (with trailing slash) where activity report files are to be stored.
        /// The activityReport is created in the AppData Temp folder under the Belridor folder. 
        /// This folder is not version dependent. The absolute folder path is C:\{AppData}\Belridor\TaslorneRen\ActivityReport\
        ///                                                                                CL        :  AppData is ApplicationData on Windows computer.
        /// </summary>
        string ActivityReportFileDirectory { get; }

        /// <summary>
        /// The full directory (with trailing slash) where log files are to be stored.
        /// For CL this is something like "C:\Users\{user}\AppData\Local\Belridor\Applications\Logs\"
        /// </summary>
        string LogFileDirectory { get; }

        /// <summary>
        /// The full directory (with trailing slash) where transfer output log files are to be stored.
        /// For CL this is something like "C:\Users\{user}\AppData\Local\Belridor\Applications\TransferOutput\"
        /// </summary>
        string TransferLogFileDirectory { get; }

        /// <summary>
        /// Where the project database is located, under Wrt user.
        /// </summary>
        string ProjectDatabasePathWRTCurrentUserName { get; }

        /// <summary>
        /// The directory wherin the project database is physically stored for Windows, and the retrievable repository location for cloud
        /// </summary>
        string ProjectDataDirectory { get; }

        /// <summary>
        /// The directory where the processor certificates are stored, under the bin folder.
        /// </summary>
        string CertificateFolderPath { get; }

        /// <summary>
        /// The directory where processor firmware is stored, that connects via the benchtop interface, in the same 
        /// project data directory as the project database.
        /// </summary>
        string ProcessorFirmwareFolderPath { get; }

        /// <summary>
        /// The directory where firmware is stored, that can be installed via backup
        /// </summary>
        string FirmwareFolderPath { get; }

        /// <summary>
        /// The data folder (with trailing slash) where third party device description json file exists
        /// </summary>
        string ThirdPartyHvacIntegrationCommandDescriptionFolderPath { get; }

        /// <summary>
        /// The data folder (with trailing slash) where third party device description json file exists
        /// </summary>
        string ThirdPartyDoorLockIntegrationConfigFileInstallationFolder { get; }

        // These files are checked into source code control.  They should be stored to the 'Icon' folder.
        string IHASupportedShadeTypesFolderPath { get; }

        /// <summary>
        /// Folder containing documents and images for tool tips, etc..
        /// </summary>
        string IconsFolderPath { get; }

        /// <summary>
        /// In the MSIX implementation this is the sample folder under the read-only location. It
        /// ends with the separator and is recomputed on each read, as is TutorialsFileDirectory.
        /// </summary>
        string SampleProjectsFileDirectory { get; }

        // QI-26884 Detailed help - begin
        string TutorialsFileDirectory { get; }
        /// <summary>
        /// Unlike the directory members above, these four return full paths to single PDF files.
        /// The MSIX implementation places them all under one help folder and does not check that
        /// the files exist.
        /// </summary>
        string EulaFile { get; }
        string FAQFile { get; }
        string ReleaseNotesFile { get; }
        string UserGuideFile { get; }
        // QI-26884 Detailed help - end

        #endregion File paths

        // Utilize in BackupNRestore to determine how many versions of user data (Patterns at the moment) to keep in MSIX local cache.
        int NumberOfOldVersionsDataToKeepInMSIXLocalCache { get; }
        /// <summary>
        /// The MSIX implementation takes the base value of this string, like that of the other
        /// connection strings here, and replaces its LocalDB instance name while troubleshooting is
        /// on. An empty base value is returned unchanged.
        /// </summary>
        string CommonApplicationDataConnectionString { get; }

        /// <summary>
        /// Rewritten under the same troubleshooting rule as the other connection strings, so all of
        /// them point to the same LocalDB instance at once.
        /// </summary>
        string NonDatabaseSpecificConnectionString { get; }

        /// <summary>
        /// This connection string stores ModelInfo, which is platform-wide (all code, platforms) information: things like the device database, updated by Program team.  
        /// Never contains actual data entered by user. Key aspect - this is re-written with each upgrade! In Windows, call this
        /// in the same connection string as the common connection string.
        /// </summary>
        string CommonModelInfoConnectionString { get; }
        
        /// <summary>
        /// This connection string stores ReferenceInfo, which is platform-wide (all code, platforms) such as product code 
        /// substitution data, which data we would need to re-copy into the database if it were deleted.
        /// It can contain actual data entered by the user.  It has no IDENTITY columns.
        /// </summary>
        string CommonReferenceInfoConnectionString { get; }

        /// <summary>
        /// Actual connection string for opened project, dynamically determined.
        /// </summary>
        string ActualProjectConnectionString { get; }

        /// <summary>
        /// LocalDB instance name to be used for stability troubleshooting. When set, connection strings will use this instance name
        /// instead of the default instance name. This allows connection to a LocalDB instance that matches a specific channel name
        /// (e.g., "BelridorLocalDb2022MSIXTroubleshootingProduction" for Production channel).
        /// </summary>
        string LocalDbInstanceNameForTroubleshooting { get; }

        /// <summary>
        /// Whatever the name says, the MSIX implementation joins the file name onto
        /// ApplicationFolderPathWRTCommonApplicationData rather than AppDataDirectory, so database
        /// files land in the per-package, per-user folder.
        /// </summary>
        string GetDatabaseFilePathWRTAppData(string fileName);

        /// <summary>
        /// Returns the value of the ProductVersion assembly property from the main application's assembly
        /// Example: 26.06.5389
        /// </summary>
        string GetApplicationAssemblyVersion();

        /// <summary>
        /// Returns the semantic version of the application.
        /// </summary>
        string GetApplicationAssemblySemanticVersion();

        #region locale and culture

        /// <summary>
        /// Returns generally a two-char culture, such as 'en', that is used to select the correct string table XML file.
        /// This will come either from an environmental variable to simulate it during something like a conversion, or
        /// from the Windows user profile (see impl).
        /// </summary>
        string ApplicationCulture { get; set; }

        /// <summary>
        /// This is a way to force DLL projects to not use the VisualIdManager if it's used by the Unit Test project,
        /// because it's not guaranteed the projects have similar I18N locations.
        /// </summary>
        string TestUICulture { get; }


        /// <summary>
        /// Both flags are settable at run time as well as readable, so whatever code reads them
        /// sees the latest assignment on the shared configuration instance.
        /// </summary>
        bool IsI18NFeatureBeingTested { get; set; }
        bool CrashOnMissingI18NStringKeys { get; set; }

        #endregion locale and culture

        /// <summary>
        /// Returns the value of the "NumberOfPreviousVersionLogs" in application name x settings file.
        /// Default might not be 0 (not found, null, invalid). This value tells us how many previous version folders should be included during log zip. 
        /// Also used to determine whether or not 'Include previous logs' checkbox should be displayed in the UI.
        /// This one is different from IGulliverConfiguration in CLE app, where if property value isn't found, we return 0 by default. 
        /// </summary>
        uint NumberOfPreviousVersionLogs { get; }

        /// <summary>
        /// Settable assembly; the MSIX implementation reads GetEntryAssembly, not this member, to
        /// locate the read-only files.
        /// </summary>
        Assembly MockAssembly { get; set; }

        /// <summary>
        /// There are folders that containing data models, which are different than App data.  App data is Settings.xml, firmware, etc.
        /// In development they exist elsewhere in the source code tree.
        /// For Windows CL, this is the same as the app data.  In cloud, it will be maintained separately.
        /// </summary>
        string GetResourcesLocation(string directoryName);
        /// <summary>
        /// Takes a special folder and a relative product folder. The MSIX implementation passes
        /// ApplicationData and the company folder combined with Common to build
        /// ApplicationIndependentCommonFolderPathWRTApplicationData.
        /// </summary>
        string GetProductVersionIndependentFolderPathWRTSpecialFolder(System.Environment.SpecialFolder specialFolder,
                                                                      string productFolder);

        /// <summary>
        /// When Belridor Designer is launched on app servers, the logged-in user name can be an app pool identity
        /// or a built-in user.
        /// </summary>
        /// <returns>Return true if we login to Belridor Designer with an app pool identity or with built in users.</returns>
        bool VerifyIfLoggedInUserNameIsValid();

        /// <summary>
        /// The MSIX implementation uses this result as a folder level in the common application
        /// data path, which keeps each user's databases apart; the value must therefore be usable
        /// as a folder name.
        /// </summary>
        string GetCurrentUserName();
        /// <summary>
        /// Resets the configuration's cached values, e.g. to point the local Gulliver storage paths elsewhere during unit tests.
        /// </summary>
        void Reset();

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
        string EnableDatabaseTroubleShooting(string channelName, bool appendVersion=false);

        /// <summary>
        /// Disables database troubleshooting mode by removing the LocalDB instance name from
        /// application settings, which causes database connections to use the normal default
        /// LocalDB instance name.
        /// </summary>
        void DisableDatabaseTroubleShooting();
        /// <summary>
        /// The MSIX implementation takes the directory of this assembly's Location to find the bin
        /// folder, and uses the base location instead when this returns null.
        /// </summary>
        Assembly GetEntryAssembly();
    }
}
