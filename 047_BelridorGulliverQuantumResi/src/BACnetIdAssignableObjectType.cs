/*
 * Object kinds numbered 0 to 7, each tagged with the I18N text id that is displayed for it. Areas
 * = 0 is the default value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum BACnetIdAssignableObjectType
    {
        [I18NInformation(Id.IDS_HVACZONE)] Areas = 0,
        [I18NInformation(Id.IDS_TIMECLOCK)] TimeClocks = 1,
        [I18NInformation(Id.IDS_VARIABLE)]  Variables = 2,
        [I18NInformation(Id.IDS_TIMECLOCK_EVENT)] TimeClockEvent = 3,
        [I18NInformation(Id.IDS_PROCESSOR_SYSTEM)] ProcessorSystem = 4,
        [I18NInformation(Id.IDS_THERMOSTAT_MODE)] ThermostatMode = 5,
        [I18NInformation(Id.IDS_SUPPLY_AIR_TEMPERATURE_SENSOR)] SupplyAirTemperatureSensor = 6,
        [I18NInformation(Id.IDS_HVAC_ZONE_ID)] HvacZone = 7,
        // named by DoesSupportBaseAddress (BACnetIdAssignableObjectTypeExtension), written here; number not in the first commit
        FloorPlan = 8


    }
}
