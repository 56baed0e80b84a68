/*
 * Response to guest presence: none, set light level, or set temperature; None is zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum GuestPresenceDetectionType 
    {
        None,
        SetLightsLevel,
        SetTemperatureLevel,
    }
}
