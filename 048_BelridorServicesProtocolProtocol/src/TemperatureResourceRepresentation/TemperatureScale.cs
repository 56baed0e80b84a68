/*
 * Temperature scales (Celsius, Fahrenheit or Kelvin), with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation
{
    public enum TemperatureScale
    {
        Unknown = 0,
        Celsius = 1,
        Fahrenheit = 2,
        Kelvin = 3
    }
}
