/*
 * Byte firmware kind in which Unknown is 0xFF rather than zero, so default(FirmwareType) is OS,
 * not Unknown. Boot is the only value without a localized text id.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum FirmwareType : byte
    {
        /// <summary>Unknown (19366)</summary>
        [I18NInformation(19366)]
        Unknown = 0xFF,

        /// <summary>OS (19365)</summary>
        [I18NInformation(19365)]
        OS = 0x00,

        Boot = 0x01,

        /// <summary>Bridge OS (19364)</summary>
        [I18NInformation(19364)]
        BridgeOS = 0x02,
        // members named by 007, written here; numbers not in the first commit
        OSFirmware = 0x3
    }
}
