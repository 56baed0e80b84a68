/*
 * Holds the domain snapshot, with the BACnet flag and base address, and looks up the live domain
 * by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class DomainInstanceData : InstanceData
    {
        public bool IsBACNetSettingEnabled { get; set; }

        public int BaseAddress { get; set; }

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return Domain.Fetch(Id);
        }
    }
}
