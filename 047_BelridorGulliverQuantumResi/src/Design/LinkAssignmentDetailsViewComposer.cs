/*
 * Decides whether the detail pane's assigned-items region shows the grid or the graph of a link's
 * assigned items. The constructor puts the tree composer in its own region and both the grid and
 * graph composers into one shared region, naming them so they can be activated by name. Two events
 * drive the choice. A switch request toggles between the two views. A selection in the link
 * assignment context picks the graph for links whose RequiresTTapLink is true, and the grid
 * otherwise. A private flag remembers which view is showing, so the toggle knows which one to
 * bring up next.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignmentDetailsViewComposer : CompositeViewComposer<LinkAssignmentDetailsView>
    {
        /// <summary>
        /// True while the grid is the active view; it starts true, so the first switch request
        /// shows the graph.
        /// </summary>
        private bool isCurrentViewLinkAssignedItemsGrid = true;
        public LinkAssignmentDetailsViewComposer(LinkAssignmentDetailsViewModel linkAssignmentDetailsViewModel, LinkAssignableItemsTreeViewComposer linkAssignableItemsTreeViewComposer, LinkAssignedItemsGridViewComposer linkAssignedItemsGridViewComposer, LinkAssignedItemsGraphViewComposer linkAssignedItemsGraphViewComposer)
            : base(linkAssignmentDetailsViewModel)
        {
            AddViewComposerToRegion("LinkAssignableItemsTreeRegion", linkAssignableItemsTreeViewComposer);
            AddViewComposerToRegion("LinkAssignedItemsGridRegion", linkAssignedItemsGridViewComposer);
            // The graph shares the grid's region; only one of the two is active at a time, chosen
            // by the names set below.
            AddViewComposerToRegion("LinkAssignedItemsGridRegion", linkAssignedItemsGraphViewComposer);
            linkAssignedItemsGridViewComposer.ViewName = "LinkAssignedItemsGridView";
            linkAssignedItemsGraphViewComposer.ViewName = "LinkAssignedItemsGraphView";
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnSwitchLinkAssignedItemsView, QuantumResiUICommunicationType.SwitchLinkAssignedItemsView, null, true);
            // Ethernet and processor selections pass this filter too; they resolve to no link and
            // so bring back the grid.
            EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this, OnLinkModelViewSelected,
                (args) => args.UIContext == QuantumResiUIContext.LinkAssignment && (args.Data is LinkModelView || args.Data is LinkNodeModelView || args.Data is EthernetModelView || args.Data is ProcessorModelView), false);
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnLinkModelViewSelected, QuantumResiUICommunicationType.SelectTTapView,
                (args) => args.UIContext == QuantumResiUIContext.LinkAssignment && args.Data is LinkModelView, false);
        }

        private void OnSwitchLinkAssignedItemsView(UIEventArgs args)
        {
            if (isCurrentViewLinkAssignedItemsGrid)
            {
                ActivateDeactivateLinkAssignmentRegion("LinkAssignedItemsGraphView");
            }
            else
            {
                ActivateDeactivateLinkAssignmentRegion("LinkAssignedItemsGridView");
            }
        }

        private void OnLinkModelViewSelected(UIEventArgs args)
        {
            LinkModelView linkModelView = args.Data as LinkModelView;
            LinkNodeModelView linkNodeModelView = args.Data as LinkNodeModelView;

            if (linkModelView == null && linkNodeModelView != null)
            {
                linkModelView = linkNodeModelView.LinkAssignedTo;
            }

            // A node with no assigned link, or data that is neither a link nor a node, leaves
            // linkModelView null and falls to the grid.
            if (linkModelView != null && linkModelView.RequiresTTapLink)
            {
                ActivateDeactivateLinkAssignmentRegion("LinkAssignedItemsGraphView");
            }
            else
            {
                ActivateDeactivateLinkAssignmentRegion("LinkAssignedItemsGridView");
            }
        }

        private void ActivateDeactivateLinkAssignmentRegion(string regionToActivate)
        {
            // Any name other than the two view names changes nothing, including the flag.
            if (regionToActivate == "LinkAssignedItemsGraphView")
            {
                DeActivateViewsInRegion("LinkAssignedItemsGridRegion");
                ActivateViewInRegion("LinkAssignedItemsGridRegion", "LinkAssignedItemsGraphView");
                isCurrentViewLinkAssignedItemsGrid = false;
            }
            else if (regionToActivate == "LinkAssignedItemsGridView")
            {
                DeActivateViewsInRegion("LinkAssignedItemsGridRegion");
                ActivateViewInRegion("LinkAssignedItemsGridRegion", "LinkAssignedItemsGridView");
                isCurrentViewLinkAssignedItemsGrid = true;
            }
        }
    }
}
