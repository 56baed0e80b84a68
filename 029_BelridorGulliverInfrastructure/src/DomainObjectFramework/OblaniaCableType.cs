/*
 * Light-bar cable kinds; None is zero, so it is the default.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum OblaniaCableType
    {
        None,
        JumperCable,
        LeaderCable,
        LeadOutCable
    }
}
