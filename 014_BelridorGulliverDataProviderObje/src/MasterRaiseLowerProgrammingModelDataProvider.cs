/*
 * Maps each MasterRaiseLowerProgrammingModel object to one MasterRaiseLowerProgrammingModelData
 * record. It passes the system ids to DataProviderBase and applies no filter beyond the base
 * check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class MasterRaiseLowerProgrammingModelDataProvider : DataProviderBase
    {
        public MasterRaiseLowerProgrammingModelDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.MasterRaiseLowerProgrammingModel;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new MasterRaiseLowerProgrammingModelData(domainObject)
            };
        }
    }
}
