/*
 * Each value is the percentage it names, from Hidden at 0 to Original at 100; only those two ends
 * carry I18NInformation.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum FloorPlanFadedOptionType
    {
        [I18NInformation(24481)]
        Hidden = 0,
        TweenthPercentFaded = 20,
        FourtyPercentFaded = 40,
        SixtyPercentFaded = 60,
        EightyPercentFaded = 80,
        [I18NInformation(24385)]
        Original = 100
    }
}
