/*
 * Chooses which named layers of a device's DXF drawing block stay visible in the PoE report. The
 * constructor that takes device data walks every port and appends layer names built from a fixed
 * prefix and the port number; the parameterless constructor leaves the list empty. In and Out
 * links each keep their own layer plus the port's used-port layer, while panel-internal processors
 * keep only a reserve layer.
 */
using System.Collections.Generic;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public class PoEReportDxfBlockConfiguration : IDxfConfigurationProvider
    {
        private const string InConnectionPrefix = "InCon";
        private const string OutConnectionPrefix = "Con";
        private const string ReservePortPrefix = "Proc";
        private const string UsedPortPrefix = "UsedPort";

        /// <summary>
        /// Duplicates are not filtered, so a name can appear twice, for example when port 1 is
        /// already reserved on an emergency switch.
        /// </summary>
        private readonly List<DxfLayerInfo> layersToKeep;

        public PoEReportDxfBlockConfiguration()
        {
            layersToKeep = new List<DxfLayerInfo>();
            RequiredSubComponents = new List<string>();
        }

        public PoEReportDxfBlockConfiguration(IPoEDeviceData deviceData)
            : this()
        {
            calculateLayersToKeep(deviceData);
        }

        public IEnumerable<DxfLayerInfo> LayersToKeep
        {
            get
            {
                return layersToKeep;
            }
        }

        public IEnumerable<string> RequiredSubComponents { get; set; }

        private void calculateLayersToKeep(IPoEDeviceData deviceData)
        {
            foreach (var port in deviceData.Ports)
            {
                if (port.ConnectedTo != null)
                {
                    AddConnectionLayerInfo(port.PortNumber, port.ConnectedTo, false);
                }

                if (port.PoEConnectable != null)
                {
                    // A port with both links can keep both its In and Out layers, and its
                    // used-port layer is then added twice.
                    AddConnectionLayerInfo(port.PortNumber, port.PoEConnectable, true);
                }
            }

            // always have at least one unused proc for emergency switch
            if (deviceData.DeviceType == PoEDeviceType.Q_POE_EmergencySwitch)
            {
                // Port 1's reserve layer is kept on emergency switches even when no port is
                // linked.
                AddReserveLayerInfo(1);
            }
        }

        private void AddConnectionLayerInfo(int portNumber, IPoEConnectedItem connectedItem, bool isConnectable)
        {
            switch (connectedItem.ConnectionType)
            {
                case PoEReportConnectionType.BuildingNetwork:
                    AddInLayerInfo(portNumber);
                    return;

                case PoEReportConnectionType.PowerDrawingDevice:
                    AddOutLayerInfo(portNumber);
                    return;

                case PoEReportConnectionType.ProcInSidePanel:
                    AddReserveLayerInfo(portNumber);
                    return;

                case PoEReportConnectionType.PoEPort:
                    // The same PoEPort link maps to Out when it comes from the port's connectable
                    // and to In when it comes from ConnectedTo.
                    if (isConnectable)
                    {
                        AddOutLayerInfo(portNumber);
                    }
                    else
                    {
                        AddInLayerInfo(portNumber);
                    }

                    return;
            }
        }

        private void AddReserveLayerInfo(int portNumber)
        {
            // Example: port 3 gives "Proc3", with no used-port layer.
            layersToKeep.Add(new DxfLayerInfo($"{ReservePortPrefix}{portNumber}"));
        }

        private void AddInLayerInfo(int portNumber)
        {
            layersToKeep.Add(new DxfLayerInfo($"{InConnectionPrefix}{portNumber}"));
            AddUsedPortLayerInfo(portNumber);
        }

        private void AddOutLayerInfo(int portNumber)
        {
            // Example: port 3 gives "Con3" and "UsedPort3"; the In variant gives "InCon3" and
            // "UsedPort3".
            layersToKeep.Add(new DxfLayerInfo($"{OutConnectionPrefix}{portNumber}"));
            AddUsedPortLayerInfo(portNumber);
        }

        private void AddUsedPortLayerInfo(int portNumber)
        {
            layersToKeep.Add(new DxfLayerInfo($"{UsedPortPrefix}{portNumber}"));
        }
    }
}
