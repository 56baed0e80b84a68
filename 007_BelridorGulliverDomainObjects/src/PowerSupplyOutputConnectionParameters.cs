/*
 * Parameters for connecting to a power supply output. They add an optional index to the base
 * connectable. The index is fixed at construction and stays null when the caller leaves it out.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates the parameters required to create connection.
    /// </summary>
    public class PowerSupplyOutputConnectionParameters : ConnectionParameters
    {
        #region Fields

        /// <summary>
        /// Represents index on any complex device.
        /// </summary>
        private int? index;

        #endregion Fields

        #region Properities

        /// <summary>
        /// Gets connection index.
        /// </summary>
        public int? Index
        {
            get
            {
                return index;
            }
        }

        #endregion Properities

        #region Constructors/Finalizer

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyOutputConnectionParameters" /> class.
        /// </summary>
        internal PowerSupplyOutputConnectionParameters(IConnectable connectable, int? index = null)
            : base(connectable)
        {
            // Null is a valid value and is stored as passed.
            this.index = index;
        }

        #endregion Constructors/Finalizer
    }
}
