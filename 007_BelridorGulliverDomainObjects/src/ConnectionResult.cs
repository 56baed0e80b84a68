/*
 * Pairs the connections touched by one connection attempt with the error code that attempt
 * produced. Both values are set once in the constructor and held in readonly fields, so the
 * result's references never change after creation.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates the result of link connection, including the newly created Link object.
    /// </summary>
    public class ConnectionResult
    {
        #region Fields

        /// <summary>
        /// Represents all connections that was involved in link creation.
        /// </summary>
        private readonly IEnumerable<IConnection> connections;

        /// <summary>
        /// Represents the error code of the connection.
        /// </summary>
        private readonly ConnectionErrorCode connectionErrorCode;

        #endregion Fields

        #region Properities

        /// <summary>
        /// Gets all connections that was involved in link creation.
        /// </summary>
        public IEnumerable<IConnection> Connections
        {
            get
            {
                return connections;
            }
        }

        /// <summary>
        /// Gets the error code of the connection.
        /// </summary>
        public ConnectionErrorCode ConnectionErrorCode
        {
            get
            {
                return connectionErrorCode;
            }
        }

        #endregion Properities

        #region Constructors/Finalizer

        /// <summary>
        /// Initializes a instance of the <see cref="ConnectionResult" /> class.
        /// </summary>
        /// <param name="connections">Represents all connections that was involved in link creation.</param>
        /// <param name="connectionErrorCode">Represents the error code of the connection.</param>
        public ConnectionResult(IEnumerable<IConnection> connections, ConnectionErrorCode connectionErrorCode)
        {
            // The sequence is stored as passed, not copied. A lazy query passed in runs again each
            // time Connections is enumerated, and a null stays null.
            this.connections = connections;
            this.connectionErrorCode = connectionErrorCode;
        }

        #endregion Constructors/Finalizer
    }
}
