/*
 * Registers the Fan condition kind with the shared zone generator and accepts both variable-speed
 * and single-speed fan control types.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Fan Condition generator 
    /// </summary>
    public class FanConditionGenerator : ZoneConditionGenerator<FanConditionGenerator>
    {
        private FanConditionGenerator()
            : base(ConditionType.Fan)
        {
            possibleControlTypes = new ControlType[] { ControlType.VariableSpeedFanControl, ControlType.SingleSpeedFanControl };
        }
    }
}
