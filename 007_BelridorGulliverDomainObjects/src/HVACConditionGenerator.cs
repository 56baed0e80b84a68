/*
 * Registers the HVAC condition kind with the shared zone generator and allows HVAC as its only
 * control type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// HVAC Condition generator 
    /// </summary>
    public class HVACConditionGenerator : ZoneConditionGenerator<HVACConditionGenerator>
    {
        private HVACConditionGenerator()
            : base(ConditionType.HVAC)
        {
            possibleControlTypes = new ControlType[] { ControlType.HeatingVentilationAirConditioning};
        }
    }
}
