/*
 * Maps each domain nightlight mode object to one DomainNightlightModeData record, with no filter
 * beyond the base one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DomainNightlightMode Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DomainNightlightModeDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DomainNightlightModeDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the provider reads the same object type on every read.
                return ObjectType.DomainNightLightMode;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Exactly one record per object; the domain object is passed uncast. A new list is
        /// returned each call, so callers may change it freely.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DomainNightlightModeData(domainObject) };
        }

        #endregion Protected methods
    }
}
