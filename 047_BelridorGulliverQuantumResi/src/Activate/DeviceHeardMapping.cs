/*
 * Three mapping values; None = 0 is the default value.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum DeviceHeardMapping
    {
        None = 0,
        IsSelectedDevice = 1,
        IsActivatedDevice = 2
    }
}
