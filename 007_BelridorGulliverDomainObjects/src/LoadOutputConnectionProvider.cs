/*
 * Finds the switch leg controller outputs that a load can be wired to on an enclosure device;
 * enclosures go to EnclosureOutputConnectionProvider. A D8DI enclosure device is offered only the
 * first controller that still accepts connections. Other devices that are neither auto-added with
 * a load nor on an eco or DALI link offer all their controllers, sorted by output number. NoError
 * needs a free controller somewhere on the device, and MaxLimitExceeded means all are assigned. An
 * empty list gives IncompatibleConnection.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class LoadOutputConnectionProvider : IOutputConnectionProvider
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
            if (domainObject is Enclosure)
            {
                var connectionProvider = new EnclosureOutputConnectionProvider();
                // The enclosure path always calls that provider's GetConnections, whatever
                // getAllConnections holds.
                return connectionProvider.GetConnections(domainObject, connectionType);
            }

            var connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
            var connections = new List<IConnection>();
            var isAnyFreeConnectionAvailable = false;
            if (domainObject is EnclosureDevice)
            {
                var device = (DomainDeviceBase)domainObject;
                // A non-D8DI device that is auto-added with its load or has an eco or DALI link
                // gets an empty list, and so IncompatibleConnection.
                if (AssignLoadAutomatically(device))
                {
                    var freeSlc = GetFirstEmptyConnection(device);
                    if (freeSlc != null)
                    {
                        connections.Add(freeSlc);
                    }
                }
                else if (!device.IsAutoAddedWithLoad && !device.HasEcoOrDaliLink)
                {
                    connections.AddRange(device.ObservableSwitchLegControllers.OrderBy(slc => slc.OutputNumber).OfType<IConnection>());
                }

                // Free here means having no assigned switch leg, which is a different test from
                // the AllowMoreConnectable check used for D8DI devices. The count covers all
                // controllers on the device, not just the returned ones.
                isAnyFreeConnectionAvailable = device.ObservableSwitchLegControllers.Count(swlc => swlc.AssignedSwitchLeg == null) > 0;
                if (connections.Count() > 0)
                {
                    if (isAnyFreeConnectionAvailable)
                    {
                        connectionErrorCode = ConnectionErrorCode.NoError;
                    }
                    else
                    {
                        connectionErrorCode = ConnectionErrorCode.MaxLimitExceeded;
                    }
                }
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }

        private bool AssignLoadAutomatically(DomainDeviceBase device)
        {
            // The null-conditional makes a non-EnclosureDevice compare null with D8DI, which is
            // false.
            return (device as EnclosureDevice)?.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.D8DI;
        }

        private IConnection GetFirstEmptyConnection(DomainDeviceBase device)
        {
            // Returns null when no controller allows another connection, which leaves the list
            // empty.
            return device.ObservableSwitchLegControllers.OfType<IConnection>().FirstOrDefault(conn => conn.AllowMoreConnectable == true);
        }
    }
}
