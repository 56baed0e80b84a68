/*
 * Adds an IPv6 address to the link-node snapshot and inherits its empty info message.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class PegasusLinkNodeInstanceData : LinkNodeInstanceData
    {
        #region Properties

        public string IPv6Address { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            // Uses the same lookup as the base class.
            return LinkNode.Fetch(Id);
        }
    }
}
