/*
 * Maps each LinearSmartLamp object to one LinearSmartLampData record. The system ids go to
 * DataProviderBase, and no override narrows the selection beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LinearSmartLampDataProvider : DataProviderBase
    {
        public LinearSmartLampDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LinearSmartLamp;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LinearSmartLampData(domainObject)
            };
        }
    }
}
