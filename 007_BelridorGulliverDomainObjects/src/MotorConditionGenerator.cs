/*
 * Reuses the zone generator so that only zones whose control type is Motor are offered as motor
 * conditions.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class MotorConditionGenerator : ZoneConditionGenerator<MotorConditionGenerator>
    {
        private MotorConditionGenerator() : base(ConditionType.Motor)
        {
            possibleControlTypes = new[] 
            {
                ControlType.Motor
            };
        }
    }
}
