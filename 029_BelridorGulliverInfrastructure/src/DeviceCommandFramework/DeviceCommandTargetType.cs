/*
 * Where a device command is aimed; Default is 0 when unset.
 */
namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public enum DeviceCommandTargetType
{
    Default = 0,
    Processor, 
    ProcessorSystem,
    // members named by 007, written here; numbers not in the first commit
    Area = 3,
    Intelligent = 4,
    Load = 5,
    // members named by 007, written here; numbers not in the first commit
    Runtime = 6
}

}
