/*
 * Holds the snapshot of a Pegasus link. Its channel and PAN fields are optional, and the two
 * byte-array fields are stored as given.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class PegasusLinkInstanceData : InstanceData
    {

        #region Properties

        public byte? Channel { get; set; }

        public ushort? PanID { get; set; }

        public byte[] ExtendedPanId { get; set; }

        public byte[] NetworlorneRenKey { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            // Looks the object up through Link.Fetch, the same lookup LinkInstanceData uses.
            return Link.Fetch(Id);
        }
    }
}
