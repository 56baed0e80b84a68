/*
 * Adapts the shared design-tool application context to one product line by swapping that line's
 * implementations into the Unity container and attaching its views to the design, programming,
 * time-clock and occupancy UI contexts. ConfigureContainer and RegisterViews each run the base
 * version first and then add or replace entries, so the product-specific choices sit on top of the
 * shared defaults. Both methods ask the current product for its design actions, so lighting and
 * load screens are wired in only when the product can define lights or loads.
 */
using System;
using System.Linq;
using Unity;

using Belridor.Gulliver.QuantumResi.Reports;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;

using DeviceLocationsViewModel = Belridor.Gulliver.QuantumResi.Design.DeviceLocationsViewModel;
using DeviceLocationPropertiesViewModel = Belridor.Gulliver.QuantumResi.Design.DeviceLocationPropertiesViewModel;
using PropertiesViewModel = Belridor.Gulliver.QuantumResi.Design.PropertiesViewModel;
using LinkAssignableItemsTreeViewModel = Belridor.Gulliver.QuantumResi.Design.LinkAssignableItemsTreeViewModel;
using EngravingViewModel = Belridor.Gulliver.QuantumResi.Design.EngravingViewModel;
using EquipmentLocationsViewModel = Belridor.Gulliver.QuantumResi.Design.EquipmentLocationsViewModel;
using ShadeScheduleViewModel = Belridor.Gulliver.QuantumResi.Design.ShadeScheduleViewModel;
using ControlStationColorViewModel = Belridor.Gulliver.QuantumResi.Design.ControlStationColorViewModel;
using ProgrammingViewModel = Belridor.Gulliver.QuantumResi.Programming.ProgrammingViewModel;
using OccupancyGroupProgrammingBaseViewComposer = Belridor.Gulliver.QuantumResi.Programming.OccupancyGroupProgrammingBaseViewComposer;
using DevicePresetBaseViewComposer = Belridor.Gulliver.QuantumResi.Programming.DevicePresetBaseViewComposer;
using TimeClockDetailBaseViewComposer = Belridor.Gulliver.QuantumResi.Programming.TimeClockDetailBaseViewComposer;
using ReportFooterGenerator = Belridor.Gulliver.QuantumResi.Reports.ReportFooterGenerator;

using LoadPreferenceViewModel = Belridor.Gulliver.QuantumResi.ProjectSetting.LoadPreferenceViewModel;
using ProgrammingPreferencesViewModel = Belridor.Gulliver.QuantumResi.ProjectSetting.ProgrammingPreferencesViewModel;
using UIContext = Belridor.Gulliver.UIFramework.WpfCore.UIContext;
namespace Belridor.Gulliver.QuantumResi
{
    using Belridor.Gulliver.QuantumResi.Design;
    using Belridor.Gulliver.QuantumResi.Main;
    using Belridor.Gulliver.QuantumResi.ProjectSetting;
    using Belridor.Gulliver.QuantumResi.Programming;
    using OccupancyPresetAssignmentGridViewModel = Belridor.Gulliver.QuantumResi.Programming.OccupancyPresetAssignmentGridViewModel;
    using ProjectPropertiesViewComposer = Belridor.Gulliver.QuantumResi.ProjectSetting.ProjectPropertiesViewComposer;
    using OccupancyAssignableObjectTreeView = Belridor.Gulliver.QuantumResi.Programming.OccupancyAssignableObjectTreeView;
    using AssignmentViewModel = Belridor.Gulliver.QuantumResi.Design.AssignmentViewModel;
    using PresetAssignmentTreeAndGridView = Belridor.Gulliver.QuantumResi.Common.PresetAssignmentTreeAndGridView;
    /// <summary>
    /// The base class supplies the container, the two overridden steps and RegisterView; this
    /// subclass changes only which types and views those steps set up.
    /// </summary>
    class RA3ApplicationContext : DesignToolApplicationContext
    {
        public RA3ApplicationContext(IUnityContainer container) : base(container) { }

