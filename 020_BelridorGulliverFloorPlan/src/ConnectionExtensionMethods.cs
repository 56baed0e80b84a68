/*
 * Chooses the drawing layer for a connection by testing its connection types in a fixed priority
 * order: power supply output, shade power supply output, any output, any input, any link,
 * daylight, then power over ethernet. The first matching branch decides, so a connection with both
 * output and input types lands on an output layer. A null connection or one with no match keeps
 * the generic Connection layer. Power supply outputs that need a T-tap link take the layer of
 * their parent device's link to the communications master by calling this method on that link.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.FloorPlan
{
    public static class ConnectionExtensionMethods
    {
        /// <summary>
        /// Gets the layer type for the specified connection.
        /// </summary>
        /// <param name="connection">The connection to get the layer type for.</param>
        /// <returns>the layer type of the connection.</returns>
        public static LayerType GetDefaultLayerType(this IConnection connection)
        {
            LayerType layerType = LayerType.Connection;

            if (connection != null)
            {
                if (connection.ConnectionTypes.Any(c => c == OutputConnection.PowerSupplyOutput))
                { 
                    // Assumes any connection listing PowerSupplyOutput is itself a
                    // PowerSupplyOutput. The parent becomes null when it is not a
                    // DomainDeviceBase, and the check below then leaves the default layer.
                    DomainDeviceBase domainDevice = ((PowerSupplyOutput)connection).BelridorParent as DomainDeviceBase;

                    if (((PowerSupplyOutput)connection).RequiresTTapLink == true && domainDevice is not null && domainDevice.LinkToCommunicationsMasterDevice != null)
                    {
                        // The master link is expected to resolve through the link branch. A power
                        // supply output without a T-tap requirement stays on Connection.
                        layerType = domainDevice.LinkToCommunicationsMasterDevice.GetDefaultLayerType();
                    }
                }
                else if (connection.ConnectionTypes.Any(c => c == OutputConnection.ShadePowerSupplyOutput))
                {
                    layerType = LayerType.PowerSupplyOutputConnection;
                }
                else if (connection.ConnectionTypes.Any(c => c.Parent == ConnectionType.Output))
                {
                    // A single Oblania linear fixture among the owner's connected fixture
                    // assignments is enough to move the whole output to the Oblania layer.
                    if (connection.ConnectionOwner.GetConnectedObjects().OfType<FixtureAssignment>().Any(fa => fa.AssignedFixture.LoadType.IsOblaniaLinear()))
                    {
                        layerType = LayerType.OblaniaOutputConnection;
                    }
                    else
                    {
                        layerType = LayerType.OutputConnection;
                    }
                }
                else if (connection.ConnectionTypes.Any(c => c.Parent == ConnectionType.Input))
                {
                    InputConnection inputConnection = connection.ConnectionTypes.First(connectionType => connectionType.Parent == ConnectionType.Input) as Belridor.Gulliver.InfoObjects.ModelInfo.InputConnection;

                    // A null result from the cast falls to the wired input layer.
                    if (inputConnection != null && ((SensorTypes)inputConnection.SensorTypes).IsWireless())
                    {
                        layerType = LayerType.InputConnectionForWireless;
                    }
                    else
                    {
                        layerType = LayerType.InputConnection;
                    }
                }
                else if (connection.ConnectionTypes.Any(c => c.Parent == ConnectionType.Link))
                {
                    // Hard cast: throws if the first link-parented type is not a LinkConnection.
                    LinkConnection linkConnection = (LinkConnection)connection.ConnectionTypes.First(connectionType => connectionType.Parent == ConnectionType.Link);

                    // A link whose parent connection type is input is drawn on the output layer.
                    if (((ConnectionType)linkConnection).ParentConnectionType == ParentConnectionType.Input)
                    {
                        layerType = LayerType.OutputConnection;
                    }
                    else if (((LinkType)linkConnection.LinkType == LinkType.ClearConnectQuantum || linkConnection.LinkType == LinkType.ClearConnectQuantum24Vdc) == true)
                    {
                        layerType = LayerType.InputConnection;
                    }
                    else if (((LinkType)linkConnection.LinkType).IsWirelessLinkConnection() == true)
                    {
                        if (((LinkType)linkConnection.LinkType).IsHomeWorksQuantumLink())
                        {
                            layerType = LayerType.InputConnectionForWireless;
                        }
                        else
                        {
                            layerType = LayerType.ZeroAreaNetworkLink;
                        }
                    }
                    else if (((LinkType)linkConnection.LinkType).IsMyRoomLink() == true)
                    {
                        layerType = LayerType.MQRLinkConnection;
                    }
                    else if (linkConnection.LinkType == LinkType.RA2Select)
                    {
                        layerType = LayerType.Lighting_Gateway_Link;
                    }
                    else if (((LinkType)linkConnection.LinkType).IsLinkTypeBallast() == false)
                    {
                        layerType = LayerType.LinkConnection;
                    }
                }
                else if (connection.ConnectionTypes.Any(c => c == ConnectionType.Daylight))
                {
                    layerType = LayerType.DaylightConnection;
                }
                else if (connection.ConnectionTypes.Any(c => c == ConnectionType.PowerOverEthernet))
                {
                    layerType = LayerType.PowerOverEthernetConnection;
                }
            }

            return layerType;
        }        
    }
}
