/*
 * Carries text tags whose wire form is a hex dump of UTF-16 big-endian bytes, with four hex
 * characters per code unit. GetDisplayValue decodes the hex pairs into text for the screen, and
 * ParseDisplayValue encodes edited text back into hex. Validate checks either form against
 * MaxLength, which the string base class supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Specialization of the StringDeviceTagInfo class for unicode strings. Unicode characters are 2 bytes long.
    /// </summary>
    public class UnicodeStringDeviceTagInfo : StringDeviceTagInfo
    {
        /// <summary>
        /// Each UTF-16 code unit is two bytes, and each byte is written as two hex characters, so
        /// one code unit takes four characters on the wire. Validate uses this to reject network
        /// strings such as "004100" that split a code unit.
        /// </summary>
        private const int numberOfAsciiCharactersForOneUnicodeCharacter = 2 * 2;
        private const int numberOfBytesForOneUnicodeCharacter = 2;

        public UnicodeStringDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, int maxLength)
            : base(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, maxLength)
        {
        }

        /// <summary>
        /// Takes 2 ascii characters as a hex value of the first 8 bits of the unicode character, and the second 2 ascii characters of the second 8 bits of the unicode character.
        /// </summary>
        public override string GetDisplayValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // Length / 2 rounds down, so a trailing odd hex character is dropped. Example:
            // "00410042" gives the bytes 00 41 00 42, which decode to "AB".
            byte[] bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            // Trimming NUL characters removes zero padding at either end, so "004100000000" is
            // shown as "A".
            return Encoding.BigEndianUnicode.GetString(bytes).Trim('\0');
        }

        /// <summary>
        /// Takes a unicode string and turns each of its bytes into 2 ascii characters representing the hex value.
        /// </summary>
        public override string ParseDisplayValue(string value)
        {
            StringBuilder valueBuilder = new StringBuilder();

            // Whitespace at both ends is trimmed before encoding, so " AB " becomes "00410042".
            foreach (byte unicodeValue in Encoding.BigEndianUnicode.GetBytes(value.Trim()))
            {
                valueBuilder.AppendFormat("{0:X2}", unicodeValue);
            }

            return valueBuilder.ToString();
        }

        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            // MaxLength is compared with the raw string. For network values it counts hex
            // characters, and for display values it counts typed characters.
            if ((valueToValidate.Length == 0) || (valueToValidate.Length > MaxLength))
            {
                return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotInRange, valueToValidate, 0, MaxLength);
            }

            // Only network values must be whole code units; display text may have any length up to
            // MaxLength.
            if ((validationType == ValidationType.Network) && ((valueToValidate.Length % numberOfAsciiCharactersForOneUnicodeCharacter) != 0))
            {
                return string.Format(CultureInfo.InvariantCulture, Resources.NumberOfCharactersInValueStringMustBeAMultiple, numberOfAsciiCharactersForOneUnicodeCharacter);
            }

            return string.Empty;
        }
    }
}
