/*
 * Selects how a zone answers raise and lower commands, each member tagged with display text.
 * NotASwitch is 0 and the default; the four First/Last members pair which press turns the zone on
 * with which turns it off, and Slider4060 is 6.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum RaiseLowerConfiguration
    {
        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_NOT_A_SWITCH)]
        NotASwitch,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_UNAFFECTED)]
        UnaffectedByRaiseLower,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_FIRST_TIME_TURNS_ON_FIRST_TIME_TURNS_OFF)]
        FirstOnFirstOff,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_FIRST_TIME_TURNS_ON_LAST_TIME_TURNS_OFF)]
        FirstOnLastOff,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_LAST_TIME_TURNS_ON_FIRST_TIME_TURNS_OFF)]
        LastOnFirstOff,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_LAST_TIME_TURNS_ON_LAST_TIME_TURNS_OFF)]
        LastOnLastOff,

        [I18NInformationAttribute(ResourceConstants.RAISE_LOWER_SLIDER_60_40)]
        Slider4060,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        None = 7,
        Reverse = 8,
        SwitchedDimmed = 9,
        SwitchedLoad = 10,
        Unknown = 11,
        // members named by 047, written here; numbers not in the first commit
        DownOnlySlmV3 = 12,
        ProgrammingInProgress = 13,
        UnknownEnumValue = 14,
        UpDownSlmV3 = 15
    }
}
