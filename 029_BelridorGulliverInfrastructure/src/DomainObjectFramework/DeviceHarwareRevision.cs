/*
 * Names the processor hardware revision as a byte; 0 means unknown.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum DeviceHarwareRevision : byte
    {
        Unknown = 0,
        ProcessorTwoLinkHardwareRevision = 1,
        ProcessorOneLinkHardwareRevision = 2
    }
}
