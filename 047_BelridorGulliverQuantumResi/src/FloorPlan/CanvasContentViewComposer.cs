/*
 * Builds the floor-plan canvas view. It registers, under string names, the popups its view models
 * can open, and places the child view composers it receives into named regions. The floor-plan
 * view model goes to the base composer. Two registrations depend on runtime settings: the
 * onboarding popup appears only for a stand-alone product, and the search box only when its
 * feature flag is on. Other code opens a popup by passing the same name to PrepareDialog, as the
 * processor system view model does with SubsystemPopupView.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System.Diagnostics.CodeAnalysis;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using QuantumResi.Design;
    using UIFramework.WpfCore;

    /// <summary>
    /// The generic argument fixes the composed view to CanvasContentView.
    /// </summary>
    public class CanvasContentViewComposer : CompositeViewComposer<CanvasContentView>
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CanvasContentViewComposer"/> class.
        /// </summary>
        /// <param name="floorPlanViewModel">
        /// The floor plan view model.
        /// </param>       
        /// <param name="floorPlanLeftViewComposer">
        /// The floor plan left view composer.
        /// </param>
        /// <param name="floorPlanSelectionToolbarViewComposer">
        /// The floor plan selection toolbar view composer.
        /// </param>
        /// <param name="floorPlanNavigationViewComposer">
        /// The floor plan navigation view composer.
        /// </param>
        /// <param name="floorplanPalettesViewComposer">
        /// The floor plan palettes view composer.
        /// </param>
        /// <param name="areaSearchBoxViewComposer">
        /// The area search box view composer.
        /// </param>
        public CanvasContentViewComposer(
            FloorPlanViewModel floorPlanViewModel,
            ViewComposer<FloorPlanLeftViewModel, FloorPlanLeftView>
                floorPlanLeftViewComposer,
            ViewComposer<FloorPlanSelectionToolbarViewModel,
                FloorPlanSelectionToolbarView> floorPlanSelectionToolbarViewComposer,
            ViewComposer<FloorPlanNavigationToolbarViewModel, FloorPlanNavigationToolbarView> floorPlanNavigationViewComposer,
            FloorplanPalettesViewComposer floorplanPalettesViewComposer,
            ViewComposer<AreaSearchBoxViewModel, AreaSearchBoxView> areaSearchBoxViewComposer)
            : base(floorPlanViewModel)
        {
            this.RegisterViewAsPopUp<FloorCanvasSelectionViewModel, FloorCanvasSelectionView>("FloorCanvasSelectionView");
            // NewGraphicalObjectStampedViewModel is registered twice, once with an area view and
            // once with a fixture view, so the popup name decides which view is shown.
            this.RegisterViewAsPopUp<NewGraphicalObjectStampedViewModel, NewAreaStampedView>("NewAreaStampedView");
            this.RegisterViewAsPopUp<NewGraphicalObjectStampedViewModel, NewFixtureStampedView>("NewFixtureStampedView");
            this.RegisterViewAsPopUp<ReplaceCanvasChildItemViewModel, ReplaceCanvasChildItemView>("ReplaceCanvasChildItemView");
            this.RegisterViewAsPopUp<EditPropertiesViewModel, EditPropertiesView>("EditPropertiesView");
            // EditPropertiesView and ResiEditPropertiesView are separate names, so callers choose
            // between them by name.
            this.RegisterViewAsPopUp<ResiEditPropertiesViewModel, ResiEditPropertiesView>("ResiEditPropertiesView");
            this.RegisterViewAsPopUp<NewAreaStampedAndAssociatedViewModel, NewAreaStampedAndAssociatedView>("NewAreaStampedAndAssociatedView");
            this.RegisterViewAsPopUp<ThirdPartyDinRailPanelPropertiesViewModel, ThirdPartyDinRailPanelPropertiesView>("ThirdPartyDinRailPanelPropertiesView");
            this.RegisterViewAsPopUp<EmergencyLightingInterfacePropertiesViewModel, EmergencyLightingInterfacePropertiesView>("EmergencyLightingInterfacePropertiesView");
            this.RegisterViewAsPopUp<AreaHeightPopupViewModel, AreaHeightPopupView> ("AreaHeightPopupView");
            // These popups are registered by composer type alone, so that composer supplies the
            // view and view model.
            this.RegisterViewAsPopUp<EditFixturePopupViewComposer>("EditFixturePopupView");
            this.RegisterViewAsPopUp<EditCanvasToolBoxViewComposer>("EditToolBoxView");
            this.RegisterViewAsPopUp<EditControlStationPropertiesViewModel, EditControlStationPropertiesView>("EditControlStationPropertiesView");
            this.RegisterViewAsPopUp<EditCustomDevicePropertiesViewModel, EditCustomDevicePropertiesView>("EditCustomDevicePropertiesView");
            this.RegisterViewAsPopUp<EditShadePropertiesViewModel, EditShadePropertiesView>("EditShadePropertiesView");
            this.RegisterViewAsPopUp<RFIPopupViewContainerViewComposer>("RFIPopupContainerView");
            // Each composer fills the region with the given name, so the name must match a region
            // the canvas view provides.
            this.AddViewComposerToRegion("FloorPlanLeftRegion", floorPlanLeftViewComposer);
            this.AddViewComposerToRegion("FloorPlanSelectionToolbarRegion", floorPlanSelectionToolbarViewComposer);
            this.AddViewComposerToRegion("FloorPlanNavigationToolbarRegion", floorPlanNavigationViewComposer);
            this.AddViewComposerToRegion("FloorPlanPalettesRegion", floorplanPalettesViewComposer);
            this.RegisterViewAsPopUp<EditEnclosurePropertiesViewModel, EditEnclosurePropertiesView>("EditEnclosurePropertiesView");
            // The dialog that ProcessorSystemAssignmentViewModelBase opens to manage processor
            // systems.
            this.RegisterViewAsPopUp<SubsystemPopupViewComposer>("SubsystemPopupView");
            // The onboarding popup is registered only for stand-alone products.
            if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
            {
                this.RegisterViewAsPopUp<OnBoardingPopUpViewModel, OnBoardingPopUpView>("OnBoardingPopUpView");
            }
            // The search box composer is always passed in, but goes into its region only while the
            // flag is enabled.
            if (FeatureFlagType.GulliverFloorPlanCanvasViewSearchBoxResi.IsFeatureFlagEnabled())
            {
                AddViewComposerToRegion("CanvasViewSearchBoxRegion", areaSearchBoxViewComposer);
            }
        }

        #endregion
    }
}
