/*
 * Thermostat settings an apply-to-all action can target, numbered from 1.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum ApplyToAllEnumForPalladiomThermostat
    {
        ActiveBacklightTimeout = 1,
        SetPointDisplay,
        DefaultDisplay,
    }
}
