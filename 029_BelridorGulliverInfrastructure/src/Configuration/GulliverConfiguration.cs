/*
 * Exposes the application's settings as properties on one shared instance, and most getters read
 * their key once through the inherited lookup, parse it and keep the result in a field. Null, or
 * zero for a few fields, marks a value as not yet read, and an empty or unparseable value is
 * replaced by a default; several getters also pass that default to
 * AddMissingAppSettingKeyValuePair. Product type and current application id are shared state:
 * SetProductType clears the file-extension caches and raises events, and setting
 * CurrentApplicationId clears the connection strings that GetProjectConnectionStringByApplication
 * resolves from an attribute on the id. Folder helpers build product- and version-specific paths
 * under Windows special folders and create them when missing, while the guest-room getters read a
 * separate gpdSettings section. Reset clears only some of the cached fields, so the rest keep
 * their first-read value for the life of the process.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Installer;
    using Belridor.Gulliver.Infrastructure.myBelridorService;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;

    using CD = Belridor.Gulliver.CoreInfrastructure.Configuration;
    using CoreUtilities = Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities;

    /// <summary>
    /// Implements both configuration interfaces on a single object; the constructor is internal, so
    /// code outside the assembly reaches it only through Instance. Every cached field below
    /// therefore lives on that one instance, and a value cached by one caller is what every other
    /// caller sees until Reset or a setter replaces it.
    /// </summary>
    public class GulliverConfiguration : CD.ConfigurationBase, IGulliverConfiguration, CD.IConfigurationBase
    {
        #region Defines
        /// <summary>
        /// Public file name for the SQL Server form of the global preference database; it is not
        /// combined into any path inside this class.
        /// </summary>
        public const string SQLGlobalPreferenceDBFileName = "SqlGlobalPreferenceInfoData.mdf";
        public const string SQLiteGlobalPreferenceDBFileName = "GlobalPreferenceInfo.sqlite";
        /// <summary>
        /// Last folder segment of both global preference database paths, so the user and common
        /// variants end in the ProductType name followed by this folder.
        /// </summary>
        public const string GlobalPreferenceDBFolder = "GlobalPreferenceDBFile";
        /// <summary>
        /// Starting value for MulticastMembershipStatusRetryCount; it is kept when the key is
        /// missing or does not parse as an unsigned integer.
        /// </summary>
        private const int MulticastMembershipStatusRetryCountDefault = 30;
        /// <summary>
        /// Public fallback that EventLogsTimeInterval uses whenever its key is empty or does not
        /// parse as an int.
        /// </summary>
        public const int EventLogsDefaultTimeInterval = 24; // 24 Hrs
        /// <summary>
        /// Canonical spelling the CommunicationMode setter stores for any value other than OFFLINE;
        /// IsCommunicationModeOnline compares against it ignoring case.
        /// </summary>
        private const string ONLINE_MODE = "Online";
        /// <summary>
        /// App setting key whose non-blank value replaces both computed global reference database
        /// folders; GetFolderPathForGlobalReferenceDB and
        /// GetUserAppDataFolderPathForGlobalPreferencesDB each check it first.
        /// </summary>
        private const string OverrideGlobalReferenceDBFolderKey = "GlobalReferenceDBFolder";
        #endregion

        #region Fields
        /// <summary>
        /// Placeholder text that DelayBetweenCommands treats exactly like an empty setting,
        /// compared ignoring case, so a configuration that still holds this text gets the 100
        /// default.
        /// </summary>
        private const string DELAYBETWEENCOMMANDSCONFIGVALUE = "**DELAYBETWEENCOMMANDS**";
        /// <summary>
        /// Cached IntegratedActivitiesXML value; unlike most string caches here, its getter
        /// re-reads whenever the field is empty as well as null.
        /// </summary>
        private string integratedActivitiesXML;

        private string activityReportUserGuide;

        /// <summary>
        /// Built once from the child nodes of one appSettings node and only ever handed out wrapped
        /// as read-only.
        /// </summary>
        private List<string> supportedLinkTypesForAthenaProcessor;

        /// <summary>
        /// Nullable fields like this one double as the lazy-load flag: null means not read yet, and
        /// Reset sets some of them back to null so the next access reads the file again.
        /// </summary>
        private DataStorageType? projectDatabaseStorageType;
        private int? maxMRUItemsCount;
        private bool? allowDevelopmentProcessorCertificate;
        /// <summary>
        /// Both ByApplication caches hold whichever connection string the current application id
        /// resolves to; the CurrentApplicationId setter nulls them so the next read resolves again
        /// for the new id.
        /// </summary>
        private string projectConnectionStringByApplication;
        private string runtimeProjectConnectionStringByApplication;
        private string commonGlobalReferenceDataSQLConnectionString;
        private string globalReferenceDataSQLiteConnectionString;
        /// <summary>
        /// Kept as text rather than a number so the getter can recognise the placeholder before
        /// converting; the setter also stores its value as text.
        /// </summary>
        private string delayBetweenCommands;
        private string tcpConnectionTimeout;
        private string delayToUpdateGUIForTelemetry;
        /// <summary>
        /// Raw RuntimeProjectConnectionString setting as loaded by
        /// LoadRuntimeProjectConnectionString, which throws instead of accepting an empty value.
        /// </summary>
        private string runtimeProjectConnectionString;
        /// <summary>
        /// Raw UserConnectionString setting, loaded by LoadUserConnectionString under the same
        /// empty-means-throw rule.
        /// </summary>
        private string commonUserConnectionString;
        /// <summary>
        /// Lists built from the gpdSettings section on first read; gpdDetectionVariables keeps only
        /// entries whose Type appears in GPDDetectionTypes.
        /// </summary>
        private List<string> gpdVariables;
        private List<string> gpdDetectionVariables;
        private string guestRoomStatusVariable;
        private string guestPresenceDetectionVariable;
        private string lastKeyUsedVariable;
        private string firmwareUpdateLogFileDirectory;
        private bool? isFirmwareFileDownloadAllowed;
        private int? transferReconnectionTimeout;
        /// <summary>
        /// Fallback for TransferReconnectionTimeout, also passed to
        /// AddMissingAppSettingKeyValuePair when the key is absent.
        /// </summary>
        internal const int TransferReconnectionTimeoutDefaultValue = 300000;
        private bool? isActivationSyncEnabled;
        /// <summary>
        /// Fallback for IsActivationSyncEnabled when its key is missing or not a boolean.
        /// </summary>
        internal const bool IsActivationSyncEnabledDefaultValue = true;
        private bool? logDeviceFirmwareUpdate;
        private bool? logCPUMemoryUsage;
        private bool? largeSystemMode;
        private bool? isProgrammingChangesLoggingEnabled;
        private bool? isBlackboxLoggingEnabled;
        private int? maxAreaMergeAllowedInCIR;
        /// <summary>
        /// Fallback for MaxAreaMergeAllowedInCIR when its key is missing or not an int.
        /// </summary>
        private const int MaxAreaMergeAllowedInCIRDefault = 30;
        private bool? isAuthenticationEnabled;
        private IdFetcherMode? objectIdFetcherMode;
        private ShapeDataConverterType? shapeDataConverterType;
        /// <summary>
        /// The string field is the lazy-load flag and the bool beside it holds the parsed result,
        /// which is true only for TRUE in any letter case.
        /// </summary>
        private string logMissedOrFailedAcks;
        private bool boolLogMissedOrFailedAcks;
        private string communicationMode;
        private string networkWriterLoggingMode;
        private List<string> gpdDetectionTypes;
        /// <summary>
        /// Decides which connection string CommonProjectConnectionString and
        /// RuntimeProjectConnectionString resolve to; it starts at the enum's default value until a
        /// caller or ResetApplication sets it.
        /// </summary>
        private GulliverApplicationId currentApplicationId;
        private string localIPAddressForProcessorCommunications;
        private bool? isLocalNicIPAddressSelectionManual;
        private string showFirmwareUpdateInDiagnostics;
        private string toolboxCategoriesToDisplay;
        /// <summary>
        /// Changed only through SetProductType, so it holds the enum's default value until that is
        /// first called; many folder paths and file-extension defaults are derived from it.
        /// </summary>
        private ProductType productType;
        private string saveFileExtension;
        private string[] openFileExtensions;
        /// <summary>
        /// When true, GetProductTypeInstallerStringForSingleProduct returns a fixed folder string
        /// instead of the product's installer string, which changes every single-product folder
        /// path.
        /// </summary>
        private bool isMyRoomProject;
        private bool? updateThirdPartyDeviceIPAddress;
        private string productMode;
        /// <summary>
        /// Same string-plus-bool pattern as the acknowledgement logging fields: the text is the
        /// load flag and the bool is the answer.
        /// </summary>
        private string isSingleMRUFile;
        private bool boolIsSingleMRUFile;
        /// <summary>
        /// Folder name appended below product folders, and also returned as the unified installer
        /// string for one product type in GetProductTypeInstallerStringForUnifiedGUI.
        /// </summary>
        protected const string CommonFolder = "Common";
        /// <summary>
        /// Value AutosaveDelay uses when its key is empty.
        /// </summary>
        public const int defaultAutosaveDelay = 15000;
        /// <summary>
        /// Written only by SetBulkRemoteTransfer and read only through IsBulkRemoteTransfer, which
        /// ignores it unless the product type matches.
        /// </summary>
        private bool isBulkRemoteTransfer;
        internal const int ProjectConversionCommandTimeoutDefaultValue = 60;
        /// <summary>
        /// Fallback endpoint that AlertNotificationServiceEndpoint returns when its key is empty or
        /// missing.
        /// </summary>
        internal const string AlertNotificationServiceEndpointDefaultValue = "net.tcp://127.0.0.1:8090/AlertService";
        /// <summary>
        /// Name of an element directly under the configuration root, not an appSettings key;
        /// GetAlertServiceBinding reads the binding definition from it.
        /// </summary>
        internal const string AlertNotificationServiceBindingKey = "AlertServiceBinding";
        /// <summary>
        /// Zero is the not-loaded marker for SQLBatchScriptSize, so this field has no nullable
        /// flag.
        /// </summary>
        private int batchScriptCharacterLimit;
        /// <summary>
        /// Fallback for SQLBatchScriptSize when its key is empty.
        /// </summary>
        internal const int batchScriptCharacterLimitDefault = 40000;
        private const string ZoneSortingPathKey = "ZoneSortingPath";
        private const string IsProgrammingChangesLoggingEnabledKey = "IsProgrammingChangesLoggingEnabled";
        private const string IsBlackboxLoggingEnabledKey = "IsBlackboxLoggingEnabled";
        private CanvasDrawingIconType canvasDefaultIconType;
        private bool? reclaimMemoryOnFloorChange;
        /// <summary>
        /// Fallback for MessageQueueScaleFactor when its key is empty.
        /// </summary>
        private const int MessageQueueScaleFactorDefaultValue = 16;
        /// <summary>
        /// Fallback for LeapCommunicationResponseWaitTimeout whenever its key does not parse as an
        /// int.
        /// </summary>
        internal const int DefaultLeapCommunicationResponseWaitTimeout = 25000;
        internal const int MaxLeapCommunicationResponseWaitTimeout = 150000;
        /// <summary>
        /// Fallback for LargeScaleSystemsProcSystemCount, applied both for an empty key and for a
        /// value that parses to zero or not at all.
        /// </summary>
        private const uint largeScaleSystemsProcSystemCountDefault = 50u;
        private bool? allowLowerVersionEditing;
        private string roomAutomationState;
        private string doNotDisturb;
        private string regexForGPDVariable;
        private string regexForMultiSuiteArea;
        private string delimiterForGPDVariable;
        /// <summary>
        /// State-name lookup tables built on first use with case-insensitive keys; each getter
        /// returns the same mutable dictionary instance to every caller.
        /// </summary>
        private Dictionary<string, RoomAutomationStateEnum> roomAutomationStates;
        private Dictionary<string, DoNotDisturbModeEnum> doNotDisturbModeStates;
        private Dictionary<string, LastKeyUsedByEnum> lastKeyUsedByStates;
        private Dictionary<string, GuestPresenceDetectionEnum> guestPresenceDetectionStates;
        private Dictionary<string, GuestRoomStatusEnum> guestRoomStatusStates;
        private uint? multicastMembershipStatusRetryCount;
        /// <summary>
        /// Enum-filtered lists read from the overriddenSystems and overriddenSystemProducts
        /// sections; entries that do not name an enum member are dropped.
        /// </summary>
        private List<ProductType> overriddenSystems;
        private List<string> overriddenSystemProducts;
        private const string proxyServerAddressKey = "ProxyServerAddress";
        private string proxyServerAddress;
        /// <summary>
        /// XPath fragments that GetConfigurationNode appends after /configuration, so each must
        /// begin with a slash.
        /// </summary>
        private const string OverriddenSystemProductsConfigFilePath = "/overriddenSystemProducts/products";
        private const string OverriddenSystemsConfigFilePath = "/overriddenSystems/systems";
        private bool? useCustomRuntimeDBDirectories;
        private string customDBDataFilePath;
        private string customDBLogFilePath;
        private string customDBBackUpPath;
        private string customDBArchiveFolderPath;
        /// <summary>
        /// default(DateTime) is the not-loaded marker for ServiceCacheExpiryTime, so this field has
        /// no nullable flag.
        /// </summary>
        private DateTime serviceCacheExpiryTime;
        private bool? useMulticast;
        private byte? defaultMainRepeaterFrequency;
        private int? autosaveDelay;
        private int? numberOfGroupsForVacationMode;
        private uint? vacationModeTImeClockEventsInterval;
        private bool? displayCustomBallasts;
        private bool? isAutomationRequired;
        private string runtimeRemoting;
        private string runtimeServerPort;
        private string reportingRemoting;
        private string reportingServerPort;
        private ServerUrlInfo runtimeServerNICAddress;
        private ServerUrlInfo reportingServerNICAddress;
        private ServerUrlInfo belridorServiceManagerNICAddress;
        private string belridorServiceManagerRemotingPort;
        private int? messageQueueScaleFactor;
        private int? leapCommunicationResponseWaitTimeout;
        private uint resendTimeoutMultiplyFactor;
        private string alertNotificationServiceEndpoint;
        private string firmwareHeaderFilename;
        private int? eventLogsTimeInterval;
        private string iHASupportedShadeTypesFilename;
        /// <summary>
        /// Built-in file name that ThirdPartyHvacIntegrationCommandDescriptionFilename falls back
        /// to when the key below is empty.
        /// </summary>
        protected const string ThirdPartyXMLFileName = "ThirdPartyHvacIntegrationCommandDescription.xml";
        /// <summary>
        /// appSettings key read by ThirdPartyHvacIntegrationCommandDescriptionFilename.
        /// </summary>
        protected const string ThirdPartyXMLFileKey = "ThirdPartyHvacIntegrationCommandDescriptionFilename";
        private string thirdPartyHvacIntegrationCommandDescriptionFilename;
        private string engravingOrderFTPServerLocation;
        private string engravingOrderFTPServerUserName;
        private string engravingOrderFTPServerPassword;
        private string engravingOrderMailRecipient;
        private bool? autoUpdateModelInfo;
        private string instanceId;
        private string instanceName;
        private byte? cctScaleForBasicNaturalShowMidStep;
        private byte? intensityScaleForBasicNaturalShowMidStep;
        private byte? timeScaleForBasicNaturalShowRampUpMidStep;
        private byte? timeScaleForBasicNaturalShowRampDownMidStep;
        private int? preferenceManagerConnectionAttemptCount;
        private int? reportingConversionCommandTimeout;
        private int? projectConversionCommandTimeout;
        private int? reportingBackupTimeout;
        private uint? largeScaleSystemsProcSystemCount;
        private ZoneSortingPaths? zoneSortingPath;
        private int? lapConnectionPort;
        private int? leapConnectionPort;
        private int? secureIPLConnectionPort;
        private int? sftpPortForProcessorSupportFile;
        /// <summary>
        /// Defaults the four port properties use when GetPortNumberValue returns an empty value.
        /// </summary>
        private const int DefaultLAPConnectionPort = 8083;
        private const int DefaultLEAPConnectionPort = 8081;
        private const int DefaultSecureIPLConnectionPort = 8902;
        private const int DefaultSFTPPortForProcessorSupportFile = 22;
        /// <summary>
        /// Default guest-room variable names: each single-variable getter falls back to one of
        /// these, and GpdSettingVariables lists all five in this order when the VariableSettings
        /// entry is absent.
        /// </summary>
        public const string GuestRoomDetection = "VAR: Guest Room Status";
        public const string LastKeyUsedBy = "VAR: Last Key Used By";
        public const string GuestPresenceDetection = "VAR: Guest Presence Detection (GPD)";
        public const string GuestRequestState = "VAR: Guest Request State";
        public const string RoomAutomation = "VAR: Room Automation";
        /// <summary>
        /// appSettings key names; each getter passes its key to the lookup unchanged, so the
        /// spelling must match the configuration file as written.
        /// </summary>
        public const string projectDatabaseStorageTypeKey = "ProjectDatabaseStorageType";
        private const string idFetcherMode = "IdFetcherMode";
        public const string maxMRUItemsCountKey = "MaxMRUItems";
        public const string commonGlobalReferenceDataSQLConnectionStringKey = "CommonGlobalReferenceDataSQLConnectionString";
        public const string GlobalReferenceDataSQLiteConnectionStringKey = "GlobalReferenceDataSQLiteConnectionString";
        public const string localIPAddressForProcessorCommunicationsKey = "LocalIPAddressForProcessorCommunications";
        public const string LocalNicIPAddressSelectionManualKey = "IsLocalNicIPAddressSelectionManual";
        public const string imageDirectoryKey = "Images";
        public const string communicationModeKey = "CommunicationMode";
        public const string integratedActivitiesXMLKey = "IntegratedActivitiesXML";
        public const string activityReportUserGuideKey = "ActivityReportUserGuide";
        public const string networkWriterLoggingModeKey = "NetworkWriterLoggingMode";
        public const string delayBetweenCommandsKey = "DelayBetweenCommands";
        private const string tcpConnectionTimeoutKey = "TCPConnectionTimeout";
        public const string logMissedOrFailedAcksKey = "LogMissedOrFailedAcks";
        public const string delayToUpdateGUIForTelemetryKey = "DelayToUpdateGUIForTelemetry";
        public const string runtimeRemotingKey = "RuntimeRemoting";
        public const string reportingRemotingKey = "ReportingRemoting";
        public const string GpdSettingsKey = "VariableSettings";
        public const string RegexForGPDVariableKey = "RegexForGPDVariable";
        public const string RegexForMultiSuiteAreaKey = "RegexForMultiSuiteArea";
        public const string DelimiterForGPDVariableKey = "DelimiterForGPDVariable";
        /// <summary>
        /// Type attribute values of gpdSettings children; the same literals are listed in
        /// GPDDetectionTypes.
        /// </summary>
        public const string GPDDetection = "GPDDetection";
        public const string PMSState = "PMSState";
        public const string UpdateThirdPartyDeviceIPAddressKey = "UpdateThirdPartyDeviceIPAddress";
        public const string firmwareUpdateLogFileDirectoryKey = "FirmwareUpdateLogFileDirectory";
        private const string isFirmwareFileDownloadAllowedKey = "IsFirmwareFileDownloadAllowed";
        private const string transferReconnectionTimeoutKey = "TransferReconnectionTimeout";
        private const string IsActivationSyncEnabledKey = "IsActivationSyncEnabled";
        public const string largeSystemModeKey = "LargeSystemMode";
        public const string toolboxCategoriesToDisplayKey = "ToolboxCategoriesToDisplay";
        public const string SaveFileExtensionLinkKey = "SaveFileExtension";
        public const string productModeKey = "ProductMode";
        public const string PreferenceManagerConnectionAttemptCountKey = "PreferenceManagerConnectionAttemptCount";
        public const string ReportingConversionCommandTimeoutKey = "ReportingConversionCommandTimeout";
        public const string EventLogsTimeIntervalKey = "EventLogsTimeInterval";
        public const string ProjectConversionCommandTimeoutKey = "ProjectConversionCommandTimeout";
        public const string belridorServiceManagerNICAddressKey = "BelridorServiceManagerNICAddress";
        public const string autosaveDelayKey = "AutosaveDelay";
        private const string belridorAppGuideLink = "BelridorAppGuideLink";
        private const string viveHubSpecSheetLink = "ViveHubSpecSheetLink";
        public const string engravingOrderFTPServerLocationKey = "EngravingOrderFTPServerLocation";
        public const string engravingOrderFTPServerUserNameKey = "EngravingOrderFTPServerUserName";
        public const string engravingOrderFTPServerPasswordKey = "EngravingOrderFTPServerPassword";
        public const string engravingOrderMailRecipientKey = "EngravingOrderMailRecipient";
        public const string autoUpdateModelInfoKey = "AutoUpdateModelInfo";
        public const string alertNotificationServiceEndpointKey = "AlertNotificationServiceEndpoint";
        public const string SQLBatchScriptSizeKey = "SQLBatchScriptSize";
        public const string shapeDataConverterTypeKey = "ShapeDataConverterType";
        public const string canvasDefaultIconTypeKey = "CanvasDefaultIconType";
        private const string reclaimMemoryOnFloorChangeKey = "ReclaimMemoryOnFloorChange";
        public const string displayCustomBallastsKey = "DisplayCustomBallasts";
        private const string supportedLinkTypesForAthenaProcessorKey = "SupportedLinkTypesForAthenaProcessor";
        private const string isAutomationRequiredKey = "IsAutomationRequired";
        public const string messageQueueScaleFactorKey = "MessageQueueScaleFactor";
        internal const string leapCommunicationResponseWaitTimeoutKey = "LeapCommunicationResponseWaitTimeout";
        private const string runtimeObjectManagerTypeKey = "RuntimeObjectManagerType";
        public const string roomAutomationStateKey = "RoomAutomation";
        public const string doNotDisturbKey = "DoNotDisturb";
        public const string allowLowerVersionEditingKey = "AllowLowerVersionEditing";
        /// <summary>
        /// Defaults for the natural show mid-step scales; the getters apply them only when the key
        /// is empty, not when it fails to parse.
        /// </summary>
        private const byte defaultMidStepForNaturalShow = 15;
        private const byte defaultTimeScaleForNaturalShowRampUpMidStep = 38;
        private const byte defaultTimeScaleForNaturalShowRampDownMidStep = 62;
        private const string CCTScaleForBasicNaturalShowMidStepKey = "CCTScaleForBasicNaturalShowMidStep";
        private const string IntensityScaleForBasicNaturalShowMidStepKey = "IntensityScaleForBasicNaturalShowMidStep";
        private const string TimeScaleForBasicNaturalShowRampUpMidStepKey = "TimeScaleForBasicNaturalShowRampUpMidStep";
        private const string TimeScaleForBasicNaturalShowRampDownMidStepKey = "TimeScaleForBasicNaturalShowRampDownMidStep";
        private const string largeScaleSystemsProcSystemCountKey = "LargeScaleSystemsProcSystemCount";
        private const string MaxAreaMergeAllowedInCIRKey = "MaxAreaMergeAllowedInCIR";
        private const string InstanceIdKey = "InstanceId";
        private const string multicastMembershipStatusRetryCountKey = "MulticastMembershipStatusRetryCount";
        /// <summary>
        /// InstanceId value that GetInstanceSuffix treats as the default instance, so no _Instance_
        /// part is added for it.
        /// </summary>
        private const string DefaultInstanceId = "0";
        /// <summary>
        /// File that GetInstanceId and GetInstanceName read from the core application folder.
        /// </summary>
        public const string InstanceConfigFileName = "InstanceConfig.xml";
        private const string SQLiteDatabaseConnectionStringKey = "SQLiteDatabaseConnectionString";
        private const string lapConnectionPortKey = "LAPConnectionPort";
        private const string leapConnectionPortKey = "LEAPConnectionPort";
        private const string secureIPLConnectionPortKey = "SecureIPLConnectionPort";
        private const string sftpPortForProcessorSupportFileKey = "SFTPPortForProcessorSupportFile";
        private const string firmwareUpgradeServerUrlKey = "FirmwareUpgradeServerUrl";
        /// <summary>
        /// Built-in firmware server URL, returned and passed to AddMissingAppSettingKeyValuePair
        /// when the setting is empty.
        /// </summary>
        private const string firmwareUpgradeServerUrlDefault = "https://firmwareupdates.example:443/sources";
        private const string InstanceNameKey = "InstanceName";
        private const string FirmwareUpgradeCloudServerUrlKey = "FirmwareUpgradeCloudServerUrl";
        /// <summary>
        /// Built-in cloud firmware URL, used the same way by FirmwareUpgradeCloudServerUrl when its
        /// setting is blank.
        /// </summary>
        internal const string FirmwareUpgradeCloudServerUrlDefault = "https://firmware-downloads.example/phoenix/final/";
        private string additionalWebView2BrowserArguments;
        private const string AdditionalWebView2BrowserArgumentsKey = "AdditionalWebView2BrowserArguments";
        private const string remoteTransferTimoutKey = "RemoteTransferTimeout";
        private int? remoteTransferTimeout;
        /// <summary>
        /// Folder name appended to the core application-independent common folder by
        /// PlaceFirstDirectory.
        /// </summary>
        public const string PlaceFirstFolder = "PF";
        public const string MyRoomXC = "myRoomXC";

        /// <summary>
        /// Key names held in fields rather than constants; the public ones are mutable, so changing
        /// one redirects the matching getter's next uncached read to a different key.
        /// </summary>
        private readonly string enableAuthenticationKey = "EnableAuthentication";
        public string allowDevelopmentProcessorCertsKey = "AllowDevelopmentProcessorCert";
        public string useMulticastKey = "UseMulticast";
        public string useCustomRuntimeDBDirectoriesKey = "UseCustomRuntimeDBDirectories";
        public string customDataFilePathKey = "CustomDBDataFilePath";
        public string customDBLogFilePathKey = "CustomDBLogFilePath";
        public string customDBBackUpPathKey = "CustomDBBackUpPath";
        public string customDBArchiveFolderPathKey = "CustomDBArchiveFolderPath";
        public string runtimeProjectConnectionStringKey = "RuntimeProjectConnectionString";
        public string userConnectionStringKey = "UserConnectionString";
        public string runtimeServerNICAddressKey = "RuntimeServerNICAddress";
        public string runtimeServerPortKey = "RuntimeServerPort";
        public string resendTimeoutMultiplyFactorKey = "ResendTimeoutMultiplyFactor";
        public string reportingServerNICAddressKey = "ReportingServerNICAddress";
        public string reportingServerPortKey = "ReportingServerPort";
        /// <summary>
        /// Key name string that also appears in GPDDetectionTypes as a Type value.
        /// </summary>
        public string LastKeyUsed = "LastKeyUsed";
        public string logDeviceFirmwareUpdateKey = "LogDeviceFirmwareUpdate";
        private readonly string logCPUMemoryUsageKey = "LogCPUAndMemoryUsage";
        public string OpenFileExtensionLinkKey = "OpenFileExtension";
        public string ReportingBackupTimeoutKey = "ReportingBackupTimeout";
        /// <summary>
        /// Type values the GuestRoomStatusVariable, GuestPresenceDetectionVariable and
        /// LastKeyUsedVariable getters look for among the VariableSettings children.
        /// </summary>
        public string guestRoomStatusVariableKey = "PMSState";
        public string guestPresenceDetectionVariableKey = "GPDDetection";
        public string lastKeyUsedVariableKey = "LastKeyUsed";
        public string isSingleMRUFileKey = "IsSingleMRUFile";
        public string defaultMainRepeaterFrequencyKey = "MainRepeaterFrequency";
        /// <summary>
        /// Key name read by ServiceCacheExpiryTime.
        /// </summary>
        public string defautServiceCacheExpiryTime = "ServiceCacheExpiryTime";
        public string belridorServiceManagerRemotingPortKey = "BelridorServiceManagerRemotingPort";
        public string numberOfGroupsForVacationModeKey = "NumberOfGroupsForVacationMode";
        public string vacationModeTImeClockEventsIntervalKey = "VacationModeTImeClocksInterval";
        /// <summary>
        /// Both firmware URL fields start empty; their getters treat blank as not loaded, so the
        /// first read goes to the configuration.
        /// </summary>
        private string firmwareUpdateServerUrl = string.Empty;
        private string firmwareUpgradeCloudServerUrl = string.Empty;

        #region Singleton Instance
        /// <summary>
        /// Lock object and lazily created singleton behind Instance; the lock is taken only while
        /// the instance is still null.
        /// </summary>
        private static object syncLock = new object();
        private static IGulliverConfiguration instance;
        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Raised by NotifyPropertyChanged with a null sender; only the CommunicationMode setter
        /// raises it, passing the key name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by OnPropertyChanged for ProductType, SaveFileExtension and IsMyRoomProject
        /// changes; ResetConfigPropertyChangedHandler drops every subscriber at once.
        /// </summary>
        public event ConfigPropertyChangedEventHandler ConfigPropertyChanged;
        public delegate void ConfigPropertyChangedEventHandler(ConfigPropertyChangedEventArgs eventArgs);

        public delegate void ProductTypeChangedEventHandler();
        /// <summary>
        /// Raised by SetProductType after the ConfigPropertyChanged notification, and only when the
        /// product type actually changes.
        /// </summary>
        public event ProductTypeChangedEventHandler ProductTypeChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Internal so that code outside the assembly goes through Instance; nothing here reads
        /// configuration, since every setting is loaded lazily by its getter.
        /// </summary>
        internal GulliverConfiguration()
        {
            // Left null so PreferenceManagerConnectionAttemptCount reads its key on first access.
            this.preferenceManagerConnectionAttemptCount = null;
        }
        #endregion

        #region Singleton Access
        /// <summary>
        /// Double-checked locking: the unlocked null test avoids taking the lock once the instance
        /// exists, and the second test inside the lock stops two threads that both saw null from
        /// creating two instances.
        /// </summary>
        public static IGulliverConfiguration Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                        {
                            instance = new GulliverConfiguration();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Static alias for Instance, returning the same shared object.
        /// </summary>
        public static IGulliverConfiguration GetConfiguration()
        {
            return Instance;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Composed on every call from the core configuration's application-independent common
        /// folder plus PF; the directory is not created here.
        /// </summary>
        public string PlaceFirstDirectory
        {
            get
            {
                return Path.Combine(CD.GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, PlaceFirstFolder);
            }
        }

        /// <summary>
        /// Built once: each child of the appSettings node adds its value attribute, and children
        /// without one are skipped; a missing node leaves an empty list, which is cached as well.
        /// </summary>
        public ReadOnlyCollection<string> SupportedLinkTypesForAthenaProcessor
        {
            get
            {
                if (this.supportedLinkTypesForAthenaProcessor == null)
                {
                    this.supportedLinkTypesForAthenaProcessor = new List<string>();
                    XmlNode supportedLinkTypesForAthenaProcessor = this.GetAppSettingsNode(GulliverConfiguration.supportedLinkTypesForAthenaProcessorKey);
                    if (supportedLinkTypesForAthenaProcessor != null)
                    {
                        foreach (XmlNode node in supportedLinkTypesForAthenaProcessor.ChildNodes)
                        {
                            if (node.Attributes != null && node.Attributes["value"] != null)
                            {
                                this.supportedLinkTypesForAthenaProcessor.Add(node.Attributes["value"].Value);
                            }
                        }
                    }
                }

                // A read-only view over the cached list, so callers cannot change what later
                // callers see.
                return this.supportedLinkTypesForAthenaProcessor.AsReadOnly();
            }
        }

        /// <summary>
        /// Fixed value that is never read from configuration.
        /// </summary>
        public ZipProviderType ZipProviderType
        {
            get { return ZipProviderType.DotNetZip; }
        }

        /// <summary>
        /// An empty setting selects SQLServer; otherwise Enum.Parse needs an exact member name and
        /// throws for anything else, in which case nothing is cached and the next call parses
        /// again.
        /// </summary>
        public DataStorageType ProjectDatabaseStorageType
        {
            get
            {
                if (!this.projectDatabaseStorageType.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.projectDatabaseStorageTypeKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.projectDatabaseStorageType = DataStorageType.SQLServer;
                    }
                    else
                    {
                        this.projectDatabaseStorageType = (DataStorageType)Enum.Parse(typeof(DataStorageType), key);
                    }
                }

                return this.projectDatabaseStorageType.Value;
            }
        }

        /// <summary>
        /// The setter changes only the cached value, not the configuration file; setting null makes
        /// the next read go back to the file.
        /// </summary>
        public string ProxyServerAddress
        {
            get
            {
                if (this.proxyServerAddress == null)
                {
                    this.proxyServerAddress = this.GetAppSettingKeyValue(GulliverConfiguration.proxyServerAddressKey);
                }

                return this.proxyServerAddress;
            }

            set
            {
                if (this.proxyServerAddress != value)
                {
                    this.proxyServerAddress = value;
                }
            }
        }

        /// <summary>
        /// Always returns the same value as ProjectDatabaseStorageType, including its default and
        /// its parse rules.
        /// </summary>
        public DataStorageType RuntimeDatabaseStorageType
        {
            get { return this.ProjectDatabaseStorageType; }
        }

        /// <summary>
        /// Defaults to 15 when the key is empty; int.Parse throws on non-numeric text, so a bad
        /// value fails every call because nothing is cached.
        /// </summary>
        public int MaxMRUItemsCount
        {
            get
            {
                if (!this.maxMRUItemsCount.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.maxMRUItemsCountKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.maxMRUItemsCount = 15;
                    }
                    else
                    {
                        this.maxMRUItemsCount = int.Parse(key);
                    }
                }                

                return this.maxMRUItemsCount.Value;
            }
        }

        /// <summary>
        /// Empty means false; otherwise bool.TryParse is used, which accepts True or False in any
        /// letter case.
        /// </summary>
        public bool AllowDevelopmentProcessorCertificate
        {
            get
            {
                if (!this.allowDevelopmentProcessorCertificate.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(this.allowDevelopmentProcessorCertsKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.allowDevelopmentProcessorCertificate = false;
                    }
                    else
                    {
                        bool allowDevProcCertificate = false;
                        this.allowDevelopmentProcessorCertificate = false;
                        if (bool.TryParse(key, out allowDevProcCertificate))
                        {
                            this.allowDevelopmentProcessorCertificate = allowDevProcCertificate;
                        }
                    }
                }

                return this.allowDevelopmentProcessorCertificate.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Is Automation Required flag 
        /// should be used while supporting lutx files
        /// </summary>
        public bool IsAutomationRequired
        {
            // Empty means false; any other text goes through bool.Parse, which throws unless it is
            // True or False in some letter case.
            get
            {
                if (!this.isAutomationRequired.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.isAutomationRequiredKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.isAutomationRequired = false;
                    }
                    else
                    {
                        this.isAutomationRequired = bool.Parse(key);
                    }
                }

                return this.isAutomationRequired.Value;
            }
        }

        /// <summary>
        /// The setting is parsed as hexadecimal: 1A gives 26, the same as the built-in default,
        /// while a decimal-looking 26 would be read as hex and give 38.
        /// </summary>
        public byte DefaultMainRepeaterFrequency
        {
            get
            {
                if (!this.defaultMainRepeaterFrequency.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(this.defaultMainRepeaterFrequencyKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.defaultMainRepeaterFrequency = (byte)26;
                    }
                    else
                    {
                        this.defaultMainRepeaterFrequency = byte.Parse(key, System.Globalization.NumberStyles.HexNumber);
                    }
                }

                // Convert.ToByte unwraps the nullable byte, which by now always holds a value.
                return Convert.ToByte(this.defaultMainRepeaterFrequency);
            }
        }

        /// <summary>
        /// Only default(DateTime) triggers a load. A time-only string such as 23:59 is parsed with
        /// the current date, so the date part stays that of the first read for the life of the
        /// process.
        /// </summary>
        public DateTime ServiceCacheExpiryTime
        {
            get
            {
                if (this.serviceCacheExpiryTime == default(DateTime))
                {
                    string s = this.GetAppSettingKeyValue(this.defautServiceCacheExpiryTime);

                    if (string.IsNullOrEmpty(s))
                    {
                        this.serviceCacheExpiryTime = DateTime.Parse("23:59");
                    }
                    else
                    {
                        this.serviceCacheExpiryTime = DateTime.Parse(s);
                    }
                }

                return this.serviceCacheExpiryTime;
            }
        }

        /// <summary>
        /// Defaults to true; on the non-empty path the key is looked up twice, and bool.Parse
        /// throws for text that is not a boolean.
        /// </summary>
        public bool UseMulticast
        {
            get
            {
                if (!this.useMulticast.HasValue)
                {
                    if (string.IsNullOrEmpty(this.GetAppSettingKeyValue(this.useMulticastKey)))
                    {
                        this.useMulticast = true;
                    }
                    else
                    {
                        this.useMulticast = bool.Parse(this.GetAppSettingKeyValue(this.useMulticastKey));
                    }
                }

                return this.useMulticast.Value;
            }
        }

        /// <summary>
        /// Starts from the default 30: an absent key passes 30 to AddMissingAppSettingKeyValuePair,
        /// while text that is not an unsigned integer, such as -1, keeps 30 without registering
        /// anything.
        /// </summary>
        public uint MulticastMembershipStatusRetryCount
        {
            get
            {
                if (!this.multicastMembershipStatusRetryCount.HasValue)
                {
                    var multicastMembershipStatusRetryCountstr = GetAppSettingKeyValue(multicastMembershipStatusRetryCountKey);
                    this.multicastMembershipStatusRetryCount = MulticastMembershipStatusRetryCountDefault;

                    uint retryCount;
                    if (String.IsNullOrEmpty(multicastMembershipStatusRetryCountstr))
                    {
                        AddMissingAppSettingKeyValuePair(multicastMembershipStatusRetryCountKey, this.multicastMembershipStatusRetryCount.Value.ToString());
                    }
                    else if (uint.TryParse(multicastMembershipStatusRetryCountstr, out retryCount))
                    {
                        this.multicastMembershipStatusRetryCount = retryCount;
                    }
                }

                return (uint)this.multicastMembershipStatusRetryCount;
            }
        }

        /// <summary>
        /// Defaults to 10 when empty; int.Parse throws on non-numeric text and nothing is cached.
        /// </summary>
        public int NumberOfGroupsForVacationMode
        {
            get
            {
                if (!this.numberOfGroupsForVacationMode.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(this.numberOfGroupsForVacationModeKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.numberOfGroupsForVacationMode = 10;
                    }
                    else
                    {
                        this.numberOfGroupsForVacationMode = int.Parse(key);
                    }
                }

                return this.numberOfGroupsForVacationMode.Value;
            }
        }

        /// <summary>
        /// Defaults to 30 when empty; uint.Parse throws for negative or non-numeric text, so -5
        /// fails rather than being clamped.
        /// </summary>
        public uint VacationModeTImeClockEventsInterval
        {
            get
            {
                if (!this.vacationModeTImeClockEventsInterval.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(this.vacationModeTImeClockEventsIntervalKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.vacationModeTImeClockEventsInterval = 30;
                    }
                    else
                    {
                        this.vacationModeTImeClockEventsInterval = uint.Parse(key);
                    }
                }

                return this.vacationModeTImeClockEventsInterval.Value;
            }
        }

        /// <summary>
        /// An empty key registers False and then still falls through to TryParse, which fails on
        /// empty text, so the else branch also gives false.
        /// </summary>
        public bool DisplayCustomBallasts
        {
            get
            {
                if (!this.displayCustomBallasts.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.displayCustomBallastsKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.displayCustomBallasts = false;
                        this.AddMissingAppSettingKeyValuePair(GulliverConfiguration.displayCustomBallastsKey, bool.FalseString);
                    }

                    // Any text bool.TryParse rejects, including empty, ends as false.
                    bool shouldDisplayCustomBallasts;
                    if (bool.TryParse(key, out shouldDisplayCustomBallasts))
                    {
                        this.displayCustomBallasts = shouldDisplayCustomBallasts;
                    }
                    else
                    {
                        this.displayCustomBallasts = false;
                    }
                }

                return (bool)this.displayCustomBallasts;
            }
        }

        /// <summary>
        /// Lookups ignore case, so enabled and ENABLED both map to Enabled; the same dictionary is
        /// returned every time, so an entry added by one caller is seen by all.
        /// </summary>
        public Dictionary<string, RoomAutomationStateEnum> RoomAutomationStates
        {
            get
            {
                if (this.roomAutomationStates == null)
                {
                    this.roomAutomationStates = new Dictionary<string, RoomAutomationStateEnum>(StringComparer.OrdinalIgnoreCase);
                    this.roomAutomationStates.Add("Disabled", RoomAutomationStateEnum.Disable);
                    this.roomAutomationStates.Add("Enabled", RoomAutomationStateEnum.Enable);
                    this.roomAutomationStates.Add("Unknown", RoomAutomationStateEnum.Unknown);                    
                }

                return this.roomAutomationStates;
            }
        }

        /// <summary>
        /// Loaded once by GetInstanceId; an empty result is cached too, so a later change of
        /// product type or application id does not refresh it.
        /// </summary>
        private string InstanceId
        {
            get
            {
                if (this.instanceId == null)
                {
                    this.instanceId = this.GetInstanceId();
                }

                return this.instanceId;
            }
        }

        /// <summary>
        /// Loaded once by GetInstanceName under the same rule: an empty name is cached and not
        /// re-read.
        /// </summary>
        public string InstanceName
        {
            get
            {
                if (this.instanceName == null)
                {
                    this.instanceName = this.GetInstanceName();
                }

                return this.instanceName;
            }
        }

        /// <summary>
        /// Display names mapped case-insensitively to DoNotDisturbModeEnum; make up room (mur)
        /// finds MakeUpRoom, but the abbreviation alone does not match.
        /// </summary>
        public Dictionary<string, DoNotDisturbModeEnum> DoNotDisturbModeStates
        {
            get
            {
                if (this.doNotDisturbModeStates == null)
                {
                    this.doNotDisturbModeStates = new Dictionary<string, DoNotDisturbModeEnum>(StringComparer.OrdinalIgnoreCase);
                    this.doNotDisturbModeStates.Add("Do Not Disturb (DND)", DoNotDisturbModeEnum.Enable);
                    this.doNotDisturbModeStates.Add("Off", DoNotDisturbModeEnum.Disable);
                    this.doNotDisturbModeStates.Add("Make Up Room (MUR)", DoNotDisturbModeEnum.MUR);
                }

                return this.doNotDisturbModeStates;
            }
        }

        /// <summary>
        /// Case-insensitive map from last-key-used display names to LastKeyUsedByEnum; unknown text
        /// is simply absent.
        /// </summary>
        public Dictionary<string, LastKeyUsedByEnum> LastKeyUsedByStates
        {
            get
            {
                if (this.lastKeyUsedByStates == null)
                {
                    this.lastKeyUsedByStates = new Dictionary<string, LastKeyUsedByEnum>(StringComparer.OrdinalIgnoreCase);
                    this.lastKeyUsedByStates.Add("Unknown", LastKeyUsedByEnum.Unknown);
                    this.lastKeyUsedByStates.Add("Guest", LastKeyUsedByEnum.Guest);
                    this.lastKeyUsedByStates.Add("Staff", LastKeyUsedByEnum.Staff);
                }

                return this.lastKeyUsedByStates;
            }
        }

        /// <summary>
        /// Case-insensitive map of the two occupancy names; any other value has no entry.
        /// </summary>
        public Dictionary<string, GuestPresenceDetectionEnum> GuestPresenceDetectionStates
        {
            get
            {
                if (this.guestPresenceDetectionStates == null)
                {
                    this.guestPresenceDetectionStates = new Dictionary<string, GuestPresenceDetectionEnum>(StringComparer.OrdinalIgnoreCase);
                    this.guestPresenceDetectionStates.Add("Occupied", GuestPresenceDetectionEnum.Occupied);
                    this.guestPresenceDetectionStates.Add("Unoccupied", GuestPresenceDetectionEnum.Unoccupied);
                }

                return this.guestPresenceDetectionStates;
            }
        }

        /// <summary>
        /// Case-insensitive map of guest room status names; the hyphens and spaces must match as
        /// written.
        /// </summary>
        public Dictionary<string, GuestRoomStatusEnum> GuestRoomStatusStates
        {
            get
            {
                if (this.guestRoomStatusStates == null)
                {
                    this.guestRoomStatusStates = new Dictionary<string, GuestRoomStatusEnum>(StringComparer.OrdinalIgnoreCase);
                    this.guestRoomStatusStates.Add("Checked-In", GuestRoomStatusEnum.CheckedIn);
                    this.guestRoomStatusStates.Add("Checked-Out", GuestRoomStatusEnum.CheckedOut);
                    this.guestRoomStatusStates.Add("Out of Service", GuestRoomStatusEnum.OutOfService);
                }

                return this.guestRoomStatusStates;
            }
        }

        /// <summary>
        /// Cached on first read with no default; if the lookup yields null the field stays null and
        /// the next call reads again.
        /// </summary>
        public string CommonGlobalReferenceDataSQLConnectionString
        {
            get
            {
                if (this.commonGlobalReferenceDataSQLConnectionString == null)
                {
                    this.commonGlobalReferenceDataSQLConnectionString = this.GetAppSettingKeyValue(GulliverConfiguration.commonGlobalReferenceDataSQLConnectionStringKey);
                }

                return this.commonGlobalReferenceDataSQLConnectionString;
            }
        }

        /// <summary>
        /// Same caching rule as the SQL variant: no default, and a null lookup is retried on the
        /// next call.
        /// </summary>
        public string GlobalReferenceDataSQLiteConnectionString
        {
            get
            {
                if (this.globalReferenceDataSQLiteConnectionString == null)
                {
                    this.globalReferenceDataSQLiteConnectionString = this.GetAppSettingKeyValue(GulliverConfiguration.GlobalReferenceDataSQLiteConnectionStringKey);
                }

                return this.globalReferenceDataSQLiteConnectionString;
            }
        }

        /// <summary>
        /// An empty setting or the placeholder, in any case, becomes 100; any other text stays in
        /// the field and Convert.ToInt32 runs on every call, throwing for non-numeric text.
        /// </summary>
        public int DelayBetweenCommands
        {
            get
            {
                if (this.delayBetweenCommands == null)
                {
                    this.delayBetweenCommands = this.GetAppSettingKeyValue(GulliverConfiguration.delayBetweenCommandsKey);
                    if (string.IsNullOrEmpty(this.delayBetweenCommands) ||
                        string.Compare(this.delayBetweenCommands, DELAYBETWEENCOMMANDSCONFIGVALUE, true) == 0)
                    {
                        this.delayBetweenCommands = "100";
                    }
                }

                return Convert.ToInt32(this.delayBetweenCommands);
            }
            // Stores the number as text in memory only; Reset clears it so the configured value is
            // read again.
            set
            {
                this.delayBetweenCommands = value.ToString();
            }
        }

        /// <summary>
        /// Defaults to 2000 when empty; the cached text is converted on every call, so non-numeric
        /// text throws each time.
        /// </summary>
        public int TCPConnectionTimeout
        {
            get
            {
                if (this.tcpConnectionTimeout == null)
                {
                    string timeout = this.GetAppSettingKeyValue(GulliverConfiguration.tcpConnectionTimeoutKey);
                    if (String.IsNullOrEmpty(timeout))
                    {
                        this.tcpConnectionTimeout = "2000";
                    }
                    else
                    {
                        this.tcpConnectionTimeout = timeout;
                    }
                }

                return Convert.ToInt32(this.tcpConnectionTimeout);
            }
            // In-memory only; Reset clears it so the file value returns.
            set
            {
                this.tcpConnectionTimeout = value.ToString();
            }
        }


        /// <summary>
        /// No default: if the lookup gives null, Convert.ToInt32 returns 0 and the field stays null
        /// so the key is read again next time, while empty text throws FormatException.
        /// </summary>
        public int DelayToUpdateGUIForTelemetry
        {
            get
            {
                if (this.delayToUpdateGUIForTelemetry == null)
                {
                    this.delayToUpdateGUIForTelemetry = this.GetAppSettingKeyValue(GulliverConfiguration.delayToUpdateGUIForTelemetryKey);
                }

                return Convert.ToInt32(this.delayToUpdateGUIForTelemetry);
            }
        }

        /// <summary>
        /// The default 15 applies only to an empty key; a non-empty value byte.TryParse rejects,
        /// such as 300, leaves scaleValue at 0, because TryParse writes 0 to its out argument on
        /// failure.
        /// </summary>
        public byte CCTScaleForBasicNaturalShowMidStep
        {
            get
            {
                if (!this.cctScaleForBasicNaturalShowMidStep.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.CCTScaleForBasicNaturalShowMidStepKey);
                    byte scaleValue = defaultMidStepForNaturalShow;

                    if (!string.IsNullOrEmpty(key))
                    {
                        byte.TryParse(key, out scaleValue);
                    }

                    this.cctScaleForBasicNaturalShowMidStep = scaleValue;
                }

                return this.cctScaleForBasicNaturalShowMidStep.Value;
            }
        }

        /// <summary>
        /// Same rule as the CCT scale: default 15 for an empty key, 0 for text that does not fit a
        /// byte.
        /// </summary>
        public byte IntensityScaleForBasicNaturalShowMidStep
        {
            get
            {
                if (!this.intensityScaleForBasicNaturalShowMidStep.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.IntensityScaleForBasicNaturalShowMidStepKey);
                    byte scaleValue = defaultMidStepForNaturalShow;

                    if (!string.IsNullOrEmpty(key))
                    {
                        byte.TryParse(key, out scaleValue);
                    }

                    this.intensityScaleForBasicNaturalShowMidStep = scaleValue;
                }

                return this.intensityScaleForBasicNaturalShowMidStep.Value;

            }
        }

        /// <summary>
        /// Default 38 for an empty key; unparseable or out-of-range text gives 0 because TryParse
        /// overwrites the local.
        /// </summary>
        public byte TimeScaleForBasicNaturalShowRampUpMidStep
        {
            get
            {
                if (!this.timeScaleForBasicNaturalShowRampUpMidStep.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.TimeScaleForBasicNaturalShowRampUpMidStepKey);
                    byte scaleValue = defaultTimeScaleForNaturalShowRampUpMidStep;

                    if (!string.IsNullOrEmpty(key))
                    {
                        byte.TryParse(key, out scaleValue);
                    }

                    this.timeScaleForBasicNaturalShowRampUpMidStep = scaleValue;
                }

                return this.timeScaleForBasicNaturalShowRampUpMidStep.Value;

            }
        }

        /// <summary>
        /// Default 62 for an empty key; unparseable text gives 0 for the same reason as the other
        /// scales.
        /// </summary>
        public byte TimeScaleForBasicNaturalShowRampDownMidStep
        {
            get
            {
                if (!this.timeScaleForBasicNaturalShowRampDownMidStep.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.TimeScaleForBasicNaturalShowRampDownMidStepKey);
                    byte scaleValue = defaultTimeScaleForNaturalShowRampDownMidStep;

                    if (!string.IsNullOrEmpty(key))
                    {
                        byte.TryParse(key, out scaleValue);
                    }

                    this.timeScaleForBasicNaturalShowRampDownMidStep = scaleValue;
                }

                return this.timeScaleForBasicNaturalShowRampDownMidStep.Value;

            }
        }

        public IPAddress LocalIPAddressForProcessorCommunications
        {
            get
            {
                if (this.localIPAddressForProcessorCommunications == null)
                {
                    this.localIPAddressForProcessorCommunications = this.GetAppSettingKeyValue(GulliverConfiguration.localIPAddressForProcessorCommunicationsKey);
                }

                if (string.IsNullOrEmpty(this.localIPAddressForProcessorCommunications))
                {
                    return null;
                }

                // remove any whitespace if present
                this.localIPAddressForProcessorCommunications = this.localIPAddressForProcessorCommunications.Replace(" ", "");

                return IPAddress.Parse(this.localIPAddressForProcessorCommunications);
            }

            // Stores the address text in memory only; the configuration file is left unchanged.
            set
            {
                this.localIPAddressForProcessorCommunications = value.ToString();
            }
        }

        /// <summary>
        /// Starts at false; only text bool.TryParse accepts changes it, so an absent key or a typo
        /// gives false.
        /// </summary>
        public bool IsLocalNicIPAddressSelectionManual
        {
            get
            {
                if (!this.isLocalNicIPAddressSelectionManual.HasValue)
                {
                    this.isLocalNicIPAddressSelectionManual = false;

                    bool b = false;

                    if (bool.TryParse(this.GetAppSettingKeyValue(GulliverConfiguration.LocalNicIPAddressSelectionManualKey), out b))
                    {
                        this.isLocalNicIPAddressSelectionManual = b;
                    }
                }

                return (bool) this.isLocalNicIPAddressSelectionManual;
            }

            // In-memory only; Reset does not clear this field, so a value set here stays for the
            // rest of the process.
            set
            {
                this.isLocalNicIPAddressSelectionManual = value;
            }
        }

        /// <summary>
        /// Resolved through GetProjectConnectionStringByApplication, so it may be the project,
        /// runtime or user string depending on CurrentApplicationId; cached separately from
        /// RuntimeProjectConnectionString though resolved the same way.
        /// </summary>
        public string CommonProjectConnectionString
        {
            get
            {
                if (this.projectConnectionStringByApplication == null)
                {
                    this.projectConnectionStringByApplication = GetProjectConnectionStringByApplication();
                }

                return this.projectConnectionStringByApplication;
            }
        }

        public string BelridorAppGuideLink
        {
            get
            {
                // Read from the configuration on every call, with no caching and no default.
                return this.GetAppSettingKeyValue(GulliverConfiguration.belridorAppGuideLink);
            }
        }

        public string ViveHubSpecSheetLink
        {
            get
            {
                // Read on every call with no caching or default, like BelridorAppGuideLink.
                return this.GetAppSettingKeyValue(GulliverConfiguration.viveHubSpecSheetLink);
            }
        }

        /// <summary>
        /// Uses the same resolution as CommonProjectConnectionString, so it returns whatever
        /// connection the current application id maps to, not necessarily the runtime database.
        /// </summary>
        public string RuntimeProjectConnectionString
        {
            get
            {
                if (this.runtimeProjectConnectionStringByApplication == null)
                {
                    this.runtimeProjectConnectionStringByApplication = GetProjectConnectionStringByApplication();
                }

                return this.runtimeProjectConnectionStringByApplication;
            }
        }

        /// <summary>
        /// Access to Runtime Connectionstring used for Loading Balancing
        /// Returns the actual connection string irrespective of current application ID
        /// </summary>
        public string ActualRuntimeProjectConnectionString
        {
            // LoadRuntimeProjectConnectionString throws when the setting is empty, so on first use
            // this either caches a non-empty string or raises an exception.
            get
            {
                if (this.runtimeProjectConnectionString == null)
                {
                    this.LoadRuntimeProjectConnectionString();
                }

                return this.runtimeProjectConnectionString;
            }
        }

        /// <summary>
        /// Connectionstring used for accessing the user database.
        /// Returns the actual connection string irrespective of current application ID.
        /// </summary>
        public string ActualUserConnectionString
        {
            // LoadUserConnectionString throws for an empty setting, so a missing key surfaces here
            // on first access.
            get
            {
                if (this.commonUserConnectionString == null)
                {
                    this.LoadUserConnectionString();
                }

                return this.commonUserConnectionString;
            }
        }

        public string ImageDirectory
        {
            get
            {
                // Images folder under the core project data directory, composed on every call and
                // not created.
                return Path.Combine(CD.GulliverCoreConfiguration.Instance.ProjectDataDirectory, GulliverConfiguration.imageDirectoryKey);
            }
        }

        public bool IsBlackboxLoggingEnabled
        {
            // Starts at false; only text bool.TryParse accepts changes it.
            get
            {
                if (!this.isBlackboxLoggingEnabled.HasValue)
                {
                    this.isBlackboxLoggingEnabled = false;

                    bool logBlackbox = false;

                    if (bool.TryParse(this.GetAppSettingKeyValue(GulliverConfiguration.IsBlackboxLoggingEnabledKey), out logBlackbox))
                    {
                        this.isBlackboxLoggingEnabled = logBlackbox;
                    }
                }

                return this.isBlackboxLoggingEnabled.Value;
            }
        }

        public bool IsBulkRemoteTransfer
        {
            // Returns the flag from SetBulkRemoteTransfer only for one product type; for every
            // other product type it reports false whatever was set.
            get { return this.productType == ProductType.MyRoom ? this.isBulkRemoteTransfer : false; }
        }

        public bool IsProgrammingChangesLoggingEnabled
        {
            // An absent or empty key means enabled; any other text goes through bool.Parse, which
            // throws for non-boolean text.
            get
            {
                if (!this.isProgrammingChangesLoggingEnabled.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.IsProgrammingChangesLoggingEnabledKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        this.isProgrammingChangesLoggingEnabled = true;
                    }
                    else
                    {
                        this.isProgrammingChangesLoggingEnabled = bool.Parse(key);
                    }
                }

                return this.isProgrammingChangesLoggingEnabled.Value;
            }
        }

        public bool IsFirmwareFileDownloadAllowed
        {
            // bool.TryParse decides; anything it rejects, including an empty key, allows
            // downloads.
            get
            {
                if (!this.isFirmwareFileDownloadAllowed.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.isFirmwareFileDownloadAllowedKey);
                    bool isFirmwareFileDownloadAllowed;

                    if (bool.TryParse(key, out isFirmwareFileDownloadAllowed))
                    {
                        this.isFirmwareFileDownloadAllowed = isFirmwareFileDownloadAllowed;
                    }
                    else
                    {
                        this.isFirmwareFileDownloadAllowed = true;
                    }
                }

                return this.isFirmwareFileDownloadAllowed.Value;
            }
        }

        public bool IsActivationSyncEnabled
        {
            // Starts from true; an empty key registers True through
            // AddMissingAppSettingKeyValuePair, and unparseable text keeps true without
            // registering anything.
            get
            {
                if (!this.isActivationSyncEnabled.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.IsActivationSyncEnabledKey);

                    this.isActivationSyncEnabled = IsActivationSyncEnabledDefaultValue;

                    if (!string.IsNullOrEmpty(key))
                    {
                        bool isActivationSyncEnabled;

                        if (bool.TryParse(key, out isActivationSyncEnabled))
                        {
                            this.isActivationSyncEnabled = isActivationSyncEnabled;
                        }
                    }
                    else
                    {
                        this.AddMissingAppSettingKeyValuePair(IsActivationSyncEnabledKey, this.isActivationSyncEnabled.Value.ToString());
                    }
                }

                return this.isActivationSyncEnabled.Value;
            }
        }

        public int TransferReconnectionTimeout
        {
            // Starts from 300000; an empty key registers that value, and text that is not an int
            // keeps it without registering.
            get
            {
                if (!this.transferReconnectionTimeout.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.transferReconnectionTimeoutKey);

                    this.transferReconnectionTimeout = TransferReconnectionTimeoutDefaultValue;

                    if (!string.IsNullOrEmpty(key))
                    {
                        int transferReconnectionTimeout;

                        if (int.TryParse(key, out transferReconnectionTimeout))
                        {
                            this.transferReconnectionTimeout = transferReconnectionTimeout;
                        }
                    }
                    else
                    {
                        AddMissingAppSettingKeyValuePair(transferReconnectionTimeoutKey, this.transferReconnectionTimeout.ToString());
                    }
                }
                return this.transferReconnectionTimeout.Value;
            }
        }

        public bool LogCPUAndMemoryUsage
        {
            // Empty means false; short-circuit evaluation skips bool.Parse for empty text, and
            // non-boolean text throws.
            get
            {
                if (!this.logCPUMemoryUsage.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(this.logCPUMemoryUsageKey);
                    this.logCPUMemoryUsage = !string.IsNullOrEmpty(key) && bool.Parse(key);
                }

                return this.logCPUMemoryUsage.Value;
            }
        }

        public bool LogDeviceFirmwareUpdate
        {
            // Defaults to false; on the non-empty path the key is read twice and bool.Parse throws
            // for non-boolean text.
            get
            {
                if (!this.logDeviceFirmwareUpdate.HasValue)
                {
                    if (string.IsNullOrEmpty(this.GetAppSettingKeyValue(this.logDeviceFirmwareUpdateKey)))
                    {
                        this.logDeviceFirmwareUpdate = false;
                    }
                    else
                    {
                        this.logDeviceFirmwareUpdate = bool.Parse(this.GetAppSettingKeyValue(this.logDeviceFirmwareUpdateKey));
                    }
                }

                return this.logDeviceFirmwareUpdate.Value;
            }
        }

        public bool LargeSystemMode
        {
            // Getter defaults to false; bool.Parse throws for non-boolean text.
            get
            {
                if (!this.largeSystemMode.HasValue)
                {
                    if (string.IsNullOrEmpty(this.GetAppSettingKeyValue(GulliverConfiguration.largeSystemModeKey)))
                    {
                        this.largeSystemMode = false;
                    }
                    else
                    {
                        this.largeSystemMode = bool.Parse(this.GetAppSettingKeyValue(GulliverConfiguration.largeSystemModeKey));
                    }
                }

                return this.largeSystemMode.Value;
            }

            // When nothing is loaded yet or the value differs, the new value is cached and written
            // to the configuration as True or False through UpdateAppSettingKeyValuePair.
            set
            {
                if (this.largeSystemMode != value)
                {
                    this.largeSystemMode = value;
                    this.UpdateAppSettingKeyValuePair(GulliverConfiguration.largeSystemModeKey, this.largeSystemMode.ToString());
                }
            }
        }

        public int MaxAreaMergeAllowedInCIR
        {
            // Starts from 30; an empty key registers 30, and text that is not an int keeps 30.
            get
            {
                if (!this.maxAreaMergeAllowedInCIR.HasValue)
                {
                    var multicastMembershipStatusRetryCountstr = GetAppSettingKeyValue(MaxAreaMergeAllowedInCIRKey);
                    this.maxAreaMergeAllowedInCIR = MaxAreaMergeAllowedInCIRDefault;
                    int outValue;
                    if (String.IsNullOrEmpty(multicastMembershipStatusRetryCountstr))
                    {
                        AddMissingAppSettingKeyValuePair(MaxAreaMergeAllowedInCIRKey, this.maxAreaMergeAllowedInCIR.Value.ToString());
                    }
                    else if (int.TryParse(multicastMembershipStatusRetryCountstr, out outValue))
                    {
                        this.maxAreaMergeAllowedInCIR = outValue;
                    }
                }

                return this.maxAreaMergeAllowedInCIR.Value;
            }
        }

        public bool IsAuthenticationEnabled
        {
            // bool.TryParse leaves result false on failure, so an absent, empty or malformed value
            // disables authentication.
            get
            {
                if (!this.isAuthenticationEnabled.HasValue)
                {
                    string key = GetAppSettingKeyValue(enableAuthenticationKey);

                    bool result;
                    bool.TryParse(key, out result);

                    this.isAuthenticationEnabled = result;
                }

                return this.isAuthenticationEnabled.Value;
            }
        }

        public IdFetcherMode ObjectIdFetcherMode
        {
            // Enum.IsDefined is case-sensitive, so only an exact member name reaches Enum.Parse.
            // An empty or unknown value returns Database without caching it, so the key is looked
            // up again on every call.
            get
            {
                if (!this.objectIdFetcherMode.HasValue)
                {
                    string key = GetAppSettingKeyValue(GulliverConfiguration.idFetcherMode);

                    if (String.IsNullOrEmpty(key) || !Enum.IsDefined(typeof(IdFetcherMode), key))
                    {
                        return IdFetcherMode.Database;
                    }

                    this.objectIdFetcherMode = Enum.Parse<IdFetcherMode>(key, ignoreCase: true);
                }

                return this.objectIdFetcherMode.Value;
            }
        }

        /// <summary>
        /// Constant true, not read from configuration.
        /// </summary>
        public bool EnableLutxSupport
        {
            get { return true; }
        }

        public bool NeedToShowPhoenixConversionPopup
        {
            // True for exactly one product type and false for every other.
            get
            {

                if (this.ProductType == ProductType.QuantumResi)
                {
                    return true;
                }
                return false;
            }
        }
        public ShapeDataConverterType ShapeDataConverterType
        {
            // SVG is the starting default; the match compares upper-cased names, so svg or Svg
            // select SVG, and a value naming no member leaves SVG in place.
            get
            {
                if (!this.shapeDataConverterType.HasValue)
                {
                    this.shapeDataConverterType = ShapeDataConverterType.SVG;                // default 
                    string shapeDataConverterTypeString = this.GetAppSettingKeyValue(GulliverConfiguration.shapeDataConverterTypeKey);
                    if (shapeDataConverterTypeString != null)
                    {
                        string shapeConverterValue = Enum.GetNames(typeof(ShapeDataConverterType)).FirstOrDefault(shapeData => shapeData.ToUpperInvariant().Equals(shapeDataConverterTypeString.ToUpperInvariant()));
                        if (shapeConverterValue != null)
                        {
                            this.shapeDataConverterType = (ShapeDataConverterType)Enum.Parse(typeof(ShapeDataConverterType), shapeConverterValue);
                        }
                    }
                }

                return this.shapeDataConverterType.Value;
            }
        }

        public CanvasDrawingIconType CanvasDefaultIconType
        {
            // Not cached: the key is read and parsed on every call and the field only keeps the
            // last result. Matching is exact-case, and anything unknown or missing gives XAML.
            get
            {
                string canvasDefaultIconTypeString = this.GetAppSettingKeyValue(GulliverConfiguration.canvasDefaultIconTypeKey);
                if (canvasDefaultIconTypeString != null && Enum.IsDefined(typeof(CanvasDrawingIconType), canvasDefaultIconTypeString))
                {
                    this.canvasDefaultIconType = (CanvasDrawingIconType)Enum.Parse(typeof(CanvasDrawingIconType), canvasDefaultIconTypeString);
                }
                else
                {
                    this.canvasDefaultIconType = CanvasDrawingIconType.XAML;
                }

                return this.canvasDefaultIconType;
            }
        }

        public string FirmwareUpdateLogFileDirectory
        {
            // The cached value is the fully resolved path, so the special-folder conversion and
            // separator handling run once until Reset clears it.
            get
            {
                if (this.firmwareUpdateLogFileDirectory == null)
                {
                    // Log directory path can be like CommonDocuments\Belridor\GulliverDesigner\..\..\"Firmware Update" or ..\"Firmware Update"
                    this.firmwareUpdateLogFileDirectory = this.GetAppSettingKeyValue(GulliverConfiguration.firmwareUpdateLogFileDirectoryKey);

                    // Relative values are split at the first separator, and a first segment that
                    // names an Environment.SpecialFolder member is replaced by that folder's path;
                    // MyDocuments\Fw becomes the documents path combined with Fw.
                    if (!Path.IsPathRooted(this.firmwareUpdateLogFileDirectory))
                    {
                        int separatorIndex = this.firmwareUpdateLogFileDirectory.IndexOf(Path.DirectorySeparatorChar);
                        string specialFolder = separatorIndex < 0 ? string.Empty : this.firmwareUpdateLogFileDirectory.Substring(0, separatorIndex);

                        string folderPath = string.Empty;

                        // With no separator the whole value is tested as a folder name and
                        // folderPath stays empty.
                        if (string.IsNullOrEmpty(specialFolder))
                        {
                            specialFolder = this.firmwareUpdateLogFileDirectory;
                        }
                        else
                        {
                            folderPath = this.firmwareUpdateLogFileDirectory.Substring(specialFolder.Length);
                        }

                        // Drops the separator left at the start of the remainder so Path.Combine
                        // treats it as relative and keeps the folder prefix.
                        if (folderPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            folderPath = folderPath.Substring(1);
                        }

                        // The name match is exact-case against the enum names; a first segment
                        // that is not a member stays as a plain relative folder.
                        if (Enum.GetNames(typeof(Environment.SpecialFolder)).Contains(specialFolder))
                        {
                            specialFolder = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), specialFolder));
                        }

                        this.firmwareUpdateLogFileDirectory = Path.Combine(specialFolder, folderPath);
                    }

                    // Check whether file path ends with directory separator
                    // If not, add directory separator at end
                    if (!this.firmwareUpdateLogFileDirectory.EndsWith(CoreUtilities.DirectoryPathSeparator) && !this.firmwareUpdateLogFileDirectory.EndsWith("/"))
                    {
                        this.firmwareUpdateLogFileDirectory += CoreUtilities.DirectoryPathSeparator;
                    }
                }

                return this.firmwareUpdateLogFileDirectory;
            }
        }

        public string IntegratedActivitiesXML
        {
            get
            {
                // Re-reads whenever the cache is null or empty, so an empty setting is looked up
                // again on every call.
                if (string.IsNullOrEmpty(this.integratedActivitiesXML))
                {
                    this.integratedActivitiesXML = GetAppSettingKeyValue(GulliverConfiguration.integratedActivitiesXMLKey);
                }
                return this.integratedActivitiesXML;
            }
        }

        public string ActivityReportUserGuide
        {
            get
            {
                // Same empty-means-reload rule as IntegratedActivitiesXML.
                if (string.IsNullOrEmpty(this.activityReportUserGuide))
                {
                    this.activityReportUserGuide = GetAppSettingKeyValue(GulliverConfiguration.activityReportUserGuideKey);
                }
                return this.activityReportUserGuide;
            }
        }

        public string CommunicationMode
        {
            get
            {
                // Cached raw text; no default, so the getter may return null until the key is set
                // or the setter runs.
                if (this.communicationMode == null)
                {
                    this.communicationMode = this.GetAppSettingKeyValue(GulliverConfiguration.communicationModeKey);
                }

                return this.communicationMode;
            }

            set
            {
                // Null is ignored, so it cannot clear the mode.
                if (value == null)
                {
                    return;
                }

                // Both sides are upper-cased, so Online and ONLINE count as unchanged and raise no
                // notification; a first set while nothing is cached always passes.
                if (this.communicationMode == null || value.ToUpper() != this.communicationMode.ToUpper())
                {
                    // Only OFFLINE in any case is stored as Offline; every other value, including
                    // misspellings, is stored as Online.
                    if (value.Equals("OFFLINE", StringComparison.OrdinalIgnoreCase))
                    {
                        this.communicationMode = "Offline";
                    }
                    else
                    {
                        this.communicationMode = GulliverConfiguration.ONLINE_MODE;
                    }

                    // Raises PropertyChanged with the key name CommunicationMode and a null
                    // sender; ConfigPropertyChanged is not raised here.
                    this.NotifyPropertyChanged(GulliverConfiguration.communicationModeKey);
                }
            }
        }
        public bool IsCommunicationModeOnline
        {
            get
            {
                // True only when CommunicationMode equals Online ignoring case, so an unset mode
                // reads as offline.
                bool retVal = false;
                if (String.Equals(CommunicationMode, GulliverConfiguration.ONLINE_MODE, StringComparison.OrdinalIgnoreCase))
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        public string NetworkWriterLoggingMode
        {
            get
            {
                if (this.networkWriterLoggingMode == null)
                {
                    this.networkWriterLoggingMode = this.GetAppSettingKeyValue(GulliverConfiguration.networkWriterLoggingModeKey);
                }

                return this.networkWriterLoggingMode;
            }
        }

        private List<string> GPDDetectionTypes
        {
            // Type attribute values that qualify a VariableSettings child for
            // GpdDetectionVariables; entries of other types are left out of that list.
            get
            {
                if (this.gpdDetectionTypes == null)
                {
                    this.gpdDetectionTypes = new List<string>();
                    this.gpdDetectionTypes.Add("GPDDetection");
                    this.gpdDetectionTypes.Add("PMSState");
                    this.gpdDetectionTypes.Add("LastKeyUsed");
                }

                return this.gpdDetectionTypes;
            }
        }

        public GulliverApplicationId CurrentApplicationId
        {
            get
            {
                return this.currentApplicationId;
            }

            // A different id drops both ByApplication connection string caches so they resolve
            // again; assigning the same id keeps them.
            set
            {
                if (this.currentApplicationId != value)
                {
                    this.currentApplicationId = value;
                    this.projectConnectionStringByApplication = null;
                    this.runtimeProjectConnectionStringByApplication = null;
                }
            }
        }

        public bool IsSingleMRUFile
        {
            get
            {
                // The text is the load flag; the bool is true only for TRUE in any case, so an
                // empty setting leaves it false.
                if (this.isSingleMRUFile == null)
                {
                    this.isSingleMRUFile = this.GetAppSettingKeyValue(isSingleMRUFileKey);
                    if (!string.IsNullOrEmpty(this.isSingleMRUFile))
                    {
                        this.boolIsSingleMRUFile = this.isSingleMRUFile.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                    }
                }

                return this.boolIsSingleMRUFile;
            }

            set
            {
                this.isSingleMRUFile = value.ToString();
                this.boolIsSingleMRUFile = value;
            }
        }

        public List<string> GpdSettingVariables
        {
            // Takes the value attribute of every child of the VariableSettings entry, in document
            // order; without that entry the five default names are used. Built once, and the same
            // list instance is returned each time.
            get
            {
                if (this.gpdVariables == null)
                {
                    this.gpdVariables = new List<string>();
                    XmlNode gpdNode = this.GetGPDSettingsNode(GulliverConfiguration.GpdSettingsKey);
                    if (gpdNode != null)
                    {
                        foreach (XmlNode node1 in gpdNode)
                        {
                            this.gpdVariables.Add(node1.Attributes["value"].Value);
                        }
                    }
                    else
                    {
                        this.gpdVariables.Add(GuestRoomDetection);
                        this.gpdVariables.Add(GuestPresenceDetection);
                        this.gpdVariables.Add(LastKeyUsedBy);
                        this.gpdVariables.Add(GuestRequestState);
                        this.gpdVariables.Add(RoomAutomation);
                    }
                }

                return this.gpdVariables;
            }
        }

        public List<string> GpdDetectionVariables
        {
            // Same source as GpdSettingVariables, keeping only children whose Type is one of the
            // three GPDDetectionTypes, matched exactly; without the entry the three detection
            // defaults are used.
            get
            {
                if (this.gpdDetectionVariables == null)
                {
                    this.gpdDetectionVariables = new List<string>();
                    XmlNode gpdNode = this.GetGPDSettingsNode(GulliverConfiguration.GpdSettingsKey);
                    if (gpdNode != null)
                    {
                        foreach (XmlNode node1 in gpdNode)
                        {
                            if (this.GPDDetectionTypes.Contains(node1.Attributes["Type"].Value))
                            {
                                this.gpdDetectionVariables.Add(node1.Attributes["value"].Value);
                            }
                        }
                    }
                    else
                    {
                        this.gpdDetectionVariables.Add(GuestRoomDetection);
                        this.gpdDetectionVariables.Add(GuestPresenceDetection);
                        this.gpdDetectionVariables.Add(LastKeyUsedBy);
                    }
                }

                return this.gpdDetectionVariables;
            }
        }

        public string GuestPresenceDetectionVariable
        {
            // Finds the VariableSettings child whose Type is GPDDetection; a missing entry or
            // empty value falls back to the built-in presence variable name.
            get
            {
                if (this.guestPresenceDetectionVariable == null)
                {
                    this.guestPresenceDetectionVariable = this.GetGPDSettingsKeyValue(this.guestPresenceDetectionVariableKey);
                    if (string.IsNullOrEmpty(this.guestPresenceDetectionVariable))
                    {
                        this.guestPresenceDetectionVariable = GuestPresenceDetection;
                    }
                }

                return this.guestPresenceDetectionVariable;
            }
        }

        public string GuestRoomStatusVariable
        {
            // Looks up Type PMSState among the VariableSettings children; empty or missing falls
            // back to the room-status variable name.
            get
            {
                if (this.guestRoomStatusVariable == null)
                {
                    this.guestRoomStatusVariable = this.GetGPDSettingsKeyValue(this.guestRoomStatusVariableKey);
                    if (string.IsNullOrEmpty(this.guestRoomStatusVariable))
                    {
                        this.guestRoomStatusVariable = GuestRoomDetection;
                    }
                }

                return this.guestRoomStatusVariable;
            }
        }

        public string LastKeyUsedVariable
        {
            // Looks up Type LastKeyUsed; empty or missing falls back to the last-key-used variable
            // name.
            get
            {
                if (this.lastKeyUsedVariable == null)
                {
                    this.lastKeyUsedVariable = this.GetGPDSettingsKeyValue(this.lastKeyUsedVariableKey);
                    if (string.IsNullOrEmpty(this.lastKeyUsedVariable))
                    {
                        this.lastKeyUsedVariable = LastKeyUsedBy;
                    }
                }

                return this.lastKeyUsedVariable;
            }
        }

        public bool UpdateThirdPartyDeviceIPAddress
        {
            // Read from the myRoomTemplateSettings section rather than appSettings; an empty or
            // non-boolean value means true.
            get
            {
                if (!this.updateThirdPartyDeviceIPAddress.HasValue)
                {
                    if (string.IsNullOrEmpty(this.GetmyRoomTemplateSettingsValue(GulliverConfiguration.UpdateThirdPartyDeviceIPAddressKey)))
                    {
                        this.updateThirdPartyDeviceIPAddress = true;
                    }
                    else
                    {
                        bool updateIpAddress;
                        if (bool.TryParse(this.GetmyRoomTemplateSettingsValue(GulliverConfiguration.UpdateThirdPartyDeviceIPAddressKey), out updateIpAddress))
                        {
                            this.updateThirdPartyDeviceIPAddress = updateIpAddress;
                        }
                        else
                        {
                            this.updateThirdPartyDeviceIPAddress = true;
                        }
                    }
                }

                return this.updateThirdPartyDeviceIPAddress.Value;
            }
        }

        /// <summary>
        /// Gets ReclaimMemoryOnFloorChange flag from the configuration file.
        /// </summary>
        public bool ReclaimMemoryOnFloorChange
        {
            // TryParse writes false to the local when it fails, so the explicit reassignment
            // restores the default true for a missing or malformed value.
            get
            {
                if (!this.reclaimMemoryOnFloorChange.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.reclaimMemoryOnFloorChangeKey);
                    bool reclaimMemoryOnFloorChange = true;

                    if (!bool.TryParse(key, out reclaimMemoryOnFloorChange))
                    {
                        reclaimMemoryOnFloorChange = true;
                    }

                    this.reclaimMemoryOnFloorChange = reclaimMemoryOnFloorChange;
                }

                return this.reclaimMemoryOnFloorChange.Value;
            }
        }

        public bool ShowFirmwareUpdateInDiagnostics
        {
            // A null lookup registers False; the result is true only for TRUE in any case, and an
            // empty but present value is cached and reads as false.
            get
            {
                if (this.showFirmwareUpdateInDiagnostics == null)
                {
                    this.showFirmwareUpdateInDiagnostics = this.GetAppSettingKeyValue("ShowFirmwareUpdateInDiagnostics");

                    if (this.showFirmwareUpdateInDiagnostics == null)
                    {
                        this.showFirmwareUpdateInDiagnostics = "False";
                        this.AddMissingAppSettingKeyValuePair("ShowFirmwareUpdateInDiagnostics", this.showFirmwareUpdateInDiagnostics);
                    }
                }

                return this.showFirmwareUpdateInDiagnostics.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsMyRoomProject
        {
            // GetProductTypeInstallerStringForSingleProduct reads this flag, so changing it
            // redirects every single-product folder path.
            get
            {
                return this.isMyRoomProject;
            }

            set
            {
                if (this.isMyRoomProject != value)
                {
                    this.isMyRoomProject = value;
                    // Raises ConfigPropertyChanged only when the value really changes.
                    this.OnPropertyChanged("IsMyRoomProject");
                }
            }
        }


        public string SaveFileExtension
        {
            // An empty configured value falls back to the product's default extension, checked on
            // every read; SetProductType nulls the field so the fallback follows a product change.
            get
            {
                if (this.saveFileExtension == null)
                {
                    this.saveFileExtension = this.GetAppSettingKeyValue(GulliverConfiguration.SaveFileExtensionLinkKey);
                }

                if (string.IsNullOrEmpty(this.saveFileExtension))
                {
                    this.saveFileExtension = ProjectDatabaseFileExtension.GetSaveFileExtension(this.ProductType);
                }

                return this.saveFileExtension;
            }

            set
            {
                // Only a real change is stored and announced through ConfigPropertyChanged with
                // the key name.
                if (this.saveFileExtension != value)
                {
                    this.saveFileExtension = value;
                    OnPropertyChanged(GulliverConfiguration.SaveFileExtensionLinkKey);
                }
            }
        }

        public string[] OpenFileExtensions
        {
            // An empty array also counts as not loaded. A configured value is split on commas
            // without trimming, so .a, .b gives .a and .b with a leading space; without the key
            // the product-specific list is used.
            get
            {
                if (this.openFileExtensions == null || this.openFileExtensions.Length == 0)
                {
                    var openFileExtension = this.GetAppSettingKeyValue(this.OpenFileExtensionLinkKey);
                    if (openFileExtension != null)
                    {
                        this.openFileExtensions = openFileExtension.Split(',');
                    }
                    else
                    {
                        this.openFileExtensions = this.GetOpenFileExtensions(this.ProductType);
                    }
                }

                return this.openFileExtensions;
            }
        }

        /// <summary>
        /// Returns a fresh array for each supported product type; any other type gets an empty
        /// array, which makes OpenFileExtensions try again on every access.
        /// </summary>
        public string[] GetOpenFileExtensions(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.QuantumResi:
                    return new string[] { ".hwqs", ".lutx", ".telneria", ".hw" };
                case ProductType.RadioRA2:
                    return new string[] { ".ra3", ".ra2" };
                case ProductType.Quantum:
                    return new string[] { ".q", ".lutx", ".telneria", ".fpb" };
                case ProductType.StandaloneQS:
                    return new string[] { ".lutd", ".lutx" };
                case ProductType.MyRoom:
                    return new string[] { ".mrm", ".q" };
                default:
                    return new string[] { };
            }
        }

        public bool AllowLowerVersionEditing
        {
            // Starts at false; an empty key registers False, and text that is not a boolean keeps
            // false without registering.
            get 
            {
                if (!this.allowLowerVersionEditing.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.allowLowerVersionEditingKey);

                    this.allowLowerVersionEditing = false;

                    if (!string.IsNullOrEmpty(key))
                    {
                        bool allowLowerVersionEditing;

                        if (bool.TryParse(key, out allowLowerVersionEditing))
                        {
                            this.allowLowerVersionEditing = allowLowerVersionEditing;
                        }
                    }
                    else
                    {
                        this.AddMissingAppSettingKeyValuePair(GulliverConfiguration.allowLowerVersionEditingKey, "False");
                    }
                }

                return this.allowLowerVersionEditing.Value; 
            }
        }

        public string RoomAutomationState
        {
            // Looks up Type RoomAutomation among the VariableSettings children; an empty result
            // falls back to the room-automation variable name.
            get
            {
                if (this.roomAutomationState == null)
                {
                    this.roomAutomationState = this.GetGPDSettingsKeyValue(GulliverConfiguration.roomAutomationStateKey);
                    if (string.IsNullOrEmpty(this.roomAutomationState))
                    {
                        this.roomAutomationState = RoomAutomation;
                    }
                }

                return roomAutomationState;
            }
        }

        public string DoNotDisturb
        {
            // Looks up Type DoNotDisturb; an empty result falls back to the guest request state
            // variable name, not a do-not-disturb literal.
            get
            {
                if (this.doNotDisturb == null)
                {
                    this.doNotDisturb = this.GetGPDSettingsKeyValue(GulliverConfiguration.doNotDisturbKey);
                    if (string.IsNullOrEmpty(this.doNotDisturb))
                    {
                        this.doNotDisturb = GuestRequestState;
                    }
                }

                return doNotDisturb;
            }
        }

        public string ToolboxCategoriesToDisplay
        {
            // Cached raw text with no default; null stays null and is read again next time.
            get
            {
                if (this.toolboxCategoriesToDisplay == null)
                {
                    this.toolboxCategoriesToDisplay = this.GetAppSettingKeyValue(GulliverConfiguration.toolboxCategoriesToDisplayKey);
                }

                return this.toolboxCategoriesToDisplay;
            }
        }

        public ProductType ProductType
        {
            // Read-only here; change it through SetProductType or ResetApplication so the
            // extension caches and events stay in step.
            get { return this.productType; }
        }

        /// <summary>
        /// Returns true if the current product is QuantumResi or RadioRA3, false otherwise.
        /// </summary>
        public bool IsVacationModeTimeClockSupported()
        {
            // Delegates to the IsQuantumResiOrRadioRa3 extension on the current product type.
            return this.productType.IsQuantumResiOrRadioRa3();
        }

        public string ProductTypeAsString
        {
            // Enum member name of the current product type; it becomes a folder segment in both
            // global preference database paths.
            get
            {
                return this.ProductType.ToString();
            }
        }

        //to differentitate Default and HPS Mode Behavior
        public string ProductMode
        {
            // Text used to tell default and alternate product behaviour apart; an empty value
            // becomes Default and is registered, after which the stored Default stops the fallback
            // from repeating.
            get
            {
                if (this.productMode == null)
                {
                    this.productMode = this.GetAppSettingKeyValue(GulliverConfiguration.productModeKey);
                }

                if (string.IsNullOrEmpty(this.productMode))
                {
                    this.productMode = "Default";
                    this.AddMissingAppSettingKeyValuePair(GulliverConfiguration.productModeKey, this.productMode);
                }

                return this.productMode;
            }
        }

        public bool LogMissedOrFailedAcks
        {
            get
            {
                // True only for TRUE in any case; the field holds the text and the bool holds the
                // answer.
                if (this.logMissedOrFailedAcks == null)
                {
                    this.logMissedOrFailedAcks = this.GetAppSettingKeyValue(GulliverConfiguration.logMissedOrFailedAcksKey);
                    if (!string.IsNullOrEmpty(this.logMissedOrFailedAcks))
                    {
                        this.boolLogMissedOrFailedAcks = this.logMissedOrFailedAcks.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                    }
                }

                // Runs whenever the text is still empty, so a missing key registers False once and
                // the cached text then skips this block.
                if (string.IsNullOrEmpty(this.logMissedOrFailedAcks))
                {
                    this.logMissedOrFailedAcks = "False";
                    this.AddMissingAppSettingKeyValuePair(GulliverConfiguration.logMissedOrFailedAcksKey, this.logMissedOrFailedAcks);
                    this.boolLogMissedOrFailedAcks = false;
                }

                return this.boolLogMissedOrFailedAcks;
            }
        }

        public int AutosaveDelay
        {
            // Defaults to 15000 when the key is empty; int.Parse throws on non-numeric text and
            // nothing is cached, so the error repeats on each call.
            get
            {
                if (!this.autosaveDelay.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.autosaveDelayKey);
                    if (!string.IsNullOrEmpty(key))
                    {
                        this.autosaveDelay = int.Parse(key);
                    }
                    if (!this.autosaveDelay.HasValue)
                    {
                        this.autosaveDelay = defaultAutosaveDelay;
                    }
                }

                return (int)this.autosaveDelay;
            }
        }
        public string SQLiteDatabaseConnectionString
        {
            get
            {
                // Read from configuration on every call, with no caching or default.
                return GetAppSettingKeyValue(GulliverConfiguration.SQLiteDatabaseConnectionStringKey);
            }
        }
        public string WhereClauseFormat => GetAppSettingKeyValue(nameof(WhereClauseFormat));
        public string OnlyHiddenRowSelectFilter => GetAppSettingKeyValue(nameof(OnlyHiddenRowSelectFilter));
        public string IsHiddenClause => GetAppSettingKeyValue(nameof(IsHiddenClause));
        public string AllNonHiddenRowsClause => GetAppSettingKeyValue(nameof(AllNonHiddenRowsClause));
        public string MultiColumnRowValueSeparator => GetAppSettingKeyValue(nameof(MultiColumnRowValueSeparator));

        public string RuntimeRemoting
        {
            get
            {
                // Cached raw text; the setter below changes only the in-memory value.
                if (this.runtimeRemoting == null)
                {
                    this.runtimeRemoting = this.GetAppSettingKeyValue(GulliverConfiguration.runtimeRemotingKey);
                }

                return this.runtimeRemoting;
            }

            set
            {
                if (this.runtimeRemoting != value)
                {
                    this.runtimeRemoting = value;
                }
            }
        }

        public string RuntimeServerPort
        {
            // Port text from GetPortNumberValue, cached after the first read;
            // RuntimeServerNICAddress combines it with the NIC address setting.
            get
            {
                if (this.runtimeServerPort == null)
                {
                    this.runtimeServerPort = this.GetPortNumberValue(this.runtimeServerPortKey);
                }

                return this.runtimeServerPort;
            }
        }

        public string ReportingRemoting
        {
            get
            {
                // Cached raw text; the setter changes only the in-memory value.
                if (this.reportingRemoting == null)
                {
                    this.reportingRemoting = this.GetAppSettingKeyValue(GulliverConfiguration.reportingRemotingKey);
                }

                return this.reportingRemoting;
            }

            set
            {
                if (this.reportingRemoting != value)
                {
                    this.reportingRemoting = value;
                }
            }
        }


        public string ReportingServerPort
        {
            // Port text for the reporting server, cached after the first read and used by
            // ReportingServerNICAddress.
            get
            {
                if (this.reportingServerPort == null)
                {
                    this.reportingServerPort = this.GetPortNumberValue(this.reportingServerPortKey);
                }

                return this.reportingServerPort;
            }
        }

        /// <summary>
        /// Time duration (in miliseconds) within which Leap App should respond to the request sent from Gulliver.
        /// </summary>
        public int LeapCommunicationResponseWaitTimeout
        {
            get
            {
                // Any value Int32.TryParse rejects gives 25000; this getter applies no upper limit
                // to a configured value.
                if (!this.leapCommunicationResponseWaitTimeout.HasValue)
                {
                    if (Int32.TryParse(this.GetAppSettingKeyValue(GulliverConfiguration.leapCommunicationResponseWaitTimeoutKey), out int timeout))
                    {
                        this.leapCommunicationResponseWaitTimeout = timeout;
                    }
                    else
                    {
                        this.leapCommunicationResponseWaitTimeout = DefaultLeapCommunicationResponseWaitTimeout;
                    }
                }

                return this.leapCommunicationResponseWaitTimeout.Value;
            }
        }

        public uint ResendTimeoutMultiplyFactor
        {
            // Not cached: the key is read on every call. Empty gives 2, and Convert.ToUInt32
            // throws for negative or non-numeric text.
            get
            {
                string key = this.GetAppSettingKeyValue(this.resendTimeoutMultiplyFactorKey);
                if (string.IsNullOrEmpty(key))
                {
                    this.resendTimeoutMultiplyFactor = 2;
                }
                else
                {
                    this.resendTimeoutMultiplyFactor = Convert.ToUInt32(key);
                }

                return this.resendTimeoutMultiplyFactor;
            }
        }

        public ServerUrlInfo RuntimeServerNICAddress
        {
            get
            {
                // Built once from the NIC address setting and RuntimeServerPort; Reset clears it,
                // and the next call builds it again with the cached port.
                if (this.runtimeServerNICAddress == null)
                {
                    this.runtimeServerNICAddress = ServerUrlInfo.CreateServerUrlInfo(this.GetAppSettingKeyValue(this.runtimeServerNICAddressKey), this.RuntimeServerPort);
                }

                return this.runtimeServerNICAddress;
            }
        }

        public ServerUrlInfo ReportingServerNICAddress
        {
            get
            {
                // Built once from the reporting NIC setting and ReportingServerPort, and cleared
                // by Reset.
                if (this.reportingServerNICAddress == null)
                {
                    this.reportingServerNICAddress = ServerUrlInfo.CreateServerUrlInfo(this.GetAppSettingKeyValue(this.reportingServerNICAddressKey), this.ReportingServerPort);
                }

                return this.reportingServerNICAddress;
            }
        }

        public ServerUrlInfo BelridorServiceManagerNICAddress
        {
            get
            {
                // Built once from its NIC setting and BelridorServiceManagerRemotingPort, and
                // cleared by Reset.
                if (this.belridorServiceManagerNICAddress == null)
                {
                    this.belridorServiceManagerNICAddress = ServerUrlInfo.CreateServerUrlInfo(this.GetAppSettingKeyValue(GulliverConfiguration.belridorServiceManagerNICAddressKey), this.BelridorServiceManagerRemotingPort);
                }

                return this.belridorServiceManagerNICAddress;
            }
        }

        public string BelridorServiceManagerRemotingPort
        {
            get
            {
                // Port text from GetPortNumberValue, cached after the first read.
                if (this.belridorServiceManagerRemotingPort == null)
                {
                    this.belridorServiceManagerRemotingPort = this.GetPortNumberValue(this.belridorServiceManagerRemotingPortKey);
                }

                return this.belridorServiceManagerRemotingPort;
            }
        }

        public int MessageQueueScaleFactor
        {
            get
            {
                // Empty gives 16; Convert.ToInt32 throws on non-numeric text.
                if (!this.messageQueueScaleFactor.HasValue)
                {
                    string key = this.GetAppSettingKeyValue(GulliverConfiguration.messageQueueScaleFactorKey);
                    if (String.IsNullOrEmpty(key))
                    {
                        this.messageQueueScaleFactor = MessageQueueScaleFactorDefaultValue;
                    }
                    else
                    {
                        this.messageQueueScaleFactor = Convert.ToInt32(key);
                    }
                }

                return (int) this.messageQueueScaleFactor;
            }
        }

        public int EventLogsTimeInterval
        {
            get
            {
                // Empty or non-integer text gives the 24 default; the result is cached until
                // Reset.
                if (!this.eventLogsTimeInterval.HasValue)
                {
                    var timeIntervalStr = GetAppSettingKeyValue(EventLogsTimeIntervalKey);
                    var timeInterval = 0;
                    if (string.IsNullOrEmpty(timeIntervalStr) || !int.TryParse(timeIntervalStr, out timeInterval))
                    {
                        timeInterval = EventLogsDefaultTimeInterval;
                    }

                    this.eventLogsTimeInterval = timeInterval;
                }

                return (int)this.eventLogsTimeInterval;
            }
        }

        public string FirmwareHeaderFilename
        {
            get
            {
                // Cached raw text; an empty result falls back to FirmwareHeaderFile.xml, and that
                // check runs on every call.
                if (this.firmwareHeaderFilename == null)
                {
                    this.firmwareHeaderFilename = GetAppSettingKeyValue("FirmwareHeaderFilename");
                }

                if (string.IsNullOrEmpty(this.firmwareHeaderFilename))
                {
                    this.firmwareHeaderFilename = "FirmwareHeaderFile.xml";
                }

                return firmwareHeaderFilename;
            }
        }

        public string IHASupportedShadeTypesFilename
        {
            get
            {
                // Same pattern as FirmwareHeaderFilename, with IHASupportedShadeTypes.xml as the
                // fallback.
                if (this.iHASupportedShadeTypesFilename == null)
                {
                    this.iHASupportedShadeTypesFilename = GetAppSettingKeyValue("IHASupportedShadeTypesFilename");
                }

                if (string.IsNullOrEmpty(this.iHASupportedShadeTypesFilename))
                {
                    this.iHASupportedShadeTypesFilename = "IHASupportedShadeTypes.xml";
                }

                return this.iHASupportedShadeTypesFilename;
            }
        }

        public string ThirdPartyHvacIntegrationCommandDescriptionFilename
        {
            get
            {
                // Empty falls back to ThirdPartyXMLFileName; Reset clears the field.
                if (this.thirdPartyHvacIntegrationCommandDescriptionFilename == null)
                {
                    this.thirdPartyHvacIntegrationCommandDescriptionFilename = this.GetAppSettingKeyValue(GulliverConfiguration.ThirdPartyXMLFileKey);
                }

                if (string.IsNullOrEmpty(this.thirdPartyHvacIntegrationCommandDescriptionFilename))
                {
                    this.thirdPartyHvacIntegrationCommandDescriptionFilename = GulliverConfiguration.ThirdPartyXMLFileName;
                }

                return this.thirdPartyHvacIntegrationCommandDescriptionFilename;
            }
        }

        public string EngravingOrderFTPServerLocation
        {
            get
            {
                // Engraving order settings are cached as raw text with no default; Reset clears
                // all four.
                if (this.engravingOrderFTPServerLocation == null)
                {
                    this.engravingOrderFTPServerLocation = this.GetAppSettingKeyValue(GulliverConfiguration.engravingOrderFTPServerLocationKey);
                }

                return this.engravingOrderFTPServerLocation;
            }
        }

        public string EngravingOrderFTPServerUserName
        {
            get
            {
                if (this.engravingOrderFTPServerUserName == null)
                {
                    this.engravingOrderFTPServerUserName = this.GetAppSettingKeyValue(GulliverConfiguration.engravingOrderFTPServerUserNameKey);
                }

                return this.engravingOrderFTPServerUserName;
            }
        }

        public string EngravingOrderFTPServerPassword
        {
            get
            {
                if (this.engravingOrderFTPServerPassword == null)
                {
                    this.engravingOrderFTPServerPassword = this.GetAppSettingKeyValue(GulliverConfiguration.engravingOrderFTPServerPasswordKey);
                }

                return this.engravingOrderFTPServerPassword;
            }
        }

        public string EngravingOrderMailRecipient
        {
            get
            {
                if (this.engravingOrderMailRecipient == null)
                {
                    this.engravingOrderMailRecipient = this.GetAppSettingKeyValue(GulliverConfiguration.engravingOrderMailRecipientKey);
                }

                return this.engravingOrderMailRecipient;
            }
        }

        public bool AutoUpdateModelInfo
        {
            get
            {
                if (!this.autoUpdateModelInfo.HasValue)
                {
                    // Any non-null value goes through bool.Parse, so an empty string throws; only
                    // a null lookup gives false.
                    var w = this.GetAppSettingKeyValue(GulliverConfiguration.autoUpdateModelInfoKey);
                    if (w != null)
                    {
                        this.autoUpdateModelInfo = bool.Parse(w);
                    }
                    else
                    {
                        this.autoUpdateModelInfo = false;
                    }
                }

                return (bool)this.autoUpdateModelInfo;
            }
        }

        public string AlertNotificationServiceEndpoint
        {
            get
            {
                // An empty or missing setting gives the built-in local endpoint; this field is not
                // cleared by Reset.
                if (this.alertNotificationServiceEndpoint == null)
                {
                    string endpoint = this.GetAppSettingKeyValue(GulliverConfiguration.alertNotificationServiceEndpointKey);

                    if (string.IsNullOrEmpty(endpoint))
                    {
                        this.alertNotificationServiceEndpoint = GulliverConfiguration.AlertNotificationServiceEndpointDefaultValue;
                    }
                    else
                    {
                        this.alertNotificationServiceEndpoint = endpoint;
                    }
                }

                return this.alertNotificationServiceEndpoint;
            }
        }

        public Binding GetAlertServiceBinding()
        {
            // Loads the configuration file again on every call through XElement, independent of
            // the cached settings.
            XElement configurationNode = XElement.Load(this.ConfigAgent.ConfigFilePath);
            // Expected shape is an AlertServiceBinding element whose first child names the binding
            // type and whose own first child holds the settings; a comment in either first
            // position makes the cast null.
            var alertServiceBindingNode = configurationNode.Element(GulliverConfiguration.AlertNotificationServiceBindingKey).FirstNode as XElement;
            // The binding-type element's local name chooses the WCF binding class, and its first
            // child supplies the values.
            return GetBinding(alertServiceBindingNode.Name.LocalName, alertServiceBindingNode.FirstNode as XElement);
        }

        public int ReportingConversionCommandTimeout
        {
            get
            {
                // Empty or non-integer text gives 30.
                if (!this.reportingConversionCommandTimeout.HasValue)
                {
                    var timeOut = GetAppSettingKeyValue(ReportingConversionCommandTimeoutKey);
                    var timeout = 0;
                    if (string.IsNullOrEmpty(timeOut) || !int.TryParse(timeOut, out timeout))
                    {
                        timeout = 30;
                    }

                    this.reportingConversionCommandTimeout = timeout;
                }

                return (int)this.reportingConversionCommandTimeout;
            }
        }

        public int ProjectConversionCommandTimeout
        {
            get
            {
                // Empty or non-integer text gives ProjectConversionCommandTimeoutDefaultValue,
                // which is 60; Reset clears this cache.
                if (!this.projectConversionCommandTimeout.HasValue)
                {
                    var timeOut = this.GetAppSettingKeyValue(GulliverConfiguration.ProjectConversionCommandTimeoutKey);
                    var timeout = 0;
                    if (string.IsNullOrEmpty(timeOut) || !int.TryParse(timeOut, out timeout))
                    {
                        timeout = ProjectConversionCommandTimeoutDefaultValue;
                    }

                    this.projectConversionCommandTimeout = timeout;
                }

                return (int)this.projectConversionCommandTimeout;
            }
        }

        public int ReportingBackupTimeout
        {
            get
            {
                // Empty or non-integer text gives 7200.
                if (!this.reportingBackupTimeout.HasValue)
                {
                    var timeOut = this.GetAppSettingKeyValue(this.ReportingBackupTimeoutKey);
                    var timeout = 0;
                    if (string.IsNullOrEmpty(timeOut) || !int.TryParse(timeOut, out timeout))
                    {
                        timeout = 7200;
                    }

                    this.reportingBackupTimeout = timeout;
                }

                return (int)this.reportingBackupTimeout;
            }
        }

        public int PreferenceManagerConnectionAttemptCount
        {
            get
            {
                // Empty or non-integer text gives 6 attempts.
                if (!this.preferenceManagerConnectionAttemptCount.HasValue)
                {
                    var connCountStr = this.GetAppSettingKeyValue(GulliverConfiguration.PreferenceManagerConnectionAttemptCountKey);
                    var connCount = 0;
                    if (string.IsNullOrEmpty(connCountStr) || !int.TryParse(connCountStr, out connCount))
                    {
                        connCount = 6;
                    }

                    this.preferenceManagerConnectionAttemptCount = connCount;
                }

                return (int)this.preferenceManagerConnectionAttemptCount;
            }
        }

        public uint LargeScaleSystemsProcSystemCount
        {
            get
            {
                // Zero counts as unset: an empty key registers 50, and unparseable text or 0 both
                // end at 50 because procSystemCount stays 0.
                if (!this.largeScaleSystemsProcSystemCount.HasValue)
                {
                    var configValue = this.GetAppSettingKeyValue(largeScaleSystemsProcSystemCountKey);

                    uint procSystemCount = 0;

                    if (String.IsNullOrEmpty(configValue))
                    {
                        AddMissingAppSettingKeyValuePair(largeScaleSystemsProcSystemCountKey, largeScaleSystemsProcSystemCountDefault.ToString());
                    }
                    else
                    {
                        uint.TryParse(configValue, out procSystemCount);
                    }

                    this.largeScaleSystemsProcSystemCount = procSystemCount > 0 ? procSystemCount : largeScaleSystemsProcSystemCountDefault;
                }

                return (uint)this.largeScaleSystemsProcSystemCount;
            }
        }

        #endregion Properties

        #region Interface

        public void ResetConfigPropertyChangedHandler()
        {
            // Removes every ConfigPropertyChanged subscriber at once; PropertyChanged and
            // ProductTypeChanged subscribers are kept.
            this.ConfigPropertyChanged = null;
        }

        /// <summary>
        /// To get runtime archive directory path
        /// </summary>
        public string RuntimeProjectArchiveFolderPath
        {
            get
            {
                // Custom mode places the archive under CustomDBArchiveFolderPath; otherwise it
                // uses the common folder under CommonApplicationData, which that property creates
                // if missing. Both add a fixed archive folder name and a trailing separator.
                return this.UseCustomRuntimeDBDirectories ? Path.Combine(this.CustomDBArchiveFolderPath, "BelridorDatabaseFileArchive") + Path.DirectorySeparatorChar : Path.Combine(this.CommonFolderPathWRTCommonApplicationData, "BelridorDatabaseFileArchive") + Path.DirectorySeparatorChar;
            }
        }

        public string ApplicationVersionIndependentFolderPathWRTMyDocuments
        {
            get
            {
                // Version-independent folder under Documents, named by the single-product
                // installer string, which is the fixed folder string when IsMyRoomProject is set.
                string subFolder = this.GetProductTypeInstallerStringForSingleProduct(this.ProductType);

                return CD.GulliverCoreConfiguration.Instance.GetProductVersionIndependentFolderPathWRTSpecialFolder(
                    Environment.SpecialFolder.MyDocuments,
                    subFolder);
            }
        }

        public string ApplicationVersionIndependentFolderPathWRTUserProfile
        {
            get
            {
                // Same as the Documents variant but rooted at the user profile.
                string subFolder = this.GetProductTypeInstallerStringForSingleProduct(this.ProductType);

                return CD.GulliverCoreConfiguration.Instance.GetProductVersionIndependentFolderPathWRTSpecialFolder(
                    Environment.SpecialFolder.UserProfile, subFolder);
            }
        }

        public string ApplicationVersionIndependentFolderPathWRTApplicationData
        {
            get
            {
                // Application data variant nests the installer string under a fixed top folder,
                // unlike the Documents and profile variants.
                string subFolder = Path.Combine("Belridor", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType));

                return CD.GulliverCoreConfiguration.Instance.GetProductVersionIndependentFolderPathWRTSpecialFolder(
                    Environment.SpecialFolder.ApplicationData,
                    subFolder);
            }
        }

        public string ApplicationVersionIndependentFolderPathWRTCommonApplicationData
        {
            get
            {
                // Uses the unified installer string rather than the single-product one, so one
                // product type maps to Common here and IsMyRoomProject has no effect.
                string subFolder = Path.Combine("Belridor", this.GetProductTypeInstallerString(this.ProductType));

                return CD.GulliverCoreConfiguration.Instance.GetProductVersionIndependentFolderPathWRTSpecialFolder(
                    Environment.SpecialFolder.CommonApplicationData,
                    subFolder);
            }
        }

        public string CommonFolderPathWRTCommonApplicationData
        {
            get
            {
                // Goes through GetCommonFolderPathWRTSpecialFolder, which creates the version
                // folder and its Common subfolder when missing.
                return this.GetCommonFolderPathWRTSpecialFolder(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public int SQLBatchScriptSize
        {
            get
            {
                // Zero is the not-loaded marker, so a configured 0 is read again on every call;
                // empty gives 40000, and Convert.ToInt32 throws for non-numeric text.
                if (batchScriptCharacterLimit == 0)
                {
                    var scriptsize = GetAppSettingKeyValue(SQLBatchScriptSizeKey);
                    if (!string.IsNullOrEmpty(scriptsize))
                    {
                        batchScriptCharacterLimit = Convert.ToInt32(scriptsize);

                    }
                    else
                    {
                        batchScriptCharacterLimit = batchScriptCharacterLimitDefault;
                    }
                }
                return batchScriptCharacterLimit;

            }
        }

        public bool IsProjectSupportFloorPlan
        {
            get
            {
                // Delegates to the IsFloorPlanSupported extension on the current product type.
                return this.ProductType.IsFloorPlanSupported();
            }
        }

        public string CanvasDeviceIconFilePath
        {
            get
            {
                // Same value as the core configuration's AppDataDirectory.
                return CD.GulliverCoreConfiguration.Instance.AppDataDirectory;
            }
        }

        public ZoneSortingPaths ZoneSortingPath
        {
            get
            {
                // An empty key registers Default; a name that is unknown or spelled in another
                // case falls to Default without registering anything.
                if (!this.zoneSortingPath.HasValue)
                {
                    var zoneSortingPath = GetAppSettingKeyValue(GulliverConfiguration.ZoneSortingPathKey);

                    if (string.IsNullOrEmpty(zoneSortingPath))
                    {
                        AddMissingAppSettingKeyValuePair(GulliverConfiguration.ZoneSortingPathKey, ZoneSortingPaths.Default.ToString());
                    }
                    else if (Enum.IsDefined(typeof(ZoneSortingPaths), zoneSortingPath))
                    {
                        this.zoneSortingPath = (ZoneSortingPaths)Enum.Parse(typeof(ZoneSortingPaths), zoneSortingPath);
                    }

                    if (!this.zoneSortingPath.HasValue)
                    {
                        this.zoneSortingPath = ZoneSortingPaths.Default;
                    }
                }

                return this.zoneSortingPath.Value;
            }
        }

        /// <summary>
        /// Gets the URL of the server where firmware binary
        /// and header files are hosted.
        /// </summary>
        public string FirmwareUpgradeServerUrl
        {
            get
            {
                // A blank cache triggers the lookup; an empty setting registers the built-in URL
                // and uses it.
                if (string.IsNullOrWhiteSpace(this.firmwareUpdateServerUrl))
                {
                    this.firmwareUpdateServerUrl = GetAppSettingKeyValue(firmwareUpgradeServerUrlKey);

                    if (string.IsNullOrEmpty(this.firmwareUpdateServerUrl))
                    {
                        AddMissingAppSettingKeyValuePair(
                          GulliverConfiguration.firmwareUpgradeServerUrlKey,
                          GulliverConfiguration.firmwareUpgradeServerUrlDefault);
                        this.firmwareUpdateServerUrl = firmwareUpgradeServerUrlDefault;
                    }
                }

                return this.firmwareUpdateServerUrl;
            }
        }

        /// <summary>
        /// Gets the URL of the Cloud server from where Phoneix binaries can be downloaded.
        /// </summary>
        public string FirmwareUpgradeCloudServerUrl
        {
            get
            {
                // Whitespace-only values count as missing both in the cache and in the setting, so
                // a blank entry is replaced by the built-in URL.
                if (string.IsNullOrWhiteSpace(this.firmwareUpgradeCloudServerUrl))
                {
                    this.firmwareUpgradeCloudServerUrl = GetAppSettingKeyValue(FirmwareUpgradeCloudServerUrlKey);

                    if (string.IsNullOrWhiteSpace(this.firmwareUpgradeCloudServerUrl))
                    {
                        AddMissingAppSettingKeyValuePair(
                          GulliverConfiguration.FirmwareUpgradeCloudServerUrlKey,
                          GulliverConfiguration.FirmwareUpgradeCloudServerUrlDefault);
                        this.firmwareUpgradeCloudServerUrl = FirmwareUpgradeCloudServerUrlDefault;
                    }
                }

                return this.firmwareUpgradeCloudServerUrl;
            }
        }

        /// <summary>
        /// Port number for LAP connection.
        /// Return default value when not able to identify the current application
        /// </summary>
        public int LAPConnectionPort
        {
            get
            {
                // GetPortNumberValue supplies the text; empty gives 8083, and non-numeric text
                // makes Convert.ToInt32 throw.
                if (!this.lapConnectionPort.HasValue)
                {
                    string connectionPort = this.GetPortNumberValue(GulliverConfiguration.lapConnectionPortKey);

                    if (string.IsNullOrEmpty(connectionPort))
                    {
                        this.lapConnectionPort = DefaultLAPConnectionPort;
                    }
                    else
                    {
                        this.lapConnectionPort = Convert.ToInt32(connectionPort);
                    }
                }

                return (int)this.lapConnectionPort;
            }
        }

        /// <summary>
        /// Port number for LEAP connection.
        /// Return default value when not able to identify the current application
        /// </summary>
        public int LEAPConnectionPort
        {
            get
            {
                // Empty gives 8081; non-numeric text throws.
                if (!this.leapConnectionPort.HasValue)
                {
                    string connectionPort = this.GetPortNumberValue(GulliverConfiguration.leapConnectionPortKey);

                    if (string.IsNullOrEmpty(connectionPort))
                    {
                        this.leapConnectionPort = DefaultLEAPConnectionPort;
                    }
                    else
                    {
                        this.leapConnectionPort = Convert.ToInt32(connectionPort);
                    }
                }

                return (int)this.leapConnectionPort;
            }
        }

        /// <summary>
        /// Port number for Secure IPL connection.
        /// Return default value when not able to identify the current application.
        /// </summary>
        public int SecureIPLConnectionPort
        {
            get
            {
                // Empty gives 8902; non-numeric text throws.
                if (!this.secureIPLConnectionPort.HasValue)
                {
                    string connectionPort = this.GetPortNumberValue(GulliverConfiguration.secureIPLConnectionPortKey);

                    if (string.IsNullOrEmpty(connectionPort))
                    {
                        this.secureIPLConnectionPort = DefaultSecureIPLConnectionPort;
                    }
                    else
                    {
                        this.secureIPLConnectionPort = Convert.ToInt32(connectionPort);
                    }
                }

                return (int)this.secureIPLConnectionPort;
            }
        }

        /// <summary>
        /// SFTP Port used to FTP log file from the processor
        /// </summary>
        public int SFTPPortForProcessorSupportFile
        {
            get
            {
                // Empty gives 22; non-numeric text throws.
                if (!this.sftpPortForProcessorSupportFile.HasValue)
                {
                    string sftpPort = this.GetPortNumberValue(GulliverConfiguration.sftpPortForProcessorSupportFileKey);

                    if (string.IsNullOrEmpty(sftpPort))
                    {
                        this.sftpPortForProcessorSupportFile = DefaultSFTPPortForProcessorSupportFile;
                    }
                    else
                    {
                        this.sftpPortForProcessorSupportFile = Convert.ToInt32(sftpPort);
                    }
                }

                return (int)this.sftpPortForProcessorSupportFile;
            }
        }

        /// <summary>
        /// Gets the list of overridden system for type specified in configuration file
        /// </summary>
        public List<ProductType> OverriddenSystems
        {
            get
            {
                // Children of overriddenSystems/systems whose value attribute is an exact
                // ProductType member name; the rest are dropped, and a missing section gives an
                // empty list that stays cached.
                if (this.overriddenSystems == null)
                {
                    XmlNode node = this.GetConfigurationNode(GulliverConfiguration.OverriddenSystemsConfigFilePath);
                    this.overriddenSystems = this.GetChildNodeValuesList<ProductType>(node, "value");
                }

                return this.overriddenSystems;
            }
        }

        /// <summary>
        /// Gets the list of overridden system products.
        /// </summary>
        public List<string> OverriddenSystemProducts
        {
            get
            {
                if (this.overriddenSystemProducts == null)
                {
                    // Values are filtered against ChannelTypes and turned back into member names,
                    // so every string matches the enum's spelling exactly.
                    XmlNode node = this.GetConfigurationNode(GulliverConfiguration.OverriddenSystemProductsConfigFilePath);
                    this.overriddenSystemProducts = this.GetChildNodeValuesList<ChannelTypes>(node, "value").Select(v => v.ToString()).ToList();
                }

                return this.overriddenSystemProducts;
            }
        }

        public void SetBulkRemoteTransfer(bool value)
        {
            // Takes effect only through IsBulkRemoteTransfer, which reports it for one product
            // type.
            this.isBulkRemoteTransfer = value;
        }

        public List<string> GenerateRegexForGPDVariables(List<string> names)
        {
            // One pattern per input name, in the same order; see GenerateRegexForGPDVariable.
            List<string> list = new List<string>();

            foreach (string name in names)
            {
                list.Add(this.GenerateRegexForGPDVariable(name));
            }

            return list;
        }

        public string GenerateRegexForGPDVariable(string name)
        {
            // The configured prefix followed by the escaped name: VAR: Room (2) becomes VAR:\
            // Room\ \(2\), so spaces and brackets match literally. A null prefix concatenates as
            // empty.
            return this.RegexForGPDVariable + Regex.Escape(name);
        }

        public string GetFolderPathForGlobalReferenceDB()
        {
            // The override key wins; otherwise a valid logged-in user name selects the per-user
            // application data folder, and anything else the common application data folder.
            string overridePath = this.GetAppSettingKeyValue(GulliverConfiguration.OverrideGlobalReferenceDBFolderKey);
            if (String.IsNullOrWhiteSpace(overridePath))
            {
                if (CD.GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid())
                {
                    overridePath = GetUserAppDataFolderPathForGlobalPreferencesDB();
                }
                else
                {
                    overridePath = GetCommonAppDataFolderPathForGlobalPreferencesDB();
                }
            }
            return overridePath;
        }

        public string GetUserAppDataFolderPathForGlobalPreferencesDB()
        {
            // Checks the override again, so calling this directly also honours it; without one the
            // path is the version-independent application data folder, then the ProductType name,
            // then GlobalPreferenceDBFile.
            string overridePath = this.GetAppSettingKeyValue(GulliverConfiguration.OverrideGlobalReferenceDBFolderKey);
            if (!String.IsNullOrWhiteSpace(overridePath))
            {
                return overridePath;
            }

            string productGlobalReferenceDBPath = Path.Combine(ProductTypeAsString, GlobalPreferenceDBFolder);
            return Path.Combine(this.ApplicationVersionIndependentFolderPathWRTApplicationData, productGlobalReferenceDBPath);
        }

        public void Reset()
        {
            // Clears the core configuration, the config agent and a chosen subset of cached
            // fields; fields not listed, such as the ports, storage type and most booleans, keep
            // their values until the process restarts.
            CD.GulliverCoreConfiguration.Instance.Reset();

            this.projectConnectionStringByApplication = null;
            this.commonGlobalReferenceDataSQLConnectionString = null;
            this.globalReferenceDataSQLiteConnectionString = null;

            this.delayBetweenCommands = null;
            tcpConnectionTimeout = null;

            this.firmwareUpdateLogFileDirectory = null;
            this.logDeviceFirmwareUpdate = null;

            this.largeSystemMode = null;

            this.communicationMode = null;
            this.networkWriterLoggingMode = null;
            this.runtimeServerNICAddress = null;
            this.reportingServerNICAddress = null;

            this.localIPAddressForProcessorCommunications = null;
            this.isSingleMRUFile = null;

            this.thirdPartyHvacIntegrationCommandDescriptionFilename = null;

            this.engravingOrderFTPServerLocation = null;
            this.engravingOrderFTPServerPassword = null;
            this.engravingOrderFTPServerUserName = null;
            this.belridorServiceManagerNICAddress = null;
            this.engravingOrderMailRecipient = null;
            this.autoUpdateModelInfo = null;
            this.projectConversionCommandTimeout = null;
            this.zoneSortingPath = null;
            this.isActivationSyncEnabled = null;
            this.eventLogsTimeInterval = null;
            // The config agent is reset in the middle of the field clears, and getters read
            // through it the next time they load.
            this.ConfigAgent.Reset();
            this.firmwareUpgradeCloudServerUrl = null;
            this.leapCommunicationResponseWaitTimeout = null;
            this.maxAreaMergeAllowedInCIR = null;
            this.firmwareUpdateServerUrl = null;
        }

        /// <summary>
        /// Get the dictionary containing the configuration [key,value] pairs read from the configuration file.
        /// </summary>
        public Dictionary<string, string> GetConfigFileKeyValueDictionary()
        {
            //To get the path of Configuration File
            CD.ConfigAgent configAgent = new CD.ConfigAgent();
            // Uses a new ConfigAgent rather than this.ConfigAgent, so it reads the configuration
            // independently of this instance's cached state.
            XmlDocument configXML = configAgent.ConfigurationFile;
            string name = @"/configuration/appSettings/add";

            XmlNodeList nodeList = configXML.SelectNodes(name);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            foreach (XmlNode node in nodeList)
            {
                #region To get the attribute values
                string key = null;
                string value = null;

                // Every add node must carry a key attribute, because its value is read directly.
                key = node.Attributes["key"].Value;

                if (node.Attributes["value"] != null)
                {
                    value = node.Attributes["value"].Value;
                }

                //This check will restrict the user to provide only one value for each key. 
                if (!dictionary.ContainsKey(key))
                {
                    // The first occurrence of a key wins and later duplicates are ignored; an add
                    // node without a value attribute stores null.
                    dictionary.Add(key, value);
                }
                #endregion
            }

            return dictionary;
        }

        public string GetProductTypeInstallerString(ProductType currentProductType)
        {
            // Always the unified installer string, so IsMyRoomProject does not affect it.
            return this.GetProductTypeInstallerStringForUnifiedGUI(currentProductType);
        }

        #endregion Interface

        #region Member Functions
        /// <summary>
        ///     Gets the shade group count for the current product.
        /// </summary>
        public int GetShadeGroupCount()
        {
            // Only one product type has shade groups, returning 3; every other type returns 0.
            if (this.ProductType != ProductType.Gulliver)
            {
                return 0;
            }

            return 3;
        }

        private string GetInstanceId()
        {
            string instanceId = string.Empty;
            // Reads InstanceConfig.xml from the core application folder only for two product types
            // and a non-dummy application id; a missing file gives the empty string, and other
            // load errors propagate.
            if (this.CurrentApplicationId != GulliverApplicationId.DummyApp)
            {
                if (this.ProductType == ProductType.Quantum || this.ProductType == ProductType.Gulliver)
                {
                    try
                    {
                        string instanceConfigFilePath = Path.Combine(CD.GulliverCoreConfiguration.Instance.ApplicationFolderPath, GulliverConfiguration.InstanceConfigFileName);
                        XmlDocument document = new XmlDocument();
                        document.Load(instanceConfigFilePath);

                        // Inner XML of the InstanceId child of the root element, so any markup
                        // inside it comes back as text.
                        instanceId = document.DocumentElement[InstanceIdKey].InnerXml;
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }

            return instanceId;
        }

        private string GetInstanceName()
        {
            string instanceName = string.Empty;
            // Same conditions as GetInstanceId, but checks File.Exists first, so a missing file
            // gives the empty string without an exception.
            if (this.CurrentApplicationId != GulliverApplicationId.DummyApp)
            {
                if (this.ProductType == ProductType.Quantum || this.ProductType == ProductType.Gulliver)
                {
                    try
                    {
                        string instanceConfigFilePath = Path.Combine(CD.GulliverCoreConfiguration.Instance.ApplicationFolderPath, GulliverConfiguration.InstanceConfigFileName);
                        if (File.Exists(instanceConfigFilePath))
                        {
                            XmlDocument document = new XmlDocument();
                            document.Load(instanceConfigFilePath);

                            // Inner XML of the InstanceName child of the root element.
                            instanceName = document.DocumentElement[GulliverConfiguration.InstanceNameKey].InnerXml;
                        }
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }

            return instanceName;
        }

        private static Binding GetBinding(string key, XElement bindingElement)
        {
            Binding binding;
            // Only basicHttpBinding is matched by name; every other element name, including a
            // misspelled basic binding, builds a WSHttpBinding.
            switch (key)
            {
                case "basicHttpBinding":
                {
                    binding = new BasicHttpBinding();
                    SetBasicHttpBindingValue((BasicHttpBinding)binding, bindingElement);
                    break;
                }
                default:
                {
                    binding = new WSHttpBinding();                    
                    SetWSHttpBindingValue((WSHttpBinding)binding, bindingElement);
                    break;
                }
            }
            return binding;
        }

        private static void SetBasicHttpBindingValue(BasicHttpBinding basicHttpBinding, XElement bindingElement)
        {
            // Every attribute and child element read below must exist, since each is dereferenced
            // directly; enum names must match exactly and timeouts use TimeSpan text such as
            // 00:01:00.
            basicHttpBinding.TransferMode = (TransferMode)Enum.Parse(typeof(TransferMode), bindingElement.Attribute("transferMode").Value);

            basicHttpBinding.CloseTimeout = TimeSpan.Parse(bindingElement.Attribute("closeTimeout").Value);
            basicHttpBinding.OpenTimeout = TimeSpan.Parse(bindingElement.Attribute("openTimeout").Value);
            basicHttpBinding.ReceiveTimeout = TimeSpan.Parse(bindingElement.Attribute("receiveTimeout").Value);
            basicHttpBinding.SendTimeout = TimeSpan.Parse(bindingElement.Attribute("sendTimeout").Value);

            basicHttpBinding.AllowCookies = bool.Parse(bindingElement.Attribute("allowCookies").Value);
            basicHttpBinding.BypassProxyOnLocal = bool.Parse(bindingElement.Attribute("bypassProxyOnLocal").Value);
            basicHttpBinding.MaxBufferSize = Int32.Parse(bindingElement.Attribute("maxBufferSize").Value);
            basicHttpBinding.MaxBufferPoolSize = Int64.Parse(bindingElement.Attribute("maxBufferPoolSize").Value);
            basicHttpBinding.MaxReceivedMessageSize = Int64.Parse(bindingElement.Attribute("maxReceivedMessageSize").Value);

            basicHttpBinding.MessageEncoding = (WSMessageEncoding)Enum.Parse(typeof(WSMessageEncoding), bindingElement.Attribute("messageEncoding").Value);
            basicHttpBinding.UseDefaultWebProxy = bool.Parse(bindingElement.Attribute("useDefaultWebProxy").Value);

            // The text encoding is fixed in code and not read from the element.
            basicHttpBinding.TextEncoding = Encoding.UTF8;

            // Reading Quotas
            basicHttpBinding.ReaderQuotas.MaxDepth = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxDepth").Value);
            // Each reader quota is read from the same readerQuotas child and parsed as an int.
            basicHttpBinding.ReaderQuotas.MaxStringContentLength = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxStringContentLength").Value);
            basicHttpBinding.ReaderQuotas.MaxArrayLength = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxArrayLength").Value);
            basicHttpBinding.ReaderQuotas.MaxBytesPerRead = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxBytesPerRead").Value);
            basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxNameTableCharCount").Value);

            // Security Settings
            basicHttpBinding.Security.Mode = (BasicHttpSecurityMode)Enum.Parse(typeof(BasicHttpSecurityMode), bindingElement.Element("security").Attribute("mode").Value);
            // Transport and message credential types come from the nested transport and message
            // elements under security.
            basicHttpBinding.Security.Transport.ClientCredentialType = (HttpClientCredentialType)Enum.Parse(typeof(HttpClientCredentialType), bindingElement.Element("security").Element("transport").Attribute("clientCredentialType").Value);
            basicHttpBinding.Security.Transport.ProxyCredentialType = (HttpProxyCredentialType)Enum.Parse(typeof(HttpProxyCredentialType), bindingElement.Element("security").Element("transport").Attribute("proxyCredentialType").Value);
            basicHttpBinding.Security.Message.ClientCredentialType = (BasicHttpMessageCredentialType)Enum.Parse(typeof(BasicHttpMessageCredentialType), bindingElement.Element("security").Element("message").Attribute("clientCredentialType").Value);

            // The algorithm suite is fixed in code and not read from the element.
            basicHttpBinding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
        }

        private static void SetWSHttpBindingValue(WSHttpBinding wsDualHttpBinding, XElement bindingElement)
        {

            // Same parsing rules as the basic binding: every attribute must exist, and timeouts
            // are TimeSpan text.
            wsDualHttpBinding.CloseTimeout = TimeSpan.Parse(bindingElement.Attribute("closeTimeout").Value);
            wsDualHttpBinding.OpenTimeout = TimeSpan.Parse(bindingElement.Attribute("openTimeout").Value);
            wsDualHttpBinding.ReceiveTimeout = TimeSpan.Parse(bindingElement.Attribute("receiveTimeout").Value);
            wsDualHttpBinding.SendTimeout = TimeSpan.Parse(bindingElement.Attribute("sendTimeout").Value);

            wsDualHttpBinding.BypassProxyOnLocal = bool.Parse(bindingElement.Attribute("bypassProxyOnLocal").Value);
            wsDualHttpBinding.TransactionFlow = bool.Parse(bindingElement.Attribute("transactionFlow").Value);
            wsDualHttpBinding.MaxBufferPoolSize = Int64.Parse(bindingElement.Attribute("maxBufferPoolSize").Value);
            wsDualHttpBinding.MaxReceivedMessageSize = Int64.Parse(bindingElement.Attribute("maxReceivedMessageSize").Value);

            wsDualHttpBinding.MessageEncoding = (WSMessageEncoding)Enum.Parse(typeof(WSMessageEncoding), bindingElement.Attribute("messageEncoding").Value);
            wsDualHttpBinding.UseDefaultWebProxy = bool.Parse(bindingElement.Attribute("useDefaultWebProxy").Value);

            // The text encoding is fixed in code and not read from the element.
            wsDualHttpBinding.TextEncoding = Encoding.UTF8;

            // Reading Quotas
            wsDualHttpBinding.ReaderQuotas.MaxDepth = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxDepth").Value);
            wsDualHttpBinding.ReaderQuotas.MaxStringContentLength = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxStringContentLength").Value);
            wsDualHttpBinding.ReaderQuotas.MaxArrayLength = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxArrayLength").Value);
            wsDualHttpBinding.ReaderQuotas.MaxBytesPerRead = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxBytesPerRead").Value);
            wsDualHttpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.Parse(bindingElement.Element("readerQuotas").Attribute("maxNameTableCharCount").Value);

            // Reliable Session
            wsDualHttpBinding.ReliableSession.Ordered = bool.Parse(bindingElement.Element("reliableSession").Attribute("ordered").Value);
            // The reliableSession child supplies ordering and an inactivity timeout in TimeSpan
            // text.
            wsDualHttpBinding.ReliableSession.InactivityTimeout = TimeSpan.Parse(bindingElement.Element("reliableSession").Attribute("inactivityTimeout").Value);

            // Security Settings
            wsDualHttpBinding.Security.Mode = (SecurityMode)Enum.Parse(typeof(SecurityMode), bindingElement.Element("security").Attribute("mode").Value);
            wsDualHttpBinding.Security.Message.ClientCredentialType = (MessageCredentialType)Enum.Parse(typeof(MessageCredentialType), bindingElement.Element("security").Element("message").Attribute("clientCredentialType").Value);
            // negotiateServiceCredential is parsed with bool.Parse, so it must be True or False.
            wsDualHttpBinding.Security.Message.NegotiateServiceCredential = bool.Parse(bindingElement.Element("security").Element("message").Attribute("negotiateServiceCredential").Value);

            // The algorithm suite is fixed in code, as in the basic binding.
            wsDualHttpBinding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
        }

        protected string GetProductTypeInstallerStringForUnifiedGUI(ProductType currentProductType)
        {
            string productTypeString = string.Empty;

            // One product type maps to the Common folder name; the rest use ProductStringManager's
            // product name.
            if (currentProductType == ProductType.Gulliver)
            {
                productTypeString = CommonFolder;
            }
            else
            {
                productTypeString = ProductStringManager.GetProductName(currentProductType);
            }
            return productTypeString;
        }

        private string GetProductTypeInstallerStringForSingleProduct(ProductType productType)
        {
            string productTypeString = string.Empty;

            // IsMyRoomProject takes precedence over the product type; otherwise the
            // InstallerInfoAttribute on the enum member supplies the string, and a member without
            // it gives empty, so that path segment disappears.
            if (this.IsMyRoomProject)
            {
                productTypeString = "myRoom";
            }
            else
            {
                Object[] attributes = productType.GetType().GetField(productType.ToString()).GetCustomAttributes(typeof(InstallerInfoAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    productTypeString = (attributes[0] as InstallerInfoAttribute).InstallerString;
                }
            }

            return productTypeString;
        }

        private string GetProjectConnectionStringByApplication()
        {
            // Reads DatabaseConnectionInfoAttribute from the current application id's enum field,
            // and the attribute alone decides which connection string is returned.
            Object[] attributes = this.CurrentApplicationId.GetType()
                .GetField(this.CurrentApplicationId.ToString()).GetCustomAttributes(typeof(DatabaseConnectionInfoAttribute), false);

            DatabaseConnection databaseConnection = DatabaseConnection.Unknown;

            if (attributes != null && attributes.Length > 0)
            {
                databaseConnection = ((DatabaseConnectionInfoAttribute) attributes[0]).DatabaseConnection;
            }

            string connectionString = null;

            switch (databaseConnection)
            {
                case DatabaseConnection.Project:
                {
                    connectionString = CD.GulliverCoreConfiguration.Instance.ActualProjectConnectionString;
                    break;
                }
                case DatabaseConnection.RuntimeProject:
                {
                    // Goes through the property so the runtime string is loaded and checked for
                    // emptiness on first use.
                    connectionString = ActualRuntimeProjectConnectionString;

                    break;
                }
                case DatabaseConnection.User:
                {
                    // Goes through the property so a missing UserConnectionString raises its own
                    // exception.
                    connectionString = this.ActualUserConnectionString;

                    break;
                }
                default:
                {
                    // An id without the attribute stays Unknown and reaches this branch, so an
                    // unmapped application id throws.
                    throw new BelridorException(I18NStringKey.INVALID_GULLIVER_PROCESS);
                }
            }

            return connectionString;
        }

        private void LoadRuntimeProjectConnectionString()
        {
            // Loads the raw setting; an empty value throws rather than being returned.
            this.runtimeProjectConnectionString = this.GetAppSettingKeyValue(this.runtimeProjectConnectionStringKey);

            if (string.IsNullOrEmpty(this.runtimeProjectConnectionString))
            {
                string exceptionMsg = null;

                try
                {
                    // The message comes from the localized resources, with the built-in English
                    // text below when that resource is missing.
                    exceptionMsg = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NO_RUNTIME_PROJECT_CONNECTIONSTRING_FOR_GULLIVER_AND_REPORTING_PROCESS);
                }
                catch (I18NResourceNotFoundException)
                {
                    exceptionMsg = "Entry RuntimeProjectConnectionString for ConnectionString to the Project Database on the RuntimeServer is missing in the Configuration File. ";
                }

                throw new BelridorException(exceptionMsg);
            }
        }

        private void LoadUserConnectionString()
        {
            // Loads the raw user setting; an empty value throws with a fixed English message.
            this.commonUserConnectionString = this.GetAppSettingKeyValue(this.userConnectionStringKey);

            if (string.IsNullOrEmpty(this.commonUserConnectionString))
            {
                throw new BelridorException("Entry UserConnectionString for Connection String to the User Database is missing in the Configuration File.");
            }
        }

        /// <summary>
        /// Gets the value from the XML file.
        /// </summary>
        /// <param name="key">Key</param>
        public string GetBleActivationEntriesValue(string key)
        {
            // Returns null when the bleActivationEntries entry is missing; an entry without a
            // value attribute throws.
            XmlNode xmlNode = this.GetBleActivationEntries(key);

            if (xmlNode == null)
            {
                return null;
            }
            return xmlNode.Attributes["value"].Value;
        }

        public string GetFullTransferFilePath(string path)
        {
            // Same resolution as FirmwareUpdateLogFileDirectory: MyDocuments\Transfers becomes the
            // documents path plus Transfers with a trailing separator, while a rooted path only
            // gains the separator.
            if (!Path.IsPathRooted(path))
            {
                int separatorIndex = path.IndexOf(Path.DirectorySeparatorChar);
                string specialFolder = separatorIndex < 0 ? string.Empty : path.Substring(0, separatorIndex);

                string folderPath = string.Empty;

                if (string.IsNullOrEmpty(specialFolder))
                {
                    specialFolder = path;
                }
                else
                {
                    folderPath = path.Substring(specialFolder.Length);
                }

                if (folderPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folderPath = folderPath.Substring(1);
                }

                if (Enum.GetNames(typeof(Environment.SpecialFolder)).Contains(specialFolder))
                {
                    specialFolder = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), specialFolder));
                }

                path = Path.Combine(specialFolder, folderPath);
            }

            // Appends Path.DirectorySeparatorChar unless the path already ends in it or a forward
            // slash.
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith("/"))
            {
                path += Path.DirectorySeparatorChar;
            }

            return path;
        }

        private XmlNode GetGPDSettingsNode(string key)
        {
            // The key is placed inside a single-quoted XPath predicate, so it must not contain an
            // apostrophe.
            string name = @"/configuration/gpdSettings/add[@key='" + key + "']";
            return this.GetNode(name);
        }

        private XmlNode GetmyRoomTemplateSettingsNode(string key)
        {
            // Same quoting rule for myRoomTemplateSettings entries.
            string name = @"/configuration/myRoomTemplateSettings/add[@key='" + key + "']";
            return this.GetNode(name);
        }

        private XmlNode GetBleActivationEntries(string key)
        {
            // Same quoting rule for bleActivationEntries entries.
            string name = @"/configuration/bleActivationEntries/add[@key='" + key + "']";
            return this.GetNode(name);
        }

        public string GetmyRoomTemplateSettingsValue(string key)
        {
            //To get the attribute values
            XmlNode node1 = this.GetmyRoomTemplateSettingsNode(key);

            // Null when the entry is missing; an entry without a value attribute throws.
            if (node1 == null)
            {
                return null;
            }
            else
            {
                return node1.Attributes["value"].Value;
            }
        }

        public string GetGPDSettingsKeyValue(string key)
        {
            //To get the attribute values
            XmlNode gpdNode = this.GetGPDSettingsNode(GulliverConfiguration.GpdSettingsKey);

            // Scans the children of the VariableSettings entry and returns the value of the first
            // whose Type equals key exactly; null when the entry, a match or its value is missing.
            if (gpdNode == null)
            {
                return null;
            }

            foreach (XmlNode node1 in gpdNode)
            {
                if (node1.Attributes["Type"]?.Value == key)
                {
                    return node1.Attributes["value"] == null ? null : node1.Attributes["value"].Value;
                }
            }

            return null;
        }

        public string GetGPDSettingsValue(string key)
        {
            //To get the attribute values
            XmlNode node1 = this.GetGPDSettingsNode(key);

            // Looks up a top-level gpdSettings entry by its key attribute, unlike
            // GetGPDSettingsKeyValue, which matches Type among the VariableSettings children.
            if (node1 == null)
            {
                return null;
            }
            else
            {
                return node1.Attributes["value"].Value;
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with a null sender when anyone is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(null, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void SetProductType(ProductType productType)
        {
            // Setting the same type does nothing. Caches are cleared and the shared product string
            // updated before ConfigPropertyChanged and ProductTypeChanged fire, so handlers
            // already see the new extensions and folder string.
            if (this.productType != productType)
            {
                this.productType = productType;
                this.saveFileExtension = null;
                this.openFileExtensions = null;
                CoreUtilities.ProductTypeString = this.GetProductTypeInstallerStringForUnifiedGUI(this.ProductType);
                this.OnPropertyChanged("ProductType");

                if (this.ProductTypeChanged != null)
                {
                    this.ProductTypeChanged();
                }
            }
        }

        public void ResetApplication(ProductType productType)
        {
            // The product type is set first because GetCurrentApplicationID reads it; the id
            // change then clears the connection caches, and user channels are refreshed last.
            if (this.ProductType != productType)
            {
                this.SetProductType(productType);
                this.CurrentApplicationId = this.ProductType.GetCurrentApplicationID();

                UserManager.Instance.SetUserChannelsForProduct();
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Raises ConfigPropertyChanged when anyone is subscribed.
            if (this.ConfigPropertyChanged != null)
            {
                this.ConfigPropertyChanged(new ConfigPropertyChangedEventArgs(propertyName));
            }
        }

        private XmlNode GetConfigurationNode(string node)
        {
            // node must start with a slash: /overriddenSystems/systems gives
            // /configuration/overriddenSystems/systems.
            string name = @"/configuration" + node;
            return this.GetNode(name);
        }

        private List<T> GetChildNodeValuesList<T>(XmlNode node, string key) where T : Enum
        {
            // Considers element children only; an entry passes when its key attribute is non-empty
            // and an exact-case member name of T, and a null node or empty key returns an empty
            // list.
            List<T> list = new List<T>();

            if (node != null && !string.IsNullOrEmpty(key))
            {
                XmlNodeList nodeList = node.SelectNodes("*");
                if (nodeList.Count > 0)
                {
                    list = nodeList.Cast<XmlNode>()
                        .Where(v => !string.IsNullOrEmpty(v.Attributes[key]?.Value) && Enum.IsDefined(typeof(T), v.Attributes[key]?.Value))
                        .Select(n => (T)Enum.Parse(typeof(T), n.Attributes[key]?.Value)).ToList();
                }
            }

            return list;
        }

        private string GetCommonAppDataFolderPathForGlobalPreferencesDB()
        {
            // Builds CommonApplicationData, a fixed top folder, the single-product installer
            // string, Common, the ProductType name and GlobalPreferenceDBFile; nothing is created
            // here.
            string activeDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine("Belridor", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType)));
            activeDirectory = Path.Combine(activeDirectory, CommonFolder);
            string productGlobalReferenceDBPath = Path.Combine(this.ProductTypeAsString, GlobalPreferenceDBFolder);
            activeDirectory = Path.Combine(activeDirectory, productGlobalReferenceDBPath);
            return activeDirectory;
        }

        public string GetInstanceSuffix()
        {
            // Worked cases: id 0 with no name gives empty; id 0 and name Lab give _Lab; id 2
            // without a name gives _Instance_2; id 2 and name Lab give _Lab_Instance_2. An empty
            // id always gives empty.
            if (!String.IsNullOrEmpty(this.InstanceId))
            {
                return this.InstanceId.Equals(DefaultInstanceId) ?
                    String.IsNullOrEmpty(this.InstanceName) ?
                    String.Empty :
                    String.Format("_{0}", this.InstanceName) :
                    String.IsNullOrEmpty(this.InstanceName) ?
                    String.Format("_Instance_{0}", this.InstanceId) :
                    String.Format("_{0}_Instance_{1}", this.InstanceName, this.InstanceId);
            }
            return string.Empty;
        }

        private string GetProductFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder)
        {
            // Layout is special folder, fixed top folder, installer string, then a folder named
            // installer string, space, assembly version and instance suffix; installer X, version
            // 1.2 and suffix _Lab give X 1.2_Lab.
            string directory = Path.Combine("Belridor", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType));
            string assemblyVersionString = CD.GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();
            directory = Path.Combine(directory, String.Format("{0} {1}{2}", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType), assemblyVersionString, GetInstanceSuffix()));
            directory = Path.Combine(Environment.GetFolderPath(specialFolder), directory);

            // Creates the whole chain when missing, so merely reading a path can create folders.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        private string GetSpecificVersionProductFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder, string versionString)
        {
            // Same layout with a caller-supplied version and no instance suffix.
            string directory = Path.Combine("Belridor", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType));           
            directory = Path.Combine(directory, String.Format("{0} {1}", this.GetProductTypeInstallerStringForSingleProduct(this.ProductType), versionString));
            directory = Path.Combine(Environment.GetFolderPath(specialFolder), directory);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        private string GetCommonFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder)
        {
            // Appends Common to the product folder; the directory is already rooted, so the
            // following Path.Combine returns it unchanged.
            string directory = this.GetProductFolderPathWRTSpecialFolder(specialFolder);

            directory = Path.Combine(directory, GulliverConfiguration.CommonFolder);
            directory = Path.Combine(Environment.GetFolderPath(specialFolder), directory);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        public string GetSpecificVersionCommonFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder, string versionString)
        {
            // Versioned counterpart of GetCommonFolderPathWRTSpecialFolder with the same
            // rooted-path and create-if-missing behaviour.
            string directory = this.GetSpecificVersionProductFolderPathWRTSpecialFolder(specialFolder, versionString);

            directory = Path.Combine(directory, GulliverConfiguration.CommonFolder);
            directory = Path.Combine(Environment.GetFolderPath(specialFolder), directory);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        public static string GetBelridorDesignerCommonFolderPathForAllVersions()
        {
            // Fixed path with no product or version part; it is not created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Belridor", "Belridor Designer");
        }

        #endregion Member Functions

        #region Properties
        public string RegexForGPDVariable
        {
            get
            {
                // Value of the RegexForGPDVariable entry; a missing entry leaves null, which is
                // looked up again next call and concatenates as empty in
                // GenerateRegexForGPDVariable.
                if (this.regexForGPDVariable == null)
                {
                    this.regexForGPDVariable = this.GetGPDSettingsValue(GulliverConfiguration.RegexForGPDVariableKey);
                }

                return this.regexForGPDVariable;
            }
        }

        public string RegexForMultiSuiteArea
        {
            get
            {
                // Same lookup for the multi-suite area pattern, with no default.
                if (this.regexForMultiSuiteArea == null)
                {
                    this.regexForMultiSuiteArea = this.GetGPDSettingsValue(GulliverConfiguration.RegexForMultiSuiteAreaKey);
                }

                return this.regexForMultiSuiteArea;
            }
        }

        public string DelimiterForGPDVariable
        {
            get
            {
                // Same lookup for the delimiter, with no default.
                if (this.delimiterForGPDVariable == null)
                {
                    this.delimiterForGPDVariable = this.GetGPDSettingsValue(GulliverConfiguration.DelimiterForGPDVariableKey);
                }

                return this.delimiterForGPDVariable;
            }
        }

        #region Custom DB Directories
        public bool UseCustomRuntimeDBDirectories
        {
            get
            {
                // Defaults to false; bool.Parse throws for non-boolean text. When true,
                // RuntimeProjectArchiveFolderPath uses CustomDBArchiveFolderPath.
                if (!this.useCustomRuntimeDBDirectories.HasValue)
                {
                    if (string.IsNullOrEmpty(this.GetAppSettingKeyValue(this.useCustomRuntimeDBDirectoriesKey)))
                    {
                        this.useCustomRuntimeDBDirectories = false;
                    }
                    else
                    {
                        this.useCustomRuntimeDBDirectories = bool.Parse(this.GetAppSettingKeyValue(this.useCustomRuntimeDBDirectoriesKey));
                    }
                }

                return this.useCustomRuntimeDBDirectories.Value;
            }
        }

        public string CustomDBDataFilePath
        {
            get
            {
                // Cached raw text with no default; the custom folder paths are not cleared by
                // Reset.
                if (this.customDBDataFilePath == null)
                {
                    this.customDBDataFilePath = this.GetAppSettingKeyValue(this.customDataFilePathKey);
                }

                return this.customDBDataFilePath;
            }
        }

        public string CustomDBLogFilePath
        {
            get
            {
                if (this.customDBLogFilePath == null)
                {
                    this.customDBLogFilePath = this.GetAppSettingKeyValue(this.customDBLogFilePathKey);
                }

                return this.customDBLogFilePath;
            }
        }

        public string CustomDBBackUpPath
        {
            get
            {
                if (this.customDBBackUpPath == null)
                {
                    this.customDBBackUpPath = this.GetAppSettingKeyValue(this.customDBBackUpPathKey);
                }

                return this.customDBBackUpPath;
            }
        }

        public string CustomDBArchiveFolderPath
        {
            get
            {
                if (this.customDBArchiveFolderPath == null)
                {
                    // Combined with a fixed archive folder name by
                    // RuntimeProjectArchiveFolderPath, so it should hold a directory path.
                    this.customDBArchiveFolderPath = this.GetAppSettingKeyValue(this.customDBArchiveFolderPathKey);
                }

                return this.customDBArchiveFolderPath;
            }
        }

        /// <summary>
        /// Gets the additonal arguments for loading the userinterface control
        /// </summary>
        public string AdditionalWebView2BrowserArguments
        {
            get
            {
                // A null lookup becomes the empty string, so callers can append the value without
                // a null check.
                if (this.additionalWebView2BrowserArguments == null)
                {
                    this.additionalWebView2BrowserArguments = GetAppSettingKeyValue(GulliverConfiguration.AdditionalWebView2BrowserArgumentsKey);
                    if (this.additionalWebView2BrowserArguments == null)
                    {
                        this.additionalWebView2BrowserArguments = string.Empty;
                    }
                }

                return additionalWebView2BrowserArguments;
            }
        }

        public int RemoteTransferTimeout
        {
            get
            {
                if (!this.remoteTransferTimeout.HasValue)
                {
                    // Any value Int32.TryParse rejects, including a missing key, gives 100000.
                    this.remoteTransferTimeout = Int32.TryParse(GetAppSettingKeyValue(GulliverConfiguration.remoteTransferTimoutKey), out var remoteTransferTimeout) ?
                                                    remoteTransferTimeout :
                                                    100000;
                }

                return (int)this.remoteTransferTimeout;
            }
        }
        #endregion
        #endregion Properties
    }
}
