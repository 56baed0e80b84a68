/*
 * Exposes a link node for transfer: its processor link type, node number, model info, assigned
 * link, address, node type and Xid, each read from the wrapped LinkNode when asked.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LinkNodeData : DataObjectBase
    {
        private LinkNode linkNode;
        public LinkNodeData(IDomainObject linkNodeObject)
            : base(linkNodeObject)
        {
            linkNode = linkNodeObject as LinkNode;
        }
        #region Processor Properties

        public long LinkType
        {
            // The node computes its own processor link type; LinkData uses the same call when the
            // link has an owner node.
            get { return (long)linkNode.GetLinkTypeForProcessor(); }
        }

        public long LinkNodeNumber
        {
            // The node number is sent as stored, with no decrement, whereas
            // LinkData.ProcessorLinkNumber subtracts 1 from it.
            get { return linkNode.LinkNodeInfo.LinkNodeInfoNumber; }
        }

        public long ModelnfoId
        {
            get { return linkNode.LinkNodeInfo.ModelInfo.Id; }
        }

        public long RefLinkId
        {
            // The assigned link is reduced to its ID by GetDefaultID.
            get { return GetDefaultID(linkNode.LinkAssignedTo); }
        }

        public long AddressOnLink 
        {
            // The address on the link is the processor form computed by the node, not a stored
            // field.
            get { return linkNode.GetAddressOnLinkForProcessor(); }
        }

        public long LinkNodeType
        {
            get { return linkNode.GetLinkNodeType(); }
        }

        /// <summary>
        ///Sandwich device side xid
        /// </summary>
        public string Xid
        {
            get { return linkNode.Xid; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {                
                if (disposing)
                {
                    linkNode = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
