/*
 * Get and set operations on runtime or configuration properties; SetRuntimeProperty is 0.
 */
namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public enum DeviceCommandType
{
    SetRuntimeProperty,
    GetRuntimeProperty,
    SetConfigurationProperty,
    GetConfigurationProperty,
}

}
