/*
 * Maps each NaturalLightOptimizerStage object to one NaturalLightOptimizaerStageData record.
 * Stages are read as their own object type, so they are written separately from the optimizer
 * records.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizerStageDataProvider : DataProviderBase
    {
        public NaturalLightOptimizerStageDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.NaturalLightOptimizerStage;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new NaturalLightOptimizaerStageData(domainObject)
            };
        }
    }
}
