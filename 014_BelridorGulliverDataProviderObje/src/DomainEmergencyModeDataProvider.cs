/*
 * Maps each domain emergency mode object to one DomainEmergencyModeData record, with no filter
 * beyond the base one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DomainEmergencyMode Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DomainEmergencyModeDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DomainEmergencyModeDataProvider(IEnumerable<uint> systemIds)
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
                return ObjectType.DomainEmergencyMode;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Exactly one record per object, built from the uncast domain object. The list is created
        /// fresh on every call, so callers may change it without affecting other calls.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DomainEmergencyModeData(domainObject) };
        }

        #endregion Protected methods
    }
}
