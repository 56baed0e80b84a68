/*
 * Describes one connectable endpoint of a device connection: the connectable's identity, its
 * connection type names, its order, an optional power booster model id and its associated
 * connectables reduced to id and type. Two flags classify it: a wireless sensor, or a switch-leg
 * fixture assignment in a zone shared with other switch legs. DeviceConnectionInfo builds one of
 * these per connectable.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsBuilt.DTO
{
    public class ConnectableDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ConnectableDTO() { }
        /// <summary>
        /// The connectable is read as a ProjectDomainObjectBase for its type, id and name, so it
        /// must be one.
        /// </summary>
        public ConnectableDTO(ConnectableInfo connectableInfo): base((connectableInfo.Connectable as ProjectDomainObjectBase).ObjectType, (connectableInfo.Connectable as ProjectDomainObjectBase).Id, (connectableInfo.Connectable as ProjectDomainObjectBase).Name)
        {
            // Kept as a deferred LINQ query over the source connection types, so it is evaluated
            // each time it is enumerated.
            ConnectionTypesName = connectableInfo.ConnectionTypes.Select(ldC => ldC.Name);
            Order = (int)connectableInfo.Order;

            // The wireless check wins: the zone check below runs only when no input connection has
            // wireless sensor types. For example, a fixture assignment whose switch leg's zone
            // holds two switch legs sets AssociatedZoneHasMultipleSwitchLegs, while one with a
            // single switch leg leaves it false.
            if (connectableInfo.ConnectionTypes.Any(conn => conn is InputConnection inputConnection && inputConnection.SensorTypes.IsWireless()))
            {
                IsWirelessSensor = true;
            }
            else if (connectableInfo.Connectable is SwitchLegFixtureAssignment fa && ((SwitchLeg)fa.BelridorParent).AssociatedZone != null && ((SwitchLeg)fa.BelridorParent).AssociatedZone.GetAssignedZonables().OfType<SwitchLeg>().Count() > 1)
            {
                AssociatedZoneHasMultipleSwitchLegs = true;
            }
            if (connectableInfo.PowerBoosterModelInfo != null)
            {
                PowerBoosterModelInfoId = connectableInfo.PowerBoosterModelInfo.Id;
            }
            AssociatedConnectables = new List<DomainObjectInfo>();
            foreach (var connectable in connectableInfo.AssociatedConnectables)
            {
                var associatedProject = connectable as ProjectDomainObjectBase;
                AssociatedConnectables.Add(new DomainObjectInfo { DomainObjectID = associatedProject.Id, ObjectType = associatedProject.ObjectType });
            }
        }

        public bool IsWirelessSensor { get; set; }
        public bool AssociatedZoneHasMultipleSwitchLegs { get; set; }
        public int Order { get; set; }
        public IEnumerable<string> ConnectionTypesName { get; set; }
        public uint? PowerBoosterModelInfoId { get; set; }
        public List<DomainObjectInfo> AssociatedConnectables { get; set; }
    }
}
