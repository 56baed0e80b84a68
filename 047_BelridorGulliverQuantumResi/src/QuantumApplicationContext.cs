/*
 * Customizes the shared design-tool application context for the Quantum residential module by
 * overriding two hooks. ConfigureContainer lets the base register its defaults, then re-registers
 * composer, view-model and report types in the same Unity container so that resolving a base type
 * yields a Quantum or other derived class. RegisterViews likewise runs the base registrations
 * first and then adds module views, each tied to a UI context and, for most, a named region. Both
 * methods rely on running after their base versions, because a later Unity mapping for the same
 * type and name replaces the earlier one.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Unity;
using Unity.Lifetime;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Holds no fields; all behavior lives in the two protected overrides, which only add to or
    /// replace what DesignToolApplicationContext sets up.
    /// </summary>
    class QuantumApplicationContext : DesignToolApplicationContext
    {
        /// <summary>
        /// Hands the supplied Unity container to the base constructor unchanged; nothing else is
        /// initialized here.
        /// </summary>
        public QuantumApplicationContext(IUnityContainer container) : base(container) { }


        /// <summary>
        /// Each RegisterType&lt;TFrom, TTo&gt;() call below uses the default name, so it replaces
        /// any earlier default mapping for TFrom, and with no lifetime manager Unity builds a new
        /// TTo on every resolve; for example, resolving ContentViewComposer now yields a fresh
        /// QuantumFloorPlanCompatibleContentViewComposer instead of the base mapping.
        /// </summary>
        protected override void ConfigureContainer()
        {
            // First all the base class types get registered, this is where we need to override those base types.
            base.ConfigureContainer();

            #region Abstract types and their QuantumResi Implementation
            // When class types were registered without a relationship between a Base class and its
            // derived type, and were stored in Model View classes, that must be upcast to the base class,
            // the base class should be an abstract class that performs no action. Then, the derived class can
            // be registered and implement the desired behavior. By calling container.RegisterType<> in this assembly,
            // registration for the ViewModel classes will be overwritten, and the same instance of the requested ViewModel
            // will then also implement the assigned child type.
            //
            // Example:
            // PropertiesViewModel implements IPropertiesViewModel, but no intermediate class exists
            // QuantumPropertiesViewModel inheirits the PropertiesViewModel class and overrides IPropertiesViewMode with quantum behavior.
            // Previously registered types are only overridden when the types registered in the continer match both type and sub-type.
            // The registered type IPropertiesViewModel is mapped to QuantumPropertiesViewModel.
            // When Container.Resolve<IPropertiesViewModel>() is called, it refers to the previously registered type to find
            // the correct type tp return from the resolve method. If you have a concret class mapped to another concrete class,
            // the mapping is non-functional. Resolve<C2>() returns QuantumPropertiesViewModel only when mapped type is from an
            // interface to a concrete class.
            #endregion
            // Quantum Main
            Container.RegisterType<ContentViewComposer, QuantumFloorPlanCompatibleContentViewComposer>();
            // The classic and floor-plan-compatible composers are mapped separately, so a request
            // for either base type gets its own derived composer.
            Container.RegisterType<ClassicContentViewComposer, QuantumClassicContentViewComposer>();

            // Quantum Design
            Container.RegisterType<DesignViewComposer, QuantumDesignViewComposer>();
            Container.RegisterType<LoadsDetailsViewComposer, CommercialLoadsDetailsViewComposer>();

            // Quantum Programming
            Container.RegisterType<OccupancyGroupProgrammingBaseViewComposer, OccupancyGroupProgrammingViewComposer>();
            // Each programming base composer maps to a derived composer, so screens resolving the
            // base type get the derived behavior.
            Container.RegisterType<DevicePresetBaseViewComposer, DevicePresetViewComposer>();
            Container.RegisterType<TimeClockDetailBaseViewComposer, TimeClockDetailViewComposer>();

            // Quantum Design
            Container.RegisterType<EquipmentLocationsViewModel, QuantumEquipmentLocationsViewModel>();
            // Mapping a type to itself replaces any mapping the base may have made for it, so
            // these view models resolve as their own class.
            Container.RegisterType<DeviceLocationsViewModel, DeviceLocationsViewModel>();
            Container.RegisterType<EngravingViewModel, EngravingViewModel>();

            // Each request for these base view model types is served by its Quantum or
            // StandaloneQS subclass.
            Container.RegisterType<LinkAssignableItemsTreeViewModel, QuantumLinkAssignableItemsTreeViewModel>();
            Container.RegisterType<PropertiesViewModel, QuantumPropertiesViewModel>();
            Container.RegisterType<FixtureScheduleViewModel, QuantumFixtureScheduleViewModel>();
            Container.RegisterType<UserDefinedFixtureScheduleViewModel, StandaloneQSUserDefinedFixtureScheduleViewModel>();

            Container.RegisterType<ZonesViewModel, QuantumZonesViewModel>();
            // ExternalControlledLifetimeManager keeps only a weak reference: while something else
            // holds the CommercialSwitchLegsViewModel, resolves return that same instance, and
            // once it has been collected the next resolve builds a new one.
            Container.RegisterType<SwitchLegsViewModel, CommercialSwitchLegsViewModel>(new ExternalControlledLifetimeManager());
            Container.RegisterType<ShadeScheduleViewModel, QuantumShadeScheduleViewModel>();
            Container.RegisterType<ShadeControllableOutputViewModel, QuantumShadeControllableOutputViewModel>();

            // Quantum Programming
            Container.RegisterType<VacationModePresetAssignmentGridViewModel, VacationModePresetAssignmentGridViewModel>();
            // Every screen that resolves the shared ProgrammingViewModel receives
            // QuantumProgrammingViewModel.
            Container.RegisterType<ProgrammingViewModel, QuantumProgrammingViewModel>();
            Container.RegisterType<ControlStationColorViewModel, ControlStationColorViewModel>();

            // Quantum Reports
            Container.RegisterType<ReportFooterGenerator, StandaloneQSReportFooterGenerator>();

            // Quantum Project Settings
            Container.RegisterType<ProjectPropertiesViewComposer, QuantumProjectPropertiesViewComposer>();

            // As with the earlier self-mappings, DeviceLocationPropertiesViewModel resolves as its
            // own class, while AssignmentViewModel is taken over by its Quantum subclass.
            Container.RegisterType<DeviceLocationPropertiesViewModel, DeviceLocationPropertiesViewModel>();
            Container.RegisterType<AssignmentViewModel, QuantumAssignmentViewModel>();

            // This is the last registration, so no later call in this method can replace it.
            Container.RegisterType<OccupancyPresetAssignmentGridViewModel, QuantumOccupancyPresetAssignmentGridViewModel>();
        }

        /// <summary>
        /// Each call below passes a view type, an optional region name and a context drawn from
        /// either the shared UIContext or QuantumResiUIContext.
        /// </summary>
        protected override void RegisterViews()
        {
            // First register the base classes views under the base classes UIContext
            base.RegisterViews();

            // Now register Quantum Derived View classes, with the quantum UIContext
            base.RegisterView(typeof(ButtonPropertiesView), "DevicePresetAssignmentTreeAndGridViewRegion", UIContext.Programming);
            // ButtonPropertiesView is registered four times with different region names and
            // contexts, attaching one view type to the preset, time clock, cloud-integration and
            // occupancy assignment screens.
            base.RegisterView(typeof(ButtonPropertiesView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            base.RegisterView(typeof(ButtonPropertiesView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);
            base.RegisterView(typeof(ButtonPropertiesView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // Together with ButtonPropertiesView above, five view types share this region name and
            // the ProgrammingOccupancy context.
            base.RegisterView(typeof(PresetAssignmentTreeAndGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            base.RegisterView(typeof(OccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            base.RegisterView(typeof(HWQSOccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            base.RegisterView(typeof(OccupancyPresetAssignmentGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);

            // Design views use their own type name as the region name under UIContext.Design.
            base.RegisterView(typeof(ZonesView), "ZonesView", UIContext.Design);
            base.RegisterView(typeof(SwitchLegsView), "SwitchLegsView", UIContext.Design);
            base.RegisterView(typeof(SegmentedFixtureAssignmentView), "SegmentedFixtureAssignmentView", UIContext.Design);
            base.RegisterView(typeof(LoadsView), "LoadsView", UIContext.Design);
            base.RegisterView(typeof(HvacLoadsGridView), "HvacLoadsGridView", UIContext.Design);
            // UserDefinedFixtureScheduleView is registered under two region names, so it is
            // attached to both regions.
            base.RegisterView(typeof(UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView2", UIContext.Design);
            base.RegisterView(typeof(UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView", UIContext.Design);
            base.RegisterView(typeof(LedFixtureScheduleView), "LedFixtureScheduleView", UIContext.Design);
            base.RegisterView(typeof(BelridorFixturesScheduleView), "BelridorFixturesScheduleView", UIContext.Design);
            base.RegisterView(typeof(EcosystemEmbeddedFixtureScheduleView), "EcosystemEmbeddedFixtureScheduleView", UIContext.Design);
            base.RegisterView(typeof(WhiteTuningFixtureScheduleView), "WhiteTuningFixtureScheduleView", UIContext.Design);
            base.RegisterView(typeof(LSIFixtureScheduleView), "LSIFixtureScheduleView", UIContext.Design);

            // The wizard view itself and FacadeCalculationView use the overload without a region
            // name, while each wizard step names its own region in the same context.
            base.RegisterView(typeof(HyperionSettingsWizardView), QuantumResiUIContext.HyperionSettingsWizard);
            base.RegisterView(typeof(FacingDirectionView), "FacingDirectionView", QuantumResiUIContext.HyperionSettingsWizard);
            base.RegisterView(typeof(WindowTypeView), "WindowTypeView", QuantumResiUIContext.HyperionSettingsWizard);
            base.RegisterView(typeof(ShadeAlignmentView), "ShadeAlignmentView", QuantumResiUIContext.HyperionSettingsWizard);
            base.RegisterView(typeof(OverrideSettingsView), "OverrideSettingsView", QuantumResiUIContext.HyperionSettingsWizard);
            base.RegisterView(typeof(FacadeCalculationView), QuantumResiUIContext.HyperionSettingsWizard);
            // Hyperion programming views use region-less registrations, with the advanced and
            // override views in their own shared contexts.
            base.RegisterView(typeof(ProgramHyperionView), UIContext.Programming);
            base.RegisterView(typeof(HyperionBasicView), UIContext.Programming);
            base.RegisterView(typeof(HyperionAdvancedView), UIContext.ProgrammingHyperionAdvanced);
            base.RegisterView(typeof(HyperionOverrideView), UIContext.ProgrammingHyperionOverride);
            base.RegisterView(typeof(ProgramDaylightingView), QuantumResiUIContext.ProgramDaylighting);
            base.RegisterView(typeof(ExternalSensorDaylightingLoadAssignmentTree), QuantumResiUIContext.ProgramDaylighting);
            base.RegisterView(typeof(ExternalSensorDaylightingSensorSelection), QuantumResiUIContext.ProgramDaylighting);
            // Only the left navigation view goes to the area-tree context; the other daylighting
            // views share ProgramDaylighting.
            base.RegisterView(typeof(ProgramDaylightingLeftNavigationView), QuantumResiUIContext.ProgramDaylightingAreaTree);
            // InFixtureDaylightingTreeView makes the fourth view registered under
            // ProgramDaylighting.
            base.RegisterView(typeof(InFixtureDaylightingTreeView), QuantumResiUIContext.ProgramDaylighting);
        }
    }
}
