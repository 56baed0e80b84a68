/*
 * Chooses which converters run for an area. The root area gets only the tape reel converter. Any
 * other area gets the nine per-kind converters for devices, stations, enclosures, fixtures, legs,
 * lamps, line items and sensors.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public static class BelridorCloudSyncableToPhysicalProductInstanceDtoConverterList
    {   
        public static IEnumerable<IBelridorCloudSyncableToPhysicalProductInstanceDtoConverter> GetList(Area area)
        {
            // Tape reels are counted only at the root, and the root gets none of the other product
            // kinds. Each call builds new converters, which the HashSet holds by reference. Its
            // enumeration order is not guaranteed, so callers must not rely on any order.
            if (area.IsRoot)
            {   
                return new HashSet<IBelridorCloudSyncableToPhysicalProductInstanceDtoConverter>()
                {
                    new TapeReelToPhysicalProductInstanceDtoConverter(area),
                };
            }

            return new HashSet<IBelridorCloudSyncableToPhysicalProductInstanceDtoConverter>()
            {
                new ControlStationDeviceToPhysicalProductInstanceDtoConverter(area),
                new ControlStationToPhysicalProductInstanceDtoConverter(area),
                new EnclosureDeviceToPhysicalProductInstanceDtoConverter(area),
                new EnclosureToPhysicalProductInstanceDtoConverter(area),
                new CustomFixtureToPhysicalProductInstanceDtoConverter(area),
                new SwitchLegToPhysicalProductInstanceDtoConverter(area),
                new SmartLampToPhysicalProductInstanceDtoConverter(area),
                new LineItemToPhysicalProductInstanceDtoConverter(area),
                new SensorToPhysicalProductInstanceDtoConverter(area),
            }; 
        }
    }
}
