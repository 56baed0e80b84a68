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
    Zebu = 8
}
