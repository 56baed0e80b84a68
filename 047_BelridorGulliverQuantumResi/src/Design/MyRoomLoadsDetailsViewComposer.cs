/*
 * Composes the loads details panel with a segmented toggle loads view registered as LoadsView,
 * alongside the base partition-walls view. It also registers the add-child-loads pop-up.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    class MyRoomLoadsDetailsViewComposer : LoadsDetailsViewComposer
    {
        public MyRoomLoadsDetailsViewComposer(LoadsDetailsViewModel loadsDetailsViewModel, SegmentedToggleLoadsViewComposer segmentedToggleLoadsViewComposer
            , ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)
            : base (loadsDetailsViewModel, partitionWallsViewComposer)
        {
            AddViewComposerToRegion("LoadsDetailsRegion", segmentedToggleLoadsViewComposer);
            segmentedToggleLoadsViewComposer.ViewName = "LoadsView";
            RegisterViewAsPopUp<AddChildLoadsViewModel, AddChildLoadsView>("AddChildLoadsView");
        }
    }
}
