/*
 * Builds the daylight calibration wizard from five child page composers and gives each one a view
 * name that matches an entry in the wizard model's page list. After that, two UI events drive the
 * wizard, and both are filtered to the daylighting calibration wizard context. A page selection
 * points the wizard model at the data context of the matching page. A start request picks the
 * first page from the zone's daylighting type, records the zone and starts calibration. Both
 * handlers find pages among the composers registered in the wizard page region, and they skip any
 * page whose view has not been created yet.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class DaylightingCalibrationWizardViewComposer : WizardViewComposer
    {
        public DaylightingCalibrationWizardViewComposer(DaylightingCalibrationWizardViewModel daylightingCalibrationWizardViewModel,
                                                        ViewComposer<LightsOnMeasurementViewModel, LightsOnMeasurementView> lightsOnMeasurementViewComposer,
                                                        ViewComposer<LightsOffMeasurementViewModel, LightsOffMeasurementView> lightsOffMeasurementViewComposer,
                                                        ViewComposer<FineTuneLightLevelViewModel, FineTuneLightLevelView> fineTuneLightLevelViewComposer,
                                                        ViewComposer<AdjustDaylightingViewModel, AdjustDaylightingView> adjustDaylightingViewComposer,
                                                        ViewComposer<SwitchedDaylightingMeasurementViewModel,SwitchedDaylightingMeasurementView> switchedDaylightingMeasurementViewComposer) :
            base(daylightingCalibrationWizardViewModel, lightsOnMeasurementViewComposer,
                 lightsOffMeasurementViewComposer, fineTuneLightLevelViewComposer, adjustDaylightingViewComposer, switchedDaylightingMeasurementViewComposer)
        {
            // These names must equal the page names added below, because both handlers match a
            // composer to a page by comparing these strings. If a name differs, selecting that
            // page leaves the current page model unchanged.
            lightsOnMeasurementViewComposer.ViewName = "LightsOnMeasurementView";
            lightsOffMeasurementViewComposer.ViewName = "LightsOffMeasurementView";
            fineTuneLightLevelViewComposer.ViewName = "FineTuneLightLevelView";
            adjustDaylightingViewComposer.ViewName = "AdjustDaylightingView";
            switchedDaylightingMeasurementViewComposer.ViewName = "SwitchedDaylightingMeasurementView";

            // The list keeps the order in which pages are added, and the whole list is assigned to
            // the wizard model at once.
            IList<PageInfo> pages = new List<PageInfo>();
            pages.Add(new PageInfo("LightsOnMeasurementView", "LightsOnMeasurementView"));
            pages.Add(new PageInfo("LightsOffMeasurementView", "LightsOffMeasurementView"));
            pages.Add(new PageInfo("FineTuneLightLevelView", "FineTuneLightLevelView"));
            pages.Add(new PageInfo("AdjustDaylightingView", "AdjustDaylightingView"));
            pages.Add(new PageInfo("SwitchedDaylightingMeasurementView", "SwitchedDaylightingMeasurementView"));
            daylightingCalibrationWizardViewModel.Pages = pages;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // The filter passes only events whose UI context is this wizard, so page selections
            // and calibration requests from other wizards never reach these handlers.
            EventMessenger.SubscribeToUICommunicationEvent(this, OnPageSelectionChanged, QuantumResiUICommunicationType.WizardPageSelected,
                                                           args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard, false);
            EventMessenger.SubscribeToUICommunicationEvent(this, OnDaylightCalibrationViewDisplayed, QuantumResiUICommunicationType.StartDaylightCalibration,
                                                           args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard, false);
        }

        protected override IView CreateView()
        {
            // The view is resolved by its type together with this composer's own ViewName.
            return ServiceLocator.GetView(typeof(DaylightingCalibrationWizardView), ViewName);
        }

        private void OnPageSelectionChanged(UIEventArgs eventArgs)
        {
            System.Collections.IDictionary viewComposers = GetChildrenViewComposers(RegionName.WizardPageRegion);

            if (viewComposers != null)
            {
                PageInfo pageData = eventArgs.Data as PageInfo;

                if (pageData != null)
                {
                    DaylightingCalibrationWizardViewModel baseViewModel = ViewModel as DaylightingCalibrationWizardViewModel;
                    if (baseViewModel != null)
                    {
                        // The dictionary keys are the child composers. The loop stops at the first
                        // composer whose name matches and whose view exists. The cast below throws
                        // InvalidCastException if that view's data context is not a
                        // DaylightingCalibrationViewModel.
                        foreach (ViewComposer viewComposer in viewComposers.Keys.OfType<ViewComposer>())
                        {
                            if (viewComposer.ViewName == pageData.ViewName && viewComposer.View != null)
                            {
                                baseViewModel.CurrentlySelectedPageViewModel = (DaylightingCalibrationViewModel)viewComposer.View.DataContext;
                                break;
                            }
                        }
                    }
                }
            }
            // The base handling runs on every event, including when a missing region, data that is
            // not a PageInfo, or an unmatched page skipped the update above.
            PageSelectionChanged(eventArgs);
        }

        private void OnDaylightCalibrationViewDisplayed(UICommunicationEventArgs eventArgs)
        {
            System.Collections.IDictionary viewComposers = GetChildrenViewComposers(RegionName.WizardPageRegion);

            if (viewComposers != null)
            {
                DaylightingRegionModelView daylightRegion = eventArgs.Data as DaylightingRegionModelView;

                if (daylightRegion != null)
                {
                    DaylightingCalibrationWizardViewModel baseViewModel = ViewModel as DaylightingCalibrationWizardViewModel;

                    if (baseViewModel != null)
                    {
                        // This loop does not break after a match, so it visits every composer, and
                        // the same region is assigned again on each pass. With no composers, the
                        // region is never assigned here.
                        foreach (ViewComposer viewComposer in viewComposers.Keys.OfType<ViewComposer>())
                        {
                            // Example: a Dimming zone selects the LightsOnMeasurementView page,
                            // and a Switching zone selects the SwitchedDaylightingMeasurementView
                            // page. A zone of any other type selects no page. The parent must be
                            // an AreaModelView, or the cast throws.
                            if (((AreaModelView)daylightRegion.ParentModelView).DaylightingType == DaylightingType.Dimming)
                            {
                                if (viewComposer.ViewName == "LightsOnMeasurementView" && viewComposer.View != null)
                                     baseViewModel.CurrentlySelectedPageViewModel = (DaylightingCalibrationViewModel)viewComposer.View.DataContext;
                            }
                            else if (((AreaModelView)daylightRegion.ParentModelView).DaylightingType == DaylightingType.Switching)
                            {
                                if(viewComposer.ViewName == "SwitchedDaylightingMeasurementView" && viewComposer.View != null)
                                    baseViewModel.CurrentlySelectedPageViewModel = (DaylightingCalibrationViewModel)viewComposer.View.DataContext;
                            }
                            baseViewModel.SelectedDaylightingRegion = daylightRegion;
                        }
                        // Calibration starts once, after the loop, even if no page model was
                        // selected for this zone.
                        baseViewModel.StartDaylightCalibration( daylightRegion);
                    }
                }
            }
        }        
    }
}
