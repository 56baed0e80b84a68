/*
 * Gives five named offsets for each of the natural light optimizer's start and end wedges, each
 * tagged with a display-text key. End values are 45, 68, 90, 113 and 135, spaced about 22.5 either
 * side of OnTime. Neither enum names 0, so a default value of either type matches no member.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum NaturalLightOptimizerEndWedgeOffset
    {
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALOTEARLIER)]
        ALotEarlier = 45,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALITTLEEARLIER)]
        ALittleEarlier = 68,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ONTIME)]
        OnTime = 90,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALITTLELATER)]
        ALittleLater = 113,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALOTLATER)]
        ALotLater = 135
    }

    /// <summary>
    /// Start values mirror the end set, negated and reversed: ALotEarlier is -135, the negative of
    /// the end ALotLater, and OnTime is -90.
    /// </summary>
    public enum NaturalLightOptimizerStartWedgeOffset
    {
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALOTEARLIER)]
        ALotEarlier = -135,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALITTLEEARLIER)]
        ALittleEarlier = -113,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ONTIME)]
        OnTime = -90,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALITTLELATER)]
        ALittleLater = -68,
        [I18NInformationAttribute(ResourceConstants.NLO_APAP_END_WEDGE_ALOTLATER)]
        ALotLater = -45
    }
}
