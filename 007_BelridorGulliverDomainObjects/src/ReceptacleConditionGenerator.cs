/*
 * Reuses the zone generator so that only zones whose control type is ReceptacleOutlet are offered
 * as receptacle conditions. The constructor sets that filter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ReceptacleConditionGenerator : ZoneConditionGenerator<ReceptacleConditionGenerator>
    {
        private ReceptacleConditionGenerator() : base(ConditionType.Receptacles)
        {

            possibleControlTypes = new[]
            {
                ControlType.ReceptacleOutlet
            };
        }
    }
}
