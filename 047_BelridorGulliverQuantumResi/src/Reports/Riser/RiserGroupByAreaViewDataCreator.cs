/*
 * Builds the riser view-data tree for one floor and riser, with devices grouped by area.
 * CreateGroupViewData gets the floor's devices from GetDevicesData and regroups the link-connected
 * devices by link type and then by area. It then nests a group panel, a riser panel, a shared
 * processor panel, and a room-type container that holds one panel per area.
 * PopulateWareHouseAreaDevices overrides the base hook so that all warehouse areas are reported
 * under a single area.
 */
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
namespace Belridor.Gulliver.QuantumResi.Reports.Riser;
public class RiserGroupByAreaViewDataCreator : RiserReportDataCreatorBase
{
    #region IRiserViewDataCreator Member
    public override IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
    {
        //based on grouping - create the child view data objects.
        //all visible devices within the floor
        var floorSystemId = floor.Id;
        // A missing riser maps to system id 0, and that value is passed on to every processor and
        // wired-device call below.
        var riserSystemId = (uint)(riser?.Id ?? 0);
        var devicesData = GetDevicesData(floor, riser);
        // Keyed by link type and then by area, this gives the wired devices of each area on each
        // kind of link.
        IDictionary<LinkType, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>> linkConnectedDevices = new Dictionary<LinkType, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>();

        //Fill linkConnected device dictionary from the floor's devices data
        devicesData.LinkConnectedDevices.ForEach(kvp =>
        {
            // Several source keys can share one LinkType, and their device lists are appended into
            // the same inner dictionary rather than replacing each other. For example, two keys of
            // the same type whose area X holds 2 and 3 devices give X five devices.
            var linkType = kvp.Key.LinkType;
            kvp.Value.ForEach(areaDeviceMap =>
            {
                if (!linkConnectedDevices.ContainsKey(linkType))
                {
                    linkConnectedDevices[linkType] = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
                }
                if (!linkConnectedDevices[linkType].ContainsKey(areaDeviceMap.Key))
                {
                    linkConnectedDevices[linkType][areaDeviceMap.Key] = new List<ProjectDomainObjectBase>();
                }
                areaDeviceMap.Value.ForEach(device =>
                {
                    linkConnectedDevices[linkType][areaDeviceMap.Key].Add(device);
                });
            });
        });

        //Group view data
        var riserGroupViewData = new RiserViewData(RiserViewType.GroupPanelView, parentViewData)
        {
            DrawingConfiguration = floorPlanConfiguration.RiserCellConfiguration,
        };

        //parent panel view data
        var riserPanelViewData            = new RiserViewData(RiserViewType.PanelView, riserGroupViewData);
        riserGroupViewData.AddChildData(riserPanelViewData);

        // Processors of every area are drawn in this single panel beside the area column, not
        // inside their own area panel.
        var processorPanelViewData        = new RiserViewData(RiserViewType.PanelView, riserPanelViewData) { DrawingConfiguration = floorPlanConfiguration.RiserTypicalLinkProcessorPanelConfiguration };
        var typicalLinkColumnViewData     = new RiserViewData(RiserViewType.PanelView, riserPanelViewData);
        riserPanelViewData.AddChildDataRange([processorPanelViewData, typicalLinkColumnViewData]);

        var roomTypeContainerType         = new RiserViewData(RiserViewType.PanelView, typicalLinkColumnViewData) { DrawingConfiguration = floorPlanConfiguration.RiserRoomTypesContainerConfiguration };
        typicalLinkColumnViewData.AddChildData(roomTypeContainerType);

        foreach (var area in devicesData.Areas)
        {
            var areaViewData = new RiserViewData(RiserViewType.PanelView, roomTypeContainerType)
            {
                DrawingConfiguration = floorPlanConfiguration.RiserAreaConfiguration,
                Text = RiserUtility.GetAreaDisplayText(area),
            };

            //Add processors
            if (devicesData.Processors.ContainsKey(area))
            {
                foreach (var processor in devicesData.Processors[area])
                {
                    AddProcessorViewData(floorSystemId, riserSystemId, processorPanelViewData, processor);
                }
            }

            AddNonWiredLinkedDevices(devicesData, areaViewData, area);

            //Link enabled devices - add linkPanel view data based on what linkType is being displayed in given group
            foreach (var areaLinkConnectedDevice in linkConnectedDevices)
            {
                if (areaLinkConnectedDevice.Value.ContainsKey(area))
                {

                    // Each area and link type gets the result of Clone on the typical-link device
                    // panel configuration rather than the shared configuration object.
                    AddWiredLinkedDevices(floorSystemId,
                                          riserSystemId,
                                          areaViewData,
                                          areaLinkConnectedDevice.Key,
                                          areaLinkConnectedDevice.Value[area],
                                          (RiserPanelViewConfiguration)floorPlanConfiguration.RiserTypicalLinkDevicePanelConfiguration.Clone());
                }
            }
            // An area whose panel received no non-wired or wired devices is left out of the
            // container, although its processors still appear in the processor panel.
            if (areaViewData.ChildViewData.Any())
            {
                roomTypeContainerType.AddChildData(areaViewData);
            }
        }

        return riserGroupViewData;
    }
    #endregion

    protected override void PopulateWareHouseAreaDevices(DevicesData devicesData, IEnumerable<Area> warehouseAreas)
    {
        // If there are no warehouse areas, nothing is added.
        if (warehouseAreas.Any())
        {
            // All warehouse areas are collapsed into the first one. For areas A and B, only A
            // joins devicesData.Areas, and the visible devices, interfaces and drivers of both are
            // recorded under A.
            var warehouseArea = warehouseAreas.First();
            devicesData.Areas.Add(warehouseArea);
            PopulateDevicesData(devicesData, warehouseArea, warehouseAreas.SelectMany(a => RiserUtility.GetVisibleDevicesForWarehouseArea(a)));
            warehouseAreas.SelectMany(a => a.GetInterfacesAndDrivers()).ForEach(ancillaryMI => devicesData.AddAncillaryModelInfo(warehouseArea, ancillaryMI));
        }
    }
}
