/*
 * Translates serial command terminators between hex byte strings and readable labels. It uses a
 * fixed four-entry table built on first access and falls back to the general hex and ASCII
 * converters for anything else.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// Calculator for integration command RS232 terminator
/// </summary>
public static class IntegrationCommandRS232TerminatorCalculator
{
    private static Dictionary<string, string> rS232TerminatorsMappingWithASCIIStrings;

    /// <summary>
    /// Gets the RS232 terminators and its ASCII mapping.
    /// </summary>
    public static Dictionary<string, string> RS232TerminatorsMappingWithASCIIStrings
    {
        get
        {
            // The table is built only once, on the first read, and is reused by every later call.
            if (rS232TerminatorsMappingWithASCIIStrings == null)
            {
                rS232TerminatorsMappingWithASCIIStrings = new Dictionary<string, string>();

                rS232TerminatorsMappingWithASCIIStrings.Add("0A 0D", "<LF> <CR>");
                rS232TerminatorsMappingWithASCIIStrings.Add("0D 0A", "<CR> <LF>");
                rS232TerminatorsMappingWithASCIIStrings.Add("0A", "<LF>");
                rS232TerminatorsMappingWithASCIIStrings.Add("0D", "<CR>");
            }

            return rS232TerminatorsMappingWithASCIIStrings;
        }
    }

    /// <summary>
    /// Gets the RS232 terminators ASCII strings mapping from hex value.
    /// </summary>
    /// <param name="hexValue">The hex value.</param>
    /// <returns></returns>
    public static string GetRS232TerminatorASCIIValueMapping(string hexValue)
    {
        string value = null;
        // The lookup is exact and case-sensitive: "0D 0A" gives "<CR> <LF>", but "0d 0a" or "41
        // 0D" go to the converter. The converter shows non-printable bytes as the symbol, so "41
        // 0D" gives "A*".
        if (hexValue != null && RS232TerminatorsMappingWithASCIIStrings.Keys.Contains(hexValue))
        {
            value = RS232TerminatorsMappingWithASCIIStrings[hexValue];
        }
        else
        {
            value = HexAndASCIIStringConversionUtilities.GetASCIIFromHex(hexValue, false);
        }

        return value;
    }

    /// <summary>
    /// Gets the RS232 Terminators Hex string from the ASCII string value.
    /// </summary>
    /// <param name="asciiValue">The ASCII value.</param>
    /// <returns></returns>
    public static string GetRS232TerminatorHexValueMapping(string asciiValue)
    {
        string value = null;

        // Reverse lookup by label: "<LF>" gives "0A". Other text such as "AB" becomes "41 42", and
        // null or empty becomes an empty string.
        if (RS232TerminatorsMappingWithASCIIStrings.Values.Contains(asciiValue))
        {
            value = RS232TerminatorsMappingWithASCIIStrings.FirstOrDefault(x => x.Value == asciiValue).Key;
        }
        else
        {
            value = HexAndASCIIStringConversionUtilities.GetHexFromASCII(asciiValue);
        }

        return value;
    }
}
