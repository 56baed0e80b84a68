/*
 * Base parameter object that records only which connectable a connection is being made for;
 * subclasses add data for particular connection kinds. The connectable is set once by the internal
 * constructor and is exposed read-only.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates the parameters required to create connection.
    /// </summary>
    public class ConnectionParameters : IConnectionParameters
    {
        #region Fields

        /// <summary>
        /// Represents the connectable item to which the parameter class belongs.
        /// </summary>
        private IConnectable connectable;

        #endregion Fields

        #region Properities

        /// <summary>
        /// Gets the item to which the connection parameter class belongs.
        /// </summary>
        public IConnectable Connectable
        {
            get
            {
                return connectable;
            }
        }

        #endregion Properities

        #region Constructors/Finalizer

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionParameters" /> class.
        /// </summary>
        /// <param name="connectable">Represents the item to which the connection parameter class belongs.</param>
        internal ConnectionParameters(IConnectable connectable)
        {
            // There is no null check, so a null connectable is kept and shows up only when
            // Connectable is read.
            this.connectable = connectable;
        }

        #endregion Constructors/Finalizer
    }
}
