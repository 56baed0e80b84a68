/*
 * Converts between a LightLevelThreshold preset and its numeric value, using the threshold
 * defaults table chosen by the settings type HOS. Both directions read HyperionInfo from the first
 * domain of the current project. A project with at least one domain must therefore be loaded
 * before either method is called. Each of the four HyperionOverrideSettings subtypes checked here
 * maps to its own threshold defaults table.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class LightLevelThresholdExtensionMethods
    {
        /// <summary>
        /// This function will return an uint converted value of the LightLevelThreshold enum instance
        /// </summary>
        /// <typeparam name="HOS"></typeparam>
        /// <param name="lightLevelThresholdEnumValue"></param>
        /// <returns></returns>
        public static uint GetNumericValue<HOS>(this LightLevelThreshold lightLevelThresholdEnumValue)
            where HOS : HyperionOverrideSettings
        {
            // Only the first domain is consulted; the thresholds of any other domain are not used.
            HyperionInfo hyperionInfo = Project.Fetch().GetDomains()[0].HyperionInfo;
            // Stays 0 when HOS is a HyperionOverrideSettings type other than the four checked
            // below.
            uint returnVal = 0;

            // Types are compared exactly, so a subclass of one of these settings types matches
            // none of the branches.
            if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                returnVal = hyperionInfo.HyperionBrightnessThresholdDefaults.GetNumericValue(lightLevelThresholdEnumValue);
            else if (typeof(HOS) == typeof(HyperionShadowSettings))
                returnVal = hyperionInfo.HyperionShadowThresholdDefaults.GetNumericValue(lightLevelThresholdEnumValue);
            else if (typeof(HOS) == typeof(HyperionIndirectBrightnessSettings))
                returnVal = hyperionInfo.HyperionIndirectBrightnessThresholdDefaults.GetNumericValue(lightLevelThresholdEnumValue);
            else if (typeof(HOS) == typeof(HyperionHoldVisorOverrideSettings))
                returnVal = hyperionInfo.HyperionHoldVisorThresholdDefaults.GetNumericValue(lightLevelThresholdEnumValue);

            return returnVal;
        }

        /// <summary>
        /// This function will return a LightLevelThreshold Enum value based on the uint conversion of the provided Enum value
        /// </summary>
        /// <typeparam name="HOS">HOS,</typeparam>
        /// <param name="lightLevelThresholdNumericValue"></param>
        /// <returns></returns>
        public static LightLevelThreshold GetLightLevelEnumValue<HOS>(this uint lightLevelThresholdNumericValue)
            where HOS : HyperionOverrideSettings
        {
            // Looked up on every call, so the result follows whichever project Project.Fetch
            // returns at that moment.
            HyperionInfo hyperionInfo = Project.Fetch().GetDomains()[0].HyperionInfo;

            // Uses the same exact-type dispatch as GetNumericValue; an unmatched HOS yields
            // LightLevelThreshold.Custom instead of a number.
            if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                return hyperionInfo.HyperionBrightnessThresholdDefaults.GetLightLevelEnumValue(lightLevelThresholdNumericValue);
            else if (typeof(HOS) == typeof(HyperionShadowSettings))
                return hyperionInfo.HyperionShadowThresholdDefaults.GetLightLevelEnumValue(lightLevelThresholdNumericValue);
            else if (typeof(HOS) == typeof(HyperionIndirectBrightnessSettings))
                return hyperionInfo.HyperionIndirectBrightnessThresholdDefaults.GetLightLevelEnumValue(lightLevelThresholdNumericValue);
            else if (typeof(HOS) == typeof(HyperionHoldVisorOverrideSettings))
                return hyperionInfo.HyperionHoldVisorThresholdDefaults.GetLightLevelEnumValue(lightLevelThresholdNumericValue);
            else
                return LightLevelThreshold.Custom;
        }
    }
}
