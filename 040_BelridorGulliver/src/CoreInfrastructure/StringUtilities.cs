/*
 * String extension and conversion helpers: splitting a sentence into words with their start
 * offsets, grouping characters, truncating, stripping a hex prefix or non-alphanumeric characters,
 * expanding single quotes, turning hex text into bytes and bytes into unpadded base64url text.
 * GetValueInBytes relies on GetHexVal and MaskWithHash on SplitEvery; the rest stand alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.CoreInfrastructure
{
    public static class StringUtilities
    {
        /// <summary>
        /// Prefixes are tried in this order and matched case-sensitively; only the first match is
        /// removed.
        /// </summary>
        private static List<string> hexadecimalPrefixes = new List<string> { "0X", "0x", "&h", "&H" };

        /// <summary>
        /// Split the string based on "space", "punctuation" and "symbol" characters.
        /// </summary>
        /// <param name="sentence"></param>
        /// <returns></returns>
        public static IEnumerable<KeyValuePair<int, string>> GetPositionAndWordPairsFromSentence(this string sentence)
        {
            // Ignore the line feed and carriage return for now.
            sentence = sentence.Replace(Environment.NewLine, new string(' ', Environment.NewLine.Length));
            // Swapping each newline for the same number of spaces keeps every reported position
            // equal to the offset in the original text. As this is an iterator, nothing here, not
            // even that swap, runs until the result is enumerated.
            var stringLength = sentence.Length;
            StringBuilder wordBuilder = new StringBuilder();
            int startPosition = 0;
            // The loop runs one past the end so the final word is flushed: "Hi, you" yields (0,
            // "Hi") and (4, "you"); consecutive delimiters yield no empty words because
            // startPosition then equals i.
            for (int i = 0; i <= stringLength;)
            {
                if (i == stringLength || IsWordEnd(sentence[i]))
                {
                    if (startPosition < i)
                    {
                        yield return new KeyValuePair<int, string>(startPosition, wordBuilder.ToString());
                        wordBuilder.Remove(0, wordBuilder.Length);
                    }

                    ++i;
                    startPosition = i;
                }
                else
                {
                    wordBuilder.Append(sentence[i++]);
                }
            }
        }

        /// <summary>
        /// Check if the character is word/phrase delimiter.
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private static bool IsWordEnd(char character)
        {
            var isWordEnd = false;
            if (character == ' ')
            {
                isWordEnd = true;
            }
            
            // Only the plain space counts among white space, so a tab stays inside a word; '-'
            // ends a word as punctuation and '+' as a symbol.
            return isWordEnd || char.IsPunctuation(character) || char.IsSymbol(character);
        }

        /// <summary>
        /// Check if the string contains only English characters and numbers.
        /// </summary>
        public static bool DoesWordContainsOnlyEnglishCharactersAndNumbers(this string word)
        {
            // The star lets an empty string match too, so it returns true.
            Regex regex = new Regex("^[a-zA-Z0-9]*$");
            return regex.IsMatch(word);
        }

        /// <summary>
        /// Splits the string into groups of four characters joined by dashes.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length">not used</param>
        /// <returns></returns>
        public static string MaskWithHash(this string data, int length)
        {
            // The length argument is ignored: "ABCDEFGHIJ" becomes "ABCD-EFGH-IJ".
            return String.Join("-",data.SplitEvery(4).ToArray());
        }

        /// <summary>
        /// Enumerate each set of n string characters and feed it out
        /// </summary>
        /// <param name="s">string to be uniquely splitted</param>
        /// <param name="length">length for each set of split</param>
        /// <returns></returns>
        public static IEnumerable<string> SplitEvery(this string s, int length)
        {
            int charCount = 0;
            // The strict comparison leaves a last full chunk to the tail branch: "ABCDEFGH" in
            // fours yields "ABCD" from the loop and "EFGH" from the tail; an empty string yields
            // nothing.
            while(charCount + length < s.Length)
            {
                yield return s.Substring(charCount, length);
                charCount +=length;
            }

            if(charCount < s.Length)
            {
                yield return s.Substring(charCount, s.Length - charCount);
            }
        }

        /// <summary>
        /// Truncates a string to the specified length.  If the string's length is less than the length parameter, no processing is done.
        /// </summary>
        /// <param name="source">The string to Truncate.</param>
        /// <param name="length">The length to truncate the string to.</param>
        /// <returns>A truncated string.</returns>
        public static string Truncate(this string source, int length)
        {
            // A string no longer than length is returned as the same instance.
            if (source.Length > length)
            {
                source = source.Substring(0, length);
            }
            return source;
        }

        /// <summary>
        /// Trim and truncate to the specified number of space.
        /// </summary>
        public static string TrimAndTruncate(this string source, int length)
        {
            // Trimming comes first, so "  abc  " with length 2 gives "ab".
            return source.Trim().Truncate(length);
        }

        /// <summary>
        /// Removes the hex formatting.
        /// </summary>
        /// <param name="stringInHexFormat">The hex string.</param>
        /// <returns>string value</returns>
        public static string RemoveHexPrefix(this string stringInHexFormat)
        {
            stringInHexFormat = stringInHexFormat.Trim();

            foreach (string hexadecimalPrefix in hexadecimalPrefixes)
            {
                if (stringInHexFormat.StartsWith(hexadecimalPrefix))
                {
                    // Only one prefix is removed: " 0x1F " gives "1F", while "0x0x1" gives "0x1".
                    stringInHexFormat = stringInHexFormat.Remove(0, hexadecimalPrefix.Length);
                    break;
                }
            }

            return stringInHexFormat;
        }

        /// <summary>
        /// Removes the special characters.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>formatted string</returns>
        public static string RemoveSpecialCharacters(this string value)
        {
            string output = null;

            if (value != null)
            {
                // Letters and digits of any script are kept and everything else, spaces included,
                // is dropped: "a-b c" gives "abc"; null input returns null.
                char[] chars = value.Where(c => char.IsLetterOrDigit(c)).ToArray();

                output = new string(chars);
            }

            return output;
        }

        /// <summary>
        /// Escapes the special SQL characters.
        /// </summary>
        /// <param name="originalString">The original string.</param>
        /// <returns>escaped special characters</returns>
        public static string EscapeSpecialSqlCharacters(this string originalString)
        {
            string replacedString = originalString;
            if (originalString.Contains("'"))
            {
                // Each single quote becomes four, so it's turns into it''''s.
                replacedString = originalString.Replace("'", "''''");
            }
            return replacedString;
        }

        public static byte[] GetValueInBytes(string value)
        {
            // Two hex characters make one byte, high nibble first, and an odd trailing character
            // is ignored by the shift. "1F0A" gives 0x1F and 0x0A: '1' is 1 and 'F' is 15, so 1 <<
            // 4 plus 15 is 31.
            byte[] retValue = new byte[value.Length >> 1];

            for (int i = 0; i < value.Length >> 1; i++)
                retValue[i] = (byte)((GetHexVal(value[i << 1]) << 4) + GetHexVal(value[(i << 1) + 1]));
            return retValue;
        }

    /// <summary>
    /// Encodes a string to be safely used as URL while stripping padding
    /// </summary>
    /// <param name="buffer">input string bytes to be encoded</param>
    /// <returns>encoded base64 URL string without padding</returns>
    public static string ConvertToBase64UrlEncodeNoPadding(this byte[] buffer)
        {

            // Bytes 0xFB 0xFF encode as "+/8=" and come out as "-_8".
            return Convert.ToBase64String(buffer).Replace("+", "-").Replace("/", "_").Replace("=", "");
        }

        /// <summary>
        /// Computes the hex value of the given character.
        /// </summary>
        /// <param name="hex">Hexadecimal character.</param>
        /// <returns>Integer value equivalent of the hexadecimal character.</returns>
        private static int GetHexVal(char hex)
        {
            int val = (int)hex;
            // 'a' (97) gives 10, as does 'A' (65).
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));	/* 48 for 0-9, 55 for A-F, 87 for a-f */
        }
    }
}
