/*
 * Maps each daylighting region object to one DaylightingRegionData record, with no filtering
 * beyond the base write filter. The constructor only forwards the system ids to the base.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingRegion Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DaylightingRegionDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingRegionDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the selected object type never changes between reads.
                return ObjectType.DaylightingRegion;
            }
        }

        #endregion Public properties

        #region Protected methods
        
        /// <summary>
        /// Extracts the daylighting region data from the domain object
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per region, built from the uncast domain object. The list is new
            // on every call, so a caller that adds to it affects no other call.
            return new List<IDataObject> { new DaylightingRegionData(domainObject) };
        }

        #endregion Protected methods
    }
}
