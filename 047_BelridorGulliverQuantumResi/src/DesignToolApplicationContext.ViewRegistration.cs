/*
 * Builds the application's registration table, linking each screen or panel type to the UI context
 * where it may appear. Each registration call passes a view type and a context, and sometimes a
 * string key in between. Contexts come from two sources: shared ones on the framework's UIContext
 * class (Design, Programming, Activate, Transfer, Diagnostics, Application, VerifyTuningSettings)
 * and feature-specific ones on the product context class. The calls are grouped by feature, and
 * the same view type is often registered several times under different keys or contexts so it can
 * serve several features.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    internal partial class DesignToolApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Registers every view through one of two overloads of RegisterView: the two-argument form
        /// passes only the type and context, and the three-argument form adds a string key. One
        /// type may be registered many times, and every call runs in sequence with no branching.
        /// Keys are repeated across related rows, so a rename must change every row that shares the
        /// string. Type prefixes such as Common, Programming, Design, Activate and Reports are
        /// namespace qualifiers that resolve from the enclosing namespace.
        /// </summary>
        protected override void RegisterViews()
        {
            // Common
            RegisterView(typeof(Common.ProcessorFirmwareUpgradeWizardView), UIFramework.WpfCore.UIContext.Activate);
            // Firmware selection and processor firmware upgrade are keyed and placed in the
            // framework Activate context, like the unkeyed upgrade wizard before them. The
            // firmware upgrade views after them use product-specific contexts, so one firmware
            // area spans both context sources.
            RegisterView(typeof(Common.FirmwareSelectionView), "FirmwareSelectionView", UIFramework.WpfCore.UIContext.Activate);
            RegisterView(typeof(Common.ProcessorFirmwareUpgradeView), "ProcessorFirmwareUpgradeView", UIFramework.WpfCore.UIContext.Activate);
            // The upgrade wizard and the query result view share the FirmwareUpgrade context.
            // Processor selection has its own context, so it can be shown apart from the wizard
            // that hosts it.
            RegisterView(typeof(Common.PegasusFirmwareUpgradeWizardView), QuantumResiUIContext.FirmwareUpgrade);
            RegisterView(typeof(Common.PegasusFirmwareUpgradeProcessorSelectionView), QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection);
            RegisterView(typeof(Common.PegasusFirmwareQueryResultView), QuantumResiUIContext.FirmwareUpgrade);
            // The links-and-devices selection view is keyed and shares the FirmwareUpgrade
            // context. The link tree and the device tree under it each get their own key and their
            // own selection context.
            RegisterView(typeof(Common.PegasusFirmwareUpgradeSelectLinksAndDevicesView), "PegasusFirmwareUpgradeSelectLinksAndDevicesView", QuantumResiUIContext.FirmwareUpgrade);
            RegisterView(typeof(Common.PegasusFirmwareUpgradeLinkSelectionTreeView), "PegasusFirmwareUpgradeLinkSelectionTreeView", QuantumResiUIContext.PegasusFirmwareUpgradeLinkSelection);
            RegisterView(typeof(Common.PegasusFirmwareUpgradeDeviceSelectionTreeView), "PegasusFirmwareUpgradeDeviceSelectionTreeView", QuantumResiUIContext.PegasusFirmwareUpgradeDeviceSelection);

            // Share Scene Views
            RegisterView(typeof(Programming.ShareSceneView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // ShareSceneView is registered nine times, once for each key and context pair used by
            // a preset assignment screen. Both of the next groups repeat the same nine pairs, for
            // NoSharedSceneAlertView and for UseSharedSceneView. All three views can therefore
            // fill the same slot on every one of those screens. A new assignment screen that
            // offers shared scenes needs a row in each of the three groups, with identical key and
            // context.
            RegisterView(typeof(Programming.ShareSceneView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            // Only the device and sensor keys end in "Region", and only the device pair uses the
            // framework Programming context. The other seven pairs use product contexts. The
            // composite, grid and tree views for device presets later in this method reuse this
            // exact key, so the strings must stay identical.
            RegisterView(typeof(Programming.ShareSceneView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            // The sensor key is paired with the ShadowSensorAssignableObjectTree context. The
            // sensor preset assignment composite, grid and tree use the same pairing, as do the
            // sensor advanced-conditional views and the sensor programming detail view.
            RegisterView(typeof(Programming.ShareSceneView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.ShareSceneView), "SequenceAssignmentTreeAndGridView", QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.ShareSceneView), "GPDPresetAssignmentTreeAndGridView", QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            // The cloud integration slot uses the CloudIntegrationRightProgramming context. The
            // cloud details, grid, tree and composite assignment views in the Integration group
            // share this context.
            RegisterView(typeof(Programming.ShareSceneView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.ShareSceneView), "WeatherProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Programming.ShareSceneView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);

            // Time Clock Calender
            RegisterView(typeof(Programming.CalendarLeftNavView), QuantumResiUIContext.TimeClockCalendar);
            // The calendar's left navigation, main and detail views share the TimeClockCalendar
            // context. The event occurrence view that follows has a context of its own.
            RegisterView(typeof(Programming.CalendarMainView), QuantumResiUIContext.TimeClockCalendar);
            RegisterView(typeof(Programming.CalendarDetailView), QuantumResiUIContext.TimeClockCalendar);
            RegisterView(typeof(Programming.TimeClockEventOccurenceView), QuantumResiUIContext.TimeClockEventOccurence);

            // No Shared Scene Views
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // This block repeats the nine key and context pairs used for ShareSceneView, in the
            // same order, for the alert view. Keeping the two lists aligned ensures each
            // assignment screen has both views.
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "SequenceAssignmentTreeAndGridView", QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "GPDPresetAssignmentTreeAndGridView", QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "WeatherProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Programming.NoSharedSceneAlertView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);

            // GreyOut Share Scene View
            RegisterView(typeof(Programming.UseSharedSceneView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // This is a third copy of the same nine pairs, for UseSharedSceneView. A change to any
            // pair in one of the three blocks must be made in all three, or one screen loses a
            // variant.
            RegisterView(typeof(Programming.UseSharedSceneView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.UseSharedSceneView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.UseSharedSceneView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.UseSharedSceneView), "SequenceAssignmentTreeAndGridView", QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.UseSharedSceneView), "GPDPresetAssignmentTreeAndGridView", QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            RegisterView(typeof(Programming.UseSharedSceneView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.UseSharedSceneView), "WeatherProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Programming.UseSharedSceneView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);

            // Firmware Upgrade
            RegisterView(typeof(FirmwareUpgrade.FirmwareUpgradeView), QuantumResiUIContext.FirmwareUpgrade);

            // DALI Parameter Extraction
            RegisterView(typeof(DALIParameterExtraction.DALIParameterExtractionView), QuantumResiUIContext.DALIParameterExtraction);

            // Terminal Window
            RegisterView(typeof(TerminalWindow.TerminalWindowView), QuantumResiUIContext.TerminalWindow);

            // Network Diagnostics
            RegisterView(typeof(NetworkDiagnostics.NetworkDiagnosticsView), QuantumResiUIContext.NetworkDiagnostics);
            // All four network diagnostics views are unkeyed and share the NetworkDiagnostics
            // context with the main view above. Processor, designer-to-server and server
            // diagnostics are told apart only by type.
            RegisterView(typeof(NetworkDiagnostics.ProcessorNetworkDiagnosticView), QuantumResiUIContext.NetworkDiagnostics);
            RegisterView(typeof(NetworkDiagnostics.DesignerToServerNetworkDiagnosticView), QuantumResiUIContext.NetworkDiagnostics);
            RegisterView(typeof(NetworkDiagnostics.ServerDiagnosticsView), QuantumResiUIContext.NetworkDiagnostics);

            // DESIGN
            RegisterView(typeof(Design.DesignView), UIFramework.WpfCore.UIContext.Design);
            // ToolBoxView is registered twice: keyed "ToolBoxView" in DefineControls and
            // "EquipmentToolBoxView" in DefineEquipment. DevicePickerView follows the same split
            // with "DevicePickerView" and "EquipmentPickerView". Each of the two define contexts
            // therefore gets its own toolbox and picker pair.
            RegisterView(typeof(Design.ToolBoxView), "ToolBoxView", QuantumResiUIContext.DefineControls);
            RegisterView(typeof(Design.ToolBoxView), "EquipmentToolBoxView", QuantumResiUIContext.DefineEquipment);
            // ActionSelectorView is used in four framework contexts, each with its own key:
            // "DesignActionSelector" here, "ProgramActionSelector", "ActivateActionSelector" and
            // "DiagnosticsActionSelectorView". The last of these ends in "View" while the other
            // three do not, so lookups must use each string exactly.
            RegisterView(typeof(Common.ActionSelectorView), "DesignActionSelector", UIFramework.WpfCore.UIContext.Design);
            // AreaTreeView is registered here as the design left navigation tree. It is registered
            // again under "AddNewPowerSupplyAreaTree" in the AddNewPowerSupply context, which lets
            // one tree type serve two unrelated places.
            RegisterView(typeof(Common.AreaTreeView), "DesignLeftNavAreaTree", UIFramework.WpfCore.UIContext.Design);
            // Device locations, partition walls, line items, devices and equipment locations are
            // all unkeyed in the framework Design context and are told apart only by type.
            RegisterView(typeof(Design.DeviceLocationsView), UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.PartitionWallsView), UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.LineItemsView), UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.DevicesView), UIFramework.WpfCore.UIContext.Design);

            RegisterView(typeof(Design.EquipmentLocationsView), UIFramework.WpfCore.UIContext.Design);
            // Available components, assign and move load, remote load assignment and assignment
            // each have a dedicated product context. Most of these are named as pop-ups, separate
            // from the main Design context.
            RegisterView(typeof(Design.AvailableComponentsView), QuantumResiUIContext.AvailableComponentsPopUp);
            RegisterView(typeof(Design.AssignMoveLoadView), QuantumResiUIContext.AssignMoveLoadPopUp);
            RegisterView(typeof(Design.AssignRemoteMaestroLoadView), QuantumResiUIContext.AssignRemoteMaestroLoad);
            RegisterView(typeof(Design.AssignmentView), QuantumResiUIContext.AssignmentPopUp);
            // Device location properties, general properties and engraving share the
            // DeviceLocationProperties context. The three views are grouped in one properties
            // context rather than spread across Design.
            RegisterView(typeof(Design.DeviceLocationPropertiesView), QuantumResiUIContext.DeviceLocationProperties);
            RegisterView(typeof(Design.PropertiesView), QuantumResiUIContext.DeviceLocationProperties);
            RegisterView(typeof(Design.EngravingView), QuantumResiUIContext.DeviceLocationProperties);
            // Equipment location properties, equipment properties, international equipment
            // properties and equipment color share the EquipmentLocationProperties context. The
            // DMX color table that follows has its own context.
            RegisterView(typeof(Design.EquipmentLocationPropertiesView), QuantumResiUIContext.EquipmentLocationProperties);
            RegisterView(typeof(Design.EquipmentPropertiesView), QuantumResiUIContext.EquipmentLocationProperties);
            RegisterView(typeof(Design.InternationalEquipmentPropertiesView), QuantumResiUIContext.EquipmentLocationProperties);
            
            RegisterView(typeof(Design.EquipmentColorView), QuantumResiUIContext.EquipmentLocationProperties);
            RegisterView(typeof(Design.DMXColorTableView), QuantumResiUIContext.DMXColorTable);
            // The edit toolbox and both paste-special views use the framework Design context. The
            // area paste view comes from Common, while the device location paste view comes from
            // Design.
            RegisterView(typeof(Design.EditToolBoxView), UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.DevicePickerView), "DevicePickerView", QuantumResiUIContext.DefineControls);
            RegisterView(typeof(Design.DevicePickerView), "EquipmentPickerView", QuantumResiUIContext.DefineEquipment);
            RegisterView(typeof(Common.PasteSpecialAreaView), UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.PasteSpecialDeviceLocationView), UIFramework.WpfCore.UIContext.Design);
            // The wireless sensor unassignment view and the two remote dialogs each get a context
            // named after the view itself. Each can then be shown without bringing in other Design
            // views.
            RegisterView(typeof(Design.UnassignWirelessSensorView), QuantumResiUIContext.UnassignWirelessSensorView);
            RegisterView(typeof(Common.RemoteLimitsDialogView), QuantumResiUIContext.RemoteLimitsDialogView);
            RegisterView(typeof(Common.RemoteIHADialogView), QuantumResiUIContext.RemoteIHADialogView);

            // DESIGN LINK
            RegisterView(typeof(Design.LinkTreeView), "DesignLeftNavLinkTree", QuantumResiUIContext.LinkAssignment);
            // The link assignable items tree has its own context. The grid and graph views of
            // assigned items share the LinkAssignedItemTree context, so both presentations are
            // available for the same assigned items.
            RegisterView(typeof(Design.LinkAssignableItemsTreeView), QuantumResiUIContext.LinkAssignmentTree);
            RegisterView(typeof(Design.LinkAssignedItemsGridView), QuantumResiUIContext.LinkAssignedItemTree);
            RegisterView(typeof(Design.LinkAssignedItemsGraphView), QuantumResiUIContext.LinkAssignedItemTree);
            RegisterView(typeof(Common.AreaTreeView), "AddNewPowerSupplyAreaTree", QuantumResiUIContext.AddNewPowerSupply);
            // The power supply view for link assignment is keyed and placed in a context of the
            // same name. This sits beside the area tree registered for adding a new power supply.
            RegisterView(typeof(Design.LinkAssignmentPowerSupplyView), "LinkAssignmentPowerSupplyView", QuantumResiUIContext.LinkAssignmentPowerSupplyView);

            // DESIGN SHADES
            RegisterView(typeof(Design.ShadeScheduleView), "ShadeScheduleView", UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.ShadeControllableOutputView), "ShadeControllableOutputView", UIFramework.WpfCore.UIContext.Design);
            RegisterView(typeof(Design.UserDefinedShadeTemplatesView), "UserDefinedShadeTemplatesView", UIFramework.WpfCore.UIContext.Design);

            // SHARED SCENE
            RegisterView(typeof(Programming.SharedSceneTreeView), QuantumResiUIContext.SharedScene);

            // Shared Scene Assingment
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "SharedSceneAssignmentTreeAndGridView", QuantumResiUIContext.SharedScene);
            // Three views share the key "SharedSceneAssignmentTreeAndGridView" in the SharedScene
            // context: the common composite, the assignable tree and the preset grid. This
            // composite, tree and grid triple recurs for device, sensor, time clock, vacation
            // mode, GPD, cloud, weather, door, security and sequence assignment. A new assignment
            // feature follows the same shape.
            RegisterView(typeof(Programming.SharedSceneAssignableObjectTreeView), "SharedSceneAssignmentTreeAndGridView", QuantumResiUIContext.SharedScene);
            RegisterView(typeof(Programming.SharedScenePresetAssignmentGridView), "SharedSceneAssignmentTreeAndGridView", QuantumResiUIContext.SharedScene);

            // PROGRAMMING
            RegisterView(typeof(Programming.ProgrammingView), UIFramework.WpfCore.UIContext.Programming);
            // This is the Programming counterpart of the design action selector, keyed
            // "ProgramActionSelector" in the framework Programming context.
            RegisterView(typeof(Common.ActionSelectorView), "ProgramActionSelector", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.DevicePresetView), UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.LeftNavButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);
            // The scene preset grid is keyed "ScenePresetAssignmentRegion" in AreaScenes. Define
            // scenes, scene configuration and scene detail, registered unkeyed further down, share
            // this context.
            RegisterView(typeof(Programming.ScenesPresetAssignmentGridView), "ScenePresetAssignmentRegion", QuantumResiUIContext.AreaScenes);

            // Each key is a feature prefix joined to the type name, for example "TimeClock" plus
            // "AdvancedConditionalProgrammingView" gives
            // "TimeClockAdvancedConditionalProgrammingView". The seven prefixes are Devices,
            // Occupancy, TimeClock, Sensor, WeatherProgramming, CloudIntegration and
            // DoorProgramming, each paired with that feature's context.
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "DevicesAdvancedConditionalProgrammingView", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "OccupancyAdvancedConditionalProgrammingView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "TimeClockAdvancedConditionalProgrammingView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "SensorAdvancedConditionalProgrammingView", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "WeatherProgrammingAdvancedConditionalProgrammingView", QuantumResiUIContext.WeatherProgramming);
            // For cloud integration, both advanced-conditional views use the
            // CloudIntegrationAssignableObjectTree context, not the context used by the cloud row
            // of the shared scene groups.
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "CloudIntegrationAdvancedConditionalProgrammingView", QuantumResiUIContext.CloudIntegrationAssignableObjectTree);
            RegisterView(typeof(Programming.AdvancedConditionalProgrammingView), "DoorProgrammingAdvancedConditionalProgrammingView", QuantumResiUIContext.DoorProgramming);

            // The trigger selector uses the same seven prefixes and contexts as the
            // advanced-conditional programming view. Each feature therefore gets both halves, and
            // a new feature needs a row in both groups.
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "DevicesAdvancedConditionalTriggerSelectorView", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "OccupancyAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "TimeClockAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "SensorAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "CloudIntegrationAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.CloudIntegrationAssignableObjectTree);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "WeatherProgrammingAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Programming.AdvancedConditionalTriggerSelectorView), "DoorProgrammingAdvancedConditionalTriggerSelectorView", QuantumResiUIContext.DoorProgramming);

            // PresetSelectionView covers only four of the nine assignment keys: device, cloud
            // integration, occupancy and door. Each key and context matches the ShareSceneView
            // rows for that feature exactly.
            RegisterView(typeof(Programming.PresetSelectionView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.PresetSelectionView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.PresetSelectionView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(Programming.PresetSelectionView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);

            RegisterView(typeof(Programming.ButtonTypeView), UIFramework.WpfCore.UIContext.Programming);

            // Device Preset Assignment
            RegisterView(typeof(Programming.DeviceAssignableObjectTreeView), "DevicePresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ProgrammingAssignableObjectTree);
            // All three device preset assignment views share the key
            // "DevicePresetAssignmentTreeAndGridViewRegion". The tree on the row before is
            // registered in ProgrammingAssignableObjectTree, while the composite here and the grid
            // after it use the framework Programming context.
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.DevicePresetAssignmentGridView), "DevicePresetAssignmentTreeAndGridViewRegion", UIFramework.WpfCore.UIContext.Programming);
            // Sensor Preset Assignment
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            // The sensor composite, grid and tree all use the key
            // "SensorPresetAssignmentTreeAndGridViewRegion" and the
            // ShadowSensorAssignableObjectTree context, so all three parts resolve from one
            // pairing.
            RegisterView(typeof(Programming.SensorPresetAssignmentGridView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            RegisterView(typeof(Programming.SensorAssignableObjectTreeView), "SensorPresetAssignmentTreeAndGridViewRegion", QuantumResiUIContext.ShadowSensorAssignableObjectTree);

            // Define scenes, scene configuration and scene detail are unkeyed in AreaScenes and
            // sit with the keyed scene preset grid registered earlier in the same context.
            RegisterView(typeof(Programming.DefineScenesView), QuantumResiUIContext.AreaScenes);
            RegisterView(typeof(Programming.SceneConfigurationView), QuantumResiUIContext.AreaScenes);
            RegisterView(typeof(Programming.SceneDetailView), QuantumResiUIContext.AreaScenes);

            // Shade presets follow the scene layout. Define, configuration and detail are unkeyed
            // in ShadePreset, and the grid is keyed "ShadePresetAssignmentRegion".
            RegisterView(typeof(Programming.DefineShadePresetsView), QuantumResiUIContext.ShadePreset);
            RegisterView(typeof(Programming.ShadePresetConfigurationView), QuantumResiUIContext.ShadePreset);
            RegisterView(typeof(Programming.ShadePresetAssignmentGridView), "ShadePresetAssignmentRegion", QuantumResiUIContext.ShadePreset);
            RegisterView(typeof(Programming.ShadePresetDetailView), QuantumResiUIContext.ShadePreset);

            // Occupancy
            RegisterView(typeof(Programming.OccupancyGroupProgrammingView), QuantumResiUIContext.ProgrammingOccupancy);
            // Two occupancy definition views share DefineProgramOccupancy, the standard one and
            // the HWQS one. Both are unkeyed and differ only by type. The dependent-area view that
            // follows has its own context.
            RegisterView(typeof(Programming.DefineOccupancyView), QuantumResiUIContext.DefineProgramOccupancy);
            RegisterView(typeof(Programming.HWQSDefineOccupancyView), QuantumResiUIContext.DefineProgramOccupancy);
            RegisterView(typeof(Programming.DefineDependentAreaView), QuantumResiUIContext.DefineDependentArea);

            // Time Clock
            RegisterView(typeof(Programming.TimeClockTreeView), QuantumResiUIContext.TimeClock);
            // The time clock tree and detail are unkeyed in TimeClock. The three assignment views
            // after them share the key "TimeClockAssignmentTreeAndGridView", the same key the
            // shared scene groups use for time clock.
            RegisterView(typeof(Programming.TimeClockDetailView), QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.TimeClockPresetAssignmentGridView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(Programming.TimeClockAssignableObjectTreeView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);

            // Source ID
            RegisterView(typeof(Programming.IntegrationIdsTreeView), QuantumResiUIContext.IntegrationIds);
            // The integration ID tree and configuration view share the IntegrationIds context and
            // are both unkeyed.
            RegisterView(typeof(Programming.IntegrationIdConfigurationView), QuantumResiUIContext.IntegrationIds);

            // Enclosure device, phantom, dynamic keypad and device button selectors are unkeyed in
            // the framework Programming context, next to the button type view and the other input
            // and control selectors.
            RegisterView(typeof(Programming.EnclosureDeviceButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.PhantomButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.DynamicKeypadButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);
            RegisterView(typeof(Programming.DeviceButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);
            // EngravingPopupUserControl is registered twice. It is keyed
            // "ProgrammingIconsAvailableForEngravingButtonControl" here in Programming, and
            // "EngravingIconsAvailableForEngravingButtonControl" in the engraving report context,
            // so the two keys differ only in their first word.
            RegisterView(typeof(Common.EngravingPopupUserControl), "ProgrammingIconsAvailableForEngravingButtonControl", UIFramework.WpfCore.UIContext.Programming);

            // The card input selector is unkeyed in Programming, like the button selectors above
            // it.
            RegisterView(typeof(Programming.VingCardInputSelectorView), UIFramework.WpfCore.UIContext.Programming);

            // The WCI button selector is another unkeyed Programming view, distinguished only by
            // its type.
            RegisterView(typeof(Programming.WCIButtonSelectorView), UIFramework.WpfCore.UIContext.Programming);

            // The third-party control selector completes the set of unkeyed selector views in
            // Programming.
            RegisterView(typeof(Programming.ThirdPartyControlSelectorView), UIFramework.WpfCore.UIContext.Programming);

            // Telnet Logins
            RegisterView(typeof(Programming.TelnetLoginsView), QuantumResiUIContext.TelnetLogins);
            // HVAC SCHEDULING

            RegisterView(typeof(Programming.HvacSchedulingTreeView), QuantumResiUIContext.HvacScheduling);
            // The HVAC scheduling tree and detail share the HvacScheduling context and are both
            // unkeyed.
            RegisterView(typeof(Programming.HvacSchedulingDetailView), QuantumResiUIContext.HvacScheduling);

            // TEMPLATE ASSIGNMENT

            RegisterView(typeof(Programming.TemplateAssignmentView), QuantumResiUIContext.TemplateAssignment);
            // The template assignment view, grid and tree share the TemplateAssignment context and
            // are all unkeyed, unlike the keyed triples used by the preset assignment screens.
            RegisterView(typeof(Programming.TemplateAssignmentGridView), QuantumResiUIContext.TemplateAssignment);
            RegisterView(typeof(Programming.TemplateAssignmentTreeView), QuantumResiUIContext.TemplateAssignment);
            
            // The shadow sensor left navigation is the only view registered in the
            // ShadowSensorProgramming context. The sensor assignment views use
            // ShadowSensorAssignableObjectTree instead.
            RegisterView(typeof(Programming.ShadowSensorsLeftNavigation), QuantumResiUIContext.ShadowSensorProgramming);

            // DALI EMERGENCY PROGRAMMING
            RegisterView(typeof(Programming.DaliEmergencyTestLeftView), "DaliEmergencyTestLeftView", QuantumResiUIContext.DaliTimeClockProgramming);
            // The DALI emergency test left and right views are keyed with their own type names in
            // the DaliTimeClockProgramming context.
            RegisterView(typeof(Programming.DaliEmergencyTestRightView), "DaliEmergencyTestRightView", QuantumResiUIContext.DaliTimeClockProgramming);

            // NATURAL LIGHT OPTIMIZATION
            RegisterView(typeof(Programming.NaturalLightOptimizationLeftView), "NaturalLightOptimizationLeftView", QuantumResiUIContext.NaturalLightOptimizingProgramming);
            // The natural light optimization left, right panel and right views share one context,
            // and each is keyed with its type name.
            RegisterView(typeof(Programming.NaturalLightOptimizationRightPanelView), "NaturalLightOptimizationRightPanelView", QuantumResiUIContext.NaturalLightOptimizingProgramming);
            RegisterView(typeof(Programming.NaturalLightOptimizationRightView), "NaturalLightOptimizationRightView", QuantumResiUIContext.NaturalLightOptimizingProgramming);

            // PRESENCE DETECTION
            RegisterView(typeof(Programming.PresenceDetectionLeftView), QuantumResiUIContext.PresenceDetectionProgramming);
            // The presence detection left and right views share one context without keys.
            RegisterView(typeof(Programming.PresenceDetectionRightView), QuantumResiUIContext.PresenceDetectionProgramming);
            RegisterView(typeof(Programming.AdvancedPresenceDetectionSettingView), QuantumResiUIContext.AdvancedPresenceDetectionSettings);

            // VacationMode  
            RegisterView(typeof(Programming.VacationModeView), "VacationModeView", QuantumResiUIContext.VacationMode);
            // The vacation mode grid, composite and tree share the key
            // "VacationModeAssignmentTreeAndGridView". The main and properties views are keyed
            // with their own names in the same VacationMode context.
            RegisterView(typeof(Programming.VacationModePresetAssignmentGridView), "VacationModeAssignmentTreeAndGridView", QuantumResiUIContext.VacationMode);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "VacationModeAssignmentTreeAndGridView", QuantumResiUIContext.VacationMode);
            RegisterView(typeof(Programming.VacationModeAssignableObjectTreeView), "VacationModeAssignmentTreeAndGridView", QuantumResiUIContext.VacationMode);
            RegisterView(typeof(Programming.VacationModePropertiesView), "VacationModePropertiesView", QuantumResiUIContext.VacationMode);

            // VARIABLE
            RegisterView(typeof(Programming.VariableTreeView), QuantumResiUIContext.Variable);
            // The variable tree, main and detail views share the Variable context and are unkeyed.
            RegisterView(typeof(Programming.VariableMainView), QuantumResiUIContext.Variable);
            RegisterView(typeof(Programming.VariableDetailView), QuantumResiUIContext.Variable);

            // SEQUENCES
            RegisterView(typeof(Programming.SequenceTreeView), QuantumResiUIContext.DefineSequences);
            // The sequence tree uses DefineSequences, while the detail, steps and assignment views
            // use Sequence. The tree and grid are keyed "SequenceAssignmentTreeView" and
            // "SequenceAssignmentGridView" rather than the composite's key, so lookups for those
            // two parts must use these strings.
            RegisterView(typeof(Programming.SequenceDetailView), QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.SequenceStepsView), QuantumResiUIContext.Sequence);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "SequenceAssignmentTreeAndGridView", QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.SequenceAssignableObjectTreeView), "SequenceAssignmentTreeView", QuantumResiUIContext.Sequence);
            RegisterView(typeof(Programming.SequencePresetAssignmentGridView), "SequenceAssignmentGridView", QuantumResiUIContext.Sequence);

            // LOAD SHED
            RegisterView(typeof(Programming.LoadShedTreeView), QuantumResiUIContext.LoadShed);
            // For load shed, the composite and grid share
            // "LoadShedPresetAssignmentTreeAndGridView", but the assignable tree on the next row
            // is registered without a key.
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "LoadShedPresetAssignmentTreeAndGridView", QuantumResiUIContext.LoadShed);
            RegisterView(typeof(Programming.LoadShedAssignableObjectTreeView), QuantumResiUIContext.LoadShed);
            RegisterView(typeof(Programming.LoadShedPresetAssignmentGridView), "LoadShedPresetAssignmentTreeAndGridView", QuantumResiUIContext.LoadShed);

            // Security Mode
            RegisterView(typeof(Programming.SecurityModeView), "SecurityModeView", QuantumResiUIContext.SecurityMode);
            // The security mode main and detail are keyed with their type names. The composite,
            // tree and grid then use "SecurityModeAssignmentTreeAndGridView",
            // "SecurityModeAssignmentTreeView" and "SecurityModeAssignmentGridView".
            RegisterView(typeof(Programming.SecurityModeDetailView), "SecurityModeDetailView", QuantumResiUIContext.SecurityMode);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "SecurityModeAssignmentTreeAndGridView", QuantumResiUIContext.SecurityMode);
            RegisterView(typeof(Programming.SecurityModeAssignableObjectTreeView), "SecurityModeAssignmentTreeView", QuantumResiUIContext.SecurityMode);
            RegisterView(typeof(Programming.SecurityModePresetAssignmentGridView), "SecurityModeAssignmentGridView", QuantumResiUIContext.SecurityMode);

            // Weather Programming
            RegisterView(typeof(Programming.WeatherProgrammingMainView), QuantumResiUIContext.WeatherProgramming);
            // Weather programming uses the generic Common tree and grid types instead of
            // feature-specific ones. The keys "WeatherProgrammingAssignableObjectTreeView" and
            // "WeatherProgrammingPresetAssignmentGridView" are what tell these registrations apart
            // from other uses of the same types.
            RegisterView(typeof(Programming.WeatherProgramming.WeatherProgrammingDetailView), QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "WeatherProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Common.AssignableObjectTreeView), "WeatherProgrammingAssignableObjectTreeView", QuantumResiUIContext.WeatherProgramming);
            RegisterView(typeof(Common.PresetAssignmentGridView), "WeatherProgrammingPresetAssignmentGridView", QuantumResiUIContext.WeatherProgramming);

            // Door Programming
            RegisterView(typeof(Programming.DoorProgrammingLeftView), "DoorProgrammingLeftView", QuantumResiUIContext.ProgramDoorView);
            // The door left view is in the ProgramDoorView context, while the right view, feature
            // tree, composite and generic grid are all in DoorProgramming.
            RegisterView(typeof(Programming.DoorProgrammingRightView), "DoorProgrammingRightView", QuantumResiUIContext.DoorProgramming);
            RegisterView(typeof(Programming.DoorProgrammingAssignableObjectTreeView), "DoorProgrammingAssignableObjectTreeView", QuantumResiUIContext.DoorProgramming);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);
            RegisterView(typeof(Programming.ButtonPropertiesView), "DoorProgrammingAssignmentTreeAndGridView", QuantumResiUIContext.DoorProgramming);
            RegisterView(typeof(Common.PresetAssignmentGridView), "DoorProgrammingPresetAssignmentGridView", QuantumResiUIContext.DoorProgramming);

            // ACTIVATE
            RegisterView(typeof(Activate.ActivateView), UIFramework.WpfCore.UIContext.Activate);
            // This is the Activate counterpart of the action selector, keyed
            // "ActivateActionSelector".
            RegisterView(typeof(Common.ActionSelectorView), "ActivateActionSelector", UIFramework.WpfCore.UIContext.Activate);
            // The devices details view and the devices tree are in different contexts. The tree
            // shares ActivateDevices with the identify-devices tree and the Q96 identify view.
            RegisterView(typeof(Activate.ActivateDevicesDetailsView), "ActivateDevicesDetailsView", QuantumResiUIContext.ActivateDevicesDetailsView);
            RegisterView(typeof(Activate.ActivateDevicesTreeView), "ActivateDevicesTreeView", QuantumResiUIContext.ActivateDevices);
            RegisterView(typeof(Activate.IdentifyDevicesTreeView), "IdentifyDevicesTreeView", QuantumResiUIContext.ActivateDevices);
            RegisterView(typeof(Activate.Q96IdentifyDevicesView), "Q96IdentifyDevicesView", QuantumResiUIContext.ActivateDevices);
            // The processor activation left and right views are unkeyed in the framework Activate
            // context.
            RegisterView(typeof(Activate.ActivateProcessorsLeftView), UIFramework.WpfCore.UIContext.Activate);
            RegisterView(typeof(Activate.ActivateProcessorsRightView), UIFramework.WpfCore.UIContext.Activate);
            RegisterView(typeof(Activate.ActivateBallastsDetailsView), "ActivateBallastsDetailsView", QuantumResiUIContext.ActivateBallastsDetailsView);
            // The three advanced ballast addressing views each have a key and a context named
            // after the view itself, so each can be shown on its own.
            RegisterView(typeof(Activation.ActivateBallasts.AdvanceAddressingOptions.ReplacedUnaddressBallastView), "ReplacedUnaddressBallastView", QuantumResiUIContext.ReplacedUnaddressBallastView);
            RegisterView(typeof(Activation.ActivateBallasts.AdvanceAddressingOptions.ReplacedAddressNewBallastView), "ReplacedAddressNewBallastView", QuantumResiUIContext.ReplacedAddressNewBallastView);
            RegisterView(typeof(Activation.ActivateBallasts.AdvanceAddressingOptions.AdvanceBallastAddressingDetailView), "AdvanceBallastAddressingDetailView", QuantumResiUIContext.AdvanceBallastAddressingDetailView);
            RegisterView(typeof(Activate.ActivateBallastsTreeView), "ActivateBallastsTreeView", QuantumResiUIContext.ActivateBallasts);


            // QSM device activation splits like ballast activation: the details view has its own
            // context, and the tree sits in ActivateQSMDevices.
            RegisterView(typeof(Activate.ActivateQSMDevicesDetailsView), "ActivateQSMDevicesDetailsView", QuantumResiUIContext.ActivateQSMDevicesDetailsView);
            RegisterView(typeof(Activate.ActivateQSMDevicesTreeView), "ActivateQSMDevicesTreeView", QuantumResiUIContext.ActivateQSMDevices);
            // The daylighting calibration details and tree views each have their own context. The
            // wizard and its five step views share DaylightingCalibrationWizard, and every one is
            // keyed with its type name.
            RegisterView(typeof(Activate.DaylightingCalibrationDetailsView), "DaylightingCalibrationDetailsView", QuantumResiUIContext.DaylightingCalibrationDetailsView);
            RegisterView(typeof(Activate.DaylightingCalibrationTreeView), "DaylightingCalibrationTreeView", QuantumResiUIContext.DaylightingCalibrationTreeView);
            RegisterView(typeof(Activate.DaylightingCalibrationWizardView), "DaylightingCalibrationWizardView", QuantumResiUIContext.DaylightingCalibrationWizard);
            RegisterView(typeof(Activate.LightsOnMeasurementView), "LightsOnMeasurementView", QuantumResiUIContext.DaylightingCalibrationWizard);
            RegisterView(typeof(Activate.LightsOffMeasurementView), "LightsOffMeasurementView", QuantumResiUIContext.DaylightingCalibrationWizard);
            RegisterView(typeof(Activate.FineTuneLightLevelView), "FineTuneLightLevelView", QuantumResiUIContext.DaylightingCalibrationWizard);
            RegisterView(typeof(Activate.AdjustDaylightingView), "AdjustDaylightingView", QuantumResiUIContext.DaylightingCalibrationWizard);
            RegisterView(typeof(Activate.SwitchedDaylightingMeasurementView), "SwitchedDaylightingMeasurementView", QuantumResiUIContext.DaylightingCalibrationWizard);

            // The details view and the top view of this device activation group each have a
            // dedicated context. The tree, left view and the download, sync, manual transfer, USB
            // transfer, finalize and processor sync steps all share one activation context.
            RegisterView(typeof(Activate.ActivateOblaniaDevicesDetailsView), "ActivateOblaniaDevicesDetailsView", QuantumResiUIContext.ActivateOblaniaDevicesDetailsView);
            RegisterView(typeof(Activate.ActivateOblaniaDevicesTreeView), "ActivateOblaniaDevicesTreeView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.ActivateOblaniaDevicesLeftView), "ActivateOblaniaDevicesLeftView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.DownloadActivationAppView), "DownloadActivationAppView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.SyncDataWithAppView), "SyncDataWithAppView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.ManualFileTransferView), "ManualFileTransferView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.UsbFileTransferView), "UsbFileTransferView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.FinalizeDevicesView), "FinalizeDevicesView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.SyncWithProcessorView), "SyncWithProcessorView", QuantumResiUIContext.ActivateOblaniaDevices);
            RegisterView(typeof(Activate.ActivateOblaniaDevicesTopView), "ActivateOblaniaDevicesTopView", QuantumResiUIContext.ActivateOblaniaDevicesTopView);

            // TRANSFER
            RegisterView(typeof(Transfer.AuditResultsView), QuantumResiUIContext.AuditResults);
            // The transfer main, input and details views are unkeyed in the framework Transfer
            // context. The audit results view before them and the output pop-up each have their
            // own context.
            RegisterView(typeof(Transfer.TransferView), UIFramework.WpfCore.UIContext.Transfer);
            RegisterView(typeof(Transfer.TransferInput.TransferInputView), UIFramework.WpfCore.UIContext.Transfer);
            RegisterView(typeof(Transfer.TransferOutput.TransferOutputView), QuantumResiUIContext.TransferOutputPopUp);
            RegisterView(typeof(Transfer.TransferDetails.TransferDetailsView), UIFramework.WpfCore.UIContext.Transfer);

            // DIAGNOSTICS
            RegisterView(typeof(Diagnostics.DiagnosticsView), UIFramework.WpfCore.UIContext.Diagnostics);

            // The device content view is keyed in the framework Diagnostics context. Most
            // diagnostics groups below follow the same split: a left or tree view in its own
            // product context, and right, detail and content views in Diagnostics.
            RegisterView(typeof(Diagnostics.DiagnosticDeviceContentView), "DiagnosticDeviceContentView", UIFramework.WpfCore.UIContext.Diagnostics);

            // Device
            RegisterView(typeof(Diagnostics.DiagnosticsZoneTreeView), "DiagnosticsZoneTreeView", QuantumResiUIContext.DiagnosticsZoneTreeView);
            // This is the Diagnostics counterpart of the action selector. Its key ends in "View",
            // unlike the Design, Programming and Activate selector keys.
            RegisterView(typeof(Common.ActionSelectorView), "DiagnosticsActionSelectorView", UIFramework.WpfCore.UIContext.Diagnostics);

            //Sensors
            RegisterView(typeof(Diagnostics.DiagnosticsSensorLeftView), "DiagnosticsSensorLeftView", QuantumResiUIContext.DiagnosticsSensorLeftView);
            // The sensor right and content views share the Diagnostics context. The sensor left
            // view is in DiagnosticsSensorLeftView.
            RegisterView(typeof(Diagnostics.DiagnosticsSensorRightView), "DiagnosticsSensorRightView", UIFramework.WpfCore.UIContext.Diagnostics);
            RegisterView(typeof(Diagnostics.DiagnosticsSensorContentView), "DiagnosticsSensorContentView", UIFramework.WpfCore.UIContext.Diagnostics);
            RegisterView(typeof(Diagnostics.DiagnosticsSensorReadingView), "DiagnosticsSensorReadingView", UIFramework.WpfCore.UIContext.Diagnostics);

            // Identify loads        
            RegisterView(typeof(Diagnostics.DiagnosticsIdentifyLoadsContentView), "DiagnosticsIdentifyLoadsContentView", UIFramework.WpfCore.UIContext.Diagnostics);
            // The identify-loads left view has its own context. The content view before it and the
            // right view after it are in Diagnostics.
            RegisterView(typeof(Diagnostics.DiagnosticsIdentifyLoadsLeftView), "DiagnosticsIdentifyLoadsLeftView", QuantumResiUIContext.DiagnosticsIdentifyLoadsLeftView);
            RegisterView(typeof(Diagnostics.DiagnosticsIdentifyLoadsRightView), "DiagnosticsIdentifyLoadsRightView", UIFramework.WpfCore.UIContext.Diagnostics);

            // Device Diagnostics
            RegisterView(typeof(Diagnostics.QuantumDeviceDiagnosticsTreeView), "QuantumDeviceDiagnosticsTreeView", QuantumResiUIContext.QuantumDeviceDiagnosticsTreeView);
            // The device diagnostics details view is in Diagnostics, while its tree is in a
            // context named after the tree.
            RegisterView(typeof(Diagnostics.QuantumDeviceDiagnosticsDetailsView), "QuantumDeviceDiagnosticsDetailsView", UIFramework.WpfCore.UIContext.Diagnostics);

            // Ballasts
            RegisterView(typeof(Diagnostics.DiagnosticsBallastLeftView), "DiagnosticsBallastLeftView", QuantumResiUIContext.DiagnosticsBallastLeftView);
            // The ballast diagnostics right and content views are in Diagnostics, and the left
            // view has its own context.
            RegisterView(typeof(Diagnostics.DiagnosticsBallastRightView), "DiagnosticsBallastRightView", UIFramework.WpfCore.UIContext.Diagnostics);
            RegisterView(typeof(Diagnostics.DiagnosticsBallastContentView), "DiagnosticsBallastContentView", UIFramework.WpfCore.UIContext.Diagnostics);

            // DM
            RegisterView(typeof(Diagnostics.DiagnosticsDMXLoadsTreeView), "DiagnosticsDMXLoadsTreeView", QuantumResiUIContext.DiagnosticsDMXLoadsTreeView);
            // The DMX load details and content views are in Diagnostics, and the DMX load tree has
            // its own context.
            RegisterView(typeof(Diagnostics.DiagnosticsDMXLoadsDetailsView), "DiagnosticsDMXLoadsDetailsView", UIFramework.WpfCore.UIContext.Diagnostics);
            RegisterView(typeof(Diagnostics.DiagnosticsDMXLoadsContentView), "DiagnosticsDMXLoadsContentView", UIFramework.WpfCore.UIContext.Diagnostics);

            // Belridor Remotes
            RegisterView(typeof(Diagnostics.DiagnosticsLeapDevicesContentView), "DiagnosticsLeapDevicesContentView", UIFramework.WpfCore.UIContext.Diagnostics);
            // The remote device diagnostics left view has its own context. The content and right
            // views use Diagnostics.
            RegisterView(typeof(Diagnostics.DiagnosticsLeapDevicesLeftView), "DiagnosticsLeapDevicesLeftView", QuantumResiUIContext.DiagnosticsLeapDevicesLeftView);
            RegisterView(typeof(Diagnostics.DiagnosticsLeapDevicesRightView), "DiagnosticsLeapDevicesRightView", UIFramework.WpfCore.UIContext.Diagnostics);

            // The activity report content view comes from a nested namespace and is keyed with its
            // type name in Diagnostics.
            RegisterView(typeof(Diagnostics.DiagnosticsActivityReport.Content.ActivityReportContentView), "ActivityReportContentView", UIFramework.WpfCore.UIContext.Diagnostics);

            // DIAGNOSTICS PROCESSOR VIEW
            RegisterView(typeof(Diagnostics.DiagnosticsProcessorView), "DiagnosticsProcessorView", UIFramework.WpfCore.UIContext.Diagnostics);

            // REPORTS
            //Bill Of Materials
            RegisterView(typeof(Reports.ReportContainerView), "BOMReportView", QuantumResiUIContext.BillOfMaterial);
            // Each standard report uses three rows. ReportContainerView and ReportView share one
            // key in the report's context, and an unkeyed parameters view sits between them. Here
            // "BOMReportView" is used for both container and report in BillOfMaterial, so the two
            // strings must always match.
            RegisterView(typeof(Reports.BOMReportParametersView), QuantumResiUIContext.BillOfMaterial);
            RegisterView(typeof(Reports.ReportView), "BOMReportView", QuantumResiUIContext.BillOfMaterial);

            RegisterView(typeof(Reports.ReportContainerView), "BallastLinkScheduleReportView", QuantumResiUIContext.BallastLinkScheduleReport);
            // The ballast link schedule report follows the three-row pattern with the shared key
            // "BallastLinkScheduleReportView".
            RegisterView(typeof(Reports.BallastLinkScheduleReportParameterView), QuantumResiUIContext.BallastLinkScheduleReport);
            RegisterView(typeof(Reports.ReportView), "BallastLinkScheduleReportView", QuantumResiUIContext.BallastLinkScheduleReport);

            RegisterView(typeof(Reports.ReportContainerView), "SequenceOfOperationsReportView", QuantumResiUIContext.SequenceOfOperations);
            // The sequence of operations report uses the same pattern, keyed
            // "SequenceOfOperationsReportView".
            RegisterView(typeof(Reports.SequenceOfOperationsReportParametersView), QuantumResiUIContext.SequenceOfOperations);
            RegisterView(typeof(Reports.ReportView), "SequenceOfOperationsReportView", QuantumResiUIContext.SequenceOfOperations);

            RegisterView(typeof(Reports.ReportContainerView), "ProjectInformationReportView", QuantumResiUIContext.ProjectInformationReport);
            RegisterView(typeof(Reports.ProjectInformationReportParametersView), QuantumResiUIContext.ProjectInformationReport);
            RegisterView(typeof(Reports.ReportView), "ProjectInformationReportView", QuantumResiUIContext.ProjectInformationReport);

            RegisterView(typeof(Reports.ReportContainerView), "LoadScheduleReportView", QuantumResiUIContext.LoadScheduleReport);
            // The load schedule parameters view sits between the container and ReportView rows
            // that share "LoadScheduleReportView".
            RegisterView(typeof(Reports.LoadScheduleReportParametersView), QuantumResiUIContext.LoadScheduleReport);
            RegisterView(typeof(Reports.ReportView), "LoadScheduleReportView", QuantumResiUIContext.LoadScheduleReport);

            RegisterView(typeof(Reports.ReportContainerView), "DevicesReportView", QuantumResiUIContext.DevicesReport);
            RegisterView(typeof(Reports.DevicesReportParametersView), QuantumResiUIContext.DevicesReport);
            RegisterView(typeof(Reports.ReportView), "DevicesReportView", QuantumResiUIContext.DevicesReport);

            RegisterView(typeof(Reports.ReportContainerView), "DMXScheduleReportView", QuantumResiUIContext.DMXScheduleReport);
            // The DMX schedule and DMX channel reports each use their own shared key and context.
            RegisterView(typeof(Reports.DMXScheduleReportParametersView), QuantumResiUIContext.DMXScheduleReport);
            RegisterView(typeof(Reports.ReportView), "DMXScheduleReportView", QuantumResiUIContext.DMXScheduleReport);

            RegisterView(typeof(Reports.ReportContainerView), "ShadeScheduleReportView", QuantumResiUIContext.ShadeScheduleReport);
            RegisterView(typeof(Reports.ShadeScheduleReportParametersView), QuantumResiUIContext.ShadeScheduleReport);
            RegisterView(typeof(Reports.ReportView), "ShadeScheduleReportView", QuantumResiUIContext.ShadeScheduleReport);

            RegisterView(typeof(Reports.ReportContainerView), "DMXChannelReportView", QuantumResiUIContext.DMXChannelReport);
            RegisterView(typeof(Reports.DMXChannelReportParametersView), QuantumResiUIContext.DMXChannelReport);
            RegisterView(typeof(Reports.ReportView), "DMXChannelReportView", QuantumResiUIContext.DMXChannelReport);

            //Device installation report
            RegisterView(typeof(Reports.ReportContainerView), "DeviceInstallationReportView", QuantumResiUIContext.DeviceInstallationReport);
            // The device installation report keeps the three-row pattern with the key
            // "DeviceInstallationReportView".
            RegisterView(typeof(Reports.DeviceInstallationReportParametersView), QuantumResiUIContext.DeviceInstallationReport);
            RegisterView(typeof(Reports.ReportView), "DeviceInstallationReportView", QuantumResiUIContext.DeviceInstallationReport);


            // USER documentation
            RegisterView(typeof(Reports.ReportContainerView), "KeypadProgrammingReportView", QuantumResiUIContext.KeypadProgramming);
            // The user documentation reports, keypad programming and panel schedule, use the same
            // container, parameters and ReportView triple.
            RegisterView(typeof(Reports.KeypadProgrammingReportParametersView), QuantumResiUIContext.KeypadProgramming);
            RegisterView(typeof(Reports.ReportView), "KeypadProgrammingReportView", QuantumResiUIContext.KeypadProgramming);

            RegisterView(typeof(Reports.ReportContainerView), "PanelScheduleReportView", QuantumResiUIContext.PanelSchedule);
            RegisterView(typeof(Reports.PanelScheduleReportParametersView), QuantumResiUIContext.PanelSchedule);
            RegisterView(typeof(Reports.ReportView), "PanelScheduleReportView", QuantumResiUIContext.PanelSchedule);

            RegisterView(typeof(Reports.ReportContainerView), "OneLineReportView", QuantumResiUIContext.OneLineReport);
            RegisterView(typeof(Reports.OneLineReportParametersView), QuantumResiUIContext.OneLineReport);
            RegisterView(typeof(Reports.ReportView), "OneLineReportView", QuantumResiUIContext.OneLineReport);

            RegisterView(typeof(Reports.ReportContainerView), "RiserReportView", QuantumResiUIContext.RiserReport);
            RegisterView(typeof(Reports.RiserReportParametersView), QuantumResiUIContext.RiserReport);
            // The riser report adds a fourth registration, a title block view keyed with its type
            // name, alongside the usual triple.
            RegisterView(typeof(Reports.RiserReportTitleBlockView), "RiserReportTitleBlockView", QuantumResiUIContext.RiserReport);
            RegisterView(typeof(Reports.ReportView), "RiserReportView", QuantumResiUIContext.RiserReport);

            // The engraving report has no container or parameters view. Its own view is unkeyed,
            // and ReportView is keyed "EngravingReportView" in the same context, together with the
            // engraving icon pop-up and the project detail view.
            RegisterView(typeof(Reports.EngravingReportView), QuantumResiUIContext.EngravingReport);
            RegisterView(typeof(Common.EngravingPopupUserControl), "EngravingIconsAvailableForEngravingButtonControl", QuantumResiUIContext.EngravingReport);
            RegisterView(typeof(Reports.ProjectDetailView), "ProjectDetailView", QuantumResiUIContext.EngravingReport);

            RegisterView(typeof(Reports.ReportView), "EngravingReportView", QuantumResiUIContext.EngravingReport);

            RegisterView(typeof(Reports.ReportContainerView), "PoEConnectionReportView", QuantumResiUIContext.PoEConnectionReport);
            RegisterView(typeof(Reports.PoEConnectionReportParametersView), QuantumResiUIContext.PoEConnectionReport);
            // The PoE connection, integration and BACnet reports each follow the three-row pattern
            // with their own key.
            RegisterView(typeof(Reports.ReportView), "PoEConnectionReportView", QuantumResiUIContext.PoEConnectionReport);

            RegisterView(typeof(Reports.ReportContainerView), "IntegrationReportView", QuantumResiUIContext.IntegrationReport);
            RegisterView(typeof(Reports.IntegrationReportParametersView), QuantumResiUIContext.IntegrationReport);
            RegisterView(typeof(Reports.ReportView), "IntegrationReportView", QuantumResiUIContext.IntegrationReport);

            RegisterView(typeof(Reports.ReportContainerView), "BACnetReportView", QuantumResiUIContext.BACnetReport);
            RegisterView(typeof(Reports.BACnetReportParametersView), QuantumResiUIContext.BACnetReport);
            RegisterView(typeof(Reports.ReportView), "BACnetReportView", QuantumResiUIContext.BACnetReport);

            RegisterView(typeof(Reports.ReportContainerView), "ReportPackageReportView", QuantumResiUIContext.ReportPackage);
            // The report package uses the same triple, keyed "ReportPackageReportView".
            RegisterView(typeof(Reports.ReportPackageParametersView), QuantumResiUIContext.ReportPackage);
            RegisterView(typeof(Reports.ReportView), "ReportPackageReportView", QuantumResiUIContext.ReportPackage);

            // The report center is a single unkeyed view with a context of its own.
            RegisterView(typeof(Reports.ReportCenterView), QuantumResiUIContext.ReportCenter);

            // The home owner edit report has no container or parameters view. Its own view and
            // ReportView share one key in the report's context.
            RegisterView(typeof(Reports.HomeOwnerEditReportView), "HomeOwnerEditReportView", QuantumResiUIContext.HomeOwnerEditReport);
            RegisterView(typeof(Reports.ReportView), "HomeOwnerEditReportView", QuantumResiUIContext.HomeOwnerEditReport);

            // The vacation mode time clock events report uses the same two-row form as the home
            // owner edit report.
            RegisterView(typeof(Reports.VacationModeTimeClockEventsReportView), "VacationModeTimeClockEventsReportView", QuantumResiUIContext.VacationModeTimeClockEventsReport);
            RegisterView(typeof(Reports.ReportView), "VacationModeTimeClockEventsReportView", QuantumResiUIContext.VacationModeTimeClockEventsReport);

            RegisterView(typeof(Reports.ReportContainerView), "WiringReportView", QuantumResiUIContext.WiringReport);
            // The wiring and load wiring reports return to the three-row pattern, with separate
            // keys and contexts.
            RegisterView(typeof(Reports.WiringReportParametersView), QuantumResiUIContext.WiringReport);
            RegisterView(typeof(Reports.ReportView), "WiringReportView", QuantumResiUIContext.WiringReport);

            RegisterView(typeof(Reports.ReportContainerView), "LoadWiringReportView", QuantumResiUIContext.LoadWiringReport);
            RegisterView(typeof(Reports.LoadWiringReportParametersView), QuantumResiUIContext.LoadWiringReport);
            RegisterView(typeof(Reports.ReportView), "LoadWiringReportView", QuantumResiUIContext.LoadWiringReport);

            // LoopLayout
            RegisterView(typeof(Reports.ReportContainerView), "LoopLayoutReportContainerView", QuantumResiUIContext.LoopLayoutReport);
            // The loop layout keys its container as "LoopLayoutReportContainerView" and registers
            // no ReportView. The parameters, report, title block, RCP and legend views are unkeyed
            // in the same context.
            RegisterView(typeof(Reports.LoopLayoutReportParametersView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LoopLayoutReportView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LoopLayoutTitleBlockView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LoopLayoutRCPView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LoopLayoutLegendView), QuantumResiUIContext.LoopLayoutReport);

            // The D-size and letter-size title block, general notes, floor plan and default
            // graphic notice views are unkeyed in LoopLayoutReport. They are told apart only by
            // type.
            RegisterView(typeof(Reports.DSizeTitleBlockContentView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LetterSizeTitleBlockContentView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LetterSizeGeneralNotesContentView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LetterSizeFloorPlanContentView), QuantumResiUIContext.LoopLayoutReport);
            RegisterView(typeof(Reports.LoopLayoutDefaultGraphicNoticeView), QuantumResiUIContext.LoopLayoutReport);


            //Fixture Assumption Report
            RegisterView(typeof(Reports.ReportContainerView), "FixtureAssumptionsReportView", QuantumResiUIContext.FixtureAssumptions);
            // The fixture assumptions report uses the standard three-row pattern with the key
            // "FixtureAssumptionsReportView".
            RegisterView(typeof(Reports.FixtureAssumptionsReportParametersView), QuantumResiUIContext.FixtureAssumptions);
            RegisterView(typeof(Reports.ReportView), "FixtureAssumptionsReportView", QuantumResiUIContext.FixtureAssumptions);

            //Shade Drive Layout Report
            RegisterView(typeof(Reports.ReportContainerView), "ShadeDriveLayoutReportContainerView", QuantumResiUIContext.ShadeDriveLayoutReport);
            // The shade drive layout report mirrors the loop layout one for one: a keyed container
            // followed by unkeyed parameters, report, title block, RCP, legend and four
            // size-specific content views.
            RegisterView(typeof(Reports.ShadeDriveLayoutParametersView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutReportView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutTitleBlockView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutRCPView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutLegendView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutDSizeTitleBlockContentView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutLetterSizeTitleBlockContentView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutLetterSizeGeneralNotesContentView), QuantumResiUIContext.ShadeDriveLayoutReport);
            RegisterView(typeof(Reports.ShadeDriveLayoutLetterSizeFloorPlanContentView), QuantumResiUIContext.ShadeDriveLayoutReport);

            //GRAPHICAL AREA TEMPLATES Report
            RegisterView(typeof(Reports.ReportContainerView), "GraphicalAreaTemplatesReportContainerView", QuantumResiUIContext.GraphicalAreaTemplatesReport);
            // The graphical area templates report has the same shape as the shade drive layout
            // report, under its own container key and context.
            RegisterView(typeof(Reports.GraphicalAreaTemplatesParametersView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesReportView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesTitleBlockView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesRCPView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesLegendView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesDSizeTitleBlockContentView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesLetterSizeTitleBlockContentView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesLetterSizeGeneralNotesContentView), QuantumResiUIContext.GraphicalAreaTemplatesReport);
            RegisterView(typeof(Reports.AreaTemplatesLetterSizeFloorPlanContentView), QuantumResiUIContext.GraphicalAreaTemplatesReport);

            //PRE STARTUP CHECKLIST REPORT
            RegisterView(typeof(Reports.ReportContainerView), "PreStartupChecklistReportView", QuantumResiUIContext.PreStartupChecklistReport);
            // The pre-startup checklist report uses the standard triple with the key
            // "PreStartupChecklistReportView".
            RegisterView(typeof(Reports.PreStartupChecklistReportParametersView), QuantumResiUIContext.PreStartupChecklistReport);
            RegisterView(typeof(Reports.ReportView), "PreStartupChecklistReportView", QuantumResiUIContext.PreStartupChecklistReport);

            RegisterView(typeof(Reports.ReportContainerView), "ControlIntentReportView", QuantumResiUIContext.ControlIntent);
            // The control intent, spec sheets cover and RFI reports each use the three-row
            // pattern.
            RegisterView(typeof(Reports.ControlIntentReportParametersView), QuantumResiUIContext.ControlIntent);
            RegisterView(typeof(Reports.ReportView), "ControlIntentReportView", QuantumResiUIContext.ControlIntent);

            RegisterView(typeof(Reports.ReportContainerView), "SpecSheetsCoverReportView", QuantumResiUIContext.SpecSheetsCover);
            RegisterView(typeof(Reports.SpecSheetsCoverReportParametersView), QuantumResiUIContext.SpecSheetsCover);
            RegisterView(typeof(Reports.ReportView), "SpecSheetsCoverReportView", QuantumResiUIContext.SpecSheetsCover);

            RegisterView(typeof(Reports.ReportContainerView), "RFIReportView", QuantumResiUIContext.RFIReport);
            RegisterView(typeof(Reports.RFIReportParametersView), QuantumResiUIContext.RFIReport);
            RegisterView(typeof(Reports.ReportView), "RFIReportView", QuantumResiUIContext.RFIReport);

            // PROJECT WIZARD
            RegisterView(typeof(Common.Wizard.WizardView), QuantumResiUIContext.ProjectWizard);
            // Wizard pages are keyed and share ProjectWizard with the unkeyed WizardView. Pages
            // reused elsewhere are told apart by key: ProjectLocationView is
            // "ProjectLocationWizardView" here and "ProjectLocationPropertiesView" in
            // ProjectProperties.
            RegisterView(typeof(ProjectWizard.MyProjectsSetupView), "MyProjectsSetupView", QuantumResiUIContext.ProjectWizard);
            RegisterView(typeof(ProjectWizard.SelectProjectNameView), "SelectProjectNameView", QuantumResiUIContext.ProjectWizard);
            RegisterView(typeof(ProjectWizard.ProjectLocationView), "ProjectLocationWizardView", QuantumResiUIContext.ProjectWizard);
            RegisterView(typeof(ProjectWizard.ProjectOptionsView), "ProjectOptionsWizardView", QuantumResiUIContext.ProjectWizard);
            // DefaultColorSelectionView is registered three times:
            // "DefaultColorSelectionWizardView" here, "ProjectDefaultColorView" in
            // ProjectInformation and "ProjectColorSelectionView" in ProjectColorSelection.
            RegisterView(typeof(ProjectWizard.DefaultColorSelectionView), "DefaultColorSelectionWizardView", QuantumResiUIContext.ProjectWizard);
            // ProjectInformationView appears here as "ProjectInformationWizardView" and again in
            // ProjectInformation as "ProjectInformationView".
            RegisterView(typeof(ProjectWizard.ProjectInformationView), "ProjectInformationWizardView", QuantumResiUIContext.ProjectWizard);


            // CHANGE CURRENCY
            RegisterView(typeof(ChangeCurrencyCode.ChangeCurrencyCodeView), QuantumResiUIContext.ChangeCurrencyCode);

            // AS BUILT WIZARD
            RegisterView(typeof(AsBuiltWizardView), QuantumResiUIContext.AsBuiltWizard);
            // The as-built wizard and its load file, map floor and merge project pages share
            // AsBuiltWizard and are unkeyed.
            RegisterView(typeof(AsBuiltLoadFileView), QuantumResiUIContext.AsBuiltWizard);
            RegisterView(typeof(AsBuiltMapFloorView), QuantumResiUIContext.AsBuiltWizard);
            RegisterView(typeof(AsBuiltMergeProjectView), QuantumResiUIContext.AsBuiltWizard);

            // ATHENA MIGRATION WIZARD
            RegisterView(typeof(AthenaMigrationWizardView), QuantumResiUIContext.AthenaMigrationWizard);
            // The migration wizard pages are keyed with their type names in the wizard's context,
            // unlike the unkeyed as-built pages.
            RegisterView(typeof(AthenaMigrationImportProjectView), "AthenaMigrationImportProjectView", QuantumResiUIContext.AthenaMigrationWizard);
            RegisterView(typeof(AthenaMigrationValidateProjectView), "AthenaMigrationValidateProjectView", QuantumResiUIContext.AthenaMigrationWizard);
            RegisterView(typeof(AthenaMigrationView), "AthenaMigrationView", QuantumResiUIContext.AthenaMigrationWizard);

            // PROJECT PROPERTIES
            RegisterView(typeof(ProjectSetting.ProjectPropertiesView), QuantumResiUIContext.ProjectProperties);
            // The location and options pages from the project wizard are reused here with
            // "PropertiesView" keys. They sit beside the settings pages that belong only to
            // project properties.
            RegisterView(typeof(ProjectWizard.ProjectLocationView), "ProjectLocationPropertiesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectWizard.ProjectOptionsView), "ProjectOptionsPropertiesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.MyRoomPropertiesView), "MyRoomPropertiesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.ProgrammingPreferencesView), "ProgrammingPreferencesView", QuantumResiUIContext.ProjectProperties);
            // The project information main view has its own context, shared with the reused
            // information page and the default color view.
            RegisterView(typeof(ProjectSetting.ProjectInformationMainView), QuantumResiUIContext.ProjectInformation);
            RegisterView(typeof(ProjectWizard.ProjectInformationView), "ProjectInformationView", QuantumResiUIContext.ProjectInformation);
            RegisterView(typeof(ProjectSetting.DevicePreferencesView), "DevicePreferencesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.ReportPreferencesView), "ReportPreferencesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.LoadPreferencesView), "LoadPreferencesView", QuantumResiUIContext.ProjectProperties);

            // Day Night Mode Settings
            RegisterView(typeof(ProjectSetting.DayNightModeSettings.DayNightModeSettingsView), "DayNightModeSettingsView", QuantumResiUIContext.ProjectProperties);

            // The default color view is keyed "ProjectDefaultColorView" in ProjectInformation, not
            // in ProjectProperties where the rows around it are placed.
            RegisterView(typeof(ProjectWizard.DefaultColorSelectionView), "ProjectDefaultColorView", QuantumResiUIContext.ProjectInformation);
            RegisterView(typeof(ProjectSetting.LegacySupportPreferenceView), "LegacySupportPreferenceView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.CircuitSelectorPanelPreferencesView), "CircuitSelectorPanelPreferencesView", QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.HospitalityPreferencesView), "HospitalityPreferencesView", QuantumResiUIContext.ProjectProperties);
            // DYNAMIC KEYPAD
            // Main View
            RegisterView(typeof(Programming.DynamicKeypadConfigurationMainView), QuantumResiUIContext.DynamicKeypad);
            // The dynamic keypad left navigation and load control views share DynamicKeypad with
            // the main view. The detail view, configure-all-areas and timeout pop-up each have
            // their own context.
            RegisterView(typeof(Programming.DynamicKeypadConfigurationLeftNavView), QuantumResiUIContext.DynamicKeypad);
            RegisterView(typeof(Programming.DynamicKeypadConfigurationDetailView), QuantumResiUIContext.DynamicKeypadDetailView);
            RegisterView(typeof(Programming.DynamicKeypadLoadControlView), QuantumResiUIContext.DynamicKeypad);
            RegisterView(typeof(Programming.ConfigureAllAreasView), QuantumResiUIContext.ConfigureAllAreas);
            RegisterView(typeof(Programming.TimeoutUpdatePopUpView), QuantumResiUIContext.TimeoutUpdatePopUp);
            // Integration Command Sets
            RegisterView(typeof(IntegrationCommandSets.IntegrationCommandSetsMainView), QuantumResiUIContext.IntegrationCommandSets);
            // The integration command sets main, left navigation and details views share one
            // context and are unkeyed.
            RegisterView(typeof(IntegrationCommandSets.IntegrationCommandSetsLeftNavView), QuantumResiUIContext.IntegrationCommandSets);
            RegisterView(typeof(IntegrationCommandSets.IntegrationCommandSetDetailsView), QuantumResiUIContext.IntegrationCommandSets);

            //Integration REST API
            RegisterView(typeof(ConfigureIntegrationMainView), QuantumResiUIContext.ConfigureIntegration);

            //BACnet Integration
            RegisterView(typeof(ConfigureBACnetIntegrationMainView), QuantumResiUIContext.ConfigureBACnetIntegration);
            // The BACnet main view, BACnet view and network settings view share
            // ConfigureBACnetIntegration.
            RegisterView(typeof(BACnetView), QuantumResiUIContext.ConfigureBACnetIntegration);
            RegisterView(typeof(BACnetNetworkSettingsView), QuantumResiUIContext.ConfigureBACnetIntegration);
            //APPLY CHANGES
            RegisterView(typeof(Activate.ActivateProcessorsRightViewModel), QuantumResiUIContext.ApplyChangesProgress);

            // ENGRAVING MANAGER
            RegisterView(typeof(EngravingManagerWizardView), QuantumResiUIContext.EngravingManagerWizard);
            // The engraving manager pages are keyed. ReportView is also keyed
            // "EngravingOrderSubmissionView" in the wizard context, the same pairing the standard
            // reports use between a container and ReportView.
            RegisterView(typeof(EngravingOrderBillingDetailsView), "EngravingOrderBillingDetailsView", QuantumResiUIContext.EngravingManagerWizard);
            RegisterView(typeof(EngravingOrderSubmissionView), "EngravingOrderSubmissionView", QuantumResiUIContext.EngravingManagerWizard);
            RegisterView(typeof(Reports.ReportView), "EngravingOrderSubmissionView", QuantumResiUIContext.EngravingManagerWizard);
            RegisterView(typeof(EngravingOrderProcessingView), "EngravingOrderProcessingView", QuantumResiUIContext.EngravingManagerWizard);
            RegisterView(typeof(EngravingManagerHelpWindowView), QuantumResiUIContext.EngravingManagerWizard);
            // The engraving report review view and a ReportView share the key
            // "EngravingReportReviewView". Both go into the EngravingReport context, not the
            // manager wizard's.
            RegisterView(typeof(EngravingReportReviewView), "EngravingReportReviewView", QuantumResiUIContext.EngravingReport);
            RegisterView(typeof(Reports.ReportView), "EngravingReportReviewView", QuantumResiUIContext.EngravingReport);
            // The mail details view is the only view in the EngravingManagerMailView context.
            RegisterView(typeof(EngravingManagerMailDetailsView), QuantumResiUIContext.EngravingManagerMailView);

            //area assisnment
            RegisterView(typeof(Design.AreaFunctionDetailsView), QuantumResiUIContext.AreaFunction);
            // The area function details, area template and area tree views share AreaFunction.
            RegisterView(typeof(Design.AreaTemplateView), QuantumResiUIContext.AreaFunction);
            RegisterView(typeof(Design.AreaFunctionsAreasTreeView), QuantumResiUIContext.AreaFunction);

            //WHereProgrammed
            RegisterView(typeof(Programming.WhereProgrammedView), QuantumResiUIContext.WhereProgrammed);
            // The where-programmed main, details and left navigation views share one context and
            // are unkeyed.
            RegisterView(typeof(Programming.WhereProgrammedDetailsView), QuantumResiUIContext.WhereProgrammed);
            RegisterView(typeof(Programming.LeftNavWhereProgrammedView), QuantumResiUIContext.WhereProgrammed);

            //VerifyTuningSettings
            RegisterView(typeof(VerifyTuningSettingsView), UIFramework.WpfCore.UIContext.VerifyTuningSettings);

            // The nightlight settings view is registered unkeyed in ProjectProperties, while most
            // other property pages there are keyed.
            RegisterView(typeof(ProjectSetting.NightlightSettingsView), QuantumResiUIContext.ProjectProperties);
            RegisterView(typeof(ProjectSetting.NightlightSettingsView), QuantumResiUIContext.ProjectProperties);


            // SUBSYSTEM
            RegisterView(typeof(Design.SubsystemLeftView), QuantumResiUIContext.Subsystem);
            // The subsystem left, details, assigned-items and assignable-items-tree views share
            // Subsystem and are unkeyed.
            RegisterView(typeof(Design.SubsystemDetailsView), QuantumResiUIContext.Subsystem);
            RegisterView(typeof(Design.SubsystemAssignedItemsView), QuantumResiUIContext.Subsystem);
            RegisterView(typeof(Design.SubsystemAssignableItemsTreeView), QuantumResiUIContext.Subsystem);

            // Quick entry and add child loads each have their own context.
            RegisterView(typeof(Design.QuickEntryView), QuantumResiUIContext.QuickEntry);
            RegisterView(typeof(Design.AddChildLoadsView), QuantumResiUIContext.AddChildLoads);

            //IR presets
            RegisterView(typeof(Programming.SensorInputSelectorView), QuantumResiUIContext.IRProgramming);
            // The IR programming sensor input selector, preset, preset tree and preset grid views
            // share IRProgramming.
            RegisterView(typeof(Programming.IRPresetView), QuantumResiUIContext.IRProgramming);
            RegisterView(typeof(Programming.IRPresetTreeView), QuantumResiUIContext.IRProgramming);
            RegisterView(typeof(Programming.IRPresetGridView), QuantumResiUIContext.IRProgramming);
            // Project Color Selection
            RegisterView(typeof(ProjectWizard.DefaultColorSelectionView), "ProjectColorSelectionView", QuantumResiUIContext.ProjectColorSelection);
            // The color selection view shares ProjectColorSelection with the default color view
            // keyed "ProjectColorSelectionView".
            RegisterView(typeof(ProjectColorSelection.ProjectColorSelectionView), QuantumResiUIContext.ProjectColorSelection);

            // PRODUCT SELECTION
            RegisterView(typeof(Main.Login.LoginView), UIFramework.WpfCore.UIContext.Application);
            // Login, privacy settings, user profile, notification center, product selection,
            // acknowledgment, exception cache and workflow selection views are all unkeyed in the
            // framework Application context.
            RegisterView(typeof(Main.AccountPrivacySettingsView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(Main.UserProfileView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(Main.NotificationCenterView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(Main.ProductSelectionView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(Main.UserAcknowlegmentView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(SessionExceptionCache.LastSessionExceptionCacheView), UIFramework.WpfCore.UIContext.Application);
            RegisterView(typeof(Main.WorkflowSelectionView), UIFramework.WpfCore.UIContext.Application);
            // FLOORPLAN

            RegisterView(typeof(FloorPlan.CanvasContentView), QuantumResiUIContext.FloorPlan);
            // Most floor plan views are unkeyed in the single FloorPlan context and are told apart
            // only by type. The floor canvas selection view and the channel view are exceptions,
            // each with a context of its own.
            RegisterView(typeof(FloorPlan.FloorPlanSelectionToolbarView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanLeftView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanDevicePanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanSmartLightsPanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanNavigationToolbarView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanFixturePanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.AreaTemplatePanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanShadePanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ShadeWithoutTemplatePanelView), QuantumResiUIContext.FloorPlan);

            // The riser, layers and tools panels, and the fixture and area stamping views, also
            // share FloorPlan.
            RegisterView(typeof(FloorPlan.FloorPlanRiserPanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.LayersPanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ToolsPanelContentView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.NewFixtureStampedView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.NewAreaStampedView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.NewAreaStampedAndAssociatedView), QuantumResiUIContext.FloorPlan);

            RegisterView(typeof(FloorPlan.AddAnnotationsView), QuantumResiUIContext.FloorPlan);
            // The fixture, properties, control station, custom device, shade and enclosure edit
            // views are unqualified types. They sit with the other floor plan pop-ups in
            // FloorPlan.
            RegisterView(typeof(EditFixturePopupView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ReplaceCanvasChildItemView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(EditPropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(ResiEditPropertiesView), QuantumResiUIContext.FloorPlan);
            // This is the only keyed floor plan registration, and it has its own context.
            RegisterView(typeof(FloorPlan.FloorCanvasSelectionView), "FloorCanvasSelectionView", QuantumResiUIContext.FloorCanvasSelectionView);
            RegisterView(typeof(FloorPlan.AreaHeightPopupView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ThirdPartyDinRailPanelPropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.EmergencyLightingInterfacePropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(EditControlStationPropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(EditCustomDevicePropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.FloorPlanPalettesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.AreaSearchBoxView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(EditShadePropertiesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ShadeFabricPanelWidthPopupView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.ShadeValidationMessagesView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.RFIPopupView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.RFIPopupContainerView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(FloorPlan.Popups.PasteOptionsView), QuantumResiUIContext.FloorPlan);
            RegisterView(typeof(EditEnclosurePropertiesView), QuantumResiUIContext.FloorPlan);
            // The channel view has a dedicated context, separate from the FloorPlan views before
            // it.
            RegisterView(typeof(ChannelView), QuantumResiUIContext.ChannelView);
            // ADD SENSOR MODES
            RegisterView(typeof(Design.AddSensorModeView), QuantumResiUIContext.AddSensorMode);


            // Sensor Modes Edit View
            RegisterView(typeof(EditSensorModesView), QuantumResiUIContext.EditSensorModes);


            //SENSOR SETTING DETAILS
            RegisterView(typeof(Programming.SensorProgrammingDetailView), QuantumResiUIContext.ShadowSensorAssignableObjectTree);
            // The sensor settings details, settings pop-up and in-fixture sensitivity pop-up share
            // EditSensorSettings.
            RegisterView(typeof(SensorSettingsDetailsView), QuantumResiUIContext.EditSensorSettings);
            RegisterView(typeof(SensorSettingsPopupView), QuantumResiUIContext.EditSensorSettings);
            RegisterView(typeof(InFixtureSensorSensitivityPopupView), QuantumResiUIContext.EditSensorSettings);
            // The licenses and services view goes into the framework Application context, although
            // it sits among the sensor settings rows.
            RegisterView(typeof(ProjectSetting.LicensesAndServicesView), UIFramework.WpfCore.UIContext.Application);

            // The sensor data logging view has its own context.
            RegisterView(typeof(SensorDataLoggingView), QuantumResiUIContext.SensorDataLoggingView);

            // GPD
            RegisterView(typeof(Programming.GPDTimeoutView), QuantumResiUIContext.GPDProgramming);
            // The GPD timeout view is in GPDProgramming. The details, grid, tree and keyed
            // composite views share GPDPresetAssignmentTreeAndGridView, which also hosts GPD's
            // shared scene views.
            RegisterView(typeof(Programming.GPDDetailsView), QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            RegisterView(typeof(Programming.GPDPresetAssignmentGridView), QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            RegisterView(typeof(Programming.GPDAssignableObjectsTreeView), QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "GPDPresetAssignmentTreeAndGridView", QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView);


            // FWU
            RegisterView(typeof(FirmwareUpgrade.LinkAndDeviceTypeSelectionView), QuantumResiUIContext.LinkAndDeviceTypeSelectionView);
            // The firmware upgrade link and device type selection and progress views each have
            // their own context.
            RegisterView(typeof(FirmwareUpgrade.FirmwareUpgradeProgressView), QuantumResiUIContext.FirmwareUpgradeProgressView);

            // PLACE INTEGRATION

            RegisterView(typeof(PlaceIntegration.PlaceIntegrationSyncView), QuantumResiUIContext.ProjectUploadToCloud);

            // PROJECT UPLOAD TO CLOUD
            RegisterView(typeof(ProjectUploadToCloud.RestoreFromCloudView), QuantumResiUIContext.ProjectUploadToCloud);

            // MOVE SYSTEM CLUSTER
            RegisterView(typeof(MoveSystemCluster.MoveSystemClusterView), QuantumResiUIContext.MoveSystemCluster);

            //PROJECT NAME CONFIRMATION
            RegisterView(typeof(ProjectUploadToCloud.ProjectNameConfirmationView), QuantumResiUIContext.ProjectUploadToCloud);

            // QUOTES
            RegisterView(typeof(Quotes.QTT.SendToQuotesToolView), QuantumResiUIContext.Quote);
            // The two quotes tool views are unkeyed in Quote. The quote, CPQ quote and quote info
            // views are keyed with their type names in the same context.
            RegisterView(typeof(Quotes.QTT.SendToQuotesToolSummaryView), QuantumResiUIContext.Quote);
            RegisterView(typeof(Quotes.QuoteView), "QuoteView", QuantumResiUIContext.Quote);
            RegisterView(typeof(Quotes.CPQQuoteView), "CPQQuoteView", QuantumResiUIContext.Quote);
            RegisterView(typeof(Quotes.QuoteInfoView), "QuoteInfoView", QuantumResiUIContext.Quote);

            // Integration
            RegisterView(typeof(Programming.CloudIntegrationLeftNavigationView), QuantumResiUIContext.CloudIntegrationLeftProgramming);
            // The cloud integration left navigation has its own context. The details, grid, tree
            // and keyed composite share CloudIntegrationRightProgramming.
            RegisterView(typeof(Programming.CloudIntegrationDetailsView), QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.CloudIntegrationPresetAssignmentGridView), QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Programming.CloudIntegrationAssignableObjectsTreeView), QuantumResiUIContext.CloudIntegrationRightProgramming);
            RegisterView(typeof(Common.PresetAssignmentTreeAndGridView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);

            // QS Natural Show Programing
            RegisterView(typeof(Programming.NaturalShowMainView), QuantumResiUIContext.NaturalShowProgramming);
            // The natural show main, left, right and bottom views and the curve guide pop-up share
            // NaturalShowProgramming.
            RegisterView(typeof(Programming.NaturalShowLeftView), QuantumResiUIContext.NaturalShowProgramming);
            RegisterView(typeof(Programming.NaturalShowRightView), QuantumResiUIContext.NaturalShowProgramming);
            RegisterView(typeof(Programming.NaturalShowBottomView), QuantumResiUIContext.NaturalShowProgramming);
            RegisterView(typeof(Programming.NaturalShowCurveGuideAssignPopup), QuantumResiUIContext.NaturalShowProgramming);

            //GUIDE DATABASES
            RegisterView(typeof(Programming.CuratedContentLibraryMainView), QuantumResiUIContext.CuratedContentLibraryProgramming);
            // The curated content library main and left views share one context. The shared scenes
            // definition view and the BACnet conversion view each have their own.
            RegisterView(typeof(Programming.CuratedContentLibraryLeftView), QuantumResiUIContext.CuratedContentLibraryProgramming);
            RegisterView(typeof(Programming.QuantumDefineSharedScenesView), "QuantumDefineSharedScenesView", QuantumResiUIContext.DefineSharedScenes);
            RegisterView(typeof(FlexibleBacnetConversionView), QuantumResiUIContext.FlexibleBacnetConversionView);

            //RFI
            RegisterView(typeof(RFIView), QuantumResiUIContext.RFI);
            // The RFI view and its area tree share the RFI context.
            RegisterView(typeof(RFIAreaTreeView), QuantumResiUIContext.RFI);

            //Based on
            RegisterView(typeof(BasedOnDocumentView), QuantumResiUIContext.BasedOnDocument);

            // Shortcut List
            RegisterView(typeof(Main.ShortcutView), UIFramework.WpfCore.UIContext.Application);

            // Aplly Post Activation Settings
            RegisterView(typeof(Common.ApplyPostActivationSettingsView), QuantumResiUIContext.ApplyPostActivationSettings);

            //Equipment Advanced Settings View
            RegisterView(typeof(Design.EquipmentAdvancedSettingsView), "EquipmentAdvancedSettingsView", QuantumResiUIContext.EquipmentLocations);

            //Zone Properties View
            RegisterView(typeof(Design.ZonePropertiesView), "ZonePropertiesView", QuantumResiUIContext.ZoneProperties);

            //Phase Control Helper View
            RegisterView(typeof(Design.PhaseControlHelperView), "PhaseControlHelperView", QuantumResiUIContext.PhaseControlHelperView);
            // The notification view has its own context, while the action trigger info view goes
            // to the framework Application context.
            RegisterView(typeof(Main.NotificationView), QuantumResiUIContext.NotificationView);
            RegisterView(typeof(Main.ActionTriggerInfoView), UIFramework.WpfCore.UIContext.Application);

            // DatabaseIntegrity
            RegisterView(typeof(DatabaseIntegrity.DatabaseIntegrityDetailsView), QuantumResiUIContext.DatabaseIntegrity);

            // Baud Rate Setting View
            RegisterView(typeof(Design.BaudRateSettingView), "BaudRateSettingView", QuantumResiUIContext.BaudRateSettings);
        }
    }
}
