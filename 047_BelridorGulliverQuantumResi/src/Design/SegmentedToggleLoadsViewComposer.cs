/*
 * Builds the loads screen for the QsxResi product type by placing a switch-leg view and a
 * segmented fixture assignment view into one shared region, then swapping between them when the
 * loads view selector changes. The constructor gives each child composer a region and a view name.
 * LoadsViewChanged later passes those same names to ActivateViewInRegion, so the two sets of
 * strings must stay identical. An HVAC loads grid goes into a separate region only for products
 * that are not RadioRa3.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [ValidProductTypes(ProductTypes = [ProductType.QsxResi])]
    public class SegmentedToggleLoadsViewComposer: CompositeViewComposer<LoadsView>
    {
        public SegmentedToggleLoadsViewComposer(
            LoadsViewModel loadsViewModel,
            ViewComposer<CommercialSwitchLegsViewModel, SwitchLegsView> switchLegsViewComposer,
            ViewComposer<CommercialSwitchLegsViewModel, SegmentedFixtureAssignmentView> segmentedFixtureAssignmentViewComposer,
            ViewComposer<HvacLoadsGridViewModel, HvacLoadsGridView> hvacLoadsGridViewComposer)
            : base(loadsViewModel)
        {
            AddViewComposerToRegion("LoadsViewRegion", switchLegsViewComposer);//give parent region to the composer
            switchLegsViewComposer.ViewName = "SwitchLegsView";//give view name to the composer

            AddViewComposerToRegion("LoadsViewRegion", segmentedFixtureAssignmentViewComposer);
            segmentedFixtureAssignmentViewComposer.ViewName = "SegmentedFixtureAssignmentView";

            // RadioRa3 products leave the HVAC composer unregistered, so nothing is placed in
            // HvacLoadsViewRegion for them.
            if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                AddViewComposerToRegion("HvacLoadsViewRegion", hvacLoadsGridViewComposer);
                hvacLoadsGridViewComposer.ViewName = "HvacLoadsGridView";
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // This subscription sends every LoadsViewType selector change to LoadsViewChanged.
            EventMessenger.SubscribeToEvent<ActionSelectorChangedEvent<LoadsViewType>, UIEventArgs<LoadsViewType>>(this,
                LoadsViewChanged);
        }

        private void LoadsViewChanged(UIEventArgs<LoadsViewType> loadsViewType)
        {
            // Segmented shows the fixture assignment view, and every other LoadsViewType value
            // falls back to the switch-leg view.
            if(loadsViewType.Data == LoadsViewType.Segmented)
            {
                ActivateViewInRegion("LoadsViewRegion", "SegmentedFixtureAssignmentView");
            }
            else
            {
                ActivateViewInRegion("LoadsViewRegion", "SwitchLegsView");
            }
        }
    }
}
