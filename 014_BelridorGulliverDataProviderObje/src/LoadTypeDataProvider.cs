/*
 * Maps each LoadType object to one LoadTypeData record. The system ids go to DataProviderBase, and
 * no IsObjectToBeWritten override narrows the selection.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LoadTypeDataProvider : DataProviderBase
    {
        public LoadTypeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LoadTypeValues;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LoadTypeData(domainObject)
            };
        }
    }
}
