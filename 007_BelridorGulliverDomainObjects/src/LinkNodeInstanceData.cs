/*
 * Holds the snapshot of a node on a link, with its optional address and ballast-addressed flag. It
 * looks up the live node by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class LinkNodeInstanceData : InstanceData
    {
        #region Properties

        public uint? AddressOnLink { get; set; }

        public bool IsBallastAddressed { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return LinkNode.Fetch(Id);
        }

        public override string GetInfoMessage(InstanceDataValidationType validationType)
        {
            // Returns an empty message for every result, which also covers the Pegasus node
            // subclass.
            return string.Empty;
        }
    }
}
