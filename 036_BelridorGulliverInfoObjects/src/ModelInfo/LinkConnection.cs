/*
 * Defines link connections, each pairing a LinkType with a parent connection type, and a fixed set
 * of shared static instances for the links the tool knows about. The extension methods classify
 * any ConnectionType in one of two ways. Most test whether it is a LinkConnection and then defer
 * to the LinkType's own predicates: canvas support, wireless, processor or QS. Others compare it
 * with == against the shared instances, so those checks expect callers to pass the static fields
 * below. Any non-link, non-output connection is rejected by the canvas checks, and so is null,
 * because the `is` tests fail on it.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Every instance passes ConnectionType.Link to the base, so link connections differ from one
    /// another only by LinkType and parent connection type.
    /// </summary>
    public class LinkConnection : ConnectionType
    { 
        /// <summary>
        /// Has a public setter, so a shared instance's link type can be changed after creation, and
        /// every holder of that instance sees the change.
        /// </summary>
        public LinkType LinkType { get; set; }

        public LinkConnection(LinkType linkType, ParentConnectionType parentConnectionType) : base(ConnectionType.Link, parentConnectionType)
        {
            LinkType = linkType;
        }

        /// <summary>
        /// One LinkType can appear under different parents as separate objects. Eco and EcoLoad
        /// both use DigitalBallast, but under Loop and Load, and IsEcoDaliLink names only Eco.
        /// </summary>
        public static LinkConnection QS = new LinkConnection(LinkType.QS, ParentConnectionType.WiredLink);
        public static LinkConnection HWQS = new LinkConnection(LinkType.HomeworksQS, ParentConnectionType.WiredLink);
        public static LinkConnection DBI = new LinkConnection(LinkType.Dbi, ParentConnectionType.WiredLink);
        public static LinkConnection Eco = new LinkConnection(LinkType.DigitalBallast, ParentConnectionType.Loop);
        public static LinkConnection HomeWorksDigital = new LinkConnection(LinkType.HomeWorksDigitalLink, ParentConnectionType.Loop);
        public static LinkConnection EcoLoad = new LinkConnection(LinkType.DigitalBallast, ParentConnectionType.Load);
        public static LinkConnection Dali = new LinkConnection(LinkType.Dali, ParentConnectionType.Loop);
        public static LinkConnection DaliCCT = new LinkConnection(LinkType.DALICCTOnly, ParentConnectionType.Loop);
        public static LinkConnection RF = new LinkConnection(LinkType.HomeWorksQuantum, ParentConnectionType.WiredLink);
        public static LinkConnection MyRoomRF = new LinkConnection(LinkType.MyRoomRF, ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection MyRoomPowerPanel = new LinkConnection(LinkType.MyRoomPowerPanel, ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection PowerPanel = new LinkConnection(LinkType.PowerPanel, ParentConnectionType.WiredLink);
        public static LinkConnection WiredDimmer = new LinkConnection(LinkType.WiredDimmer, ParentConnectionType.WiredLink);
        public static LinkConnection StandAloneQS = new LinkConnection(LinkType.StandAloneQS, ParentConnectionType.StandaloneQSWiredLink);
        public static LinkConnection MyRoomPlus = new LinkConnection(LinkType.myRoomPlusQS, ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection PRGQS = new LinkConnection(LinkType.PRGQS, ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection Thermostat = new LinkConnection(LinkType.Thermostat,ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection MODBUS = new LinkConnection(LinkType.MODBUS, ParentConnectionType.MyRoomWiredLink);
        public static LinkConnection DMXInput = new LinkConnection(LinkType.DMXInput, ParentConnectionType.WiredLink);
        public static LinkConnection ETPRF = new LinkConnection(LinkType.EnergiTriPakRF, ParentConnectionType.WirelessLink);
       /// <summary>
       /// Its parent is Wired rather than WiredLink. IsWiredInputConnection also requires an
       /// InputConnection, so this link connection never counts as a wired input.
       /// </summary>
       public static LinkConnection ESNWirelessSetup = new LinkConnection(LinkType.ESNWirelessSetUp, ParentConnectionType.Wired);
        public static LinkConnection DaliSimplyWhite = new LinkConnection(LinkType.DaliSimplyWhite, ParentConnectionType.Loop);
        public static LinkConnection OblaniaNet = new LinkConnection(LinkType.OblaniaNet, ParentConnectionType.OblaniaNet);
        public static LinkConnection Limelight = new LinkConnection(LinkType.LimelightRF, ParentConnectionType.Limelight);
        public static LinkConnection ClearConnectTypeX = new LinkConnection(LinkType.Pegasus, ParentConnectionType.ClearConnectTypeX);
    }
    public static class LinkConnectionTypeExtensionMethods
    {
        /// <summary>
        /// A link qualifies only when its LinkType supports canvas connection and is not wireless.
        /// Of the outputs, only PowerSupplyOutput under a Power parent qualifies.
        /// </summary>
        public static bool IsSupportedWiredLinkConnectionOnCanvas(this ConnectionType connectionType)
        {
            if (connectionType is LinkConnection)
            {
                LinkConnection linkConnection = (LinkConnection)connectionType;
                return (linkConnection.LinkType.IsCanvasConnectionSupported() && !linkConnection.LinkType.IsWirelessLinkConnection());
            }
            else if (connectionType is OutputConnection)
            {
                return (connectionType == OutputConnection.PowerSupplyOutput && connectionType.ParentConnectionType == ParentConnectionType.Power);
            }

            return false;
        }
        /// <summary>
        /// This is wider than the wired check. Wireless links pass even without canvas support, and
        /// ShadePowerSupplyOutput is accepted as well. Every type that passes
        /// IsSupportedWiredLinkConnectionOnCanvas also passes here.
        /// </summary>
        public static bool IsSupportedLinkConnectionOnCanvas(this ConnectionType connectionType)
        {
            if (connectionType is LinkConnection)
            {
                LinkConnection linkConnection = (LinkConnection)connectionType;
                return (linkConnection.LinkType.IsCanvasConnectionSupported() || linkConnection.LinkType.IsWirelessLinkConnection());
            }
            else if (connectionType is OutputConnection)
            {
                return ((connectionType == OutputConnection.PowerSupplyOutput || connectionType == OutputConnection.ShadePowerSupplyOutput) && connectionType.ParentConnectionType == ParentConnectionType.Power);
            }

            return false;
        }

        /// <summary>
        /// Returns false for null and for any non-link connection, before the LinkType predicate is
        /// reached.
        /// </summary>
        public static bool IsWirelessLinkConnection(this ConnectionType connectionType)
        {
            return connectionType is LinkConnection && ((LinkConnection)connectionType).LinkType.IsWirelessLinkConnection();
        }
        public static bool IsProcessorLink(this ConnectionType linkType)
        {
            return linkType is LinkConnection linkConnection && linkConnection.LinkType.IsProcessorLink();
        }


        public static bool IsQSLink(this ConnectionType linkType)
        {
            return linkType is LinkConnection linkConnection && linkConnection.LinkType.IsProcessorQSLinkType();
        }

        public static bool IsStandAloneQS(this ConnectionType connectionType)
        {
            return connectionType is LinkConnection linkConnection && linkConnection.LinkType == LinkType.StandAloneQS;
        }

        public static bool IsPrimeLink(this ConnectionType connectionType)
        {
            return connectionType is LinkConnection linkConnection && linkConnection.LinkType == LinkType.PRGQS;
        }

        /// <summary>
        /// True exactly when either IsPrimeLink or IsStandAloneQS is true, that is for PRGQS or
        /// StandAloneQS links.
        /// </summary>
        public static bool IsOwnerLess(this ConnectionType connectionType)
        {
            return connectionType is LinkConnection linkConnection && (linkConnection.LinkType == LinkType.PRGQS || linkConnection.LinkType == LinkType.StandAloneQS);
        }

        public static bool IsmyRoomPlusLink(this ConnectionType connectionType)
        {
            return connectionType is LinkConnection && ((LinkConnection)connectionType).LinkType == LinkType.myRoomPlusQS;
        }
        /// <summary>
        /// Compares against the shared static instances, including one OutputConnection. A
        /// LinkConnection built with the same values but not taken from these fields is matched
        /// only if ConnectionType's == treats the two as equal.
        /// </summary>
        public static bool IsEcoDaliLink(this ConnectionType connectionType)
        {
            return (connectionType == LinkConnection.Dali || connectionType == LinkConnection.Eco || connectionType == LinkConnection.HomeWorksDigital || connectionType == LinkConnection.DaliSimplyWhite || connectionType == LinkConnection.DaliCCT || connectionType == OutputConnection.EcoDaliZone);
        }
        public static bool IsUnassignIconRequired(this ConnectionType connectionType)
        {
            return connectionType == ConnectionType.Daylight;
        }

        /// <summary>
        /// Gets whether the connection is a wired input connection
        /// </summary>
        public static bool IsWiredInputConnection(this ConnectionType connectionType)
        {
            // The argument must not be null, because its ParentConnectionType is read before the
            // type test runs.
            return connectionType.ParentConnectionType == ParentConnectionType.Wired && connectionType is InputConnection;
        }

        /// <summary>
        /// Reconnection support is defined entirely as being a wired input connection.
        /// </summary>
        public static bool IsReconnectionSupported(this ConnectionType connectionType)
        {
            return IsWiredInputConnection(connectionType);
        }

        /// <summary>
        /// Gets whether the connection is regular wired link
        /// </summary>
        public static bool IsWiredLinkConnection(this ConnectionType connectionType) => connectionType is LinkConnection && !connectionType.IsWirelessLinkConnection();

        public static ConnectionType GetReconnectionSupportedConnectionType(this IEnumerable<ConnectionType> connectionTypes)
        {
            // Returns the first wired input in the order of the sequence, or null when the
            // sequence is empty or holds none. A null element throws when it is checked.
            return  connectionTypes.FirstOrDefault(connType => IsReconnectionSupported(connType));
        }
    }
}
