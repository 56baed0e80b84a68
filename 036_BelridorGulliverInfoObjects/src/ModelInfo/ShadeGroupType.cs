/*
 * Shade product groups with display text. Unknown uses identifier 3519, the same as
 * ShadeType.Unknown, so both resolve to the same text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeGroupType
{
    [I18NInformation(3519)] Unknown = 0,
    [I18NInformation(37688)] Triathlon = 1,
    [I18NInformation(12346)] Wireless = 2,
    [I18NInformation(29376)] ContractRoller = 3,
    [I18NInformation(26970)] SnowyOwl = 4,
    [I18NInformation(31391)] AlenaDrapery = 5,
    [I18NInformation(36873)] TriathlonEssentials = 6,

    // The members that the catalogue (036) names.
    Basenji = 7,
    Zebu = 8,
    // members named by 007, written here; numbers not in the first commit
    NotAssignable = 10,
    Awning = 11,
    Blackout = 12,
    DualRoller = 13,
    Pleated = 14,
    Roller = 15,
    Screen = 16,
    KeypadOnly = 18,
    // named by 033, written here; numbers not in the first commit
    Serial = 19,
    Tables = 20,
    // members named by 047, written here; numbers not in the first commit
    Group_Center = 22,
    LIGHTILT = 23
}
