/*
 * Registers the DMX condition kind with the shared zone generator and allows DMX as its only
 * control type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DMX Condition generator 
    /// </summary>
    public class DMXConditionGenerator : ZoneConditionGenerator<DMXConditionGenerator>
    {
        private DMXConditionGenerator()
            : base(ConditionType.DMX)
        {
            possibleControlTypes = new ControlType[] { ControlType.DMX };
        }
    }
}
