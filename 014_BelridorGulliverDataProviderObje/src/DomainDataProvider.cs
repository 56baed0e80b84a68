/*
 * Builds one DomainData record for each domain object. DaliEmergencyTestInfoDataProvider also
 * reads domain objects and builds its own record kind, so each domain yields one record from
 * each of the two providers.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Data provider class for domain data.
    /// </summary>
    /// <inheritdoc/>
    public class DomainDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DomainDataProvider(IEnumerable<uint> systemIds)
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
                // Shared with DaliEmergencyTestInfoDataProvider; changing it here moves only the
                // domain records.
                return ObjectType.Domain;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Constructs a list containing a new instance of the DomainData object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // No filter override, so every domain the base accepts is written, and the domain
            // object is passed uncast.
            return new List<IDataObject> { new DomainData(domainObject) };
        }

        #endregion Protected methods
    }
}
