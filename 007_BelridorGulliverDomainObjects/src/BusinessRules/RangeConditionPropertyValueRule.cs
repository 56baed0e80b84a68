/*
 * Holds the numeric limits for zone levels, along with static helpers that throw a
 * PreValidationException when a level falls outside them. Each helper tests one inclusive range
 * and passes its bounds to the exception, so the message can show them. For example,
 * ValidateForLightingZoneValue(101) throws with 0 and 100, while 100 passes. The color temperature
 * helper takes its bounds from the zone rather than from these constants.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeConditionPropertyValueRule : PreValidationBusinessRuleBase
    {
        IBelridorI18NReaderInstance stringManager;
        /// <summary>
        /// Lighting levels run from 0 to 100, and the DMX limits allow up to 255.
        /// </summary>
        public const int MaxLightingZoneLevelValue = 100;
        public const int MaxDMX3ChannelZoneLevelValue = 255;
        public const int MaxDMX1ChannelIntegrationLevelValue = 255;
        public const int MaxColorTempLevelValue = 10000;
        public const int MinColorTempLevelValue = 0;
        public const int MinLevelValue = 0;
        /// <summary>
        /// The receptacle floor is -1 rather than 0, so ValidateForReceptacleZoneValue accepts -1.
        /// </summary>
        public const int MinReceptacleValue = -1;
        public const int MinHvacZoneLevelValue = 32;
        public const int MaxHvacZoneLevelValue = 212;

        private RangeConditionPropertyValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        public static RangeConditionPropertyValueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new RangeConditionPropertyValueRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Accepts levels from 0 to 100 inclusive and throws for anything outside that range.
        /// </summary>
        public static void ValidateForLightingZoneValue(int level)
        {
            if (!(level <= MaxLightingZoneLevelValue && level >= MinLevelValue))
            {
                ThrowExceptionForRange(MinLevelValue, MaxLightingZoneLevelValue);
            }
        }

        public static void ValidateForColorTempZoneValue(Zone zone, int level)
        {
            // The lower bound is zone.MaxValueOfLowEnd() and the upper bound is
            // zone.MinValueOfHighEnd(). On failure, both are queried again so they can be
            // reported.
            if (!(level >= zone.MaxValueOfLowEnd() && level <= zone.MinValueOfHighEnd()))
            {
                ThrowExceptionForRange(zone.MaxValueOfLowEnd(), zone.MinValueOfHighEnd());
            }
        }

        public static void ValidateForDMX1ChannelZoneValue(int level)
        {
            if (!(level <= MaxDMX1ChannelIntegrationLevelValue && level >= MinLevelValue))
            {
                ThrowExceptionForRange(MinLevelValue, MaxDMX1ChannelIntegrationLevelValue);
            }
        }

        public static void ValidateForDMXLightingZoneValue(int level)
        {
            if (!(level <= MaxDMX3ChannelZoneLevelValue && level >= MinLevelValue))
            {
                ThrowExceptionForRange(MinLevelValue, MaxDMX3ChannelZoneLevelValue);
            }
        }

        /// <summary>
        /// Shares the lighting maximum but uses MinReceptacleValue as the floor, so -1 through 100
        /// pass.
        /// </summary>
        public static void ValidateForReceptacleZoneValue(int level)
        {
            if (!(level <= MaxLightingZoneLevelValue && level >= MinReceptacleValue))
            {
                ThrowExceptionForRange(MinReceptacleValue, MaxLightingZoneLevelValue);
            }
        }

        /// <summary>
        /// The bounds are widened to double, so every caller's int limits go into the exception in
        /// one form, with the PropertyValueOutOfRange error code.
        /// </summary>
        private static void ThrowExceptionForRange(double min, double max)
        {
            throw new PreValidationException(I18NStringKey.PropertyValue_LevelOutOfRange, BusinessRulesErrorCodeEnum.PropertyValueOutOfRange, min, max);
        }
    }
}
