/*
 * Copies one domain port into report data, recording its building-network or assigned-port link
 * and its assigned connectable, each built by PoEConnectedItemDataGenerator.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public class PoEPortDataGenerator
    {
        public static IPoEPortData GeneratePortData(IPoEDeviceData parent, PoEPort port)
        {
            var data = new PoEPortData(port.Id, parent);
            data.PortNumber = port.Number;
            data.IsEmergencyPort = port.IsEmergency;

            // A building-network link takes precedence, so an assigned port is ignored when both
            // are present.
            if (port.IsConnectedToBuildingNetwork)
            {
                data.ConnectedTo = PoEConnectedItemDataGenerator.GenerateConnectedItemBuildingNetworkData(port);
            }
            else if (port.PoEPortAssignedTo != null)
            {
                data.ConnectedTo = PoEConnectedItemDataGenerator.GenerateConnectedItemAssignToData(
                    port.PoEPortAssignedTo, port.Id);
            }

            // This is set independently of ConnectedTo, so one port can carry both links.
            if (port.AssignedPoEPortConnectable != null)
            {
                data.PoEConnectable = PoEConnectedItemDataGenerator.GenerateConnectedItemPoEConnectableData(port.AssignedPoEPortConnectable, port.Id);
            }

            return data;
        }
    }
}
