/*
 * Defines nightlight operation modes and how nightlight levels are set, each member tagged with a
 * display-text key. Both enums start with Unknown at 0, which makes it the default, and Unknown
 * uses a numeric resource id instead of a named constant.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum NightlightOperation
    {
        [I18NInformationAttribute(1261)]
        Unknown,
        [I18NInformationAttribute(ResourceConstants.LONG_BGN_NO_DEFAULT)]
        None,
        [I18NInformationAttribute(ResourceConstants.NL_MIN_LEVEL_ALWAYS)]
        MinLevelAlways,
        [I18NInformationAttribute(ResourceConstants.NL_MIN_LEVEL_WHEN_UNOCCUPIED)]
        MinLevelWhenUnoccupied,
        // members named by 047, written here; numbers not in the first commit
        LightsAreAlwaysEqualOrAboveNightlightLevel = 4,
        LightsCanOptionallyDropBelowNightlightLevel = 5,
        NightlightIsDisabled = 6,
        NightlightIsNotSupported = 7
    }

    public enum NightlightSetLevelType
    {
        [I18NInformationAttribute(1265)]
        Unknown,
        [I18NInformationAttribute(ResourceConstants.NL_ALL_FIXTURES_SAME_LEVEL)]
        AllLightsAtSameLevel,
        [I18NInformationAttribute(ResourceConstants.NL_AREA_BY_AREA)]
        AreaByArea
    }
}
