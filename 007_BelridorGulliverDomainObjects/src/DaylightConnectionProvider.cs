/*
 * Collects the daylight gain groups that a sensor, wireless sensor or sensor group can observe. It
 * gathers the gain groups of every daylighting region each sensor is assigned to. A sensor group
 * contributes its child sensors' groups added one after another, so a group appears twice when two
 * sensors share a region. The result is always NoError, even when nothing is found, and the
 * get-all call returns the same list as the plain one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class DaylightConnectionProvider : IConnectionProvider
    {
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            var connections = new List<IConnection>();
            switch (domainObject.ObjectType)
            {
                case ObjectType.Sensor:
                    connections.AddRange(GetConnectionFromSensor((Sensor)domainObject));
                    break;

                case ObjectType.WirelessSensor:
                    connections.AddRange(GetConnectionFromSensor((Sensor)domainObject));
                    break;

                case ObjectType.SensorGroup:
                    var sensorGroup = (SensorGroup)domainObject;
                    foreach (var sensor in sensorGroup.GetChildSensors())
                    {
                        connections.AddRange(GetConnectionFromSensor(sensor));
                    }

                    break;
            }

            // An empty list still reports NoError here; any other ObjectType also ends here with
            // no groups.
            return new ConnectionResult(connections, ConnectionErrorCode.NoError);
        }

        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return GetConnections(domainObject, connectionType);
        }

        private IEnumerable<GainGroup> GetConnectionFromSensor(Sensor sensor)
        {
            var connections = new List<GainGroup>();
            foreach (var daylightingRegion in sensor.DaylightingRegionsAssignedTo)
            {
                connections.AddRange(daylightingRegion.ObservableGainGroups);
            }

            return connections;
        }
    }
}
