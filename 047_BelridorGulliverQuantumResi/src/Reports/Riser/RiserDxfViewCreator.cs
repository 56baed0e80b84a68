/*
 * Chooses the DXF view class for each riser view type and builds it. Because each view draws
 * itself in its constructor, the returned view already holds its DXF entities.
 */
using System.Linq;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Represents riser dxf view creator.
    /// </summary>
    public class RiserDxfViewCreator : IRiserViewCreator
    {
        /// <summary>
        /// Gets the riser view.
        /// </summary>
        public IRiserView GetRiserView(IRiserViewData riserViewData)
        {
            var viewType = riserViewData.ViewType;
            // Types with no case here fall through to the null return, so callers must handle a
            // missing view.
            switch (viewType)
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
            }

            return null;
        }

        private IRiserView GetRiserMainView(IRiserViewData riserViewData)
        {
            return new RiserDxfMainView(riserViewData);
        }

        private IRiserView GetRiserGridView(IRiserViewData riserViewData)
        {
            return new RiserDxfGridView(riserViewData);
        }

        private IRiserView GetRiserGroupPanelView(IRiserViewData riserViewData)
        {
            return new RiserDxfGroupPanelView(riserViewData);
        }

        private IRiserView GetRiserPanelView(IRiserViewData riserViewData)
        {
            return new RiserDxfPanelView(riserViewData);
        }

        private IRiserView GetRiserDeviceView(IRiserViewData riserViewData)
        {
            return new RiserDxfDeviceView(riserViewData);
        }

        /// <summary>
        /// Network entries that have child views are drawn as a panel (text and border), rather
        /// than as a single device symbol.
        /// </summary>
        private IRiserView GetRiserNetworkView(IRiserViewData riserViewData)
        {
            if (riserViewData.ChildViewData.Any())
            {
                return new RiserDxfPanelView(riserViewData);
            }
            return new RiserDxfNetworkItemView(riserViewData);
        }

        private IRiserView GetRiserLegendView(IRiserViewData riserViewData)
        {
            return new RiserDxfLegendView(riserViewData);
        }

        private IRiserView GetRiserWiringNotes(IRiserViewData riserViewData)
        {
            return new RiserDxfWiringNotes(riserViewData);
        }
    }
}
