/*
 * Turns each daylighting sensor connection object into one DaylightingSensorConnectionData record.
 * The constructor only forwards the system ids, and there is no filter override, so the base write
 * filter alone decides which connections are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingSensorConnection Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DaylightingSensorConnectionDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingSensorConnectionDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        ///     The source domain object type for this data provider.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // Fixed for the provider's lifetime, so every read selects the same connection
                // objects.
                return ObjectType.DaylightingSensorConnection;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the daylighting sensor connection from the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // One record per connection; the domain object is passed without a cast, so type
            // handling rests with the record constructor.
            return new List<IDataObject> { new DaylightingSensorConnectionData(domainObject) };
        }

        #endregion Protected methods
    }
}
