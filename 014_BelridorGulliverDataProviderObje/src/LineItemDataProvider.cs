/*
 * Maps each LineItem object to one LineItemData record. The system ids go to DataProviderBase, and
 * no IsObjectToBeWritten override narrows the selection.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LineItemDataProvider : DataProviderBase
    {
        public LineItemDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LineItem;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LineItemData(domainObject)
            };
        }
    }
}
