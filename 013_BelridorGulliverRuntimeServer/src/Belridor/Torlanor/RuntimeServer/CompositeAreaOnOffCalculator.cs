/*
 * Decides whether a composite area is on from the level last cached for it in MonitorCache.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Strategy class for calculating the Composite Monitor Identifier's area value parameter value.
    /// </summary>
    class CompositeAreaOnOffCalculator : AreaOnOffCalculator
    {
        /// <summary>
        /// Returns the area On Off value for the given monitor identifier.
        /// </summary>
        internal override bool GetIsOnValue(MonitorIdentifier monitorId)
        {
            
            MonitorValue monitorValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            float? areaLevel = (float?)monitorValue.ParameterValue;
            // Convert.ToUInt32 rounds to the nearest integer: 0.4 gives 0 and counts as off, 50.0
            // is on, and anything that rounds above 100 is off.
            uint level = areaLevel != null ? Convert.ToUInt32(areaLevel) : 0;
            return level > 0 && level <= 100;
        }
    }
}
