/*
 * Phase control modes, keyed to display text except None, and TLinkNodeType node kinds with
 * explicit values. PhaseControl runs Forward 0, Reverse 1, AutoDetect 2, with None fixed at 3.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PhaseControl
    {
        [I18NInformationAttribute(ResourceConstants.DIMMER)]
        Forward,
        [I18NInformationAttribute(ResourceConstants.PULSE_WIDTH_MODULATION_PWM)]
        Reverse,
        [I18NInformationAttribute(ResourceConstants.AUTODETECT)]
        AutoDetect,
        None = 3,//Not localized. Don't use this for storing in DB as well, just for PG.
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Ignore = 4,
        // members named by 047, written here; numbers not in the first commit
        ReverseCurtain = 6
    }

    public enum TLinkNodeType
    {
        Unknown = 0,
        Link = 1,
        Device = 2,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        TTap = 3,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Virtual = 4,
        // members named by 047, written here; numbers not in the first commit
        ControlDevice = 5,
        DaisyChain = 6,
        Junction = 7,
        Node = 8,
        PS = 9,
        Processor = 10,
        TLink = 11
    }
}
