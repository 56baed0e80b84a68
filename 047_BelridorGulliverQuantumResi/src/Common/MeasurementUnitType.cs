/*
 * Measurement unit kinds; LightIntensity is the only member and therefore the default.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum MeasurementUnitType
    {
        LightIntensity,

    }
}
