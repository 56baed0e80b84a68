/*
 * Collects the riser report styles: one grid style, plus a style for each panel and item kind,
 * such as cell, link, area, device, processor, network and room-type containers, with separate
 * entries for the ungrouped layout and for DXF riser output. Entries typed
 * RiserPanelViewConfiguration also carry the wrapping flag; the plain RiserViewConfiguration
 * entries do not.
 */
using Newtonsoft.Json;
using System.Drawing;
using Color = System.Drawing.Color;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class RiserReportConfiguration
    {
        public RiserGridViewConfiguration GridConfiguration { get; set; }
        public RiserPanelViewConfiguration CellConfiguration { get; set; }
        /// <summary>
        /// A plain view style, so it has no wrapping flag.
        /// </summary>
        public RiserViewConfiguration GroupPanelConfiguration { get; set; }
        public RiserPanelViewConfiguration LinkConfiguration { get; set; }
        public RiserPanelViewConfiguration AreaConfiguration { get; set; }
        public RiserPanelViewConfiguration LinkConnectableContainerConfigurationGroupByNone { get; set; }
        public RiserPanelViewConfiguration DevicePanelConfiguration { get; set; }
        public RiserPanelViewConfiguration LinkConnectablePanelConfiguration { get; set; }
        public RiserPanelViewConfiguration TypicalLinkDevicePanelConfiguration { get; set; }
        public RiserPanelViewConfiguration DevicePanelConfigurationByNone { get; set; }
        public RiserPanelViewConfiguration LinkConnectablePanelConfigurationByNone { get; set; }
        public RiserViewConfiguration DeviceConfiguration { get; set; }
        public RiserPanelViewConfiguration ProcessorPanelConfiguration { get; set; }
        public RiserViewConfiguration ProcessorConfiguration { get; set; }
        public RiserViewConfiguration DeviceGroupConfiguration { get; set; }
        public RiserPanelViewConfiguration TypicalLinkProcessorPanelConfiguration { get; set; }
        public RiserPanelViewConfiguration RoomTypesContainerConfiguration { get; set; }
        public RiserPanelViewConfiguration NetworkPanelConfiguration { get; set; }
        public RiserViewConfiguration DXFRiserAreaConfiguration { get; set; }
        public RiserViewConfiguration DXFRiserContainerItemConfiguration { get; set; }
        public RiserViewConfiguration DXFRiserDeviceItemConfiguration { get; set; }
        /// <summary>
        /// A System.Drawing colour rather than a WPF brush, so it must be converted before it can
        /// be used as a WPF brush.
        /// </summary>
        public Color RiserModelNumberTextColor { get; set; }
    }
}
