/*
 * Converts between text and space-separated two-digit hex byte strings such as "41 0D", the form
 * used for serial commands, and between those strings and byte arrays. Printable means a code from
 * 32 to 126. When decoding for display, other codes become NonPrintableCharacterSymbol, or the
 * whole string is wrapped in an escaped \x{...} form.
 */
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// HexAndASCIIStringConversionUtilities Class
/// </summary>
public static class HexAndASCIIStringConversionUtilities
{
    /// <summary>
    /// Minimum limit of a printable ASCII Character
    /// </summary>
    private const int PrintableCharacterMinLimit = 32;

    /// <summary>
    /// Maximum limit of a printable ASCII Character
    /// </summary>
    private const int PrintableCharacterMaxLimit = 126;

    /// <summary>
    /// Format for hex string
    /// </summary>
    internal const string EscapedHexStringFormat = @"\x{{{0}}}";

    /// <summary>
    /// Non-printable character symbol
    /// </summary>
    public static char NonPrintableCharacterSymbol = '*';

    /// <summary>
    /// Gets the hex string from ASCII string
    /// </summary>
    /// <param name="ASCIIString">ASCII String</param>
    /// <returns>Hex equivalent string and empty if empty string is input</returns>
    public static string GetHexFromASCII(string ASCIIString)
    {
        // Null and empty input both give an empty string, which also keeps the trailing-space
        // removal below from running on an empty result.
        if (string.IsNullOrEmpty(ASCIIString))
        {
            return string.Empty;
        }

        string hexValue = "";

        string convertedASCIIValue = ASCIIString;
        for (int indexCounter = 0; indexCounter < convertedASCIIValue.Length; indexCounter++)
        {
            char asciiValue = convertedASCIIValue[indexCounter];
            // Each character becomes its code in uppercase hex followed by a space, e.g. "A\r"
            // gives "41 0D " before the last space is cut. Codes above 0xFF produce more than two
            // digits.
            hexValue = hexValue + string.Format("{0:X2}", Convert.ToInt32(asciiValue)) + " ";
        }

        //Remove the trailing space from the end of the string '8 '
        return hexValue.Substring(0, hexValue.Length - 1);
    }

    /// <summary>
    /// Gets the ASCII string from Hex string
    /// </summary>
    /// <param name="hexString">The Hex string</param>
    /// <param name="convertNonPrintableCharacters">if set to <c>true</c> [convert non printable characters].</param>
    /// <returns>The ASCII equivalent string and empty if empty or null string is passed </returns>
    public static string GetASCIIFromHex(string hexString, bool convertNonPrintableCharacters)
    {
        if (string.IsNullOrEmpty(hexString))
        {
            return string.Empty;
        }

        string asciiString = "";

        foreach (string hexValue in hexString.Split(' '))
        {
            // Each space-separated piece must be valid hex; a doubled space or a stray character
            // makes Convert.ToInt32 throw.
            int decimalValue = Convert.ToInt32(hexValue, 16);
            // With the flag false, codes outside 32..126 are replaced by the symbol, so "41 0D"
            // gives "A*". With it true, every byte is decoded as it is.
            if ((!convertNonPrintableCharacters) && (!IsPrintableCharacter(decimalValue)))
            {
                asciiString += NonPrintableCharacterSymbol;
            }
            else
            {
                // Values above 255 make Convert.ToByte throw, and ASCII decoding turns bytes above
                // 127 into '?'.
                asciiString += System.Text.Encoding.ASCII.GetString(new byte[] { Convert.ToByte(decimalValue) });
            }
        }

        return asciiString;
    }

    /// <summary>
    /// Converts Hexadecimal value to corresponding ASCII values
    /// </summary>
    /// <param name="hexString">Hexadecimal value</param>
    /// <returns>
    /// If hexString contains some unprintable chars like <SP> then method retruns the Hexadecimal values.
    /// </returns>
    public static string GetASCIIForHexCommand(string hexString)
    {
        string convertedHexString = string.Empty;
        if (!string.IsNullOrEmpty(hexString))
        {
            // True when any byte lies outside 32..126. For example, "48 0D" contains 13 and is
            // returned as "\x{48 0D}", while "48 49" decodes to "HI".
            bool doesNotContainsPrintableChar = hexString.Split(' ').Any(hexValue =>
                    {
                        return !(IsPrintableCharacter(Convert.ToInt32(hexValue, 16)));
                    });
            if (doesNotContainsPrintableChar)
            {
                convertedHexString = GetEscapedHexString(hexString);
            }
            else
            {
                convertedHexString = GetASCIIFromHex(hexString, true);
            }
        }
        return convertedHexString;
    }

    /// <summary>
    /// Determines whether passed in character is printable
    /// </summary>
    /// <param name="character">Character</param>
    /// <returns>True if printable else false </returns>
    public static bool IsPrintableCharacter(int character)
    {
        // The range is inclusive at both ends: 32 (space) and 126 count as printable, while 31 and
        // 127 do not.
        if (character < PrintableCharacterMinLimit || character > PrintableCharacterMaxLimit)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the hexadecimal equivalent of the byte values.
    /// </summary>
    /// <param name="hexString">The hexadecimal value.</param>
    /// <returns>Returns the byte array</returns>
    public static byte[] GetByteArrayFromHexString(string hexString)
    {
        if (string.IsNullOrEmpty(hexString))
        {
            return new byte[] { };
        }

        // Splits on single spaces, giving one byte per piece, so "0A 0D" gives {0x0A, 0x0D}.
        var splitStrings = hexString.Split(new char[] { ' ' });
        var count = splitStrings.Count();
        var b = new byte[count];
        for (var k = 0; k < count; k++)
        {
            var hexValue = splitStrings[k];
            b[k] = Convert.ToByte(Convert.ToInt32(hexValue, 16));
        }
        return b;
    }

    public static string GetHexStringFromByteArray(byte[] bytes)
    {
        // BitConverter writes uppercase pairs joined by dashes, so {0x0A, 0x0D} becomes "0A 0D",
        // the same form GetByteArrayFromHexString reads.
        return BitConverter.ToString(bytes).Replace('-', ' ');
    }

    /// <summary>
    /// Gets the escaped hexadecilal string - example "\x{d8} \x{32}"
    /// </summary>
    /// <param name="hexString">The passed hex string</param>
    /// <returns>The escaped hex string for the passed in hex string</returns>
    public static string GetEscapedHexString(string hexString)
    {
        if (string.IsNullOrEmpty(hexString))
        {
            return string.Empty;
        }

        // The whole input goes inside one pair of braces, so "48 0D" becomes "\x{48 0D}".
        return string.Format(EscapedHexStringFormat, hexString);
    }

}
