/*
 * Command data storage for ballast interface sizing. It counts the junction box interfaces needed
 * for a wattage and fixture load, and returns candidate or compatible interface results for a
 * zone, its UI or its parameters. It also picks a default model and answers yes or no on whether
 * any solution or voltage fits. Because it is stateful, Reset clears what earlier calls stored.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command data manager to manage the BallastInterface calculations.
    /// </summary>
    public interface IBallastInterfaceDataManager : ICommandDataStorage
    {
        /// <summary>
        /// Calculates the number of junction box ballast interfaces required to support the base criteria.
        /// </summary>
        /// <param name="totalWattage">Total wattage.</param>
        /// <param name="totalFixtureQuantity">Total fixture quantity.</param>
        /// <param name="ballastInterfaceMaxPower">Maximum power for the zone controller - can be null is zero.</param>
        /// <param name="maximumNumberOfDrivers">Maximum drivers and sensors - can be null is zero.</param>
        int CalculateNumberOfJunctionBoxBallastInterfacesRequired(uint totalWattage, uint totalFixtureQuantity, double? ballastInterfaceMaxPower, double? maximumNumberOfDrivers);

        /// <summary>
        /// Same as the overload with verifyWattage, without choosing that flag.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, Zone existingZone, Link ecoLink);

        /// <summary>
        /// The extra flag controls wattage verification for this lookup.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, Zone existingZone, Link ecoLink, bool verifyWattage);

        System.Collections.ObjectModel.ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, ZoneControlUI zoneControlUI);

        /// <summary>
        /// Works from ZoneParameters alone, with no Zone object.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(ZoneParameters zoneParameters);

        /// <summary>
        /// Narrower variant that returns only compatible results.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<BallastInterfaceResult> GetCompatibleBallastInterfaceResults(ZoneParameters zoneParameters);

        /// <summary>
        /// Returns a single default model for the parameters rather than a list of results.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetDefaultBallastInterface(ZoneParameters zoneParameters);

        /// <summary>
        /// Yes or no form of the result lookups, taking the command and the new and existing zones,
        /// together with the device.
        /// </summary>
        bool IsBallastInterfaceSolutionAvailable(ICommand command, Zone newZone, Zone existingZone, DomainDeviceBase device);
        
        bool IsBallastInterfaceSolutionAvailable(SwitchLeg switchLeg, ZoneParameters zoneParameters, Link ecoLink, Fixture changedFixture);
        
        bool IsBallastInterfaceSolutionAvailable(Zone zone, ZoneParameters zoneParameters, Link ecoLink, Fixture changedFixture);
        
        bool IsVoltageSupportedByBallastInterface(SwitchLeg switchLeg, ZoneParameters zoneParameters);
        
        /// <summary>
        /// Used to reset the current state
        /// </summary>
        void Reset();
    }
}
