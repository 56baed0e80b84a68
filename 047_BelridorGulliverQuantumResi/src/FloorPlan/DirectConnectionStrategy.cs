/*
 * Applies a given connection to a connectable and raises any pre-validation failure, and counts a
 * connection as compatible when it shares a connection type with the selected connection.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Linq;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class DirectConnectionStrategy : DirectConnectionStrategyBase
    {
        protected override IConnection MakeActualConnection(IConnection inputConnection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            PreValidationException validationException = null;
            // A null input connection skips validation, and null is returned.
            if (inputConnection != null)
            {
                validationException = MakeActualConnectionInternal(inputConnection, connectable);
            }

            if (validationException != null)
            {
                // A validation failure is thrown to the caller instead of a connection being
                // returned.
                throw validationException;
            }

            return inputConnection;
        }

        protected override IConnection GetFirstConnection(ConnectionResult result)
        {
            return null;
        }

        protected override bool IsCompaitableConnection(IConnection connection)
        {
            // Compatible when the selected connection in the ConnectionData singleton and this
            // connection share at least one connection type.
            return Singleton<ConnectionData>.Instance.SelectedConnection.ConnectionTypes.Intersect(connection.ConnectionTypes).Count() > 0;
        }    
    }
}
