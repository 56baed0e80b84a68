/*
 * Declares two contracts: ICloudEnvironmentProvider, a single yes/no query for whether the
 * production environment is in use, and IGulliverConfiguration, the settings contract the
 * applications read. IGulliverConfiguration extends IConfigurationBase and groups folder paths,
 * database connection strings, server ports and addresses, timeouts, file extensions, logging
 * switches and the hospitality room-state tables, each table mapping a string to an enum state.
 * Most members are get-only, but a few can be written at run time, such as CommunicationMode,
 * CurrentApplicationId, LocalIPAddressForProcessorCommunications and TCPConnectionTimeout.
 * ProductType has no setter, so through this interface it is changed with SetProductType.
 * Listeners hear of changes through ConfigPropertyChanged, ProductTypeChanged and PropertyChanged;
 * the first two use delegate types nested in the GulliverConfiguration class, so the interface
 * cannot compile without that class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Resources;


using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Provides information about the cloud environment in use.
    /// </summary>
    public interface ICloudEnvironmentProvider
    {
        /// <summary>
        /// Determines whether the production environment is in use.
        /// </summary>
        /// <returns><c>true</c> if in production environment; otherwise, <c>false</c>.</returns>
        bool IsInProductionEnvironment();
    }

    /// <summary>
    /// Interface which represents the GulliverConfiguration class.
    /// </summary>
    public interface IGulliverConfiguration : IConfigurationBase
    {
        #region Properties

        /// <summary>
        /// Gets the overridden systems.
        /// </summary>
        /// <value>The overridden systems.</value>
        List<ProductType> OverriddenSystems { get; }

        /// <summary>
        /// Gets a list of overridden system product lines (i.e. systems may not match a profile that matches the product line, but are added as overridden).
        /// </summary>
        List<string> OverriddenSystemProducts { get; }

        /// <summary>
        /// This sits beside RuntimeProjectConnectionString and ActualUserConnectionString, so a
        /// caller can ask for either form of the runtime project string. It has no setter, so the
        /// value cannot be changed through this interface.
        /// </summary>
        string ActualRuntimeProjectConnectionString { get; }

        /// <summary>
        /// Gets the actual user connection string.
        /// </summary>
        /// <value>The actual user connection string.</value>
        string ActualUserConnectionString { get; }

        /// <summary>
        /// Gets a space-separated list of additional arguments to pass to the embedded browser when using the webview2 runtime.
        /// </summary>
        string AdditionalWebView2BrowserArguments { get; }

        /// <summary>
        /// Gets the alert service endpoint address.
        /// </summary>
        /// <value>The alert service endpoint address.</value>
        string AlertNotificationServiceEndpoint { get; }

        /// <summary>
        /// Gets a value indicating whether to allow localhost endpoint to accept remote non-HTTPS processor certificate.
        /// </summary>
        bool AllowDevelopmentProcessorCertificate { get; }

        /// <summary>
        /// Gets a value indicating whether to allow lower version editing.
        /// </summary>
        /// <value><c>true</c> if [allow lower version editing]; otherwise, <c>false</c>.</value>
        bool AllowLowerVersionEditing { get; }

        /// <summary>
        /// path of the folder relative to the application data  
        /// not containing the version numer in its path is stored in this property.
        /// </summary>
        string ApplicationVersionIndependentFolderPathWRTApplicationData { get; }

        /// <summary>
        /// path of the folder relative to the common Application data  
        /// folder not containing the version numer in its path is stored in this property.
        /// </summary>
        string ApplicationVersionIndependentFolderPathWRTCommonApplicationData { get; }

        /// <summary>
        /// path of the folder relative to the my documents 
        /// folder not containing the version numer in its path is stored in this property.
        /// </summary>
        string ApplicationVersionIndependentFolderPathWRTMyDocuments { get; }

        /// <summary>
        /// path of the folder relative to the user profile
        /// folder not containing the version numer in its path is stored in this property.
        /// </summary>
        string ApplicationVersionIndependentFolderPathWRTUserProfile { get; }

        /// <summary>
        /// Gets the autosave delay.
        /// </summary>
        /// <value>The autosave delay.</value>
        int AutosaveDelay { get; }

        /// <summary>
        /// Gets a value indicating whether [auto update model info].
        /// </summary>
        /// <value><c>true</c> if [auto update model info]; otherwise, <c>false</c>.</value>
        bool AutoUpdateModelInfo { get; }

        /// <summary>
        /// Gets the type of the canvas default icon.
        /// </summary>
        /// <value>The type of the canvas default icon.</value>
        CanvasDrawingIconType CanvasDefaultIconType { get; }

        /// <summary>
        /// Gets the canvas device icon file path.
        /// </summary>
        /// <value>The canvas device icon file path.</value>
        string CanvasDeviceIconFilePath { get; }

        /// <summary>
        /// Property to convert entered CCT value to this value in basic natural
        /// dimmer convert dialog mid step.
        /// </summary>
        /// <value>The CCT scale for basic natural show mid step.</value>
        byte CCTScaleForBasicNaturalShowMidStep { get; }

        /// <summary>
        /// Gets the common folder path where the versions file will be found.
        /// </summary>
        /// <value>The common folder path WRT common application data.</value>
        string CommonFolderPathWRTCommonApplicationData { get; }

        /// <summary>
        /// This is one of three connection strings declared together. It and
        /// CommonProjectConnectionString carry the Common prefix, while
        /// GlobalReferenceDataSQLiteConnectionString names a SQLite form of the global reference
        /// data. The contract does not choose between the two global reference strings; the storage
        /// choices it exposes are ProjectDatabaseStorageType and RuntimeDatabaseStorageType, both
        /// DataStorageType values.
        /// </summary>
        string CommonGlobalReferenceDataSQLConnectionString { get; }

        /// <summary>
        /// This is a separate member from SQLiteDatabaseConnectionString, so the global reference
        /// data and the general SQLite database can be given different values.
        /// GetFolderPathForGlobalReferenceDB provides a folder for the same reference data, as a
        /// method rather than a property.
        /// </summary>
        string GlobalReferenceDataSQLiteConnectionString { get; }

        /// <summary>
        /// The contract keeps the project string apart from the runtime project strings and the
        /// user string. This mirrors the Project, RuntimeProject and User choices that
        /// GulliverApplicationId members name through DatabaseConnectionInfo.
        /// </summary>
        string CommonProjectConnectionString { get; }

        /// <summary>
        /// Gets or sets the mode of communication with the device. It can 
        /// be online (IP or Serial connection) or it can be offline (XML only).
        /// It defaults to Online mode.
        /// </summary>
        /// <value>The communication mode.</value>
        string CommunicationMode { get; set; }

        /// <summary>
        /// Gets the current application id.
        /// </summary>
        /// <value>The current application id.</value>
        GulliverApplicationId CurrentApplicationId { get; set; }

        /// <summary>
        /// Gets the custom DB archive folder path.
        /// </summary>
        /// <value>custom db archive folder path.</value>
        string CustomDBArchiveFolderPath { get; }

        /// <summary>
        /// Gets the custom DB Back up path.
        /// </summary>
        /// <value>The custom DB Back up path.</value>
        string CustomDBBackUpPath { get; }

        /// <summary>
        /// Gets the custom DB data file path.
        /// </summary>
        /// <value>The custom DB data file path.</value>
        string CustomDBDataFilePath { get; }

        /// <summary>
        /// Gets the custom DB log file path.
        /// </summary>
        /// <value>The custom DB log file path.</value>
        string CustomDBLogFilePath { get; }

        /// <summary>
        /// Gets the default main repeater frequency.
        /// </summary>
        /// <value>The default main repeater frequency.</value>
        byte DefaultMainRepeaterFrequency { get; }

        /// <summary>
        /// Number of seconds to wait between sending commands in real mode
        /// simulation.
        /// </summary>
        /// <value>The delay between commands.</value>
        int DelayBetweenCommands { get; set; }

        /// <summary>
        /// Gets the delay to update gui for telemetry.
        /// </summary>
        /// <value>The initial delay to update gui for telemetry.</value>
        int DelayToUpdateGUIForTelemetry { get; }

        /// <summary>
        /// Gets the delimiter for GPD variable.
        /// </summary>
        /// <value>The delimiter for GPD variable.</value>
        string DelimiterForGPDVariable { get; }

        /// <summary>
        /// Gets a value indicating whether [display custom ballasts].
        /// </summary>
        /// <value><c>true</c> if [display custom ballasts]; otherwise, <c>false</c>.</value>
        bool DisplayCustomBallasts { get; }
        
        /// <summary>
        /// Gets DoNotDisturb variable.
        /// </summary>
        /// <value>The DoNotDisturb variable.</value>
        string DoNotDisturb { get; }

        /// <summary>
        /// Gets the do not disturb mode states.
        /// </summary>
        /// <value>The do not disturb mode states.</value>
        Dictionary<string, DoNotDisturbModeEnum> DoNotDisturbModeStates { get; }

        /// <summary>
        /// Gets a value indicating whether LUTX support is enabled.
        /// </summary>
        bool EnableLutxSupport { get; }

        /// <summary>
        /// Gets the engraving order FTP server location.
        /// </summary>
        /// <value>The engraving order FTP server location.</value>
        string EngravingOrderFTPServerLocation { get; }

        /// <summary>
        /// Gets the engraving order FTP server password.
        /// </summary>
        /// <value>The engraving order FTP server password.</value>
        string EngravingOrderFTPServerPassword { get; }

        /// <summary>
        /// Gets the engraving order FTP server user name.
        /// </summary>
        /// <value>The engraving order FTP server user name.</value>
        string EngravingOrderFTPServerUserName { get; }

        /// <summary>
        /// Gets the recipient of the design and setup engraving mail.
        /// </summary>
        /// <value>The engraving order mail recipient.</value>
        string EngravingOrderMailRecipient { get; }

        /// <summary>
        /// Gets the event logs time interval.
        /// </summary>
        /// <value>The event logs time interval.</value>
        int EventLogsTimeInterval { get; }

        /// <summary>
        /// Gets the name of firmware header filename.
        /// </summary>
        /// <value>The name of firmware header filename.</value>
        string FirmwareHeaderFilename { get; }

        /// <summary>
        /// This is a get-only directory string. LogDeviceFirmwareUpdate is a separate flag, so the
        /// directory can hold a value while that logging switch is off. Firmware sources are
        /// exposed separately through FirmwareUpgradeServerUrl, FirmwareUpgradeCloudServerUrl and
        /// IsFirmwareFileDownloadAllowed.
        /// </summary>
        string FirmwareUpdateLogFileDirectory { get; }

        /// <summary>
        /// Gets the firmware upgrade cloud server URL.
        /// </summary>
        /// <value>The firmware upgrade server URL.</value>
        string FirmwareUpgradeCloudServerUrl { get; }

        /// <summary>
        /// Gets the firmware upgrade server URL.
        /// </summary>
        /// <value>The firmware upgrade server URL.</value>
        string FirmwareUpgradeServerUrl { get; }

        /// <summary>
        /// Gets the GPD detection variables.
        /// </summary>
        /// <value>The GPD detection variables.</value>
        List<string> GpdDetectionVariables { get; }

        /// <summary>
        /// Gets the GPD setting variables.
        /// </summary>
        /// <value>The GPD setting variables.</value>
        List<string> GpdSettingVariables { get; }

        /// <summary>
        /// Gets the guest presence detection states.
        /// </summary>
        /// <value>The guest presence detection states.</value>
        Dictionary<string, GuestPresenceDetectionEnum> GuestPresenceDetectionStates { get; }

        /// <summary>
        /// Gets the guest presence detection variable.
        /// </summary>
        /// <value>The guest presence detection variable.</value>
        string GuestPresenceDetectionVariable { get; }

        /// <summary>
        /// Gets the guest room status states.
        /// </summary>
        /// <value>The guest room status states.</value>
        Dictionary<string, GuestRoomStatusEnum> GuestRoomStatusStates { get; }

        /// <summary>
        /// Gets the guest room status variable.
        /// </summary>
        /// <value>The guest room status variable.</value>
        string GuestRoomStatusVariable { get; }

        /// <summary>
        /// Gets the name of the IHA supported shade types filename.
        /// </summary>
        /// <value>The name of the IHA supported shade types filename.</value>
        string IHASupportedShadeTypesFilename { get; }

        /// <summary>
        /// Gets the image directory.
        /// </summary>
        /// <value>The image directory.</value>
        string ImageDirectory { get; }

        /// <summary>
        /// Gets the name of the instance.
        /// </summary>
        /// <value>The name of the instance.</value>
        string InstanceName { get; }

        /// <summary>
        /// Property to convert entered intensity value to this value in basic
        /// natural dimmer convert dialog mid step.
        /// </summary>
        /// <value>The intensity scale for basic natural show mid step.</value>
        byte IntensityScaleForBasicNaturalShowMidStep { get; }

        /// <summary>
        /// Gets a value indicating whether is activation sync enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is activation sync enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsActivationSyncEnabled { get; }

        /// <summary>
        /// Is authentication enabled.
        /// </summary>
        bool IsAuthenticationEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether [need automation for display].
        /// </summary>
        /// <value><c>true</c> if [need automation for display]; otherwise, <c>false</c>.</value>
        bool IsAutomationRequired { get; }

        /// <summary>
        /// Gets a value indicating whether [communication mode],
        /// if true online, offline otherwise.
        /// </summary>
        /// <value><c>true</c> if [is communication mode online]; otherwise, <c>false</c>.</value>
        bool IsCommunicationModeOnline { get; }

        /// <summary>
        /// Is firmware file to be downloaded from engineering server by current application.
        /// </summary>
        bool IsFirmwareFileDownloadAllowed { get; }

        /// <summary>
        /// Get or set the value which tells whether IP address selection is manual or automatic.
        /// </summary>
        bool IsLocalNicIPAddressSelectionManual { get; set; }
        
        /// <summary>
        /// Gets a value whether this project is a My Room one
        /// </summary>
        bool IsMyRoomProject { get; set; }

        /// <summary>
        /// Gets a value indicating whether [enable programming changes logging].
        /// </summary>
        /// <value>
        /// <c>true</c> if  [enable programming changes logging]; otherwise, <c>false</c>.
        /// </value>
        bool IsProgrammingChangesLoggingEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether project supports floor plan.
        /// </summary>
        bool IsProjectSupportFloorPlan { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is MRU file will be overwritten.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is MRU file will be overwritten; otherwise, <c>false</c>.
        /// </value>
        bool IsSingleMRUFile { get; set; }

        /// <summary>
        /// Gets a value indicating whether the GulliverApplicaitons collects blackbox logs this instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if this collects blackbox logs; otherwise, <c>false</c>.
        /// </value>
        bool IsBlackboxLoggingEnabled { get; }

        /// <summary>
        /// Gets the LAP connection port.
        /// </summary>
        /// <value>The LAP connection port.</value>
        int LAPConnectionPort { get; }
        
        /// <summary>
        /// Gets the port number for the secure IPL server.
        /// </summary>
        /// <value>The port number.</value>
        int SecureIPLConnectionPort { get; }

        /// <summary>
        /// Gets the count Of procs in system,to consider for large scale system tree data transfer.
        /// </summary>
        uint LargeScaleSystemsProcSystemCount { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [large size project].
        /// </summary>
        /// <value><c>true</c> if [large size project]; otherwise, <c>false</c>.</value>
        bool LargeSystemMode { get; set; }

        /// <summary>
        /// Gets the last key used by states.
        /// </summary>
        /// <value>The last key used by states.</value>
        Dictionary<string, LastKeyUsedByEnum> LastKeyUsedByStates { get; }

        /// <summary>
        /// Gets the last key used variable.
        /// </summary>
        /// <value>The last key used variable.</value>
        string LastKeyUsedVariable { get; }

        /// <summary>
        /// Gets the LEAP connection port.
        /// </summary>
        /// <value>The LEAP connection port.</value>
        int LEAPConnectionPort { get; }

        /// <summary>
        /// Gets or sets the IP address used by toll at the time of communication
        /// with processors.
        /// </summary>
        /// <value>The local IP address for processor communications.</value>
        IPAddress LocalIPAddressForProcessorCommunications { get; set; }

        /// <summary>
        /// Gets a value indicating whether CPU and memory usages should be logged.
        /// </summary>
        /// <value>
        ///   <c>true</c> if CPU and memory usages should be logged; otherwise,
        ///   <c>false</c>.
        /// </value>
        bool LogCPUAndMemoryUsage { get; }

        /// <summary>
        /// Gets a value indicating whether device firmware update should be logged.
        /// </summary>
        bool LogDeviceFirmwareUpdate { get; }

        /// <summary>
        /// Gets a value indicating whether missed or failed acks should be logged.
        /// </summary>
        /// <value>
        /// <c>true</c> if missed or failed acks should be logged; otherwise,
        /// <c>false</c>.
        /// </value>
        bool LogMissedOrFailedAcks { get; }

        /// <summary>
        /// Gets the Belridor app guide link.
        /// </summary>
        /// <value>The Belridor guide app link.</value>
        string BelridorAppGuideLink { get; }

        /// <summary>
        /// Gets Service Manager URL information.
        /// </summary>
        /// <value>The Service Manager URL information.</value>
        ServerUrlInfo BelridorServiceManagerNICAddress { get; }

        /// <summary>
        /// Belridor Service Manager .NET Remoting port.
        /// </summary>
        string BelridorServiceManagerRemotingPort { get; }

        /// <summary>
        /// Gets the maximum area merge allowed in cir.
        /// </summary>
        /// <value>The maximum area merge allowed in cir.</value>
        int MaxAreaMergeAllowedInCIR { get; }

        /// <summary>
        /// Gets the max MRU items count.
        /// </summary>
        /// <value>The max MRU items count.</value>
        int MaxMRUItemsCount { get; }

        /// <summary>
        /// Gets the message queue scale factor.
        /// </summary>
        /// <value>The message queue scale factor.</value>
        int MessageQueueScaleFactor { get; }

        /// <summary>
        /// The count is a uint, so it can be zero but never negative. A value of zero is therefore
        /// representable, and code reading it should not assume at least one retry. Whether
        /// multicast is used at all is the separate UseMulticast flag.
        /// </summary>
        uint MulticastMembershipStatusRetryCount { get; }

        /// Get:
        /// Determines whether the show popup for phoenix conversion
        /// flag is set.
        bool NeedToShowPhoenixConversionPopup { get; }

        /// <summary>
        /// Gets the network writer log mode to store telegrams while talking to
        /// the device either in online mode or offline mode. It has two values 1
        /// and 2. (1 is used to store telegrams in xml file named logFile.xml and 2
        /// is used to store telegrams in binary file named TelegramLog.bin).
        /// Default value of 1 is used with DBGView tool.
        /// </summary>
        /// <value>The network writer logging mode.</value>
        string NetworkWriterLoggingMode { get; }

        /// <summary>
        /// Gets the number of groups for vacation mode.
        /// </summary>
        /// <value>The number of groups for vacation mode.</value>
        int NumberOfGroupsForVacationMode { get; }

        /// <summary>
        /// Gets the object ID fetcher modes.
        /// </summary>
        /// <value>The object ID fetcher modes.</value>
        IdFetcherMode ObjectIdFetcherMode { get; }

        /// <summary>
        /// Gets the open file extensions.
        /// </summary>
        /// <value>The open file extensions.</value>
        string[] OpenFileExtensions { get; }

        /// <summary>
        /// Gets the preference manager connection attempt count.
        /// </summary>
        /// <value>The preference manager connection attempt count.</value>
        int PreferenceManagerConnectionAttemptCount { get; }

        /// <summary>
        /// ProductMode is a plain string, separate from both the ProductType enum and
        /// ProductTypeAsString. Because the three coexist as independent members, this contract
        /// gives no way to derive the mode from the product type.
        /// </summary>
        string ProductMode { get; }

        /// <summary>
        /// Gets the type of the Gulliver product that is set for the application.
        /// </summary>
        /// <value>The type of the product.</value>
        ProductType ProductType { get; }

        /// <summary>
        /// Gets the type of the product, which could be passed them as a parameter to the constrctor.
        /// </summary>
        /// <value>The type of the product.</value>
        string ProductTypeAsString { get; }

        /// <summary>
        /// Gets the project conversion command timeout.
        /// </summary>
        /// <value>The project conversion command timeout.</value>
        int ProjectConversionCommandTimeout { get; }

        /// <summary>
        /// Gets the project database storage type.
        /// </summary>
        /// <value>The project database storage type.</value>
        DataStorageType ProjectDatabaseStorageType { get; }

        /// <summary>
        /// Gets or sets the proxy server address.
        /// </summary>
        /// <value>The proxy server address.</value>
        string ProxyServerAddress { get; set; }

        /// <summary>
        /// Gets a value indicating whether [reclaim memory on floor change].
        /// </summary>
        /// <value><c>true</c> if [reclaim memory on floor change]; otherwise, <c>false</c>.</value>
        bool ReclaimMemoryOnFloorChange { get; }

        /// <summary>
        /// Gets the regex for GPD variable.
        /// </summary>
        /// <value>The regex for GPD variable.</value>
        string RegexForGPDVariable { get; }

        /// <summary>
        /// Gets the regex for multi suite area.
        /// </summary>
        /// <value>The regex for multi suite area.</value>
        string RegexForMultiSuiteArea { get; }

        /// <summary>
        /// Gets the reporting backup timeout.
        /// </summary>
        /// <value>The reporting backup timeout.</value>
        int ReportingBackupTimeout { get; }

        /// <summary>
        /// Gets the reporting conversion command timeout.
        /// </summary>
        /// <value>The reporting conversion command timeout.</value>
        int ReportingConversionCommandTimeout { get; }

        /// <summary>
        /// Gets or sets a value indicating whether service should allow remote.
        /// access or allow access from local machine only.
        /// </summary>
        /// <value><c>true</c> if [reporting remoting]; otherwise, <c>false</c>.</value>
        string ReportingRemoting { get; set; }

        /// <summary>
        /// Getting Reporting Server NIC Address
        /// </summary>
        /// <value>Reporting Server NIC Address</value>
        ServerUrlInfo ReportingServerNICAddress { get; }

        /// <summary>
        /// Gets the port used by the reporting server to listen to commands.
        /// </summary>
        /// <value>The reporting web service endpoint port.</value>
        string ReportingServerPort { get; }

        /// <summary>
        /// This is a plain int with no unit carried by its type. Other timeouts here, such as
        /// TCPConnectionTimeout, ProjectConversionCommandTimeout and RemoteTransferTimeout, are
        /// also plain ints, so the type alone does not show that they share a unit.
        /// LEAPConnectionPort is the separate port member for the same protocol name.
        /// </summary>
        int LeapCommunicationResponseWaitTimeout { get; }

        /// <summary>
        /// Gets the resend timeout multiply factor.
        /// </summary>
        /// <value>The resend timeout multiply factor.</value>
        uint ResendTimeoutMultiplyFactor { get; }

        /// <summary>
        /// Gets the room automation state.
        /// </summary>
        /// <value>The room automation state.</value>
        string RoomAutomationState { get; }

        /// <summary>
        /// Gets the room automation states.
        /// </summary>
        /// <value>The room automation states.</value>
        Dictionary<string, RoomAutomationStateEnum> RoomAutomationStates { get; }

        /// <summary>
        /// Gets the runtime database storage type.
        /// </summary>
        /// <value>The runtime database storage type.</value>
        DataStorageType RuntimeDatabaseStorageType { get; }

        /// <summary>
        /// Gets the runtime project archive folder path.
        /// </summary>
        /// <value>The runtime project archive folder path.</value>
        string RuntimeProjectArchiveFolderPath { get; }

        /// <summary>
        /// Gets the runtime project connection string.
        /// </summary>
        /// <value>The runtime project connection string.</value>
        string RuntimeProjectConnectionString { get; }

        /// <summary>
        /// Gets or sets a value indicating whether service should allow remote
        /// access or allow access from local machine only.
        /// </summary>
        /// <value><c>true</c> if [runtime remoting]; otherwise, <c>false</c>.</value>
        string RuntimeRemoting { get; set; }

        /// <summary>
        /// Getting Runtime Server NIC Address
        /// </summary>
        /// <value>Runtime Server NIC Address</value>
        ServerUrlInfo RuntimeServerNICAddress { get; }

        /// <summary>
        /// Gets the port used by the runtime server to listen to commands.
        /// </summary>
        /// <value>The runtime web service endpoint port.</value>
        string RuntimeServerPort { get; }

        /// <summary>
        /// Gets the save file extension.
        /// </summary>
        /// <value>The save file extension.</value>
        string SaveFileExtension { get; set; }

        /// <summary>
        /// Gets the service cache expiry time.
        /// </summary>
        /// <value>The service cache expiry time.</value>
        DateTime ServiceCacheExpiryTime { get; }

        /// <summary>
        /// Gets the SFTP port for transferring processor support file.
        /// </summary>
        /// <value>The SFTP port for processor support file.</value>
        int SFTPPortForProcessorSupportFile { get; }

        /// <summary>
        /// Gets the type of the shape data converter.
        /// </summary>
        /// <value>The type of the shape data converter.</value>
        ShapeDataConverterType ShapeDataConverterType { get; }

        /// <summary>
        /// Gets a value indicating whether [show firmware update in diagnostics].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show firmware update in diagnostics]; otherwise, <c>false</c>.
        /// </value>
        bool ShowFirmwareUpdateInDiagnostics { get; }

        /// <summary>
        /// Gets the SQL batch script size.
        /// </summary>
        /// <value>The SQL batch script size.</value>
        int SQLBatchScriptSize { get; }

        /// <summary>
        /// Gets the SQLite database connection string.
        /// </summary>
        /// <value>The SQLite database connection string.</value>
        string SQLiteDatabaseConnectionString { get; }

        /// <summary>
        /// The query fragments of the SQLite table readers (022), each read from the application settings
        /// under its own name on every call, with no default: the WHERE format ({0} the select query,
        /// {1} the column, {2} the value), the hidden-row filter and conditions, and the separator of
        /// row values joined into one column.
        /// </summary>
        string WhereClauseFormat { get; }
        string OnlyHiddenRowSelectFilter { get; }
        string IsHiddenClause { get; }
        string AllNonHiddenRowsClause { get; }
        string MultiColumnRowValueSeparator { get; }

        /// <summary>
        /// Gets the supported link types for Athena processor.
        /// </summary>
        /// <value>The supported link types for Athena processor.</value>
        ReadOnlyCollection<string> SupportedLinkTypesForAthenaProcessor { get; }

        /// <summary>
        /// The only writer for this flag in the contract is SetBulkRemoteTransfer(bool), so callers
        /// holding the interface cannot assign it with property syntax. RemoteTransferTimeout is
        /// another remote-transfer member, exposed separately.
        /// </summary>
        bool IsBulkRemoteTransfer { get; }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        /// <value>The connection timeout.</value>
        int TCPConnectionTimeout { get; set; }

        /// <summary>
        /// Gets the name of third party device command description filename.
        /// </summary>
        /// <value>The name of third party device command description filename.</value>
        string ThirdPartyHvacIntegrationCommandDescriptionFilename { get; }

        /// <summary>
        /// Property to convert entered time value to this value in basic natural
        /// dimmer convert dialog mid step while ramping down.
        /// </summary>
        /// <value>The time scale for basic natural show ramp down mid step.</value>
        byte TimeScaleForBasicNaturalShowRampDownMidStep { get; }

        /// <summary>
        /// Property to convert entered time value to this value in basic natural
        /// dimmer convert dialog mid step while ramping up.
        /// </summary>
        /// <value>The time scale for basic natural show ramp up mid step.</value>
        byte TimeScaleForBasicNaturalShowRampUpMidStep { get; }

        /// <summary>
        /// Gets a string representing the categories to display/not-display in the toolbox.
        /// </summary>
        /// <value>The list of categories/subcategories to display.</value>
        string ToolboxCategoriesToDisplay { get; }

        /// <summary>
        /// Gets the timeout for transfer reconnection.
        /// </summary>
        int TransferReconnectionTimeout { get; }

        /// <summary>
        /// Gets the value of the folder used to store the transferred model files.
        /// For offline mode to force transfer of the exported archive models.
        /// </summary>
        /// <value>The value of the folder used for model transfer.</value>
        string PlaceFirstDirectory { get; }

        /// <summary>
        /// Gets the update the third party device IP address value which is updated
        /// in DAS.config file by Camera-Configuration or Mastervoice-Configuration.
        /// </summary>
        /// <value>The update the third party device IP address.</value>
        bool UpdateThirdPartyDeviceIPAddress { get; }

        /// <summary>
        /// Gets a value indicating whether [use custom directories].
        /// </summary>
        /// <value><c>true</c> if [use custom directories]; otherwise, <c>false</c>.</value>
        bool UseCustomRuntimeDBDirectories { get; }

        /// <summary>
        /// Gets a value indicating whether to use mulitcast.
        /// </summary>
        /// <value>
        /// <c>true</c> if [use multicast]; otherwise, <c>false</c>.
        /// </value>
        bool UseMulticast { get; }

        /// <summary>
        /// Gets the vacation mode Time clock events interval.
        /// </summary>
        /// <value>The vacation mode Time clock events interval.</value>
        uint VacationModeTImeClockEventsInterval { get; }

        /// <summary>
        /// This is one of several get-only documentation link strings, next to BelridorAppGuideLink
        /// and ActivityReportUserGuide.
        /// </summary>
        string ViveHubSpecSheetLink { get; }

        /// <summary>
        /// Gets the type of the zip provider.
        /// </summary>
        /// <value>The type of the zip provider.</value>
        ZipProviderType ZipProviderType { get; }

        /// <summary>
        /// Gets the zone sorting path.
        /// </summary>
        /// <value>The zone sorting path.</value>
        ZoneSortingPaths ZoneSortingPath { get; }



        /// <summary>
        /// Gets the IntegratedActivitiesXML
        /// </summary>
        /// <value>IntegratedActivities.XML</value>
        string IntegratedActivitiesXML { get; }

        /// <summary>
        /// Gets the Activity Report URL
        /// </summary>
        /// <value>Activity Report URL.</value>
        string ActivityReportUserGuide { get; }

        /// <summary>
        /// Gets the remote transfer timeout.
        /// </summary>
        /// <value>The remote transfer timeout.</value>
        int RemoteTransferTimeout { get; }

        #endregion

        #region Events

        /// <summary>
        /// Occures when ConfigPropertyChanged.
        /// </summary>
        event GulliverConfiguration.ConfigPropertyChangedEventHandler ConfigPropertyChanged;

        /// <summary>
        /// Occurs when [product type changed].
        /// </summary>
        event GulliverConfiguration.ProductTypeChangedEventHandler ProductTypeChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Generates the regex for GPD variable.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        string GenerateRegexForGPDVariable(string name);

        /// <summary>
        /// Generates the regex for GPD variable's.
        /// </summary>
        /// <param name="names">The names.</param>
        /// <returns></returns>
        List<string> GenerateRegexForGPDVariables(List<string> names);

        /// <summary>
        /// Returns a WCF binding, written with its full namespace because the file has no using
        /// directive for System.ServiceModel.Channels. In WCF a client channel is built from a
        /// binding plus an endpoint address. AlertNotificationServiceEndpoint holds the address
        /// string, so the two members together carry what an alert service client needs.
        /// </summary>
        System.ServiceModel.Channels.Binding GetAlertServiceBinding();

        /// <summary>
        /// Gets the ble activation entries value from the entries section.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetBleActivationEntriesValue(string key);

        /// <summary>
        /// Gets the config file key value dictionary.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetConfigFileKeyValueDictionary();

        /// <summary>
        /// This is a method rather than a property, so each call may work the path out afresh. It
        /// is separate from GetUserAppDataFolderPathForGlobalPreferencesDB, which names a folder
        /// for a different, preferences database.
        /// </summary>
        string GetFolderPathForGlobalReferenceDB();

        /// <summary>
        /// GetFullTransferFilePath tells whether the location connection string is from a network or local hard drive/SAN/NAS
        /// </summary>
        /// <returns>returns the full network path or identifies the locak HDD</returns>
        string GetFullTransferFilePath(string path);

        /// <summary>
        /// Returns gpd setting value for a given key.
        /// </summary>
        string GetGPDSettingsKeyValue(string key);

        /// <summary>
        /// Looks up a string by key in the GPD settings. It has the same signature as
        /// GetGPDSettingsKeyValue, and the contract gives no rule for an unknown, null or repeated
        /// key, so callers should be ready for an empty or null result.
        /// </summary>
        string GetGPDSettingsValue(string key);

        /// <summary>
        /// Gets the instance suffix.
        /// </summary>
        /// <returns></returns>
        string GetInstanceSuffix();

        /// <summary>
        /// Gets the myRoom template settings value from the GPD settings section.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetmyRoomTemplateSettingsValue(string key);

        /// <summary>
        /// Gets the open file extensions.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        string[] GetOpenFileExtensions(ProductType productType);

        /// <summary>
        /// Gets the product type installer string.
        /// </summary>
        /// <returns></returns>
        string GetProductTypeInstallerString(ProductType currentProductType);

        /// <summary>
        /// Gets the shade group count.
        /// </summary>
        /// <returns>Number of Shades that can be supported</returns>
        int GetShadeGroupCount();

        /// <summary>
        /// Determines whether Vacation Mode Time Clock Event is supported or not.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if Vacation Mode Time Clock Event is supported; otherwise <c>false</c>.
        /// </returns>
        bool IsVacationModeTimeClockSupported();

        /// <summary>
        /// Retrieves the path for a given folepath type/
        /// </summary>
        /// <param name="specialFolder"></param>
        /// <param name="versionString"></param>
        /// <returns></returns>
        string GetSpecificVersionCommonFolderPathWRTSpecialFolder(Environment.SpecialFolder specialFolder, string versionString);

        /// <summary>
        /// Gets the user app data folder path for global preferences DB.
        /// </summary>
        /// <returns>user app data folder path for global preferences DB</returns>
        string GetUserAppDataFolderPathForGlobalPreferencesDB();

        /// <summary>
        /// Resets the application so that it appears as though the application is opened for the first time.
        /// </summary>
        void ResetApplication(ProductType productType);

        /// <summary>
        /// Resets the config property changed handler.
        /// </summary>
        void ResetConfigPropertyChangedHandler();


        /// <summary>
        /// Setting IsBulkRemoteTransfer flag
        /// </summary>
        void SetBulkRemoteTransfer(bool value);

        /// <summary>
        /// Sets the type of the product.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        void SetProductType(ProductType productType);

        /// <summary>
        /// Resets this instance.
        /// This is for the Unit testing purpose only.
        /// </summary>
        void Reset();
        #endregion

    }
}
