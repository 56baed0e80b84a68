/*
 * Exposes a wireless link's radio and network settings together with details of the link node that
 * owns it. The owning node is looked up once in the constructor. The link type, processor link
 * number and owner getters reuse it, and each falls back to null or to the link's own info when
 * there is no owner.
 */
using System;
 

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PegasusLinkData : TypedDataObjectBase<PegasusLink>
    {
        /// <summary>
        /// Set once in the constructor and may be null. The getters below handle that case with
        /// null-conditional access or an explicit null check.
        /// </summary>
        private readonly LinkNode ownerLinkNode;

        public PegasusLinkData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            ownerLinkNode = TypedDomainObject.GetOwnerLinkNode();
        }

        public Int64 LinkInfoID
        {
            get
            {
                return Convert.ToUInt32( TypedDomainObject.LinkInfo.LinkType.GetProcessorLinkType() );
            }
        }

        //ProcessorLinkType
        public Int64 LinkType
        {
            get
            {
                // The owning node's processor link type takes precedence. Only when there is no
                // owner does the link's own LinkInfo type supply the value.
                return (int) (ownerLinkNode != null ? ownerLinkNode.GetLinkTypeForProcessor() : TypedDomainObject.LinkInfo.LinkType.GetProcessorLinkType() );
            }
        }

        //index for internal link
        public Int64? ProcessorLinkNumber
        {
            get
            {
                // A number is produced only when an owner exists and its parent is a Processor.
                // For example, node info number 3 gives 2.
                if ( ownerLinkNode?.BelridorParent is Processor )
                {
                    //subtract 1 from number; make processor array start at 0 rather than 1 so they match 
                    return ( ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber - 1 );
                }
                else
                { 
                    return null; 
                } 
            }
        }

        public Int64? Channel
        {
            get
            {
                return TypedDomainObject.Channel;
            }
        }

        public Int64? PanID
        {
            get
            {
                return TypedDomainObject.PanID;
            }
        }

        public byte[] ExtendedPanId
        {
            get 
            {
                return TypedDomainObject.ExtendedPanId;
            }
        }

        public string NetworkName
        {
            get
            {
                return TypedDomainObject.NetworkName;
            }
        }

        public byte[] NetworlorneRenKey
        {
            get
            {
                return TypedDomainObject.NetworlorneRenKey;
            }
        }

        public string Xid
        {
            get
            {
                return TypedDomainObject.Xid;
            }
        }
        

        public Int64? RefOwnerID
        {
            get
            {
                // Null propagates when there is no owning node. Otherwise the parent's ID is
                // widened to Int64.
                uint? id = ownerLinkNode?.BelridorParent.Id;
                return (id == null) ? null : (Int64?)id;
            }
        }

        public Int64? RefOwnerType
        {
            get
            {
                ObjectType? ownerType = ownerLinkNode?.BelridorParent.ObjectType;

                return (ownerType == null) ? null : (Int64?)ownerType;
            }
        }
    }
}
