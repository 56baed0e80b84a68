/*
 * Splits comma-separated feature flag strings into lists and decides country access from values of
 * the form ALL, ALL EXCEPT { ... } or a plain list. It also turns voltage lists such as 230V into
 * words. Both regex matches run with a timeout, and a timeout counts as no match. Odd input
 * therefore falls back to the plain-list path or the original string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public static class FeatureFlagUtilities
    {
        #region Constants
        private const string AllFlagValue = "ALL";
        /// <summary>
        /// Must match the whole value: ALL, whitespace, EXCEPT, then a braced list captured as
        /// group 1.
        /// </summary>
        private const string AllExceptPattern = "^ALL\\s+EXCEPT\\s*{\\s*([^}]*)\\s*}$";
        private const char FeatureFlagStringValueSeparator = ',';
        /// <summary>
        /// Group 1 is exactly three digits. Group 2 is V, VCE, VCEIEC or VCEIES.
        /// </summary>
        private const string VoltageTypeStringPattern = @"^(\d{3})(V(CE(IEC|IES)?)?)$";
        private const string VoltageSymbol = "V";
        private const string VoltagesString = "Volts";
        #endregion

        #region Private Fields

        private static readonly TimeSpan FeatureFlagValueMatchingTimeout = TimeSpan.FromSeconds(1);

        #endregion

        #region Internal Methods
        internal static bool HasValue(this string featureFlagStringValue)
        {
            // True when anything other than commas and whitespace remains: ", ," gives false and
            // "US," gives true.
            return !string.IsNullOrEmpty(featureFlagStringValue.Replace(FeatureFlagStringValueSeparator.ToString(), string.Empty).Trim());
        }

        /// <summary>
        /// Returns true, and sets <paramref name="matchedGroup"/> to the content inside braces when
        /// <paramref name="featureFlagValue"/> matches <c>ALL EXCEPT { values }</c> (case-insensitive).
        /// </summary>
        internal static bool TryMatchAllExceptPattern(string featureFlagValue, out string matchedGroup)
        {
            matchedGroup = string.Empty;
            if (string.IsNullOrEmpty(featureFlagValue))
                return false;
            try
            {
                var match = Regex.Match(featureFlagValue, AllExceptPattern, RegexOptions.IgnoreCase, FeatureFlagValueMatchingTimeout);
                // "ALL EXCEPT {}" also succeeds with an empty group, which the country check reads
                // as no exceptions.
                if (match.Success && match.Groups.Count > 1)
                {
                    matchedGroup = match.Groups[1].Value;
                    return true;
                }
            }
            catch (RegexMatchTimeoutException)
            {
            }
            return false;
        }

        #endregion

        public static IEnumerable<string> GetValues(this string featureFlagStringValue)
        {
            if (string.IsNullOrWhiteSpace(featureFlagStringValue))
            {
                return Enumerable.Empty<string>();
            }

            // Example: " US, ,CA " yields "US" and "CA". The result is lazy, so it is evaluated
            // again on each enumeration.
            return featureFlagStringValue.Split(FeatureFlagStringValueSeparator, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim()).Where(p => !string.IsNullOrWhiteSpace(p));
        }

        public static IEnumerable<string>? GetValues(FeatureFlagType featureFlagType)
        {
            return GetValues(featureFlagType.GetFeatureFlagValue());
        }

        /// <summary>
        /// Checks whether a country feature flag grants access for the specified ISO country code.
        /// Supports three patterns:
        /// <list type="bullet">
        ///   <item><c>ALL</c> — enabled for every country.</item>
        ///   <item><c>ALL EXCEPT { CODE1, CODE2 }</c> — enabled for every country except those listed.</item>
        ///   <item>Comma-separated list (e.g. <c>US,CA,GB</c>) — enabled only for listed countries.</item>
        /// </list>
        /// </summary>
        /// <param name="featureFlagValue">The raw feature flag value.</param>
        /// <param name="isoCountryCode">The ISO 3166-1 alpha-2 code to check (e.g. "US").</param>
        public static bool IsFeatureEnabledForCountry(string featureFlagValue, string isoCountryCode)
        {
            if (string.IsNullOrWhiteSpace(featureFlagValue) || string.IsNullOrWhiteSpace(isoCountryCode))
            {
                return false;
            }

            // Check for "ALL EXCEPT { ... }" pattern
            bool isAllExceptMatch = TryMatchAllExceptPattern(featureFlagValue, out string exceptionValues);
                
            if (isAllExceptMatch)
            {
                var exceptionCountries = GetValues(exceptionValues);
                // Example: "ALL EXCEPT { US, CA }" gives false for "us" and true for "GB".
                return !exceptionCountries.Any(code => string.Equals(code, isoCountryCode, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // Check for "ALL" pattern (case-insensitive)
                if (string.Equals(featureFlagValue.Trim(), AllFlagValue, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                // Default: comma-separated list
                var enabledCountries = GetValues(featureFlagValue);
                // Comparison ignores case, so "US,CA" enables "ca". An "ALL" inside a longer list
                // is treated as just another code.
                return enabledCountries.Any(code => string.Equals(code, isoCountryCode, StringComparison.OrdinalIgnoreCase));
            }
        }

        public static IEnumerable<string>? GetFeatureFlagValueAsVoltageTypeString(FeatureFlagType featureFlagType)
        {
            if (featureFlagType == FeatureFlagType.NotDefined)
            {
                return null;
            }
            // NotDefined returns null rather than an empty list, so callers have to handle both.
            return GetFeatureFlagValueAsVoltageTypeString(featureFlagType.GetFeatureFlagValue());
        }

        internal static IEnumerable<string> GetFeatureFlagValueAsVoltageTypeString(string featureFlagValue)
        {
            if (string.IsNullOrWhiteSpace(featureFlagValue))
            {
                return [];
            }

            if (string.Equals(featureFlagValue.Trim(), AllFlagValue, StringComparison.OrdinalIgnoreCase))
            {
                // ALL is passed through without conversion.
                return [AllFlagValue];
            }

            // Values that don't fit the voltage pattern come back unchanged, so "230V,Other" gives
            // "TwoHundredThirtyVolts" and "Other".
            return GetValues(featureFlagValue)
                .Select(v => GetVoltageInWords(v)) ;
        }

        private static string GetVoltageInWords(string voltageString)
        {
            try
            {
                // Input is upper-cased before matching, so "230v" matches and its suffix still
                // becomes "Volts".
                var match = Regex.Match(voltageString.Trim().ToUpper(), VoltageTypeStringPattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
                if (!match.Success)
                {
                    // Return original if it doesn't match expected pattern
                    return voltageString;
                }

                int voltage = int.Parse(match.Groups[1].Value);
                string suffix = match.Groups[2].Value;

                // Example: "400VCE" gives "FourHundred" plus "VoltsCE", making
                // "FourHundredVoltsCE". "050V" gives "FiftyVolts".
                return NumberToWords(voltage) + suffix.Replace(VoltageSymbol, VoltagesString);
            }
            catch (RegexMatchTimeoutException)
            {
            }
            return voltageString;
        }
        private static string NumberToWords(int number)
        {
            string[] ones = ["", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine"];
            string[] teens = ["Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen"];
            string[] tens = ["", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety"];

            // Words are joined without spaces and cover 0 to 999; larger numbers come back as
            // digits. Example: 115 gives "OneHundredFifteen" and 230 gives "TwoHundredThirty".
            if (number == 0)
                return "Zero";

            if (number < 10)
                return ones[number];

            if (number < 20)
                return teens[number - 10];

            // Multiples of ten add nothing after the tens word, so 50 gives "Fifty".
            if (number < 100)
                return tens[number / 10] + (number % 10 > 0 ? ones[number % 10] : "");

            if (number < 1000)
                return ones[number / 100] + "Hundred" + (number % 100 > 0 ? NumberToWords(number % 100) : "");

            return number.ToString(); // fallback
        }
    }
}
