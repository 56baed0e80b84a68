/*
 * Holds every screen-region name the application uses as compile-time string constants, so the
 * places that declare a region and the code that puts content into it share one spelling instead
 * of repeating literals. The string value, not the field name, is what identifies a region, and
 * several values differ from their field names. Any code that writes a literal instead of using
 * the constant must copy the value exactly. The fields are grouped by screen area under short
 * marker comments. They have no order and no shared state, and the only rule between them is that
 * every value stays distinct.
 */
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and only code in this assembly
    /// can read the names. It holds only const fields, so nothing needs an instance. A const value
    /// is copied into each use when that code is compiled, so changing a value takes effect only
    /// where the using code is rebuilt.
    /// </summary>
    class RegionName
    {
        /// <summary>
        /// Top-level shell names. For most fields in this class the value equals the field name;
        /// the exceptions are noted where they occur.
        /// </summary>
        public const string HeaderRegion = "HeaderRegion";
        public const string NotificationBannerRegion = "NotificationBannerRegion";
        public const string ContentRegion = "ContentRegion";
        public const string BaseContentRegion = "BaseContentRegion";
        public const string DesignRegion = "DesignRegion";
        public const string ProgrammingRegion = "ProgrammingRegion";
        public const string ActivateRegion = "ActivateRegion";
        public const string TransferRegion = "TransferRegion";
        public const string DiagnosticsRegion = "DiagnosticsRegion";
        public const string LoginRegion = "LoginRegion";
        public const string ProductSelectionRegion = "ProductSelectionRegion";
        public const string WorkflowSelectionRegion = "WorkflowSelectionRegion";
        public const string AccountPrivacySettingsRegion = "AccountPrivacySettingsRegion";
        public const string UserProfileRegion = "UserProfileRegion";
        public const string NotificationCenterRegion = "NotificationCenterRegion";
        /// <summary>
        /// The field name and the value share this spelling. A lookup with any other spelling of
        /// the word will not find this region.
        /// </summary>
        public const string UserAcknowlegmentsRegion = "UserAcknowlegmentsRegion";
        /// <summary>
        /// This is the generic action-selector name. Design, Programming, Activation and
        /// Diagnostics each have their own selector name further down, so each workspace can have
        /// its own selector content.
        /// </summary>
        public const string ActionSelectorRegion = "ActionSelectorRegion";
        public const string DesignActionSelectorRegion = "DesignActionSelectorRegion";
        public const string NavigationRegion = "NavigationRegion";
        public const string DeviceLinkRegion = "DeviceLinkRegion";
        public const string ConfigurationRegion = "ConfigurationRegion";
        public const string DetailsRegion = "DetailsRegion";
        public const string DevicePickerRegion = "DevicePickerRegion";
        public const string ToolBoxRegion = "ToolBoxRegion";
        public const string AvailableComponentsRegion = "AvailableComponentsRegion";

        //FixturesSchedule
        public const string LoadsDetailsRegion = "LoadsDetailsRegion";
        /// <summary>
        /// Each fixture family has its own schedule region name, so the schedule views never
        /// collide on one region. A new family needs a new, distinct value here.
        /// </summary>
        public const string UserDefinedFixtureScheduleRegion = "UserDefinedFixtureScheduleRegion";
        public const string CustomFixtureScheduleRegion = "CustomFixtureScheduleRegion";
        public const string WhiteTuningMainFixtureScheduleRegion = "WhiteTuningMainFixtureScheduleRegion";
        public const string DaliType8FixtureScheduleRegion = "DaliType8FixtureScheduleRegion";
        public const string WhiteTuningFixtureScheduleRegion = "WhiteTuningFixtureScheduleRegion";
        public const string LedFixtureScheduleRegion = "LedFixtureScheduleRegion";
        public const string BelridorFixturesScheduleRegion = "BelridorFixturesScheduleRegion";
        public const string EcosystemEmbeddedFixtureScheduleRegion = "EcosystemEmbeddedFixtureScheduleRegion";
        public const string LSIFixtureScheduleRegion = "LSIFixtureScheduleRegion";
        public const string LimelightFixtureScheduleRegion = "LimelightFixtureScheduleRegion";
        public const string BelridorLightsFixtureScheduleRegion = "BelridorLightsFixtureScheduleRegion";
        public const string LegacyKNETFixtureScheduleRegion = "LegacyKNETFixtureScheduleRegion";
        public const string SmartLightsFixtureScheduleRegion = "SmartLightsFixtureScheduleRegion";

        //Loads
        public const string LoadsRegion = "LoadsViewRegion";
        /// <summary>
        /// Like LoadsRegion just above, this value carries a View suffix that the field name lacks.
        /// A literal written elsewhere must be HvacLoadsViewRegion, not HvacLoadsRegion.
        /// </summary>
        public const string HvacLoadsRegion = "HvacLoadsViewRegion";
        public const string ShadeDetailsRegion = "ShadeDetailsRegion";

        //LinkSchedule
        public const string LinkAssignmentDetailsViewRegion = "LinkAssignmentDetailsViewRegion";
        /// <summary>
        /// The link schedule splits into an assignable-items tree and an assigned-items grid, next
        /// to the details region above. Renaming one of the three means checking the others that
        /// share the same screen.
        /// </summary>
        public const string LinkAssignableItemsTreeRegion = "LinkAssignableItemsTreeRegion";
        public const string LinkAssignedItemsGridRegion = "LinkAssignedItemsGridRegion";

        //PowerDistributionSchedule
        public const string LinkAssignmentPowerSupplyRegion = "LinkAssignmentPowerSupplyRegion";
        /// <summary>
        /// The power-distribution group pairs a details view with a tree for adding power supplies,
        /// the same split used by the link schedule above.
        /// </summary>
        public const string PowerAssignmentDetailsViewRegion = "PowerAssignmentDetailsViewRegion";
        public const string AddNewPowerSupplyAreaTreeRegion = "AddNewPowerSupplyAreaTreeRegion";

        //DeviceLocationSchedule
        public const string DeviceLocationRegion = "DeviceLocationRegion";
        public const string PartitionWallsRegion = "PartitionWallsRegion";
        public const string LineItemRegion = "LineItemRegion";
        public const string DeviceLocationPropertiesRegion = "DeviceLocationPropertiesRegion";
        public const string DeviceLocationColorRegion = "DeviceLocationColorRegion";
        public const string CSDPropertiesEngravingRegion = "CSDPropertiesEngravingRegion";
        public const string CSDPropertiesNotesRegion = "CSDPropertiesNotesRegion";

        //EquipmentLocationSchedule
        public const string EquipmentLocationPropertiesRegion = "EquipmentLocationPropertiesRegion";
        public const string EquipmentPropertiesNotesRegion = "EquipmentPropertiesNotesRegion";
        public const string EquipmentPropertiesColorRegion = "EquipmentPropertiesColorRegion";

        //Sensors
        public const string SensorSettingsDetailsRegion = "SensorSettingsDetailsRegion";
        /// <summary>
        /// This is a second, canvas-based name beside the details region on the previous line. Each
        /// value stays distinct, so the two regions can be filled separately.
        /// </summary>
        public const string SensorSettingsDetailsCanvasRegion = "SensorSettingsDetailsCanvasRegion";

        //Programming
        public const string ProgramActionSelectorRegion = "ProgramActionSelectorRegion";
        public const string ProgrammingLeftNavSelectorRegion = "ProgrammingLeftNavSelectorRegion";
        public const string ProgrammingRightPanelNavSelectorRegion = "ProgrammingRightPanelNavSelectorRegion";
        public const string ProgrammingConfigurationRegion = "ProgrammingConfigurationRegion";
        public const string ButtonPropertiesRegion = "ButtonPropertiesRegion";
        public const string PresetProgrammingRegion = "PresetProgrammingRegion";
        public const string PresetAssignmentGridRegion = "PresetAssignmentGridRegion";
        public const string ButtonTypeSelectorRegion = "ButtonTypeSelectorRegion";
        public const string PresetSelectionRegion = "PresetSelectionRegion";
        public const string AssignableObjectTreeRegion = "AssignableObjectTreeRegion";
        public const string PresetAssignmentTreeAndGridRegion = "PresetAssignmentTreeAndGridRegion";
        /// <summary>
        /// Scenes use a detail-plus-assignment-grid pair. The shade preset names below follow the
        /// same two-part pattern.
        /// </summary>
        public const string SceneDetailRegion = "SceneDetailRegion";
        public const string ScenePresetAssignmentGridRegion = "ScenePresetAssignmentGridRegion";

        public const string ShadePresetDetailRegion = "ShadePresetDetailRegion";
        public const string ShadePresetAssignmentGridRegion = "ShadePresetAssignmentGridRegion";

        public const string SequenceStepsRegion = "SequenceStepsRegion";
        public const string TimeClockPropertiesRegion = "TimeClockPropertiesRegion";

        public const string OccupancyGroupPropertiesRegion = "OccupancyGroupPropertiesRegion";
        public const string OccupancyGroupPresetSelectionRegion = "OccupancyGroupPresetSelectionRegion";

        public const string ProgrammableButtonSelectorRegion = "ProgrammableButtonSelectorRegion";
        public const string VacationModePropertiesRegion = "VacationModePropertiesRegion";
        public const string SecurityModeDetailRegion = "SecurityModeDetailRegion";

        /// <summary>
        /// These are three distinct names for the basic, advanced and override views. Each view has
        /// its own region rather than all three sharing one.
        /// </summary>
        public const string HyperionBasicViewRegion = "HyperionBasicViewRegion";
        public const string HyperionAdvancedViewRegion = "HyperionAdvancedViewRegion";
        public const string HyperionOverrideViewRegion = "HyperionOverrideViewRegion";

        public const string DaylightSensorSelectionRegion = "DaylightSensorSelectionRegion";
        public const string DaylightSensorLoadSelectionRegion = "DaylightSensorLoadSelectionRegion";

        public const string InfixtureDaylightingRegion = "InfixtureDaylightingRegion";
        public const string NaturalShowCurveGuideRegion = "NaturalShowCurveGuideRegion";
        public const string NaturalShowGraphRegion = "NaturalShowGraphRegion";

        //Activation
        public const string ActivateActionSelectorRegion = "ActivateActionSelectorRegion";
        public const string ActivateLeftNavigationRegion = "ActivateLeftNavigationRegion";
        public const string Q96IdentifyDevicesRegion = "Q96IdentifyDevicesRegion";
        public const string IdentifyDevicesTreeRegion = "IdentifyDevicesTreeRegion";

        /// <summary>
        /// The activation details region is separate from ActivateLeftNavigationRegion above, so
        /// navigation and details content can be replaced on their own.
        /// </summary>
        public const string ActivateDetailsRegion = "ActivateDetailsRegion";
        public const string ActivateOblaniaLinkNavigationRegion = "ActivateOblaniaLinkNavigationRegion";
        public const string BLEActivationTaskRegion = "BLEActivationTaskRegion";
        public const string BLEActivationDataSyncStepRegion = "BLEActivationDataSyncStepRegion";
        public const string ActivateTopAreaRegion = "ActivateTopAreaRegion";

        //Transfer
        public const string TransferInputRegion = "TransferInputRegion";
        public const string TransferDetailsRegion = "TransferDetailsRegion";
        //Diagnostics
        public const string DiagnosticsLeftNavigationRegion = "DiagnosticsLeftNavigationRegion";
        public const string DiagnosticsDetailsRegion = "DiagnosticsDetailsRegion";
        public const string DiagnosticsActionSelectorRegion = "DiagnosticsActionSelectorRegion";
        public const string DiagnosticsContentRegion = "DiagnosticsContentRegion";
        /// <summary>
        /// The diagnostics names come in Left and Right pairs for each subject: sensor, ballast,
        /// DMX loads, Leap devices and identify loads. When adding or renaming one half of a pair,
        /// keep the matching half in step.
        /// </summary>
        public const string DiagnosticsSensorLeftRegion = "DiagnosticsSensorLeftRegion";
        public const string DiagnosticsSensorRightRegion = "DiagnosticsSensorRightRegion";
        public const string DiagnosticsBallastLeftRegion = "DiagnosticsBallastLeftRegion";
        public const string DiagnosticsBallastRightRegion = "DiagnosticsBallastRightRegion";
        public const string DiagnosticsDMXLoadsRightRegion = "DiagnosticsDMXLoadsRightRegion";
        public const string DiagnosticsDMXLoadsLeftRegion = "DiagnosticsDMXLoadsLeftRegion";

        public const string DiagnosticsLeapDevicesLeftRegion = "DiagnosticsLeapDevicesLeftRegion";
        public const string DiagnosticsLeapDevicesRightRegion = "DiagnosticsLeapDevicesRightRegion";
        public const string DiagnosticsIdentifyLoadsLeftRegion = "DiagnosticsIdentifyLoadsLeftRegion";
        public const string DiagnosticsIdentifyLoadsRightRegion = "DiagnosticsIdentifyLoadsRightRegion";
        //NetworkProcessor
        public const string DiagnosticsProcessorRegion = "DiagnosticsProcessorRegion";
        public const string DiagnosticsActivityReportContentRegion = "DiagnosticsActivityReportContentRegion";
        public const string BOMReportRegion = "BOMReportRegion";
        /// <summary>
        /// The value says BOMTreeViewRegion while the field says BOMTreeRegion. Only the value
        /// counts when a region is matched.
        /// </summary>
        public const string BOMTreeRegion = "BOMTreeViewRegion";

        // SpecSheets
        public const string SequenceOfOperationsReportRegion = "SequenceOfOperationsReportRegion";
        /// <summary>
        /// This follows the report-plus-parameter-view pattern also used by the ballast link,
        /// shade, DMX channel, devices and PoE connection groups. Each report gets a second,
        /// separate name for its parameter panel.
        /// </summary>
        public const string SequenceOfOperationsParameterViewRegion = "SequenceOfOperationsParameterViewRegion";
        public const string GraphicalAreaTemplatesReportRegion = "GraphicalAreaTemplatesReportRegion";

        public const string FixtureAssumptionsRegion = "FixtureAssumptionsRegion";

        public const string RFIRegion = "RFIRegion";
        /// <summary>
        /// The popup name is distinct from RFIRegion on the previous line, so the RFI popup content
        /// and the main RFI content occupy different regions.
        /// </summary>
        public const string RFIPopupRegion = "RFIPopupRegion";

        //Header
        public const string LoadQFileRegion = "LoadQFileRegion";
        public const string LoadLDFileRegion = "LoadLDFileRegion";
        public const string MapFloorRegion = "MapFloorRegion";
        public const string MergeProjectRegion = "MergeProjectRegion";

        //Pre startupChecklist

        public const string PreStartupChecklistReportRegion = "PreStartupChecklistReportRegion";

        //Ballastkeypadlinkschedule
        public const string BallastLinkScheduleReportRegion = "BallastLinkScheduleReportRegion";
        /// <summary>
        /// This is the parameter-view half of the ballast link schedule pair, matching the report
        /// region on the unnumbered line above it.
        /// </summary>
        public const string BallastLinkScheduleParameterViewRegion = "BallastLinkScheduleParameterViewRegion";

        //Loadschedule
        public const string LoadScheduleReportRegion = "LoadScheduleReportRegion";
        /// <summary>
        /// The value includes TreeView while the field name has only Tree, the same pattern as
        /// BOMTreeRegion.
        /// </summary>
        public const string LoadScheduleTreeRegion = "LoadScheduleTreeViewRegion";

        //ShadeSchedule
        public const string ShadeScheduleReportRegion = "ShadeScheduleReportRegion";
        public const string ShadeScheduleParameterViewRegion = "ShadeScheduleParameterViewRegion";

        //DMXChannel
        public const string DMXChannelReportRegion = "DMXChannelReportRegion";
        public const string DMXChannelParameterViewRegion = "DMXChannelParameterViewRegion";

        //Device Installation Instructions
        public const string DeviceInstallationReportRegion = "DeviceInstallationReportRegion";

        //Panelschedule
        public const string PanelScheduleReportRegion = "PanelScheduleReportRegion";

        //OneLineReport
        public const string OneLineReportRegion = "OneLineReportRegion";
        /// <summary>
        /// The _New suffix is part of both the field name and the value. The two one-line report
        /// regions are distinct names and can be targeted independently.
        /// </summary>
        public const string OneLineReportRegion_New = "OneLineReportRegion_New";

        //ProjectInformationReport
        public const string ProjectInformationReportRegion = "ProjectInformationReportRegion";
        /// <summary>
        /// The value again carries TreeView, which the field name shortens to Tree.
        /// </summary>
        public const string ProjectInformationReportTreeRegion = "ProjectInformationReportTreeViewRegion";

        //EngravingReport
        public const string EngravingReportRegion = "EngravingReportRegion";
        public const string EngravingReportIconViewRegion = "EngravingReportIconViewRegion";
        /// <summary>
        /// This name sits under the engraving report marker, but markers are only comments. Its
        /// value stands on its own and does not depend on the group.
        /// </summary>
        public const string ProgrammingIconViewRegion = "ProgrammingIconViewRegion";

        //LoadWiringReport
        public const string LoadWiringReportRegion = "LoadWiringReportRegion";

        //WiringReport
        public const string WiringReportRegion = "WiringReportRegion";

        public const string DevicesReportRegion = "DevicesReportRegion";
        public const string DevicesParameterViewRegion = "DevicesParameterViewRegion";

        //PoEConnectionReport
        public const string PoEConnectionReportRegion = "PoEConnectionReportRegion";
        public const string PoEConnectionParameterViewRegion = "PoEConnectionParameterViewRegion";

        //Report
        public const string ReportPackageReportRegion = "ReportPackageReportRegion";
        public const string ReportParameterRegion = "ReportParameterRegion";
        /// <summary>
        /// These report names are general: report, parameter, overview, package and standalone
        /// regions. The loop-layout, engraving BOM and DMX schedule reports below also use this
        /// block.
        /// </summary>
        public const string ReportRegion = "ReportRegion";
        public const string ImportFloorRegion = "ImportFloorRegion";
        public const string OverviewRegion = "OverviewRegion";
        public const string ReportPackageRegion = "ReportPackageRegion";
        public const string StandaloneReportRegion = "StandaloneReportRegion";
        public const string VacationModeEventStandaloneReportRegion = "VacationModeEventStandaloneReportRegion";
        public const string EngravingBOMReportRegion = "EngravingBOMReportRegion";
        public const string ShadeDriveLayoutReportRegion = "ShadeDriveLayoutReportRegion";
        public const string LoopLayoutReportRegion = "LoopLayoutReportRegion";
        /// <summary>
        /// Loop layout uses a family of names (report, title block, title block content,
        /// letter-size content, RCP and legend). Each part of that report has its own region.
        /// </summary>
        public const string LoopLayoutTitleBlockRegion = "LoopLayoutTitleBlockRegion";
        public const string LoopLayoutTitleBlockContentRegion = "LoopLayoutTitleBlockContentRegion";
        public const string LoopLayoutLetterSizeContentRegion = "LoopLayoutLetterSizeContentRegion";
        public const string LoopLayoutRCPRegion = "LoopLayoutRCPRegion";
        public const string LoopLayoutLegendRegion = "LoopLayoutLegendRegion";
        public const string DMXScheduleReportRegion = "DMXScheduleReportRegion";


        //GettingStartedProject
        public const string WizardPageRegion = "WizardPageRegion";
        /// <summary>
        /// These are the property-page regions of the getting-started wizard, listed after the
        /// wizard page region on the unnumbered line above. Each preferences page has its own
        /// distinct name.
        /// </summary>
        public const string ContactPropertiesRegion = "ContactPropertiesRegion";
        public const string LocationPropertiesRegion = "LocationPropertiesRegion";
        public const string ProjectOptionPropertiesRegion = "ProjectOptionPropertiesRegion";
        public const string DefaultColorPropertiesRegion = "DefaultColorPropertiesRegion";
        public const string SubSystemPropertiesRegion = "SubSystemPropertiesRegion";
        public const string ProgrammingPreferencesRegion = "ProgrammingPreferencesRegion";
        public const string ProjectInformationRegion = "ProjectInformationRegion";
        public const string DevicePreferencesRegion = "DevicePreferencesRegion";
        public const string ReportPreferencesRegion = "ReportPreferencesRegion";
        public const string LoadsPreferencesRegion = "LoadsPreferencesRegion";
        public const string LegacySupportPreferencesRegion = "LegacySupportPreferencesRegion";
        public const string CircuitSelectorPanelsPreferencesRegion = "CircuitSelectorPanelsPreferencesRegion";
        public const string HospitalityPreferencesRegion = "HospitalityPreferencesRegion";
        public const string MyRoomPropertiesRegion = "MyRoomPropertiesRegion";

        //DaynightModeProgramming
        public const string DayNightModeSettingsRegion = "DayNightModeSettingsRegion";

        //Calendar Programming
        public const string CalendarLeftNavRegion = "CalendarLeftNavRegion";
        public const string CalendarDetailRegion = "CalendarDetailRegion";

        //Variables
        public const string VariableTreeViewRegion = "VariableTreeViewRegion";
        /// <summary>
        /// The value ends in the plural Regions while the field name is singular. A literal written
        /// elsewhere must match the value, including the trailing s.
        /// </summary>
        public const string VariableDetailRegion = "VariableDetailRegions";

        //ConnectedAPIs
        public const string IntegrationReportRegion = "IntegrationReportRegion";
        public const string IntegrationReportParameterRegion = "IntegrationReportParameterRegion";

        //BACnetReport
        public const string BACnetReportRegion = "BACnetReportRegion";
        public const string BACnetReportParameterRegion = "BACnetReportParameterRegion";

        //DynamicKeypadConfiguration
        public const string DynamicKeypadConfigurationLeftRegion = "DynamicKeypadConfigurationLeftRegion";
        public const string DynamicKeypadConfigurationDetailRegion = "DynamicKeypadConfigurationDetailRegion";

        // IntegrationCommandsets
        public const string SubsystemSelectorTreeViewRegion = "SubsystemSelectorTreeViewRegion";
        public const string IntegrationCommandSetsLeftNavRegion = "IntegrationCommandSetsLeftNavRegion";
        public const string IntegrationCommandSetDetailsRegion = "IntegrationCommandSetDetailsRegion";

        // ConnectedAPIs
        public const string IntegrationRegion = "IntegrationRegion";
        /// <summary>
        /// The ConnectedAPIs marker also appears above the integration report names. Group markers
        /// are only comments, so one area's fields can sit in separate blocks.
        /// </summary>
        public const string TelnetLoginsRegion = "TelnetLoginsRegion";

        // BACnet
        public const string BACnetRegion = "BACnetRegion";
        public const string BACnetNetworkSettingsRegion = "BACnetNetworkSettingsRegion";

        // Areas
        public const string AreaFunctionsAssociatedAreasRegion = "AreaFunctionsAssociatedAreasRegion";
        public const string AdvanceOccupancySettingGroupsRegion = "AdvanceOccupancySettingGroupsRegion";
        public const string AdvanceOccupancySettingDependentsRegion = "AdvanceOccupancySettingDependentsRegion";
        /// <summary>
        /// The advanced occupancy settings split into three regions (groups, dependents and
        /// occupancy settings), together with the associated-areas region above.
        /// </summary>
        public const string AdvanceOccupancySettingOccupancySettingsRegion = "AdvanceOccupancySettingOccupancySettingsRegion";

        //WhereProgrammed
        public const string WhereProgrammedLeftNavRegion = "WhereProgrammedLeftNavRegion";
        public const string WhereProgrammedDetailsRegion = "WhereProgrammedDetailsRegion";

        // Templates
        public const string TemplateAssignmentGridRegion = "TemplateAssignmentGridRegion";
        public const string TemplateAssignmentTreeRegion = "TemplateAssignmentTreeRegion";

        public const string NightlightSettingsRegion = "NightlightSettingsRegion";

        //Subsystem
        public const string SubsystemDetailsRegion = "SubsystemDetailsRegion";
        public const string SubsystemAssignableItemsRegion = "SubsystemAssignableItemsRegion";
        public const string SubsystemAssignedItemsRegion = "SubsystemAssignedItemsRegion";

        //IRPreset
        public const string IRPresetGridRegion = "IRPresetGridRegion";
        public const string IRPresetTreeRegion = "IRPresetTreeRegion";
        /// <summary>
        /// This is the one name in its block that ends in View rather than Region. The value equals
        /// the field name, and it sits under the IR preset marker.
        /// </summary>
        public const string ColorSelectionView = "ColorSelectionView";

        //FloorPlan
        public const string FloorPlanRegion = "FloorPlanRegion";
        public const string FloorPlanLeftRegion = "FloorPlanLeftRegion";
        public const string FloorPlanSelectionToolbarRegion = "FloorPlanSelectionToolbarRegion";
        public const string CanvasDevicePanelContentRegion = "CanvasDevicePanelContentRegion";
        public const string FloorPlanSmartLightsPanelContentRegion = "FloorPlanSmartLightsPanelContentRegion";
        public const string FloorPlanDevicePanelHeaderRegion = "FloorPlanDevicePanelHeaderRegion";
        public const string FloorPlanNavigationToolbarRegion = "FloorPlanNavigationToolbarRegion";
        public const string FloorPlanFixturePanelContentRegion = "FloorPlanFixturePanelContentRegion";
        public const string FloorPlanFixturePanelHeaderRegion = "FloorPlanFixturePanelHeaderRegion";
        public const string FloorPlanLayersPanelHeaderRegion = "FloorPlanLayersPanelHeaderRegion";
        public const string FloorPlanLayersPanelContentRegion = "FloorPlanLayersPanelContentRegion";
        public const string FloorPlanAreaTemplatePanelHeaderRegion = "FloorPlanAreaTemplatePanelHeaderRegion";
        public const string FloorPlanAreaTemplatePanelContentRegion = "FloorPlanAreaTemplatePanelContentRegion";
        public const string FloorPlanToolsPanelHeaderRegion = "FloorPlanToolsPanelHeaderRegion";
        public const string FloorPlanToolsPanelContentRegion = "FloorPlanToolsPanelContentRegion";
        public const string FloorPlanShadePanelContentRegion = "FloorPlanShadePanelContentRegion";
        public const string FloorPlanRiserPanelContentRegion = "FloorPlanRiserPanelContentRegion";
        /// <summary>
        /// The field name has a lower-case p in Floorplan, while the value uses FloorPlan like the
        /// other floor-plan names. Only the value's spelling matters when a region is matched.
        /// </summary>
        public const string FloorplanPalettesRegion = "FloorPlanPalettesRegion";
        /// <summary>
        /// The floor-plan block gives each side panel separate header and content names, so a
        /// panel's title area and body can be filled on their own.
        /// </summary>
        public const string CanvasViewSearchBoxRegion = "CanvasViewSearchBoxRegion";

        //ControlIntent
        public const string ControlIntentReportRegion = "ControlIntentReportRegion";

        //KeypadProgramming
        public const string KeypadProgrammingReportRegion = "KeypadProgrammingReportRegion";

        // SpecSheets
        public const string SpecSheetsCoverReportRegion = "SpecSheetsCoverReportRegion";

        //Riser Diagram
        public const string RiserReportRegion = "RiserReportRegion";
        /// <summary>
        /// The riser report has a title-block region of its own, the same as loop layout does
        /// above.
        /// </summary>
        public const string RiserReportTitleBlockRegion = "RiserReportTitleBlockRegion";

        //ProcessorFirmwareUpgrade
        public const string ProcessorFirmwareUpgradeRegion = "ProcessorFirmwareUpgradeRegion";

        //PegasusFirmwareUpgrade
        public const string PegasusFirmwareUpgradeLinkSelectionRegion = "PegasusFirmwareUpgradeLinkSelectionRegion";
        /// <summary>
        /// Pegasus firmware upgrade is split into a link-selection step and a device-selection
        /// step, each with its own region.
        /// </summary>
        public const string PegasusFirmwareUpgradeDeviceSelectionRegion = "PegasusFirmwareUpgradeDeviceSelectionRegion";

        //Weather Programming
        public const string WeatherProgrammingDetailRegion = "WeatherProgrammingDetailRegion";

        //Door Programming
        public const string DoorProgrammingDetailRegion = "DoorProgrammingDetailRegion";

        //NetworkDiagnostics
        public const string NetworkDiagnosticsProcessorTabRegion = "NetworkDiagnosticsProcessorTabRegion";
        public const string NetworkDiagnosticsDesignerToServerTabRegion = "NetworkDiagnosticsDesignerToServerTabRegion";
        /// <summary>
        /// This value has no NetworkDiagnostics prefix, unlike the two tab names before it, but it
        /// belongs to the same network-diagnostics tab set.
        /// </summary>
        public const string ServerDiagnosticsTabRegion = "ServerDiagnosticsTabRegion";
    }
}
