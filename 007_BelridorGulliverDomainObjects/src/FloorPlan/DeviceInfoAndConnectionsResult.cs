/*
 * Collects everything gathered about one device so it can be kept and restored: its basic details,
 * engravings, button groups, shade groups, connectable items, connections, link connections,
 * power-supply output assignments, remotely assigned zones and remote area associations.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class DeviceInfoAndConnectionsResult
    {
        public Dictionary<int, Zone> RemotelyAssignedZones { get; set; }
        public DeviceInfoToRetain DeviceInfo { get; set; }
        public List<EngravingInfo> EngravingInfos { get; set; }
        public List<DeviceButtonGroupInfo> DeviceButtonGroupInfos { get; set; }
        public List<ShadeGroup> ShadeGroups { get; set; }
        public List<ConnectableInfo> Connectables { get; set; }
        public List<IConnection> Connections { get; set; }
        public List<LinkConnectionInfoToRetain> LinkNodeConnections { get; set; }
        /// <summary>
        /// Keyed by power-supply output number, giving the device attached to that output.
        /// </summary>
        public Dictionary<int, DomainDeviceBase> PowerSupplyOutputNumberToDeviceOnOutputMap { get; set; }
        public List<Area> RemoteAreaAssociations { get; set; }

        /// <summary>
        /// Every collection and DeviceInfo start out empty rather than null, so a caller can add to
        /// or loop over any member of a new result without checking for null.
        /// </summary>
        public DeviceInfoAndConnectionsResult()
        {
            RemotelyAssignedZones = new Dictionary<int, Zone>();
            EngravingInfos = new List<EngravingInfo>();
            ShadeGroups = new List<ShadeGroup>();
            DeviceInfo = new DeviceInfoToRetain();
            Connectables = new List<ConnectableInfo>();
            Connections = new List<IConnection>();
            LinkNodeConnections = new List<LinkConnectionInfoToRetain>();
            PowerSupplyOutputNumberToDeviceOnOutputMap = new Dictionary<int, DomainDeviceBase>();
            DeviceButtonGroupInfos = new List<DeviceButtonGroupInfo>();
            RemoteAreaAssociations = new List<Area>();
        }
    }
}
