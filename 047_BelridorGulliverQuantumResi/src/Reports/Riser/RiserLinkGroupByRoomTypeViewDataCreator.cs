/*
 * Builds the riser view tree for one floor, with rooms grouped by the area template they use. Each
 * device map from the base class is regrouped into room type, then area, then items. For each room
 * type a panel is filled with wireless, Limelight, ancillary, wired and link-connected device
 * panels, while processors all go to one shared processor panel. GetDevicesByQuantityAndAsRequired
 * turns the per-area lists into one entry per device with a flag saying whether every area agrees
 * on its quantity. CreateAndAddDevicesData uses that flag to show a quantity or leave it empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Riser data creator that lays out devices and processors per room type instead of per
    /// individual room.
    /// </summary>
    public class RiserLinkGroupByRoomTypeViewDataCreator : RiserReportDataCreatorBase
    {
        /// <summary>
        /// Returns the group panel at the root of the tree. Room type panels with no child panels
        /// are dropped, so a floor with no devices still returns the group panel and its empty
        /// containers.
        /// </summary>
        public override IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
        {
            var projectId = floor.Id;
            // A null riser, or a riser whose Id is null, gives riserId 0.
            var riserId = (uint?)riser?.Id ?? 0;
            var devicesData = GetDevicesData(floor, riser);

            // Each of these maps goes from room type to a map from area to that area's items. Room
            // type is 0 for every area without a template, so all such areas share one group.
            var processors = devicesData.Processors.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));
            var wirelessDevices = devicesData.WirelessDevies.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));
            var limelightDevices = devicesData.LimelightDevices.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));
            var ancillaryDevices = devicesData.AncillaryDevices.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));
            var ancillaryModelInfos = devicesData.AncillaryModelInfos.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));
            var wiredDevices = devicesData.WiredDevices.GroupBy(item => GetRoomType(item.Key)).ToDictionary(item => item.Key, item => item.ToDictionary(innerItem => innerItem.Key, innerItem => innerItem.Value));

            // Nested as room type, then link type, then area, then devices. Links of the same link
            // type in the same room type are merged, and their devices are appended to the same
            // per-area list.
            IDictionary<uint, IDictionary<LinkType, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>> linkConnectedDevices = new Dictionary<uint, IDictionary<LinkType, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>>();

            devicesData.LinkConnectedDevices.ForEach(kvp =>
            {
                var linkType = kvp.Key.LinkType;
                kvp.Value.ForEach(areaDeviceMap =>
                {
                    var roomType = GetRoomType(areaDeviceMap.Key);
                    if (!linkConnectedDevices.ContainsKey(roomType))
                    {
                        linkConnectedDevices[roomType] = new Dictionary<LinkType, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>();
                    }

                    if (!linkConnectedDevices[roomType].ContainsKey(linkType))
                    {
                        linkConnectedDevices[roomType][linkType] = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
                    }

                    if (!linkConnectedDevices[roomType][linkType].ContainsKey(areaDeviceMap.Key))
                    {
                        linkConnectedDevices[roomType][linkType][areaDeviceMap.Key] = new List<ProjectDomainObjectBase>();
                    }

                    areaDeviceMap.Value.ForEach(device => linkConnectedDevices[roomType][linkType][areaDeviceMap.Key].Add(device));
                });
            });

            // The tree is group panel, then one panel holding the processor container and the
            // non-connector container. The room type container sits under the non-connector
            // container.
            var riserGroupViewData = new RiserViewData(RiserViewType.GroupPanelView, parentViewData)
            {
                DrawingConfiguration = floorPlanConfiguration.RiserCellConfiguration
            };
            var riserPanelViewData = new RiserViewData(RiserViewType.PanelView, riserGroupViewData);
            riserGroupViewData.AddChildData(riserPanelViewData);

            var processorContainerViewData = new RiserViewData(RiserViewType.PanelView, riserPanelViewData)
            {
                DrawingConfiguration = floorPlanConfiguration.RiserTypicalLinkProcessorPanelConfiguration
            };
            var nonConnectorContainerViewData = new RiserViewData(RiserViewType.PanelView, riserPanelViewData);

            riserPanelViewData.AddChildDataRange(new IRiserViewData[]
            {
                processorContainerViewData,
                nonConnectorContainerViewData
            });

            var roomTypesContainerViewData = new RiserViewData(RiserViewType.PanelView, nonConnectorContainerViewData)
            {
                DrawingConfiguration = floorPlanConfiguration.RiserRoomTypesContainerConfiguration
            };

            nonConnectorContainerViewData.AddChildData(roomTypesContainerViewData);

            // One pass per room type. Areas are grouped with the same GetRoomType as the device
            // maps, so the room type keys match.
            foreach (var kv in devicesData.Areas.GroupBy(areaGDO => GetRoomType(areaGDO)))
            {
                var roomType = kv.Key;

                // The annotation shows how many rooms this type stands for, taking each area's
                // multiplier into account. For example, template areas with multipliers 1 and 3
                // give a count of 4. Drawn areas (GraphicalArea, as GetDevicesData adds them) carry their multiplier on
                // GraphicalArea and warehouse areas on Area, so they are cast differently.
                var kvMultiplierCount = kv.Sum(area =>
                {
                    var multiplierCount = area.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.GraphicalArea ? ((GraphicalArea)area).MultiplierCount : ((Area)area).MultiplierCount;
                    return multiplierCount;
                });

                var roomTypeViewData = new RiserViewData(RiserViewType.PanelView, roomTypesContainerViewData)
                {
                    DrawingConfiguration = floorPlanConfiguration.RiserAreaConfiguration,
                    AnnotationData = roomType > 0 ? RiserTypicalAreaAnnotationData.GetAnnotationData(AreaTemplate.Fetch(roomType), kvMultiplierCount, ((RiserPanelViewConfiguration)floorPlanConfiguration.RiserAreaConfiguration).Font) : RiserTypicalAreaAnnotationData.GetAnnotationData(RoomType.None, kvMultiplierCount, ((RiserPanelViewConfiguration)floorPlanConfiguration.RiserAreaConfiguration).Font)
                };
                // Processors do not get a room type panel. They are all added to the shared
                // processor container, in room type order.
                if (processors.ContainsKey(roomType))
                {
                    foreach (var processor in processors[roomType].SelectMany(keyValuePair => keyValuePair.Value))
                    {
                        AddProcessorViewData(projectId, riserId, processorContainerViewData, processor);
                    }
                }
                var objConnectedDevices = wirelessDevices.ContainsKey(roomType) ? wirelessDevices[roomType] : null;
                if (objConnectedDevices != null)
                {
                    var devicesGroupedByTotalQuantity = GetDevicesByQuantityAndAsRequired(objConnectedDevices);
                    CreatePanelAndDevicesData(roomTypeViewData, devicesGroupedByTotalQuantity);
                }
                // Limelight devices get their own panel, which is then restyled with the
                // link-connectable configuration and a Limelight connection annotation. The
                // returned panel is null only when no device entries came back.
                if (limelightDevices.ContainsKey(roomType))
                {
                    var devicesGroupedByTotalQuantity = GetDevicesByQuantityAndAsRequired(limelightDevices[roomType]);
                    var roomTypeDeviceViewData = CreatePanelAndDevicesData(roomTypeViewData, devicesGroupedByTotalQuantity);
                    if (roomTypeDeviceViewData != null)
                    {
                        roomTypeDeviceViewData.DrawingConfiguration = floorPlanConfiguration.RiserLinkConnectablePanelConfiguration;
                        roomTypeDeviceViewData.AnnotationData = RiserConnectedItemAnnotationData.GetAnnotationData((ConnectionType)LinkConnection.Limelight, (RiserPanelViewConfiguration)floorPlanConfiguration.RiserDevicePanelConfiguration);
                    }
                }

                var objAncillaryDevices = ancillaryDevices.ContainsKey(roomType) ? ancillaryDevices[roomType] : null;
                var objAncillaryModelInfos = ancillaryModelInfos.ContainsKey(roomType) ? ancillaryModelInfos[roomType] : null;
                // Ancillary devices and ancillary model infos are merged into one panel. Either
                // one alone is enough to create it.
                if (objAncillaryDevices != null || objAncillaryModelInfos != null)
                {
                    var devicesGroupedByTotalQuantity = GetDevicesByQuantityAndAsRequired(objAncillaryDevices, objAncillaryModelInfos);
                    CreatePanelAndDevicesData(roomTypeViewData, devicesGroupedByTotalQuantity);
                }

                if (wiredDevices.ContainsKey(roomType))
                {
                    var devicesGroupedByTotalQuantity = GetDevicesByQuantityAndAsRequired(wiredDevices[roomType]);
                    CreatePanelAndDevicesData(roomTypeViewData, devicesGroupedByTotalQuantity);
                }

                if (linkConnectedDevices.ContainsKey(roomType))
                {
                    foreach (var linkTypeMap in linkConnectedDevices[roomType])
                    {
                        // The helper empties the per-area map it is given, so these grouped
                        // dictionaries can be read only once per call.
                        var devicesGroupedByTotalQuantity = GetDevicesByQuantityAndAsRequired(linkTypeMap.Value);
                        if (devicesGroupedByTotalQuantity.Any())
                        {
                            // Each link type gets its own container, and each container receives a
                            // freshly cloned panel configuration instead of the shared instance.
                            var deviceConatinerViewData = GetContainerForWiredLinkedDevices(projectId, riserId, roomTypeViewData, linkTypeMap.Key, (RiserPanelViewConfiguration)((ICloneable)floorPlanConfiguration.RiserTypicalLinkDevicePanelConfiguration).Clone());

                            CreateAndAddDevicesData(devicesGroupedByTotalQuantity, deviceConatinerViewData);
                        }
                    }
                }

                // Only room types that produced at least one device panel are added to the
                // container.
                if (roomTypeViewData.ChildViewData.Any())
                {
                    roomTypesContainerViewData.AddChildData(roomTypeViewData);
                }
            }

            return riserGroupViewData;
        }

        /// <summary>
        /// Applies InitializeForEmptyAreas to the base data before it is grouped by room type.
        /// </summary>
        protected override DevicesData GetDevicesData(Area floor, DomainObjects.Riser riser)
        {
            var devicesData = base.GetDevicesData(floor, riser);
            devicesData.InitializeForEmptyAreas();
            return devicesData;
        }

        /// <summary>
        /// Gives the Id of the area's template, or 0 when its AssociatedAreaTemplate is not a
        /// template. Drawn areas (GraphicalArea) are resolved to their associated Area first.
        /// </summary>
        private uint GetRoomType(ProjectDomainObjectBase area)
        {
            var areaGDO = area.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.GraphicalArea ? ((GraphicalArea)area).AssociatedDomainObject : (Area)area;

            if (!areaGDO.AssociatedAreaTemplate.IsTemplate)
            {
                return 0;
            }

            return areaGDO.AssociatedAreaTemplate.Id;
        }

        /// <summary>
        /// Maps each distinct device to true when every area in the input holds it with the same
        /// quantity. Both input dictionaries are emptied as they are read.
        /// </summary>
        private Dictionary<DeviceLocationControlIntentItem, bool> GetDevicesByQuantityAndAsRequired(IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> areaDevicesMap, IDictionary<ProjectDomainObjectBase, IList<ModelInfo>> ancillaryModelInfos = null)
        {
            IDictionary<ProjectDomainObjectBase, IList<DeviceLocationControlIntentItem>> devicesGroupedByAreaQuantity = new Dictionary<ProjectDomainObjectBase, IList<DeviceLocationControlIntentItem>>();
            var totalAreas = new List<ProjectDomainObjectBase>();
            if (areaDevicesMap != null)
            {
                // The areas that count toward "every area" are the keys of both maps, and each
                // area is counted once through Distinct.
                totalAreas.AddRange(areaDevicesMap.Keys);
                // Iterates over a copied key list, because entries are removed from areaDevicesMap
                // inside the loop.
                foreach (var areaGDO in areaDevicesMap.Keys.ToList())
                {
                    // An area present in both maps has its devices and model infos grouped
                    // together. Its model-info entry is then removed, so the next block only sees
                    // areas that have model infos alone.
                    if (ancillaryModelInfos != null && ancillaryModelInfos.ContainsKey(areaGDO))
                    {
                        devicesGroupedByAreaQuantity[areaGDO] = GetDevicesGroupedByQuantity(areaDevicesMap[areaGDO], ancillaryModelInfos[areaGDO]);
                        ancillaryModelInfos.Remove(areaGDO);
                    }
                    else
                    {
                        devicesGroupedByAreaQuantity[areaGDO] = GetDevicesGroupedByQuantity(areaDevicesMap[areaGDO]);
                    }
                    areaDevicesMap.Remove(areaGDO);
                }
            }

            if (ancillaryModelInfos != null)
            {
                totalAreas.AddRange(ancillaryModelInfos.Keys);
                ancillaryModelInfos.ForEach(areaModelInfo =>
                {
                    if (!devicesGroupedByAreaQuantity.ContainsKey(areaModelInfo.Key))
                    {
                        devicesGroupedByAreaQuantity[areaModelInfo.Key] = GetDevicesGroupedByQuantity(null, ancillaryModelInfos[areaModelInfo.Key]);
                    }
                    else
                    {
                        GetDevicesGroupedByQuantity(null, ancillaryModelInfos[areaModelInfo.Key]).ForEach(item =>
                        {
                            devicesGroupedByAreaQuantity[areaModelInfo.Key].Add(item);
                        });
                    }
                });
            }

            // The counter is keyed by the first instance seen of each device, found by Equals. A
            // later area adds 1 only when its quantity matches that first instance's quantity.
            var devices = new Dictionary<DeviceLocationControlIntentItem, int>();
            foreach (var areaGDO in devicesGroupedByAreaQuantity.Keys)
            {
                foreach (var device in devicesGroupedByAreaQuantity[areaGDO])
                {
                    var sameDevice = devices.Keys.FirstOrDefault(item => item.Equals(device));
                    if (sameDevice != null)
                    {
                        if (sameDevice.Quantity == device.Quantity)
                        {
                            devices[sameDevice] += 1;
                        }
                    }
                    else
                    {
                        devices[device] = 1;
                    }
                }
            }

            // For example, three areas each holding 2 of the same device count to 3, which equals
            // 3 areas, so the result is true. If one area holds 1 instead, the count is 2 and the
            // result is false. A device missing from one area also gives false.
            return devices.ToDictionary(item => item.Key, item => item.Value == totalAreas.Distinct().Count());
        }

        /// <summary>
        /// Returns null when the map is empty. Otherwise it returns the new device panel, which is
        /// attached to the room type only if it received children.
        /// </summary>
        private RiserViewData CreatePanelAndDevicesData(RiserViewData roomTypeViewData, Dictionary<DeviceLocationControlIntentItem, bool> deviceQuantityMap)
        {
            RiserViewData deviceContainerViewData = null;
            if (deviceQuantityMap.Any())
            {
                deviceContainerViewData = new RiserViewData(RiserViewType.PanelView, roomTypeViewData)
                {
                    DrawingConfiguration = floorPlanConfiguration.RiserDevicePanelConfiguration
                };
                CreateAndAddDevicesData(deviceQuantityMap, deviceContainerViewData);
                if (deviceContainerViewData.ChildViewData.Any())
                {
                    roomTypeViewData.AddChildData(deviceContainerViewData);
                }
            }
            return deviceContainerViewData;
        }

        private void CreateAndAddDevicesData(Dictionary<DeviceLocationControlIntentItem, bool> deviceQuantityMap, RiserViewData deviceContainerViewData)
        {
            // The quantity is set only for devices whose quantity is the same in every area.
            // Otherwise it is null, so the device is drawn with no quantity.
            int? objTotalQuanity = null;
            foreach (var keyValuePair in deviceQuantityMap)
            {
                objTotalQuanity = keyValuePair.Value ? keyValuePair.Key.Quantity : new int?();
                var deviceViewData = GetRiserDeviceViewData(keyValuePair.Key, deviceContainerViewData, objTotalQuanity);
                deviceViewData.DrawingConfiguration = floorPlanConfiguration.RiserDeviceConfiguration;
                deviceContainerViewData.AddChildData(deviceViewData);
            }
        }
    }
}
