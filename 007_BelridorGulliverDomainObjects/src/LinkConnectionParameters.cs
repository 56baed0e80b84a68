/*
 * Parameters for a link connection: the connectable, an optional index and a flag saying whether
 * the link is reversed against the connectable. Both extra values are fixed by the internal
 * constructor and exposed read-only.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates the parameters required to create link connection.
    /// </summary>
    public class LinkConnectionParameters : ConnectionParameters
    {
        #region Fields

        /// <summary>
        /// Represents index on any complex device.
        /// </summary>
        private int? index;

        /// <summary>
        /// Represents whether link needs to be reversed against a connectable.
        /// </summary>
        private bool isLinkReversingRequired;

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

        /// <summary>
        /// Gets a value indicating whether link reversing is required.
        /// </summary>
        public bool IsLinkReversingRequired
        {
            get
            {
                return isLinkReversingRequired;
            }
        }

        #endregion Properities

        #region Constructors/Finalizer

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkConnectionParameters" /> class.
        /// </summary>
        internal LinkConnectionParameters(IConnectable connectable, int? index = null, bool isLinkReversingRequired = true)
            : base(connectable)
        {
            this.index = index;
            // The flag defaults to true, so a caller that leaves it out gets parameters marked for
            // reversing. The index defaults to null.
            this.isLinkReversingRequired = isLinkReversingRequired;
        }

        #endregion Constructors/Finalizer
    }
}
