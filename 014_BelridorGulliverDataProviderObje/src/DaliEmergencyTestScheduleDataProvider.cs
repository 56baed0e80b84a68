/*
 * Maps each DALI emergency test schedule object to a single DaliEmergencyTestScheduleData record,
 * applying no filter beyond the base one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Supplies only the source type and the record builder; object selection and write filtering
    /// stay with the base.
    /// </summary>
    public class DaliEmergencyTestScheduleDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaliEmergencyTestScheduleDataProvider(IEnumerable<uint> systemIds)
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
                // Fixed for the provider's lifetime.
                return ObjectType.DaliEmergencyTestSchedule;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the data from the domain object....
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // One record per schedule, built from the uncast domain object; each call returns a
            // new list.
            return new List<IDataObject>() { new DaliEmergencyTestScheduleData(domainObject) };
        }

        #endregion Protected methods
    }
}
