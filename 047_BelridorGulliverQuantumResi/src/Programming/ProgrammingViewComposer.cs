/*
 * Composes the programming workspace from three tabbed regions: left navigation, right panel and
 * details. Each region maps a ProgramAction to the view shown while that action is selected, and
 * three pop-up views are registered as well. The details region also owns three extra contents
 * that no action selects; selection events from the left navigation swap them in over the device
 * preset view, but only while ProgramDevices is the selected action. The selected action lives in
 * ApplicationViewModel when one exists, so SelectedTab reads the application-wide value first.
 * Feature flags and the configured product type decide which tabs exist at all.
 */
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Programming;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Tags this composer with the four product types it is valid for.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumTotalIntegrationSystem, ProductType.RadioRA2, ProductType.QuantumResi, ProductType.Quantum })]
    public class ProgrammingViewComposer : ActionSelectCompositeViewComposer<ProgrammingView, ProgramAction>
    {
        // Kept so the selection handlers can fall back to the device preset view. It stays null
        // until ConfigureProgrammingDetailsRegion runs, which is why every use goes through the
        // null-conditional call.
        private TabSelectCompositeViewComposer<ProgrammingView, ProgramAction>.TabbedContent devicePresetContent;
        // This and the two fields below come from GetOrCreateContent rather than RegisterTab, so
        // no ProgramAction selects them. They appear only when a handler below calls Show on them,
        // and only under ProgramDevices.
        private TabSelectCompositeViewComposer<ProgrammingView, ProgramAction>.TabbedContent dynamicKeypadLoadControlContent;
        // Shown for the Template and GangControl button group types.
        private TabSelectCompositeViewComposer<ProgrammingView, ProgramAction>.TabbedContent templateAssignmentContent;
        // Shown when an infrared sensor is selected in the IR programming context, and replaced by
        // the device preset view when that sensor is deselected.
        private TabSelectCompositeViewComposer<ProgrammingView, ProgramAction>.TabbedContent infraredPresetContent;

        // Only the natural light optimization detail view and the IR preset content answer true.
        // Every other content answers false, including the device preset, dynamic keypad and
        // template assignment contents. A new content that must be loaded eagerly needs its own
        // clause here.
        protected override bool IsEagerLoad(TabbedContent content)
        {
            return content is TabbedContent<ViewComposer<NaturalLightOptimizationRightViewModel, NaturalLightOptimizationRightView>> ||
                   content is TabbedContent<IRPresetViewComposer>;
        }

        // Clearing SelectedProgramAction makes SelectedTab fall back to the base value until an
        // action is chosen again. As a result, an action left on the application view model by an
        // earlier workspace does not drive the handlers here.
        public ProgrammingViewComposer(ProgrammingViewModel programmingViewModel): base(programmingViewModel)
        {
            if (ApplicationViewModel.Instance != null)
                ApplicationViewModel.Instance.SelectedProgramAction = null;

            // Each region is registered with a callback that fills in its tabs. The content fields
            // above are assigned only once the details callback has run.
            RegisterTabbedRegion("ProgrammingLeftNavSelectorRegion",
                ConfigureProgrammingLeftNavRegion);
            RegisterTabbedRegion("ProgrammingRightPanelNavSelectorRegion",
                ConfigureProgrammingRightPanelNavRegion);
            RegisterTabbedRegion("ProgrammingConfigurationRegion",
                ConfigureProgrammingDetailsRegion);
            // The three pop-ups are registered by view name and are not tied to any ProgramAction.
            RegisterViewAsPopUp<ConfigureAllAreasViewModelComposer>(nameof(ConfigureAllAreasView));
            RegisterViewAsPopUp<AdvancedPresenceDetectionSettingViewModel, AdvancedPresenceDetectionSettingView>(nameof(AdvancedPresenceDetectionSettingView));
            RegisterViewAsPopUp<EditSensorModesViewComposer>(nameof(EditSensorModesView));

        }

        // Each RegisterTab pairs a ProgramAction with the detail view shown while that action is
        // selected. Only the ProgramDevices content is kept, because the selection handlers fall
        // back to it. The method is virtual: an override that skips the assignments at its end
        // leaves those fields null, and the matching handlers then do nothing instead of throwing.
        protected virtual void ConfigureProgrammingDetailsRegion(TabbedRegion region)
        {
            devicePresetContent = region.RegisterTab<DevicePresetBaseViewComposer>(ProgramAction.ProgramDevices, nameof(DevicePresetView));
            region.RegisterTab<SceneConfigurationViewComposer>(ProgramAction.DefineAreaScenes, nameof(SceneConfigurationView));
            region.RegisterTab<ShadePresetConfigurationViewComposer>(ProgramAction.DefineShadePresets, nameof(ShadePresetConfigurationView));
            region.RegisterTab<OccupancyGroupProgrammingBaseViewComposer>(ProgramAction.ProgramOccupancy, nameof(OccupancyGroupProgrammingView));
            region.RegisterTab<SharedSceneTreeAndGridViewComposer>(ProgramAction.DefineSharedScene, "SharedSceneAssignmentTreeAndGridView");
            region.RegisterTab<TimeClockDetailBaseViewComposer>(ProgramAction.ProgramTimeclocks, nameof(TimeClockDetailView));
            region.RegisterTab<DoorProgrammingRightViewComposer>(ProgramAction.ProgramDoor, nameof(DoorProgrammingRightView));
            region.RegisterTab<DaliEmergencyTestRightViewModel,DaliEmergencyTestRightView>(ProgramAction.ProgramDaliTimeClocks, nameof(DaliEmergencyTestRightView));
            region.RegisterTab<NaturalLightOptimizationRightViewModel, NaturalLightOptimizationRightView>(ProgramAction.NaturalLightOptimization, nameof(NaturalLightOptimizationRightView));
            // The same flag guards the PresenceDetection left-navigation tab, so both regions gain
            // or lose the action together. When the flag is off, no detail tab is registered for
            // PresenceDetection.
            if (FeatureFlagType.FlRd449839ShowGulliverPresenceDetection.IsFeatureFlagEnabled())
            {
                region.RegisterTab<PresenceDetectionRightViewModel, PresenceDetectionRightView>(ProgramAction.PresenceDetection, nameof(PresenceDetectionRightView));
            }
            region.RegisterTab<SequenceDetailViewComposer>(ProgramAction.DefineSequences, nameof(SequenceDetailView));
            region.RegisterTab<LoadShedTreeAndGridViewComposer>(ProgramAction.DefineLoadShed, "LoadShedPresetAssignmentTreeAndGridView");
            region.RegisterTab<HvacSchedulingDetailViewModel, HvacSchedulingDetailView>(ProgramAction.ProgramThermostat, nameof(HvacSchedulingDetailView));
            region.RegisterTab<VacationModeViewComposer>(ProgramAction.DefineVacationMode, nameof(VacationModeView));
            region.RegisterTab<ProgramHyperionViewComposer>(ProgramAction.ProgramHyperion, nameof(ProgramHyperionView));
            region.RegisterTab<SecurityModeViewComposer>(ProgramAction.DefineSecurityMode, nameof(SecurityModeView));
            region.RegisterTab<ProgramDaylightingViewComposer>(ProgramAction.ProgramDaylightingSensors, nameof(ProgramDaylightingView));
            region.RegisterTab<SensorProgrammingDetailViewComposer>(ProgramAction.ProgramShadowSensors, nameof(SensorProgrammingDetailView));
            region.RegisterTab<GPDDetailsViewComposer>(ProgramAction.ProgramGPD, nameof(GPDDetailsView));
            region.RegisterTab<CloudIntegrationDetailsViewComposer>(ProgramAction.ProgramCloudIntegration, nameof(CloudIntegrationDetailsView));
            region.RegisterTab<VariableDetailViewComposer>(ProgramAction.DefineVariable, nameof(VariableDetailView));
            region.RegisterTab<NaturalShowMainViewComposer>(ProgramAction.NaturalShow, nameof(NaturalShowMainView));
            // Guarded by the same flag as the curated content library left-navigation tab.
            if (FeatureFlagType.CuratedContentLibrary.IsFeatureFlagEnabled())
            {
                region.RegisterTab<CuratedContentLibraryMainViewModel, CuratedContentLibraryMainView>(ProgramAction.CuratedContentLibrary, nameof(CuratedContentLibraryMainView));
            }

            // Unlike presence detection and the curated content library, weather gets only a
            // details tab. No left-navigation tab is registered for ProgramWeather.
            if (FeatureFlagType.EnableWeatherProgramming.IsFeatureFlagEnabled())
            {
                region.RegisterTab<WeatherProgrammingMainViewComposer>(ProgramAction.ProgramWeather,
                    nameof(WeatherProgrammingMainView));
            }

            //Create Contents
            dynamicKeypadLoadControlContent = region.GetOrCreateContent<DynamicKeypadLoadControlViewComposer>(nameof(DynamicKeypadLoadControlView));
            templateAssignmentContent = region.GetOrCreateContent<TemplateAssignmentViewComposer>(nameof(TemplateAssignmentView));
            // The IR preset content is one of the two contents IsEagerLoad reports as eager.
            infraredPresetContent = region.GetOrCreateContent<IRPresetViewComposer>(nameof(IRPresetView));
        }

        // Registers the left-navigation tab for each action. The occupancy and shared-scene tabs
        // depend on the configured product type. DefineVacationMode, ProgramHyperion,
        // DefineSecurityMode and ProgramWeather have detail tabs but no left tab here.
        protected virtual void ConfigureProgrammingLeftNavRegion(TabbedRegion region)
        {
            region.RegisterTab<LeftNavButtonSelectorViewComposer>(ProgramAction.ProgramDevices, nameof(LeftNavButtonSelectorView));
            region.RegisterTab<DefineScenesViewComposer>(ProgramAction.DefineAreaScenes, nameof(DefineScenesView));
            region.RegisterTab<DefineShadePresetsViewComposer>(ProgramAction.DefineShadePresets, nameof(DefineShadePresetsView));
            // The first product check wins, so a product matching both checks gets
            // HWQSDefineOccupancyViewComposer. A product matching neither check gets no occupancy
            // left tab.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                region.RegisterTab<HWQSDefineOccupancyViewComposer>(ProgramAction.ProgramOccupancy, nameof(DefineOccupancyView));
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                region.RegisterTab<DefineOccupancyViewComposer>(ProgramAction.ProgramOccupancy, nameof(DefineOccupancyView));

            region.RegisterTab<DoorProgrammingLeftViewModel, DoorProgrammingLeftView>(ProgramAction.ProgramDoor, nameof(DoorProgrammingLeftView));
            // Exactly one shared-scene tree is registered. The else branch uses a literal region
            // name instead of a nameof view name.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                region.RegisterTab<QuantumDefineSharedScenesViewComposer>(ProgramAction.DefineSharedScene, nameof(QuantumDefineSharedScenesView));
            else
                region.RegisterTab<SharedSceneTreeViewComposer>(ProgramAction.DefineSharedScene, "SharedSceneTreeViewRegion");
            region.RegisterTab<TimeClockTreeViewComposer>(ProgramAction.ProgramTimeclocks, nameof(TimeClockTreeView));
            region.RegisterTab<DaliEmergencyTestLeftViewModel,DaliEmergencyTestLeftView>(ProgramAction.ProgramDaliTimeClocks, nameof(DaliEmergencyTestLeftView));
            region.RegisterTab<NaturalLightOptimizationLeftViewModel, NaturalLightOptimizationLeftView>(ProgramAction.NaturalLightOptimization, nameof(NaturalLightOptimizationLeftView));
            if (FeatureFlagType.FlRd449839ShowGulliverPresenceDetection.IsFeatureFlagEnabled())
            {
                region.RegisterTab<PresenceDetectionLeftViewModel, PresenceDetectionLeftView>(ProgramAction.PresenceDetection, nameof(PresenceDetectionLeftView));
            }
            region.RegisterTab<SequenceTreeViewComposer>(ProgramAction.DefineSequences, nameof(SequenceTreeView));
            region.RegisterTab<LoadShedTreeViewComposer>(ProgramAction.DefineLoadShed, nameof(LoadShedTreeView));
            region.RegisterTab<HvacSchedulingTreeViewComposer>(ProgramAction.ProgramThermostat, nameof(HvacSchedulingTreeView));
            region.RegisterTab<ProgramDaylightingLeftNavigationViewModel, ProgramDaylightingLeftNavigationView>(ProgramAction.ProgramDaylightingSensors, nameof(ProgramDaylightingLeftNavigationView));
            region.RegisterTab<ShadowSensorsLeftNavigationViewModel, ShadowSensorsLeftNavigation>(ProgramAction.ProgramShadowSensors, nameof(ShadowSensorsLeftNavigation));
            region.RegisterTab<GPDTimeoutViewModel, GPDTimeoutView>(ProgramAction.ProgramGPD, nameof(GPDTimeoutView));
            region.RegisterTab<CloudIntegrationLeftNavigationViewModel, CloudIntegrationLeftNavigationView>(ProgramAction.ProgramCloudIntegration, nameof(CloudIntegrationLeftNavigationView));
            region.RegisterTab<VariableTreeViewComposer>(ProgramAction.DefineVariable, nameof(VariableTreeView));
            region.RegisterTab<NaturalShowLeftViewModel, NaturalShowLeftView>(ProgramAction.NaturalShow, nameof(NaturalShowLeftView));
            if (FeatureFlagType.CuratedContentLibrary.IsFeatureFlagEnabled())
            {
                region.RegisterTab<CuratedContentLibraryLeftViewModel, CuratedContentLibraryLeftView>(ProgramAction.CuratedContentLibrary, nameof(CuratedContentLibraryLeftView));
            }
        }

        // Only NaturalLightOptimization has a right-panel tab. This matches ProgrammingViewModel,
        // which shows the right panel for that action alone.
        protected virtual void ConfigureProgrammingRightPanelNavRegion(TabbedRegion region)
        {
            region.RegisterTab<NaturalLightOptimizationRightPanelViewModel, NaturalLightOptimizationRightPanelView>(ProgramAction.NaturalLightOptimization, nameof(NaturalLightOptimizationRightPanelView));
        }


        // Selection events are taken unfiltered and routed in OnObjectSelected. Deselection is
        // filtered to IR programming sensors, so deselecting anything else never reverts the
        // details view.
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this, OnObjectSelected);
            EventMessenger.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this, OnDeSelectIRProgramming,
                args => args.UIContext == QuantumResiUIContext.IRProgramming &&
                        args.Data is SensorModelView);
        }

        // The getter reads the application-wide action first. It falls back to the base value when
        // ApplicationViewModel.Instance or its action is null, as happens right after the
        // constructor. The setter writes one value to both through a chained assignment, keeping
        // them equal for the handlers below, which all compare against ProgramDevices.
        protected override ProgramAction SelectedTab
        {
            get { return ApplicationViewModel.Instance?.SelectedProgramAction ?? base.SelectedTab; }
            set { ApplicationViewModel.Instance.SelectedProgramAction = base.SelectedTab = value; }
        }

        // The IR sensor check comes first, so an IR-context sensor selection never reaches the
        // Programming branch. Selections in other contexts, and Programming selections of other
        // data types, change nothing.
        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.IRProgramming &&
                args.Data is SensorModelView)
            {
                OnSelectIRProgramming(args);
            }
            else if (args.UIContext == UIContext.Programming)
            {
                // A selection with null Data is treated like a fresh
                // DynamicKeypadLoadControlModelView selection, so the
                // details panel navigates back to DevicePresetView.
                if (args.Data == null
                    || args.Data is DynamicKeypadLoadControlModelView
                    || args.Data is TouchscreenKeypadUserInterfaceModelView)
                {
                    DynamicKeypadSelectedElementChangedOnLeftNav(args);
                }
                else if (args.Data is ButtonGroupProgrammingType
                    || args.Data is ContactClosureInputSensorConnectionModelView
                    || args.Data is ThirdPartyDeviceModelView)
                {
                    // Button group types, contact closure input connections and third-party
                    // devices all go to ProgrammingTypeSelected, which chooses between template
                    // assignment and the device preset view.
                    ProgrammingTypeSelected(args);
                }
            }
        }

        // Does nothing unless ProgramDevices is selected, so a left-navigation event that arrives
        // under another action leaves that action's detail view in place. Example under
        // ProgramDevices: a DynamicKeypadLoadControlModelView shows the dynamic keypad content,
        // while a TouchscreenKeypadUserInterfaceModelView or a null selection shows the device
        // preset content.
        private void DynamicKeypadSelectedElementChangedOnLeftNav(UIEventArgs eventArgs)
        {
            if (SelectedTab == ProgramAction.ProgramDevices)
            {
                if (eventArgs.Data is DynamicKeypadLoadControlModelView)
                {
                    dynamicKeypadLoadControlContent?.Show();
                }
                else
                {
                    devicePresetContent?.Show();
                }
            }
        }

        // Under ProgramDevices, only the Template and GangControl button group types show template
        // assignment. Every other button group type, a contact closure input connection and a
        // third-party device all show the device preset view.
        private void ProgrammingTypeSelected(UIEventArgs args)
        {
            if (SelectedTab == ProgramAction.ProgramDevices)
            {
                if (args.Data is ButtonGroupProgrammingType)
                {
                    // The cast cannot fail because of the type test above.
                    var buttonGroupProgrammingType = (ButtonGroupProgrammingType)args.Data;
                    if (buttonGroupProgrammingType == ButtonGroupProgrammingType.Template ||
                        buttonGroupProgrammingType == ButtonGroupProgrammingType.GangControl)
                        templateAssignmentContent?.Show();
                    else
                        devicePresetContent?.Show();
                }
                else
                {
                    devicePresetContent?.Show();
                }
            }
        }

        // Shows the IR preset content only while ProgramDevices is selected. Under any other
        // action the sensor selection is ignored.
        private void OnSelectIRProgramming(UIEventArgs args)
        {
            if (SelectedTab == ProgramAction.ProgramDevices)
            {
                infraredPresetContent?.Show();
            }
        }

        // Deselecting an IR sensor always returns to the device preset view, not to whichever
        // content was shown before the sensor was selected.
        private void OnDeSelectIRProgramming(UIEventArgs args)
        {
            if (SelectedTab == ProgramAction.ProgramDevices)
            {
                devicePresetContent?.Show();
            }
        }

    }
}
