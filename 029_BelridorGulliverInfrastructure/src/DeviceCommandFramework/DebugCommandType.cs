/*
 * Debug command codes held as ushort; only 3 and 4 are defined.
 */
namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public enum DebugCommandType : ushort
{
    ConfigurationTelemetries = 0x3,
    RuntimeTelemetries = 0x4
}

}
