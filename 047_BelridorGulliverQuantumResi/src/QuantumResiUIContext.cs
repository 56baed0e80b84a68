/*
 * Creates a fixed set of UIContext objects for the tool's screens, panels, pop-ups and trees, and
 * keeps each one in a public static field. All of them are built once, when the class is first
 * used. Each object is either a root, made with the parameterless constructor, or sits under a
 * parent passed to the other constructor. The parents form a tree whose tops are the base class's
 * Design, Programming, Activate, Transfer and Diagnostics contexts or fields of this class. Static
 * initializers run from top to bottom, so a parent field must be declared above every field that
 * names it. Three helper methods use Equals to test whether a given context is one of two specific
 * activation contexts.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
	/// <summary>
	/// Adds no state of its own and only creates instances. Two fields therefore differ only by
	/// object identity and by the parent they were given; no name is stored.
	/// </summary>
	class QuantumResiUIContext: UIContext
	{
		/// <summary>
		/// Used for contexts with no parent. No parent argument reaches the base constructor.
		/// </summary>
		public QuantumResiUIContext() : base() { }
		/// <summary>
		/// Passes the parent straight to the base constructor. This class keeps no copy of it, so
		/// any link to the parent lives in UIContext.
		/// </summary>
		public QuantumResiUIContext(UIContext parent) : base(parent) { }

		/// <summary>
		/// A root context even though it is listed with the design entries, so nothing from this
		/// class's tree sits above it.
		/// </summary>
		public static UIContext ProgrammingAssignableObjectTree = new QuantumResiUIContext();
		/// <summary>
		/// DefineControls and DefineEquipment are parents of later fields, so they must stay above
		/// DeviceLocations and EquipmentLocations. If they were moved below, those children would
		/// read the still-unassigned field and pass null as their parent during type
		/// initialization.
		/// </summary>
		public static UIContext DefineControls = new QuantumResiUIContext(UIContext.Design);
		public static UIContext DefineEquipment = new QuantumResiUIContext(UIContext.Design);
		/// <summary>
		/// Three levels deep: DeviceLocations, then DefineControls, then UIContext.Design.
		/// DeviceLocationProperties and ZoneProperties below are in turn children of this field.
		/// </summary>
		public static UIContext DeviceLocations = new QuantumResiUIContext(DefineControls);
		public static UIContext EquipmentLocations = new QuantumResiUIContext(DefineEquipment);
		public static UIContext LinkAssignment = new QuantumResiUIContext(UIContext.Design);
		public static UIContext LinkAssignmentTree = new QuantumResiUIContext(LinkAssignment);
		public static UIContext LinkAssignedItemTree = new QuantumResiUIContext(LinkAssignment);
		public static UIContext AssignMoveLoadPopUp = new QuantumResiUIContext(UIContext.Design);
		public static UIContext AssignRemoteMaestroLoad = new QuantumResiUIContext(UIContext.Design);
		public static UIContext AssignmentPopUp = new QuantumResiUIContext(UIContext.Design);
		/// <summary>
		/// DeviceLocationProperties and ZoneProperties share a parent but are separate objects.
		/// Code that compares against one of them will not match the other.
		/// </summary>
		public static UIContext DeviceLocationProperties = new QuantumResiUIContext(DeviceLocations);
		public static UIContext ZoneProperties = new QuantumResiUIContext(DeviceLocations);
		public static UIContext EquipmentLocationProperties = new QuantumResiUIContext(EquipmentLocations);
		public static UIContext EquipmentAdvancedSettings = new QuantumResiUIContext(EquipmentLocations);
		public static UIContext DMXColorTable = new QuantumResiUIContext(EquipmentLocations);
		public static UIContext BaudRateSettings = new QuantumResiUIContext(EquipmentLocations);
		public static UIContext PasteSpecialArea = new QuantumResiUIContext(UIContext.Design);
		public static UIContext PasteSpecialDeviceLocation = new QuantumResiUIContext(UIContext.Design);
		public static UIContext AvailableComponentsPopUp = new QuantumResiUIContext(UIContext.Design);
		/// <summary>
		/// Readonly, so this field cannot be reassigned once the type has initialized. Most of its
		/// neighbours are not readonly.
		/// </summary>
		public static readonly UIContext EditSensorSettings = new QuantumResiUIContext(UIContext.Design);

		/// <summary>
		/// Programming contexts mostly hang directly under UIContext.Programming. Only a few, such
		/// as DefineDependentArea, sit one level deeper.
		/// </summary>
		public static UIContext AreaScenes = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext SharedScene = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DefineSharedScenes = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TimeClock = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TimeClockCalendar = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TimeClockEventOccurence = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ProgrammingOccupancy = new QuantumResiUIContext(UIContext.Programming);
		public static readonly UIContext ProgramDaylighting = new QuantumResiUIContext(UIContext.Programming);
		public static readonly UIContext ProgramDaylightingAreaTree = new QuantumResiUIContext(UIContext.Programming);
		public static readonly UIContext InFixtureSensorProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DefineProgramOccupancy = new QuantumResiUIContext(UIContext.Programming);
		/// <summary>
		/// DefineProgramOccupancy is declared on the line above, which is the order the static
		/// initializer needs for this child to see a non-null parent.
		/// </summary>
		public static UIContext DefineDependentArea = new QuantumResiUIContext(DefineProgramOccupancy);
		public static UIContext TimeoutUpdatePopUp = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ShadePreset = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext IntegrationIds = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext Variable = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DynamicKeypad = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TelnetLogins = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext VacationMode = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ProgramHyperion = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DynamicKeypadDetailView = new QuantumResiUIContext(UIContext.Programming);

		/// <summary>
		/// Activation contexts follow. Each details view or sub-view hangs under its screen; for
		/// example, ActivateDevicesDetailsView sits under ActivateDevices, not directly under
		/// UIContext.Activate.
		/// </summary>
		public static UIContext ActivateView = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext ActivateDevices = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext ActivateDevicesDetailsView = new QuantumResiUIContext(ActivateDevices);

		/// <summary>
		/// ActivateBallasts is the parent of the four views that follow, so it has to be
		/// initialized before them.
		/// </summary>
		public static UIContext ActivateBallasts = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext ActivateBallastsDetailsView = new QuantumResiUIContext(ActivateBallasts);
		public static UIContext ReplacedUnaddressBallastView = new QuantumResiUIContext(ActivateBallasts);
		public static UIContext ReplacedAddressNewBallastView = new QuantumResiUIContext(ActivateBallasts);
		public static UIContext AdvanceBallastAddressingDetailView = new QuantumResiUIContext(ActivateBallasts);
		public static UIContext ActivateQSMDevices = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext ActivateQSMDevicesDetailsView = new QuantumResiUIContext(ActivateQSMDevices);
		public static UIContext ActivateOblaniaDevices = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext ActivateOblaniaDevicesDetailsView = new QuantumResiUIContext(ActivateOblaniaDevices);
		public static UIContext ActivateOblaniaDevicesLeftView = new QuantumResiUIContext(ActivateOblaniaDevices);
		public static UIContext ActivateCcaAndCcxDevices = new QuantumResiUIContext(UIContext.Activate);
		/// <summary>
		/// Takes ActivateCcaAndCcxDevices as its parent, not ActivateOblaniaDevices. Walking up from
		/// this context therefore reaches ActivateCcaAndCcxDevices.
		/// </summary>
		public static UIContext ActivateOblaniaDevicesTopView = new QuantumResiUIContext(ActivateCcaAndCcxDevices);

		/// <summary>
		/// The only context in this class placed under UIContext.Transfer.
		/// </summary>
		public static UIContext TransferOutputPopUp = new QuantumResiUIContext(UIContext.Transfer);

		/// <summary>
		/// Parentless contexts follow for project-wide windows, wizards and tools. Each is the top
		/// of its own chain unless a later field names it as a parent, as FirmwareUpgrade and
		/// ReportCenter are.
		/// </summary>
		public static UIContext ProcessorSubSystems = new QuantumResiUIContext();
		public static UIContext WelcomeScreen = new QuantumResiUIContext();
		public static UIContext ProjectWizard = new QuantumResiUIContext();
		public static UIContext ProjectProperties = new QuantumResiUIContext();
		public static UIContext FirmwareUpgrade = new QuantumResiUIContext();
		public static UIContext ProjectUploadToCloud = new QuantumResiUIContext();
		public static readonly UIContext DatabaseIntegrity = new QuantumResiUIContext();
		public static readonly UIContext ChannelView = new QuantumResiUIContext();
		public static UIContext Quote = new QuantumResiUIContext();
		public static UIContext DALIParameterExtraction = new QuantumResiUIContext();
		public static UIContext TerminalWindow = new QuantumResiUIContext();
		public static readonly UIContext NetworkDiagnostics = new QuantumResiUIContext();


		//Tools
		public static UIContext MoveSystemCluster = new QuantumResiUIContext();
		public static UIContext EngravingManagerWizard = new QuantumResiUIContext();
		public static UIContext OblaniaImportWizard = new QuantumResiUIContext();
		public static UIContext OblaniaProjectInformationView = new QuantumResiUIContext();
		public static UIContext EngravingManagerMailView = new QuantumResiUIContext();
		public static UIContext AsBuiltWizard = new QuantumResiUIContext();
		public static UIContext AthenaMigrationWizard = new QuantumResiUIContext();
		public static UIContext SavedColorSwatches = new QuantumResiUIContext();

		/// <summary>
		/// ReportCenter is a root and the parent of most report contexts below, so it must stay
		/// declared ahead of all of them.
		/// </summary>
		public static UIContext ReportCenter = new QuantumResiUIContext();
		/// <summary>
		/// Each report context made with ReportCenter hangs directly under it, one level deep.
		/// </summary>
		public static UIContext BillOfMaterial = new QuantumResiUIContext(ReportCenter);
		public static UIContext RFIReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext FixtureAssumptions = new QuantumResiUIContext(ReportCenter);
		public static UIContext GraphicalAreaTemplatesReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext SequenceOfOperations = new QuantumResiUIContext(ReportCenter);
		public static UIContext BallastLinkScheduleReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext LoadScheduleReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext DevicesReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext EngravingReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext ReportPackage = new QuantumResiUIContext(ReportCenter);
		/// <summary>
		/// Sequence and DefineSequences sit among the reports but take UIContext.Programming as
		/// their parent. A field's position in the file only matters for initialization order, not
		/// for where it sits in the tree.
		/// </summary>
		public static UIContext Sequence = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DefineSequences = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ProjectInformationReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext OneLineReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext IntegrationReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext BACnetReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext PreStartupChecklistReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext WiringReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext ShadeScheduleReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext DeviceInstallationReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext PanelSchedule = new QuantumResiUIContext(ReportCenter);		
		public static UIContext DMXChannelReport = new QuantumResiUIContext(ReportCenter);
		/// <summary>
		/// No parent is passed, so unlike the reports around it, this context is not under
		/// ReportCenter. EngravingBOMReport and OblaniaConfigurationReport are the same.
		/// </summary>
		public static UIContext HomeOwnerEditReport = new QuantumResiUIContext();
		public static UIContext EngravingBOMReport = new QuantumResiUIContext();
		public static UIContext LoadWiringReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext LoopLayoutReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext ShadeDriveLayoutReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext DMXScheduleReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext ControlIntent = new QuantumResiUIContext(ReportCenter);
		public static UIContext KeypadProgramming = new QuantumResiUIContext(ReportCenter);
		public static UIContext SpecSheetsCover = new QuantumResiUIContext(ReportCenter);
		public static UIContext RiserReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext OblaniaConfigurationReport = new QuantumResiUIContext();
		public static UIContext PoEConnectionReport = new QuantumResiUIContext(ReportCenter);
		public static UIContext AddNewPowerSupply = new QuantumResiUIContext();
		public static UIContext AddExistingPowerSupply = new QuantumResiUIContext();
		public static readonly UIContext LoadShed = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext HvacScheduling = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext SubsystemSelectorTreeView = new QuantumResiUIContext();
		public static UIContext ConfigureAllAreas = new QuantumResiUIContext(UIContext.Programming);
		public static readonly UIContext AdvancedPresenceDetectionSettings = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext VacationModeTimeClockEventsReport = new QuantumResiUIContext();
		public static UIContext IntegrationCommandSets = new QuantumResiUIContext();
		public static UIContext ConfigureIntegration = new QuantumResiUIContext();
		public static UIContext ConfigureBACnetIntegration = new QuantumResiUIContext();
		public static UIContext ApplyChangesProgress = new QuantumResiUIContext();
		public static UIContext UnassignWirelessSensorView = new QuantumResiUIContext();
		public static UIContext OnBoardingPopUpView = new QuantumResiUIContext();
		public static UIContext RemoteLimitsDialogView = new QuantumResiUIContext();		
		public static UIContext RemoteIHADialogView = new QuantumResiUIContext();
		//diagnostics
		public static UIContext DiagnosticsTreeView = new QuantumResiUIContext(UIContext.Diagnostics);

		/// <summary>
		/// Every diagnostics context here, and those further down, sits directly under
		/// UIContext.Diagnostics; none is nested under another.
		/// </summary>
		public static UIContext DiagnosticsZoneTreeView = new QuantumResiUIContext(UIContext.Diagnostics);

		public static UIContext QuantumDeviceDiagnosticsTreeView = new QuantumResiUIContext(UIContext.Diagnostics);

		public static UIContext DiagnosticsDMXLoadsTreeView = new QuantumResiUIContext(UIContext.Diagnostics);

		public static UIContext DiagnosticsLeapDevicesLeftView = new QuantumResiUIContext(UIContext.Diagnostics);

		public static readonly UIContext DiagnosticsProcessorView = new QuantumResiUIContext(UIContext.Diagnostics);

		/// <summary>
		/// Root context with no parent, like most of the fields in this stretch. The exception is
		/// SecurityMode, which takes UIContext.Programming.
		/// </summary>
		public static UIContext AuditResults = new QuantumResiUIContext();

		public static UIContext LinkAssignmentPowerSupplyView = new QuantumResiUIContext();
		public static UIContext AreaFunction = new QuantumResiUIContext();
		public static UIContext Riser = new QuantumResiUIContext();
		public static UIContext Shades = new QuantumResiUIContext();
		public static UIContext ChangeCurrencyCode = new QuantumResiUIContext();

		public static UIContext ProjectInformation = new QuantumResiUIContext();
		public static UIContext FloorCanvasSelectionView = new QuantumResiUIContext();

		public static UIContext NewAreaStampedAndAssociatedView = new QuantumResiUIContext();
		public static UIContext SecurityMode = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext WhereProgrammed = new QuantumResiUIContext();
		public static UIContext TemplateAssignment = new QuantumResiUIContext();
		public static UIContext ShadowSensorProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ShadowSensorAssignableObjectTree = new QuantumResiUIContext();
		public static UIContext CloudIntegrationAssignableObjectTree = new QuantumResiUIContext();
		public static UIContext DaliTimeClockProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext Subsystem = new QuantumResiUIContext(UIContext.Design);
		public static UIContext NaturalLightOptimizingProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext PresenceDetectionProgramming = new QuantumResiUIContext(UIContext.Programming);

		/// <summary>
		/// The daylighting calibration views hang directly under UIContext.Activate, not under any
		/// of the activation screens declared above.
		/// </summary>
		public static UIContext DaylightingCalibrationTreeView = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext DaylightingCalibrationDetailsView = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext DaylightingCalibrationWizard = new QuantumResiUIContext(UIContext.Activate);
		public static UIContext QuickEntry = new QuantumResiUIContext();
		public static UIContext AddChildLoads = new QuantumResiUIContext();
		public static UIContext IRProgramming = new QuantumResiUIContext();
		/// <summary>
		/// Area-tree combo contexts, one per programming screen, all hang under
		/// UIContext.Programming. Each is its own object, so a check against one never matches
		/// another.
		/// </summary>
		public static UIContext AssignableObjectAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TimeClockAssignableObjAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext SequencesAssignableObjAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext TemplateAssignableAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DaylightingAssignableObjAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext OccupancyAssignmentAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ShadowSensorAssignmentAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext NaturalLightOptimizingAssignableObjAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext CloudIntegrationAssignmentAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext DaliTimeClockAssignableObjAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext IRPresetAreaTreeCombo = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext GPDProgramming = new QuantumResiUIContext(UIContext.Programming);
		/// <summary>
		/// Nested under GPDProgramming, which is declared on the line above.
		/// </summary>
		public static UIContext GPDPresetAssignmentTreeAndGridView = new QuantumResiUIContext(GPDProgramming);
		public static UIContext NaturalShowProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static readonly UIContext CuratedContentLibraryProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext CloudIntegrationLeftProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext CloudIntegrationRightProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext ProjectColorSelection = new QuantumResiUIContext();
		public static UIContext FloorPlan = new QuantumResiUIContext();
		public static UIContext AddSensorMode = new QuantumResiUIContext();
		public static UIContext EditSensorModes = new QuantumResiUIContext();
		public static UIContext HyperionSettingsWizard = new QuantumResiUIContext();
		public static UIContext SensorDataLoggingView = new QuantumResiUIContext(UIContext.Design);
		public static UIContext DiagnosticsSensorLeftView = new QuantumResiUIContext(UIContext.Diagnostics);
		public static UIContext DiagnosticsBallastLeftView = new QuantumResiUIContext(UIContext.Diagnostics);
		public static readonly UIContext DiagnosticsIdentifyLoadsLeftView = new QuantumResiUIContext(UIContext.Diagnostics);

		public static UIContext LinkAndDeviceTypeSelectionView = new QuantumResiUIContext();
		public static UIContext FirmwareUpgradeProgressView = new QuantumResiUIContext();
		public static UIContext FlexibleBacnetConversionView = new QuantumResiUIContext();
		public static UIContext CCIProgramming = new QuantumResiUIContext(UIContext.Programming);
		public static UIContext RFI = new QuantumResiUIContext();
		public static UIContext BasedOnDocument = new QuantumResiUIContext();

		public static UIContext CopyEngraving = new QuantumResiUIContext(UIContext.Design);
		/// <summary>
		/// The three firmware-upgrade selection contexts are children of FirmwareUpgrade. That
		/// field is declared well above them, which keeps the initializer order valid.
		/// </summary>
		public static UIContext PegasusFirmwareUpgradeProcessorSelection = new QuantumResiUIContext(FirmwareUpgrade);
		public static UIContext PegasusFirmwareUpgradeDeviceSelection = new QuantumResiUIContext(FirmwareUpgrade);
		public static UIContext PegasusFirmwareUpgradeLinkSelection = new QuantumResiUIContext(FirmwareUpgrade);
		// the firmware upgrade wizard's popup key (its view model closes the popup and matches the closed-view message by it);
		// named by the view model, declared nowhere in the first commit
		public const string PegasusFirmwareUpgradeWizardView = "PegasusFirmwareUpgradeWizardView";
		// the dialog name of the engraving report's project details (ProjectDetailPopupView closes "ProjectDetailView"); written here
		public const string ProjectDetailView = "ProjectDetailView";
		public static UIContext ApplyPostActivationSettings = new QuantumResiUIContext();
		public static UIContext PhaseControlHelperView = new QuantumResiUIContext();
		public static readonly UIContext NotificationView = new QuantumResiUIContext();

		public static readonly UIContext WeatherProgramming = new QuantumResiUIContext();

		public static readonly UIContext DoorProgramming = new QuantumResiUIContext();

		public static readonly UIContext ProgramDoorView = new QuantumResiUIContext();
		/// <summary>
		/// Unlike the other area-tree combos, this one hangs under ActivateCcaAndCcxDevices instead
		/// of UIContext.Programming. It depends on that field being declared earlier in the file.
		/// </summary>
		public static UIContext AreaTreeCombo = new QuantumResiUIContext(ActivateCcaAndCcxDevices);
		public static UIContext EditLiveProcessorConnection = new QuantumResiUIContext();
		#region Helper Methods
		/// <summary>
		/// Returns true only when the argument is ActivateOblaniaDevices or ActivateCcaAndCcxDevices
		/// itself. Null returns false before Equals is called. The parent chain is not checked, so
		/// ActivateOblaniaDevicesTopView, a child of ActivateCcaAndCcxDevices, returns false. Equals
		/// is called on the argument, so its type decides what counts as equal; with Object's
		/// default that is reference identity.
		/// </summary>
		public static bool IsUIContextForActivateOblaniaOrCcaDevices(UIContext uiContext)
		{
			return uiContext is not null &&
				(uiContext.Equals(ActivateOblaniaDevices) ||
				uiContext.Equals(ActivateCcaAndCcxDevices));
		}

		/// <summary>
		/// Same pattern for ActivateOblaniaDevices and ActivateDevices. ActivateOblaniaDevices returns
		/// true here and in the method above. ActivateDevices returns true only here, and
		/// ActivateDevicesDetailsView returns false.
		/// </summary>
		public static bool IsUIContextForActivateOblaniaOrDevices(UIContext uiContext)
		{
			return uiContext is not null &&
				(uiContext.Equals(ActivateOblaniaDevices) ||
				uiContext.Equals(ActivateDevices));
		}

		/// <summary>
		/// Matches the two details views rather than their parent screens.
		/// ActivateDevicesDetailsView or ActivateOblaniaDevicesDetailsView returns true, while
		/// ActivateDevices or ActivateOblaniaDevices returns false, and null returns false.
		/// </summary>
		public static bool IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(UIContext uiContext)
		{
			return uiContext is not null &&
				(uiContext.Equals(ActivateDevicesDetailsView) ||
				uiContext.Equals(ActivateOblaniaDevicesDetailsView));
		}
		#endregion Helper Methods
	}
}
