/*
 * Holds the fixed values that the rest of this assembly reads by name, and does nothing else. Most
 * members are const strings whose text repeats their own identifier and serve as names for views,
 * regions, popups, view models and settings keys. The rest are int text ids, one byte, two web
 * addresses and four static readonly values for theme resources. There are no methods and no
 * shared state beyond the elements of the three arrays, so nothing here must be called or set up
 * in any order. Every const value is copied into the code that uses it when that code is built.
 * Only the string text, never the field name, takes part in a comparison.
 */
namespace Belridor.Gulliver.QuantumResi
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    /// <summary>
    /// Static holder that extends the framework's Constants class, so static members of the base
    /// can also be reached through this type's name. Being internal, its members are visible only
    /// inside this assembly, even though each one is marked public. A new member given the same
    /// name as one in the base hides that member for callers of this type, and the compiler warns
    /// unless the member is marked new. Const members need no instance and do not trigger the
    /// static initialiser. Only the static readonly fields near the end are set when the type is
    /// first used.
    /// </summary>
    internal class QuantumResiConstants : Constants
    {
        /// <summary>
        /// Each of these two values is exactly its identifier. Renaming the field therefore changes
        /// only source code, while editing the quoted text changes the key that every user of the
        /// constant compares against. The same holds for every string constant below whose value
        /// matches its name.
        /// </summary>
        public const string DesignLeftNavAreaTree = "DesignLeftNavAreaTree";
        public const string DesignLeftNavLinkTree = "DesignLeftNavLinkTree";
        public const string LoadsConfigurationView = "LoadsConfigurationView";
        public const string LoadsDetailsView = "LoadsDetailsView";
        /// <summary>
        /// The value is the shorter text "ToolBoxView" rather than the identifier. A string built
        /// from the identifier's own spelling would not equal it, so keep the quoted text as it is
        /// when renaming the field.
        /// </summary>
        public const string DeviceToolBoxView = "ToolBoxView";
        public const string EquipmentToolBoxView = "EquipmentToolBoxView";
        /// <summary>
        /// View-model names are kept as their own strings beside the matching view names above.
        /// Nothing in this class derives one from the other, so renaming a view name leaves its
        /// view-model name untouched, and the reverse holds too.
        /// </summary>
        public const string DeviceToolBoxViewModel = "DeviceToolBoxViewModel";
        public const string EquipmentToolBoxViewModel = "EquipmentToolBoxViewModel";
        public const string LoginViewModel = "LoginViewModel";
        public const string ProductSelectionViewModel = "ProductSelectionViewModel";
        public const string WorkflowSelectionViewModel = "WorkflowSelectionViewModel";
        public const string WorkflowSelectionView = "WorkflowSelectionView";
        public const string EditToolBoxView = "EditToolBoxView";
        public const string OnBoardingPopUpView = "OnBoardingPopUpView";
        /// <summary>
        /// Here the identifier starts with "Open", while the value drops that word and ends in
        /// "PopupView". Callers using the constant get the quoted text, which is the name actually
        /// compared.
        /// </summary>
        public const string OpenDeleteModuleConfirmationPopup = "DeleteModuleConfirmationPopupView";
        public const string DevicePickerView = "DevicePickerView";
        public const string EquipmentPickerView = "EquipmentPickerView";
        /// <summary>
        /// The panel-preferences and assignment names that follow are distinct strings. The two
        /// picker names above it differ only in their Device and Equipment prefixes, so each prefix
        /// must be kept intact to tell them apart.
        /// </summary>
        public const string CircuitSelectorPanelPreferencesView = "CircuitSelectorPanelPreferencesView";
        public const string AssignMoveLoadView = "AssignMoveLoadView";
        public const string AssignRemoteMaestroLoadView = "AssignRemoteMaestroLoadView";
        public const string AssignmentView = "AssignmentView";
        public const string NaturalShowCurveGuideAssignPopup = "NaturalShowCurveGuideAssignPopup";
        /// <summary>
        /// Report screens in this class mostly come as a pair, an ...ReportView name plus an
        /// ...ReportParametersView name. The pair members are separate constants, and one is never
        /// computed from the other.
        /// </summary>
        public const string AuditResultsView = "AuditResultsView";
        public const string UnassignWirelessSensorView = "UnassignWirelessSensorView";
        public const string ZonesView = "ZonesView";
        public const string SwitchLegsView = "SwitchLegsView";
        public const string SegmentedFixtureAssignmentView = "SegmentedFixtureAssignmentView";
        public const string LoadsView = "LoadsView";
        public const string HvacLoadsGridView = "HvacLoadsGridView";
        public const string ShadeScheduleView = "ShadeScheduleView";
        public const string ShadeScheduleReportView = "ShadeScheduleReportView";
        public const string ShadeScheduleReportParametersView = "ShadeScheduleReportParametersView";
        /// <summary>
        /// The spec-sheet cover pair is split around the request-for-information pair. Member order
        /// in a class has no effect on const values, so grouping lines differently changes nothing
        /// at run time.
        /// </summary>
        public const string SpecSheetsCoverReportView = "SpecSheetsCoverReportView";
        public const string RFIReportView = "RFIReportView";
        public const string RFIReportParametersView = "RFIReportParametersView";
        public const string SpecSheetsCoverReportParametersView = "SpecSheetsCoverReportParametersView";
        

        /*Program*/
        public const string DesignActionSelector = "DesignActionSelector";
        /// <summary>
        /// The design and program action-selector names carry no "View" suffix. In contrast,
        /// DiagnosticsActionSelectorView further down does carry one, so the exact text of each
        /// must be used rather than a pattern.
        /// </summary>
        public const string ProgramActionSelector = "ProgramActionSelector";
        /// <summary>
        /// Left-nav tree names for the program side mirror DesignLeftNavAreaTree above. The two
        /// strings differ only in their first word.
        /// </summary>
        public const string ProgramLeftNavAreaTree = "ProgramLeftNavAreaTree";
        public const string LinkAssignmentDetailsView = "LinkAssignmentDetailsView";
        public const string PowerAssignmentDetailsView = "PowerAssignmentDetailsView";
        public const string DeviceLocationsView = "DeviceLocationsView";
        public const string EquipmentLocationsView = "EquipmentLocationsView";
        public const string PartitionWallsView = "PartitionWallsView";
        public const string LeftNavButtonSelectorView = "LeftNavButtonSelectorView";
        public const string DevicePresetView = "DevicePresetView";
        /// <summary>
        /// The three Hyperion views differ only in the middle word, so a one-word slip in the text
        /// would silently name a different screen.
        /// </summary>
        public const string HyperionBasicView = "HyperionBasicView";
        public const string HyperionAdvancedView = "HyperionAdvancedView";
        public const string HyperionOverrideView = "HyperionOverrideView";
        public const string DefineScenesView = "DefineScenesView";
        public const string ScenesIconsDisplayView = "ScenesIconsDisplayView";
        public const string SceneConfigurationView = "SceneConfigurationView";
        /// <summary>
        /// Names ending in "Region" form a second kind of key alongside the "View" names.
        /// PresetAssignmentGridViewRegion and PresetAssignmentGridView, declared further down, are
        /// two different strings, so neither can stand in for the other.
        /// </summary>
        public const string ScenePresetAssignmentRegion = "ScenePresetAssignmentRegion";
        public const string PresetAssignmentGridViewRegion = "PresetAssignmentGridViewRegion";
        public const string ShadePresetConfigurationView = "ShadePresetConfigurationView";
        public const string DefineShadePresetView = "DefineShadePresetView";
        public const string ShadePresetAssignmentRegion = "ShadePresetAssignmentRegion";
        /// <summary>
        /// The BOM tree region name is separate from the BOMView and BOM report names declared
        /// later.
        /// </summary>
        public const string BOMTreeViewRegion = "BOMTreeViewRegion";
        public const string DefineOccupancyView = "DefineOccupancyView";
        /// <summary>
        /// HWQS-prefixed names exist beside their unprefixed twins, such as the occupancy views
        /// here, the occupancy tree two lines below, and later HWQSButtonPropertiesView and
        /// HWQSCalendarViewKey. Each twin is its own key.
        /// </summary>
        public const string HWQSDefineOccupancyView = "HWQSDefineOccupancyView";
        public const string OccupancyGroupProgrammingView = "OccupancyGroupProgrammingView";
        public const string OccupancyAssignableObjectTreeView = "OccupancyAssignableObjectTreeView";
        public const string HWQSOccupancyAssignableObjectTreeView = "HWQSOccupancyAssignableObjectTreeView";
        public const string OverviewView = "OverviewView";
        /// <summary>
        /// Device and sensor preset tree-and-grid regions are parallel names. The sensor one pairs
        /// with SensorPresetAssignmentGridView and SensorAssignableObjectTreeView, declared much
        /// later in the file.
        /// </summary>
        public const string DevicePresetAssignmentTreeAndGridViewRegion = "DevicePresetAssignmentTreeAndGridViewRegion";
        public const string SensorPresetAssignmentTreeAndGridViewRegion = "SensorPresetAssignmentTreeAndGridViewRegion";
        public const string DeviceAssignableObjectTreeView = "DeviceAssignableObjectTreeView";
        public const string DevicePresetAssignmentGridView = "DevicePresetAssignmentGridView";
        public const string SharedSceneAssignmentTreeAndGridView = "SharedSceneAssignmentTreeAndGridView";
        /// <summary>
        /// This region name differs from SharedSceneTreeView, declared in the later Program block,
        /// only by the trailing "Region". Both are valid, distinct keys.
        /// </summary>
        public const string SharedSceneTreeViewRegion = "SharedSceneTreeViewRegion";
        public const string SharedSceneAssignableObjectTreeView = "SharedSceneAssignableObjectTreeView";
        public const string TimeClockAssignableObjectTreeView = "TimeClockAssignableObjectTreeView";
        /// <summary>
        /// Time clock screens come as tree, detail, assignable-object tree and tree-and-grid names.
        /// This is the same four-part shape the sequence, load shed and other features below
        /// follow.
        /// </summary>
        public const string TimeClockTreeView = "TimeClockTreeView";
        public const string TimeClockDetailView = "TimeClockDetailView";
        public const string TimeClockAssignmentTreeAndGridView = "TimeClockAssignmentTreeAndGridView";
        public const string IntegrationIdConfigurationView = "IntegrationIdConfigurationView";
        public const string VariableTreeAndDetailView = "VariableTreeAndDetailView";
        public const string OccupancyGroupAssignmentTreeAndGridView = "OccupancyGroupAssignmentTreeAndGridView";
        public const string DynamicKeypadConfigurationView = "DynamicKeypadConfigurationView";
        /// <summary>
        /// Button and input selector names, one per kind of source device or control. Each is a
        /// whole string, and none is formed by joining a prefix to a shared suffix in this class.
        /// </summary>
        public const string QSIODeviceButtonSelectorView = "QSIODeviceButtonSelectorView";
        public const string EnclosureDeviceButtonSelectorView = "EnclosureDeviceButtonSelectorView";
        public const string PhantomButtonSelectorView = "PhantomButtonSelectorView";
        public const string DynamicKeypadButtonSelectorView = "DynamicKeypadButtonSelectorView";
        public const string DeviceButtonSelectorView = "DeviceButtonSelectorView";
        public const string WCIButtonSelectorView = "WCIButtonSelectorView";
        public const string SensorInputSelectorView = "SensorInputSelectorView";
        public const string ThirdPartyControlSelectorView = "ThirdPartyControlSelectorView";
        /// <summary>
        /// Preset assignment grid names, one per feature. The same ...PresetAssignmentGridView
        /// pattern recurs later for vacation, security mode, GPD, cloud integration, weather, door
        /// and sensor programming. Because every value is distinct, a table keyed by these strings
        /// would hold one entry per feature.
        /// </summary>
        public const string LoadShedPresetAssignmentGridView = "LoadShedPresetAssignmentGridView";
        public const string SharedScenePresetAssignmentGridView = "SharedScenePresetAssignmentGridView";
        public const string OccupancyPresetAssignmentGridView = "OccupancyPresetAssignmentGridView";
        public const string SequencePresetAssignmentGridView = "SequencePresetAssignmentGridView";
        public const string ShadePresetAssignmentGridView = "ShadePresetAssignmentGridView";
        public const string TimeClockPresetAssignmentGridView = "TimeClockPresetAssignmentGridView";
        public const string ScenesPresetAssignmentGridView = "ScenesPresetAssignmentGridView";

        /// <summary>
        /// Template assignment uses a view, a grid view and a tree view. This mirrors the
        /// tree-and-grid split used by the preset assignment screens.
        /// </summary>
        public const string TemplateAssignmentView = "TemplateAssignmentView";
        public const string TemplateAssignmentGridView = "TemplateAssignmentGridView";
        public const string TemplateAssignmentTreeView = "TemplateAssignmentTreeView";


        /// <summary>
        /// Daylighting names split into external-sensor and in-fixture variants plus program and
        /// left-navigation views. The two external-sensor names differ only in their last words.
        /// </summary>
        public const string ExternalSensorDaylightingLoadAssignmentTree = "ExternalSensorDaylightingLoadAssignmentTree";
        public const string InFixtureDaylightingTreeView = "InFixtureDaylightingTreeView";
        public const string ProgramDaylightingView = "ProgramDaylightingView";
        public const string ExternalSensorDaylightingSensorSelection = "ExternalSensorDaylightingSensorSelection";
        public const string ProgramDaylightingLeftNavigationView = "ProgramDaylightingLeftNavigationView";
        
        /// <summary>
        /// The value ends in "LeftNavigation" while the identifier ends in "LeftNav". The full word
        /// is what is compared.
        /// </summary>
        public const string ShadowSensorsLeftNav = "ShadowSensorsLeftNavigation";
        public const string IRPresetView = "IRPresetView";
        public const string IRPresetGridView = "IRPresetGridView";
        public const string IRPresetTreeView = "IRPresetTreeView";
        public const string SensorPresetView = "SensorPresetView";

        /*Vacation*/
        public const string VacationModePresetAssignmentGridView = "VacationModePresetAssignmentGridView";
        /// <summary>
        /// Vacation mode follows the assignable-tree, tree-and-grid, properties and main-view
        /// layout. Its preset grid name sits on the line just above this one.
        /// </summary>
        public const string VacationModeAssignableObjectTreeView = "VacationModeAssignableObjectTreeView";
        public const string VacationModeAssignmentTreeAndGridView = "VacationModeAssignmentTreeAndGridView";
        public const string VacationModePropertiesView = "VacationModePropertiesView";
        public const string VacationModeView = "VacationModeView";

        /*ProgramHyperion*/
        public const string ProgramHyperionView = "ProgramHyperionView";

        /*Sequence*/
        public const string SequenceTreeView = "SequenceTreeView";
        /// <summary>
        /// The sequence names add SequenceStepsView and a separate SequenceAssignmentTreeView and
        /// GridView beside the combined tree-and-grid name. Each is its own key.
        /// </summary>
        public const string SequenceDetailView = "SequenceDetailView";
        public const string SequenceAssignmentTreeAndGridView = "SequenceAssignmentTreeAndGridView";
        public const string SequenceAssignmentTreeView = "SequenceAssignmentTreeView";
        public const string SequenceAssignmentGridView = "SequenceAssignmentGridView";
        public const string SequenceStepsView = "SequenceStepsView";
        public const string SequenceAssignableObjectTreeView = "SequenceAssignableObjectTreeView";

        /*LoadShed*/
        public const string LoadShedTreeView = "LoadShedTreeView";
        /// <summary>
        /// Load shed has tree, detail, tree-and-grid and assignable-tree names. Its preset grid
        /// name was declared earlier with the other preset grids.
        /// </summary>
        public const string LoadShedDetailView = "LoadShedDetailView";
        public const string LoadShedPresetAssignmentTreeAndGridView = "LoadShedPresetAssignmentTreeAndGridView";
        public const string LoadShedAssignableObjectTreeView = "LoadShedAssignableObjectTreeView";

        /*SecurityMode*/
        public const string SecurityModeView = "SecurityModeView";
        /// <summary>
        /// Security mode keeps both a combined tree-and-grid name and separate tree and grid names,
        /// as the sequence block does, plus its own preset grid name.
        /// </summary>
        public const string SecurityModeDetailView = "SecurityModeDetailView";
        public const string SecurityModeAssignmentTreeAndGridView = "SecurityModeAssignmentTreeAndGridView";
        public const string SecurityModeAssignmentTreeView = "SecurityModeAssignmentTreeView";
        public const string SecurityModeAssignmentGridView = "SecurityModeAssignmentGridView";
        public const string SecurityModeAssignableObjectTreeView = "SecurityModeAssignableObjectTreeView";
        public const string SecurityModePresetAssignmentGridView = "SecurityModePresetAssignmentGridView";

        /*Hvac Scheduling*/
        public const string HvacSchedulingTreeView = "HvacSchedulingTreeView";
        /// <summary>
        /// HVAC scheduling has only a tree and a detail name here. HvacLoadsGridView, declared
        /// earlier, is a separate design-side key.
        /// </summary>
        public const string HvacSchedulingDetailView = "HvacSchedulingDetailView";


        /*Start : ActivateDevices */
        public const string ActivateActionSelector = "ActivateActionSelector";
        public const string ActivateDevicesDetailsView = "ActivateDevicesDetailsView"; //'Selected View from the Tree
        public const string ActivateDevicesTreeView = "ActivateDevicesTreeView"; // User control for Left Nav
        public const string IdentifyDevicesTreeView = "IdentifyDevicesTreeView";   // User control for Left Nav
        public const string Q96IdentifyDevicesView = "Q96IdentifyDevicesView";   // User control for Left Nav
        /// <summary>
        /// Processor activation uses a left view and two right-side views. The side comments on
        /// these lines say where each sits, and each is a separate key.
        /// </summary>
        public const string ActivateProcessorsLeftView = "ActivateProcessorsLeftView"; //'Left Nav: Connect
        public const string ActivateProcessorsRightView = "ActivateProcessorsRightView"; // UserControl :Right Top View Connect
        public const string ActivateConnectRightView = "ActivateConnectRightView"; // UserControl :Right Bottom View Connect
        public const string ActivateBallastsDetailsView = "ActivateBallastsDetailsView";
        public const string ActivateBallastsTreeView = "ActivateBallastsTreeView"; //' TreeView-Left Nav: List all Devices
        public const string ActivateQSMDevicesDetailsView = "ActivateQSMDevicesDetailsView"; //'Selected View from the Tree
        public const string ActivateQSMDevicesTreeView = "ActivateQSMDevicesTreeView";
        /// <summary>
        /// Calibration, measurement and fine-tune names are plain keys. Nothing in this class fixes
        /// the order in which such steps are shown.
        /// </summary>
        public const string DaylightingCalibrationTreeView = "DaylightingCalibrationTreeView";
        public const string DaylightingCalibrationDetailsView = "DaylightingCalibrationDetailsView";
        public const string DaylightingCalibrationWizardView = "DaylightingCalibrationWizardView";
        public const string LightsOnMeasurementView = "LightsOnMeasurementView";
        public const string LightsOffMeasurementView = "LightsOffMeasurementView";
        public const string FineTuneLightLevelView = "FineTuneLightLevelView";
        public const string AdjustDaylightingView = "AdjustDaylightingView";
        public const string SwitchedDaylightingMeasurementView = "SwitchedDaylightingMeasurementView";

        /* Advanced Ballast Addressing Details View */
        public const string AdvanceBallastAddressingDetailView = "AdvanceBallastAddressingDetailView";
        /// <summary>
        /// Replacement flows for ballast addressing have two names, unaddress and address-new, kept
        /// beside the advanced detail view.
        /// </summary>
        public const string ReplacedUnaddressBallastView = "ReplacedUnaddressBallastView";
        public const string ReplacedAddressNewBallastView = "ReplacedAddressNewBallastView";

        /// <summary>
        /// Oblania activation has detail, tree, left and top view names. The first two follow the
        /// same detail-and-tree pattern as the device and QSM activation names above.
        /// </summary>
        public const string ActivateOblaniaDevicesDetailsView = "ActivateOblaniaDevicesDetailsView"; //'Selected View from the Tree
        public const string ActivateOblaniaDevicesTreeView = "ActivateOblaniaDevicesTreeView"; // User control for Left Nav
        public const string ActivateOblaniaDevicesLeftView = "ActivateOblaniaDevicesLeftView";
        public const string ActivateOblaniaDevicesTopView = "ActivateOblaniaDevicesTopView";

        /// <summary>
        /// These app sync, file transfer, finalize and processor sync names are independent keys.
        /// Their order here sets no order of use.
        /// </summary>
        public const string DownloadActivationAppView = "DownloadActivationAppView";
        public const string SyncDataWithAppView = "SyncDataWithAppView";
        public const string ManualFileTransferView = "ManualFileTransferView";
        public const string UsbFileTransferView = "UsbFileTransferView";
        public const string FinalizeDevicesView = "FinalizeDevicesView";
        public const string SyncWithProcessorView = "SyncWithProcessorView";
        /*End : ActivateDevices */
        /*Start : ActivateDiagnostics*/
        public const string DiagnosticsDetailsView = "DiagnosticsDetailsView"; //'Selected View from the Tree
        public const string DiagnosticsTreeView = "DiagnosticsTreeView"; // User control for Left Nav
        /// <summary>
        /// Unlike the design, program and activate selectors, this selector's value ends in "View".
        /// </summary>
        public const string DiagnosticsActionSelectorView = "DiagnosticsActionSelectorView";
        public const string DiagnosticDeviceContentView = "DiagnosticDeviceContentView";  //' UserControl :Device Diagnostics Content View
        /// <summary>
        /// Sensor diagnostics uses the same reading, left, right and content set as the ballast and
        /// Leap device diagnostics below.
        /// </summary>
        public const string DiagnosticsZoneTreeView = "DiagnosticsZoneTreeView";
        public const string DiagnosticsSensorReadingView = "DiagnosticsSensorReadingView";
        public const string DiagnosticsSensorLeftView = "DiagnosticsSensorLeftView";
        public const string DiagnosticsSensorRightView = "DiagnosticsSensorRightView";
        public const string DiagnosticsSensorContentView = "DiagnosticsSensorContentView";

        public const string DiagnosticsIdentifyLoadsLeftView = "DiagnosticsIdentifyLoadsLeftView";//'Left View : Left Nav Tree
        public const string DiagnosticsIdentifyLoadsRightView = "DiagnosticsIdentifyLoadsRightView";//Right View: Guage,Indentify,All buttons
        public const string DiagnosticsIdentifyLoadsContentView = "DiagnosticsIdentifyLoadsContentView";//Content of Right View
        /// <summary>
        /// Quantum device diagnostics repeat the detail-and-tree pairing of DiagnosticsDetailsView
        /// and DiagnosticsTreeView, with a distinct prefix.
        /// </summary>
        public const string QuantumDeviceDiagnosticsDetailsView = "QuantumDeviceDiagnosticsDetailsView"; //'Selected View from the Tree
        public const string QuantumDeviceDiagnosticsTreeView = "QuantumDeviceDiagnosticsTreeView";       // User control for Left Nav

        /// <summary>
        /// Ballast diagnostics names follow the left, right and content triple, matching the sensor
        /// and Leap device groups.
        /// </summary>
        public const string DiagnosticsBallastLeftView = "DiagnosticsBallastLeftView";
        public const string DiagnosticsBallastRightView = "DiagnosticsBallastRightView";
        public const string DiagnosticsBallastContentView = "DiagnosticsBallastContentView";

        /// <summary>
        /// The DMX load diagnostics names keep the detail, tree and content layout noted in their
        /// side comments.
        /// </summary>
        public const string DiagnosticsDMXLoadsDetailsView = "DiagnosticsDMXLoadsDetailsView"; //'Selected View from the Tree
        public const string DiagnosticsDMXLoadsTreeView = "DiagnosticsDMXLoadsTreeView";       // User control for Left Nav
        public const string DiagnosticsDMXLoadsContentView = "DiagnosticsDMXLoadsContentView";  //' UserControl :Content View

        //'Leap Devices
        public const string DiagnosticsLeapDevicesContentView = "DiagnosticsLeapDevicesContentView";
        /// <summary>
        /// Leap device diagnostics complete the same triple, with the content view declared on the
        /// line above.
        /// </summary>
        public const string DiagnosticsLeapDevicesLeftView = "DiagnosticsLeapDevicesLeftView";
        public const string DiagnosticsLeapDevicesRightView = "DiagnosticsLeapDevicesRightView";

        /// <summary>
        /// The value drops the "Diagnostics" prefix that the identifier carries, so the compared
        /// text is "ActivityReportContentView".
        /// </summary>
        public const string DiagnosticsActivityReportContentView = "ActivityReportContentView";

        /*End : Activate Diagnostics*/

        //ReplaceProcessor
        public const string DiagnosticsProcessorView = "DiagnosticsProcessorView";

        /// <summary>
        /// The DALI emergency test has only a left and a right view name.
        /// </summary>
        public const string DaliEmergencyTestLeftView = "DaliEmergencyTestLeftView";//'Left View : Left Nav Tree
        public const string DaliEmergencyTestRightView = "DaliEmergencyTestRightView";

        /// <summary>
        /// These three identifiers begin with a lower-case letter while their values begin with an
        /// upper-case one. The value is what is compared, so the identifier's casing has no effect
        /// at run time.
        /// </summary>
        public const string naturalLightOptimizationLeftView = "NaturalLightOptimizationLeftView"; //'Left View : Left Nav Tree
        public const string naturalLightOptimizationRightPanelView = "NaturalLightOptimizationRightPanelView";//User control panel for Left top NavButtons
        public const string naturalLightOptimizationRightView = "NaturalLightOptimizationRightView";
       

        /// <summary>
        /// Integer constants in two separate ranges, with two values near one another and three
        /// consecutive ones below. Because they are const ints, they can serve as case labels in a
        /// switch and as attribute arguments. Their values are fixed into each user when that user
        /// is built.
        /// </summary>
        public const int ButtonLedRoomLogicMessage = 9590;
        public const int ButtonLedSceneLogicMessage = 9591;
        public const int ButtonLedPathwayLogicMessage = 1018;
        public const int ButtonLedMomentaryOnWhenPressedLogicMessage = 1019;
        public const int ButtonLedViaIntegrationLogicMessage = 1020;

        //processor sub location system
       public const string ProcessorSubSystemKey = "ProcessorSubSystemKey";
        /// <summary>
        /// Holds display text directly, unlike the ...StringId and ...TitleId members, which hold
        /// numbers. The key on the line above pairs with it under the processor sub-location
        /// heading.
        /// </summary>
        public const string ProcessorSubSystemTitle = "Properties";

        //Processors OS upgrade
        public const string ProcessorsOSUpgradeKey = "ProcessorsOSUpgradeKey";

        /// <summary>
        /// FixtureSchedule has no "View" suffix and is a different string from FixtureScheduleView,
        /// declared later.
        /// </summary>
        public const string FixtureSchedule = "FixtureSchedule";

        public const string DevicesView = "DevicesView";

        public const string LineItemsView = "LineItemsView";
        /// <summary>
        /// Property view names for device and equipment locations are separate keys from
        /// DeviceLocationsView and EquipmentLocationsView, declared earlier.
        /// </summary>
        public const string DeviceLocationPropertiesView = "DeviceLocationPropertiesView";
        public const string EquipmentLocationPropertiesView = "EquipmentLocationPropertiesView";
        public const string EquipmentAdvancedSettingsView = "EquipmentAdvancedSettingsView";
        public const string DMXColorTableView = "DMXColorTableView";
        public const string LoadScheduleReportView = "LoadScheduleReportView";
        public const string DevicesReportView = "DevicesReportView";
        public const string DMXScheduleReportView = "DMXScheduleReportView";
        public const string DMXScheduleReportParametersView = "DMXScheduleReportParametersView";
        public const string OneLineReportView = "OneLineReportView";
        /// <summary>
        /// The riser report has a container, a report and a title-block name. Area templates, shade
        /// drive layout and loop layout reports repeat this layering later.
        /// </summary>
        public const string RiserReportContainerView = "RiserReportContainerView";
        public const string RiserReportView = "RiserReportView";
        public const string RiserReportTitleBlockView = "RiserReportTitleBlockView";
        public const string ProjectInformationReportView = "ProjectInformationReportView";
        public const string BOMReportView = "BOMReportView";
        public const string SequenceOfOperationsReportView = "SequenceOfOperationsReportView";
        public const string BallastLinkScheduleReportView = "BallastLinkScheduleReportView";
        public const string EngravingReportView = "EngravingReportView";
        public const string PoEConnectionReportView = "PoEConnectionReportView";
        /// <summary>
        /// The identifier omits "Report", but the value includes it: the compared text is
        /// "PoEConnectionReportParametersView".
        /// </summary>
        public const string PoEConnectionParametersView = "PoEConnectionReportParametersView";
        /// <summary>
        /// The value is "EngravingPopupUserControl", unrelated in wording to the identifier.
        /// Anything matched against this name must use the value's text.
        /// </summary>
        public const string IconsAvailableForEngravingButtonControl = "EngravingPopupUserControl";
        /// <summary>
        /// These two values end in "ButtonControl" without the "View" that their identifiers end
        /// with.
        /// </summary>
        public const string ProgrammingIconsAvailableForEngravingButtonControlView = "ProgrammingIconsAvailableForEngravingButtonControl";
        public const string EngravingIconsAvailableForEngravingButtonControlView = "EngravingIconsAvailableForEngravingButtonControl";
        /* Wiring Report */
        public const string WiringReportView = "WiringReportView";
        public const string WiringReportParametersView = "WiringReportParametersView";
        /// <summary>
        /// This key ends in "Key" and is distinct from AvailableComponentsView, declared later,
        /// although both mention available components.
        /// </summary>
        public const string AvailableComponentsKey = "AvailableComponentsKey";
        /* Report package */
        public const string ReportPackageReportView = "ReportPackageReportView";
        /// <summary>
        /// Pairs with IntegrationReportParametersView, declared later, and sits under the report
        /// package heading beside ReportPackageReportView.
        /// </summary>
        public const string IntegrationReportView = "IntegrationReportView";

        

        //For paste Create New Area
        public const string PasteSpecialAreaView = "PasteSpecialAreaView";
        /// <summary>
        /// The area and device-location paste-special names differ only in their middle word.
        /// </summary>
        public const string PasteSpecialDeviceLocationView = "PasteSpecialDeviceLocationView";
        public const string ProjectDetailView = "ProjectDetailView";



        public const string DMXChannelReportView = "DMXChannelReportView";
        /// <summary>
        /// The DMX channel report pair follows the report and parameters pattern. It is separate
        /// from the DMX schedule pair declared earlier.
        /// </summary>
        public const string DMXChannelReportParametersView = "DMXChannelReportParametersView";

        /// <summary>
        /// Four report pairs follow, each a report name and its parameters name. The order of
        /// declarations does not pair them; only the shared wording does.
        /// </summary>
        public const string DeviceInstallationReportView = "DeviceInstallationReportView";
        public const string KeypadProgrammingReportView = "KeypadProgrammingReportView";
        public const string DeviceInstallationReportParametersView = "DeviceInstallationReportParametersView";
        public const string KeypadProgrammingReportParametersView = "KeypadProgrammingReportParametersView";
        public const string PanelScheduleReportView = "PanelScheduleReportView";
        public const string PanelScheduleReportParametersView = "PanelScheduleReportParametersView";
        public const string LoadWiringReportView = "LoadWiringReportView";
        public const string LoadWiringReportParametersView = "LoadWiringReportParametersView";

        public const string VingCardInputSelectorView = "VingCardInputSelectorView";

        /// <summary>
        /// The view name here and DefineDependentAreaViewTitle, declared later, are separate
        /// members: one a string key, the other an int text id.
        /// </summary>
        public const string DefineDependentAreaView = "DefineDependentAreaView";

        public const string IRRemoteInputNumberHelpView = "IRRemoteInputNumberHelpView";
        //Templates
        public const string TemplateUpdate = "TemplateUpdate";
        
        /// <summary>
        /// Paste options is a separate key from the two paste-special names above.
        /// </summary>
        public const string PasteOptionsView = "PasteOptionsView";

        public const string ProjectLocationWizardView = "ProjectLocationWizardView";
        public const string ProjectInformationWizardView = "ProjectInformationWizardView";
        public const string ProductToolBoxView = "ProductToolBoxView";
        public const string DefaultColorSelectionWizardView = "DefaultColorSelectionWizardView";
        /// <summary>
        /// The wizard and non-wizard default colour names differ only by "Wizard", and
        /// ProjectDefaultColorView later is a third, separate key.
        /// </summary>
        public const string DefaultColorSelectionView = "DefaultColorSelectionView";
        public const string MyProjectsSetupView = "MyProjectsSetupView";
        /// <summary>
        /// Text ids for wizard step titles sit beside the wizard view names, but nothing here links
        /// an id to a view. If the text behind this id has the two placeholders shown in its side
        /// comment, formatting it with 2 and 5 would give "STEP: 2 of 5".
        /// </summary>
        public const int StepStringId = 12542;  // "STEP: {0} of {1}";
        public const int ProjectLocationStringId = 12541;  // "PROJECT LOCATION";
        public const int SelectProjectNameStringId = 33690;  // "SELECT PROJECT";
        public const int ProjectInformationStringId = 12840;  // "PROJECT INFORMATION";
        public const int ProductToolBoxesStringId = 12839;  // "PRODUCT TOOLBOXES";
        public const int DefaultColorStringId = 12940;  // "DEFAULT COLORS"
        /// <summary>
        /// The ids above are not in numeric order and span different ranges, so one cannot be
        /// reached from another by adding an offset.
        /// </summary>
        public const int ProjectOptionsStringId = 13112;// "PROJECT OPTIONS";
        public const int MyProjectsImportStringId = 33404;// "MY PROJECTS IMPORT ";
        public const string ProjectOptionsWizardView = "ProjectOptionsWizardView";
        public const string ChangeCurrencyCodeView = "ChangeCurrencyCodeView";
        public const string MyProjectsImportSummaryView = "MyProjectsImportSummaryView";      
        public const string ExportToMyProjectView = "ExportToMyProjectView";
        /// <summary>
        /// The Athena migration flow has import, validate and main view names, each a separate key.
        /// </summary>
        public const string AthenaMigrationImportProjectView = "AthenaMigrationImportProjectView";
        public const string AthenaMigrationValidateProjectView = "AthenaMigrationValidateProjectView";
        public const string AthenaMigrationView = "AthenaMigrationView";

        /// <summary>
        /// Engraving order screens come as four view names, matched by wording to the four text ids
        /// just below.
        /// </summary>
        public const string EngravingManagerWizardView = "EngravingManagerWizardView";
        public const string EngravingOrderBillingDetailsView = "EngravingOrderBillingDetailsView";
        public const string EngravingOrderSubmissionView = "EngravingOrderSubmissionView";
        public const string EngravingOrderProcessingView = "EngravingOrderProcessingView";
        
        public const int EngravingManagerStringId = 19078;//  "ENGRAVING MANAGER";
        public const int EngravingOrderBillingDetailsStringId = 19076;//  "ENGRAVING ORDER BILLING DETAILS";
        public const int EngravingOrderSubmissionStringId = 19077;  //  "ENGRAVING ORDER SUBMISSION";
        /// <summary>
        /// This id lies outside the run of three consecutive ids above it, so the four cannot be
        /// handled as one range.
        /// </summary>
        public const int EngravingOrderProcessingStringId = 19130;  //  "ENGRAVING ORDER PROCESSING";


        public const string DatabaseIntegrityDetailsView = "DatabaseIntegrityDetailsView";

        /// <summary>
        /// ProjectProperties has no "View" suffix and differs from ProjectPropertiesView, declared
        /// later. The two location and options property views follow it.
        /// </summary>
        public const string ProjectProperties = "ProjectProperties";
        public const string ProjectLocationPropertiesView = "ProjectLocationPropertiesView";
        public const string ProjectOptionsPropertiesView = "ProjectOptionsPropertiesView";

        /* Preferences Page */
        public const string MyRoomPropertiesView = "MyRoomPropertiesView";
        /// <summary>
        /// Preference page names, one per preference area. Each is an independent key.
        /// </summary>
        public const string ProgrammingPreferencesView = "ProgrammingPreferencesView";
        public const string DevicePreferencesView = "DevicePreferencesView";
        public const string ReportPreferencesView = "ReportPreferencesView";

        public const string LoadPreferencesView = "LoadPreferencesView";
        public const string DayNightModeSettingsView = "DayNightModeSettingsView";

        /// <summary>
        /// The text id for the project properties title. It is an int, unlike
        /// ProcessorSubSystemTitle, which holds its text directly.
        /// </summary>
        public const int ProjectPropertiesTitleId = 16375;
        public const string SelectProjectNameView = "SelectProjectNameView";
        public const string ProjectInformationMainView = "ProjectInformationMainView";
        public const string ProjectNameConfirmationView = "ProjectNameConfirmationView";
        public const string ProjectInformationView = "ProjectInformationView";
        public const string ProjectDefaultColorView = "ProjectDefaultColorView";

        


            /// <summary>
            /// The indentation differs from the surrounding lines, but it is a member of the same
            /// class like the rest.
            /// </summary>
            public const string LegacySupportPreferenceView = "LegacySupportPreferenceView";
        public const string HospitalityPreferencesView = "HospitalityPreferencesView";


        public const string ConfigureOnPremServerView = "ConfigureOnPremServerView";

        public const string FeatureFlagOverrideView = "FeatureFlagOverrideView";

        /// <summary>
        /// A text id for the share-scene title, followed by six context keys for device presets,
        /// time clocks, shadow sensors, occupancy groups, sequences and weather. GPD and cloud
        /// integration add their own share-scene keys later, and those values omit the trailing
        /// "Key".
        /// </summary>
        public const int ShareSceneTitle = 12333;// "SHARE SCENE";
        public const string ShareSceneInDevicePresetKey = "ShareSceneInDevicePresetKey";
        public const string ShareSceneInTimeClockKey  = "ShareSceneInTimeClockKey";
        public const string ShareSceneInShadowSensorKey = "ShareSceneInShadowSensorKey";
        public const string ShareSceneInOccupancyGroupKey = "ShareSceneInOccupancyGroupKey";
        public const string ShareSceneInSequenceKey = "ShareSceneInSequenceKey";
        public const string ShareSceneInWeatherKey = "ShareSceneInWeatherKey";

        /// <summary>
        /// The calendar view key and its HWQS twin are separate strings, so each context gets its
        /// own entry.
        /// </summary>
        public const string CalendarViewKey = "CalendarViewKey";
        public const string HWQSCalendarViewKey = "HWQSCalendarViewKey";

        /// <summary>
        /// The no-shared-scene alert family covers the same six contexts as the share-scene keys,
        /// listed in a different order. Order does not matter for consts.
        /// </summary>
        public const int NoSharedSceneAlertTitle = 12627;// "NO SHARED SCENE ALERT";
        public const string NoSharedSceneAlertInDevicePresetKey = "NoSharedSceneAlertInDevicePresetKey";
        public const string NoSharedSceneAlertInTimeClockKey = "NoSharedSceneAlertInTimeClockKey";
        public const string NoSharedSceneAlertInShadowSensorKey = "NoSharedSceneAlertInShadowSensorKey";
        public const string NoSharedSceneAlertInSequenceKey = "NoSharedSceneAlertInSequenceKey";
        public const string NoSharedSceneAlertInWeatherKey = "NoSharedSceneAlertInWeatherKey";
        public const string NoSharedSceneAlertInOccupancyGroupKey = "NoSharedSceneAlertInOccupancyGroupKey";

        /// <summary>
        /// The use-shared-scene family again covers those six contexts. A new context would fit as
        /// one member in each of the three families, with its own distinct value.
        /// </summary>
        public const int UseSharedSceneTitle = 12618;// "USE SHARED SCENE";
        public const string UseSharedSceneViewInDevicePresetKey = "UseSharedSceneViewInDevicePresetKey";
        public const string UseSharedSceneViewInTimeClockKey = "UseSharedSceneViewInTimeClockKey";
        public const string UseSharedSceneViewInShadowSensorKey = "UseSharedSceneViewInShadowSensorKey";
        public const string UseSharedSceneViewInOccupancyGroupKey = "UseSharedSceneViewInOccupancyGroupKey";
        public const string UseSharedSceneViewInSequenceKey = "UseSharedSceneViewInSequenceKey";
        public const string UseSharedSceneViewInWeatherKey = "UseSharedSceneViewInWeatherKey";
        /// <summary>
        /// A text id for the variable title. The key on the next line is distinct from
        /// VariableMainView, declared in the Variable block.
        /// </summary>
        public const int VariableTitle = 13079;
		public const string VariableMainViewKey = "VariableMainViewKey";
		/// <summary>
		/// This key differs from FirmwareUpgradeView and from FirmwareUpgradeProgressView, declared
		/// later.
		/// </summary>
		public const string FirmwareUpgradeMainViewKey = "FirmwareUpgradeMainViewKey";
        public const string BackupToCloudView = "BackupToCloudView";
        public const string RestoreFromCloudView = "RestoreFromCloudView";
        public const string QuoteView = "QuoteView";
        /// <summary>
        /// The CPQ quote name is separate from QuoteView and QuoteInfoView, though all three
        /// concern quotes.
        /// </summary>
        public const string CPQQuoteView = "CPQQuoteView";
        public const string QuoteInfoView = "QuoteInfoView";
        public const string PlaceIntegrationSyncView = "PlaceIntegrationSyncView";
        public const string DeletePlacesOnServerView = "DeletePlacesOnServerView";
        public const string MyRoomXcProjectCreationView = "MyRoomXcProjectCreationView";
        public const string SendToQuotesToolView = "SendToQuotesToolView";
        public const string SendToQuotesToolSummaryView = "SendToQuotesToolSummaryView";
        /// <summary>
        /// This key is distinct from TerminalWindowView, declared later.
        /// </summary>
        public const string TerminalWindowMainViewKey = "TerminalWindowMainViewKey";
        public const string MoveSystemClusterView = "MoveSystemClusterView";
        public const string NetworkDiagnosticsView = "NetworkDiagnosticsView";
        public const string ProcessorNetworkDiagnosticView = "ProcessorNetworkDiagnosticView";
        public const string DesignerToServerNetworkDiagnosticView = "DesignerToServerNetworkDiagnosticView";
        public const string ServerDiagnosticsView = "ServerDiagnosticsView";
        /// <summary>
        /// The power supply keys here are separate from the view names AddNewPowerSupplyView,
        /// AddExistingPowerSupplyView and LinkAssignmentPowerSupplyView, declared later. The area
        /// tree name is a fourth string.
        /// </summary>
        public const string AddNewPowerSupplyKey = "AddNewPowerSupplyKey";
        public const string AddNewPowerSupplyAreaTree = "AddNewPowerSupplyAreaTree";
        public const string AddExistingPowerSupplyKey = "AddExistingPowerSupplyKey";
        public const string LinkAssignmentPowerSupplyKey = "LinkAssignmentPowerSupplyKey";
        /// <summary>
        /// These two strings differ only by the leading "I", so each must be used exactly.
        /// </summary>
        public const string Shell = "Shell";
        public const string IShell = "IShell";
        public const string RequestAccessView = "RequestAccessView";
        public const string SubmitNewFeedbackView = "SubmitNewFeedbackView";
        public const string UserLoginForFeedbackView = "UserLoginForFeedbackView";
        public const string SuggestionBoxView = "SuggestionBoxView";
        public const string UserProfileView = "UserProfileView";
        public const string TutorialView = "TutorialView";
        public const string NotificationCenterView = "NotificationCenterView";
        public const string AboutView = "AboutView";
        public const string SaveWithNotesView = "SaveWithNotesView";
        public const string ShortcutView = "ShortcutView";
        public const string SupportView = "SupportView";
        public const string SupportFileView = "SupportFileView";
        public const string OnPremPackageUploadView = "OnPremPackageUploadView";
        public const string XCBulkOperationView = "XCBulkOperationView";
        public const string EngravingManagerHelpWindowView = "EngravingManagerHelpWindowView";
        public const string EngravingReportReviewView = "EngravingReportReviewView";
        /// <summary>
        /// The content view names come in plain, classic and standalone QS classic forms, three
        /// separate keys.
        /// </summary>
        public const string ContentView = "ContentView";
        public const string ClassicContentView = "ClassicContentView";
        public const string StandaloneQSClassicContentView = "StandaloneQSClassicContentView";
        public const string ShareSceneView = "ShareSceneView";

        /* CalendarView */
        public const string CalendarLeftNavView = "CalendarLeftNavView";
        /// <summary>
        /// The calendar has left-nav, main and detail view names plus a time clock occurrence view.
        /// None is the same as CalendarViewKey above.
        /// </summary>
        public const string CalendarMainView = "CalendarMainView";
        public const string CalendarDetailView = "CalendarDetailView";
        public const string TimeClockEventOccurenceView = "TimeClockEventOccurenceView";

        /// <summary>
        /// View names for the no-shared-scene alert and the use-shared-scene screens. The keys
        /// above are per context, while these two names are single.
        /// </summary>
        public const string NoSharedSceneAlertView = "NoSharedSceneAlertView";
        public const string UseSharedSceneView = "UseSharedSceneView";

        public const string FirmwareUpgradeView = "FirmwareUpgradeView";
        public const string TerminalWindowView = "TerminalWindowView";
        public const string EngravingManagerMailDetailsView = "EngravingManagerMailDetailsView";

        /// <summary>
        /// Design screen part names: action selector, area tree, available components, properties
        /// and engraving.
        /// </summary>
        public const string DesignView = "DesignView";
        public const string ActionSelectorView = "ActionSelectorView";
        public const string AreaTreeView = "AreaTreeView";
        public const string AvailableComponentsView = "AvailableComponentsView";
        public const string PropertiesView = "PropertiesView";
        public const string EngravingView = "EngravingView";

        /// <summary>
        /// Link screen names cover a tree, assignable items, and assigned items shown as a grid and
        /// as a graph.
        /// </summary>
        public const string LinkTreeView = "LinkTreeView";
        public const string LinkAssignableItemsTreeView = "LinkAssignableItemsTreeView";
        public const string LinkAssignedItemsGridView = "LinkAssignedItemsGridView";
        public const string LinkAssignedItemsGraphView = "LinkAssignedItemsGraphView";
        public const string LinkAssignmentPowerSupplyView = "LinkAssignmentPowerSupplyView";

        /*Program*/
        public const string SharedSceneTreeView = "SharedSceneTreeView";
        /// <summary>
        /// The generic preset assignment names here have no feature prefix. The prefixed feature
        /// grids declared earlier are separate keys from these.
        /// </summary>
        public const string PresetAssignmentTreeAndGridView = "PresetAssignmentTreeAndGridView";
        public const string AssignableObjectTreeView = "AssignableObjectTreeView";
        public const string PresetAssignmentGridView = "PresetAssignmentGridView";
        public const string ProgrammingView = "ProgrammingView";
        public const string ButtonPropertiesView = "ButtonPropertiesView";
        public const string HWQSButtonPropertiesView = "HWQSButtonPropertiesView";
        /// <summary>
        /// Advanced conditional programming has one generic name plus device, occupancy, time clock
        /// and sensor variants. Matching trigger selector names follow, and cloud integration,
        /// weather and door programming add their own pairs later.
        /// </summary>
        public const string AdvancedConditionalProgrammingView = "AdvancedConditionalProgrammingView";
        public const string DevicesAdvancedConditionalProgrammingView = "DevicesAdvancedConditionalProgrammingView";
        public const string OccupancyAdvancedConditionalProgrammingView = "OccupancyAdvancedConditionalProgrammingView";
        public const string TimeClockAdvancedConditionalProgrammingView = "TimeClockAdvancedConditionalProgrammingView";
        public const string SensorAdvancedConditionalProgrammingView = "SensorAdvancedConditionalProgrammingView";
        /// <summary>
        /// Trigger selector names mirror the five programming names above, one for one.
        /// </summary>
        public const string AdvancedConditionalTriggerSelectorView = "AdvancedConditionalTriggerSelectorView";
        public const string DevicesAdvancedConditionalTriggerSelectorView = "DevicesAdvancedConditionalTriggerSelectorView";
        public const string OccupancyAdvancedConditionalTriggerSelectorView = "OccupancyAdvancedConditionalTriggerSelectorView";
        public const string TimeClockAdvancedConditionalTriggerSelectorView = "TimeClockAdvancedConditionalTriggerSelectorView";
        public const string SensorAdvancedConditionalTriggerSelectorView = "SensorAdvancedConditionalTriggerSelectorView";
        public const string PresetSelectionView = "PresetSelectionView";
        public const string ButtonTypeView = "ButtonTypeView";
        public const string SceneDetailView = "SceneDetailView";
        /// <summary>
        /// DefineShadePresetsView ends in "Presets" and is a different string from
        /// DefineShadePresetView, declared earlier in the Program block.
        /// </summary>
        public const string DefineShadePresetsView = "DefineShadePresetsView";
        public const string ShadePresetDetailView = "ShadePresetDetailView";

        /*Variable*/
        public const string VariableTreeView = "VariableTreeView";
        /// <summary>
        /// The variable main view name, distinct from VariableMainViewKey and
        /// VariableTreeAndDetailView, which are declared earlier.
        /// </summary>
        public const string VariableMainView = "VariableMainView";
        public const string VariableDetailView = "VariableDetailView";

        /*Transfer*/
        public const string ActivateView = "ActivateView";
        /// <summary>
        /// Transfer screen names: main, input, output and details.
        /// </summary>
        public const string TransferView = "TransferView";
        public const string TransferInputView = "TransferInputView";
        public const string TransferOutputView = "TransferOutputView";
        public const string TransferDetailsView = "TransferDetailsView";

        /*Diagnostics*/
        public const string DiagnosticsView = "DiagnosticsView";

        /// <summary>
        /// The BOM view and its report parameters name. BOMReportView, declared earlier, completes
        /// the set.
        /// </summary>
        public const string BOMView = "BOMView";
        public const string BOMReportParametersView = "BOMReportParametersView";

        public const string LoadScheduleView = "LoadScheduleView";
        public const string LoadScheduleReportParametersView = "LoadScheduleReportParametersView";

        public const string DevicesReportParametersView = "DevicesReportParametersView";
        public const string OneLineView = "OneLineView";
        /// <summary>
        /// The underscore and "_New" are part of the value, so this is a different key from
        /// OneLineView.
        /// </summary>
        public const string OneLineView_New = "OneLineView_New";
        public const string OneLineReportParametersView = "OneLineReportParametersView";
        /// <summary>
        /// The riser report parameters name joins the riser container, report and title-block names
        /// declared earlier.
        /// </summary>
        public const string RiserReportParametersView  = "RiserReportParametersView";
        public const string IntegrationReportParametersView = "IntegrationReportParametersView";
        
        public const string ReportContainerView = "ReportContainerView";
        public const string ReportView = "ReportView";

        public const string ProjectInformationReportParametersView = "ProjectInformationReportParametersView";

        public const string SequenceOfOperationsReportParametersView = "SequenceOfOperationsReportParametersView";
        
        /// <summary>
        /// The value ends in "ReportParameterView", singular, and is compared exactly as written.
        /// </summary>
        public const string BallastLinkScheduleReportParameterView = "BallastLinkScheduleReportParameterView";

        /// <summary>
        /// Report centre, homeowner edit and vacation time clock event report names are single keys
        /// without parameters partners here.
        /// </summary>
        public const string ReportCenterView = "ReportCenterView";
        public const string HomeOwnerEditReportView = "HomeOwnerEditReportView";
        public const string VacationModeTimeClockEventsReportView = "VacationModeTimeClockEventsReportView";

        public const string WizardView = "WizardView";
        public const string ProjectLocationView = "ProjectLocationView";
        public const string ProjectOptionsView = "ProjectOptionsView";
        public const string ProjectPropertiesView = "ProjectPropertiesView";
        public const string FixtureScheduleView = "FixtureScheduleView";
        /// <summary>
        /// The value is "UserDefinedFixtureScheduleView", the same spelling as the identifier two
        /// lines below. That identifier's own value ends in "2", so the two constants never share a
        /// value.
        /// </summary>
        public const string CustomFixtureScheduleView = "UserDefinedFixtureScheduleView";

        public const string UserDefinedFixtureScheduleView = "UserDefinedFixtureScheduleView2";
        /// <summary>
        /// The standalone QS and shade template names are further separate keys in the fixture
        /// schedule set.
        /// </summary>
        public const string StandaloneQSUserDefinedFixtureScheduleView = "StandaloneQSUserDefinedFixtureScheduleView";
        public const string UserDefinedShadeTemplatesView = "UserDefinedShadeTemplatesView";

        /// <summary>
        /// Fixture schedule names, one per fixture family. Each value matches its identifier.
        /// </summary>
        public const string LedFixtureScheduleView = "LedFixtureScheduleView";
        public const string BelridorFixturesScheduleView = "BelridorFixturesScheduleView";
        public const string EcosystemEmbeddedFixtureScheduleView = "EcosystemEmbeddedFixtureScheduleView";
        public const string WhiteTuningFixtureScheduleView = "WhiteTuningFixtureScheduleView";
        public const string WhiteTuningMainFixtureScheduleView = "WhiteTuningMainFixtureScheduleView";
        public const string CommercialDaliType8FixtureScheduleView = "CommercialDaliType8FixtureScheduleView";
        public const string LSIFixtureScheduleView = "LSIFixtureScheduleView";
        public const string LimelightFixtureScheduleView = "LimelightFixtureScheduleView";
        public const string BelridorLightsFixtureScheduleView = "BelridorLightsFixtureScheduleView";
        public const string LegacyKNETFixtureScheduleView = "LegacyKNETFixtureScheduleView";
        public const string SmartLightsFixtureScheduleView = "SmartLightsFixtureScheduleView";
        public const string ControlStationColorView = "ControlStationColorView";
        public const string ControlStationNotesView = "ControlStationNotesView";
        public const string AddNewPowerSupplyView = "AddNewPowerSupplyView";
        public const string AddExistingPowerSupplyView = "AddExistingPowerSupplyView";
        public const string ReportPackageView = "ReportPackageView";
        public const string ReportPackageParametersView = "ReportPackageParametersView";
        /// <summary>
        /// These are unrelated single keys for load boost, swatches and dynamic keypad screens.
        /// </summary>
        public const string LoadBoostPercentageView = "LoadBoostPercentageView";
        public const string ColorSwatchesView = "ColorSwatchesView";
        public const string DynamicKeypadConfigurationLeftNavView = "DynamicKeypadConfigurationLeftNavView";
        public const string DynamicKeypadConfigurationMainView = "DynamicKeypadConfigurationMainView";
        public const string DynamicKeypadConfigurationDetailView = "DynamicKeypadConfigurationDetailView";
        public const string DynamicKeypadLoadControlView = "DynamicKeypadLoadControlView";
        public const string SubsystemTreeView = "SubsystemTreeView";
        /// <summary>
        /// A text id for the subsystem tree title, kept beside the subsystem tree view names.
        /// </summary>
        public const int SubsystemTreeTitleId = 16980;
        public const string SubsystemSelectorTreeView = "SubsystemSelectorTreeView";

        public const string ShadeConfigurationView = "ShadeConfigurationView";
        public const string DeviceLinkSummaryView = "DeviceLinkSummaryView";

        public const string ShadeDetailView = "ShadeDetailView";
        public const string ShadeControllableOutputView = "ShadeControllableOutputView";
        /// <summary>
        /// Integration command set names: main, left nav and details.
        /// </summary>
        public const string IntegrationCommandSetsMainView = "IntegrationCommandSetsMainView";
        public const string IntegrationCommandSetsLeftNavView = "IntegrationCommandSetsLeftNavView";
        public const string IntegrationCommandSetDetailsView = "IntegrationCommandSetDetailsView";
        public const string ConfigureIntegrationMainView = "ConfigureIntegrationMainView";
        public const string TelnetLoginsView = "TelnetLoginsView";
        public const string IntegrationIdsTreeView = "IntegrationIdsTreeView";
        /// <summary>
        /// The BACnet names cover configuration, network settings, applying settings and a report
        /// pair.
        /// </summary>
        public const string ConfigureBACnetIntegrationMainView = "ConfigureBACnetIntegrationMainView";
        public const string BACnetView = "BACnetView";
        public const string BACnetNetworkSettingsView = "BACnetNetworkSettingsView";
        public const string ApplyBACnetNetworkSettingsView = "ApplyBACnetNetworkSettingsView";
        /// <summary>
        /// These progress names carry no "View" suffix.
        /// </summary>
        public const string ApplyChangesProgress = "ApplyChangesProgress";
        public const string ConnectBridgeApplyChangesProgress = "ConnectBridgeApplyChangesProgress";
        public const string ApplyPostActivationSettingsView = "ApplyPostActivationSettingsView";
        public const string BACnetReportView = "BACnetReportView";
        public const string BACnetReportParametersView = "BACnetReportParametersView";

        public const string DatabaseMergeView = "DatabaseMergeView";

        /// <summary>
        /// The DALI extraction, channel and ballast communication names are independent keys.
        /// </summary>
        public const string DALIParameterExtractionView = "DALIParameterExtractionView";
        public const string ChannelView = "ChannelView";
        public const string VerifyBallastCommunicationView = "VerifyBallastCommunicationView";
        /// <summary>
        /// The ballast addressing option names use unaddress, remap and duplicate-address wording.
        /// </summary>
        public const string AdvanceAddressingOptionsView = "AdvanceAddressingOptionsView";
        public const string UnaddressBallastView = "UnaddressBallastView";
        public const string RemapBallastAddressView = "RemapBallastAddressView";
        public const string ResolveDuplicateAddressView = "ResolveDuplicateAddressView";
        /// <summary>
        /// Natural Show has left, right, main and bottom view names.
        /// </summary>
        public const string NaturalShowLeftView = "NaturalShowLeftView";
        public const string NaturalShowRightView = "NaturalShowRightView";
        public const string NaturalShowMainView = "NaturalShowMainView";
        public const string NaturalShowBottomView = "NaturalShowBottomView";

        public const string CuratedContentLibraryMainView = "CuratedContentLibraryMainView";
        public const string CuratedContentLibraryLeftView = "CuratedContentLibraryLeftView";

        /*GPD - GlobalPowerDevice*/
        public const string GPDTimeoutView = "GPDTimeoutView";
        /// <summary>
        /// The GPD block follows the same preset tree-and-grid layout as the other programming
        /// features.
        /// </summary>
        public const string GPDDetailsView = "GPDDetailsView";
        public const string GPDAssignableObjectsTreeView = "GPDAssignableObjectsTreeView";
        public const string GPDPresetAssignmentGridView = "GPDPresetAssignmentGridView";       
        /// <summary>
        /// These three values omit the "Key" that their identifiers end with, for example
        /// "ShareSceneInGPD". The compared text is the value.
        /// </summary>
        public const string ShareSceneInGPDKey = "ShareSceneInGPD";
        public const string NoSharedSceneAlertInGPDKey = "NoSharedSceneAlertInGPD";
        public const string UseSharedSceneViewInGPDKey = "UseSharedSceneViewInGPD";
        /// <summary>
        /// The GPD tree-and-grid name ends the block and is distinct from the generic
        /// PresetAssignmentTreeAndGridView.
        /// </summary>
        public const string GPDPresetAssignmentTreeAndGridView = "GPDPresetAssignmentTreeAndGridView";


        /// <summary>
        /// Conversion conflict and migration information names belong to project conversion
        /// screens.
        /// </summary>
        public const string ConversionConflictMessageDialogView = "ConversionConflictMessageDialogView";
        public const string ProjectMigrationInformationView = "ProjectMigrationInformationView";


        public const string EquipmentPropertiesView = "EquipmentPropertiesView";
        /// <summary>
        /// The value's spelling differs from the identifier's, so the compared text is the one in
        /// quotes.
        /// </summary>
        public const string InternationalEquipmentProperiesView = "InternationalEquipmentPropertiesView";
        public const string EquipmentColorView = "EquipmentColorView";
        /// <summary>
        /// The value drops the trailing "Key".
        /// </summary>
        public const string EngravingManagerEmailViewKey = "EngravingManagerEmailView";
        
        /* Area Templates*/
        public const string AreaTemplateSettingsView = "AreaTemplateSettingsView";
        /// <summary>
        /// The area template settings and main names are separate from AreaTemplatePanelContentView
        /// and the report names declared later.
        /// </summary>
        public const string AreaTemplateView = "AreaTemplateView";

        public const string AreaFunctionsAreasTreeView = "AreaFunctionsAreasTreeView";

        public const string AreaFunctionDetailsView = "AreaFunctionDetailsView";

        public const string SubsystemDetailsView = "SubsystemDetailsView";

        /// <summary>
        /// Subsystem screen names for the left view, assigned items, assignable items tree and
        /// popup are each separate keys, alongside SubsystemTreeView and SubsystemSelectorTreeView.
        /// </summary>
        public const string SubsystemLeftView = "SubsystemLeftView";

        public const string SubsystemAssignedItemsView = "SubsystemAssignedItemsView";

        public const string SubsystemAssignableItemsTreeView = "SubsystemAssignableItemsTreeView";

        public const string SubsystemPopupView = "SubsystemPopupView";

        public const string ConfigureAllAreasView = "ConfigureAllAreasView";
        /// <summary>
        /// Title ids for two area screens. Their view keys are separate string members.
        /// </summary>
        public const int ConfigureAllAreasTitle = 24477; // "Configure all Areas";
        public const int DefineDependentAreaViewTitle = 21468; // "Define dependent area";

        public const string TimeoutUpdatePopUpView = "TimeoutUpdatePopUpView";
        public const string IntegrationIdOffsetPopUpView = "IntegrationIdOffsetPopUpView";

        /// <summary>
        /// The where-programmed feature has a main view, a details view and a left-nav view name.
        /// </summary>
        public const string WhereProgrammedView = "WhereProgrammedView";
        public const string WhereProgrammedDetailsView = "WhereProgrammedDetailsView";
        public const string LeftNavWhereProgrammedView = "LeftNavWhereProgrammedView";

        public const string VerifyTuningSettingsView = "VerifyTuningSettingsView";

        public const string ApplicationNotesView = "ApplicationNotesView";
        /// <summary>
        /// The quick entry and child load names are independent keys.
        /// </summary>
        public const string QuickEntryView = "QuickEntryView";
        public const string AddChildLoadsView = "AddChildLoadsView";

        
        public const string NightlightSettingsView = "NightlightSettingsView";

        public const string LoginView = "LoginView";
        public const string ProductSelectionView = "ProductSelectionView";

        public const string AdvancedPresenceDetectionSettingView = "AdvancedPresenceDetectionSettingView";

        public const string AccountPrivacySettingsView = "AccountPrivacySettingsView";

        public const string ProjectColorSelectionView = "ProjectColorSelectionView";

        /* Floor Plan */

        public const string CanvasContentView = "CanvasContentView";

        /// <summary>
        /// Floor plan panel names pair a content view with a view-model name, as in the three
        /// view-model names just below. Each view model is named by its own string.
        /// </summary>
        public const string FloorPlanLeftView = "FloorPlanLeftView";

        public const string FloorPlanSelectionToolbarView = "FloorPlanSelectionToolbarView";

        public const string FloorPlanNavigationToolbarView = "FloorPlanNavigationToolbarView";

        public const string FloorPlanFixturePanelContentView = "FloorPlanFixturePanelContentView";

        public const string FloorPlanDevicePanelContentView = "FloorPlanDevicePanelContentView";

        public const string FloorPlanSmartLightsPanelContentView = "FloorPlanSmartLightsPanelContentView";
        public const string FloorPlanDevicePanelViewModel = "FloorPlanDevicePanelViewModel";
        public const string FloorPlanSmartLightsPanelViewModel = "FloorPlanSmartLightsPanelViewModel";
        public const string FloorPlanFixturePanelViewModel = "FloorPlanFixturePanelViewModel";

        public const string AreaSearchBoxView = "AreaSearchBoxView";
        

        public const string CombinedDevicePickerViewModel = "CombinedDevicePickerViewModel";

        /// <summary>
        /// The layers and area template panels each have a content view and a view-model name.
        /// </summary>
        public const string LayersPanelContentView = "LayersPanelContentView";
        public const string LayersPanelViewModel = "LayersPanelViewModel";
        public const string AreaTemplatePanelContentView = "AreaTemplatePanelContentView";
        public const string AreaTemplatePanelViewModel = "AreaTemplatePanelViewModel";

        public const string FloorPlanShadePanelContentView = "FloorPlanShadePanelContentView";

        public const string FloorPlanRiserPanelContentView = "FloorPlanRiserPanelContentView";
        /// <summary>
        /// The riser panel view-model value ends in "ContentViewModel", unlike the other panel
        /// view-model names, which end in "PanelViewModel".
        /// </summary>
        public const string FloorPlanRiserPanelContentViewModel = "FloorPlanRiserPanelContentViewModel";


        public const string FloorPlanShadePanelViewModel = "FloorPlanShadePanelViewModel";

        public const string ToolsPanelContentView = "ToolsPanelContentView";
        public const string ShadeWithoutTemplatePanelView = "ShadeWithoutTemplatePanelView";

        public const string ToolsPanelViewModel = "ToolsPanelViewModel";

        /// <summary>
        /// The fixture and area stamping names include a stamped-and-associated area variant.
        /// </summary>
        public const string NewFixtureStampedView = "NewFixtureStampedView";
        public const string EditFixturePopupView = "EditFixturePopupView";

        public const string NewAreaStampedView = "NewAreaStampedView";
        public const string NewAreaStampedAndAssociatedView = "NewAreaStampedAndAssociatedView";

        public const string ThirdPartyDinRailPanelPropertiesView = "ThirdPartyDinRailPanelPropertiesView";
        public const string EmergencyLightingInterfacePropertiesView = "EmergencyLightingInterfacePropertiesView";

        /// <summary>
        /// Canvas popup names: one key for each popup.
        /// </summary>
        public const string AreaHeightPopupView = "AreaHeightPopupView";
        public const string AddAnnotationsView = "AddAnnotationsView";
        public const string ErrorMessagePopupView = "ErrorMessagePopupView";
        public const string ConnectionOptionsPopupView = "ConnectionOptionsPopupView";
        public const string ConnectionConfirmationPopupView = "ConnectionConfirmationPopupView";

        public const string ConnectionReOrderingConfirmationPopupView = "ConnectionReOrderingConfirmationPopupView";

        public const string ReferenceTextPopupView = "ReferenceTextPopupView";

        public const string ShadeCallOutPopupView = "ShadeCallOutPopupView";

        public const string ReplaceCanvasChildItemView = "ReplaceCanvasChildItemView";

        /// <summary>
        /// The value is only "LoadDetails", shorter than the identifier.
        /// </summary>
        public const string LoadDetailsPopupView = "LoadDetails";

        public const string ZoneSelectionPopupView = "ZoneSelectionPopupView";

        /// <summary>
        /// These values read "EditPropertiesView" and "ResiEditPropertiesView", without the "Panel"
        /// found in the identifiers.
        /// </summary>
        public const string EditPanelPropertiesView = "EditPropertiesView";
        public const string ResiEditPanelPropertiesView = "ResiEditPropertiesView";

        public const string GenerateSOOForAreaTemplatePopupView = "GenerateSOOForAreaTemplatePopupView";

        public const string AreaFunctionsWarningPopupView = "AreaFunctionsWarningPopupView";

        public const string FloorCanvasSelectionView = "FloorCanvasSelectionView";

        public const string AssignDaylightRowPopupView = "AssignDaylightRowPopupView";

        /// <summary>
        /// The control station, colour picker, riser colour picker and custom device property names
        /// are separate keys.
        /// </summary>
        public const string EditControlStationPropertiesView = "EditControlStationPropertiesView";
        public const string ColorPickerPopupView = "ColorPickerPopupView";
        public const string RiserColorPickerPopupView = "RiserColorPickerPopupView";
        public const string EditCustomDevicePropertiesView = "EditCustomDevicePropertiesView";

        public const string FloorPlanPalettesView = "FloorPlanPalettesView";
        public const string EditShadePropertiesView = "EditShadePropertiesView";

        public const string AreaFunctionsWarningContainerView = "AreaFunctionsWarningContainerView";

        /// <summary>
        /// The shade validation and canvas warning names are independent popup keys.
        /// </summary>
        public const string ShadeValidationDetailPopupView = "ShadeValidationDetailPopupView";
        public const string ShadeFixtureValidationPopupView = "ShadeFixtureValidationPopupView";
        public const string CanvasWarningView = "CanvasWarningView";
        public const string PalleteWarningView = "PalleteWarningView";

        /// <summary>
        /// The disclaimer and RFI popup names include a container view for the RFI popup.
        /// </summary>
        public const string DisclaimerView = "DisclaimerView";
        public const string EmergencyPowPakDisclaimerView = "EmergencyPowPakDisclaimerView";
        public const string RFIPopupView = "RFIPopupView";
        public const string RFIPopupContainerView = "RFIPopupContainerView";
        public const string DevicePropertiesPopupView = "DevicePropertiesPopupView";

        public const string WarningPopupView = "WarningPopupView";
        public const string EditEnclosurePropertiesView = "EditEnclosurePropertiesView";
        public const string EditOblaniaCablePopupView = "EditOblaniaCablePopupView";
        public const string CertificateGuideView = "CertificateGuideView";
		public const string ProcessorMountingGuideView = "ProcessorMountingGuideView";

        /// <summary>
        /// The graphical area templates report has container and parameters names plus report,
        /// title block, content, RCP and legend names. The shade drive layout block below repeats
        /// this layering with its own prefix.
        /// </summary>
        public const string GraphicalAreaTemplatesReportContainerView = "GraphicalAreaTemplatesReportContainerView";
        public const string GraphicalAreaTemplatesParametersView = "GraphicalAreaTemplatesParametersView";

        public const string AreaTemplatesReportView = "AreaTemplatesReportView";
        public const string AreaTemplatesTitleBlockView = "AreaTemplatesTitleBlockView";
        /// <summary>
        /// The D-size and letter-size content names carry an "AreaTemplates" prefix here. The loop
        /// layout block later uses the unprefixed forms, so the prefix keeps these apart.
        /// </summary>
        public const string AreaTemplatesDSizeTitleBlockContentView = "AreaTemplatesDSizeTitleBlockContentView";
        public const string AreaTemplatesLetterSizeTitleBlockContentView = "AreaTemplatesLetterSizeTitleBlockContentView";
        public const string AreaTemplatesLetterSizeGeneralNotesContentView = "AreaTemplatesLetterSizeGeneralNotesContentView";
        public const string AreaTemplatesLetterSizeFloorPlanContentView = "AreaTemplatesLetterSizeFloorPlanContentView";
        public const string AreaTemplatesRCPView = "AreaTemplatesRCPView";
        public const string AreaTemplatesLegendView = "AreaTemplatesLegendView";

        /// <summary>
        /// The shade drive layout set mirrors the area templates set member for member, with
        /// "ShadeDriveLayout" in place of "AreaTemplates".
        /// </summary>
        public const string ShadeDriveLayoutReportContainerView = "ShadeDriveLayoutReportContainerView";
        public const string ShadeDriveLayoutParametersView = "ShadeDriveLayoutParametersView";
        public const string ShadeDriveLayoutReportView = "ShadeDriveLayoutReportView";
        public const string ShadeDriveLayoutTitleBlockView = "ShadeDriveLayoutTitleBlockView";
        public const string ShadeDriveLayoutDSizeTitleBlockContentView = "ShadeDriveLayoutDSizeTitleBlockContentView";
        public const string ShadeDriveLayoutLetterSizeTitleBlockContentView = "ShadeDriveLayoutLetterSizeTitleBlockContentView";
        public const string ShadeDriveLayoutLetterSizeGeneralNotesContentView = "ShadeDriveLayoutLetterSizeGeneralNotesContentView";
        public const string ShadeDriveLayoutLetterSizeFloorPlanContentView = "ShadeDriveLayoutLetterSizeFloorPlanContentView";
        public const string ShadeDriveLayoutRCPView = "ShadeDriveLayoutRCPView";
        public const string ShadeDriveLayoutLegendView = "ShadeDriveLayoutLegendView";

        /// <summary>
        /// The fixture assumptions and pre-startup checklist reports are report and parameters
        /// pairs.
        /// </summary>
        public const string FixtureAssumptionsReportView = "FixtureAssumptionsReportView";
        public const string FixtureAssumptionsReportParametersView = "FixtureAssumptionsReportParametersView";

        public const string PreStartupChecklistReportView = "PreStartupChecklistReportView";
        public const string PreStartupChecklistReportParametersView = "PreStartupChecklistReportParametersView";

        /// <summary>
        /// The loop layout report adds a container name, like the riser and area template reports.
        /// </summary>
        public const string LoopLayoutReportContainerView = "LoopLayoutReportContainerView";
        public const string LoopLayoutReportView = "LoopLayoutReportView";
        public const string LoopLayoutReportParametersView = "LoopLayoutReportParametersView";

        /// <summary>
        /// The sensor mode and zone property names sit with the sensor programming detail, grid and
        /// tree names just below.
        /// </summary>
        public const string AddSensorModeView = "AddSensorModeView";
        public const string ZonePropertiesView = "ZonePropertiesView";
        public const string EditSensorModesView = "EditSensorModesView";

        public const string SensorProgrammingDetailView = "SensorProgrammingDetailView";
        public const string SensorPresetAssignmentGridView = "SensorPresetAssignmentGridView";
        public const string SensorAssignableObjectTreeView = "SensorAssignableObjectTreeView";

        public const string LoopLayoutTitleBlockView = "LoopLayoutTitleBlockView";
        public const string LoopLayoutDefaultGraphicNoticeView = "LoopLayoutDefaultGraphicNoticeView";
        /// <summary>
        /// These content names have no report prefix and belong to the loop layout group they
        /// follow.
        /// </summary>
        public const string DSizeTitleBlockContentView = "DSizeTitleBlockContentView";
        public const string LetterSizeTitleBlockContentView = "LetterSizeTitleBlockContentView";
        public const string LetterSizeGeneralNotesContentView = "LetterSizeGeneralNotesContentView";
        public const string LetterSizeFloorPlanContentView = "LetterSizeFloorPlanContentView";
        public const string LoopLayoutRCPView = "LoopLayoutRCPView";
        public const string LoopLayoutLegendView = "LoopLayoutLegendView";

        public const string BaudRateSettingView = "BaudRateSettingView";
        public const string LicensesAndServicesView = "LicensesAndServicesView";

        /// <summary>
        /// Hyperion wizard view names are each matched by wording to a header text id below.
        /// Nothing here binds a view to its id.
        /// </summary>
        public const string HyperionSettingsWizardView = "HyperionSettingsWizardView";
        public const string FacingDirectionView = "FacingDirectionView";
        public const string WindowTypeView = "WindowTypeView";
        public const string ShadeAlignmentView = "ShadeAlignmentView";
        public const string OverrideSettingsView = "OverrideSettingsView";
        public const int HyperionSettingsWizardStringId = 25671; // HYPERION SETTINGS WIZARD
        public const int FacadeHeaderStringId = 4122; // Direction facade
        public const int WindowTypeHeaderStringId = 6606; // WINDOW TYPE
        public const int ShadeAlignmentHeaderStringId = 26063; // SHADE ALIGNMENT
        public const int AdvancedSettingsHeaderStringId = 25490; // Advanced settings
        /// <summary>
        /// The facade calculation view and its PDF key are separate strings.
        /// </summary>
        public const string FacadeCalculationView = "FacadeCalculationView";
        public const string FacadeCalculationPDFKey = "FacadeCalculationPDFKey";
        public const string SensorDataLoggingView = "SensorDataLoggingView";
        public const string ControlIntentReportView = "ControlIntentReportView";
        public const string ControlIntentReportParametersView = "ControlIntentReportParametersView";
        public const string LinkAndDeviceTypeSelectionView = "LinkAndDeviceTypeSelectionView";

        public const string FirmwareUpgradeProgressView = "FirmwareUpgradeProgressView";
        public const string QuantumDefineSharedScenesView = "QuantumDefineSharedScenesView";

        /// <summary>
        /// Text ids for canvas context menu items. Two pairs share a number: the dependent-area
        /// items both use 25545 and the two split items both use 28040. Each of those pairs shows
        /// the same text, and changing one member's number leaves the other unchanged.
        /// </summary>
        public const int ShowScaleCommandCanvasMenuItemStringID = 26614; // "Show scale...";
        public const int ShowMeasurementCommandCanvasMenuItemStringID = 25070; // "Show measurement..";
        public const int OpenPopupCommandCanvasMenuItemStringID = 12; // "Edit properties...";
        public const int AreaShapeAddedCommandCanvasMenuItemStringID = 25545; // "Add dependent area...";
        public const int SetEmergencyLevelCommandCanvasMenuItemStringID = 34513; // "Set as Emergency lighting level"
        public const int SetNonEmergencyLevelCommandCanvasMenuItemStringID = 34519; // "Set as Non-Emergency lighting level"
        public const int DeleteShapesCommandCanvasMenuItemStringID = 259; // "Delete";
        public const int ShowHideRFRangeCommandCanvasMenuItemStringID = 24493; // "Show/Hide RF-Range";
        public const int ShowHideOccupancyCoverageCommandCanvasMenuItemStringID = 27445; // "Show Occupancy Coverage"
        public const int GangDevicesCommandCanvasMenuItemStringID = 24531; //"Gang Devices"
        public const int UnGangDevicesCommandCanvasMenuItemStringID = 24532; //"Ungang Devices"
        public const int RedrawAreaCommandCanvasMenuItemStringID = 24813; // "Redraw area";
        public const int RemoveConnectionsCommandCanvasMenuItemStringID = 27123; // "Remove Connection(s)";
        public const int ReOrderConnectionCommandCanvasMenuItemStringID = 32499; // "Change Connection order";
        public const int DrawPowerCommandCanvasMenuItemStringID = 23571; //"Draw Power Connection";
        public const int UnpowerCommandCanvasMenuItemStringID = 20142; // "Unpower";
        public const int ReconnectLinkCommandCanvasMenuItemStringID = 27694; // "Reconnect to another link";
        public const int CopyGraphicalItemsCommandCanvasMenuItemStringID = 17360; // "COPY"
        public const int AppendFixtureToFixtureAssignmentCommandCanvasMenuItemStringID = 28039; // "Append fixture to fixture assignment"
        public const int SplitFixtureAssignmentCommandCanvasMenuItemStringID = 28040; // "Split fixture assignment"
        public const int AddAdditionalShapeCommandCanvasMenuItemStringID = 25545; // "Add Dependent Area"
        public const int ShowAreaHeightCommandCanvasMenuItemStringID = 26325; // "Show Area Height"
        public const int OpenReplaceCanvasChildItemCanvasMenuItemStringID = 6500; // "Replace..."
        public const int OpenReplaceFixtureCanvasMenuItemStringID = 25751; // "Replace fixture..."
        public const int ExtractComponentsMenuItemStringID = 28407; // "Extract Components"
        public const int UnassignAreaTemplateMenuItemStringID = 28658; // "Unassign area template"
        public const int EditProperties = 17772;        //"Edit Properties"
        public const int SplitFromRecepticleCircuitStringID = 28040; // "Split fixture assignment"

        /// <summary>
        /// Text ids for RFI and power-supply wording, kept with the canvas menu ids.
        /// </summary>
        public const int AddRFIStringID = 29635;            // "ADD RFI"
        public const int AddRFIMasterListWindowTitleStringID = 29193;            // "Master List To Generate an RFI"
        public const int ProvidePowerToStringID = 30361;            // "Provide Power To"

        /* Cloud Integration */
        public const string CloudIntegrationAssignableObjectsTreeView = "CloudIntegrationAssignableObjectsTreeView";
        /// <summary>
        /// Cloud integration uses the preset tree-and-grid layout plus left-nav, details and
        /// advanced conditional names.
        /// </summary>
        public const string CloudIntegrationPresetAssignmentGridView = "CloudIntegrationPresetAssignmentGridView";
        public const string CloudIntegrationPresetAssignmentTreeAndGridView = "CloudIntegrationPresetAssignmentTreeAndGridView";
        /// <summary>
        /// These three values drop the "Key" suffix, like the GPD keys.
        /// </summary>
        public const string NoSharedSceneAlertInCloudIntegrationKey = "NoSharedSceneAlertInCloudIntegration";
        public const string ShareSceneInCloudIntegrationKey = "ShareSceneInCloudIntegration";
        public const string UseSharedSceneViewInCloudIntegrationKey = "UseSharedSceneViewInCloudIntegration";
        public const string CloudIntegrationLeftNavigationView = "CloudIntegrationLeftNavigationView";
        public const string CloudIntegrationDetailsView = "CloudIntegrationDetailsView";
		public const string CloudIntegrationAdvancedConditionalProgrammingView = "CloudIntegrationAdvancedConditionalProgrammingView";
		public const string CloudIntegrationAdvancedConditionalTriggerSelectorView = "CloudIntegrationAdvancedConditionalTriggerSelectorView";
        /// <summary>
        /// The value is just "BackUp", unrelated in length to the identifier.
        /// </summary>
        public const string SaveBackUpOfProject = "BackUp";
        /// <summary>
        /// The shade fabric width and validation message names are separate keys.
        /// </summary>
        public const string ShadeFabricPanelWidthPopupView = "ShadeFabricPanelWidthPopupView";
        public const string ShadeValidationMessagesView = "ShadeValidationMessagesView";

        /* RFI */
        public const string RFIView = "RFIView";
        /// <summary>
        /// The RFI screen, its based-on-document view and its area tree are three keys.
        /// </summary>
        public const string BasedOnDocumentView = "BasedOnDocumentView";
        public const string RFIAreaTreeView = "RFIAreaTreeView";

        /// <summary>
        /// The as-built flow has load file, map floor and merge project names.
        /// </summary>
        public const string AsBuiltLoadFileView = "AsBuiltLoadFileView";
        public const string AsBuiltMapFloorView = "AsBuiltMapFloorView";
        public const string AsBuiltMergeProjectView = "AsBuiltMergeProjectView";
        public const string ChangePassphrasePopupView = "ChangePassphrasePopupView";

        /// <summary>
        /// Password, privacy and processor firmware upgrade names are independent keys.
        /// </summary>
        public const string BleapPasswordPopupView = "BleapPasswordPopupView";
        public const string PrivacyNoticeView = "PrivacyNoticeView";
        public const string ProcessorFirmwareUpgradeWizardView = "ProcessorFirmwareUpgradeWizardView";
        public const string FirmwareSelectionView = "FirmwareSelectionView";
        public const string ProcessorFirmwareUpgradeView = "ProcessorFirmwareUpgradeView";

        //FW Upgrade for Pegasus Controller
        public const string PegasusFirmwareUpgradeWizardView = "PegasusFirmwareUpgradeWizardView";
        /// <summary>
        /// The Pegasus firmware upgrade wizard covers link and device selection, processor
        /// selection and query results. Its wizard name sits on the line above.
        /// </summary>
        public const string PegasusFirmwareUpgradeSelectLinksAndDevicesView = "PegasusFirmwareUpgradeSelectLinksAndDevicesView";
        public const string PegasusFirmwareUpgradeLinkSelectionTreeView = "PegasusFirmwareUpgradeLinkSelectionTreeView";
        public const string PegasusFirmwareUpgradeDeviceSelectionTreeView = "PegasusFirmwareUpgradeDeviceSelectionTreeView";
        public const string PegasusFirmwareUpgradeProcessorSelectionView = "PegasusFirmwareUpgradeProcessorSelectionView";
        public const string PegasusFirmwareQueryResultView = "PegasusFirmwareQueryResultView";
        // regions of the firmware upgrade wizards, named by their composers and declared nowhere in the first commit
        public const string ProcessorFirmwareUpgradeRegion = "ProcessorFirmwareUpgradeRegion";
        public const string PegasusFirmwareUpgradeLinkSelectionRegion = "PegasusFirmwareUpgradeLinkSelectionRegion";
        public const string PegasusFirmwareUpgradeDeviceSelectionRegion = "PegasusFirmwareUpgradeDeviceSelectionRegion";



        /// <summary>
        /// A full https address held as a const, so its text is copied into each user when that
        /// user is built. A changed address takes effect only after every user of it is rebuilt.
        /// </summary>
        public const string myProjectsUrl = "https://projectsportal.example/project";
        public const string ProcessorNotRespondingView = "ProcessorNotRespondingView";

        /// <summary>
        /// A static readonly array of three theme names. The field cannot be pointed at another
        /// array, but any code in this assembly can overwrite an element. An index into it must be
        /// 0, 1 or 2.
        /// </summary>
        public static readonly string[] ThemeNames = new string[] {"Default", "Another", "DarkBlack"};
        /// <summary>
        /// The one shared resource file name, given as a bare file name with no folder or assembly
        /// part.
        /// </summary>
        public static readonly string[] CommonResourceNames = new string[] { "ConverterResources.xaml" };
        /// <summary>
        /// Four file names in a static readonly array. Like the other arrays, the reference is
        /// fixed but its elements can be replaced. The names carry no folder, unlike the full pack
        /// URI below.
        /// </summary>
        public static readonly string[] ThemeSpecificResourceNames = new string[] { "BrushResources.xaml", "TextResources.xaml", "IconResources.xaml", "ControlResources.xaml" };
        /// <summary>
        /// A WPF pack URI naming a resource dictionary inside the component assembly given in the
        /// URI. Moving or renaming that file in that assembly needs this text changed to match. It
        /// is static readonly, so it is read at run time rather than copied at build.
        /// </summary>
        public static readonly string TreeGridControlResourceSource = "pack://application:,,,/Belridor.Gulliver.CommonWpfControls;component/SharedControls/TreeGridControl/Resources/TreeGridControlResources.xaml";

        /* Engraving */
        public const string PStoreEngravingSunnataModelURLKey = "PStoreEngravingSunnataModelURLKey";
        /// <summary>
        /// These engraving model URL keys differ by suffix: HWQS, RA and MyProjects. The Sunnata
        /// key on the line above has none.
        /// </summary>
        public const string PStoreEngravingViertiModelURLKeyHWQS = "PStoreEngravingViertiModelURLKeyHWQS";
        public const string PStoreEngravingViertiModelURLKeyRA = "PStoreEngravingViertiModelURLKeyRA";
        public const string PStoreEngravingViertiModelURLKeyMyProjects = "PStoreEngravingViertiModelURLKeyMyProjects";
        /// <summary>
        /// Despite the "Key" in its name, the value is itself a full web address ending in a slash.
        /// Text added after it becomes further path under that fragment.
        /// </summary>
        public const string EngavingCreditLinkKey = "https://projectsportal.example/order#account/";
        /// <summary>
        /// The value omits the "Name" that the identifier ends with.
        /// </summary>
        public const string FeatureFlagEnvironmentKeyName = "FeatureFlagEnvironmentKey";
        /// <summary>
        /// The value starts in lower case and writes "Callback" with a lower-case b. String
        /// equality in .NET defaults to an ordinal, case-sensitive compare, so the exact casing
        /// here is what must match.
        /// </summary>
        public const string MyProjectsCallBackURLKey = "myProjectsCallbackURLKey";


        public const string PhaseControlHelperView = "PhaseControlHelperView";

        /// <summary>
        /// The sensor settings detail and popup names are separate keys from the in-fixture
        /// sensitivity popup.
        /// </summary>
        public const string SensorSettingsDetailsView = "SensorSettingsDetailsView";

        public const string SensorSettingsPopupView = "SensorSettingsPopupView";

        public const string InFixtureSensorSensitivityPopupView = "InFixtureSensorSensitivityPopupView";

        public const string NotificationView = "NotificationView";

        public const string ActionTriggerInfoView = "ActionTriggerInfoView";
        /// <summary>
        /// Being a byte, this value can only hold 0 to 255. A value outside that range will not
        /// compile.
        /// </summary>
        public const byte DefaultLinkRFChannel = 26;
        public const string UserAcknowlegmentView = "UserAcknowlegmentView";
        /// <summary>
        /// This name belongs to the last-session exception cache screen.
        /// </summary>
        public const string LastSessionExceptionCacheView = "LastSessionExceptionCacheView";

        /// <summary>
        /// Presence detection has a right and a left view name.
        /// </summary>
        public const string PresenceDetectionRightView = "PresenceDetectionRightView";

        public const string PresenceDetectionLeftView = "PresenceDetectionLeftView";

        /* Weather Programming */
        public const string WeatherProgrammingMainView = "WeatherProgrammingMainView";
        /// <summary>
        /// Weather programming repeats the assignment tree-and-grid, detail, assignable tree,
        /// preset grid and advanced conditional layout of the other programming features.
        /// </summary>
        public const string WeatherProgrammingAssignmentTreeAndGridView = "WeatherProgrammingAssignmentTreeAndGridView";
        public const string WeatherProgrammingDetailView = "WeatherProgrammingDetailView";
        public const string WeatherProgrammingAssignableObjectTreeView = "WeatherProgrammingAssignableObjectTreeView";
        public const string WeatherProgrammingPresetAssignmentGridView = "WeatherProgrammingPresetAssignmentGridView";
        public const string WeatherProgrammingAdvancedConditionalProgrammingView = "WeatherProgrammingAdvancedConditionalProgrammingView";
        public const string WeatherProgrammingAdvancedConditionalTriggerSelectorView = "WeatherProgrammingAdvancedConditionalTriggerSelectorView";
        


        /* Door Programming */
        public const string DoorProgrammingLeftView = "DoorProgrammingLeftView";

        /// <summary>
        /// Door programming uses left and right view names plus the usual assignment, detail,
        /// assignable tree, preset grid and advanced conditional names.
        /// </summary>
        public const string DoorProgrammingRightView = "DoorProgrammingRightView";

        public const string DoorProgrammingAssignmentTreeAndGridView = "DoorProgrammingAssignmentTreeAndGridView";

        public const string DoorProgrammingDetailsView = "DoorProgrammingDetailsView";

        public const string DoorProgrammingAssignableObjectTreeView = "DoorProgrammingAssignableObjectTreeView";

        public const string DoorProgrammingPresetAssignmentGridView = "DoorProgrammingPresetAssignmentGridView";

        public const string DoorProgrammingAdvancedConditionalProgrammingView = "DoorProgrammingAdvancedConditionalProgrammingView";

        public const string DoorProgrammingAdvancedConditionalTriggerSelectorView = "DoorProgrammingAdvancedConditionalTriggerSelectorView";

        /// <summary>
        /// These two values drop the "Key" suffix of their identifiers.
        /// </summary>
        public const string PrivacyNoticeUrlKey = "PrivacyNoticeUrl";
        public const string OnlineTrainingURLKey = "OnlineTrainingURL";
		public const string OAuthLoginDialogView = "OAuthLoginDialogView";
        /// <summary>
        /// A bare folder name in lower case with an underscore. It is compared exactly as written.
        /// </summary>
        public const string ServerModePackageFolderName = "designer_data";

	}
}
