/*
 * Builds the riser view tree for one floor and riser under a group-panel root. Device data is
 * fetched once, and a flat list of processors is copied from it. Non-wired devices go into a
 * nested panel first. Wired links are then grouped by owning processor, and each processor found
 * is added with its links and removed from the list. Processors still left in the list are added
 * last without links.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserLinkGroupByNoneViewDataCreator : RiserReportDataCreatorBase
    {
        public override IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
        {
            uint floorID = floor.Id;
            // A null riser gives riser ID 0.
            uint riserID = (uint)(riser?.Id ?? 0);
            DevicesData deviceData = GetDevicesData(floor, riser);
            // Flattens every processor list into a new list, so the removals below change only
            // this list and never deviceData.
            var processormap = deviceData.Processors.SelectMany(map => map.Value).ToList();
            //root riser view data
            RiserViewData root = new RiserViewData(RiserViewType.GroupPanelView, parentViewData)
                {
                    DrawingConfiguration = floorPlanConfiguration.RiserGroupPanelConfiguration
                };
            // View for linked, wireless, non-controllable and additional devices
            if (deviceData.WirelessDevies.Any()
                || deviceData.WiredDevices.Any()
                || deviceData.AncillaryDevices.Any()
                || deviceData.AncillaryModelInfos.Any()
                || deviceData.LimelightDevices.Any())
            {
                RiserViewData linkedView      = new RiserViewData(RiserViewType.PanelView, root);
                root.AddChildData(linkedView);
                // The wireless view is added as the second of two panel children of linkedView,
                // after an empty panel, and only it receives the non-wired devices.
                RiserViewData wirelessView     = new RiserViewData(RiserViewType.PanelView, linkedView);
                linkedView.AddChildDataRange(
                    new RiserViewData(RiserViewType.PanelView, linkedView),
                    wirelessView);
                AddNonWiredLinkedDevices(deviceData, wirelessView);
            }
            //Wired; grouped by Processors
            var ownerGroups = deviceData.LinkConnectedDevices
                                    .Where(map => map.Key.LinkConnecitonType == RiserLinkConnectionType.Actual)
                                    .OrderBy(map => map.Key.SortOrder)
                                    .GroupBy(map => {
                                        // Only links of connection type Actual reach here, which
                                        // is what the casts to RiserActualLinkData rely on.
                                        uint processorId = 0U;
                                        Link link = ((RiserActualLinkData)map.Key).Link;
                                        if (link.LinkInfo.LinkHasOwner)
                                        {
                                            // The key is the Id of the owner link node's
                                            // grandparent, which is then looked up among the
                                            // processors. Links without an owner all share key 0,
                                            // so after the ordering by key their group comes
                                            // first.
                                            processorId = ((DomainObjectBase)link.GetOwnerLinkNode()).BelridorParent.BelridorParent.Id;
                                        }
                                        else //Link has no owner processor
                                        {
                                            processorId = 0;
                                        }
                                        return processorId;
                                    })
                                    .OrderBy(group => group.Key);
            foreach (var ownerGroup in ownerGroups)
            {
                // Each owner group gets its own new processor and link containers under root.
                GetOwnerAndLinksContainer(root, out var processorContainer, out var linkContainer);
                // If no processor has the group's key, no processor view is added, and the links
                // keep the SortOrder ordering applied before grouping.
                var processor = processormap.FirstOrDefault(item => item.Id == ownerGroup.Key);
                IEnumerable<KeyValuePair<IRiserLinkData, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>> linkMaps = ownerGroup;
                if (null != processor)
                {
                    AddProcessorViewData(floorID, riserID, processorContainer, processor);
                    processormap.Remove(processor);
                    // When the processor exists, its links are reordered by link number instead.
                    linkMaps = ownerGroup.OrderBy(item => ((RiserActualLinkData)item.Key).Link.GetLinkNumber());
                }
                foreach (var map in linkMaps)
                {
                    Link link = ((RiserActualLinkData)map.Key).Link;
                    // Each link gets its own clone of the by-none panel configuration. Its devices
                    // are all the value lists of its entry in LinkConnectedDevices, flattened into
                    // one list.
                    this.AddWiredLinkedDevices(floorID, riserID, linkContainer, link, deviceData.LinkConnectedDevices[map.Key].SelectMany(map => map.Value).ToList(), (RiserPanelViewConfiguration)floorPlanConfiguration.RiserLinkConnectablePanelConfigurationByNone.Clone());
                }
            }
            // device not connect the route. not link
            foreach (var item in processormap)
            {
                // Each leftover processor gets its own pair of containers, but only the processor
                // container is filled.
                GetOwnerAndLinksContainer(root, out var processorContainer, out var linkContainer);
                AddProcessorViewData(floorID, riserID, processorContainer, item);
            }
            return root;
        }
        protected override void AddOrUpdateDevice(List<DeviceLocationControlIntentItem> dxfDeviceItems, DeviceLocationControlIntentItem dxfDevice)
        {
            if (null != dxfDevice.DomainObject)
            {
                // Passes the multiplier count of the device's enclosing Area to the three-argument
                // overload. Devices with no domain object use the base behaviour instead.
                var area = (Area)dxfDevice.DomainObject.GetAncestorObject(Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
                AddOrUpdateDevice(dxfDeviceItems, dxfDevice, area.MultiplierCount);
            }
            else
            {
                base.AddOrUpdateDevice(dxfDeviceItems, dxfDevice);
            }

            return;
        }

    }
}
