/*
 * Turns the devices of one floor and riser into a tree of riser view data: a group panel holding
 * processors, their wired links, the areas on each link and the devices in each area. The main
 * method first walks the actual links grouped by owning processor, then adds processors that own
 * no drawn link, and finally gathers whatever was not placed into a last link-less section of area
 * panels. Device lists in the shared DevicesData are consumed as they are drawn, so later passes
 * see only the leftovers. Three dictionaries remember the first panel drawn for each area, so that
 * leftovers join that panel instead of starting a new one.
 */
using Configuration = Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Fills the riser group panel so that links are grouped by area, and merges all warehouse
    /// areas into one area for the link-less section.
    /// </summary>
    public class RiserLinkGroupByAreaViewDataCreator : RiserReportDataCreatorBase
    {
        /// <summary>
        /// Creates Floor Level ViewData.
        /// </summary>
        public override IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
        {
            uint floorId = floor.Id;
            // A missing riser is passed on to the processor and wired device helpers as id 0.
            uint riserId = riser == null ? 0 : riser.Id;

            DevicesData devicesData = GetDevicesData(floor, riser);

            // A flat working list of processors; each is removed once drawn, so what remains after
            // the link pass are processors with no drawn link.
            List<ProjectDomainObjectBase> allProcessors = devicesData.Processors.SelectMany(map => map.Value).ToList();

            // These map an area to the first wireless, ancillary and area panel made for it, so
            // later devices of that area are merged there instead of in a new panel.
            Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaWirelessDeviceContainer = new Dictionary<ProjectDomainObjectBase, IRiserViewData>();
            Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaAncillaryDeviceContainer = new Dictionary<ProjectDomainObjectBase, IRiserViewData>();
            Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaContainerData = new Dictionary<ProjectDomainObjectBase, IRiserViewData>();

            // Keeps only actual links in SortOrder and groups them by the Id of the grandparent of
            // the link's owner node, or 0 for ownerless links; groups are drawn in ascending key
            // order, so ownerless links come first.
            var linkAreaDevices = devicesData.LinkConnectedDevices
                                .Where(map => map.Key.LinkConnecitonType == RiserLinkConnectionType.Actual).OrderBy(map => map.Key.SortOrder)
                                .Select(map => new KeyValuePair<Link, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>(((RiserActualLinkData)map.Key).Link, map.Value))
                                .GroupBy(map => !map.Key.LinkInfo.LinkHasOwner ? 0 : ((BindableBase)map.Key.GetOwnerLinkNode().BelridorParent.BelridorParent).Id)
                                .OrderBy(group => group.Key);

            // Root of the returned tree; every processor and link section below becomes a child of
            // it.
            RiserViewData riserReportViewData = new RiserViewData(RiserViewType.GroupPanelView, parentViewData)
            { DrawingConfiguration = floorPlanConfiguration.RiserGroupPanelConfiguration };

            foreach (var ownerGroup in linkAreaDevices)
            {
                // Each owner group gets its own processor slot and links slot under the root.
                GetOwnerAndLinksContainer(riserReportViewData, out RiserViewData processorViewData, out RiserViewData linksContainerViewData);
                IEnumerable<KeyValuePair<Link, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>> ownerLinks = ownerGroup;
                //Create processor container data
                ProjectDomainObjectBase processor = allProcessors.FirstOrDefault(item => item.Id == ownerGroup.Key);
                // A group key that matches no floor processor, such as 0 for ownerless links,
                // draws no processor and keeps its links in SortOrder.
                if (processor != null)
                {
                    AddProcessorViewData(floorId, riserId, processorViewData, processor);
                    // Removing it here keeps the later loop over unlinked processors from drawing
                    // it a second time.
                    allProcessors.Remove(processor);
                    // Under a known processor, links are drawn by link number instead of
                    // SortOrder.
                    ownerLinks = ownerGroup.OrderBy(item => item.Key.GetLinkNumber());
                }

                foreach (var linkAreaDeviceMap in ownerLinks)
                {
                    //Create link container data
                    RiserConnectableContainerViewData linkContainerViewData = new RiserConnectableContainerViewData(RiserViewType.PanelView, linksContainerViewData)
                    { DrawingConfiguration = floorPlanConfiguration.RiserLinkConfiguration };
                    linksContainerViewData.AddChildData(linkContainerViewData);

                    // An area appears once for every link that reaches it, so the same area can
                    // get several panels across links and processors.
                    foreach (var area in linkAreaDeviceMap.Value)
                    {
                        //Create area container data
                        RiserViewData areaContainerViewData = new RiserViewData(RiserViewType.PanelView, linkContainerViewData)
                        { Text = RiserUtility.GetAreaDisplayText(area.Key), DrawingConfiguration = floorPlanConfiguration.RiserAreaConfiguration };
                        linkContainerViewData.AddChildData(areaContainerViewData);

                        //Create wireless devices container data
                        if (devicesData.WirelessDevies.ContainsKey(area.Key))
                        {
                            // Only wireless devices assigned to the current link go in this panel;
                            // the others stay for later links or the link-less section.
                            List<ProjectDomainObjectBase> wirelessDevices = devicesData.WirelessDevies[area.Key].Where(device => device.GetLinksAssignedTo().Contains(linkAreaDeviceMap.Key)).ToList();
                            IRiserViewData wirelessDeviceContainer = GetDeviceContainer(areaContainerViewData, string.Empty, wirelessDevices);
                            areaContainerViewData.AddChildData(wirelessDeviceContainer);

                            //Remove from in-memory collection to avoid duplication.
                            wirelessDevices.ForEach(device => devicesData.WirelessDevies[area.Key].Remove(device));
                            // Dropping the empty entry keeps the area out of the wireless checks
                            // of the link-less section.
                            if (!devicesData.WirelessDevies[area.Key].Any())
                            {
                                devicesData.WirelessDevies.Remove(area.Key);
                            }

                            // Only the first panel is kept, so leftover wireless devices later
                            // join the earliest panel drawn for the area.
                            if (!firstAreaWirelessDeviceContainer.ContainsKey(area.Key))
                            {
                                firstAreaWirelessDeviceContainer[area.Key] = wirelessDeviceContainer;
                            }

                        }

                        // Ancillary panels are made only for areas that still have ancillary model
                        // infos left over from earlier links.
                        if (devicesData.AncillaryModelInfos.ContainsKey(area.Key))
                        {
                            AddConnectedAncillaryDevices(devicesData, firstAreaAncillaryDeviceContainer, area, areaContainerViewData);
                        }

                        // Each call gets its own clone of the connectable panel configuration.
                        AddWiredLinkedDevices(floorId, riserId, areaContainerViewData, linkAreaDeviceMap.Key, area.Value, (Configuration.RiserPanelViewConfiguration)floorPlanConfiguration.RiserLinkConnectablePanelConfiguration.Clone());

                        //Store the first container reference data
                        if(!firstAreaContainerData.ContainsKey(area.Key))
                        {
                            firstAreaContainerData[area.Key] = areaContainerViewData;
                        }
                    }
                }
            }

            // Processors no link group matched are still drawn, with no links under them.
            foreach (ProjectDomainObjectBase otherProcessor in allProcessors)
            {
                GetOwnerAndLinksContainer(riserReportViewData, out RiserViewData processorViewData, out _);

                //Create processor container data
                AddProcessorViewData(floorId, riserId, processorViewData, otherProcessor);
            }

            // Area panels for devices not yet drawn, collected here and hung under one shared link
            // at the end.
            List<IRiserViewData> areaContainers = new List<IRiserViewData>();
            //Create Warehouse section containers
            foreach (ProjectDomainObjectBase area in devicesData.Areas)
            {
                // Areas with nothing left to draw are skipped, so the section only lists areas
                // that still have something.
                if (devicesData.HasUnconnectedOrWirelessDevices(area))
                {
                    RiserViewData containerViewData = new RiserViewData(RiserViewType.PanelView, riserReportViewData)
                    { DrawingConfiguration = floorPlanConfiguration.RiserAreaConfiguration, Text = RiserUtility.GetAreaDisplayText(area) };

                    if (devicesData.HasWirelessDevices(area))
                    {
                        // If the area already had a wireless panel on a link, leftover wireless
                        // devices are appended to it and nothing is added to this panel.
                        if (firstAreaWirelessDeviceContainer.ContainsKey(area))
                        {
                            AddDevicesInContainerViewData(firstAreaWirelessDeviceContainer[area], devicesData.WirelessDevies[area]);
                        }
                        else
                        {
                            IRiserViewData wirelessContainer = GetDeviceContainer(containerViewData, string.Empty, devicesData.WirelessDevies[area]);
                            containerViewData.AddChildData(wirelessContainer);
                        }
                    }

                    if (devicesData.HasLimelightDevices(area))
                    {
                        // Limelight devices get a Limelight annotation and the connectable panel
                        // configuration in place of the device panel configuration.
                        var viewData = GetContainerAndAddDevices(area, containerViewData, firstAreaWirelessDeviceContainer, firstAreaContainerData, devicesData.LimelightDevices[area]);
                        viewData.AnnotationData = RiserConnectedItemAnnotationData.GetAnnotationData(LinkConnection.Limelight,
                                                                                                    (Configuration.RiserPanelViewConfiguration)floorPlanConfiguration.RiserDevicePanelConfiguration);
                        viewData.DrawingConfiguration = floorPlanConfiguration.RiserLinkConnectablePanelConfiguration;
                    }

                    // Null marks a missing list, and the helpers receive null for that kind of
                    // device.
                    IList<ProjectDomainObjectBase> ancillaryDevices = devicesData.HasAncillaryDevices(area) ? devicesData.AncillaryDevices[area] : null;
                    IList<ModelInfo> ancillaryDevicesMI = devicesData.HasAncillaryModelInfos(area) ? devicesData.AncillaryModelInfos[area] : null;

                    if (ancillaryDevices != null || ancillaryDevicesMI != null)
                    {
                        // Leftover ancillary items go into the area's first ancillary panel if one
                        // was drawn on a link; otherwise they get a new panel.
                        if (firstAreaAncillaryDeviceContainer.ContainsKey(area))
                        {
                            AddUpdateDevicesInContainerViewData(firstAreaAncillaryDeviceContainer[area], ancillaryDevices, ancillaryDevicesMI);
                        }
                        else
                        {
                            GetContainerAndAddDevices(area, containerViewData, firstAreaWirelessDeviceContainer, firstAreaContainerData, ancillaryDevices, ancillaryDevicesMI);
                        }
                    }

                    if (devicesData.HasWiredDevices(area))
                    {
                        GetContainerAndAddDevices(area, containerViewData, firstAreaWirelessDeviceContainer, firstAreaContainerData, devicesData.WiredDevices[area]);
                    }

                    // Helpers may place panels under an area panel drawn on a link, leaving this
                    // one empty; empty panels are dropped.
                    if (containerViewData.ChildViewData.Any())
                    {
                        areaContainers.Add(containerViewData);
                    }
                }
            }

            if (areaContainers.Any())
            {
                // The link-less section gets its own processor and links slot; the extra argument
                // 0 is passed to the helper for this slot only.
                GetOwnerAndLinksContainer(riserReportViewData, out RiserViewData processorViewData, out RiserViewData linksContainerViewData, 0);
                //Create link container data
                RiserViewData linkContainerViewData = new RiserViewData(RiserViewType.PanelView, linksContainerViewData)
                { DrawingConfiguration = floorPlanConfiguration.RiserLinkConfiguration };
                linksContainerViewData.AddChildData(linkContainerViewData);
                // All link-less area panels share this single link panel, which is a plain
                // RiserViewData, not a connectable one.
                linkContainerViewData.AddChildDataRange(areaContainers.ToArray());
            }

            return riserReportViewData;
        }

        /// <summary>
        /// Places, inside an area on a link, the ancillary model infos that belong to devices of
        /// that area, and takes them out of the area's leftover list.
        /// </summary>
        private void AddConnectedAncillaryDevices(DevicesData devicesData, Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaAncillaryDeviceContainer,
                                                    KeyValuePair<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> area, RiserViewData areaContainerViewData)
        {
            RiserViewData containerViewData = new RiserViewData(RiserViewType.PanelView, areaContainerViewData)
            { DrawingConfiguration = floorPlanConfiguration.RiserDevicePanelConfiguration };
            // The panel is attached, and recorded as the area's first ancillary panel, even if no
            // model info ends up in it.
            areaContainerViewData.AddChildData(containerViewData);

            //Store the first container reference data
            if (!firstAreaAncillaryDeviceContainer.ContainsKey(area.Key))
            {
                firstAreaAncillaryDeviceContainer[area.Key] = containerViewData;
            }

            List<ModelInfo> ancillaryDevicesMI = new List<ModelInfo>();
            // Collects the fan coil unit controllers chosen by thermostats that have an HVAC
            // controller, plus the ELCD model infos of emergency Pegasus N3 enclosures and
            // emergency smart lamps on this area.
            var connectedAncillaryMI = area.Value.OfType<ControlStation>().SelectMany(cs => cs.ObservableControlStationDevices)
                                                 .Where(csd => csd.DoesHVACControllerExistsForThermostat(DeviceClass.CatalogThermostat))
                                                 .Select(thermostat => thermostat.SelectedFanCoilUnitController).ToList();

            connectedAncillaryMI.AddRange(area.Value.OfType<Enclosure>().Where(enclosure => enclosure.ModelInfo.IsPegasusN3Device() && enclosure.IsEmergency)
                                                 .Select(en => en.ELCDModelInfo).ToList());

            connectedAncillaryMI.AddRange(area.Value.OfType<SmartLamp>().Where(smartlamp => smartlamp.IsEmergency).Select(en => en.ELCDModelInfo));

            foreach (ModelInfo ancillaryModelInfo in connectedAncillaryMI)
            {
                // Matching uses Equals and takes one entry per connected device: with leftovers
                // [A, A, B] and connected [A], the panel gets one A and [A, B] stay for the
                // link-less section.
                ModelInfo firstAreaMI = devicesData.AncillaryModelInfos[area.Key].FirstOrDefault(model => model.Equals(ancillaryModelInfo));

                if (firstAreaMI != null)
                {
                    ancillaryDevicesMI.Add(firstAreaMI);
                }

                devicesData.AncillaryModelInfos[area.Key].Remove(firstAreaMI);
            }

            if (ancillaryDevicesMI.Any())
            {
                //Create Customer ELCD Driver container data
                AddDevicesInContainerViewData(containerViewData, ancillaryDevicesModelInfo: ancillaryDevicesMI);
            }

            // Drops the area once all its ancillary model infos are placed, so the link-less
            // section no longer sees ancillary items for it.
            if (!devicesData.AncillaryModelInfos[area.Key].Any())
            {
                devicesData.AncillaryModelInfos.Remove(area.Key);
            }
        }
    
        /// <summary>
        /// Makes a device panel and chooses where to hang it, so an area's link-less devices sit
        /// near its panels drawn on links; returns the panel so callers can set annotation and
        /// drawing options.
        /// </summary>
        private RiserViewData GetContainerAndAddDevices(ProjectDomainObjectBase areaGDO, RiserViewData parentContainer,
                                    Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaWirelessContainer,
                                    Dictionary<ProjectDomainObjectBase, IRiserViewData> firstAreaContainerData,
                                    IEnumerable<ProjectDomainObjectBase> devices, IEnumerable<ModelInfo> ancillaryDevicesModelInfo = null)
        {
            RiserViewData containerViewData = new RiserViewData(RiserViewType.PanelView, parentContainer)
            { DrawingConfiguration = floorPlanConfiguration.RiserDevicePanelConfiguration };

            //Add containers into same area
            if (firstAreaContainerData.ContainsKey(areaGDO))
            {
                //Need to create only one container for wired/ancillary devices if the container has wireless devices or limelights. 
                //Existing container is needed to add links.
                if (firstAreaContainerData[areaGDO].ChildViewData.Any() && firstAreaContainerData[areaGDO].ChildViewData.Last() is IRiserConnectedItem)
                {
                    firstAreaContainerData[areaGDO].AddChildData(containerViewData, firstAreaContainerData[areaGDO].ChildViewData.Count() - 1);
                }
            }
            //Add containers after wireless container
            else if (firstAreaWirelessContainer.ContainsKey(areaGDO))
            {
                // Without an area panel recorded, the new panel becomes a sibling of the area's
                // first wireless panel.
                firstAreaWirelessContainer[areaGDO].ParentViewData.AddChildData(containerViewData);
            }
            else
            {
                // Only areas never drawn on a link get the panel inside the link-less area panel
                // passed in.
                parentContainer.AddChildData(containerViewData);
            }

            // Devices are added after the panel is attached, whichever parent was chosen.
            AddDevicesInContainerViewData(containerViewData, devices, ancillaryDevicesModelInfo);

            return containerViewData;
        }

        /// <summary>
        /// Only the first warehouse area is added to the area list; devices, interfaces and drivers
        /// from every warehouse area are all filed under it, so they show as one area.
        /// </summary>
        protected override void PopulateWareHouseAreaDevices(DevicesData devicesData, IEnumerable<Area> warehouseAreas)
        {
            //Add warhouse area to area list
            if (warehouseAreas.Any())
            {
                Area area = warehouseAreas.First();
                devicesData.Areas.Add(area);

                PopulateDevicesData(devicesData, area, warehouseAreas.SelectMany(a => RiserUtility.GetVisibleDevicesForWarehouseArea(a)));
                warehouseAreas.SelectMany(a => a.GetInterfacesAndDrivers()).ForEach(ancillaryMI => devicesData.AddAncillaryModelInfo(area, ancillaryMI));
            }
        }
    }
}
