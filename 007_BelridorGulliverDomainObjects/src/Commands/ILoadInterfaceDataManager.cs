/*
 * Command data storage that computes load interface results for a switch leg with its controller,
 * or for a zone with its UI.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public interface ILoadInterfaceDataManager : ICommandDataStorage
    {
        /// <summary>
        /// Results are grouped by a ushort key, each holding a list of multi-switch-leg calculation
        /// results.
        /// </summary>
        Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> GetLoadInterfaceResults(SwitchLeg switchleg, SwitchLegController switchlegController);
        Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> GetLoadInterfaceResults(Zone zone, ZoneControlUI zoneControlUI);
    }
}
