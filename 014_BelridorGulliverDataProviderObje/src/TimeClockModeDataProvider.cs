/*
 * Maps time clock mode objects to TimeClockModeData records one to one; SourceDomainObjectType
 * names ObjectType.TimeClockMode as the kind this provider serves.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockModeDataProvider : DataProviderBase
    {
        public TimeClockModeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.TimeClockMode; }
        }

        /// <summary>
        /// Always a single record built from the given mode.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new TimeClockModeData(domainObject) };
        }
    }

}
