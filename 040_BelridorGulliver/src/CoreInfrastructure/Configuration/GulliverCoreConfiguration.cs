/*
 * Reads every folder, file, connection string and culture setting the program needs from the
 * application settings, and caches each value in an instance field on first read so later reads
 * skip the settings lookup. Paths found in settings are made absolute against the executable's
 * folder and usually given a trailing separator. For several keys, a default is computed when the
 * key is absent and written back into the settings. Per-version and per-user folders are built
 * under Windows special folders and created on demand. Callers get the shared instance through the
 * static resolver, and Reset drops most cached values so the next read goes back to the settings.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    /// <summary>
    /// The caches are plain instance fields with no locking, and each getter fills its field on
    /// first use. The resolver hands out the same instance on every call, so cached values persist
    /// across callers until Reset.
    /// </summary>
    [BelridorLoggingAttribute]
    public class GulliverCoreConfiguration : ConfigurationBase, IGulliverCoreConfiguration
    {
        public const string BelridorFolder = "Belridor";
        public const string BelridorDesignerFolder = "Belridor Designer";
        protected const string Logs = "Logs";

        /// <summary>
        /// Common Folder is the Main Folder for all files shared between different client applications like Designer, Pioneer and Addin.
        /// </summary>
        protected const string CommonFolder = "Common";
        /// <summary>
        /// Ends with a backslash, so paths built from it keep a trailing separator.
        /// </summary>
        protected const string TransferOutput = @"TransferOutput\";
        readonly string applicationTempDirectoryKey = "ApplicationTempDirectory";
        protected const string ActivityReports = "Activity Reports";
        protected const string ThirdPartyDeviceFolder = "ThirdPartyDevice";

        private const string IconsFolderName = "Icons";
        public const string gulliverAppDataDirectoryKey = "GulliverBinDirectory";
        private const string applicationCultureKey = "ApplicationCulture";
        private const string testUICultureKey = "TestUICulture";
        private const string isI18NFeatureBeingTestedKey = "IsI18NFeatureBeingTested";
        private const string crashOnMissingI18NStringKeysKey = "CrashOnMissingI18NStringKeys";
        private const string certificateFolderPathKey = "CertificateFolderPath";
        private const string ProcessorFirmwareFolderPathKey = "ProcessorFirmwareFolderPath";

        protected const string ThirdPartyDeviceFolderKey = "ThirdPartyHvacIntegrationCommandDescriptionFolderPath";
        public const string IconsFolderPathKey = "IconsFolderPath";
        private const string sampleProjectsFileDirectoryKey = "SampleProjectsFileDirectory";
        private const string tutorialsFileDirectoryKey = "TutorialsFileDirectory";
        private const string eulaFileKey = "EULAFilePath";
        private const string faqFileKey = "FAQsFilePath";
        private const string releaseNotesFileKey = "ReleaseNotesFilePath";
        private const string userGuideFileKey = "UserGuideFilePath";
        private const string NumberOfOldVersionsDataToKeepInMSIXLocalCacheKey = "NumberOfOldVersionsDataToKeepInMSIXLocalCache";
        public string nonDatabaseSpecificConnectionStringKey = "NonDatabaseSpecificConnectionString";

        public const string commonApplicationDataConnectionStringKey = "CommonApplicationDataConnectionString";
        public const string commonModelInfoConnectionStringKey = "CommonModelInfoConnectionString";
        public const string commonReferenceInfoConnectionStringKey = "CommonReferenceInfoConnectionString";
        public const string commonProjectConnectionStringKey = "CommonProjectConnectionString";
        /// <summary>
        /// Maps a resource directory name to the location GetResourcesLocation found for it. It is
        /// created lazily by LocationCache and discarded by Reset.
        /// </summary>
        private Dictionary<string, string> locationCache;

        /// <summary>
        /// Makes VerifyIfLoggedInUserNameIsValid log the profile path only on the first check per
        /// instance whose user name passes.
        /// </summary>
        private bool isUserProfileLogged;

        /// <summary>
        /// Settable, so another resolver can be supplied. The default one holds one classic and one
        /// packaged instance and picks between them.
        /// </summary>
        public static IGulliverConfigurationResolver GulliverConfigurationResolver { get; set; } = new GulliverConfigurationResolver();

        public static IGulliverCoreConfiguration Instance
        {
            // Goes through the resolver on every access rather than storing an instance, so a
            // replaced resolver takes effect immediately.
            get { return GetConfiguration(); }
        }

        protected Dictionary<string, string> LocationCache
        {
            get
            {
                if (locationCache == null)
                {
                    locationCache = new Dictionary<string, string>();
                }
                return locationCache;
            }
        }

        #region IGulliverCoreConfiguration - Properties

        private string commonApplicationDataConnectionString;
        private string nonDatabaseSpecificConnectionString;
        private string commonModelInfoConnectionString;
        private string commonReferenceInfoConnectionString;
        private string commonProjectConnectionString;
        private string applicationTempDirectory;
        private string applicationCulture;
        private string testUICulture;
        private string isI18NFeatureBeingTested;
        /// <summary>
        /// Nullable so that a setting not yet read can be told apart from false.
        /// </summary>
        private bool? crashOnMissingI18NStringKeys;

        private string gulliverAppDataDirectory = null;
        public virtual string AppDataDirectory
        {
            get
            {
                if (gulliverAppDataDirectory == null)
                {
                    gulliverAppDataDirectory = GetAppSettingKeyValue(gulliverAppDataDirectoryKey);
                    // An absent or empty key yields the relative folder made of a dot plus the
                    // separator. That value is also written back into the settings, so it appears
                    // there from then on.
                    if (string.IsNullOrEmpty(gulliverAppDataDirectory))
                    {
                        gulliverAppDataDirectory = @"." + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                        AddMissingAppSettingKeyValuePair(gulliverAppDataDirectoryKey, gulliverAppDataDirectory);
                    }
                    else
                    {
                        // A relative configured value is resolved against the executable's folder,
                        // not the current directory. For example, a value of Data becomes the
                        // executable folder's Data subfolder, and the check below then appends the
                        // separator.
                        gulliverAppDataDirectory = GetFullPath(gulliverAppDataDirectory);
                        // Either separator style counts as an existing trailing separator, so none
                        // is doubled. GetResourcesLocation concatenates names directly onto this
                        // value and relies on the separator being there.
                        if (!gulliverAppDataDirectory.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator) && !gulliverAppDataDirectory.EndsWith("/"))
                        {
                            gulliverAppDataDirectory = gulliverAppDataDirectory + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                        }
                    }
                }
                return gulliverAppDataDirectory;
            }
        }

        /// <summary>
        /// Read-only resources are looked up under the same folder as AppDataDirectory. Overriding
        /// this property changes where GetResourcesLocation falls back to.
        /// </summary>
        public virtual string ApplicationFolderPathForReadOnlyFiles
        {
            get { return AppDataDirectory; }
        }

        // Common folder hierarchy
        // [Special Folder]\Belridor\Common\
        public virtual string ApplicationIndependentCommonFolderPathWRTApplicationData
        {
            get
            {
                string commonApplicationFolderPath;
                // When the check passes, the folder lives under the roaming ApplicationData
                // folder. Otherwise it lives under CommonApplicationData with the sanitized user
                // name appended, so each user still gets a separate folder.
                if (VerifyIfLoggedInUserNameIsValid())
                {
                    commonApplicationFolderPath = GetProductVersionIndependentFolderPathWRTSpecialFolder(Environment.SpecialFolder.ApplicationData, Path.Combine(BelridorFolder, CommonFolder));
                }
                else
                {
                    // Special characters are stripped so the name can serve as a folder name.
                    // Names that differ only in removed characters map to the same folder.
                    string loggedInUserName = StringUtilities.RemoveSpecialCharacters(Environment.UserName);
                    commonApplicationFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine(BelridorFolder, CommonFolder, loggedInUserName));
                    // Both branches create the folder (the first one inside
                    // GetProductVersionIndependentFolderPathWRTSpecialFolder), so callers receive
                    // an existing directory.
                    if (!Directory.Exists(commonApplicationFolderPath))
                    {
                        Directory.CreateDirectory(commonApplicationFolderPath);
                    }
                }
                return commonApplicationFolderPath;
            }
        }

        // Common folder hierarchy
        // [Special Folder]\Belridor\Common\
        public virtual string AppCommonLocalApplicationData
        {
            get
            {
                // Not cached: every read repeats the user-name check and the folder creation.
                return ApplicationIndependentCommonFolderPathWRTApplicationData;
            }
        }

        public string ApplicationTempDirectory
        {
            get
            {
                if (applicationTempDirectory == null)
                {
                    //Making Backward compatibility
                    var configuredValue = GetAppSettingKeyValue(applicationTempDirectoryKey);
                    // A configured value is used as given, without GetFullPath, so a relative
                    // value stays relative to the current directory. Otherwise the folder is Temp
                    // under AppDataDirectory, for example the dot-separator default plus Temp.
                    // Reset does not clear this cache.
                    if (!string.IsNullOrEmpty(configuredValue))
                    {
                        applicationTempDirectory = configuredValue;
                    }
                    else
                    {
                        applicationTempDirectory = Path.Combine(AppDataDirectory, "Temp");
                    }
                }
                return applicationTempDirectory;
            }
        }

        public virtual string ActivityReportFileDirectory
        {
            // Yields CommonApplicationData, then Belridor, Belridor Designer, the versioned folder,
            // Belridor Designer again, the product type and Activity Reports. Reading it creates
            // the folders up to the inner Belridor Designer folder but not the last two levels.
            get { return Path.Combine(ApplicationFolderPathWRTCommonApplicationData, CoreInfrastructureUtilities.ProductTypeString, ActivityReports); }
        }

        public string LogFileDirectory
        {
            // Delegates to the logging setup, so the log folder is decided there and not by any
            // key in these settings.
            get { return BelridorLogging.AppLogPath; }
        }

        public virtual string TransferLogFileDirectory
        {
            // TransferOutput carries its own trailing backslash, so the result ends with a
            // separator. The folder itself is not created here.
            get { return Path.Combine(ApplicationFolderPathWRTCommonApplicationData, TransferOutput); }
        }

        public virtual string ProjectDatabasePathWRTCurrentUserName
        {
            // AppDataDirectory already ends with a separator. The user name comes from the Windows
            // identity via GetCurrentUserName, not from Environment.UserName.
            get { return Path.Combine(AppDataDirectory, GetCurrentUserName()); }
        }

        protected string projectDataDirectory;
        public virtual string ProjectDataDirectory
        {
            get
            {
                // Computed once per instance and not cleared by Reset. Because the folder name
                // includes the process id and a timestamp, a new process gets a fresh folder while
                // repeated reads within one process share it.
                if (string.IsNullOrEmpty(projectDataDirectory))
                {
                    projectDataDirectory = GetProjectDataDirectoryForInstance();
                }
                return projectDataDirectory;
            }
        }

        protected string certificateFolderPath = null;
        public virtual string CertificateFolderPath
        {
            get
            {
                if (certificateFolderPath == null)
                {
                    // Returned exactly as stored, with no path resolution and no trailing
                    // separator. An absent key leaves the field null, so the settings are read
                    // again on the next access.
                    certificateFolderPath = GetAppSettingKeyValue(certificateFolderPathKey);
                }
                return certificateFolderPath;
            }
        }

        protected string processorFirmwareFolderPath = null;
        public virtual string ProcessorFirmwareFolderPath
        {
            get
            {
                if (processorFirmwareFolderPath == null)
                {
                    // The same raw, unresolved read as CertificateFolderPath.
                    processorFirmwareFolderPath = GetAppSettingKeyValue(ProcessorFirmwareFolderPathKey);
                }
                return processorFirmwareFolderPath;
            }
        }

        protected string firmwareFolderPath = null;
        public virtual string FirmwareFolderPath
        {
            get
            {
                if (firmwareFolderPath == null)
                {
                    firmwareFolderPath = GetFullPath(GetAppSettingKeyValue("FirmwareFolderPath"));
                }
                // A missing key makes GetFullPath return null, which falls through to the Firmware
                // folder under the application base directory with a trailing separator. The
                // normalized value is stored back, so later reads skip both the settings read and
                // the fix-ups.
                if (string.IsNullOrEmpty(firmwareFolderPath))
                {
                    firmwareFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware") + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                }
                else
                {
                    if (!firmwareFolderPath.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator))
                    {
                        firmwareFolderPath = firmwareFolderPath + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                    }
                }
                return firmwareFolderPath;
            }
        }

        protected string thirdPartyHvacIntegrationCommandDescriptionFolderPath = null;
        public virtual string ThirdPartyHvacIntegrationCommandDescriptionFolderPath
        {
            get
            {
                if (thirdPartyHvacIntegrationCommandDescriptionFolderPath == null)
                {
                    thirdPartyHvacIntegrationCommandDescriptionFolderPath = GetFullPath(GetAppSettingKeyValue(ThirdPartyDeviceFolderKey));
                }

                // Same scheme as FirmwareFolderPath, defaulting to the ThirdPartyDevice folder
                // under the application base directory.
                if (string.IsNullOrEmpty(thirdPartyHvacIntegrationCommandDescriptionFolderPath))
                {
                    thirdPartyHvacIntegrationCommandDescriptionFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ThirdPartyDeviceFolder) + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                }
                else
                {
                    if (!thirdPartyHvacIntegrationCommandDescriptionFolderPath.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator))
                    {
                        thirdPartyHvacIntegrationCommandDescriptionFolderPath += CoreInfrastructureUtilities.DirectoryPathSeparator;
                    }
                }
                return thirdPartyHvacIntegrationCommandDescriptionFolderPath;
            }
        }

        protected string thirdPartyDoorLockIntegrationConfigFileFolder = null;
        public virtual string ThirdPartyDoorLockIntegrationConfigFileInstallationFolder
        {
            get
            {
                if (string.IsNullOrEmpty(thirdPartyDoorLockIntegrationConfigFileFolder))
                {
                    // Built from the entry assembly's folder rather than the base directory, and
                    // without a trailing separator. If ApplicationFolderPath is empty, the result
                    // is the relative path ThirdPartyDevice.
                    thirdPartyDoorLockIntegrationConfigFileFolder = Path.Combine(ApplicationFolderPath, ThirdPartyDeviceFolder);
                }

                return thirdPartyDoorLockIntegrationConfigFileFolder;
            }
        }

        protected string iHASupportedShadeTypesFolderPath = null;
        public virtual string IHASupportedShadeTypesFolderPath
        {
            get
            {
                if (iHASupportedShadeTypesFolderPath == null)
                {
                    iHASupportedShadeTypesFolderPath = GetFullPath(GetAppSettingKeyValue("IHASupportedShadeTypesFolderPath"));
                }
                // Same scheme as FirmwareFolderPath, defaulting to the IHA folder under the
                // application base directory.
                if (string.IsNullOrEmpty(iHASupportedShadeTypesFolderPath))
                {
                    iHASupportedShadeTypesFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHA") + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                }
                else
                {
                    if (!iHASupportedShadeTypesFolderPath.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator))
                    {
                        iHASupportedShadeTypesFolderPath = iHASupportedShadeTypesFolderPath + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                    }
                }
                return iHASupportedShadeTypesFolderPath;
            }
        }

        protected string iconsFolderPath = null;
        public virtual string IconsFolderPath
        {
            get
            {
                if (iconsFolderPath == null)
                {
                    iconsFolderPath = GetFullPath(GetAppSettingKeyValue(IconsFolderPathKey));
                    // Unlike the firmware and device defaults, this default is also written back
                    // into the settings, before the Common suffix below is added.
                    if (string.IsNullOrEmpty(iconsFolderPath))
                    {
                        iconsFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, IconsFolderName) + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                        AddMissingAppSettingKeyValuePair(IconsFolderPathKey, iconsFolderPath);
                    }
                    else
                    {
                        if (!iconsFolderPath.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator))
                        {
                            iconsFolderPath = iconsFolderPath + @CoreInfrastructureUtilities.DirectoryPathSeparator;
                        }
                    }

                    // The nested IconsFolderPath read returns the just-assigned field because it
                    // is no longer null, so Common is appended only once. For example, a
                    // configured Icons folder becomes the absolute Icons path with Common added,
                    // without a trailing separator.
                    iconsFolderPath = Path.Combine(IconsFolderPath, CommonFolder);
                }
                return iconsFolderPath;
            }
        }

        private string sampleProjectsFileDirectory = null;
        public virtual string SampleProjectsFileDirectory
        {
            get
            {
                // An empty value as well as null triggers a re-read, so an empty or absent key is
                // looked up on every access. The value is returned unresolved. The tutorials,
                // EULA, FAQ, release notes and user guide properties follow the same pattern.
                if (string.IsNullOrEmpty(sampleProjectsFileDirectory))
                {
                    sampleProjectsFileDirectory = GetAppSettingKeyValue(sampleProjectsFileDirectoryKey);
                }

                return sampleProjectsFileDirectory;
            }
        }

        private string tutorialsFileDirectory = null;
        public virtual string TutorialsFileDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(tutorialsFileDirectory))
                {
                    tutorialsFileDirectory = GetAppSettingKeyValue(tutorialsFileDirectoryKey);
                }
                return tutorialsFileDirectory;
            }
        }

        private string eulaFile = null;
        public virtual string EulaFile
        {
            get
            {
                if (string.IsNullOrEmpty(eulaFile))
                {
                    eulaFile = GetAppSettingKeyValue(eulaFileKey);
                }
                return eulaFile;
            }
        }

        private string faqFile = null;
        public virtual string FAQFile
        {
            get
            {
                if (string.IsNullOrEmpty(faqFile))
                {
                    faqFile = GetAppSettingKeyValue(faqFileKey);
                }
                return faqFile;
            }
        }

        private string releaseNotesFile = null;
        public virtual string ReleaseNotesFile
        {
            get
            {
                if (string.IsNullOrEmpty(releaseNotesFile))
                {
                    releaseNotesFile = GetAppSettingKeyValue(releaseNotesFileKey);
                }
                return releaseNotesFile;
            }
        }

        private string userGuideFile = null;
        public virtual string UserGuideFile
        {
            get
            {
                if (string.IsNullOrEmpty(userGuideFile))
                {
                    userGuideFile = GetAppSettingKeyValue(userGuideFileKey);
                }
                return userGuideFile;
            }
        }

        /// <summary>
        /// When set, it replaces the entry assembly in ApplicationFolderPath and in the version
        /// getters, which also changes the versioned folder names.
        /// </summary>
        public Assembly MockAssembly { get; set; }

        #endregion

        #region IGulliverCoreConfiguration - Methods

        public virtual string ApplicationFolderPath
        {
            get
            {
                // Returns the folder of the entry assembly file. Returns an empty string when
                // there is no entry assembly or it reports no location.
                var assembly = GetEntryAssembly();
                var location = assembly?.Location;
                if (!string.IsNullOrEmpty(location))
                {
                    return Path.GetDirectoryName(location);
                }
                return string.Empty;
            }
        }

        public virtual string ApplicationFolderPathWRTCommonApplicationData
        {
            // A machine-wide, per-version folder, which GetApplicationFolderPathWRTSpecialFolder
            // creates if missing on every read.
            get { return GetApplicationFolderPathWRTSpecialFolder(Environment.SpecialFolder.CommonApplicationData); }
        }

        public virtual string CommonApplicationDataConnectionString
        {
            get
            {
                // Only null triggers a read, so an absent key is looked up again on each access.
                // The other connection string properties below work the same way.
                if (commonApplicationDataConnectionString == null)
                {
                    commonApplicationDataConnectionString = GetAppSettingKeyValue(commonApplicationDataConnectionStringKey);
                }
                return commonApplicationDataConnectionString;
            }
        }

        public virtual string NonDatabaseSpecificConnectionString
        {
            get
            {
                if(nonDatabaseSpecificConnectionString == null)
                {
                    nonDatabaseSpecificConnectionString = GetAppSettingKeyValue(nonDatabaseSpecificConnectionStringKey);
                }
                return nonDatabaseSpecificConnectionString;
            }
        }

        public virtual string CommonModelInfoConnectionString
        {
            get
            {
                if (commonModelInfoConnectionString == null)
                {
                    commonModelInfoConnectionString = GetAppSettingKeyValue(commonModelInfoConnectionStringKey);
                }
                return commonModelInfoConnectionString;
            }
        }

        public virtual string CommonReferenceInfoConnectionString
        {
            get
            {
                if (commonReferenceInfoConnectionString == null)
                {
                    commonReferenceInfoConnectionString = GetAppSettingKeyValue(commonReferenceInfoConnectionStringKey);
                }
                return commonReferenceInfoConnectionString;
            }
        }

        public virtual string ActualProjectConnectionString
        {
            get
            {
                // Reset sets the field back to null, so the next read loads and uniquifies the
                // connection string again. A missing or empty key makes
                // LoadProjectConnectionString throw, and the field is left null so the next read
                // tries again.
                if (commonProjectConnectionString == null)
                {
                    LoadProjectConnectionString();
                }
                return commonProjectConnectionString;
            }
        }

        public string ApplicationCulture
        {
            get
            {
                if (applicationCulture == null)
                {
                    applicationCulture = GetAppSettingKeyValue(applicationCultureKey);
                    // Only an absent key (null) takes the current culture's name and writes it
                    // back. An empty configured value is kept and returned as empty.
                    if (applicationCulture == null)
                    {
                        applicationCulture = CultureInfo.CurrentCulture.Name;
                        AddMissingAppSettingKeyValuePair(applicationCultureKey, applicationCulture);
                    }
                }
                return applicationCulture;
            }
            set
            {
                if (string.IsNullOrEmpty(value)                // Nonsensical to reset application culture to null or empty string
                    || string.Compare(applicationCulture, value, ignoreCase: true) == 0) // Value passed is the same as the current app culture, so why do much work.
                {
                    return;
                }

                // Throws CultureNotFoundException for names the platform does not know, before
                // anything has been changed.
                var newCultureInfo = new CultureInfo(value);

                // Compares the normalized name against the getter, which loads the stored value if
                // the field is still null. Example: field null, stored en-US, value en-us. The
                // first check passes because the field is null, CultureInfo then gives en-US,
                // which matches the stored value, so nothing is written.
                if (!string.Equals(ApplicationCulture, newCultureInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    applicationCulture = newCultureInfo.Name;

                    // Persists the normalized name, so values saved through this setter use the
                    // platform's casing of the culture name.
                    UpdateAppSettingKeyValuePair(applicationCultureKey, applicationCulture);
                }
            }
        }

        public string TestUICulture
        {
            get
            {
                if (testUICulture == null)
                {
                    testUICulture = GetAppSettingKeyValue(testUICultureKey);
                    // An absent key becomes an empty string, which is cached but, unlike
                    // ApplicationCulture, not written back.
                    if (testUICulture == null)
                    {
                        testUICulture = string.Empty;
                    }
                }
                return testUICulture;
            }
        }

        public bool IsI18NFeatureBeingTested
        {
            get
            {
                if (isI18NFeatureBeingTested == null)
                {
                    isI18NFeatureBeingTested = GetAppSettingKeyValue(isI18NFeatureBeingTestedKey);
                    if (isI18NFeatureBeingTested == null)
                    {
                        isI18NFeatureBeingTested = "False";
                        // An absent key is cached as False and saved to the settings.
                        AddMissingAppSettingKeyValuePair(isI18NFeatureBeingTestedKey, isI18NFeatureBeingTested);
                    }
                }

                // Return as string comparison since string may be called Pseudo, Off
                return string.Compare(isI18NFeatureBeingTested, "TRUE", ignoreCase: true) == 0;
            }
            set
            {
                // The setter always writes the setting, even when the value is unchanged.
                if (value)
                {
                    isI18NFeatureBeingTested = "True";
                }
                else
                {
                    isI18NFeatureBeingTested = "False";
                }

                UpdateAppSettingKeyValuePair(isI18NFeatureBeingTestedKey, isI18NFeatureBeingTested);
            }
        }

        public bool CrashOnMissingI18NStringKeys
        {
            get
            {
                if (crashOnMissingI18NStringKeys == null)
                {
                    var configValue = GetAppSettingKeyValue(crashOnMissingI18NStringKeysKey);
                    // Any value other than true leaves the field null, so the setting is read
                    // again on each access until it is true or the setter assigns a value. The
                    // setter affects only this instance and is not saved.
                    if (string.Equals(configValue, "true", StringComparison.OrdinalIgnoreCase))
                    {
                        crashOnMissingI18NStringKeys = true;
                    }
                }
                return crashOnMissingI18NStringKeys == true;
            }
            set
            {
                crashOnMissingI18NStringKeys = value;
            }
        }

        private int? numberOfOldVersionsDataToKeepInMSIXLocalCache;
        public int NumberOfOldVersionsDataToKeepInMSIXLocalCache
        {
            get
            {
                if (numberOfOldVersionsDataToKeepInMSIXLocalCache == null)
                {
                    string value = GetAppSettingKeyValue(NumberOfOldVersionsDataToKeepInMSIXLocalCacheKey);
                    // An absent or empty key means int.MaxValue. Any other text goes through
                    // int.Parse, which throws FormatException or OverflowException for non-numeric
                    // or out-of-range text, and the field then stays null so the next read tries
                    // again.
                    if (string.IsNullOrEmpty(value))
                    {
                        numberOfOldVersionsDataToKeepInMSIXLocalCache = int.MaxValue;
                    }
                    else
                    {
                        numberOfOldVersionsDataToKeepInMSIXLocalCache = int.Parse(value);
                    }
                }
                return numberOfOldVersionsDataToKeepInMSIXLocalCache.Value;
            }
        }

        /// <summary>
        /// The base class returns null here and zero for NumberOfPreviousVersionLogs. Subclasses
        /// may override both.
        /// </summary>
        public virtual string LocalDbInstanceNameForTroubleshooting { get { return null; } }

        // The installed (non-MSIX) layout has no troubleshooting instance: nothing is stored.
        public virtual string EnableDatabaseTroubleShooting(string channelName, bool appendVersion = false) { return null; }

        public virtual void DisableDatabaseTroubleShooting() { }

        public virtual uint NumberOfPreviousVersionLogs { get { return 0; } }
        #endregion

        public static IGulliverCoreConfiguration GetConfiguration()
        {
            // The resolver chooses between the classic and the packaged instance on every call.
            return GulliverConfigurationResolver.ResolveGulliverConfiguration();
        }

        public string GetResourcesLocation(string directoryName)
        {
            // Both found and fallback locations are cached per directory name until Reset, so a
            // folder created later is not noticed.
            if (LocationCache.ContainsKey(directoryName))
            {
                return LocationCache[directoryName];
            }

            string resourcesLocation;
            // First choice is a direct subfolder of the folder holding this executing assembly,
            // which can differ from the entry assembly's folder.
            resourcesLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + directoryName;
            if (Directory.Exists(resourcesLocation))
            {
                LocationCache.Add(directoryName, resourcesLocation);
                return resourcesLocation;
            }

            //If not found as first level subdirectory, then look for the top level directory.
            if (!string.IsNullOrEmpty(ApplicationFolderPathForReadOnlyFiles))
            {
                // The fallback is not checked for existence. AppDataDirectory ends with a
                // separator, so a name X with the default folder gives the dot-separator path
                // followed by X. In this class the value is never empty, so the empty-string
                // return is reachable only through an override.
                resourcesLocation = ApplicationFolderPathForReadOnlyFiles +
                                    directoryName;
                LocationCache.Add(directoryName, resourcesLocation);
                return resourcesLocation;
            }

            return string.Empty;
        }

        public virtual string GetDatabaseFilePathWRTAppData(string fileName)
        {
            // Reading AppDataDirectory first can write its default key into the settings on first
            // use.
            return Path.Combine(AppDataDirectory, fileName);
        }

        public string GetApplicationAssemblyVersion()
        {
            // The version comes from the entry assembly or MockAssembly. It also names the
            // per-version folders built in GetApplicationFolderPathWRTSpecialFolder.
            return CoreInfrastructureUtilities.GetApplicationAssemblyVersion(GetEntryAssembly());
        }

        public string GetApplicationAssemblySemanticVersion()
        {
            return CoreInfrastructureUtilities.GetApplicationAssemblySemanticVersion(GetEntryAssembly());
        }

        public Assembly GetEntryAssembly()
        {
            return MockAssembly ?? Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// This method determines if the user name under which the application is executed is valid. For the purposes of this configurator, a valid user name is defined
        /// as a name that contains English characters and numbers only. Ir another words, if the user name for which the application is run is of Chinese characters
        /// or any other languages requiring more than a byte to store, then we consider this login name as invalid. 
        /// </summary>
        /// <returns>Boolean result true is the login name is valid, otherwise false is returned.</returns>
        public bool VerifyIfLoggedInUserNameIsValid()
        {
            // A failing user name returns false straight away, without reading the profile path or
            // logging.
            bool isLoggedInUserNameValid = StringUtilities.DoesWordContainsOnlyEnglishCharactersAndNumbers(Environment.UserName);
            if (isLoggedInUserNameValid)
            {
                // The user profile folder name can differ from the user name,
                // so it is checked as well.
                var profileDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                if (!isUserProfileLogged)
                {
                    isUserProfileLogged = true;

                    Log.LogInformation("User profile path - {UserProfilePath}", profileDir);
                }

                // Takes the last segment of the profile path. Its result replaces the user-name
                // result, so both must pass for the method to return true.
                isLoggedInUserNameValid = StringUtilities.DoesWordContainsOnlyEnglishCharactersAndNumbers(profileDir.Split(Path.DirectorySeparatorChar).Last());
            }

            return isLoggedInUserNameValid;
        }

        /// <summary>
        /// The <see cref="GetProductVersionIndependentFolderPathWRTSpecialFolder"/> method returns the FolderPath of product independent data.
        /// It takes two parameters as arguments, specialFolder and productFolder, and creates the folder when it does not exist.
        /// </summary>
        /// <param name="specialFolder">Takes Environment.SpecialFolder as argument</param>
        /// <param name="productFolder">Takes Product Specific Folder as argument</param>
        /// <returns>Returns the FolderPath of product independent data.</returns>
        public string GetProductVersionIndependentFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder, string productFolder)
        {
            productFolder = Path.Combine(Environment.GetFolderPath(specialFolder), productFolder);
            if (!Directory.Exists(productFolder))
            {
                Directory.CreateDirectory(productFolder);
            }
            return productFolder;
        }

        public string GetCurrentUserName()
        {
            // The Windows account's name without its domain; elsewhere (no Windows identity) the user name.
            return OperatingSystem.IsWindows() ? WindowsIdentity.GetCurrent().Name.Split('\\')[1] : Environment.UserName;
        }

        public virtual void Reset()
        {
            // Clears the cached connection strings, app-data folder, culture, folder paths and
            // resource cache. The temp and project data directories, file paths, certificate and
            // processor firmware paths, test culture, I18N flags and the non-database connection
            // string keep their cached values.
            commonApplicationDataConnectionString = null;
            commonReferenceInfoConnectionString = null;
            commonModelInfoConnectionString = null;
            commonProjectConnectionString = null;
            gulliverAppDataDirectory = null;

            applicationCulture = null;

            firmwareFolderPath = null;
            iHASupportedShadeTypesFolderPath = null;
            thirdPartyHvacIntegrationCommandDescriptionFolderPath = null;
            iconsFolderPath = null;
            locationCache = null;

            // Resets the underlying settings agent as well, after the local caches are cleared.
            ConfigAgent.Reset();
        }

        protected string GetProjectDataDirectoryForInstance()
        {
            // Starts from the per-user folder under AppDataDirectory, so each Windows user gets a
            // separate tree.
            string projectDataDirValue = ProjectDatabasePathWRTCurrentUserName;

            // Create the unique folder name
            string uniqueFolderName = CoreInfrastructureUtilities.GetUniqueNameAppendedWithProcessIdAndTimeStamp(BelridorFolder);

            // Appends the unique name built from Belridor, the process id and a timestamp, then a
            // trailing separator. The folder is not created here.
            projectDataDirValue = Path.Combine(projectDataDirValue, uniqueFolderName);
            if (!projectDataDirValue.EndsWith(@CoreInfrastructureUtilities.DirectoryPathSeparator) && !projectDataDirValue.EndsWith("/"))
            {
                projectDataDirValue = projectDataDirValue + @CoreInfrastructureUtilities.DirectoryPathSeparator;
            }

            return projectDataDirValue;
        }

        protected string GetFullPath(string path)
        {
            if (path != null)
            {
                // Temporarily points the process-wide current directory at the executable's folder
                // so Path.GetFullPath resolves relative settings against it, then restores the
                // original directory. Absolute paths come back unchanged apart from normalization.
                string originalPath = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(Path.GetDirectoryName(OperatingSystem.IsWindows() ? WindowsExecutablePath() : Environment.ProcessPath));
                string fullPath = Path.GetFullPath(path);
                Directory.SetCurrentDirectory(originalPath);
                return fullPath;
            }
            // Null in gives null out, which the folder getters treat as an absent setting and
            // replace with their defaults.
            return null;
        }

        // WinForms' executable path, in a method of its own so that only Windows loads WinForms.
        private static string WindowsExecutablePath() => Application.ExecutablePath;

        private string GetApplicationFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder)
        {
            // Application folder hierarchy
            // [Special Folder]\Belridor\Belridor Designer\Belridor Designer 17.1.x.x\Belridor Designer
            string applicationFolderPath = System.IO.Path.Combine(BelridorFolder, BelridorDesignerFolder, "Belridor Designer " + GetApplicationAssemblyVersion(), BelridorDesignerFolder);

            // The folder is created when missing, so every property built on this method makes
            // sure the versioned folder exists.
            applicationFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(specialFolder), applicationFolderPath);
            if (!Directory.Exists(applicationFolderPath))
            {
                Directory.CreateDirectory(applicationFolderPath);
            }

            return applicationFolderPath;
        }

        void LoadProjectConnectionString()
        {
            // Read again on every load, since Reset clears the cached result.
            commonProjectConnectionString = GetAppSettingKeyValue(commonProjectConnectionStringKey);

            if (String.IsNullOrEmpty(commonProjectConnectionString))
            {
                string exceptionMessage;
                try
                {
                    exceptionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GulliverCoreConfiguration_ProjectConnectionStringNotFoundException, (CultureInfo)null);
                }
                catch (I18NResourceNotFoundException)
                {
                    exceptionMessage = "The Project Connection String is missing from the configuration file.";
                }

                commonProjectConnectionString = null;
                // The message comes from the localized strings, with an English fallback when the
                // resource lookup fails. The exception propagates to whoever read
                // ActualProjectConnectionString.
                throw new BelridorException(exceptionMessage);
            }
            // Setting to unique Database & Path
            commonProjectConnectionString = CoreInfrastructureUtilities.GetUniqueConnectionStringForSQLServer(commonProjectConnectionString);
        }

        /// <summary>
        /// Fetched from the logging wrapper on every use rather than stored in a field.
        /// </summary>
        private static ILogger<GulliverCoreConfiguration> Log => BelridorLogging<GulliverCoreConfiguration>.Log;
    }
}
