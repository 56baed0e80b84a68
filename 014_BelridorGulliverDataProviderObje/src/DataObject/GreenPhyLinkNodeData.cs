/*
 * Exposes a green PHY link node's processor values as data-object properties, reading each one
 * from the wrapped node at the moment it is read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects.DataObject
{
    public class GreenPhyLinkNodeData : LinkData
    {
        private GreenPhyLinkNode greenPhyLinkNode;

        public GreenPhyLinkNodeData(IDomainObject domainObject)
            : base(domainObject)
        {
            // Stays null when the domain object is not a GreenPhyLinkNode; the properties below
            // assume the cast succeeded.
            greenPhyLinkNode = domainObject as GreenPhyLinkNode;
        }

        public long? LinkID
        {
            get
            {
                // Null when the node has no assigned link; otherwise that link's Id.
                return greenPhyLinkNode.LinkAssignedTo == null ? null : (long?)greenPhyLinkNode.LinkAssignedTo.Id;
            }
        }

        public long LinkNodeNumber
        {
            get
            {
                return greenPhyLinkNode.LinkNodeInfo.LinkNodeInfoNumber;
            }
        }

        public long AddressOnLink
        {
            get
            {
                return greenPhyLinkNode.GetAddressOnLinkForProcessor();
            }
        }

        public long MACAddress
        {
            get
            {
                // Parsed on each read with long.Parse, so the stored text must be a plain base-10
                // integer.
                return long.Parse(greenPhyLinkNode.MACAddress);
            }
        }

        /// <summary>
        /// Clears the node reference before the base disposal runs, so the properties cannot be
        /// read afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    greenPhyLinkNode = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
