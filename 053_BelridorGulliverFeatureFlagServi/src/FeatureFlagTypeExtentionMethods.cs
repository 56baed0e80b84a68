/*
 * Wraps the factory's current feature flag service in extension methods on FeatureFlagType. It
 * adds typed reads that fall back to the flag's default value, a text dump of all flags and a
 * business rule on the CreateQuote flag. Every call resolves the service through
 * FeatureFlagServiceFactory.GetService, so results follow whichever service the factory holds at
 * the time.
 */
using System;
using System.Text;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public static class FeatureFlagTypeExtentionMethods
    {

        public static bool IsFeatureFlagEnabled(this FeatureFlagType featureFlagType)
        {
            return FeatureFlagServiceFactory.GetService().IsFeatureFlagEnabled(featureFlagType);
        }

        public static string GetFeatureFlagValue(this FeatureFlagType featureFlagType)
        {
            return FeatureFlagServiceFactory.GetService().GetFeatureFlagStringValue(featureFlagType);
        }

        public static T GetFeatureFlagEnumValue<T>(this FeatureFlagType flag)
            where T : struct, Enum
        {
            // Tries the live value first, then the attribute default, then default(T).
            // Enum.TryParse is case-sensitive here and also accepts numeric strings.
            if (Enum.TryParse(GetFeatureFlagValue(flag), out T value))
            {
                return value;
            }

            // Fallback to flag default value
            if (Enum.TryParse(FeatureFlagEnumExtensions.GetDefaultValue(flag)?.ToString(), out T defaultValue))
            {
                return defaultValue;
            }
            
            // Reached when neither string names a member, for example a null live value and no
            // default attribute.
            return default;
        }

        /// <summary>
        ///  Gets the int value of the feature flag. Returns 0 if flag doesn't parse as int.
        /// </summary>
        public static int GetFeatureFlagIntValue(this FeatureFlagType flag)
        {
            // Example: a live value of "abc" with a default of 5 returns 5.
            if (int.TryParse(GetFeatureFlagValue(flag), out int value))
            {
                return value;
            }

            // Fallback to flag default value
            if (int.TryParse(FeatureFlagEnumExtensions.GetDefaultValue(flag)?.ToString(), out int defaultValue))
            {
                return defaultValue;
            }
            
            return 0;
        }

        public static string GetAllFeatureFlagValues()
        {
            // Starts with a newline, then writes one "Flag: value" line per flag. Boolean flags,
            // judged by their default value, print "true" or "false" from IsFeatureFlagEnabled;
            // other flags print the raw string.
            var sb = new StringBuilder("\n");
            var overrideService = FeatureFlagServiceFactory.GetService().GetOverrideService();
            foreach (var flag in Enum.GetValues<FeatureFlagType>())
            {
                if (flag != FeatureFlagType.NotDefined)
                {
                    var defaultValue = FeatureFlagEnumExtensions.GetDefaultValue(flag);
                    var value = defaultValue is bool
                        ? IsFeatureFlagEnabled(flag).ToString().ToLower()
                        : GetFeatureFlagValue(flag);
                    // The override marker needs an override service. When GetOverrideService
                    // returns null, no flag is marked.
                    var overridden = overrideService?.HasOverride(flag) == true ? " (OVERRIDE)" : string.Empty;
                    sb.AppendLine($"{flag}: {value}{overridden}");
                }
            }
            return sb.ToString();
        }

        public static bool EnumValueEquals<T>(this FeatureFlagType flag, T value)
             where T : struct, Enum
        {
            return FeatureFlagTypeExtentionMethods.GetFeatureFlagEnumValue<T>(flag).Equals(value);
        }
    }

    public static class FeatureFlagBusinessRules
    {
        #region Exporter feature flags

        /// <summary>
        /// Checks if MuleSoft Quote has been turned on for anyone
        /// </summary>
        /// <returns>true if MuleSoft is off, false otherwise</returns>
        public static bool IsLegacyQuoteExportEnabled
        {
            get
            {
                // Only MuleSoftOnly and MuleSoftRLMOnly turn legacy export off. Every other value
                // returns true, whether it is read live or taken from the fallback chain.
                CreateQuoteValue? value = FeatureFlagTypeExtentionMethods.GetFeatureFlagEnumValue<CreateQuoteValue>(FeatureFlagType.CreateQuote);
                if (value == CreateQuoteValue.MuleSoftOnly || value == CreateQuoteValue.MuleSoftRLMOnly)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
    }
}
