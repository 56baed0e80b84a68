/*
 * Sets up the standalone edition's dependency container and view registry on top of
 * DesignToolApplicationContext. ConfigureContainer maps base view composers and view models to
 * standalone or commercial subclasses. It also registers several popup and title-block view models
 * with a shared lifetime. RegisterViews adds the Design-context views and the onboarding popup by
 * name. Each override calls the base method first, so these registrations come after the base
 * ones.
 */
namespace Belridor.Gulliver.QuantumResi
{
    using System;
    using Belridor.Gulliver.QuantumResi.Reports;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Unity;

    /// <summary>
    /// QuantumResi standalone application context object extended from DesignToolApplicationContext.
    /// </summary>
    internal class StandaloneQSApplicationContext : DesignToolApplicationContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandaloneQSApplicationContext" /> class.
        /// </summary>
        /// <param name="container">Object of IUnityContainer.</param>
        public StandaloneQSApplicationContext(IUnityContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Configures the IUnityContainer with defining types to instantiate.
        /// </summary>
        protected override void ConfigureContainer()
        {
            // Base mappings are registered first. Mapping the same type again below replaces the
            // earlier registration in Unity, which lets this edition substitute its own classes.
            base.ConfigureContainer();

            // Register View Composers
            this.Container.RegisterType<Main.ContentViewComposer, Main.FloorPlanCompatibleContentViewComposer>();
            // Resolving a base composer or view model such as ContentViewComposer or
            // PropertiesViewModel now yields the standalone or commercial subclass.
            this.Container.RegisterType<Main.ClassicContentViewComposer, Main.StandaloneQSClassicContentViewComposer>();
            this.Container.RegisterType<Design.DesignViewComposer, Design.StandAloneQSDesignViewComposer>();
            this.Container.RegisterType<Design.LoadsDetailsViewComposer, Design.CommercialLoadsDetailsViewComposer>();
            this.Container.RegisterType<Design.PropertiesViewModel, Design.StandaloneQSPropertiesViewModel>();
            this.Container.RegisterType<Design.LinkAssignableItemsTreeViewModel, Design.StandaloneQSLinkAssignableItemsTreeViewModel>();
            // Mapping a type to itself registers the concrete class with Unity's default transient
            // lifetime, so each resolve creates a new instance.
            this.Container.RegisterType<Design.DeviceLocationsViewModel, Design.DeviceLocationsViewModel>();
            this.Container.RegisterType<Design.EngravingViewModel, Design.StandaloneQSEngravingViewModel>();
            this.Container.RegisterType<Design.EquipmentLocationsViewModel, Design.StandaloneQSEquipmentLocationsViewModel>();
            this.Container.RegisterType<Design.FixtureScheduleViewModel, Design.StandaloneQSFixtureScheduleViewModel>();
            this.Container.RegisterType<Design.UserDefinedFixtureScheduleViewModel, Design.StandaloneQSUserDefinedFixtureScheduleViewModel>();
            this.Container.RegisterType<Design.ZonesViewModel, Design.StandaloneQSZonesViewModel>();
            // ExternalControlledLifetimeManager keeps only a weak reference, so every resolve
            // returns the same SwitchLegsViewModel while something else still holds it.
            this.Container.RegisterType<Design.SwitchLegsViewModel, Design.CommercialSwitchLegsViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<Design.ShadeScheduleViewModel, Design.StandaloneQSShadeScheduleViewModel>();
            this.Container.RegisterType<Design.ShadeControllableOutputViewModel, Design.StandaloneQSShadeControllableOutputViewModel>();
            this.Container.RegisterType<Programming.VacationModePresetAssignmentGridViewModel, Programming.VacationModePresetAssignmentGridViewModel>();
            // Reports in this edition get their footer from StandaloneQSReportFooterGenerator.
            this.Container.RegisterType<ReportFooterGenerator, StandaloneQSReportFooterGenerator>();
            this.Container.RegisterType<Design.ControlStationColorViewModel, Design.ControlStationColorViewModel>();
            this.Container.RegisterType<Design.DeviceLocationPropertiesViewModel, Design.DeviceLocationPropertiesViewModel>();
            this.Container.RegisterType<Design.AssignmentViewModel, Design.AssignmentViewModel>();
            this.Container.RegisterType<Programming.OccupancyPresetAssignmentGridViewModel, Programming.OccupancyPresetAssignmentGridViewModel>();
            // These single-type registrations give each popup or title-block view model the same
            // weakly held shared lifetime.
            this.Container.RegisterType<FloorPlan.NewGraphicalObjectStampedViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<LoopLayoutTitleBlockViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<AreaTemplatesTitleBlockViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<FloorPlan.RFIPopupContainerViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<FloorPlan.DevicePropertiesPopupViewModel>(new ExternalControlledLifetimeManager());
            this.Container.RegisterType<FloorPlan.WarningPopupViewModel>(new ExternalControlledLifetimeManager());
        }

        /// <summary>
        /// Registers the views in the application.
        /// </summary>
        protected override void RegisterViews()
        {
            // Base views are registered first, and the calls below add the ones specific to this
            // edition.
            base.RegisterViews();

            #region Design
            // Each Design view is registered under a string name and tied to UIContext.Design.
            this.RegisterView(typeof(Design.ZonesView), "ZonesView", UIContext.Design);
            this.RegisterView(typeof(Design.SwitchLegsView), "SwitchLegsView", UIContext.Design);
            this.RegisterView(typeof(Design.SegmentedFixtureAssignmentView), "SegmentedFixtureAssignmentView", UIContext.Design);
            this.RegisterView(typeof(Design.LoadsView), "LoadsView", UIContext.Design);
            this.RegisterView(typeof(Design.HvacLoadsGridView), "HvacLoadsGridView", UIContext.Design);
            // The same view type is registered under two names, so either name produces a
            // UserDefinedFixtureScheduleView.
            this.RegisterView(typeof(Design.UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView2", UIContext.Design);
            this.RegisterView(typeof(Design.UserDefinedFixtureScheduleView), "UserDefinedFixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.LedFixtureScheduleView), "LedFixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.BelridorFixturesScheduleView), "BelridorFixturesScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.EcosystemEmbeddedFixtureScheduleView), "EcosystemEmbeddedFixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.WhiteTuningMainFixtureScheduleView), "WhiteTuningMainFixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.CommercialDaliType8FixtureScheduleView), "CommercialDaliType8FixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.WhiteTuningFixtureScheduleView), "WhiteTuningFixtureScheduleView", UIContext.Design);
            this.RegisterView(typeof(Design.LSIFixtureScheduleView), "LSIFixtureScheduleView", UIContext.Design);
            #endregion

            // The onboarding popup is registered without a UIContext argument, under the name held
            // in QuantumResiUIContext.OnBoardingPopUpView.
            this.RegisterView(typeof(OnBoardingPopUpView), QuantumResiUIContext.OnBoardingPopUpView);
        }
    }
}
