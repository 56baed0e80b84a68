/*
 * Base composer for the loads details panel. It places the partition-walls view in
 * PartitionWallsRegion and reacts to toggle-load-views UI messages by activating a view in
 * LoadsDetailsRegion. Subclasses fill that region with the views for their product line.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadsDetailsViewComposer : CompositeViewComposer<LoadsDetailsView>
    {
        #region Constructor

        public LoadsDetailsViewComposer(LoadsDetailsViewModel loadsDetailsViewModel, ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)
            : base(loadsDetailsViewModel)
        {
            partitionWallsViewComposer.ViewName = "PartitionWallsView";
            AddViewComposerToRegion("PartitionWallsRegion", partitionWallsViewComposer);
        }

        #endregion

        #region Overrides

        protected override void ConfigureEventSubscriptions()
        {
            // The subscription is filtered to the ToggleLoadViews communication type, so other UI
            // communication messages never reach the handler.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnToggleDetailViewRequested, QuantumResiUICommunicationType.ToggleLoadViews);
        }

        void OnToggleDetailViewRequested (UICommunicationEventArgs eventArgs)
        {
            // Data is unboxed as bool, so the message must carry a boolean: true activates
            // ZonesView and false activates SwitchLegsView.
            if ((bool)eventArgs.Data)
            {
                ActivateViewInRegion("LoadsDetailsRegion", "ZonesView");
            }
            else
            {
                ActivateViewInRegion("LoadsDetailsRegion", "SwitchLegsView");
            }
        }
        #endregion
    }
}
