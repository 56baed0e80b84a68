/*
 * Captures a panel and what is exported with it: kind flags, one EnclosureDeviceDTO per child
 * device, its associated template, its floor-plan placement and processor network settings.
 * Conversion nests further, since each device may carry a SensorBaseDTO and the graphical
 * enclosure carries a full GraphicalSheetDTO of its parent sheet. GraphicalEnclosureDTO pairs a
 * placement point with that sheet copy.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    public class EnclosureDTO : AsBuiltDomainObjectsBaseDTO
    {

        public EnclosureDTO() { }

        public EnclosureDTO(Enclosure enclosure) : base(enclosure.ObjectType, enclosure.Id, enclosure.Name)
        {
            IsProcessor = enclosure.IsProcessor;
            IsContainerPanel = enclosure.IsContainerPanel;
            IsQSDinRailPanel = enclosure.IsQSDinRailPanel;
            if (enclosure.GetEnclosureDevices().Any())
            {
                // Only the first device's visible TLinkNode is examined. The flag is true when
                // that node's grandparent is a TLinkNode of type Link, and stays false for an
                // empty panel or when no node is found.
                TLinkNode parentTLink = enclosure.GetEnclosureDevices()[0].GetVisibleTLinkNodeForDevice();
                IsDinRailPanelOnTtap = parentTLink != null && parentTLink.BelridorParent.BelridorParent is TLinkNode tLink && tLink.TLinkNodeType == TLinkNodeType.Link;
            }
            IsStandAlone = AsBuiltUtility.IsStandaloneDevice(enclosure);
            ModelInfoId = enclosure.ModelInfo.Id;
            EnclosureDevices = new List<EnclosureDeviceDTO>();
            foreach (var childDevice in enclosure.GetEnclosureDevices())
            {
                EnclosureDevices.Add(new EnclosureDeviceDTO(childDevice));
            }
            if (enclosure.AssociatedTemplate != null)
            {
                // Built with the constructor only, so the template's Parameters list stays null
                // here because SetParameters is not called.
                AssociatedTemplate = new DeviceTemplateReadOnlyDTO(enclosure.AssociatedTemplate);
            }
            if (enclosure.DefaultAssignedGraphicalObject != null)
            {
                // The direct cast throws InvalidCastException if the default graphical object is
                // anything but a GraphicalEnclosure.
                var associatedGraphicalEnclosure = (GraphicalEnclosure)enclosure.DefaultAssignedGraphicalObject;
                GraphicalEnclosure = new GraphicalEnclosureDTO(associatedGraphicalEnclosure);
            }
            ChildProcessorsCount = enclosure.GetChildProcessors().Count;
            // BACnet state comes from the first child processor alone. The project-wide network
            // flag is read only when a processor exists, so both stay false on a panel without
            // processors.
            if (ChildProcessorsCount>0)
            {
                IsBACnetEnabled = enclosure.GetChildProcessors()[0].IsBACnetEnabled;
                IsNetworkByBelridor =  Project.Fetch().IsNetworkByBelridor;
            }
        }
        public bool IsDinRailPanelOnTtap { get; set; }
        public bool IsContainerPanel { get; set; }
        public DeviceTemplateReadOnlyDTO AssociatedTemplate { get; set; }
        public bool IsQSDinRailPanel { get; set; }
        public UInt32 ModelInfoId { get; set; }
        public List<EnclosureDeviceDTO> EnclosureDevices { get; set; }
        public bool IsBACnetEnabled { get; set; }
        public int ChildProcessorsCount { get; set; }
        public bool IsNetworkByBelridor { get; set; }
        public GraphicalEnclosureDTO GraphicalEnclosure { get; set; }
        public bool IsStandAlone { get; set; }
        public DeviceConnectionInfo ConnectionOwnerInfo { get; set; }
        public bool IsProcessor { get; set; }
    }

    public class GraphicalEnclosureDTO : AsBuiltDomainObjectsBaseDTO
    {
        public GraphicalEnclosureDTO() { }
        public GraphicalEnclosureDTO(GraphicalEnclosure graphicalEnclosure) : base(graphicalEnclosure.ObjectType, graphicalEnclosure.Id, graphicalEnclosure.Name)
        {
            // The parent must be a GraphicalSheet. Otherwise the as-cast yields null and
            // GraphicalSheetDTO reads its members at once.
            var sheetParent = graphicalEnclosure.BelridorParent as GraphicalSheet;
            GraphicalSheet = new GraphicalSheetDTO(sheetParent);
            DrawingData = (SinglePointData)graphicalEnclosure.DrawingData;
        }
        public GraphicalSheetDTO GraphicalSheet { get; set; }
        public SinglePointData DrawingData { get; set; }
    }
}
