/*
 * Exposes a link for transfer: its info, capacity, type, processor link number, subnet settings,
 * refresh rate, Xid and the owner it belongs to. The owning link node is looked up once in the
 * constructor and kept. Link type, processor link number and owner fields depend on that node:
 * each falls back to the link's own info or to null when there is no owner node.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LinkData : TypedDataObjectBase<Link>
    {
        #region Private Fields

        /// <summary>
        /// The owner node is set once at construction and is readonly, so a change of owner
        /// afterwards is not seen by this object.
        /// </summary>
        private readonly LinkNode ownerLinkNode;
        #endregion

        #region Public Properties

        public long LinkInfoId
        {
            get
            {
                return TypedDomainObject.LinkInfo.Id;
            }
        }

        public long MaxNumberOfAddressesOnLink
        {
            get
            {
                // The address capacity is computed by the link itself from
                // GetMaximumNumberOfLinkNodes.
                return TypedDomainObject.GetMaximumNumberOfLinkNodes();
            }
        }

        public long LinkType
        {
            // With an owner node, the node decides the processor link type; without one, the type
            // comes from the link info's own LinkType.
            get { return (long)(ownerLinkNode != null ? ownerLinkNode.GetLinkTypeForProcessor() : TypedDomainObject.LinkInfo.LinkType.GetProcessorLinkType()); }
        }

        public long? ProcessorLinkNumber
        {
            get
            {
                // A number is sent only when the owner node sits directly under a Processor; with
                // no owner node or any other parent, the result is null.
                if (ownerLinkNode?.BelridorParent is Processor)
                {
                    //processor side is index base
                    return (long)(ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber - 1u);
                }
                // Null, not 0, tells the receiver that no processor link number applies.
                return null;
            }
        }

        public long? SubnetAddress
        {
            get { return this.GetDefaultValue(TypedDomainObject.SubnetAddress); }
        }

        public long? SubnetChannel
        {
            get { return this.GetDefaultValue(TypedDomainObject.SystemRFChannel); }
        }

        public long? NumberOfRepeaters
        {
            get { return this.GetDefaultValue(TypedDomainObject.NumberOfRepeaters); }
        }

        public long MaximumDeviceNumber
        {
            get { return TypedDomainObject.MaximumDeviceNumber; }
        }

        public long LinkRefreshRate
        {
            get { return (long)TypedDomainObject.RefreshRate; }
        }

        /// <summary>
        ///Sandwich device side xid
        /// </summary>
        public string Xid {
            get { return TypedDomainObject.Xid; }
        }

        public long? RefOwnerID
        {
            get
            {
                // Without an owner node the ID is null and sent as null, so the receiver can tell
                // there is no owner.
                uint? id = ownerLinkNode?.BelridorParent?.Id;
                return id.HasValue ? id.GetValueOrDefault() : (long?)null;
            }
        }

        public long? RefOwnerType
        {
            get
            {
                // Null-conditional access on both the node and its parent gives null when either
                // is missing; otherwise the ObjectType is cast to its numeric code.
                ObjectType? type = ownerLinkNode?.BelridorParent?.ObjectType;
                return type.HasValue ? (long)type.GetValueOrDefault() : (long?)null;
            }
        }
        #endregion

        #region Constructors

        public LinkData(IDomainObject domainObject)
            : base(domainObject)
        {
            ownerLinkNode = TypedDomainObject.GetOwnerLinkNode();
        }
        #endregion
    }
}
