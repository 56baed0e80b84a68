/*
 * Holds a link's snapshot, with its subnet address and RF channel, and looks up the live link by
 * Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class LinkInstanceData : InstanceData
    {
        #region Properties

        public ushort SubnetAddress { get; set; }

        public byte SystemRFChannel { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return Link.Fetch(Id);
        }
    }
}
