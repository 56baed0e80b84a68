/*
 * Classifies AreaTemplateType values by the automatic behaviours they take part in, and maps each
 * value to an AreaItemType, using the optional base item type only for OccVac.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.DomainObjects
{
    public static class AreaTemplateTypeExtensionMethods
    {
        public static bool IsLightsAutoOnType(this AreaTemplateType areaTemplateType)
        {
            // TimeClock counts as auto-off but not as auto-on.
            return areaTemplateType is AreaTemplateType.None or AreaTemplateType.Hyperion or AreaTemplateType.NaturalLightOptimizer or AreaTemplateType.GuestPresenceDetection;
        }

        public static bool IsLightsAutoOffType(this AreaTemplateType areaTemplateType)
        {
            return areaTemplateType is AreaTemplateType.None or AreaTemplateType.Hyperion or AreaTemplateType.NaturalLightOptimizer or AreaTemplateType.TimeClock or AreaTemplateType.GuestPresenceDetection;
        }

        public static bool IsLightsAutoOffAndOnNeedInSync(this AreaTemplateType areaTemplateType)
        {
            // Only GuestPresenceDetection requires its auto-on and auto-off settings to match.
            return areaTemplateType is AreaTemplateType.GuestPresenceDetection;
        }

        public static bool IsShadeAutoControlType(this AreaTemplateType areaTemplateType)
        {
            // NaturalLightOptimizer qualifies only while its feature flag is enabled. The flag is
            // checked on every call, so the answer can change at runtime.
            return areaTemplateType is AreaTemplateType.None or AreaTemplateType.Hyperion
                || (areaTemplateType == AreaTemplateType.NaturalLightOptimizer && FeatureFlagType.NaturalLightOptimizer.IsFeatureFlagEnabled());
        }

        public static bool IsTemperatureAutoControlType(this AreaTemplateType areaTemplateType)
        {
            return areaTemplateType is AreaTemplateType.None or AreaTemplateType.GuestPresenceDetection;

        }

        public static AreaItemType GetAreaItemType(this AreaTemplateType areaTemplateType, AreaItemType baseItemType = AreaItemType.None)
        {
            switch (areaTemplateType)
            {
                case AreaTemplateType.GuestPresenceDetection:
                    return AreaItemType.GuestPresenceDetection;
                case AreaTemplateType.OccVac:
                    // For OccVac the result depends on baseItemType: LightsAutoOn gives Occupancy,
                    // LightsAutoOff gives Vacancy, and any other value breaks out to the final
                    // None.
                    switch (baseItemType)
                    {
                        case AreaItemType.LightsAutoOn:
                            return AreaItemType.Occupancy;
                        case AreaItemType.LightsAutoOff:
                            return AreaItemType.Vacancy;
                    }
                    break;
                case AreaTemplateType.TimeClock:
                    return AreaItemType.TimeClock;
                case AreaTemplateType.AfterHours:
                    return AreaItemType.AfterHours;
                case AreaTemplateType.Hyperion:
                    return AreaItemType.Hyperion;
                case AreaTemplateType.NaturalLightOptimizer:
                    return AreaItemType.NaturalLightOptimizer;
            }

            // None, OccVac without a matching base type, and every unlisted template type all end
            // here.
            return AreaItemType.None;
        }
    }
}
