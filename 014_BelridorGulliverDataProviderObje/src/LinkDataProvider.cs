/*
 * Produces records for links and for link nodes, with one provider per object type. Each provider
 * maps an object to a single record, and only the base check decides what is written.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LinkDataProvider : DataProviderBase
    {
        public LinkDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.Link;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LinkData(domainObject)
            };
        }
    }

    /// <summary>
    /// Link nodes come from their own LinkNode object type, so links and link nodes are written as
    /// separate record kinds.
    /// </summary>
    public class LinkNodeDataProvider : DataProviderBase
    {
        public LinkNodeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LinkNode;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LinkNodeData(domainObject)
            };
        }
    }
}
