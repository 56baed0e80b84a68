/*
 * Names device styles as single-bit flags, each tied to a localized text id, so one value can hold
 * several styles at once.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Each member is its own power of two, so for example 0x01 | 0x02 gives 0x03, which holds both
    /// of the first two styles; None is 0, so HasFlag(None) is true for every value.
    /// </summary>
    [Flags]
    public enum DeviceStyles
    {
        [I18NInformation(10483)]
        None             = 0,

        [I18NInformation(10484)]
        Architectural    = 0x01,

        [I18NInformation(10485)]
        Designer         = 0x02,

        [I18NInformation(13428)]
        Phantom          = 0x04,

        [I18NInformation(14102)]
        EuroNoninsert    = 0x08,

        [I18NInformation(14103)]
        Traditional      = 0x10,

        [I18NInformation(14104)]
        EuroInsert       = 0x20,

        [I18NInformation(14105)]
        Euro             = 0x40,

        [I18NInformation(14106)]
        ArchitecturalNonInsert      = 0x80,

        [I18NInformation(14108)]
        GRAFIKEye       = 0x100,

        [I18NInformation(14109)]
        ArchitecturalInsert = 0x200,

        [I18NInformation(9388)]
        Connector      = 0x400, //this is NOT the same as the Connector device types
    }
}
