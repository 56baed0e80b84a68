/*
 * Builds the parameter object that matches a connection's concrete kind. The one-argument overload
 * always gives plain ConnectionParameters. The overload that takes a connection tests its runtime
 * type: a Link gets LinkConnectionParameters, a PowerSupplyOutput gets
 * PowerSupplyOutputConnectionParameters, and anything else gets plain parameters.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides factory methods for <see cref="IConnectionParameters"/>.
    /// </summary>
    public static class ConnectionParametersFactory
    {
        /// <summary>
        /// Gets the connection parameters for given <see cref="IConnectable"/>.
        /// </summary>
        /// <param name="connectable">Represents connectable.</param>
        /// <returns>Returns connection parameters for the given <see cref="IConnectable"/>.</returns>
        public static IConnectionParameters GetConnectionParameters(IConnectable connectable)
        {
            return new ConnectionParameters(connectable);
        }

        /// <summary>
        /// Gets the connection parameters for given <see cref="IConnectable"/>.
        /// </summary>
        /// <param name="connectable">Represents connectable to which the link parametrs are created.</param>
        /// <param name="isLinkReversingRequired">Denotes whether link need to reversedagainst to a connectable.</param>
        /// <returns>Returns link parameters for the given <see cref="IConnectable"/>.</returns>
        public static IConnectionParameters GetConnectionParameters(IConnection connection, IConnectable connectable, int? index = null, bool isLinkReversingRequired = true)
        {
            IConnectionParameters parameters;

            // Link is tested first, so an object of both kinds would get link parameters. A power
            // supply output drops the reversing flag. Any other connection, including null, drops
            // both the index and the flag.
            if (connection is Link)
            {
                parameters = new LinkConnectionParameters(connectable, index, isLinkReversingRequired);
            }
            else if (connection is PowerSupplyOutput)
            {
                parameters = new PowerSupplyOutputConnectionParameters(connectable, index);
            }
            else
            {
                parameters = new ConnectionParameters(connectable);
            }

            return parameters;
        }
    }
}
