/*
 * Turns a riser view data item into the WPF view that draws it on screen, choosing the view class
 * from the item's ViewType. Every view is given the data object itself, which becomes its
 * DataContext. A view type with no case here yields null, so callers must cope with a missing
 * view.
 */
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserViewCreator : IRiserViewCreator
    {
        public IRiserView GetRiserView(IRiserViewData riserViewData)
        {
            switch (riserViewData.ViewType)
            {
                case RiserViewType.MainView:
                    return GetRiserMainView(riserViewData);
                case RiserViewType.GridView:
                    return GetRiserGridView(riserViewData);
                case RiserViewType.GroupPanelView:
                    return GetRiserGroupPanelView(riserViewData);
                case RiserViewType.PanelView:
                    return GetRiserPanelView(riserViewData);
                case RiserViewType.DeviceView:
                    return GetRiserDeviceView(riserViewData);
                case RiserViewType.Network:
                    return GetRiserNetworkView(riserViewData);
                case RiserViewType.Legend:
                    return GetRiserLegendView(riserViewData);
                case RiserViewType.WiringNotesAndLegend:
                    return GetRiserWiringNotes(riserViewData);
                default:
                    return null;
            }
        }

        private IRiserView GetRiserMainView(IRiserViewData riserViewData)
        {
            return new RiserMainView(riserViewData);
        }

        private IRiserView GetRiserGridView(IRiserViewData riserViewData)
        {
            return new RiserGridView(riserViewData);
        }

        private IRiserView GetRiserGroupPanelView(IRiserViewData riserViewData)
        {
            return new RiserGroupPanelView(riserViewData);
        }

        /// <summary>
        /// All panels go through RiserPanelView; whether one wraps, stacks or holds children
        /// directly is decided there from its configuration.
        /// </summary>
        private IRiserView GetRiserPanelView(IRiserViewData riserViewData)
        {
            return new RiserPanelView(riserViewData);
        }

        private IRiserView GetRiserDeviceView(IRiserViewData riserViewData)
        {
            return new RiserDeviceView(riserViewData);
        }

        /// <summary>
        /// A network entry with child data becomes a panel view named NetworkCloud that hosts those
        /// children. A network entry without children is drawn as a single network item.
        /// </summary>
        private IRiserView GetRiserNetworkView(IRiserViewData riserViewData)
        {
            if (riserViewData.ChildViewData.Any())
                return new RiserPanelView(riserViewData, "NetworkCloud");
            else
                return new RiserNetworkItemView(riserViewData);
        }

        private IRiserView GetRiserLegendView(IRiserViewData riserViewData)
        {
            return new RiserLegendView(riserViewData);
        }

        private IRiserView GetRiserWiringNotes(IRiserViewData riserViewData)
        {
            return new RiserWiringNotesView(riserViewData);
        }
    }
}
