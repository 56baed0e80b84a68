/*
 * Turns single scene raise/lower programming model objects into records, one
 * SingleSceneRaiseLowerProgrammingModelData per object, with SourceDomainObjectType telling which
 * kind of stored object this provider handles.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SingleSceneRaiseLowerProgrammingModelDataProvider : DataProviderBase
    {
        public SingleSceneRaiseLowerProgrammingModelDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SingleSceneRaiseLowerProgrammingModel; }
        }

        /// <summary>
        /// Each object maps to exactly one record; nothing is skipped or expanded.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SingleSceneRaiseLowerProgrammingModelData(domainObject) };
        }
    }

}
