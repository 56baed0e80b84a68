/*
 * Presents a wireless link node whose parent view is a smart lamp. It exposes the node's IPv6
 * address as a read-write pass-through to the domain object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class PegasusLinkNodeModelView : LinkNodeModelView, IParentModelViewType<SmartLampModelView, SmartLamp>
    {
        internal PegasusLinkNode PegasusLinkNode
        {
            get { return (PegasusLinkNode)DomainObject; }
        }

        public string IPv6Address
        {
            get { return PegasusLinkNode.IPv6Address; }
            set { PegasusLinkNode.IPv6Address = value; }
        }
    }
}
