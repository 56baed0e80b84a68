/*
 * Thermostat control types as uint; FanCoilUnit 0 and BACnet 1 use numeric display ids, RemoteZone
 * 2 has none.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PalladiomThermostatControlType : uint
    {
        [I18NInformationAttribute(30147)]
        FanCoilUnit = 0,
        [I18NInformationAttribute(6259)]
        BACnet = 1,
        RemoteZone = 2,
        // members named by 007, written here; numbers not in the first commit
        Default = 3,
        // members named by 047, written here; numbers not in the first commit
        Dual = 4
    }
}
