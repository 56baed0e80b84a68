/*
 * Exposes a wireless link node for transfer: its node number, the ID of the link it is assigned
 * to, its address on the link, its IPv6 address as bytes and its Xid. The joiner fields always
 * return null.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PegasusLinkNodeData : DataObjectBase
    {
        private PegasusLinkNode pegasusLinkNode;

        public PegasusLinkNodeData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            pegasusLinkNode = domainObject as PegasusLinkNode;
        }

        public Int64 LinkNodeNumber
        {
            get
            {
                return pegasusLinkNode.LinkNodeInfo.LinkNodeInfoNumber;
            }
        }
        public Int64? PegasusLinkID
        {//i.e., ID of Link Object 
            get
            {
                // Null when the node is not assigned to any link.
                return pegasusLinkNode.LinkAssignedTo?.Id;
            }
        }

        public Int64 AddressOnLink
        {
            get
            {
                // The node computes the address for the processor on each read.
                return pegasusLinkNode.GetAddressOnLinkForProcessor();
            }
        }

        public byte[] EUI64
        {
            get
            {
                return null;  //no joiners for this release
            }
        }

        public byte[] UnicastIPv6Address
        {
            get
            {
                // A null, empty or whitespace-only address yields null instead of a byte array.
                // Any other string is passed to NetworkUtilities for conversion, and nothing here
                // catches what that conversion throws.
                if (!string.IsNullOrWhiteSpace(pegasusLinkNode.IPv6Address))
                {
                    return NetworkUtilities.StringIPv6ToByteArray(pegasusLinkNode.IPv6Address);
                }
                else
                {
                    return null;
                }
            }
        }

        public string JoinerCredentials
        {
            get
            {
                return null;  //no joiners for this release
            }
        }

        public string Xid
        {
            get
            {
                return pegasusLinkNode.Xid;
            }
        }

        /// <summary>
        /// Clears the node reference only for an explicit dispose while isDisposed is false, then
        /// runs base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    pegasusLinkNode = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
