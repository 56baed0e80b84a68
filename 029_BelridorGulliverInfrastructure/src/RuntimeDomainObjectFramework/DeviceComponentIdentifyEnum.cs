/*
 * Off or On byte value for a device component's identify state; each value is tagged with a
 * localized text id.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum DeviceComponentIdentifyEnum : byte
    {
        /// <summary>Off (16646)</summary>
        [I18NInformation(16646)]
        Off = 0x00,

        /// <summary>On (16645)</summary>
        [I18NInformation(16645)]
        On = 0x01,
        // members named by 007, written here; numbers not in the first commit
        Flash = 0x2,
        ExitIdentify = 0x3,
        Identify = 0x4,
        DeviceStart = 0x5,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        NotStarted = 0x6,
        Started = 0x7,
        // members named by 047, written here; numbers not in the first commit
        FlashWiggle = 8
    }
}
