/*
 * Where a device command is aimed; Default is 0 when unset.
 */
namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public enum DeviceCommandTargetType
{
    Default = 0,
    Processor, 
    ProcessorSystem
}

}
