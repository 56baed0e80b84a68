/*
 * Byte codes for a lamp's condition: Unknown at zero, then normal, failed, back-end failure, MIA
 * and not addressed.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum LampStatusEnum : byte
    {
        Unknown = 0x00,

        Normal = 0x01,

        LampFailed = 0x02,

        BackEndFailure = 0x03,

        MIA = 0x04,

        NotAddressed = 0x05,
        NotApplicable = 0x06,
        NotVerifiable = 0x07,
        // members named by 007, written here; numbers not in the first commit
        NEW = 0x8,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        FAILURE = 0x9
    }
}
