/*
 * Maps a domain object type to the data service that builds its quote entries, taking each service
 * from PlaceDataServicesContainer. Related types share a service: every enclosure type goes to the
 * enclosure device service, and every sensor type goes to the sensor service.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Factory class for creating instances of types implementing <see cref="IPhysicalProductDataService"/>.
    /// </summary>
    public static class BelridorCloudPhysicalProductDataServiceFactory
    {
        /// <summary>
        /// Gets the instance of <see cref="IPhysicalProductDataService"/> associated with the specified object type.
        /// </summary>
        /// <param name="objectType">The object type for which the data service is required.</param>
        /// <returns>The instance of <see cref="IPhysicalProductDataService"/> for the provided object type.</returns>
        /// <exception cref="System.NotImplementedException">Thrown when the provided object type is not supported.</exception>
        public static IPhysicalProductDataService GetPhysicalProductDataServiceInstance(ObjectType objectType)
        {
            // CarriageReturnControlStation goes to the control station data service, not the
            // device service that the other control stations use. ControlStationKit goes to the
            // enclosure data service, not the enclosure device service. Any type not listed throws
            // NotImplementedException, so each newly supported type needs its own arm here.
            return objectType switch
            {
                ObjectType.Enclosure or ObjectType.RackMountEnclosure or ObjectType.PowerPakFixtureControllerEnclosure or ObjectType.AthenaProcessorEnclosure => PlaceDataServicesContainer.GetEnclosureDeviceDataService(),
                ObjectType.ControlStation or ObjectType.EntryHallControlStation or ObjectType.RetrofitKeypadBase or ObjectType.PCSControlStation or ObjectType.SCSControlStation or ObjectType.RemoteControlStation => PlaceDataServicesContainer.GetControlStationDeviceDataService(),
                ObjectType.CarriageReturnControlStation => PlaceDataServicesContainer.GetControlStationDataService(),
                ObjectType.PCSSensor or ObjectType.FCSensor or ObjectType.SCSSensor or ObjectType.OccupancyVacancySensor => PlaceDataServicesContainer.GetSensorDataService(),
                ObjectType.ControlStationKit => PlaceDataServicesContainer.GetEnclosureDataService(),
                ObjectType.SmartLampColorKit or ObjectType.SmartLampHarmonyKit => PlaceDataServicesContainer.GetSmartLampDataService(),
                ObjectType.AreaControllerSwitchLeg or ObjectType.FixtureSwitchLeg or ObjectType.GroupedSwitchLeg => PlaceDataServicesContainer.GetSwitchLegDataService(),
                ObjectType.DaliFixtureLoad => PlaceDataServicesContainer.GetFixtureAssignmentDataService(),
                ObjectType.LineItem => PlaceDataServicesContainer.GetLineItemDataService(),
                _ => throw new System.NotImplementedException(),
            };
        }
    }
}
