/*
 * Zone chaining scope as bit values 1 and 2 without a Flags attribute; nothing is 0, so a default
 * value matches no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PartitionZoneChainingType
    {
        [I18NInformationAttribute(ResourceConstants.CHAIN_ZONE_CONTROL_LOCAL_ONLY)]
        ZoneControlLocalAreaOnly = (1 << 0),
        [I18NInformationAttribute(ResourceConstants.CHAIN_ZONE_CONTROL_CONNECTED_ONLY)]
        ZoneControlConnectedAreaOnly = (1 << 1),
    }
}
