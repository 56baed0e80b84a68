/*
 * Formats and parses percentages, Kelvin values and culture-sensitive comparisons against
 * I18NManager.CurrentCulture. Separator and symbol fields are captured once when the type is first
 * used, while the formatting methods read the culture each time through a cloned NumberFormatInfo.
 * Percent formatting passes a fraction to the "p" format, which multiplies by 100, so callers pass
 * whole-percent numbers. The parsing helpers accept an optional trailing percent symbol and turn
 * failure into a PreValidationException carrying a string key.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// Abstracts Culture specific calculations.
/// </summary>
public static class I18NUtilities
{



    /// <summary>
    /// These values are read once at type initialization, so a later change of the current culture
    /// does not update them.
    /// </summary>
    public static readonly string TimeSeparator = I18NManager.CurrentCulture.DateTimeFormat.TimeSeparator;
    public static readonly string DecimalSeparator = I18NManager.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    public static readonly string PercentSymbol = I18NManager.CurrentCulture.NumberFormat.PercentSymbol;
    public static readonly string NegativeSign = I18NManager.CurrentCulture.NumberFormat.NegativeSign;
    /// <summary>
    /// Looked up through the localized string reader rather than the culture, so it follows the
    /// loaded string resources.
    /// </summary>
    public static readonly string KelvinSign = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GlobalColorTemperatureUnitKelvin);

    /// <summary>
    /// Removes the local culture specific percent symbol.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>

    public static string RemovePercentSymbol(string value)
    {
        // Trim removes any character of the percent symbol from both ends, then whitespace is
        // trimmed, so "50 %" becomes "50". Text without the symbol is returned trimmed.
        return value.Trim(PercentSymbol.ToCharArray()).Trim();
    }

    public static string RemoveTrimPercentSymbol(string value)
    {
        // Cuts everything from the first percent symbol onward. The symbol must be present,
        // because otherwise IndexOf returns -1 and Remove throws.
        return value.Remove(value.IndexOf(I18NUtilities.PercentSymbol)).Trim();
    }

    public static string RemoveKelvinSymbol(string value)
    {
        // The same rule applies to KelvinSign: input that does not contain it makes Remove(-1)
        // throw.
        return value.Remove(value.IndexOf(I18NUtilities.KelvinSign)).Trim();
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ConvertToPercentString(this uint value, bool truncateSpace = false)
    {
        NumberFormatInfo numberFormat = GetNumberFormatInfo(truncateSpace);

        // The value is scaled to a fraction because "p" multiplies by 100. With no decimals, 50
        // gives 50 plus the culture's percent symbol.
        return (value * 0.01).ToString("p", numberFormat);
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ConvertToPercentString(this double value, bool truncateSpace = false)
    {
        // GetNumberFormatInfo sets zero decimals, and the next line overrides that: 12.5 gets one
        // digit and 12.25 gets two.
        NumberFormatInfo numberFormat = GetNumberFormatInfo(truncateSpace);
        //if the value is decimal, change the format to add decimal point by 2.
        numberFormat.PercentDecimalDigits = CalculateNoOfDecimalDigits(value);
        return (value * 0.01).ToString("p", numberFormat);
    }
        
    /// <summary>
    /// Converts to Kelvin string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ConvertToKelvinString(this uint value)
    {
        // Always puts exactly one space between the number and the sign, whatever the culture.
        return String.Format("{0} {1}",
            value,
            KelvinSign);
    }

    private static int CalculateNoOfDecimalDigits(double value)
    {
        var longValue = 0L;
        // Counts decimal places from the shortest round-trip text of the value read as a decimal.
        // For 12.5 the result is 1; a whole number, or a value with no decimal form, gives 0.
        if (long.TryParse(value.ToString(), out longValue))
            return 0;
        decimal decimalValue;
        if (!decimal.TryParse(value.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out decimalValue))
            return 0;
        return (decimal.GetBits(decimalValue)[3] >> 16) & 0xFF;
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ConvertToPercentString(string value, bool truncateSpace = false)
    {
        //Get the unregional specific value as a percentage.
        //don't need to worry about sending in a nominal value in this case
        //because we know we are always converting from a uint.
        int intValue;
        // Integer text takes the int overload and keeps zero decimals. Other numeric text takes
        // the double overload and shows its own decimals, e.g. "12.5".
        if (int.TryParse(value, out intValue))
            return ConvertToPercentString(intValue, truncateSpace);

        double doubleValue;
        if (double.TryParse(value, out doubleValue))
            return ConvertToPercentString(doubleValue, truncateSpace);

        // Non-numeric text is returned with the percent symbol appended directly, without the
        // culture pattern or spacing.
        return value + PercentSymbol;
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ConvertToPercentString(this int value, bool truncateSpace = false)
    {
        NumberFormatInfo numberFormat = GetNumberFormatInfo(truncateSpace);

        return (value * 0.01).ToString("p", numberFormat);
    }

    /// <summary>
    /// Gets the NumberFormatInfo.
    /// </summary>
    /// <param name="truncateSpace">If true, no space between number and percent symbol.</param>
    /// <returns></returns>
    public static NumberFormatInfo GetNumberFormatInfo(bool truncateSpace)
    {
        //Setup a specific number format
        NumberFormatInfo numberFormat = (NumberFormatInfo)(I18NManager.CurrentCulture.NumberFormat).Clone();
        // Works on a clone, so the culture's shared format stays unchanged. Decimals default to
        // zero and grouping is removed, so 1000 is written as 1000 plus the symbol, not 1,000.
        numberFormat.PercentDecimalDigits = 0;
        numberFormat.PercentGroupSeparator = string.Empty;

        if (truncateSpace == true)
        {
            // Pattern 1 places the symbol right after the number with no space. Without the flag,
            // the culture's own pattern is kept.
            numberFormat.PercentPositivePattern = 1;
        }

        return numberFormat;
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="decimalPoints">Number of decimal points</param>
    /// <returns></returns>
    public static string ConvertToPercentString(this double value, int decimalPoints)
    {
        //Setup a specific number format
        NumberFormatInfo numberFormat = (NumberFormatInfo)(I18NManager.CurrentCulture.NumberFormat).Clone();
        // The caller chooses the decimals. For example, 5 with 1 digit shows 5.0 with the
        // culture's decimal separator.
        numberFormat.PercentDecimalDigits = decimalPoints;
        numberFormat.PercentGroupSeparator = string.Empty;

        return (value * 0.01).ToString("p", numberFormat);
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="decimalPoints">Number of decimal points</param>
    /// <returns></returns>
    public static string ConvertToPercentString(long value, int decimalPoints)
    {
        //Setup a specific number format
        NumberFormatInfo numberFormat = (NumberFormatInfo)(I18NManager.CurrentCulture.NumberFormat).Clone();
        numberFormat.PercentDecimalDigits = decimalPoints;
        numberFormat.PercentGroupSeparator = string.Empty;

        return (value * 0.01).ToString("p", numberFormat);
    }

    /// <summary>
    /// Converts to percent string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="decimalPoints">Number of decimal points</param>
    /// <returns></returns>
    public static string ConvertToPercentString(int value, int decimalPoints)
    {
        //Setup a specific number format
        NumberFormatInfo numberFormat = (NumberFormatInfo)(I18NManager.CurrentCulture.NumberFormat).Clone();
        numberFormat.PercentDecimalDigits = decimalPoints;
        numberFormat.PercentGroupSeparator = string.Empty;

        return (value * 0.01).ToString("p", numberFormat);
    }

		/// <summary>
		/// Converts to trim percent string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>formatted percent value"</returns>
		public static string ConvertToTrimPercentString(int value)
		{
			// Formats without decimals, then inserts the result as the argument of the
			// GlobalUnitRangeMaximumTruncatedToPercent resource string.
			string percentString = I18NUtilities.ConvertToPercentString(value);
			percentString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GlobalUnitRangeMaximumTruncatedToPercent, percentString);  
			return percentString;
		}

    /// <summary>
    /// Provides the correct string compare option based upon the culture
    /// </summary>
    /// <param name="x">first string to compare</param>
    /// <param name="y">second string to compare</param>
    /// <returns>An integer indicating the lexical relationship between the two comparands</returns>
    /// <remarks>
    /// Should be used for any new code or code where the original basis of comparison for existing code is 
    /// CurrentCulture.CompareInfo.Compare
    /// e.g., string.Compare("x", "y", CultureInfo.CurrentCulture);
    /// </remarks>
    /// <seealso cref="System.String.Compare(String, String)"/>.
    public static int CompareCultureSpecificStrings(string x, string y)
    {
        int stringCompareResult = 0;
        // Every culture uses the current culture's CompareInfo except zh-CN, which compares with
        // the CompareInfo for a fixed LCID. The other named cases behave exactly like default.
        switch (I18NManager.CurrentCulture.Name)
        {
            case "en-US":
                {
                    stringCompareResult = I18NManager.CurrentCulture.CompareInfo.Compare(x, y);
                    break;
                }
            case "de-DE":
                {
                    stringCompareResult = I18NManager.CurrentCulture.CompareInfo.Compare(x, y);
                    break;
                }
            case "es-ES":
                {
                    stringCompareResult = I18NManager.CurrentCulture.CompareInfo.Compare(x, y);
                    break;
                }
            case "zh-CN":
                {
                    //Win32 lcid-133124
                    stringCompareResult = CompareInfo.GetCompareInfo(133124).Compare(x, y);
                    break;
                }
            case "fr-FR":
                {
                    stringCompareResult = I18NManager.CurrentCulture.CompareInfo.Compare(x, y);
                    break;
                }
            default:
                {
                    stringCompareResult = I18NManager.CurrentCulture.CompareInfo.Compare(x, y);
                    break;
                }
        }
        return stringCompareResult;
    }

    /// <summary>
    /// Returns the valid integer value from input string.
    /// In case of percent value also considered.
    /// </summary>
    /// <param name="value">string value</param>
    /// <param name="errorStringKey">error string key</param>
    /// <returns>valid integer value</returns>
    public static int GetIntegerValueFromPercentString(this string value, I18NStringKey errorStringKey)
    {
        // Null, empty or non-integer input, including decimals such as "12.5", raises
        // PreValidationException with the given key.
        int? convertedValue = GetConvertedValue(value);
        if(convertedValue != null)
        {
            return (int)convertedValue;
        }
        else
        {
            throw new PreValidationException(errorStringKey);
        }
    }

    /// <summary>
    /// Returns the valid integer value from input string.
    /// In case of percent value also considered.
    /// </summary>
    /// <param name="value">string value</param>
    /// <param name="minValue">minimum value</param>
    /// <param name="maxValue">maximum value</param>
    /// <param name="errorStringKey">error string key</param>
    /// <returns>valid integer value</returns>
    public static int GetIntegerValueFromPercentString(string value, I18NStringKey errorStringKey, int minValue, int maxValue)
    {
        // minValue and maxValue are used only as message arguments of the exception; a parsed
        // value is returned whatever its size.
        int? convertedValue = GetConvertedValue(value);
        if(convertedValue != null)
        {
            return (int)convertedValue;
        }
        else
        {
            throw new PreValidationException(errorStringKey, minValue.ToString(), maxValue.ToString());
        }
    }

    private static int? GetConvertedValue(string value)
    {
        int? convertedValue = null;
        if(!String.IsNullOrEmpty(value))
        {
            //Trim the input value
            value = value.Trim();
            // Only a trailing symbol is removed: "  75 % " is trimmed to "75 %" and then to "75",
            // while "%75" fails to parse.
            if (value.EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
            {
                //Remove percent symbol
                value = RemovePercentSymbol(value);
            }

            int intValue = 0;
            // TryParse without a culture argument uses the thread's current culture and accepts a
            // leading sign, so "-5" gives -5.
            if (Int32.TryParse(value, out intValue))
            {
                convertedValue = intValue;
            }
        }
        return convertedValue;
    }
}
