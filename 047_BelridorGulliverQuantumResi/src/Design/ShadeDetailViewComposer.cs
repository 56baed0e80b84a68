/*
 * Builds the shade details screen from three child composers. The schedule table and the
 * controllable output panel share the "ShadeDetailsRegion" region, and the partition walls sit in
 * their own region. The order the two shared views are added in depends on the current user's
 * channel types. Afterwards a ToggleShadeView event switches which of the two is active, using the
 * view names set in the constructor.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Composes the shade details view
    /// </summary>
    public class ShadeDetailViewComposer : CompositeViewComposer<ShadeDetailView>
    {
        /// <summary>
        /// Initializes an instance of <see cref="ShadeDetailViewComposer"/>.
        /// </summary>
        public ShadeDetailViewComposer(ShadeDetailViewModel shadeDetailviewModel, ShadeScheduleViewComposer shadeScheduleViewComposer, 
            ViewComposer<ShadeControllableOutputViewModel, ShadeControllableOutputView> shadeControllableOutputViewComposer,
            ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer) : base(shadeDetailviewModel)
        {
            // Tests whether any of the lowest four bits of the current user's ChannelTypes flags
            // is set. The two branches differ only in which view is added to the region first.
            if (((int)UserManager.Instance.GetCurrentUser().ChannelTypes & 15) != 0)
            {
                AddViewComposerToRegion("ShadeDetailsRegion", shadeControllableOutputViewComposer);
                AddViewComposerToRegion("ShadeDetailsRegion", shadeScheduleViewComposer);
            }
            else
            {
                AddViewComposerToRegion("ShadeDetailsRegion", shadeScheduleViewComposer);
                AddViewComposerToRegion("ShadeDetailsRegion", shadeControllableOutputViewComposer);
            }

            // These names must match the strings passed to ActivateViewInRegion in
            // OnToggleDetailViewRequested, or toggling cannot find the view.
            shadeScheduleViewComposer.ViewName = "ShadeScheduleView";
            shadeControllableOutputViewComposer.ViewName = "ShadeControllableOutputView";
            partitionWallsViewComposer.ViewName = "PartitionWallsView";

            AddViewComposerToRegion("PartitionWallsRegion", partitionWallsViewComposer);
        }

        /// <summary>
        /// Subscribe events specific to this view.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Subscribes for the lifetime of this composer. Only ToggleShadeView messages reach
            // the handler.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnToggleDetailViewRequested,
                QuantumResiUICommunicationType.ToggleShadeView);
        }

        void OnToggleDetailViewRequested(UICommunicationEventArgs eventArgs)
        {
            // The sender must put a bool in Data: true selects the schedule table and false
            // selects the output panel. Any other payload makes this cast throw.
            var isScheduleView = (bool)eventArgs.Data;

            if (isScheduleView)
            {
                ActivateViewInRegion("ShadeDetailsRegion", "ShadeScheduleView");
            }
            else
            {
                ActivateViewInRegion("ShadeDetailsRegion", "ShadeControllableOutputView");
            }
        }
    }
}
