/*
 * Produces one StateVariableData record for each state variable object handed in;
 * SourceDomainObjectType names that kind as this provider's source.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StateVariableDataProvider : DataProviderBase
    {
        public StateVariableDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.Variable; }
        }

        /// <summary>
        /// Each object gives exactly one record; none are skipped.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new StateVariableData(domainObject) };
        }
    }

}
