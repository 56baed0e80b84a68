/*
 * Stores one connection type and two drawn devices, and on Connect creates a real link in the
 * first domain of the current project and assigns the matching devices to it. Callers read the new
 * link from Connection, which only holds a value once Connect has created one. The object always
 * reports itself as a shade power link, as a new link for a shade power supply, and as accepting
 * more connectables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public sealed class LinkConnectionPlaceHolder : IConnection
    {
        /// <summary>
        /// Null until Connect runs, and still null after Connect if the type is neither
        /// StandAloneQS nor PRGQS.
        /// </summary>
        public IConnection Connection { get; private set; }

        public bool IsShadePowerLink => true;

        public bool IsNewLinkForShadePowerSupply => true;

        private List<ConnectionType> connectionTypes;
        private IConnectionOwner connectionOwner;
        private IGraphicalDomainObject sourceGraphicalDO;
        private IGraphicalDomainObject destinationGraphicalDO;

        public LinkConnectionPlaceHolder(ConnectionType connectionType, IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            // The list always holds exactly the one type given here, which Connect reads back with
            // FirstOrDefault.
            connectionTypes = new List<ConnectionType> { connectionType };
            this.sourceGraphicalDO = sourceGraphicalDO;
            this.destinationGraphicalDO = destinationGraphicalDO;
        }

        public void Connect(IConnectionParameters connectionParameters)
        {
            var targetConnectionType = ConnectionTypes.FirstOrDefault();
            List<IConnectable> connectables = new List<IConnectable>();
            // From each end, only connectables whose link types include the target type are kept.
            // The source's connectables come before the destination's.
            connectables.AddRange(sourceGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect()
                .Where(conn => conn.ConnectionTypes.OfType<LinkConnection>().Any(connType => connType == targetConnectionType)));

            connectables.AddRange(destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect()
                .Where(conn => conn.ConnectionTypes.OfType<LinkConnection>().Any(connType => connType == targetConnectionType)));

            // Get the corresponding devices from connectables
            var devicesToBeAddedToNetwork = connectables.Select(connactable => connactable.GetDeviceFromConnectable()).OfType<DomainDeviceBase>();

            // The link kind follows the stored type. The device sequence is lazy, so the filtering
            // and device lookup run only when the domain method enumerates it.
            if (targetConnectionType == LinkConnection.StandAloneQS)
            {
                // Always uses the first domain of the fetched project. First throws if the project
                // has no domains.
                Connection = Project.Fetch().GetDomains().First().AddNewStandaloneLinkAndAssignDevices(devicesToBeAddedToNetwork, true);
            }
            else if (targetConnectionType == LinkConnection.PRGQS)
            {
                Connection = Project.Fetch().GetDomains().First().AddNewMyRoomPrimeLinkAndAssignDevices(devicesToBeAddedToNetwork, true);
            }
        }

        public void Disconnect(IConnectable item)
        {
            throw new NotImplementedException("This is just a dummy link connection for QSPS in case both the devices are not on link so cannot disconnect");
        }

        public IConnectionOwner ConnectionOwner { get { return connectionOwner; } }

        public IEnumerable<ConnectionType> ConnectionTypes { get { return connectionTypes; } }

        public void UpdateConnectedConnectables()
        {
            throw new NotImplementedException("This is just a dummy link connection for QSPS in case both the devices are not on link so cannot update connectable");
        }

        public bool AllowMoreConnectable { get { return true; } }

        // a placeholder stands for a link not yet made, so there is nothing deleted to skip
        public bool IsDeleted => false;

        public int Order { get { throw new NotImplementedException(); } }

        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotImplementedException();
        }
    }
}
