/*
 * Defines the fixed text the program records as analytics event names, as property keys attached
 * to those events, and as a few property values, grouped by feature in regions. Nothing here runs:
 * callers read these fields and pass the strings on. TransferCommunicationAnalyticsHelper writes
 * several transfer keys as identical literal text, so the two places must agree for their data to
 * land under the same name. A few entries are suffixes or prefixes rather than whole keys, and
 * their leading or trailing spaces are part of the text that gets joined.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Being internal and static, the class is visible only inside its assembly (and any friend
    /// assemblies) and cannot be instantiated. Nearly every member is const, so each string is
    /// copied into the calling code at compile time and a change takes effect only once callers are
    /// rebuilt. The new text is then recorded as a different event or key.
    /// </summary>
    internal static class BelridorDesignerAnalyticsConstants
    {
        #region Project Lifecycle Analytics Constants

        /// <summary>
        /// Project lifecycle event names. Throughout the class, Event_ fields name an event,
        /// EventProperty_ fields name a key attached to an event, and EventValue_ fields hold text
        /// stored as a value.
        /// </summary>
        public const string Event_ProjectOpened = "Project Opened";
        public const string Event_ProjectCreated = "Project Created";
        public const string Event_ProjectClosed = "Project Closed";

        public const string EventProperty_ProjectCreatedFromMyProjects = "Created from myProjects";

        /// <summary>
        /// Project Mode and Project Open Time are spaced, capitalised keys. The text is recorded
        /// exactly as written, so anything matching on the recorded data must use it character for
        /// character.
        /// </summary>
        public const string EventProperty_ProjectMode = "Project Mode";
        public const string EventProperty_ProjectOpenTime = "Project Open Time";

        #endregion

        #region myProjects Analytics Constants

        /// <summary>
        /// Sync, import and upload with myProjects are three separate event names rather than one
        /// event with a direction key.
        /// </summary>
        public const string Event_SyncWithMyProjects = "Sync with myProjects";
        public const string Event_ImportFromMyProjects = "Import From myProjects";
        public const string Event_UploadToMyProjects = "Upload To myProjects";

        #endregion

        #region Terminal Analytics Constants

        /// <summary>
        /// Terminal events: one for opening the terminal and three BLEAP actions. Each BLEAP action
        /// has its own event name, written in capitals exactly as here.
        /// </summary>
        public const string Event_TerminalOpened = "Terminal Opened";
        public const string Event_BleapManuallyExported = "BLEAP Manually Exported";
        public const string Event_BleapManuallyImported = "BLEAP Manually Imported";
        public const string Event_BleapUsbSync = "BLEAP USB Sync";

        #endregion

        /// <summary>
        /// Tab Opened goes with the Tab Name key. The NLO tab has its own event instead, written in
        /// the pipe-separated form "Program | NLO" that many events in this class use.
        /// </summary>
        public const string Event_TabOpened = "Tab Opened";
        public const string Event_NLOTabOpened = "Program | NLO";
        public const string EventProperty_TabName = "Tab Name";

        #region Tuning Analytics Constants

        /// <summary>
        /// Tuning events cover opening the verify dialog and saving and verifying each end. The two
        /// EventValue_ fields hold the high-end and low-end texts, and Load Type is the key for the
        /// load involved.
        /// </summary>
        public const string Event_VerifyTuningSettingDialog = "Opened Verify Tuning Setting Dialog";
        public const string Event_SaveAndVerifyHighEnd = "Save And Verify High End";
        public const string Event_SaveAndVerifyLowEnd = "Save And Verify Low End";
        public const string EventValue_HighEnd = "High End Value";
        public const string EventValue_LowEnd = "Low End Value";

        public const string EventProperty_LoadType = "Load Type";

        #endregion

        /// <summary>
        /// Dropdown selection event and its name key, the dropdown counterpart of Tab Opened and
        /// Tab Name above.
        /// </summary>
        public const string Event_TabDropdownSelected = "Tab Dropdown Selected";
        public const string EventProperty_TabDropdownName = "Tab Dropdown Name";

        #region Tranfer Analytic Constants

        /// <summary>
        /// Transfer lifecycle events share the prefix "Transfer | ". Started sits with keys for the
        /// chosen screen and for whether a full transfer was forced.
        /// </summary>
        public const string Event_TransferStarted = "Transfer | Started";
        public const string EventProperty_ScreenSelectedForTransfer = "Screen Selected";
        public const string EventProperty_IsForceFullTransfer = "Force Full";

        /// <summary>
        /// The communication-details event. The four processor-count keys below have the same text
        /// that GetProcessorCountProperties writes as literals, so renaming one side without the
        /// other splits the data across two keys.
        /// </summary>
        public const string Event_TransferCommunicationDetails = "Transfer | Communication Details";
        public const string EventProperty_TotalActivatedProcessorCount = "Total Activated Processor Count";
        public const string EventProperty_RemoteProcessorCount = "Remotely Connected Processor Count";
        public const string EventProperty_LocalProcessorCount = "Locally Connected Processor Count";
        public const string EventProperty_NotRespondingProcessorCount = "Not Responding Processor Count";

        // Combined device-per-link stats (flat keys)
        public const string EventProperty_TotalLinkCount = "Total Link Count";
        /// <summary>
        /// The helper fills this key with a comma-joined, sorted list of link type names. For link
        /// counts {B: 2, A: 3} the value is "A,B", and Total Link Count above is 5.
        /// </summary>
        public const string EventProperty_UniqueLinkTypes = "Unique Link Types";
        /// <summary>
        /// This is a suffix, not a whole key. Its leading space lets it follow a link type name
        /// directly, matching the text the helper builds: link type X gives the key "X Link Count".
        /// </summary>
        public const string EventProperty_LinkCountSuffix = " Link Count";
        /// <summary>
        /// The device-count and per-link min, max and average suffixes also start with a space, so
        /// each forms a full key only with a link type name in front, as in "X Total Device Count".
        /// </summary>
        public const string EventProperty_TotalDeviceCountSuffix = " Total Device Count";
        public const string EventProperty_TransferableDeviceCountSuffix = " Transferable Device Count";
        public const string EventProperty_NonTransferableDeviceCountSuffix = " Non-Transferable Device Count";
        public const string EventProperty_MinDevicesPerLinkSuffix = " Min Devices Per Link";
        public const string EventProperty_MaxDevicesPerLinkSuffix = " Max Devices Per Link";
        public const string EventProperty_AvgDevicesPerLinkSuffix = " Avg Devices Per Link";

        /// <summary>
        /// An event and a key kept apart from the processor counts of the communication-details
        /// event above. This event text has no "Transfer | " prefix.
        /// </summary>
        public const string Event_TotalProcessorCount = "Total Processor Count";
        public const string EventProperty_ProcessorCount = "Processor Count";

        /// <summary>
        /// Marks the point in a transfer where SQLite database creation starts. Like the device
        /// status reporting event below, this region gives it no key of its own.
        /// </summary>
        public const string Event_SQLiteDBCreationStarted = "Transfer | SQLite DB Creation Started";

        public const string Event_DeviceProgressReportingStarted = "Transfer | Device Status Reporting Started";

        /// <summary>
        /// Ended sits with a completion status key and error and warning count keys, closing the
        /// series that Transfer | Started opens.
        /// </summary>
        public const string Event_TransferEnded = "Transfer | Ended";
        public const string EventProperty_TransferCompletionStatus = "Completion Status";
        public const string EventProperty_TransferErrorCount = "Error Count";
        public const string EventProperty_TransferWarningCount = "Warning Count";

        /// <summary>
        /// Per-device transfers use the separate prefix "Device Transfer | ". The Failed Devices
        /// Only key sits with their Started event.
        /// </summary>
        public const string Event_DeviceTransferStarted = "Device Transfer | Started";
        public const string EventProperty_TransferToFailedDevicesOnly = "Failed Devices Only";

        public const string Event_DeviceTransferEnded = "Device Transfer | Ended";

        #endregion

        #region Transfer Reconnection Analytics Constants

        /// <summary>
        /// Reconnection has start, end and summary events. The count keys split processors into
        /// succeeded, timed-out and canceled, and every duration key names milliseconds in its
        /// text.
        /// </summary>
        public const string Event_ReconnectionStarted = "Transfer | Reconnection Started";
        public const string Event_ReconnectionEnded = "Transfer | Reconnection Ended";
        public const string Event_ReconnectionSummary = "Transfer | Reconnection Summary";
        public const string EventProperty_ReconnectionStatus = "Reconnection Status";
        public const string EventProperty_ReconnectionDurationMs = "Reconnection Duration Ms";
        public const string EventProperty_ReconnectionSucceededCount = "Processors Succeeded Count";
        public const string EventProperty_ReconnectionTimedOutCount = "Processors Timed Out Count";
        public const string EventProperty_ReconnectionCanceledCount = "Processors Canceled Count";
        /// <summary>
        /// Wall-clock, maximum and average durations are three distinct keys, so all three can sit
        /// on one event without overwriting each other.
        /// </summary>
        public const string EventProperty_ReconnectionWallClockDurationMs = "Wall Clock Reconnection Duration Ms";
        public const string EventProperty_ReconnectionMaxDurationMs = "Max Reconnection Duration Ms";
        public const string EventProperty_ReconnectionAvgDurationMs = "Avg Reconnection Duration Ms";

        #endregion

        #region Device Analytics Constants

        /// <summary>
        /// Device activation, low-end auto tune and database merge events. The merge has Started,
        /// Finished and Status names in the same pipe-separated form as the transfer events.
        /// </summary>
        public const string Event_DeviceActivated = "Device Activated";
        public const string Event_VerifyLowEndAutoTune = "Verify Low End | Auto Tune";
        public const string Event_Database_Merge_Started = "Database Merge | Started";
        public const string Event_Database_Merge_Finished = "Database Merge | Finished";
        public const string Event_Database_Merge_Status = "Database Merge | Status";

        #endregion

        #region ESN Analytics Constants

        /// <summary>
        /// Single event for the ESN advanced addressing options, with no key of its own in this
        /// region.
        /// </summary>
        public const string Event_Esn_AdvancedAddressingOptions = "ESN | Advanced Addressing Options";

        #endregion

        #region Device Name Analytics Constants
        /// <summary>
        /// Event text for the device name column's visibility change. Device Name is a general key
        /// placed in the same region.
        /// </summary>
        public const string Event_DeviceName_Column_Visibility_Updated = "Device Name Column Visiblity Changed";

        public const string EventProperty_DeviceName = "Device Name";

        #endregion

        #region Programming type analytics constants

        /// <summary>
        /// Event for the LED logic combination programming type.
        /// </summary>
        public const string Event_ProgrammingTypeLedLogicCombination = "LED Logic programming";

        #endregion Programming type analytics constants

        #region NLO Constants Analytics

        /// <summary>
        /// Event for a transfer involving NLO, kept apart from the NLO tab and template events
        /// elsewhere in the class.
        /// </summary>
        public const string Event_TransferWithNLO = "Transfer with NLO";
        
        #endregion NLO Constants Analytics

        #region Windows 11 Sector Size Fix Analytics Constants

        /// <summary>
        /// The event text names the Windows 11 sector size fix. The boot-time region further down
        /// has a separate duration key for recording that fix.
        /// </summary>
        public const string Event_Windows11FixApplied = "Windows 11 Sector Size Fix Applied";

        #endregion Windows 11 Sector Size Fix Analytics Constants

        #region IPL 1.5 Analytics Constants

        /// <summary>
        /// Failure event for enabling IPL 1.5, declared with no key in its region.
        /// </summary>
        public const string Event_Failed_To_Enable_IPL_15 = "Failed to enable IPL 1.5";
        #endregion

        // Generic Event Data Value constants for analytics. This can be reused for other events.
        public const string EventValue_Transfer = "Transfer";
        /// <summary>
        /// Reusable texts naming the operation an event relates to. Transfer_Troubleshoot uses an
        /// underscore where the others use spaces, and is recorded that way.
        /// </summary>
        public const string EventValue_Activation = "Activation";
        public const string EventValue_Transfer_Troubleshoot = "Transfer_Troubleshoot";

        // Generic Event Property Data value constants for analytics. This can be reused for other events.
        public const string EventValue_ReasonToFail = "Reason to Fail";
        /// <summary>
        /// Screen is short text not tied to any one event here, like Reason to Fail above it.
        /// </summary>
        public const string EventValue_Screen = "Screen";

        #region Diagnostic Load Analytics constants
        /// <summary>
        /// Unlike the surrounding const fields, these five are static readonly. They are read at
        /// run time, and cannot appear in switch case labels or attribute arguments.
        /// </summary>
        public static readonly string Event_Diagnostics_ClearConnectDevices = "Diagnostics | Clear Connect Devices";
        public static readonly string Event_Diagnostics_RefreshDevice = "Diagnostics | Refresh Device Status";
        public static readonly string Event_Diagnostics_RefreshDevices = "Diagnostics | Refresh All Devices Status";
        public static readonly string Event_Diagnostics_IdentifyDevice = "Diagnostics | Identify Device";
        public static readonly string Event_Diagnostics_VerifyLoads = "Diagnostics | Verify Loads";

        /// <summary>
        /// Operation Performed is a key. The two fields after it extend its name with _Identify and
        /// _Level and hold the texts for identifying a load and changing its level.
        /// </summary>
        public const string EventProperty_DiagnosticLoadOperationPerformed = "Operation Performed";
        public const string EventProperty_DiagnosticLoadOperationPerformed_Identify = "Identify Load";
        public const string EventProperty_DiagnosticLoadOperationPerformed_Level = "Load Level Changed";
        #endregion

        #region Transfer Troubleshooting Properties analytics constants
        /// <summary>
        /// Troubleshooting keys for a processor and its link. LinkType and IsRemotelyConnected have
        /// no spaces in their text, so they are recorded in exactly that form, unlike the spaced
        /// Processor Id.
        /// </summary>
        public const string EventProperty_ProcessorID = "Processor Id";
        public const string EventProperty_LinkType = "LinkType";
        public const string EventProperty_LinkNumberOnProcessor = "Link Number On Processor";
        public const string EventProperty_IsRemotelyConnected = "IsRemotelyConnected";

        #endregion Transfer Troubleshooting Properties analytics constants

        #region Theme Selection Analytics Constants

        /// <summary>
        /// Theme choice event and the key for the selected theme's name.
        /// </summary>
        public const string Event_SelectedTheme = "Selected Theme";

        public const string EventProperty_SelectedThemeName = "Selected Theme Name";

        #endregion

        #region Athena Floorplan Ingestion to Cloud Analytics Constants

        /// <summary>
        /// Floorplan ingestion has one event, one status key and two status texts, one for success
        /// and one for failure.
        /// </summary>
        public const string Event_FloorplanIngestionToCloud = "Floorplan Ingestion To Cloud";
        public const string EventProperty_FloorplanIngestionToCloud_FloorplanIngestionStatus = "Floorplan Ingestion To Cloud Status";
        public const string EventValue_FloorplanIngestionToCloud_FloorplanIngestionSuccessful = "Floorplan Ingestion To Cloud Completed Successfully";
        public const string EventValue_FloorplanIngestionToCloud_FloorplanIngestionFailed = "Fllorplan Ingestion To Cloud Failed";
        #endregion Athena Floorplan Ingestion to Cloud Analytics Constants

        #region Athena Janus Analytic Constants
        /// <summary>
        /// Two separate events: adding an Athena Janus processor, and a CCA connection with one.
        /// </summary>
        public const string Event_AthenaJanusProcessorAdded = "Athena Janus Processor Added";
        public const string Event_CCAConnectionWithAthenaJanusProcessor = "CCA Connection With Athena Janus Processor";
        #endregion Athena Janus Analytic Constants

        #region Engraving Report analytics constants
        /// <summary>
        /// Engraving report event with a key for the report type and two values, one consolidated
        /// and one non-consolidated. All four texts are single words without spaces.
        /// </summary>
        public const string Event_EngravingReportPrinted = "Engraving Report Printed";
        public const string EventProperty_EngravingReportTypeSelected = "EngravingReportTypeSelected";
        public const string EventValue_ConsolidatedReportPrinted = "ConsolidatedReport";
        public const string EventValue_NonConsolidatedReportPrinted = "NonConsolidatedReport";
        #endregion Engraving Report analytics constants

        #region Glassbreak Sensor Constants
        /// <summary>
        /// Duplicate programming in a preset is described by keys for the preset assignment, its
        /// parent type, and the assignable object's id and type. All are written without spaces.
        /// </summary>
        public const string Event_DuplicateProgrammingInPreset = "Duplicate Programming in Preset";
        public const string EventProperty_PresetAssignmentID = "PresetAssignmentID";
        public const string EventProperty_ParentType = "ParentType";
        public const string EventProperty_AssignableObjectID = "AssignableObjectID";
        public const string EventProperty_AssignableObjectType = "AssignableObjectType";
        #endregion Glassbreak Sensor Constants

        #region Belridor Designer User Analytics Constants
        /// <summary>
        /// Enclosure device event with keys for the device id, the model number base and whether it
        /// is connected locally.
        /// </summary>
        public const string Event_EnclosureDeviceInProject = "Enclosure device in Project";
        public const string EventProperty_EnclosureDeviceId = "Enclosure device Id";
        public const string EventProperty_BelridorModelNumberBase = "Belridor model number base";
        public const string EventProperty_IsConnectedLocally = "Is Connected Locally";
        #endregion Belridor Designer User Analytics Constants

        #region Resource Analytics Constants
        /// <summary>
        /// Event for a failed resource lookup, with the resource's key name as its property.
        /// </summary>
        public const string Event_Resource = "Find Resource Exception";
        public const string EventProperty_ResourceName = "Resource Key Name";
        #endregion

        #region CCX Channels Analytic Constants
        /// <summary>
        /// Single event for CCX channel 15 being enabled.
        /// </summary>
        public const string Event_CCXChannel15Enabled = "CCX Channel 15 Enabled";
        #endregion CCX Channels Analytic Constants

        #region Processor Activation Analytic Constants
        /// <summary>
        /// Event name for processor activation elapsed time
        /// </summary>
        public const string Event_ProcessorActivationTime = "Processor activation time";
        /// <summary>
        /// Event value for processor activation elapsed time
        /// </summary>
        public const string EventValue_ProcessorActivationTime = "Time in milliseconds";
        
        #endregion Processor Activation Analytic Constants

        #region IHA Analytic Constants
        
        /// <summary>
        /// IHA event for settings sent to a shade, and a key recording whether that shade is IHA
        /// supported.
        /// </summary>
        public const string Event_SentIHASettingsToIHASupportedShade = "Sent IHA Settings a Shade";
        
        public const string EventProperty_IsIHASupportedShade = "Is an IHA supported Shade";
        
        #endregion IHA Analytic Constants

        #region Project GUI save disable time analytics Constants

        /// <summary>
        /// The time-to-enable-save key is declared before its event. The event text
        /// GUISaveDisableDuringProjectOpen is one word, unlike the spaced key.
        /// </summary>
        public const string EventProperty_TimeTakenToEnableSaveDuringProjectOpen= "Time taken to enable Save during project open";
        public const string Event_GUISaveDisableDuringProjectOpen = "GUISaveDisableDuringProjectOpen";

        #endregion

        #region  CCA CCX Device Activation/DeActivation From Preset Navigation Analytics
        /// <summary>
        /// Deactivation command event from the new CCA and CCX screen. The activation event below
        /// has its own doc comment.
        /// </summary>
        public const string Event_SendCommandToDeActivateDeviceFromNewCcaCcxScreen = "Send Command to deactivate device from new cca and ccx screen";
        /// <summary>
        /// This event is use to add entry for - Cca Activation From CCA CCX Preset Navigation View
        /// </summary>
        public const string Event_CcaDeviceActivationStartedFromNewCcaCcxScreen = "Cca Device Activation started from new cca ccx screen";
        #endregion

        #region 3rd party Analytics Constants
        /// <summary>
        /// These third-party HVAC texts end in a dash, or a dash and a space, which reads as a
        /// prefix for a manufacturer, model or thermostat name. The trailing space on most of them
        /// separates the dash from whatever follows.
        /// </summary>
        public const string EventProperty_TotalNumberOfThirdPartyHvacDevicesInProject = "Total Number of Third Party Hvac Devices in Project for Manufacturer -";

        /// <summary>
        /// This field has no Event_ or EventProperty_ prefix in its name. Its text is a complete
        /// phrase rather than a prefix.
        /// </summary>
        public const string NumberOfAllThirdPartyHvacDevices = "Number of all Third Party Hvac devices";

        public const string EventProperty_DevicesCountForManufacturer = "Devices Count for Manufacturer - ";

        public const string EventProperty_DevicesCountForModelNumber = "Devices Count for Model - ";

        public const string EventProperty_ThirdPartyHvacDevicesAssignedOnThermostat = "Number of Third Party Hvac Devices Assigned on Thermostat for - ";    

        public const string EventProperty_ThirdPartyHvacDevicesAssignedOnThermostatRemotely = "Number of Third Party Hvac Devices Assigned on Thermostat as remote zone for - ";
        #endregion

        #region  New UI related Analytics

        /// <summary>
        /// Place First view events cover switching in each direction and exporting a file locally
        /// from Place First.
        /// </summary>
        public const string Event_SwitchFromPlaceFirstToLegacyView_PlaceFirst = "Switch From Place First To Legacy View";

        public const string Event_SwitchFromLegacyViewToPlaceFirst = "Switch From Legacy View To Place First";

        public const string Event_ExportToFile_PlaceFirst = "Export File To Local In Place First";
        
        /// <summary>
        /// Keys describing how a project was opened and under what conditions: local file, cache,
        /// internet, remote services. The two RFI fields hold report text and a reply-option key.
        /// </summary>
        public const string EventProperty_IsLocalFile = "Local File";
        public const string EventProperty_OpenFromCache = "Open from Cache";
        public const string EventProperty_IsInternetAvailable = "Internet Available";
        public const string EventProperty_AreRemoteServicesEnabled = "Remote Services Enabled";
        public const string RfiStringForAnalytic = "RFI report";
        public const string SelectedRfiOption  = "SelectedReplyOption";

        #endregion

        #region  Lighting Layers View Toggled And Tag/Untag
        /// <summary>
        /// Event for toggling the lighting layers view, with the key for the new toggle value.
        /// </summary>
        public const string Event_ZoneLayersToggled = "Lighting Layers View Toggled";
        public const string EventProperty_ToggleValue = "Toggle Value";
        #endregion

        #region Preset Assignment Analytics
        /// <summary>
        /// Preset assignment update event with keys for the changed property and level. The
        /// NaturalShow and NLO template selections each have their own event and template key.
        /// </summary>
        public const string Event_PresetAssignmentUpdated = "Preset Assignment Updated";
        public const string EventProperty_PropertyUpdated = "Property Updated";
        public const string EventProperty_Level = "Level";
        public const string Event_NaturalShowTemplateSelected = "Natural Show Template Selected";
        public const string EventProperty_NaturalShowTemplate = "NaturalShow Template";
        public const string Event_NLOTemplateSelected = "NLO Template Selected";
        public const string EventProperty_NLOTemplate = "NLO Template";
        #endregion

        #region Warm Dim Curve Analytics
        /// <summary>
        /// Applied By is paired in this region with two EventValue_ texts: a curve the user picked,
        /// or the area default when warm dim is turned on. A separate event records opening the
        /// about-curves link.
        /// </summary>
        public const string Event_WarmDimCurveApplied = "Warm Dim Curves | Curve Applied to Preset";
        public const string EventProperty_WarmDimCurve = "Warm Dim Curve Name";
        public const string EventProperty_WarmDimCurveSource = "Applied By";
        public const string EventValue_WarmDimCurveSelected = "User Picked Curve";
        public const string EventValue_WarmDimCurveDefault = "Warm Dim Turned On (Area Default)";
        public const string Event_WarmDimCurveGuideOpened = "Warm Dim Curves | About Warm Dim Curves Link Clicked";
        #endregion

        #region Time Mismatch handling constants
        /// <summary>
        /// Time mismatch texts cover the mismatch itself, the processor-versus-PC difference, the
        /// warning being shown and each user choice afterwards. All five are declared with the
        /// Event_ prefix.
        /// </summary>
        public const string Event_TimeMismatch = "Timemismatch";
        public const string Event_TimeMismatch_ProcPcTimeDiff = "Proc vs Pc time diff"; // value - difference in proc vs pc
        public const string Event_TimeMismatch_WarningDisplayed = "Proc vs Pc Timemismatch | warning displayed";
        public const string Event_TimeMismatch_UserChoosed_ToProceed = "User opted to proceeded further";
        public const string Event_TimeMismatch_UserCancelled_Process = "User cancelled further process";
        #endregion

        #region Check And Repair Local DB Analytics
        /// <summary>
        /// Local database check-and-repair event and its time-taken key. The boot-time region has a
        /// separate duration key for the same check when run at launch.
        /// </summary>
        public const string Event_CheckAndRepairLocalDB = "Check And Repair Local DB";
        public const string EventProperty_TimeTakenInRepairingLocalDB = "Time Taken";
        #endregion

        #region Application Boot Time Analysis Analytics
        /// <summary>
        /// Event name for application boot time analysis
        /// </summary>
        public const string Event_ApplicationBootTimeAnalysis = "Application Boot Time Analysis";
        
        /// <summary>
        /// Duration: Waiting for the conflicting process to exit
        /// </summary>
        public const string EventProperty_WaitForConflictingProcess = "Duration: Wait For Conflicting Process";
        
        /// <summary>
        /// Duration: Calling start process and getting an instance of the App
        /// </summary>
        public const string EventProperty_BootstrapperPreInitCall = "Duration: Bootstrapper PreInit Call";
        
        /// <summary>
        /// Duration: Install prerequisites
        /// </summary>
        public const string EventProperty_InstallPrerequisites = "Duration: Install Prerequisites";
        
        /// <summary>
        /// Duration: Check if local db gets corrupted and perform repair if found corrupted and this call is made in launcher before calling Belridor Quantum Resi exe.
        /// </summary>
        public const string EventProperty_CheckAndFixLocalDBIfFoundCorrupted = "Duration: Check And Fix Local DB If Found Corrupted";
        
        /// <summary>
        /// Event: Reports to analytics service whether local db is found to be corrupted.
        /// </summary>
        public const string Event_IsLocalDBFoundCorrupted = "Local DB Found Corrupted";

        /// <summary>
        /// Duration: Start encapsulated app
        /// </summary>
        public const string EventProperty_BootstrapperInitCall = "Duration: Bootstrapper Init Call";
       
        /// <summary>
        /// Duration: RunEncapsulatedApp and run the encapsulated app
        /// </summary>
        public const string EventProperty_BootstrapperRunCall = "Duration: Bootstrapper Run Call";

        /// <summary>
        /// Duration: Initialize Resource Managers
        /// </summary>
        public const string EventProperty_InitializeResourceManagers = "Duration: Initialize Resource Managers";

        /// <summary>
        /// Duration: Initialize Exception Handlers
        /// </summary>
        public const string EventProperty_InitializeExceptionHandlers = "Duration: Initialize Exception Handlers";

        /// <summary>
        /// Duration: Record Windows11 Sector Size Fix
        /// </summary>
        public const string EventProperty_RecordWindows11SectorSizeFix = "Duration: Record Windows11 Sector Size Fix";

        /// <summary>
        /// Duration: Log CPU And Memory Usage
        /// </summary>
        public const string EventProperty_LogCPUAndMemoryUsage = "Duration: Bootstrapper.PreInit > Log CPU And Memory Usage";

        /// <summary>
        /// Duration: Add Application Resources
        /// </summary>
        public const string EventProperty_AddApplicationResources = "Duration: Bootstrapper.PreInit > Add Application Resources";

        /// <summary>
        /// Duration: Initialize Analytics Service
        /// </summary>
        public const string EventProperty_InitializeAnalyticsService = "Duration: Bootstrapper.Run > Initialize Analytics Service";

        /// <summary>
        /// Duration: Load Theme Skins
        /// </summary>
        public const string EventProperty_LoadThemeSkins = "Duration: Bootstrapper.Init > Load Theme Skins";

        /// <summary>
        /// Duration: UpdateProductTypeBasedSettings
        /// </summary>
        public const string EventProperty_UpdateProductTypeBasedSettings = "Duration: Update Product Type Based Settings";

        /// <summary>
        /// Duration: Initialize Modules
        /// </summary>
        public const string EventProperty_InitializeModules = "Duration: Bootstrapper.Run > Initialize Modules";
        
        /// <summary>
        /// Duration: Create And Initialize Shell
        /// </summary>
        public const string EventProperty_CreateAndInitializeShell = "Duration: Bootstrapper.Run > Create And Initialize Shell";

        /// <summary>
        /// Duration: Time taken to launch the application
        /// </summary>
        public const string EventProperty_LoadApplication = "Duration: Load Application";        
        #endregion

        #region Shade Group NLO Analytics
        /// <summary>
        /// NLO show programming of a shade group has its own key for each lift level and each tilt
        /// level, for privacy, fadefighter and view.
        /// </summary>
        public const string Event_NLOShowAdded = "NLO Show added";

        public const string Event_ShadeGroupNLOShowProgramming = "Shade Group Programmed with NLO Show";

        public const string EventProperty_NLOShow_PrivacyLiftLevel = "PrivacyLiftLevel";
        public const string EventProperty_NLOShow_FadefighterLiftLevel = "FadefighterLiftLevel";
        public const string EventProperty_NLOShow_ViewLiftLevel = "ViewLiftLevel";

        public const string EventProperty_NLOShow_PrivacyTiltLevel = "PrivacyTiltLevel";
        public const string EventProperty_NLOShow_FadefighterTiltLevel = "FadefighterTiltLevel";
        public const string EventProperty_NLOShow_ViewTiltLevel = "ViewTiltLevel";

        /// <summary>
        /// Three keys for a shade group's movement support: lift and tilt, lift only, or tilt only.
        /// </summary>
        public const string EventProperty_LiftAndTiltSupport = "LiftAndTiltSupportShadeGroup";
        public const string EventProperty_LiftOnlySupport = "LiftOnlySupportShadeGroup";
        public const string EventProperty_TiltOnlySupport = "TiltOnlySupportShadeGroup";

        #endregion Shade Group NLO Analytics
    
        #region Multi-System related Analytics
        /// <summary>
        /// Multi-system events share the prefix "Multi-system | " and cover adding, deleting and
        /// moving a system and validating cross connections.
        /// </summary>
        public const string Event_AddNewSystem ="Multi-system | A new GUI system is added";
        public const string Event_DeleteSystem = "Multi-system | A GUI system is deleted";
        public const string Event_ValidateCrossConnection = "Multi-system | Validate cross connection is performed";
        public const string Event_MoveSystem = "Multi-system | System is moved to a place";

        #endregion Multi-System related Analytics

        #region Project Corrupted Analytics
        /// <summary>
        /// Project corruption events whose texts are single words without spaces, one each for
        /// scene programming, loadshed programming and a missing processor version.
        /// </summary>
        public const string Event_SceneProgrammingCorrupted = "SceneProgrammingCorrupted";

        public const string Event_LoadshedProgrammingCorrupted = "LoadshedProgrammingCorrupted";

        public const string Event_ProcessorVersionNotFound = "ProcessorVersionNotFound";
        #endregion

        #region Area Name Assistant Related Analytics
        /// <summary>
        /// Event fired when the Area Name Assistant view is displayed to the user.
        /// </summary>
        public const string Event_AreaNameAssistantUsed = "Area Name Assistant Used";

        /// <summary>
        /// Event property to capture the type of suggestions generated (e.g., Contextual, Specific, Standard).
        /// </summary>
        public const string EventProperty_SuggestionType = "Suggestion Type";
        #endregion

        #region Suppressed Notifications related constants
        /// <summary>
        /// Suppressed-notification events cover informing the user, the user's response, and the
        /// denied and confirmed outcomes as separate event names.
        /// </summary>
        public const string Event_UserInformed_AboutSuppressedNotifications = "User informed about suppressed notifications";
        public const string Event_UserResponse_ToSuppressedNotificationsWarning = "User response to suppressed notifications warnings";
        public const string Event_UserDenied_ToProceed_WithSuppressedNotifications = "User denied to proceed with suppressed notifications";
        public const string Event_UserConfirmed_ToProceed_WithSuppressedNotifications = "User confirmed to proceed with suppressed notifications";
        #endregion Suppressed Notifications related constants

        #region Bulk Appearance Manager Analytics
        /// <summary>
        /// Bulk appearance change event with keys for the device type and what the change was
        /// applied to.
        /// </summary>
        public const string Event_BulkAppearanceChange = "Bulk Appearance Change";
        public const string EventProperty_DeviceType = "Device Type";
        public const string EventProperty_ApplyToType = "Apply to Type";
        #endregion

        #region 824 Error related constants
        public const string Event_SQLServerError_824 = "SQL Server error number 824";
        #endregion

        #region System Information constants
        /// <summary>
        /// System information event with keys for OS and process architecture, system manufacturer
        /// and model.
        /// </summary>
        public const string Event_SystemInformation = "System Information";
        public const string EventProperty_OSArchitecture = "OS Architecture";
        public const string EventProperty_ProcessArchitecture = "Process Architecture";
        public const string EventProperty_SystemManufacturer = "System Manufacturer";
        public const string EventProperty_SystemModel = "System Model";
        #endregion  System Information constants


        #region Weather programming analytics constants

        /// <summary>
        /// Weather programming event, with a key recording whether programming was done by the
        /// user.
        /// </summary>
        public const string Event_WeatherProgramming = "Weather Programming";

        public const string EventProperty_WeatherProgrammingExists = "Programming done by user";

        #endregion Weather programming analytics constants

        #region QS link corruption analytics constants

        /// <summary>
        /// Event for a QS link found without an owner link node. Its text starts with "Db
        /// Corruption: ".
        /// </summary>
        public const string Event_OwnerLessQSLinkFound = "Db Corruption: QS Link without Owner LinkNode";

        #endregion QS link corruption analytics constants

        #region Create Desktop Icon using Wsh related analytics constants
        
        /// <summary>
        /// Desktop icon failure event. The path, name and directory keys in this region go with it,
        /// and the two Is...Exist keys record whether the executable and icon paths exist.
        /// </summary>
        public const string Event_OnErrorOccurredWhileCreatingDesktopIconUsingWsh = "Error Occurred While Creating MSIX Desktop Icon Using Wsh";
        /// <summary>
        /// Provides the path of the executable.
        /// </summary>
        public const string EventProperty_AppExecutablePath = "AppExecutablePath";
        
        /// <summary>
        /// Provides the path of the icon.
        /// </summary>
        public const string EventProperty_IconPath = "IconPath";
        
        /// <summary>
        /// Provides the name of the shortcut.
        /// </summary>
        public const string EventProperty_ShortcutName = "ShortcutName";
        
        /// <summary>
        /// Provides the directory where the shortcut to be created.
        /// </summary>
        public const string EventProperty_ShortcutDirectory = "ShortcutDirectory";
        public const string EventProperty_IsAppExecutablePathExist = "IsAppExecutablePathExist";

        public const string EventProperty_IsIconPathExist = "IsIconPathExist";

        #endregion Create Desktop Icon using Wsh related analytics constants

        #region Notification Analytics Constants

        /// <summary>
        /// Event for a notification display attempt with null, and a key for the notification
        /// details.
        /// </summary>
        public const string Event_NotificationDisplayAttemptWithNull = "NotificationDisplayAttemptWithNull";
        public const string EventProperty_NotificationDetails = "NotificationDetails";

        #endregion Notification Analytics Constants

        #region Device Rediscovery Analytics Constants

        /// <summary>
        /// Rediscovery has a general event and two outcome events: zero discovered devices, and a
        /// device-count mismatch. Communicating and discovered light counts are the two count keys
        /// kept beside them.
        /// </summary>
        public const string Event_RediscoveryOperationPerformed = "X96 Rediscovery Operation Performed";
        public const string Event_RediscoveryOperationCompletedWithZeroDiscoveredDevices = "X96 Rediscovery Operation Completed With 0 discovered devices";
        public const string Event_RediscoveryOperationCompletedWithDeviceCountMismatch = "X96 Rediscovery Operation Completed With Device Count Mismatch";
        public const string EventProperty_CommunicatingLightsCount = "Communicating Lights Count";
        public const string EventProperty_DiscoveredLightsCount = "Discovered Lights Count";

        #endregion Device Rediscovery Analytics Constants

        #region Project Recovery Analytics Constants

        /// <summary>
        /// Project recovery event, with a key for the recover-project choice.
        /// </summary>
        public const string Event_ProjectRecovery = "Project recovery";
        public const string EventProperty_RecoverProjectSelected = "Recover project selected";
        #endregion Project Recovery Analytics Constants

        #region Sync App Edits Analytics Constants

        /// <summary>
        /// Sync App Edits events share the prefix "Sync App Edits | ". Ended sits with status,
        /// caller location, ARD and session id keys, and the error event has counts of failed
        /// programming and activation tweaks.
        /// </summary>
        public const string Event_SyncAppEdits_End = "Sync App Edits | Ended";
        public const string EventProperty_SyncStatus = "Sync Status";
        public const string EventProperty_LocationSyncOccurred = "Sync Called From";
        public const string EventProperty_IsARDSync = "ARD Operations";
        public const string EventProperty_SyncSessionId = "Sync Id";
        public const string Event_SyncAppEdits_UserPreviewsAppEdits = "Sync App Edits | User clicked preview app edits during sync";
        public const string Event_SyncAppEdits_Errors = "Sync App Edits | User facing error types and count";
        public const string EventProperty_FailedProgrammingTweaksCount = "Failed programming tweaks";
        public const string EventProperty_FailedActivationTweaksCount = "Failed activation tweaks";
        public const string Event_SyncAppEdits_Warnings = "Sync App Edits | User facing warning types and count";
        #endregion

        #region Device Activation Analytics Constants
        /// <summary>
        /// Activation sync error event, with a key carrying the device activation data.
        /// </summary>
        public const string Event_Device_Activation_Sync_Error = "Device Activation Sync Error";
        public const string EventProperty_ActivationData = "Device Activation Data";
        #endregion Device Activation Analytics Constants
       
        
        #region QS Device FWU Analytics Constants
        /// <summary>
        /// Single event for a QS device firmware update failure.
        /// </summary>
        public const string Event_QS_Device_FWU_Failure = "QS Device Firmware Update Failure";
        #endregion QS Device FWU Analytics Constants
       
        #region Pdf Engine Execution Analytics Constants
        /// <summary>
        /// PDF engine run event with exit code and status keys. The status key's text is just
        /// "Status".
        /// </summary>
        public const string Event_PDFEngine_Execution_Status = "PDFEngine Execution Status";
        public const string EventProperty_PDFEngine_ExitCode = "Exit code";
        public const string EventProperty_PDFEngine_Status = "Status";

        #endregion Pdf Engine Execution Analytics Constants

        #region Report PDF Generation Analytics Constants

        /// <summary>
        /// Report PDF event with keys for the report type, the duration in milliseconds and whether
        /// it was generated in the background.
        /// </summary>
        public const string Event_ReportPdfGenerated = "Report PDF Generated";
        public const string EventProperty_ReportPdf_ReportType = "Report Type";
        public const string EventProperty_ReportPdf_DurationMilliseconds = "Duration (ms)";
        public const string EventProperty_ReportPdf_IsBackgroundGeneration = "Is Background Generation";

        #endregion Report PDF Generation Analytics Constants

        #region Coastal Sources Analytics Constants

        /// <summary>
        /// Coastal Sources event for a non-default high end trim. Its lamp count key's text is just
        /// "Count", and a second key carries high end values per load type.
        /// </summary>
        public const string Event_CoastalSources_NonDefaultHighEndTrim = "Coastal Sources | Non-Default High End Intensity Trim";
        public const string EventProperty_CoastalSources_SmartLampCount = "Count";
        public const string EventProperty_CoastalSources_LoadTypeHighEndDetails = "LoadType High End values";

        #endregion Coastal Sources Analytics Constants
        
        #region Configure Belridor Network Dialog Analytics Constants
        /// <summary>
        /// Network dialog events cover activating, deactivating, applying settings to all or to one
        /// processor, and uploading configuration. The keys record elapsed time, success, DHCP,
        /// failed or mismatched settings, counts of processors succeeded and failed, processor
        /// response and status, security settings, and DNS and system update status.
        /// </summary>
        public const string Event_ActivateProcessor = "Activate Processor";
        public const string Event_DeactivateProcessor = "Deactivate Processor";
        public const string Event_ApplyAllSettings = "Apply All Settings";
        public const string Event_ApplyProcSettings = "Apply Settings To Processor";
        public const string Event_UploadProcConfiguration = "Upload Processor Configuration";
        public const string EventProperty_TimeElapsed = "Time Elapsed";
        public const string EventProperty_Success = "Success";
        public const string EventProperty_DHCPEnabled = "DHCPEnabled";
        public const string EventProperty_PropertiesFailedToUpdate = "Properties Failed To Update";
        public const string EventProperty_MismatchedSettings = "Mismatched Settings";
        public const string EventProperty_ProcsSucceeded = "Procs Succeeded";
        public const string EventProperty_ProcsFailed = "Procs Failed";
        public const string EventProperty_ProcessorWasResponding = "Processor Was Responding";
        public const string EventProperty_ProcessorStatus = "Processor Status";
        public const string EventProperty_SecuritySettingsApplied = "Security Settings Applied";
        public const string EventProperty_DnsPropertyUpdateStatus = "Dns Property Update Status";
        public const string EventProperty_SystemPropertyUpdateStatus = "System Property Update Status";
        #endregion Configure Belridor Network Dialog Analytics Constants

    }
}
