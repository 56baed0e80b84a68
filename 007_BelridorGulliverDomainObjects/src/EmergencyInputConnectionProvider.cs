/*
 * Finds the device sensor associations on a device that can take an emergency input of the given
 * connection type. Enclosures defer to their child-device lookup, and any other non-device object
 * returns an empty IncompatibleConnection result. For a device, associations listing the
 * connection type are candidates, and those with no associated sensor are free. NoError means at
 * least one is free and MaxLimitExceeded means all are taken. The plain call narrows the list to
 * free associations, while the get-all call keeps them all.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class EmergencyInputConnectionProvider : IInputConnectionProvider
    {
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, false);
        }

        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, true);
        }

        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, InfoObjects.ModelInfo.ConnectionType connectionType, bool getAllConnections)
        {
            Enclosure enclosure = domainObject as Enclosure;
            var connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
            var connections = new List<IConnection>();
            if (enclosure != null)
            {
                if (getAllConnections)
                {
                    return enclosure.GetAllConnectionForChildDevice(connectionType);
                }

                return enclosure.GetConnectionForChildDevice(connectionType);
            }

            if (domainObject is DomainDeviceBase)
            {
                // The query is lazy, so each Count and Where below enumerates the associations
                // again.
                var edps = (from deviceSensorAssoc in (domainObject as DomainDeviceBase).GetDeviceSensorAssociations()
                            where deviceSensorAssoc.ConnectionTypes.Contains(connectionType)
                            select deviceSensorAssoc).OfType<IConnection>();
                if (edps.Count() > 0)
                {
                    var availableEdps = edps.Where(deviceSensorAssoc => ((DeviceSensorAssociation)deviceSensorAssoc as DeviceSensorAssociation).AssociatedSensor == null);
                    if (availableEdps.Count() > 0)
                    {
                        connectionErrorCode = ConnectionErrorCode.NoError;
                    }
                    else
                    {
                        connectionErrorCode = ConnectionErrorCode.MaxLimitExceeded;
                    }

                    // With no free association, the plain call returns an empty list but still
                    // reports MaxLimitExceeded, because the code was set above from the full list.
                    if (!getAllConnections)
                    {
                        edps = availableEdps;
                    }
                }

                // No matching associations leaves the code at IncompatibleConnection with an empty
                // sequence.
                return new ConnectionResult(edps, connectionErrorCode);
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }
    }
}
