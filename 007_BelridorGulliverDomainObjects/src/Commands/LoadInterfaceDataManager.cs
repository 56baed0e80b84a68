/*
 * Caches the result of a multi-switch-leg load interface calculation for the length of a command
 * transaction. Starting a transaction clears the cache and marks it valid, the first request
 * computes results for the controlling device and stores them, and ending the transaction discards
 * them. Outside a transaction every request recomputes.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal sealed class LoadInterfaceDataManager : Singleton<LoadInterfaceDataManager>, ILoadInterfaceDataManager, ICommandDataStorage
    {
        // Thread sync not provided as processing runs in the UI thread
        private Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> loadInterfaceResults = null;
        /// <summary>
        /// True only between StartTransaction and EndTransaction.
        /// </summary>
        private bool isValid = false;

        internal LoadInterfaceDataManager()
        {
            // Registers itself with the CommandManager singleton as an ICommandDataStorage as soon
            // as the singleton is created.
            Singleton<CommandManager>.Instance.RegisterDataStorageManager(this);
        }

        #region ICommandDataStorage Members

        public void StartTransaction()
        {
            loadInterfaceResults = null;
            isValid = true;
        }

        public void EndTransaction()
        {
            if (loadInterfaceResults != null)
            {
                loadInterfaceResults.Clear();
                loadInterfaceResults = null;
            }
            isValid = false;
        }

        public Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> GetLoadInterfaceResults(SwitchLeg switchleg, SwitchLegController switchlegController)
        {
            // Inside a transaction, the first computed dictionary is returned for every later
            // call, whatever switch leg or controller is passed.
            if (!isValid || loadInterfaceResults == null)
            {
                DomainDeviceBase device = (DomainDeviceBase)switchlegController.BelridorParent;

                DeviceParameters deviceParameters = device.GetDeviceParameters();
                // The switch leg's zone parameters replace the entry for the controller's output
                // number before the calculation runs.
                deviceParameters.DeviceProperties[switchlegController.OutputNumber] = switchleg.GetZoneParameters();

                loadInterfaceResults = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, device.CheckPowerLimitsForLoadInterface);
            }

            return loadInterfaceResults;
        }

        public Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> GetLoadInterfaceResults(Zone zone, ZoneControlUI zoneControlUI)
        {
            if (!isValid || loadInterfaceResults == null)
            {
                DomainDeviceBase device = (DomainDeviceBase)zoneControlUI.BelridorParent;

                DeviceParameters deviceParameters = device.GetDeviceParameters();
                // Uses the first switch leg assigned to the zone; a zone with none makes First
                // throw InvalidOperationException.
                deviceParameters.DeviceProperties[zoneControlUI.AssociatedSwitchLegController.OutputNumber] = ((SwitchLeg)zone.GetAssignedSwitchLegs().First()).GetZoneParameters();

                loadInterfaceResults = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, device.CheckPowerLimitsForLoadInterface);
            }

            return loadInterfaceResults;
        }

        #endregion
    }
}
