/*
 * Declares a closed set of named notification values that screens can pass to one another. Each
 * value is a single shared instance of a type derived from UICommunicationType. Every instance is
 * built by the private constructor, which uses CallerMemberName, so the compiler passes the
 * declaring field's or property's own name to the base constructor as the identifier. All
 * instances are created together, in declaration order, when the type is initialized. Beyond that,
 * the declarations carry no payload, no ordering and no links between entries; they only supply
 * distinct, named objects.
 */
using System.Runtime.CompilerServices;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Sealed and given only a private constructor, so the members declared inside it are the only
    /// instances of this exact type that can exist. Code elsewhere can hold, compare and pass them,
    /// but it cannot create new ones or subclass the type to add more. A new notification kind is
    /// added by declaring another static member in this class.
    /// </summary>
    public sealed class QuantumResiUICommunicationType : UICommunicationType
    {
        /// <summary>
        /// CallerMemberName makes the compiler supply the name of the member whose initializer
        /// makes the call, so none of the entries below pass an argument. For example, the
        /// OpenDevicePicker initializer compiles to a call with "OpenDevicePicker", and that string
        /// goes straight to base(name). The null default is used only if the compiler has no caller
        /// name to put in. An explicit argument would replace the compiler's value, and no entry
        /// here gives one.
        /// </summary>
        private QuantumResiUICommunicationType([CallerMemberName] string name = null) : base(name)
        {
        }

        /// <summary>
        /// Static initializers run in textual order when the type is initialized, so this is the
        /// first instance built and each later line adds one more. Every entry gets its own object,
        /// and no two entries share one. Because the identifier comes from the member name rather
        /// than from the position, lines can be reordered or inserted anywhere without changing any
        /// identifier.
        /// </summary>
        public static readonly QuantumResiUICommunicationType OpenDevicePicker = new QuantumResiUICommunicationType();
        /// <summary>
        /// Opening and closing are declared as two separate values. Nothing in this type ties them
        /// together or requires one to follow the other, so any pairing is up to the code that
        /// sends and handles them.
        /// </summary>
        public static readonly QuantumResiUICommunicationType CloseDevicePicker = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LeftNavExpandCollapseStateChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleLoadViews = new QuantumResiUICommunicationType();
        /// <summary>
        /// A plural name still means a single instance. The value holds nothing but its name, so it
        /// cannot on its own tell one kind of transfer event from another.
        /// </summary>
        public static readonly QuantumResiUICommunicationType TransferEvents = new QuantumResiUICommunicationType();
        /// <summary>
        /// The identifier string matches the member name character for character, case included.
        /// Here the string passed to the base constructor is "ProceedToSyncEvent", suffix and all.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ProceedToSyncEvent = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenTransferOutputPopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SetNetworkWriterLoggingMode = new QuantumResiUICommunicationType();
        /// <summary>
        /// Set-prefixed entries name a value to apply, but the instance stores no value. Whatever
        /// is to be set is not held anywhere in this type.
        /// </summary>
        public static readonly QuantumResiUICommunicationType SetTransferInput = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AssignMoveLoadSet = new QuantumResiUICommunicationType();
        /// <summary>
        /// Announcement-style names such as this one sit beside command-style names in the same
        /// set, with no marker telling them apart. The type draws no line between a request and a
        /// report; both are plain named instances reached the same way.
        /// </summary>
        public static readonly QuantumResiUICommunicationType PublishProcessorSystemImageInformation = new QuantumResiUICommunicationType();
        /// <summary>
        /// The processor firmware upgrade entries in this stretch are independent values. Their
        /// declaration order is not a sequence the type enforces. The wizard-closed and
        /// upgrade-completed entries further down are likewise declared apart from the open and
        /// start entries here.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ProcessorFirmwareUpgrade = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenProcessorFirmwareUpgradeWizard = new QuantumResiUICommunicationType();
        /// <summary>
        /// A name describing a result still carries no result data in this type. Each use refers to
        /// the same object created once during type initialization.
        /// </summary>
        public static readonly QuantumResiUICommunicationType FirmwareQueryResult = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseProcessorFirmwareUpgradeWizard = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartProcessorFirmwareUpgrade = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshPegasusFirmwareVersion = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CheckForPegasusDeviceFirmware = new QuantumResiUICommunicationType();
        /// <summary>
        /// Cancel entries are ordinary values like the rest. Declaring one does not by itself stop
        /// anything; it only gives code a distinct name to send.
        /// </summary>
        public static readonly QuantumResiUICommunicationType CancelFirmwareReadQuery = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RaiseCanUpgradeProcessorFirmware = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RaiseCanCheckForPegasusFirmwareVersion = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FirmwareUpgradeViewStateChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FirmwareFileDownloadEvent = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ActivationEvents = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AfterEnteringAddressingMode = new QuantumResiUICommunicationType();
        /// <summary>
        /// ProcessorsRefreshed here and the refresh-requested entry much further down are two
        /// separate instances with two different names. The shared wording gives them no link in
        /// this type.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ProcessorsRefreshed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SerialNumberManualEntry = new QuantumResiUICommunicationType();
        /// <summary>
        /// Closed and Completed are two instances with two different names, and nothing here makes
        /// one stand for the other.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ProcessorFirmwareUpgradeWizardClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorFirmwareUpgradeCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LinkNodeChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// This is the first of several BringNew…IntoView entries; the later ones cover particular
        /// item kinds. Each is its own instance, so this general one is not a parent of the
        /// specific ones and does not match them.
        /// </summary>
        public static readonly QuantumResiUICommunicationType BringNewItemIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BeforeProcessorSystemChange = new QuantumResiUICommunicationType();
        /// <summary>
        /// Report entries are spread through the list rather than grouped: refresh, show, close,
        /// cancel-refresh, print and the various refreshed notices sit far apart. Grouping them in
        /// the source would change no identifier, because each one is named by its member and not
        /// by its place.
        /// </summary>
        public static readonly QuantumResiUICommunicationType RefreshBOMReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShowReport = new QuantumResiUICommunicationType();
        /// <summary>
        /// WizardPageSelected here and SelectWizardPage much further down use the same words in a
        /// different order, which makes them two different identifiers.
        /// </summary>
        public static readonly QuantumResiUICommunicationType WizardPageSelected = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType WizardFinished = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LineItemsViewExpanded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceLocationViewExpanded = new QuantumResiUICommunicationType();
        /// <summary>
        /// Despite the numeric wording, no percentage is stored. The instance is only the name
        /// "LoadBoostPercentageUpdated".
        /// </summary>
        public static readonly QuantumResiUICommunicationType LoadBoostPercentageUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LoadScheduleReportRefreshed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectInformationReportRefreshed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ModularPanelSlotClicked = new QuantumResiUICommunicationType();
        /// <summary>
        /// The three ReportParams entries differ only by suffix. As identifiers they are three
        /// unrelated strings, so to this type the longer two are not variants of the first.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ReportParamsChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ReportParamsWithStartingPageNumberChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ReportParamsWithPrintPageNumbersChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceLocationPropertiesPopupClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ReportRefreshInProgressChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectPropertiesPopupClosed = new QuantumResiUICommunicationType();
        /// <summary>
        /// This is one of several Selected…Changed entries, along with the city, voltage and
        /// alternate-voltage entries declared later. Each is a separate instance, and none of them
        /// carries the selection it refers to.
        /// </summary>
        public static readonly QuantumResiUICommunicationType SelectedCountryChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CustomEngravingSelected = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SensorModelNumberChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceHeardEvents = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewShadeIntoView = new QuantumResiUICommunicationType();
        /// <summary>
        /// Before-prefixed entries such as this one name a moment ahead of a change. The type
        /// offers no way to cancel or reorder anything, so any such behaviour lies with the code
        /// that sends and handles the value.
        /// </summary>
        public static readonly QuantumResiUICommunicationType BeforeTabChange = new QuantumResiUICommunicationType();
        /// <summary>
        /// The identifier is this exact spelling. Renaming the member for any reason changes the
        /// string the compiler passes to the base constructor, so the member and its identifier
        /// always change together and cannot drift apart.
        /// </summary>
        public static readonly QuantumResiUICommunicationType BringNewSwithLegIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewFixtureScheduleIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewShadeFixtureIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewZoneIntoView = new QuantumResiUICommunicationType();
        /// <summary>
        /// Input-driven names sit in the same set as workflow names. The type ties no value to a
        /// key or a control; it only supplies the name.
        /// </summary>
        public static readonly QuantumResiUICommunicationType EscapeKeyPress = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EngravingSlotSelectionChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ButtonEngravingSlotSelectionChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BeforeActionSelectorChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringVariableStateIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DevicePickerLoaded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectFirstItemOnPowerAssignmentTab = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleShadeView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteSpecialPopupClosed = new QuantumResiUICommunicationType();
        /// <summary>
        /// The cut, copy and paste entries and the paste-special popup entries are all separate
        /// instances. Opened, closed and show are three names, not three states of one object,
        /// because this type stores nothing that could change.
        /// </summary>
        public static readonly QuantumResiUICommunicationType PasteSpecialArea = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteSpecialPopupOpened = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DynamicKeypadStartupPageUpdateRequest = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteSpecialDeviceLocation = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteSpecialDeviceLocationPopupOpened = new QuantumResiUICommunicationType();
        /// <summary>
        /// CutObject, CopyObject and PasteObject are consecutive but independent. Removing one
        /// would not affect the others' identifiers, because none of the names is derived from a
        /// neighbour or a position.
        /// </summary>
        public static readonly QuantumResiUICommunicationType CutObject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CopyObject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteObject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShowPasteSpecialPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewTelnetPortIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TweaksSynced = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CancelRefreshReport = new QuantumResiUICommunicationType();
        /// <summary>
        /// Entering, entered, exit and failed-entering are four distinct values for one mode. This
        /// type keeps no record of the current mode, so it does not track which of them was sent
        /// last.
        /// </summary>
        public static readonly QuantumResiUICommunicationType EnteringRealTimeEditMode = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EnteredRealTimeEditMode = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ExitRealTimeEditMode = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FailedEnteringRealTimeEditMode = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorNotRespondingInRealTimeMode = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LinkNotIdle = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteDeviceCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteEnclosureDeviceCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TerminalWindowOpening = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType MoveSystemClusterOpening = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType MoveSystemClusterClosing = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TerminalWindowClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ZoneMoved = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseDKPUpgradeTool = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType UnAssignSensorOnMultipleDevices = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenRemoteIHADialog = new QuantumResiUICommunicationType();
        /// <summary>
        /// Responded, did-not-respond and command-timeout are three separate values. The type does
        /// not make them mutually exclusive; any such rule is kept by the code that raises them.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ShadeResponded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeDidNotRespond = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PingShadeCommandTimeOut = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ActivatedShadeStateChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// The non-default, default and general settings-saved entries are three names. Nothing in
        /// this type sends one in place of another or implies one from another.
        /// </summary>
        public static readonly QuantumResiUICommunicationType NonDefaultIHASettingsSaved = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DefaultIHASettingsSaved = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType IHASettingsSaved = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectStatusChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ExtractionWindowOpening = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType VerifyBallastCommunicationWindowOpening = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AdvanceBallastAddressing = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RemoteConnectionRequested = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PicoModelNumberChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// This completion entry is declared earlier than its matching start entry further down.
        /// Declaration order only sets the order in which instances are created during type
        /// initialization; it implies nothing about the order in which the values are used.
        /// </summary>
        public static readonly QuantumResiUICommunicationType DatabaseExtractionComplete = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceLocationPropertiesPopupOpening = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TopNavExpandCollapseChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ConversionFailedDueToDBConflict = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceActivationStatusChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ActivationModeEntered = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ChangeActivationScreenLinkByLink = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ChangeActivationScreenAppBasedActivation = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DatabaseExtractionStart = new QuantumResiUICommunicationType();
        /// <summary>
        /// A verb-style name such as this one is still only a name. No device data or factory is
        /// attached to the instance.
        /// </summary>
        public static readonly QuantumResiUICommunicationType AddNewDevice = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectSaveForSupportFile = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CustomerSupportFile = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ReLoadDevicePicker = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartProcessingEngravingOrder = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CancelProcessingEngravingOrder = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PrintReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartPrintToPdf = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartProcessingEngravingReportPrint = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PrintToPDFCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType NewPowerSupplyAdded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpeningFirmwareUpgradeDialog = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceCollectionsOnLinkChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenMailErrorDialog = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaTemplatesCollectionChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SaveAreaTemplate = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EmergencyLoadAssignedOnDevice = new QuantumResiUICommunicationType();
        /// <summary>
        /// Started and finished appear here, while the matching start-request entry is declared a
        /// few lines below. Each name is its own instance regardless of where it sits.
        /// </summary>
        public static readonly QuantumResiUICommunicationType AreaValidationForAreaTemplateStarted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaValidationForAreaTemplateFinished = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PasteAreaCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceAssignedOnLink = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FaceplateStyleChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartAreaValidationForAreaTemplate = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseMoveAssignLoadsPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectOptionsSettingsModeChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectSettingsImported = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FilterCriteriaChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseAssignmentViewPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AssignSelectedItems = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AutoCreateLoadChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleVingcardSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AdvancedConditionalPresetEdit = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceBackLightIntensityPreferenceChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceBackLightIntensityAndSoundPreferenceChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectPropertiesOpened = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedCityChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedVoltageChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ControlStationDeleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EngravingManagerWizardViewUnloaded = new QuantumResiUICommunicationType();
        /// <summary>
        /// The start-initialization entry and the initialized entry after it form a
        /// request-and-result pair by name only. No state in this type links them.
        /// </summary>
        public static readonly QuantumResiUICommunicationType StartDevicePickerInitialization = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DevicePickerInitialized = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType UpdateAssignmentPopupTargetAssignmentType = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ItemAssignedSuccessfully = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ItemUnassignedSuccessfully = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshWhereProgramming = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedRFProductFrequencyChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleGrafikEyeSupport = new QuantumResiUICommunicationType();
        /// <summary>
        /// Even a short, generic name like this becomes a full identifier, here "QuickEntry".
        /// Member names must be unique within the class, which makes every identifier produced by
        /// this type distinct.
        /// </summary>
        public static readonly QuantumResiUICommunicationType QuickEntry = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StartDaylightCalibration = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DaylightingCalibrationWizardPagePropertyChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CommunicationModePropertyChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleQEDShadeSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RunAuditRules = new QuantumResiUICommunicationType();
        /// <summary>
        /// One value is named for two outcomes. Since it carries nothing but its name, it cannot by
        /// itself say which of the two happened.
        /// </summary>
        public static readonly QuantumResiUICommunicationType InitiatingOrAbortingTransfer = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EngravingOrderPlaced = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleHWIKeypadsSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleGRXandGXISupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LegacyDeviceBucketAdded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PrintToPDFInteractiveEngravingReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenEngravingSelectorPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseEngravingSelectorPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ManageProjectColorSelectionView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshTargetAssignmentTypeForDevice = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InteractiveViewPrintedToPDF = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LoginSuccessful = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LoginUnsuccessful = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenOfflineServerModeProject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType UpdateDevicePickerForFaceplateStyleChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType GlassFaceplateChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// CircuitSelectorPanel and the CircuitSelectorPanelVisible entry declared later are two
        /// different identifiers. The shared prefix has no meaning to the type.
        /// </summary>
        public static readonly QuantumResiUICommunicationType CircuitSelectorPanel = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorStatusChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SwitchLinkAssignedItemsView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedAlternateVoltageChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// ViewTransitionComplete is declared just before ViewTransitionStarted. As with the other
        /// pairs, that order affects only when each instance is created.
        /// </summary>
        public static readonly QuantumResiUICommunicationType SwitchApplicationView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ViewTransitionComplete = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ViewTransitionStarted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DevicePickerDeviceListChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType IntegrationCommandSetChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InteractiveViewStartedPrintingToPDF = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeAdded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenVerifyDimmerLowEndDialog = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewLedFixtureScheduleIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenAssignmentViewPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType WORDDevicesTimerCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshAreaCollectionView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedFloorPlanChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaSelectedFromTemplatePalette = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaSelectedFromAreaSearchBox = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeSelectedFromTemplatePalette = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LocateUnassignedDevice = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaTemplateValidityChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AddBlankCanvasCreated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenDevicePickerForCanvasView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType NewGraphicalItemCreated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OnPasteSchedulesCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ContentViewLoaded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FloorPlanImageChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// This entry is a separate name from FloorPlanImageChanged just above it. A check against
        /// one does not match the other.
        /// </summary>
        public static readonly QuantumResiUICommunicationType FloorPlanImageChangedOnDuplicateOfFloor = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FixtureTypeChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TimeclockEventExecutionDatesUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ClearSelectedDates = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShowAddSensorModeView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectTTapView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShowEditSensorModesView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProceedForTransferWhenHWILinkIsLocked = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectSettingsExporting = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SubmitProjectDetail = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PublishOnly = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenReplaceWithPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenShowInCompatibleDevicePopup = new QuantumResiUICommunicationType();
        /// <summary>
        /// Though named like a question, the instance holds no boolean or answer, only the string
        /// "CanSaveProject".
        /// </summary>
        public static readonly QuantumResiUICommunicationType CanSaveProject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenEditPanelPropertiesPopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenResiEditPanelPropertiesPopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleHospitalityDeviceSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ImportFloorPlan = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ScaleFloorPlanOnboardingPopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaShapeAdded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AreaAssociated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectWizardPage = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectProgramHyperionTab = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PalladiomBacklightIntensityPreferenceChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PalladiomStatusIntensityPreferenceChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshSensorDataLoggingDetails = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CustomKeypadFamilyGroupTypeChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// The success and failure outcomes of the same mode are declared as two values with
        /// different leading verbs. Nothing here links them or prevents both from being used.
        /// </summary>
        public static readonly QuantumResiUICommunicationType EnableButtonsOnEnterRemoteLimitSetModeSuccess = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DisableButtonsOnEnterRemoteLimitSetModeFails = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LicensesAndServicesSelected = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseHyperionSettingsPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BACnetReportEnabled = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CircuitSelectorPanelVisible = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType MyRoomSettingsEnabled = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectSharedScene = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ApplySharedScene = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FixtureScheduleViewClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeTemplatesViewClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InitializeShadeValidationDetailPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DevicePaletteWarning = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EditAreaTemplate = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleHospitalityDeviceSupportForNewProject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProjectWizardOpenedForNewDB = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DevicesAutoAssignedOnStandaloneQSLink = new QuantumResiUICommunicationType();
        /// <summary>
        /// Status-change names such as this one carry no status. The instance is created once and
        /// is the same object each time it is referenced.
        /// </summary>
        public static readonly QuantumResiUICommunicationType TransferComponentStatusChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PrepareProjectPropertiesWizard = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleMyRoomPrimeTransfer = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ApplyNonStandatrdEngravingOption = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FetchSensorStatus = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorsRefreshRequested = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ActivateActionChangeRequested = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ApplicationTabChageRequested = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FetchDeviceStatus = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PresenceDetectionProgrammingCriteriaTimeChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PresenceDetectionProgrammingCriteriaTimeStandardChange = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectedStatusForClearConnectDevices = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CheckSubsystemWithProcessors = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType FetchBallastStatus = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SwitchToCanvasViewRequested = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ReadBallastValuesFromDaliLoop = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BallastValuesFetchedFromDaliLoop = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeviceDataUpdating = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshExtractDaliParametersDetails = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LinkAssignmentsDeleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenLinkAndDeviceTypeSelectionPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenFirmwareUpgradeProgressPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ChannelUpdate = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType TogglePalladiumThermostatSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ToggleDPMDaliSupport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EnableDisbaleLeftBallastActivationScreen = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpeningFirmwareUpgradeProgressDialog = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DeactivateConnectBridge = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType VerifyBallastWiring = new QuantumResiUICommunicationType();
        /// <summary>
        /// Even a single-word name like this is only a notification value. Declaring it performs no
        /// action; it only provides the identifier "Restart".
        /// </summary>
        public static readonly QuantumResiUICommunicationType Restart = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenCurrentQAdminFilePopup = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType BallastStateChanging = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DALIParametersExportCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RefreshDevices = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType BringNewWhiteTuningFixtureScheduleIntoView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InitializeColorPicker = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InitializeWarningPopUp = new QuantumResiUICommunicationType();
        /// <summary>
        /// The two Register… entries are plain values like the others. Any registration they name
        /// happens in the code that handles them, not in this type.
        /// </summary>
        public static readonly QuantumResiUICommunicationType RegisterAreaTemplateWarningPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RegisterShadePaletteValidationPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenSubmitNewFeedbackPopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenUserProfilePopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseUserProfilePopUp = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ChangeFloorPlan = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShowFlexibleBacnetConversionMessage = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OccupancyProgrammingModified = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ChangeLayoutModeOnEsc = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OccupancyProgrammingEnabled = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenBacnetConversionPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CloseBacnetConversionPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AddPresetAssignmentForAssignableObjectInArea = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AddPresetAssignmentForAssignableObject = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeAddedOnCanvas = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RFICategoryUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RFITotalSpellingErrorCountUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenRFIPopupContainerView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RFIAreaTree = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectSensorAtDeviceProgrammingScreen = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SelectDeviceAtDeviceProgrammingScreen = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpeningProjectInformationDialog = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EnableNewProjectSettings = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpeningProjectInformationFromRfiReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SetCurrentAreaAtUseSharedScreen = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType UseCurrentAreaSharedScreenChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ViewAllShadeGroupsChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType UnassignDMXoutputLoad = new QuantumResiUICommunicationType();
        /// <summary>
        /// As with every entry, the identifier is taken straight from this member name with nothing
        /// added or changed.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ViewBasedOnDocument = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InputPowerSupplyChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType InitializeEmergencyPowPakDisclaimer = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType RiserValidityChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OblaniaInstallationSelectionChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType SetupOblaniaImportWizardView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OblaniaImportWizardNextPageSelected = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType LoadOblaniaProjectInformationView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OblaniaConfigurationUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CreateConnectionsInRiserReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType CreateConnectionsInPoEReport = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ControlStationDeviceMovingToNewControlStation = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ControlStationDeviceMovedToNewControlStation = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenDeleteModuleConfirmationPopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenCanvasShapePopup = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EditColorSwatchTemplate = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AddUpdatePresetAssignmentForChromaZone = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType StopProcessorIdentification = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ShadeFacingDirectionChanged = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorLinkUpdated = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorUpdatedForArea = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ProcessorWarningMessageClosed = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType OpenPegasusDevicesFirmwareUpgradeView = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PegasusDeviceFirmwareUpgradeSelectionChanged = new QuantumResiUICommunicationType();
        /// <summary>
        /// This entry and the Loaded entry after it differ in more than their last word. Because
        /// each identifier is exactly its member name, a string search or comparison must use each
        /// spelling as it stands.
        /// </summary>
        public static readonly QuantumResiUICommunicationType MyProjectsImporySummaryDialogLoading = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType MyProjectsImportSummaryDialogLoaded = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ManualOrUSBFileTransferSuccessful = new QuantumResiUICommunicationType();

        /// <summary>
        /// From here on, some entries are get-only auto-properties rather than static readonly
        /// fields. CallerMemberName then supplies the property name, so this one passes
        /// "OpenExportToMyProjectView" just as a field would. The initializer runs once during type
        /// initialization, and the getter returns that same instance on every read.
        /// </summary>
        public static QuantumResiUICommunicationType OpenExportToMyProjectView { get; } = new QuantumResiUICommunicationType();
        /// <summary>
        /// A field and a property look the same at a use site in source. In compiled code, however,
        /// they are different member kinds, so turning one form into the other means code that uses
        /// it must be recompiled.
        /// </summary>
        public static QuantumResiUICommunicationType OpenDatabaseMergeView { get; } = new QuantumResiUICommunicationType();
        /// <summary>
        /// Field and property declarations are interleaved here. Both are initialized in the
        /// class's single textual order, so a property is created after the field above it and
        /// before the field below it.
        /// </summary>
        public static readonly QuantumResiUICommunicationType ClearConnectTypeXRefreshOperationCompleted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType ApplyPostActivationSettings = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType PrivacySettingsSaved = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType OnProductTypeSet { get; } = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType OpenSendToQuotesToolSummaryPopUp { get; } = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType OpenSendToQuotesToolPopUp { get; } = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType DownloadEngravingReport = new QuantumResiUICommunicationType();
        /// <summary>
        /// The three activation-sync properties on these lines are created in order when the type
        /// initializes. None of them stores sync progress or button state; each holds only its
        /// name.
        /// </summary>
        public static QuantumResiUICommunicationType StartActivationDataSync { get; } = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType UpdateSyncSuccessDisplayStatusForAppDownload { get; } = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType UpdateSyncButtonStatusOnActivation { get; } = new QuantumResiUICommunicationType();
        /// <summary>
        /// The identifier is this full member name exactly as written, so the string passed to the
        /// base is long and keeps this spelling.
        /// </summary>
        public static QuantumResiUICommunicationType UserOptedToProceedFurtherAfterTimeMismatchWarningMesssage { get; } = new QuantumResiUICommunicationType();
        public static QuantumResiUICommunicationType UserAcknowlegmentsSaved { get; } = new QuantumResiUICommunicationType();
        /// <summary>
        /// AppEditSyncStarted and AddEditSyncFinished begin with different words. Code that pairs
        /// them must use each name as it stands, since this type holds no mapping between them.
        /// </summary>
        public static readonly QuantumResiUICommunicationType AppEditSyncStarted = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType AddEditSyncFinished = new QuantumResiUICommunicationType();
        public static readonly QuantumResiUICommunicationType EnableAllDevices = new QuantumResiUICommunicationType();
/// <summary>
/// Declared with the same pattern as the rest; the different indentation has no effect. This
/// initializer runs after every entry above it.
/// </summary>
public static readonly QuantumResiUICommunicationType StartOAuthAuthorizationFlow = new QuantumResiUICommunicationType();
/// <summary>
/// As the last declaration, this is the last instance created when the type is initialized. An
/// entry added below it would be created after it and would take its own member name as its
/// identifier.
/// </summary>
public static readonly QuantumResiUICommunicationType OnPremPackageUploadCompleted = new QuantumResiUICommunicationType();
    }
}
