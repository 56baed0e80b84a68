/*
 * Connects a device to a link connection on the floor plan and reports the outcome as a strategy
 * result. Connect checks that the owner can take connections and that the device is not already
 * attached, then picks a connection and calls MakeActualConnection. MakeActualConnection lets a
 * gang selection shared through the ConnectionData singleton override that pick. After a
 * connection is made outside a DIN-rail panel, it becomes the gang selection, so later devices
 * join the same connection while that selection stays set.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    public class ConnectAllConnectablesToLinkStrategy : DirectLinkConnectionStrategy
    {
        protected override IConnection MakeActualConnection(IConnection connection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            
            LinkAssignmentType linkAssignmentType = TLink.LinkAssignmentType;
            
            // Whenever a gang selection exists it wins over the connection passed in, which is why
            // Connect may call this with a null connection.
            IConnection gangTarget = Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices;
            if (gangTarget == null)
            {
                gangTarget = connection;
            }
            IConnection actual = base.MakeActualConnection(gangTarget, connectable, result, connectionOwner, connectableOwner);
            bool gang = CanConnectAsGang(connectableOwner);
            if (gang)
            {
                // This runs only after the base call returns, so an exception thrown there leaves
                // the previous gang selection unchanged.
                Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices = actual;
            }
            return actual;
        }
        
        public override ConnectionStrategyResult Connect(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, IConnectable connectable, ConnectionType connectionType)
        {
            ConnectionStatus connectionStatus = ConnectionStatus.None;
            Enum failureReason = null;
            string errorMessage = string.Empty;
            IConnection selectedConnection = null;
            ConnectionResult connectionResult = connectionOwner.GetConnections(connectionType);
            // Marks the attempt failed and records the error code and its display text as the
            // reason and message.
            if (connectionResult.ConnectionErrorCode == ConnectionErrorCode.NotConnectable)
            {
                connectionStatus = ConnectionStatus.Failed;
                failureReason = connectionResult.ConnectionErrorCode;
                errorMessage = BelridorEnum.GetValueString(connectionResult.ConnectionErrorCode);
            }
            
            if (connectionStatus != ConnectionStatus.Failed)
            {
                // A device that is already attached ends the attempt at once, with no connection
                // and the DeviceAlreadyAssigned code.
                if (IsAlreadyConnected(connectable, connectionType))
                {
                    connectionStatus = ConnectionStatus.AlreadyAssigned;
                    return CreateStrategyResult(connectionStatus, ConnectionErrorCode.AlreadyAssigned, 
                        BelridorEnum.GetValueString(ConnectionErrorCode.AlreadyAssigned), selectedConnection);
                }
            }
            
            // For DIN-rail panels that need user input, GetAvailableConnection makes the choice.
            // Otherwise the first connection that still accepts more devices is taken, or null if
            // none does.
            if (this.IsUserInputRequiredForQSDinRailPanel(connectionType, connectionOwner, connectableOwner))
            {
                selectedConnection = GetAvailableConnection(connectionResult.Connections);
            }
            else 
            {
                selectedConnection = connectionResult.Connections.FirstOrDefault(conn => conn.AllowMoreConnectable);
            }
            
            if (connectionStatus != ConnectionStatus.InUserInput && connectionStatus != ConnectionStatus.Failed)
            {
                // Goes ahead with either a picked connection or a gang selection whose connection
                // types include the requested type. With neither, the status stays as set earlier,
                // which is None.
                if(selectedConnection != null || 
                    (Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices != null
                    && Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices.ConnectionTypes.Contains(connectionType)))
                {
                    try
                    {
                        selectedConnection = MakeActualConnection(selectedConnection, connectable, connectionResult, connectionOwner, connectableOwner);
                        // A null return from MakeActualConnection is reported as Failed.
                        connectionStatus = (selectedConnection != null ? ConnectionStatus.Successful : ConnectionStatus.Failed);
                    }
                    catch (PreValidationException ex)
                    {
                        connectionStatus = ConnectionStatus.Failed;
                        failureReason = ex.BusinessRulesErrorCodeEnum;
                        errorMessage = ex.Message;
                    }
                }
            }
            
            return CreateStrategyResult(connectionStatus, failureReason, errorMessage, selectedConnection);
        }
        
        /// <summary>
        /// Devices in a DIN-rail panel enclosure never gang; every other owner, including owners
        /// that are not enclosures, does.
        /// </summary>
        private bool CanConnectAsGang(IConnectableOwner connectableOwner) 
        {
            bool gang = true;
            if (connectableOwner is Enclosure) 
            {
                gang = !((Enclosure)connectableOwner).IsQSDinRailPanel ;
            }
            return gang;
        }
    }
}
