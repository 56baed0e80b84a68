/*
 * Composes the loads details panel for commercial product lines. On top of the partition-walls
 * view that the base composer sets up, it places a switch-legs view and a segmented fixture
 * assignment view in LoadsDetailsRegion. It switches between those two views whenever the loads
 * view type selector changes. Both sub-composers are typed on the same commercial switch-legs view
 * model class but use different view layouts.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [ValidProductTypesAttribute(ProductTypes = [Infrastructure.Configuration.ProductType.QuantumCommercial, Infrastructure.Configuration.ProductType.RadioRa3Commercial])]
    public class CommercialLoadsDetailsViewComposer : LoadsDetailsViewComposer
    {
        #region Constructor

        public CommercialLoadsDetailsViewComposer(LoadsDetailsViewModel loadsDetailsViewModel, ViewComposer<CommercialSwitchLegsViewModel, SwitchLegsView> switchLegsViewComposer
            , ViewComposer<CommercialSwitchLegsViewModel, SegmentedFixtureAssignmentView> segmentedFixtureAssignmentViewComposer, ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)            
            :base (loadsDetailsViewModel, partitionWallsViewComposer)
        {
            AddViewComposerToRegion("LoadsDetailsRegion", switchLegsViewComposer);
            AddViewComposerToRegion("LoadsDetailsRegion", segmentedFixtureAssignmentViewComposer);
            
            // Names are set so the ActivateViewInRegion calls here and in the base toggle handler
            // can refer to these views by string.
            switchLegsViewComposer.ViewName = "SwitchLegsView";
            segmentedFixtureAssignmentViewComposer.ViewName = "SegmentedFixtureAssignmentView";
            // Registers the add-child-loads pop-up under the key AddChildLoadsView, the same
            // registration the MyRoom composer makes.
            RegisterViewAsPopUp<AddChildLoadsViewModel, AddChildLoadsView>("AddChildLoadsView");
        }

        #endregion

        #region Overrides

        protected override void ConfigureEventSubscriptions()
        {
            // Keeps the base subscription to the toggle-load-views message, which also activates
            // views in LoadsDetailsRegion, and adds the view-type subscription after it.
            base.ConfigureEventSubscriptions();
            EventMessenger.SubscribeToEvent<ActionSelectorChangedEvent<LoadsViewType>, UIEventArgs<LoadsViewType>>(this, LoadsViewChanged);
        }

        private void LoadsViewChanged(UIEventArgs<LoadsViewType> loadsViewType)
        {
            // Only Segmented selects the fixture assignment view; every other LoadsViewType value
            // falls back to the switch-legs view.
            if (loadsViewType.Data is LoadsViewType.Segmented)
                ActivateViewInRegion("LoadsDetailsRegion", "SegmentedFixtureAssignmentView");
            else
                ActivateViewInRegion("LoadsDetailsRegion", "SwitchLegsView");
        }

        #endregion
    }
}
