/*
 * Builds the riser view-data tree for one floor and riser without any area grouping.
 * CreateGroupViewData nests a group panel, a riser panel, one processor panel holding every
 * processor on the floor, and a single container. All non-wired devices and, per link type, all
 * wired devices are placed in that container regardless of area. AddOrUpdateDevice changes how
 * device quantities are counted for this report.
 */
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.CoreInfrastructure;
namespace Belridor.Gulliver.QuantumResi.Reports.Riser;

/// <summary>
/// Create and populate the data required for display
/// </summary>
public class RiserGroupByNoneViewDataCreator : RiserReportDataCreatorBase
{
    #region IRiserViewDataCreator Member

    public override IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
    {
        //based on grouping - create the child view data objects.
        //all visible devices within the floor
        var floorSystemId = floor.Id;
        var riserSystemId = (uint)(riser?.Id ?? 0);
        var devicesData = GetDevicesData(floor, riser);

        //Group view data
        var riserGroupViewData = new RiserViewData(RiserViewType.GroupPanelView, parentViewData)
        {
            DrawingConfiguration = floorPlanConfiguration.RiserCellConfiguration,
        };

        //parent panel view data
        var riserPanelViewData            = new RiserViewData(RiserViewType.PanelView, riserGroupViewData);
        riserGroupViewData.AddChildData(riserPanelViewData);

        var processorPanelViewData        = new RiserViewData(RiserViewType.PanelView, riserPanelViewData) { DrawingConfiguration = floorPlanConfiguration.RiserTypicalLinkProcessorPanelConfiguration };
        var linkConnectableContainerData  = new RiserViewData(RiserViewType.PanelView, riserPanelViewData);
        riserPanelViewData.AddChildDataRange([processorPanelViewData, linkConnectableContainerData]);

        var childData                     = new RiserViewData(RiserViewType.PanelView, linkConnectableContainerData) { DrawingConfiguration = floorPlanConfiguration.RiserLinkConnectableContainerConfigurationGroupByNone };
        linkConnectableContainerData.AddChildData(childData);

        // This flattens the per-area processor lists, so the processors of all areas land in the
        // one processor panel.
        foreach (var processor in devicesData.Processors.SelectMany(map => map.Value))
        {
            AddProcessorViewData(floorSystemId, riserSystemId, processorPanelViewData, processor);
        }

        // No area is given here because the single container stands for the whole floor.
        AddNonWiredLinkedDevices(devicesData, childData, null);

        // Keyed only by link type, so the device lists of all areas and of all source keys sharing
        // a link type are concatenated. For example, area X with 2 devices and area Y with 3
        // devices on one link type give one list of five.
        IDictionary<LinkType, IList<ProjectDomainObjectBase>> linkConnectedDevices = new Dictionary<LinkType, IList<ProjectDomainObjectBase>>();
        devicesData.LinkConnectedDevices.ForEach(kvp =>
        {
            var linkType = kvp.Key.LinkType;
            kvp.Value.ForEach(areaDeviceMap =>
            {
                if (!linkConnectedDevices.ContainsKey(linkType))
                {
                    linkConnectedDevices[linkType] = new List<ProjectDomainObjectBase>();
                }
                areaDeviceMap.Value.ForEach(device =>
                {
                    linkConnectedDevices[linkType].Add(device);
                });
            });
        });


        foreach (var linkEnabledDevice in linkConnectedDevices)
        {
            // There is one call per link type, and each gets the result of Clone on the
            // group-by-none panel configuration rather than the shared object.
            AddWiredLinkedDevices(floorSystemId,
                                  riserSystemId,
                                  childData,
                                  linkEnabledDevice.Key,
                                  linkEnabledDevice.Value,
                                  (RiserPanelViewConfiguration)floorPlanConfiguration.RiserLinkConnectablePanelConfigurationByNone.Clone());
        }

        return riserGroupViewData;
    }
    #endregion

    /// <summary>
    /// Add or update the location qty for a device
    /// </summary>
    /// <param name="dxfDeviceItems"></param>
    /// <param name="dxfDevice"></param>
    protected override void AddOrUpdateDevice(List<DeviceLocationControlIntentItem> dxfDeviceItems, DeviceLocationControlIntentItem dxfDevice)
    {
        //The Qty should reflect the warehouse or model qty - so this behaves differently than other Riser reports
        if (dxfDevice.DomainObject is not null)
        {
            // The quantity comes from the MultiplierCount of the Area ancestor of the domain
            // object. This relies on the domain object being a DomainObjectBase that has an Area
            // ancestor; otherwise the cast or the member access throws.
            AddOrUpdateDevice(dxfDeviceItems, dxfDevice, ((Area)(((DomainObjectBase)dxfDevice.DomainObject).GetAncestorObject(ObjectType.Area))).MultiplierCount);
        }
        else
        {
            // Items without a domain object keep the base class's quantity handling.
            base.AddOrUpdateDevice(dxfDeviceItems, dxfDevice);
        }
    }
}
