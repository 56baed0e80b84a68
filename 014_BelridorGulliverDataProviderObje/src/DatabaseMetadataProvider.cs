/*
 * Emits each database metadata object as one DatabaseMetadata record and keeps the base write
 * filter unchanged, so the metadata goes through the same provider path as the lighting objects. A
 * fresh one-element list is returned on every call.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     Datibase Metadata Provider
    /// </summary>
    /// <inherirdoc/>
    public class DatabaseMetadataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DatabaseMetadataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the selection never varies between reads.
                return ObjectType.DATABASE_METADATA;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the database metadata from the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per metadata object; the domain object is passed to the record
            // constructor without a cast.
            return new List<IDataObject> { new DatabaseMetadata(domainObject) };
        }

        #endregion Protected methods
    }
}
