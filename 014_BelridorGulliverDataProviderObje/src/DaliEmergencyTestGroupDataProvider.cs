/*
 * Turns every DALI emergency test group object into a single DaliEmergencyTestGroupData record.
 * There is no filter override, so the base write filter alone decides which groups are written.
 * The untyped domain object goes to the record constructor without a cast.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Represents the data provider for Dali emergency test groups.
    /// </summary>
    public class DaliEmergencyTestGroupDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaliEmergencyTestGroupDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the provider reads the same object type for its whole lifetime.
                return ObjectType.DaliEmergencyTestGroup;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Exxtracting DALI emergency test group params from domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per group; a new list is returned on each call.
            return new List<IDataObject> { new DaliEmergencyTestGroupData(domainObject) };
        }

        #endregion Protected methods
    }
}
