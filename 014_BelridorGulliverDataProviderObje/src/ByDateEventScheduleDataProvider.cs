/*
 * Turns each ByDateEventSchedule domain object into one ByDateEventScheduleData record. It uses
 * the base class's write filter unchanged, and it is written with an expression-bodied source-type
 * property instead of a getter block.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{    /// <summary>
     /// Data Provider for ByDateEventSchedule.
     /// </summary>
    public class ByDateEventScheduleDataProvider : DataProviderBase
    {
        /// <summary>
        /// Constructor for ByDateEventScheduleDataProvider
        /// </summary>
        public ByDateEventScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        /// <summary>
        /// Source Object Type 
        /// </summary>
        public override ObjectType SourceDomainObjectType => ObjectType.ByDateEventSchedule;

        /// <inheritdoc />
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new list is built on every call, always holding exactly one record. The domain
            // object is handed over as an IDomainObject, without a cast.
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ByDateEventScheduleData(domainObject)
            };

            return listDataObjects;
        }
    }
}