        protected override void ConfigureContainer()
        {
            // The base mappings must be made first, because in Unity a later RegisterType for the
            // same type and name replaces the earlier mapping. Calling the base afterwards would
            // put the shared implementations back over the ones below.
            base.ConfigureContainer();
            
            //Switch equipment differentiating component implementations

            Container.RegisterType<ContentViewComposer, HWQSFloorPlanCompatibleContentViewComposer>();
            Container.RegisterType<ClassicContentViewComposer, HWQSClassicContentViewComposer>();
            Container.RegisterType<DesignViewComposer, HWQSDesignViewComposer>();
            Container.RegisterType<OccupancyGroupProgrammingBaseViewComposer, HWQSOccupancyGroupProgrammingViewComposer>();
            Container.RegisterType<DevicePresetBaseViewComposer, HWQSDevicePresetViewComposer>();
            Container.RegisterType<TimeClockDetailBaseViewComposer, HWQSTimeClockDetailViewComposer>();
            Container.RegisterType<DeviceLocationsViewModel, RA3DeviceLocationsViewModel>();
            Container.RegisterType<PropertiesViewModel, HWQSPropertiesViewModel>();
            Container.RegisterType<LinkAssignableItemsTreeViewModel, HWQSLinkAssignableItemsTreeViewModel>();
            // Self-mappings such as this one register the concrete type under its own name, which
            // replaces any subtype a base registration may have mapped it to.
            Container.RegisterType<EngravingViewModel, EngravingViewModel>();
            Container.RegisterType<EquipmentLocationsViewModel, EquipmentLocationsViewModel>();
            Container.RegisterType<ShadeScheduleViewModel, ShadeScheduleViewModel>();
            Container.RegisterType<ShadeControllableOutputViewModel, ShadeControllableOutputViewModel>();
            Container.RegisterType<ProgrammingViewModel, ProgrammingViewModel>();
            Container.RegisterType<ReportFooterGenerator, HWQSReportFooterGenerator>();
            Container.RegisterType<ControlStationColorViewModel, HWQSControlStationColorViewModel>();
            Container.RegisterType<DeviceLocationPropertiesViewModel, DeviceLocationPropertiesViewModel>();
            Container.RegisterType<ProgrammingPreferencesViewModel, ProgrammingPreferencesViewModel>();
            Container.RegisterType<LoadPreferenceViewModel, LoadPreferenceViewModel>();
            Container.RegisterType<AssignmentViewModel, AssignmentViewModel>();
            Container.RegisterType<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridViewModel>();
            Container.RegisterType<ProjectPropertiesViewComposer, HWQSProjectPropertiesViewComposer>();
            // The load-details composer is swapped when the product supports either defining loads
            // or defining lights; if it supports neither, the base mapping, if there is one,
            // stays. The product's values are fetched once for each check.
            if (ReferenceInfo.DesignAction.ValuesForCurrentProduct().Contains(ReferenceInfo.DesignAction.DefineLoads)
                || ReferenceInfo.DesignAction.ValuesForCurrentProduct().Contains(ReferenceInfo.DesignAction.DefineLights))
            {
                Container.RegisterType<LoadsDetailsViewComposer, HWQSLoadsDetailsViewComposer>();
            }
        }

        protected override void RegisterViews()
        {
            // As in ConfigureContainer, the shared views are registered first and the product
            // views are added after them.
            base.RegisterViews();

            // Only DefineLights gates these views. A product whose design actions include
            // DefineLoads but not DefineLights gets the load-details composer above but none of
            // these fixture, zone or load screens.
            if (ReferenceInfo.DesignAction.ValuesForCurrentProduct().Contains(ReferenceInfo.DesignAction.DefineLights))
            {
                RegisterView(typeof(ZonesView), "ZonesView", UIContext.Design);
                RegisterView(typeof(SwitchLegsView), "SwitchLegsView", UIContext.Design);
                RegisterView(typeof(SegmentedFixtureAssignmentView), "SegmentedFixtureAssignmentView", UIContext.Design);
                RegisterView(typeof(LoadsView), "LoadsView", UIContext.Design);
                // The same view type is registered under two names, so each name gets its own
                // UserDefinedFixtureScheduleView.
                RegisterView(typeof(UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView2", UIContext.Design);
                RegisterView(typeof(UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView", UIContext.Design);
                RegisterView(typeof(LedFixtureScheduleView), "LedFixtureScheduleView", UIContext.Design);
                RegisterView(typeof(BelridorFixturesScheduleView), "BelridorFixturesScheduleView", UIContext.Design);
                RegisterView(typeof(EcosystemEmbeddedFixtureScheduleView), "EcosystemEmbeddedFixtureScheduleView", UIContext.Design);
                RegisterView(typeof(WhiteTuningFixtureScheduleView), "WhiteTuningFixtureScheduleView", UIContext.Design);
                RegisterView(typeof(LSIFixtureScheduleView), "LSIFixtureScheduleView", UIContext.Design);
            }

            // One button-properties view type is attached under four names in four contexts:
            // programming, time clock, occupancy programming and the cloud-integration programming
            // context.
            RegisterView(typeof(HWQSButtonPropertiesView), "DevicePresetAssignmentTreeAndGridViewRegion", UIContext.Programming);
            RegisterView(typeof(HWQSButtonPropertiesView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(HWQSButtonPropertiesView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(HWQSButtonPropertiesView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);

            // These four view types are registered under the same name and context as the
            // button-properties view registered just above, so that name and context end up with
            // five registrations. How those entries are combined is up to RegisterView.
            RegisterView(typeof(PresetAssignmentTreeAndGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(OccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(HWQSOccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(OccupancyPresetAssignmentGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // The daylighting sensors' left navigation (ProgramAction.ProgramDaylightingSensors is offered to this product).
            RegisterView(typeof(ProgramDaylightingLeftNavigationView), QuantumResiUIContext.ProgramDaylightingAreaTree);
        }
    }
}
