/*
 * Maps each NaturalLightOptimizerFadeFighterProgramming object to one record of the matching data
 * class. It is kept apart from NaturalLightOptimizerDataProvider, which reads the optimizer
 * objects themselves, and it applies no filter beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizerFadeFighterProgrammingDataProvider : DataProviderBase
    {
        public NaturalLightOptimizerFadeFighterProgrammingDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.NaturalLightOptimizerFadeFighterProgramming;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            { 
                new NaturalLightOptimizerFadeFighterProgrammingData(domainObject)
            };
                
        }
    }
}
