/*
 * Serves single action programming model objects: SourceDomainObjectType names that kind, and
 * GetDataObjects wraps each object it is given in one SingleActionProgrammingModelData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SingleActionProgrammingModelDataProvider : DataProviderBase
    {
        public SingleActionProgrammingModelDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SingleActionProgrammingModel; }
        }

        /// <summary>
        /// Always a one-element list; this provider adds no filter or split of its own.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SingleActionProgrammingModelData(domainObject) };
        }
    }

}
