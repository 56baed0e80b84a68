/*
 * Maps each LoadShedding object to one LoadSheddingData record. The system ids go to
 * DataProviderBase, and there is no filter beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LoadSheddingDataProvider : DataProviderBase
    {
        public LoadSheddingDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LoadShedding;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LoadSheddingData(domainObject)
            };
        }
    }
}
