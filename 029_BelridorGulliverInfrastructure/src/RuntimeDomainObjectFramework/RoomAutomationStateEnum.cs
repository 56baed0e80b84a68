/*
 * Byte-backed room automation state: Unknown is 0, Enable is 1 and Disable is 2, regardless of the
 * declaration order.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum RoomAutomationStateEnum: byte
    {
        Unknown = 0,
        Disable = 2,
        Enable = 1,
    }
}
