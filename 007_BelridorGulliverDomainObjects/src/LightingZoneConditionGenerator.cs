/*
 * Written for the build: ConditionType maps its LightingZone condition kind to this generator, which the first
 * commit declares nowhere. Like the other zone generators, it lists the zones whose control type is a lighting one
 * (ControlType.IsLightingControlType).
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class LightingZoneConditionGenerator : ZoneConditionGenerator<LightingZoneConditionGenerator>
    {
        private LightingZoneConditionGenerator()
            : base(ConditionType.LightingZone)
        {
            possibleControlTypes = Enum.GetValues<ControlType>().Where(controlType => controlType.IsLightingControlType()).ToArray();
        }
    }
}
