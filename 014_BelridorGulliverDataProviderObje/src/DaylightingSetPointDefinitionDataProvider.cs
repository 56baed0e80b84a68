/*
 * Produces one DaylightingSetPointDefinitionData record for each daylighting set point definition
 * object. Apart from the constant source type and the record builder, all behaviour, including the
 * write filter, comes from the base.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingSetPointDefinition Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DaylightingSetPointDefinitionDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingSetPointDefinitionDataProvider(IEnumerable<uint> systemIds)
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
                // Returned on every read, so the selected object type never varies.
                return ObjectType.DaylightingSetPointDefinition;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the daylighting set point definition data from the domain object
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per definition; the uncast domain object goes straight to the
            // record constructor, and a new list is returned each call.
            return new List<IDataObject> { new DaylightingSetPointDefinitionData(domainObject) };
        }

        #endregion Protected methods
    }
}
