/*
 * Turns each daylighting set point level assignment into a single
 * DaylightingSetPointLevelAssignmentData record. The provider keeps no state and overrides no
 * filter, so every assignment the base accepts is written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingSetPointLevelAssignment Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DaylightingSetPointLevelAssignmentDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingSetPointLevelAssignmentDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the provider always reads the same object type.
                return ObjectType.DaylightingSetPointLevelAssignment;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the daylighting set point level assignment data from the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // One record per assignment, built from the uncast domain object. The returned list is
            // new on every call, so changing it affects no later call.
            return new List<IDataObject> { new DaylightingSetPointLevelAssignmentData(domainObject) };
        }

        #endregion Protected methods
    }
}
