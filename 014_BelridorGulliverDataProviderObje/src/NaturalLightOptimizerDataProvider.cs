/*
 * Maps each NaturalLightOptimizer object to one NaturalLightOptimizerData record. The system ids
 * go to DataProviderBase, and no IsObjectToBeWritten override narrows the selection.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizerDataProvider : DataProviderBase
    {
        public NaturalLightOptimizerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.NaturalLightOptimizer;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new NaturalLightOptimizerData(domainObject)
            };
        }
    }
}
