/*
 * Byte codes for a ballast's reported condition, with Unknown at zero so an unset value reads as
 * unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum BallastStatusEnum : byte
    {
        Unknown = 0x00,

        Normal = 0x01,

        Failed = 0x02,

        MIA = 0x03,

        NotAddressed = 0x04,

        Disconnected = 0x05,
        // members named by 007, written here; numbers not in the first commit
        NEW = 0x9,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BALLAST_HW_FAILURE = 0xA,
        CONNECTED = 0xC,
        UNDEFINED = 0xD
    }
}
