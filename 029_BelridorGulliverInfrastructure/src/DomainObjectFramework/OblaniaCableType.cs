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
        LeadOutCable,
        // The two transition cables that 004's cable calculator and circuit validator name;
        // added after the others so that no number moves.
        OcularTransition,
        Octopus,

        // The members that the catalogue (036) names.
        RA2_Power = 6
    }
}
