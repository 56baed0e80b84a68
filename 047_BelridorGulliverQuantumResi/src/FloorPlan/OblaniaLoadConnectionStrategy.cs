/*
 * Connects a load to a fixture assignment's lampholder. When the circuits are incompatible, it
 * stops to ask the user to confirm circuit order or to reorder, instead of connecting. Connect
 * first checks the queued load-to-Litestation shapes in ConnectionData, then validates through the
 * owner's connections, and calls the base strategy only when no prompt was raised. A successful
 * cabled connection revalidates the fixture assignment's graphical data.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Provides a mechanism to connect a load to a Litestation
    /// </summary>
    public class OblaniaLoadConnectionStrategy : DirectConnectionStrategy
    {
        /// <summary>
        /// Calls the base class connect method and then check the result holds prompt as per the condition.
        /// </summary>
        /// <param name="connectionOwner">The connection owner dropped.</param>
        /// <param name="connectableOwner">The fixture assignment where the connection owner is being dropped.</param>
        /// <param name="connectable">The lampholder which has gotten highlighted.</param>
        /// <param name="connectionType">The connection type to validate.</param>
        /// <returns>Returns connection strategy result with status.</returns>
        public override ConnectionStrategyResult Connect(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, IConnectable connectable, ConnectionType connectionType)
        {
            ConnectionStrategyResult connectionResult = CreateStrategyResult(ConnectionStatus.None, null, null, null);

            var connectionShape = ConnectionData.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation).FirstOrDefault();

            if (connectionShape == null)
            {
                connectionShape = ConnectionData.Instance.GetConnectionShapes(ConnectionDataState.RequiresReordering).FirstOrDefault();
            }

            // Work proceeds only when no load-to-Litestation shape is recorded or the recorded one
            // is also the first queued shape. Otherwise a None result is returned and nothing is
            // connected.
            if (connectionShape != null && connectionShape != ConnectionData.Instance.ConnectionShapesToProcess.FirstOrDefault())
            {
                return connectionResult;
            }

            // The connectable owner must be a FixtureAssignment, because this cast throws
            // otherwise.
            var fixtureAssignment = (FixtureAssignment)(connectableOwner);

            // Fixtures that don't support cables skip the prompt logic and connect through the
            // base strategy directly.
            if (fixtureAssignment.AssignedFixture.FixtureProductType.DoesSupportCables())
            {
                var errorCodeBasedOnValidations = connectionOwner.GetConnections(connectionType).ConnectionErrorCode;

                if (ConnectionErrorCode.CircuitNotCompatible == errorCodeBasedOnValidations)
                {
                    // check whether switchleg being connected is already connected.
                    bool isMultipleAssignment = ((SwitchLeg) fixtureAssignment.BelridorParent).GetAssignedGraphicalObjects().Count() > 1;
                    // The single & means IsAlreadyConnected is always evaluated. The prompt needs
                    // the lampholder not already connected, the switch leg shown more than once,
                    // and no connection already selected.
                    bool prompt = !IsAlreadyConnected(connectable, connectionType) & isMultipleAssignment && ConnectionData.Instance.SelectedConnection == null;
                    if (prompt)
                    {
                        // The graphical fixture assignment is taken from whichever end of the
                        // first queued shape holds one.
                        var fixtureAssignmentConnectableOwner = ConnectionData.Instance.ConnectionShapesToProcess.First().ConnectionSource.ParentGraphicalItem as GraphicalFixtureAssignment ??
                                                                ConnectionData.Instance.ConnectionShapesToProcess.First().ConnectionDestination.ParentGraphicalItem as GraphicalFixtureAssignment;
                        if (((SinglePointData)fixtureAssignmentConnectableOwner.DrawingData).IsConnectionRepresentative)
                        {
                            connectionResult.Status = ConnectionStatus.RequiresCircuitOrderConfirmation;
                        }
                        else
                        {
                            connectionResult.Status = ConnectionStatus.RequiresReordering;
                        }
                        // Storing the selected connection keeps later calls from prompting again,
                        // since the prompt requires it to be null.
                        ConnectionData.Instance.SelectedConnection = connectionOwner.GetConnections(connectionType).Connections.FirstOrDefault();
                    }
                }

                // Reached without a prompt, either because the circuits are compatible or because
                // a prompt condition failed.
                if (ConnectionStatus.None == connectionResult.Status)
                {
                    connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
                    if (connectionResult.Status.IsConnectionMade())
                    {
                        IGraphicalData connectableOwnerGraphicalData = GraphicalDataFactory.GetGraphicalData(fixtureAssignment);
                        // Graphical data is revalidated only after a connection is actually made,
                        // using its first sorted graphical object.
                        CommonActionHandler.ValidateGraphicalData(connectableOwnerGraphicalData, false, connectableOwnerGraphicalData.GetSortedGraphicalObjects().FirstOrDefault());
                    }
                }
            }
            else
            {
                connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
            }

            return connectionResult;
        }
    }
}
