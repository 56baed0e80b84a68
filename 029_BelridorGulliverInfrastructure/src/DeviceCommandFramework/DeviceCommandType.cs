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
    // members named by 007, written here; numbers not in the first commit
    SetPropertyValue,
    SetState,
    GetRuntimePropertyCommandToServer,
    GetConfigurationPropertyCommandToServer,
    SetRuntimePropertyCommandToServer,
    SetConfigurationPropertyCommandToServer,
    Monitor,
    Update
}

}
