/*
 * Processor reset causes as bit flags in one byte, each with a localized text id. A single reset
 * value may combine bits, so 0x09 reads as LossOfLockReset plus PowerOnReset.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// With Flags, ToString on a combined value lists the member names, so 0x24 gives
    /// "ExternalReset, SoftwareReset". Unknown, 0x00, sets no bit.
    /// </summary>
    [Flags]
    public enum ProcessorResetCause : byte
    {
        [I18NInformation(4134)] //"Unknown")
        Unknown = 0x00,
        [I18NInformation(4134)] //"Loss Of Lock Reset")
        LossOfLockReset = 0x01,
        [I18NInformation(4135)] //"Loss Of Clock Reset")
        LossOfClockReset = 0x02,
        [I18NInformation(4136)] //"External Reset")
        ExternalReset = 0x04,
        [I18NInformation(4137)] //"PowerOn Reset")
        PowerOnReset = 0x08,
        [I18NInformation(4138)] //"Watchdog Timer Reset")
        WatchdogTimerReset = 0x10,
        [I18NInformation(4139)] //"Software Reset")
        SoftwareReset = 0x20,
        [I18NInformation(4140)] //"Not»Used")
        NotUsed = 0x40,
        [I18NInformation(4141)] //"Processor Just Reset")
        ProcessorJustReset = 0x80,
    }
}
