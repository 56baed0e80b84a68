/*
 * Sets up the HWQS variant of the design tool. It maps shared composer and view model types to
 * HWQS-specific ones in the Unity container, and registers the design and programming views under
 * region names and UI contexts. Both overrides call the base implementation first and then add
 * their own entries, so every HWQS entry is made after whatever the base makes. Several view types
 * share one name and context, and one view type is registered under several names.
 */
using System.Net.NetworkInformation;
using System.Windows;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Unity;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Defines a specific implementation of the HWQS module.
    /// HWQSApplicationContext
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.QuantumResi.DesignToolApplicationContext" />
    internal class HWQSApplicationContext : DesignToolApplicationContext
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HWQSApplicationContext"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        public HWQSApplicationContext(IUnityContainer container) : base(container)
        {
        }

        #endregion

        /// <summary>
        /// Decides which concrete type the container builds when code resolves each composer or
        /// view model type listed here.
        /// </summary>
        protected override void ConfigureContainer()
        {
            // Runs first so that these registrations come later than any the base makes. In Unity,
            // a later unnamed registration for the same type replaces the earlier one.
            base.ConfigureContainer();
            // The general content composer maps to a floor-plan compatible HWQS type, while the
            // classic composer has its own separate HWQS mapping.
            this.Container.RegisterType<ContentViewComposer, HWQSFloorPlanCompatibleContentViewComposer>();
            this.Container.RegisterType<ClassicContentViewComposer, HWQSClassicContentViewComposer>();
            this.Container.RegisterType<DesignViewComposer, HWQSDesignViewComposer>();
            // Programming View Composers
            this.Container.RegisterType<OccupancyGroupProgrammingBaseViewComposer,HWQSOccupancyGroupProgrammingViewComposer>();
            this.Container.RegisterType<DevicePresetBaseViewComposer, HWQSDevicePresetViewComposer>();
            this.Container.RegisterType<TimeClockDetailBaseViewComposer, HWQSTimeClockDetailViewComposer>();

            // Load details, device locations, properties and the link tree view model are also
            // replaced by HWQS types.
            this.Container.RegisterType<LoadsDetailsViewComposer, HWQSLoadsDetailsViewComposer>();
            this.Container.RegisterType<DeviceLocationsViewModel, HWQSDeviceLocationsViewModel>();
            this.Container.RegisterType<PropertiesViewModel, HWQSPropertiesViewModel>();
            this.Container.RegisterType<LinkAssignableItemsTreeViewModel, HWQSLinkAssignableItemsTreeViewModel>();
            // A mapping from a type to itself registers the concrete type with Unity's default
            // transient lifetime, so each resolve builds a new instance.
            this.Container.RegisterType<EngravingViewModel, EngravingViewModel>();
            this.Container.RegisterType<EquipmentLocationsViewModel, EquipmentLocationsViewModel>();
            // Among the schedule view models, only the fixture schedule maps to an HWQS type; the
            // user-defined, shade and output ones map to themselves.
            this.Container.RegisterType<FixtureScheduleViewModel, HWQSFixtureScheduleViewModel>();
            this.Container.RegisterType<UserDefinedFixtureScheduleViewModel, UserDefinedFixtureScheduleViewModel>();
            this.Container.RegisterType<ZonesViewModel, ZonesViewModel>();
            this.Container.RegisterType<SwitchLegsViewModel, SwitchLegsViewModel>();
            this.Container.RegisterType<ShadeScheduleViewModel, ShadeScheduleViewModel>();
            this.Container.RegisterType<ShadeControllableOutputViewModel, ShadeControllableOutputViewModel>();
            this.Container.RegisterType<VacationModePresetAssignmentGridViewModel, VacationModePresetAssignmentGridViewModel>();
            this.Container.RegisterType<ProgrammingViewModel, ProgrammingViewModel>();

            // Report footers, control station colours and project properties also come from HWQS
            // types.
            this.Container.RegisterType<ReportFooterGenerator, HWQSReportFooterGenerator>();
            this.Container.RegisterType<ControlStationColorViewModel, HWQSControlStationColorViewModel>();
            this.Container.RegisterType<DeviceLocationPropertiesViewModel, DeviceLocationPropertiesViewModel>();
            this.Container.RegisterType<ProgrammingPreferencesViewModel, ProgrammingPreferencesViewModel>();
            this.Container.RegisterType<LoadPreferenceViewModel, LoadPreferenceViewModel>();
            this.Container.RegisterType<AssignmentViewModel, AssignmentViewModel>();
            this.Container.RegisterType<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridViewModel>();
            this.Container.RegisterType<ProjectPropertiesViewComposer, HWQSProjectPropertiesViewComposer>();
        }

        #region Methods
        
        /// <summary>
        /// Registers each view type with a region name and a UI context after the base views are
        /// registered.
        /// </summary>
        protected override void RegisterViews()
        {
            base.RegisterViews();
            // These design-context views are each registered under a name matching their type.
            this.RegisterView(typeof(ZonesView), "ZonesView", UIContext.Design);
            RegisterView(typeof(SwitchLegsView), "SwitchLegsView", UIContext.Design);
            RegisterView(typeof(SegmentedFixtureAssignmentView), "SegmentedFixtureAssignmentView", UIContext.Design);
            RegisterView(typeof(LoadsView), "LoadsView", UIContext.Design);
            RegisterView(typeof(HvacLoadsGridView), "HvacLoadsGridView", UIContext.Design);
            // The user-defined fixture schedule view type is registered twice in the design
            // context, under two different names.
            RegisterView(typeof(UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView2", UIContext.Design);
            RegisterView(typeof(UserDefinedFixtureScheduleView),"UserDefinedFixtureScheduleView", UIContext.Design);
            RegisterView(typeof(LedFixtureScheduleView), "LedFixtureScheduleView", UIContext.Design);
            RegisterView(typeof(BelridorFixturesScheduleView), "BelridorFixturesScheduleView", UIContext.Design);
            RegisterView(typeof(EcosystemEmbeddedFixtureScheduleView), "EcosystemEmbeddedFixtureScheduleView", UIContext.Design);
            RegisterView(typeof(WhiteTuningFixtureScheduleView), "WhiteTuningFixtureScheduleView", UIContext.Design);
            RegisterView(typeof(LSIFixtureScheduleView), "LSIFixtureScheduleView", UIContext.Design);
            // One button properties view type goes into four regions, each with its own context:
            // programming, time clock, occupancy programming and cloud integration programming.
            RegisterView(typeof(HWQSButtonPropertiesView), "DevicePresetAssignmentTreeAndGridViewRegion", UIContext.Programming);
            RegisterView(typeof(HWQSButtonPropertiesView), "TimeClockAssignmentTreeAndGridView", QuantumResiUIContext.TimeClock);
            RegisterView(typeof(HWQSButtonPropertiesView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(HWQSButtonPropertiesView), "CloudIntegrationPresetAssignmentTreeAndGridView", QuantumResiUIContext.CloudIntegrationRightProgramming);

            // Four more view types share the occupancy group region name and context with the
            // button properties view above, and are added in this order.
            RegisterView(typeof(PresetAssignmentTreeAndGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(OccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(HWQSOccupancyAssignableObjectTreeView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            RegisterView(typeof(OccupancyPresetAssignmentGridView), "OccupancyGroupAssignmentTreeAndGridView", QuantumResiUIContext.ProgrammingOccupancy);
            // The daylighting sensors' left navigation (ProgramAction.ProgramDaylightingSensors is offered to this product).
            RegisterView(typeof(ProgramDaylightingLeftNavigationView), QuantumResiUIContext.ProgramDaylightingAreaTree);
        }
        #endregion
    }
}
