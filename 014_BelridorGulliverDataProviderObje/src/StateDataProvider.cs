/*
 * Maps state domain objects to StateData records one to one, with SourceDomainObjectType naming
 * ObjectType.State as the kind this provider serves.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StateDataProvider : DataProviderBase
    {
        public StateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.State; }
        }

        /// <summary>
        /// Always returns a single record built from the object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new StateData(domainObject) };
        }
    }

}
