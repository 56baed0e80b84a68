/*
 * Defines the catalog of app-wide UI notifications as an open, enum-like class whose static
 * instances each carry the name of the member they are assigned to, which the compiler supplies at
 * construction. Instances are compared by reference, ToString returns the captured name, and Parse
 * maps a name back to its instance by reflecting over the public static fields. The same file
 * holds UIEventArgs<T>, the EventArgs base that carries a UI context, a typed payload and a Cancel
 * flag, and the object-typed UIEventArgs that UICommunicationEventArgs builds on.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    /// <summary>
    /// Each notification is one shared instance created when the type is first used, with the
    /// static initializers running in textual order, so publishers and subscribers must use the
    /// static members rather than new instances. The constructor is protected, so a derived class
    /// can declare further instances, but Parse searches only this class's own fields and will not
    /// find them. Equals(object) and GetHashCode are inherited from object and are therefore
    /// reference-based too, which keeps them consistent with Equals(UICommunicationType) when
    /// instances serve as dictionary keys.
    /// </summary>
    public class UICommunicationType : IEquatable<UICommunicationType>
    {
        /// <summary>
        /// Holds the member name captured at construction and is the only per-instance state. It is
        /// reachable only through ToString, and it is null only if a derived class passes null
        /// explicitly.
        /// </summary>
        private readonly String Name;

        /// <summary>
        /// When the argument is omitted, the compiler passes the name of the calling member. For
        /// "CloseProject = new UICommunicationType()" that name is "CloseProject", and for the
        /// auto-property initializers below it is the property name. An instance created inside
        /// some other method would take that method's name instead, so each instance must be
        /// constructed directly in the initializer of the member it names.
        /// </summary>
        protected UICommunicationType([CallerMemberName] string name = null)
        {
            // No check is made here; ToString covers the null case.
            Name = name;
        }

        /// <summary>
        /// Overrides object.ToString, so string interpolation and logging show the member name;
        /// UICommunicationEventArgs.ToString relies on this for the text after its "UIComm."
        /// prefix.
        /// </summary>
        public override String ToString()
        {
            // Returns the captured member name, so UICommunicationType.SaveProject.ToString()
            // gives "SaveProject", and a null name shows as "???".
            return Name ?? "???";
        }

        /// <summary>
        /// The lookup is the inverse of ToString for instances declared as fields.
        /// Parse("OpenProject") returns the very object held in OpenProject, so the result compares
        /// equal by reference. Matching is case-sensitive and exact, so "openproject" finds no
        /// field.
        /// </summary>
        public static UICommunicationType Parse(String value)
        {
            // GetField searches only public static fields declared on UICommunicationType itself.
            // A name with no such field, including the three members declared as auto-properties,
            // gives a null FieldInfo, and the lookup then falls back to the public static
            // properties; a name matching neither makes the chained GetValue call throw
            // NullReferenceException; a null value makes GetField throw ArgumentNullException.
            // GetValue receives null because the fields are static, and the cast succeeds because
            // every public static field here holds a UICommunicationType.
            FieldInfo field = typeof(UICommunicationType).GetField(value, BindingFlags.Public | BindingFlags.Static);
            if (field != null) return (UICommunicationType)field.GetValue(null);
            return (UICommunicationType)typeof(UICommunicationType).GetProperty(value, BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Implements IEquatable, so EqualityComparer&lt;UICommunicationType&gt;.Default and the
        /// generic collections use this typed overload when they compare two notification kinds.
        /// </summary>
        public bool Equals(UICommunicationType other)
        {
            // Casting both sides to object forces a plain reference comparison, so the result is
            // true only for the identical instance and false when other is null. Names are never
            // compared; equality rests on each notification existing exactly once.
            return (object)this == (object)other;
        }

        /// <summary>
        /// Event to signal that the user is trying to close the application.
        /// </summary>
        public static readonly UICommunicationType CloseApplication = new UICommunicationType();

        /// <summary>
        /// Event to signal that the user wants to create a new project
        /// in place first.  If there is a legacy project open this should
        /// prompt the user to close the legacy project and open a new
        /// project in place.  If there is no no project open (i.e., the
        /// application is at the starting view), simply prompt the
        /// user to create a new project in place.
        /// </summary>
        public static readonly UICommunicationType CreateNewProjectInPlaceFirst = new UICommunicationType();

        /// <summary>
        /// Event to signal that reseting system type prompted
        /// </summary>
        public static readonly UICommunicationType ResetSystemType = new UICommunicationType();

        /// <summary>
        /// Event to signal that a project was just loaded.
        /// </summary>
        public static readonly UICommunicationType ProjectLoaded = new UICommunicationType();

        /// <summary>
        /// Event to signal that a activity report file was just loaded.
        /// </summary>
        public static readonly UICommunicationType ActivityReportFileLoaded = new UICommunicationType();

        /// <summary>
        /// Event to signal that the user is trying to close the current project.
        /// </summary>
        public static readonly UICommunicationType CloseProjectRequested = new UICommunicationType();

        /// <summary>
        /// Event to signal that the user is trying to close the current project.
        /// </summary>
        public static readonly UICommunicationType CloseProject = new UICommunicationType();

        /// <summary>
        /// Event to signal that a project is going to be opened and to give any
        /// interested parties a chance to do any needed cleanup and to cancel the project load
        /// if desired.
        /// </summary>
        public static readonly UICommunicationType OpenProject = new UICommunicationType();

        /// <summary>
        /// Event to signal that the project is actually loading.
        /// Loading the project takes a while (e.g., deserializing the encommon nodes) so
        /// we add this extra communication type to give the loaders an
        /// opportunity to notify the user of the oncoming delay.
        /// </summary>
        public static readonly UICommunicationType ProjectOpening = new UICommunicationType();

        /// <summary>
        /// Communication to indicate a save project operation
        /// </summary>
        public static readonly UICommunicationType SaveProject = new UICommunicationType();

        /// <summary>
        /// Communication to indicate a save As new design operation
        /// </summary>
        public static UICommunicationType SaveAsNewDesignOption
        {
            // An auto-property with an initializer, which runs once during type initialization, so
            // every read returns the same instance. The compiler captures the property name
            // "SaveAsNewDesignOption" as the instance's name. Because this member is a property
            // and not a field, Parse reaches it through its property fallback.
            get; 
        } = new UICommunicationType();

        /// <summary>
        /// Communication to indicate a save As operation
        /// </summary>
        public static readonly UICommunicationType SaveAsProject = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the user has requested a
        /// restart of the application.
        /// </summary>
        public static readonly UICommunicationType RestartApplicationRequested = new UICommunicationType();

        /// <summary>
        /// Event to indicate that we are showing a full dialog that should obscure
        /// all other parts of the application.
        /// </summary>
        public static readonly UICommunicationType ShowingModalDialog = new UICommunicationType();

        /// <summary>
        /// Event that indicates that CCX live channel change is about to start.
        /// </summary>
        public static readonly UICommunicationType CcxLiveChannelChangeStarted = new UICommunicationType();

        /// <summary>
        /// Event that indicates that CCX live channel change just finished.
        /// </summary>
        public static readonly UICommunicationType CcxLiveChannelChangeFinished = new UICommunicationType();

        /// <summary>
        /// Event that indicates that provisioning processors started.
        /// </summary>
        public static readonly UICommunicationType ProvisioningProcessorsStarted = new UICommunicationType();

        /// <summary>
        /// Event that indicates that provisioning processors ended.
        /// </summary>
        public static readonly UICommunicationType ProvisioningProcessorsEnded = new UICommunicationType();

        /// <summary>
        /// Event that indicates that a project save just started.
        /// </summary>
        public static readonly UICommunicationType ProjectSaving = new UICommunicationType();

        /// <summary>
        /// Event to indicate that a full screen dialog request is over.
        /// </summary>
        public static readonly UICommunicationType ClearModalDialog = new UICommunicationType();

        /// <summary>
        /// Event to indicate the device properties modal dialog is closed
        /// </summary>
        public static readonly UICommunicationType DevicePropertiesModalDialogClosed = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the application is closed.
        /// </summary>
        public static readonly UICommunicationType ApplicationClosed = new UICommunicationType();

        /// <summary>
        /// Event to indicate that UpdateDeviceFirmwareCommand can evaluate
        /// </summary>
        public static readonly UICommunicationType ReevaluateCanDeviceOSUpdate = new UICommunicationType();

        /// <summary>
        /// Event to indicate that all Windows are disabled because the application is in addressing mode.
        /// </summary>
        public static readonly UICommunicationType SetIsApplicationInAddressingMode = new UICommunicationType();

        /// <summary>
        /// Event to indicate that  UpdateDeviceFirmwareViewModel should get reset.
        /// </summary>
        public static readonly UICommunicationType ResetUpdateDeviceFirmwareViewModel = new UICommunicationType();

        /// <summary>
        /// Event to allow child windows to clear their View Models collection with DeviceFirmwareUpdateType
        /// </summary>
        public static readonly UICommunicationType ClearDeviceFirmwareUpdateTypeCollection = new UICommunicationType();

        /// <summary>
        /// Event to allow child windows to check whether UpdateFirmwareView is loaded.
        /// </summary>
        public static readonly UICommunicationType SetIsLoaded = new UICommunicationType();

        /// <summary>
        /// Event to allow to add deviceclass in View Models collection with DeviceFirmwareUpdateType
        /// </summary>
        public static readonly UICommunicationType AddDeviceClassToDeviceFirmwareUpdateTypeCollection = new UICommunicationType();

        /// <summary>
        /// Event to allow child windows to set MinimizeFirmwareUpdateButtonVisibility and UpdateFirmwareButtonVisibility Property
        /// </summary>
        public static readonly UICommunicationType SetOverlapAllowsMinimizeAndUpdateDeviceFirmwareVisibility = new UICommunicationType();

        /// <summary>
        /// Event to indicate that remote limit set dialog opens.
        /// </summary>
        public static readonly UICommunicationType OpenRemoteLimitSetDialog = new UICommunicationType();

        /// <summary>
        /// Event to indicate that a device responded to a LIMIT CMD query.
        /// </summary>
        public static readonly UICommunicationType DeviceResponded = new UICommunicationType();

        /// <summary>
        /// Event to indicate that a device did not respond to a LIMIT CMD query.
        /// </summary>
        public static readonly UICommunicationType DeviceDidNotRespond = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the shade lift open limit mode is now set in the UI.
        /// </summary>
        public static readonly UICommunicationType ShadeLiftOpenLimitSet = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the shade tilt open limit mode is now set in the UI.
        /// </summary>
        public static readonly UICommunicationType ShadeTiltOpenLimitSet = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the shade lift close limit mode is now set in the UI.
        /// </summary>
        public static readonly UICommunicationType ShadeLiftCloseLimitSet = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the shade tilt close limit mode is now set in the UI.
        /// </summary>
        public static readonly UICommunicationType ShadeTiltCloseLimitSet = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the shade tilt limits around the horizontal reference are now set in the UI.
        /// </summary>
        public static readonly UICommunicationType ShadeTiltLimitsAroundHorizontalReferenceSet = new UICommunicationType();

        /// <summary>
        /// Event to notify a remote limit set failure occurred.
        /// </summary>
        public static readonly UICommunicationType RemoteLimitSetFailed = new UICommunicationType();

        /// <summary>
        /// Event to notify ping device command timed out.
        /// </summary>
        public static readonly UICommunicationType PingDeviceCommandTimeOut = new UICommunicationType();

        /// <summary>
        /// Event to notify remote limit set mode command timed out.
        /// </summary>
        public static readonly UICommunicationType RemoteLimitSetModeCommandTimeOut = new UICommunicationType();

        /// <summary>
        /// Event to notify remote limit set mode timed out.
        /// </summary>
        public static readonly UICommunicationType RemoteLimitSetModeTimeOut = new UICommunicationType();

        /// <summary>
        /// Event to indicates that user wants to enter remote limit set mode
        /// </summary>
        public static readonly UICommunicationType EnterRemoteLimitSetMode = new UICommunicationType();

        /// <summary>
        /// Event to indicate system is not GUI programmed.
        /// </summary>
        public static readonly UICommunicationType SystemNotGUIProgrammed = new UICommunicationType();

        /// <summary>
        /// Event to indicate that a modeless dialog is closing.
        /// </summary>
        public static readonly UICommunicationType ClosingModelessDialog = new UICommunicationType();

        /// <summary>
        /// Event to indicate that modal dialog closing is cancelled.
        /// </summary>
        public static readonly UICommunicationType CancelClosingDialog = new UICommunicationType();

        /// <summary>
        /// Event raised to rename project instead of save as 
        /// and make a new project if project is in Place
        /// </summary>
        public static readonly UICommunicationType RenameOrCreateNewProject = new UICommunicationType();

        /// <summary>
        /// Event to indicates that user wants to open application notes.
        /// </summary>
        public static readonly UICommunicationType OpenApplicationNotes = new UICommunicationType();
        
        /// <summary>
        /// Event raised to open backup to cloud 
        /// </summary>
        public static readonly UICommunicationType OpenBackupToCloudWindow = new UICommunicationType();

        /// <summary>
        /// Event to indicates that user wants to open quote window.
        /// </summary>
        public static readonly UICommunicationType OpenQuoteWindow = new UICommunicationType();

        /// <summary>
        /// Event to indicates that user tries to close application notes.
        /// </summary>
        public static readonly UICommunicationType CloseApplicationNotes = new UICommunicationType();

        /// <summary>
        /// Event will be raised if the clipboard is modified.
        /// </summary>
        public static readonly UICommunicationType OnClipboardChanged = new UICommunicationType();

        /// <summary>
        /// Event will be raised if the clipboard needs to be cleared.
        /// </summary>
        public static readonly UICommunicationType ClearClipboard = new UICommunicationType();

        /// <summary>
        /// Event will be raised to let the SpecificationViewModel, to update the report refresh status.
        /// </summary>
        public static readonly UICommunicationType UpdateReportRefreshStatus = new UICommunicationType();

        /// <summary>
        /// Event will be raised from SpecificationSvcSetup when BOM report is refreshed properly before getting the generated information.
        /// </summary>
        public static readonly UICommunicationType BOMReportRefreshed = new UICommunicationType();

        /// <summary>
        /// Event to report the download state of spec sheets
        /// </summary>
        public static readonly UICommunicationType SpecSheetsDownloadState = new UICommunicationType();

        /// <summary>
        /// Event will be raised if the Terminate Step is selected.
        /// </summary>
        public static readonly UICommunicationType SequenceTerminateStepSelected = new UICommunicationType();

        /// <summary>
        /// Event to indicate that shade wiggle error occured.
        /// </summary>
        public static readonly UICommunicationType QEDShadeWiggleErrorOccured = new UICommunicationType();

        /// <summary>
        /// Event to indicate that OQT export is ongoing for two way and three way
        /// </summary>
        public static readonly UICommunicationType ExportToOQTInProcess = new UICommunicationType();

        /// <summary>
        /// Event to indicates that application needs to restart after document template is generated.
        /// </summary>
        public static readonly UICommunicationType ApplicationRestartAfterTemplateGeneration = new UICommunicationType();

        /// <summary>
        /// Event to indicate that BOM report is pre-refreshing
        /// </summary>
        public static readonly UICommunicationType PreRefreshReport = new UICommunicationType();

        /// <summary>
        /// Event to update available report list
        /// </summary>
        public static readonly UICommunicationType UpdateAvailableReportList = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the as built wizard should be opened.
        /// </summary>
        public static readonly UICommunicationType OpenAsBuiltWizard = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the as built wizard should be closed.
        /// </summary>
        public static readonly UICommunicationType CloseAsBuiltWizard = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the athena migration wizard should be opened.
        /// </summary>
        public static readonly UICommunicationType OpenAthenaMigrationWizard = new UICommunicationType();
        /// <summary>
        /// Event to indicate that the dialog should be closed and the project database opened.
        /// </summary>
        public static readonly UICommunicationType CloseDialogAndOpenProjectDatabase = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the athena migration wizard should be closed.
        /// </summary>
        public static readonly UICommunicationType CloseAthenaMigrationWizardDialog = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the project should be saved to a temp location
        /// </summary>
        public static readonly UICommunicationType SaveProjectToTempLocation = new UICommunicationType();

        /// <summary>
        /// global key for graphical area
        /// </summary>
        public static readonly UICommunicationType HandleGlobalKeyDown = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the graphical area is copied with Ctrl drag
        /// </summary>
        public static readonly UICommunicationType GraphicalAreaCopied = new UICommunicationType();

        /// <summary>
        /// Communication to close all callup popups
        /// </summary>
        public static readonly UICommunicationType CloseCallOutPopups = new UICommunicationType();

        ///<summary>
        ///Communication to indicate popup commit
        ///</summary>
        public static readonly UICommunicationType CommitCallOutPopup = new UICommunicationType();

        /// <summary>
        /// Event to indicate that Telnet login screen should be updated
        /// </summary>
        public static readonly UICommunicationType UpdateTelnetLoginSceen = new UICommunicationType();

        /// <summary>
        /// Event to indicate that error occurred in floor plan creation
        /// </summary>
        public static readonly UICommunicationType FloorPlanCreationError = new UICommunicationType();

        /// <summary>
        /// Event to indicate that property is updated
        /// </summary>
        public static readonly UICommunicationType PropertyUpdate = new UICommunicationType();

        /// <summary>
        /// Event to indicate the refresh the webview content 
        /// </summary>
        public static readonly UICommunicationType RefreshProjectMigrationInformationView = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the user want to convert database to hydra
        /// </summary>
        public static readonly UICommunicationType ConvertDatabaseToHydraUserConfirmation = new UICommunicationType();

        /// <summary>
        /// Communication to indicate support file dialog to open
        /// </summary>
        public static readonly UICommunicationType OpenSupportFileDialog = new UICommunicationType();

        /// <summary>
        /// Communication to indicate on prem package dialog to open
        /// </summary>
        public static readonly UICommunicationType OpenOnPremPackageDialog = new UICommunicationType();

        /// <summary>
        /// Communication to indicate XC bulk operation requested
        /// </summary>
        public static readonly UICommunicationType XCBulkOperationRequested = new UICommunicationType();

        /// <summary>
        /// Communication to indicate XC bulk operation dialog to open
        /// </summary>
        public static readonly UICommunicationType OpenXCBulkOperationDialog = new UICommunicationType();

        /// <summary>
        /// Communication to indicate support dialog to open
        /// </summary>
        public static readonly UICommunicationType OpenSupportDialog = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the restore from cloud wizard should be opened.
        /// </summary>
        public static readonly UICommunicationType OpenRestoreFromCloudWindow = new UICommunicationType();

        /// <summary>
        /// Event to indicate that support tool configuration is to be reset
        /// </summary>
        public static readonly UICommunicationType ResetSupportToolConfiguration = new UICommunicationType();

        /// <summary>
        /// Event To indicate that Set Device Auto Firmware Upgrade Schedulely should be showen
        /// </summary>
        public static readonly UICommunicationType SetDeviceAutoFirmwareUpgradeSchedule = new UICommunicationType();

        /// <summary>
        /// UI Communication open about otpion popup
        /// </summary>
        public static readonly UICommunicationType OpenAboutDialog = new UICommunicationType();

        /// <summary>
        /// Communication to open the phase control dialog during migration of projects ADV to Hydra
        /// </summary>
        public static readonly UICommunicationType OpenPhaseControlSelector = new UICommunicationType();

        /// <summary>
        /// Event to indicate that the user's mouse was pressed down or released and passes it back to the caller
        /// </summary>
        public static readonly UICommunicationType MouseEvent = new UICommunicationType();

        /// <summary>
        /// Communication to indicate theme changed event
        /// </summary>
        public static readonly UICommunicationType RefreshedThemeEvent = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that the notification banner show or hide
        /// </summary>
        public static UICommunicationType NotificationBannerHideShow
        {
            // Like SaveAsNewDesignOption, this get-only property returns one instance created at
            // type initialization and named "NotificationBannerHideShow", and Parse finds it
            // by that name through its property fallback after GetField finds no field.
            get; 
        } = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that the notification center show or hide
        /// </summary>
        public static UICommunicationType NotificationCenterHideShow
        {
            // Same pattern: one instance named "NotificationCenterHideShow", readable through the
            // property and found by Parse's property fallback.
            get; 
        } = new UICommunicationType();

        /// <summary>
        /// Event to indicate product selection screen should be shown
        /// </summary>
        public static readonly UICommunicationType OpenProductSelectionScreen = new UICommunicationType();

        /// <summary>
        /// Communication to indicate toggle between place first and legacy options 
        /// </summary>
        public static readonly UICommunicationType SwitchBetweenLegacyAndPlaceFirstMode = new UICommunicationType();

        /// <summary>
        /// Communication to indicate a new application is to be installed
        /// </summary>
        public static readonly UICommunicationType InstallNewApplication = new UICommunicationType();

        /// <summary>
        /// Communication to indicate  a refresh place screen command
        /// </summary>
        public static readonly UICommunicationType RefreshPlaceScreen = new UICommunicationType();

        /// <summary>
        /// Communication to to set source for webview
        /// </summary>
        public static readonly UICommunicationType SetSourceUrl = new UICommunicationType();

        /// <summary>
        /// Communication to show the places
        /// </summary>
        public static readonly UICommunicationType ShowPlaces = new UICommunicationType();

        /// <summary>
        /// Communication to notify the webview that the theme has changed
        /// </summary>
        public static readonly UICommunicationType WebviewThemeChange = new UICommunicationType();

        /// <summary>
        /// Communication to indicates that user wants to logout.
        /// </summary>
        public static readonly UICommunicationType Logout = new UICommunicationType();

        /// <summary>
        /// Communication to to set setting processor collection used to populate selection in webview
        /// </summary>
        public static readonly UICommunicationType SetProcessorSystems = new UICommunicationType();

        /// <summary>
        /// Communication to to reset setting processor collection used to populate selection in webview
        /// </summary>
        public static readonly UICommunicationType ResetProcessorSystems = new UICommunicationType();

        /// <summary>
        /// Communication to workflow type selected
        /// </summary>
        public static readonly UICommunicationType WorkflowTypeSelected = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that the before project wizard for legacy db should be opened.
        /// </summary>
        public static readonly UICommunicationType BeforeProjectWizardOpenedForOldDB = new UICommunicationType();
        
        /// <summary>
        /// Communication to indicate that the CCX Channel Selection should be opened.
        /// </summary>
        public static readonly UICommunicationType OpenCCXChannelSelection = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that the project wizard for legacy db should be opened.
        /// </summary>
        public static readonly UICommunicationType ProjectWizardOpenedForOldDB = new UICommunicationType();

        /// <summary>
        /// Communication to indicate project wizard should be reset.
        /// </summary>
        public static readonly UICommunicationType ProjectWizardReset = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that the Application is new installed, it should be restart.
        /// </summary>
        public static readonly UICommunicationType RelaunchAfterAppUpdate = new UICommunicationType();
        /// <summary>
        /// Communication to indicates that shell contents are being rendered
        /// </summary>
        public static readonly UICommunicationType ShellContentRendered = new UICommunicationType();

        /// <summary>
        /// Communication to indicate that Troubleshooting hyper link is opened
        /// </summary>
        public static readonly UICommunicationType TroubleshootingLinkOpened = new UICommunicationType();
        /// <summary>
        /// Communication to indicate that engraving data is lost after device firmware update
        /// </summary>
        public static readonly UICommunicationType EngravingDataLost = new UICommunicationType();

        /// <summary>
        /// Communication indicates that checking device firmware is started.
        /// </summary>
        public static readonly UICommunicationType CheckingDeviceFirmwareStarted = new UICommunicationType();

        /// <summary>
        /// Communication indicates that checking device firmware is ended.
        /// </summary>
        public static readonly UICommunicationType CheckingDeviceFirmwareEnded = new UICommunicationType();
    }

    /// <summary>
    ///
    /// The UIEventArgs class is an extended client-event argument class.
    ///
    /// </summary>
    public class UIEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Constructor which accepts the related UI context.
        /// </summary>
        public UIEventArgs(UIContext uiContext, T data)
        {
            // Both values are stored once, and UIContext and Data are get-only, so a handler
            // cannot replace the payload reference, although it can still change a mutable payload
            // object through it.
            UIContext = uiContext;
            // Data is stored as passed with no null check, so a null payload stays null and
            // ToString hands it on unchanged.
            Data = data;
        }

        /// <summary>
        /// Returns the UI context related to the event.
        /// </summary>
        public UIContext UIContext { get; }

        /// <summary>
        /// Any event data.
        /// </summary>
        public T Data { get; }

        /// <summary>
        /// Some events may periodically be raised to handlers
        /// that are simply listening for an event.  Not all handlers may
        /// be interested in the event (so we don't make this a
        /// typed eventhandler).  This property is used to denote
        /// whether the event should be handled, allowing us to
        /// short-circuit the processing.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// To string override.
        /// </summary>
        public override string ToString()
        {
            // Produces "[" plus the context text plus "] Args: " plus the payload text, with both
            // texts coming from DebugUtilities.ToDebugString. Casting Data to object makes the
            // call bind with an object argument whatever T is, which boxes a value-type payload.
            // The Cancel flag is not part of the output.
            return "[" + DebugUtilities.ToDebugString(UIContext) + "] Args: " + DebugUtilities.ToDebugString((object)Data);
        }
    }

    /// <summary>
    /// Fixes the payload type to object, so events with arbitrary data share one base class,
    /// including the object[] that the params constructor of UICommunicationEventArgs packs.
    /// </summary>
    public class UIEventArgs : UIEventArgs<Object>
    {
        /// <summary>
        /// Only forwards both arguments; it adds no state or behavior.
        /// </summary>
        public UIEventArgs(UIContext uiContext, object data) : base(uiContext, data)
        {
        }
    }
}
