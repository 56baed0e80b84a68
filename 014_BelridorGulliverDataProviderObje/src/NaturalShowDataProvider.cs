/*
 * Maps each NaturalShow object to one NaturalShowData record. The system ids go to
 * DataProviderBase, and no IsObjectToBeWritten override narrows the selection.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowDataProvider : DataProviderBase
    {
        public NaturalShowDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.NaturalShow;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new NaturalShowData(domainObject)
            };
        }
    }
}
