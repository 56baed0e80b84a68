/*
 * Produces one SimpleConditionalProgrammingModelData record for each domain object it receives,
 * with SourceDomainObjectType identifying the simple conditional programming model as the kind of
 * object this provider serves.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SimpleConditionalProgrammingModelDataProvider : DataProviderBase
    {
        public SimpleConditionalProgrammingModelDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SimpleConditionalProgrammingModel; }
        }

        /// <summary>
        /// The result always holds one element built straight from the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SimpleConditionalProgrammingModelData(domainObject) };
        }
    }

}
